/*
 * Drives one row of a battle ranking or battle record list. SetUser fills the row from a
 * BattleMemberData and marks it as either the player's own row or a rival row. SetBattleLog
 * instead fills it from a BattleGameLogList and marks it as a record row. Both paths end in
 * SetActive, which hides the widgets that row kind does not use. GetUserID reads the log entry
 * first and the member data second, so the info, invite and record buttons wired in Start act on
 * whichever source filled the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUserListItem : MonoBehaviour {
	public GameObject UnitPrefab;
	public Transform UnitParent;
	public tk2dSprite Ranking_Img;
	public tk2dTextMesh Ranking_Text;
	public TextMesh NickName_Text;
	public TextMesh Score_Text;
	public TextMesh WinLose_Text;
	public tk2dSprite WinLose_Img;
	public tk2dUIItem Info_Btn;
	public tk2dUIItem Frined_Btn;
	public tk2dUIItem RecordMove_Btn;
	public tk2dSpriteFromTexture Pic_Texture;
	public BattleMemberData data { get { return m_data; } }

	private enum BattleListItemKind { MyData = 0, Rival, Record }
	private BattleMemberData m_data;
	/// <summary>
	/// Starts as Rival; SetUser and SetBattleLog overwrite it before SetActive reads it.
	/// </summary>
	private BattleListItemKind kind = BattleListItemKind.Rival;
	/// <summary>
	/// Set only by SetBattleLog. Once it is non-null it takes priority over m_data in GetUserID and
	/// TouchInfo.
	/// </summary>
	private BattleGameLogList LogData;
	
	void Start() {
		Info_Btn.OnClick += TouchInfo;
		Frined_Btn.OnClick += TouchFriendInvite;
		RecordMove_Btn.OnClick += TouchRecordView;
	}

	public void SetUser(BattleMemberData _memeber) {
		m_data = _memeber;
		// Matching the logged-in user's ID makes this the MyData row, which SetActive strips of
		// the info and invite buttons.
		if(m_data.UserID == UserMain.instance.UserID) { kind = BattleListItemKind.MyData; } else { kind = BattleListItemKind.Rival; }
		if(string.IsNullOrEmpty(m_data.GuildName)) {
			NickName_Text.text = string.Format ("Lv{0}.{1}", m_data.UserLv, m_data.NkNm);
		} else {
			// The guild name is added in smaller, coloured rich text after the level and nickname.
			NickName_Text.text = string.Format ("Lv{0}.{1} <size=22><color=#6a3906>({2})</color></size>", m_data.UserLv, m_data.NkNm ,m_data.GuildName);
		}
		Score_Text.text = UtilMain.NumAddComma(m_data.Rn);
		WinLose_Text.text = string.Format (TextData.BattleText [25], m_data.Wins, m_data.Loses);

		SetActive ();
		// Runs after SetActive because a rival row keeps its invite button there; this hides it
		// again if the user was already invited.
		CheckFriendInviteBtn ();
	}

	public void CheckFriendInviteBtn() {
		if (FriendManager.instance.GetSendInviteUser (GetUserID ())) {
			Frined_Btn.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Takes a zero-based index. Ranks 1 to 3 show a sprite and larger ranks show a number: index 0
	/// gives rank 1 and sprite "CommonIcon_31", while index 3 shows the text "4".
	/// </summary>
	public void SetRaking(int _index) {
		int _rank = _index+1;
		Ranking_Img.gameObject.SetActive(_rank <= 3);
		Ranking_Text.gameObject.SetActive(_rank > 3);
		if(_rank <= 3) {
			Ranking_Img.SetSprite("CommonIcon_"+(30+_rank));
		} else {
            Ranking_Text.text = _rank.ToString();
		}
	}

	public void SetUnit(){
		// The instance goes under UnitParent with its scale and local position reset, so it sits
		// at the parent's origin. It is then given a null unit.
		GameObject prefab = Instantiate(UnitPrefab) as GameObject;	
		Transform trans = prefab.transform;
		trans.parent = UnitParent;
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;
        prefab.GetComponent<UnitIconObj>().SetUnit(null);
	}

	private void SetActive() {
		switch(kind) {
		case BattleListItemKind.MyData:
			Info_Btn.gameObject.SetActive(false);
			Frined_Btn.gameObject.SetActive(false);
			WinLose_Img.gameObject.SetActive(false);
			break;
		case BattleListItemKind.Rival:
			RecordMove_Btn.gameObject.SetActive(false);
			WinLose_Img.gameObject.SetActive(false);
			break;
		case BattleListItemKind.Record:
			// Record rows hide the ranking text's parent object, not only the text itself.
			Ranking_Text.transform.parent.gameObject.SetActive(false);
			RecordMove_Btn.gameObject.SetActive(false);
			WinLose_Text.gameObject.SetActive(false);
			break;
		}
	}

	public void SetBattleLog(BattleGameLogList _data) {
		kind = BattleListItemKind.Record;
		LogData = _data;
		// When AdRn is 0, the row shows RankBattle_01 and no sign. Otherwise WinFlg 0 gives a
		// minus and RankBattle_01, and any other WinFlg gives a plus and leaves the image as it
		// was. For example, AdRn 15 with WinFlg 0 shows "-15" followed by BattleText[4].
		if(_data.AdRn == 0) {
			WinLose_Img.SetSprite("RankBattle_01");
			Score_Text.text = string.Format("{0} {1}", _data.AdRn, TextData.BattleText[4]);
		} else {
			if(_data.WinFlg == 0) {
				WinLose_Img.SetSprite("RankBattle_01");
				Score_Text.text = string.Format("-{0} {1}", _data.AdRn, TextData.BattleText[4]);
			} else {
				Score_Text.text = string.Format("+{0} {1}", _data.AdRn, TextData.BattleText[4]);
			}
		}
		// The offset is added on every call, so a second SetBattleLog on the same row moves the
		// score a further 12 units down.
		Score_Text.transform.localPosition += new Vector3(0f, -12f, 0f);
		NickName_Text.text = _data.PtnNkNm;
		SetActive();

		if (FriendManager.instance.GetSendInviteUser (GetUserID ())) {
			Frined_Btn.gameObject.SetActive (false);
		}
	}


	/// <summary>
	/// Returns 0 when neither source is set. TouchFriendInvite treats 0 as "no user" and sends
	/// nothing.
	/// </summary>
	private int GetUserID() {
		int _userID = 0;
		if(LogData != null) {
			_userID = (int)LogData.PtnID;
		} else {
			if(m_data != null) {
				_userID = (int)m_data.UserID;
			}
		}
		return _userID;
	}


	#region Button Event
	private void TouchInfo() {
		FriendData _data = new FriendData();
		_data.friendUserID = GetUserID();
		if(LogData != null) {
			_data.nickName = LogData.PtnNkNm;
			_data.thumnail = LogData.PtnURL;
		} else {
			if(m_data != null) {
				_data.nickName = m_data.NkNm;
				_data.thumnail = m_data.UserURL;
				// Only the member-data path fills friendLv; a log entry leaves it unset.
				_data.friendLv = m_data.UserLv;
			}
		}
		// Stored before the request so that reciveFreindPartyInfoDel can attach the party info to
		// this selection before it opens the friend info UI.
		FriendManager.instance.m_pSelectFriend = _data;
		NetManager.instance.SendGetMonParies (GetUserID(), new netReciveDataDel(reciveFreindPartyInfoDel));
	}

	void reciveFreindPartyInfoDel(Dictionary<string,object> _data){
		FriendManager.instance.setSelectFriendPartyInfo(_data);

		UIManager.instance.Dismiss_UI ();
		UIManager.instance.addUIMenu(UI_InfoType.FriendInfoUI, SoundIndex.menu_button_1);
	}

	private void TouchFriendInvite() {
		int _userID = GetUserID();
		if(_userID == 0) { return; }
		NetManager.instance.RequestFriendInvite(_userID, "0", new netReciveDataDel(ReceiveFriendInvite));
	}

	private void ReceiveFriendInvite(Dictionary<string, object> _data) {
		int _status = JsonDecode.toInt("Status", _data);
		// Marks the user as invited whatever Status came back, so later CheckFriendInviteBtn calls
		// keep this button hidden.
		FriendManager.instance.SetSendInviteUser (GetUserID ());
		// For record rows, also asks the open BattleRecordUI, if there is one, to run its own
		// CheckFriendInviteBtn.
		if(BattleRecordUI.nowUI != null && LogData != null) {
			BattleRecordUI.nowUI.CheckFriendInviteBtn();
		}
		Frined_Btn.gameObject.SetActive(false);
		PopUpManager.instance.ShowFriendResultPop(_status, 65);
	}

	private void TouchRecordView() {
		NetManager.instance.SendBattleLogList(new netReciveDataDel(RecieveRecordData));
	}

	private void RecieveRecordData(Dictionary<string, object> _data) {
		int _result = JsonDecode.toInt("ResultCode", _data);
		// A non-zero ResultCode shows a network alert with the request name and the code, then
		// returns and leaves the current UI open.
		if(_result != 0) {
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.RkHIs, _result));
			return;
		}
		BattleManager.instance.SetBattleGameLogList(_data);
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.Battle_RecordUI, SoundIndex.menu_button_1);
	}

	#endregion

}
