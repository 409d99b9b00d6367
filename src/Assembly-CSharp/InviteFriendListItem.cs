/*
 * One row in the friend invite list, showing a messenger friend's name, thumbnail and invite
 * state. setFriend sets the state: GameUser for friends who already play, None for friends who can
 * be invited, and KakaoInviteCom for friends who are blocked or were invited recently. Only None
 * rows can be selected for the bulk invite list kept in FriendManager. GameUser rows get an invite
 * button instead, which sends a game friend request and may then offer a messenger message. The
 * thumbnail is downloaded through the shared TextureDownList, and the sprite's starting texture is
 * kept for rows without a picture.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteFriendListItem : MonoBehaviour {

	enum InviteSta{
		None,
		GameUser,
		KakaoInviteCom,
	}
	
	public tk2dUIItem listBtn;
	public tk2dUIItem inviteBtn;
	public tk2dSprite selectSprite;
	public tk2dSpriteFromTexture userThumnail;
	public TextMesh m_userName;
	public TextMesh m_inviteCom;
	public GameObject m_lockObj;
	
	private InviteSta m_sta;
	KakaoFriends.Friend m_pFriend;
	
	public TouchListItemSelectDel selectDelegate;
	
	public Texture baseThumbnail;
	string imgUrl;
	
	private bool m_bTouch;
	private Vector3 touchPos;
	private Vector3 moveDiffVector;
	
	void Awake(){
		// Captured in Awake, before any download replaces the sprite's texture, so the default
		// picture can be restored later.
		baseThumbnail = userThumnail.texture;
	}
	
	void Start () {
		inviteBtn.OnClick += TouchInviteBtn;
		listBtn.OnDown += TouchSelectDownBtn;
		listBtn.OnRelease += TouchSelectReleaseBtn;
	}

	public void setFriend(TextureDownList list, KakaoFriends.Friend _friend){
		m_pFriend = _friend;
		
		KakaoFriends.Friend gameUser = KakaoFriends.Instance.GetGameFriends(_friend.userid);
		
		// The state is reset first because rows are reused for different friends, and
		// updateInviteSta only ever sets KakaoInviteCom.
		m_sta = InviteSta.None;
		
		if(gameUser != null){
			m_sta = InviteSta.GameUser;
			m_lockObj.SetActive(false);
			m_inviteCom.gameObject.SetActive(false);
		}else{
			updateInviteSta();
		}
		
		
		inviteBtn.gameObject.SetActive(m_sta == InviteSta.GameUser);
		
		
		// The stored selection is shown only for invitable rows, even if the friend's flag is
		// still set.
		bool bSelect = (m_sta == InviteSta.None) && m_pFriend.m_uiSelect;
		
		selectSprite.gameObject.SetActive(bSelect);
		m_userName.text = _friend.nickname.Length < 7 ? _friend.nickname : _friend.nickname.Substring(0,7) + "..";
		
		
		// A reused row whose texture was replaced by a download tells the list to cancel before a
		// new request is queued.
		if(userThumnail.texture != baseThumbnail  && !string.IsNullOrEmpty(imgUrl)){
			list.cancle(_friend.profileImageUrl);
		}
		
		if(string.IsNullOrEmpty(_friend.profileImageUrl)){
			userThumnail.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),
				baseThumbnail,
				tk2dBaseSprite.Anchor.MiddleCenter,
				this.transform);
		}else{
			imgUrl = _friend.profileImageUrl;
			
			list.AddData(userThumnail, _friend.profileImageUrl, Vector3.one);
		}
	}
	
	public void refeshItem(){
		// Only invitable rows are re-checked, because an invite may have put them on cooldown.
		// Game-user rows stay as they are.
		switch(m_sta){
		case InviteSta.None :
			updateInviteSta();
			bool bSelect = (m_sta == InviteSta.None) && m_pFriend.m_uiSelect;
			selectSprite.gameObject.SetActive(bSelect);
			break;
		case InviteSta.GameUser :
			break;
		}
	}
	
	void updateInviteSta(){
		
		bool bCoolTime = false;
		string strText = string.Empty;
		// A blocked friend is checked before the one-month rule and gets its own text.
		if(m_pFriend.m_inviteMsgBlock){
			bCoolTime = true;
			m_sta = InviteSta.KakaoInviteCom;
			strText = TextData.FriendText[5];
		}else if(m_pFriend.inviteTime.AddMonths(1) > TimeManager.instance.Now){
			m_sta = InviteSta.KakaoInviteCom;
			strText = TextData.FriendText[4];
			bCoolTime = true;							
		}
		
		m_lockObj.SetActive(bCoolTime);
		m_inviteCom.gameObject.SetActive(bCoolTime);
		if(bCoolTime){
			m_inviteCom.text = strText;
		}
	}

	
	
	
	void TouchInviteBtn(){
		// The request is only offered while the player's friend count is below the maximum.
		if(UserMain.instance.MaxFriendNum > FriendManager.instance.friendNum){
			PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(
				PopupType.Choise, string.Empty, string.Format(TextData.FriendText[67], m_pFriend.nickname),
				baseInvitePopResult));
			
		}else{
			PopUpManager.instance.addAlertPopDialog(TextData.FriendText[0]);
		}
		
		
	}
	void baseInvitePopResult(PopResult res, object o){
		
		if(res == PopResult.Yes){
			// Sends the game friend request; the server's status is handled in resGameInviteRes.
			NetManager.instance.RequestFriendInvite(0, m_pFriend.userid, resGameInviteRes);	
		}
	}
	
	void kakaoGameInvitePopResult(PopResult res, object o){
		if(res == PopResult.Yes){
			List<KakaoMessageSendData> kakaoSendList = new List<KakaoMessageSendData>();
			kakaoSendList.Add(new KakaoMessageSendData(m_pFriend));
			
			KakaoManager.instance.m_pMessageSender.SendImageKakaoMessage(kakaoSendList, 2121, kakaoGameInviteSendDel);
		}
	}
	
	void kakaoGameInviteSendDel(System.Collections.Generic.List<KakaoMessageSendData> data){
		// Only one recipient is ever added to the list, so only the first result is read.
		if(!data[0].sendSucess){
			PopUpManager.instance.addAlertPopDialog(data[0].errorMsg);
		}else{
			// A successful message sets a 5-minute wait. resGameInviteRes checks it before
			// offering another message.
			m_pFriend.msgSendTime = TimeManager.instance.Now.AddMinutes(5);
		}
	}
	
	void resGameInviteRes(Dictionary<string, object> _data)	{
		
		int status =  JsonDecode.toInt("Status", _data);
		
		PopUpManager.instance.ShowFriendResultPop(status);
		
		
		// Status 0 is the only case that goes on to the optional messenger message. Every status
		// also gets the result popup above.
		if(status == 0){
			if( JsonDecode.toInt("KaKaoMsgFlg", _data) == 1){
				// The message is offered only if the server allows it, the friend has not blocked
				// messages and the 5-minute wait has passed. Otherwise a plain alert is shown.
				if(!m_pFriend.messageBlocked && m_pFriend.msgSendTime < TimeManager.instance.Now){
					PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(
					PopupType.Choise, string.Empty, string.Format(TextData.FriendText[58], m_pFriend.nickname)
					,kakaoGameInvitePopResult));
				}else{
					PopUpManager.instance.addAlertPopDialog(TextData.FriendText[68]);
				}
			}else{
				PopUpManager.instance.addAlertPopDialog(TextData.FriendText[68]);
			}
		}
	}
	
	
	void TouchSelectDownBtn(){
		if(m_sta == InviteSta.None){
			m_bTouch = true;
			touchPos = Input.mousePosition;
			tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
		}
	}
	
	void TouchMoveUpdate(){
		if(m_bTouch){
			moveDiffVector = Input.mousePosition - touchPos;
			moveDiffVector.y = 0;
			moveDiffVector.z = 0;
			// Same 20-pixel horizontal threshold as the friend unit rows, so a scroll gesture does
			// not toggle the selection.
			if(Mathf.Abs(moveDiffVector.x) >= 20){
				m_bTouch = false;
			}
		}
	}
	
	void TouchSelectReleaseBtn(){
		if(m_bTouch){
			bool bCancel = false;
			m_pFriend.m_uiSelect = !m_pFriend.m_uiSelect;
			// Selecting must pass three checks in order: a supported device, room in the invite
			// list, and today's invite limit. The first check that fails leaves the flag false,
			// shows its alert and cancels the change.
			if(m_pFriend.m_uiSelect){
				m_pFriend.m_uiSelect = m_pFriend.supportedDevice;
				if(!m_pFriend.m_uiSelect){
					PopUpManager.instance.addAlertPopDialog(TextData.FriendText[63]);
					bCancel = true;
				}else{
					m_pFriend.m_uiSelect = FriendManager.instance.isAddKakaoInviteList();
					if(!m_pFriend.m_uiSelect){
						PopUpManager.instance.addAlertPopDialog(TextData.FriendText[1]);
						bCancel = true;
					}else{
						if(!FriendManager.instance.isTodayInviteCntCheck()){
							m_pFriend.m_uiSelect = false;
							PopUpManager.instance.addAlertPopDialog(TextData.FriendText[60]);
							bCancel = true;
						}
					}
				}
			}
			// A cancelled selection changes neither the invite list, the sprite nor the delegate.
			// Deselecting always goes through and removes the friend from the list.
			if(!bCancel){
				if(m_pFriend.m_uiSelect){
					FriendManager.instance.addKakaoInviteList(m_pFriend.userid);
				}else{
					FriendManager.instance.removeKakaoInviteList(m_pFriend.userid);
				}
				
				selectSprite.gameObject.SetActive(m_pFriend.m_uiSelect);
				
				if(selectDelegate != null){
					selectDelegate();
				}else{
					Debug.Log(selectDelegate);
				}
			}
		}
		// The move check is unhooked on every release, whether or not this press hooked it.
		m_bTouch = false;
		tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
	}
}
