using UnityEngine;
using System.Collections.Generic;

public class GuildMemberListItem : MonoBehaviour
{
	// 받은 길드멤버 데이터
	private GuildMemberData m_pData;
	// 해당 리스트의 UI 타입
	private GuildUITap m_type;
	// 자신의 길드 정보 표시용 ture / false
	private bool isPlayerData;
	

	public tk2dSlicedSprite listBackSprite;
	public tk2dTextMesh listNumText;
	public GameObject myListItem;
	public TextMesh userLv;
	public TextMesh userName;
	public TextMesh guildPointTitle;
	public TextMesh guildPointText;

	public GameObject logTimeObj;
	public TextMesh member_LoginTime;
	


	// 멤버 정보 보기 버튼
	public tk2dUIItem btnMemInfo;
	// 멤버 선물하기 버튼
	public tk2dUIItem btnGift;

	public GameObject giftTxtSprite;

	public TextMesh giftTime;

	public tk2dSprite giftBtnSprite;

	// 출석보상 받는 버튼.
	public tk2dUIItem btnAttendance;

	public tk2dSlicedSprite LoginBtnSprite;

	// 출석보상 리워드 중일때
	public tk2dUIItem btnWaterReward;
	public tk2dTextMesh WaterCntText;

	// 길드원 강퇴 버튼 
	public tk2dUIItem btnCutMem;

	// 길드원 관리 버튼
	public tk2dUIItem bnt_GuildManage;
	// 유저 이미지
	PartyUnitIconObj unitIcon;

	// 선물하기 버튼 활성화 확인용
	bool isGiftOn;

	guildListItemClickDel m_Del;

	void Start()
	{
		btnMemInfo.OnClick += TouchMemInfo;
		btnGift.OnClick += TouchGiftBtn;
		btnAttendance.OnClick += TouchAttendanceBtn;
		btnWaterReward.OnClick += TouchAttendanceBtn;
		btnCutMem.OnClick += TouchCutMemBtn;
		bnt_GuildManage.OnClick += TouchGuildManage;
	}

	public GuildMemberData data
	{
		get 
		{
			return m_pData;
		}
	}

	/// <summary>
	/// Updates the page no.
	/// </summary>
	/// <param name="nNum">N number.</param>
	public void updatePageNum(int nNum)
	{
		listNumText.text = nNum.ToString();
	}
	
	/// <summary>
	/// Sets the member.
	/// </summary>
	/// <param name="listNum">List number.</param>
	/// <param name="tapType">Tap type.</param>
	/// <param name="_data">Data.</param>
	/// <param name="_del">Click delegate.</param>
	public void setMember(int listNum, GuildUITap tapType, GuildMemberData _data, guildListItemClickDel _del)
	{
		m_type = tapType;
		m_pData = _data;

		if(m_pData == null) return;
		isPlayerData = (m_pData.UserID == UserMain.instance.UserID) ? true : false;

		// 자신과 내 길드 가입 목록의 경우 culbk delegate를 넘겨준다.
		if(isPlayerData || tapType == GuildUITap.ManageUi) m_Del = _del;
		
		logTimeObj.SetActive( !isPlayerData );
		btnMemInfo.gameObject.SetActive( !isPlayerData );
		btnGift.gameObject.SetActive( ( !isPlayerData ) && (m_type == GuildUITap.MemberUi) ? true : false);
		btnCutMem.gameObject.SetActive( (tapType == GuildUITap.ManageUi) && (!isPlayerData) );
		btnAttendance.gameObject.SetActive( (tapType == GuildUITap.MemberUi) && isPlayerData );
		bnt_GuildManage.gameObject.SetActive( (tapType == GuildUITap.MemberUi) && isPlayerData && GuildManager.instance.userGuildData.LeaderID
						== UserMain.instance.UserID );
		
		listNumText.text = listNum.ToString();
		// 멤버 아이콘 생성.
		if(unitIcon == null)
		{
			GameObject go = Instantiate(Resources.Load("K_UI/ListItem/PartyUnitIconObj")) as GameObject;
			go.transform.parent = this.transform;
			go.transform.localPosition = new Vector3(-187, 0, -0.1f);
			unitIcon = go.GetComponent<PartyUnitIconObj>();			
		}
		unitIcon.set_PartyUnit(m_pData.GUnit, null, 0);
		unitIcon.set_TouchEnable(false);


		userLv.text = string.Format(TextData.GlovalText[11], m_pData.UserLv);
		userName.text = m_pData.NkNm;
		if(GuildManager.instance.isGuildLeader && m_pData.GudLogin == true) userName.text += TextData.GuildText[48];

		guildPointText.text = string.Format( TextData.BattleText[2], m_pData.GuildPoint );

		// UI 타입에 따라 표시되는 내용이 바뀐다.
		if(!isPlayerData)
		{
			switch(m_type)
			{
			case GuildUITap.MemberUi:
			case GuildUITap.ManageUi:
				unitIcon.transform.localPosition = new Vector3(-187, 14, -0.1f);
				member_LoginTime.text = m_pData.getLoginTimeString();
				
				break;
			}		
		}

		myListItem.gameObject.SetActive( false );			

		if(m_type == GuildUITap.MemberUi || m_type == GuildUITap.ManageUi)
		{
			myListItem.gameObject.SetActive(GuildManager.instance.userGuildData.LeaderID == m_pData.UserID);
			// 자신일 경우.
			if(isPlayerData == true)
			{
				listBackSprite.color = new Color(0.882f, 1, 0.054f);
				LoginBtnSprite.SetSprite( GuildManager.instance.LoginFlg ? "Button_77X67_00_off" : "Button_117X87_03" );
			}
		}

		updateGiftTime();
		MyLoginBtn();
	}


	void MyLoginBtn()
	{
		
		bool bLogin = GuildManager.instance.LoginFlg;
		if(bLogin)
			bLogin = (GuildManager.instance.NextRwdSwBell > 0);
				
		bool bActive = (isPlayerData && m_type == GuildUITap.MemberUi) && (bLogin == false);
		btnAttendance.gameObject.SetActive(bActive);

		bActive = (isPlayerData && m_type == GuildUITap.MemberUi) && bLogin;
			
		btnWaterReward.gameObject.SetActive(bActive);

		if(bActive)
		{
			WaterCntText.text = GuildManager.instance.NextRwdSwBell.ToString();
			btnWaterReward.GetComponent<tk2dSlicedSprite>().color = (GuildManager.instance.RwdMsnIdx == 0) ? Color.gray : Color.white;
		}

	}
	/// <summary>
	/// Updates the gift time.
	/// </summary>
	void updateGiftTime()
	{
		if(isPlayerData == false)
		{
			switch(m_type)
			{
				case GuildUITap.MemberUi:
				case GuildUITap.ManageUi:
				isGiftOn = m_pData.isGiftEnable;
				// 선물 버튼의 활성화 상태를 바꿔준다. 활성화와 비활성화 마다 문자열이 다른데 그것을 연결 시켜줌.
				if( giftTxtSprite.activeSelf != isGiftOn )
				{
					// 활성화
					giftTxtSprite.SetActive(isGiftOn );
					// 현재 시간 표시 문자열의 상태는 선물 버튼의 반대.
					giftTime.gameObject.SetActive(!isGiftOn );
					// 선물 버튼이 비활성화 일 경우 TextMesh의 Sprite color값을 변경해줌.
					giftBtnSprite.color = isGiftOn ? Color.white : Color.gray;
				}

				// 선물하기 버튼이 비활성화인 경우에만 1초마다 갱신해준다.
				if(isGiftOn == false)
				{
					giftTime.text = m_pData.getGiftTimeString();
					Invoke("updateGiftTime", 1f);
				}
				
				break;				
			}
			
		}
	}
	
	/// <summary>
	/// Touchs the gift button.
	/// </summary>
	void TouchGiftBtn()
	{
		if(isGiftOn)
		{
			NetManager.instance.ReqSendGuildGift(m_pData.GudMemIdx, giftSendResultdel);
		}
	}

	void giftSendResultdel(Dictionary<string, object> data)
	{
		int nResult =0;
		JsonDecode.Decode(ref nResult, "ResultCode", data);
		if(nResult == 0)
		{
			// 성공한 경우
			m_pData.GiftTime = TimeManager.instance.Now.AddHours(24);
			MissionManager.instance.AddMissionCntCheck(MissionType.Guild_SendGift, 1);
			MissionManager.instance.CheckMissionSuccess();
			MissionManager.instance.MissionSuccessCount();			
			updateGiftTime();	// 선물 버튼 비활성화 상태로 변경됨.
		}
		else
		{
			if(nResult == 813)
			{
				m_pData.GiftTime = TimeManager.instance.Now.AddHours(12);
				updateGiftTime();	// 선물 버튼 비활성화 상태로 변경됨.
			}
			PopUpManager.instance.addAlertPopDialog( NetManager.instance.ErrText.getErrMsg(nResult) );
		}
	}

	void TouchAttendanceBtn()
	{
		if(GuildManager.instance.LoginFlg)
		{
			if(GuildManager.instance.RwdMsnIdx > 0)
			{
				NetManager.instance.SendReceiveMissionItemGet(2, GuildManager.instance.RwdMsnIdx, ReceiveMssionReward);
			}
			else
			{
				if(GuildManager.instance.NextRwdSwBell > 0)
				{
					string strMsg = string.Format(TextData.GuildText[41],
						GuildManager.instance.NextRwdGlCnt,
						GuildManager.instance.NextRwdSwBell);
					PopUpManager.instance.addAlertPopDialog(strMsg);
				}
				else
				{
					PopUpManager.instance.addAlertPopDialog(TextData.GuildText[42]);
				}
			}		
		}
		else
		{
			NetManager.instance.SendGudLogin(ReceiveGudLogin);
		}

	}
	
	void ReceiveGudLogin(Dictionary<string, object> _data)
	{
		GuildManager.instance.Set_ChkGudLogin(_data);
		if(GuildManager.instance.LoginFlg == false)
		{
			GuildManager.instance.LoginFlg = true;
			PopUpManager.instance.addAlertPopDialog(TextData.GuildText[40]);
			GuildManager.instance.userGuildData.GudPoint += 50;
			this.data.GuildPoint += 50;
			guildPointText.text = string.Format( TextData.BattleText[2], m_pData.GuildPoint );
		}
		MyLoginBtn();
	}

	void ReceiveMssionReward(Dictionary<string, object> _data)
	{
		NetManager.instance.SendChkGudLogin(ReceiveGudLogin);
		int nStamina = JsonDecode.toInt("SwBell", _data);
		UserMain.instance.updateSeverPoint(MoneyType.Stamina, nStamina);
		MyLoginBtn();
	}


	/// <summary>
	/// Touchs the member manage.
	/// </summary>
	void TouchGuildManage()
	{
		if(m_Del!=null)
			m_Del(null);
	}
	
	/// <summary>
	/// Touchs the cut mem button.
	/// 멤버를 강퇴합니다.
	/// </summary>
	void TouchCutMemBtn()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, null, string.Format(TextData.GuildText[34], m_pData.NkNm), GuildMemCutPopResult));
	}

	void GuildMemCutPopResult(PopResult res,object o)
	{
		Debug.LogError(res + " : " + m_Del);
		if(res == PopResult.Yes && m_Del != null)
			m_Del(this);
	}


	void TouchMemInfo()
	{
		FriendData _data = new FriendData();
		_data.friendUserID = (int)m_pData.UserID;
		_data.nickName = m_pData.NkNm;
		_data.thumnail = string.Empty;
		_data.friendLv = m_pData.UserLv;
		FriendManager.instance.m_pSelectFriend = _data;
		NetManager.instance.SendGetMonParies(_data.friendUserID, reciveFreindPartyInfoDel);
	}
	
	/// <summary>
	/// Reciveds the freind party info Del.
	/// </summary>
	/// <param name="_data">Data.</param>
	void reciveFreindPartyInfoDel(Dictionary<string,object> _data)
	{
		FriendManager.instance.setSelectFriendPartyInfo(_data);
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.FriendInfoUI, SoundIndex.menu_button_1);
	}
}
