/*
 * Runs the ranked-battle user list screen. BringIn builds one list item per user in
 * BattleManager's rank list, sorts and lays them out, and queues each portrait for download;
 * Update advances those downloads every frame. It also sets up the start button from the
 * win-streak state. Pressing start either offers a paid streak restore or spends one action point
 * and asks the server to start a battle. Server replies lead to the loading screen, a return to
 * the lobby, or an error popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleListUI : UIBase {

	public GameObject BattlUserItemPrefab;
	public tk2dUIScrollableArea ScrollArea;
	public Transform ListParent;
	public TextMesh Info_Text;
	public tk2dUIItem BattleStart_Btn;
	public tk2dUIItem BattleInfo_Btn;
	public tk2dUIItem MenuOut_Btn;
	
	public tk2dSlicedSprite StartBtnSliced;
	public tk2dSprite StartText;
	public TextMesh VictoriesText;
	
	public TextMesh ActionPoint;

	public tk2dSprite RankMark;
	/// <summary>
	/// Filled only once: ListCreate returns early when items exist, so reopening the screen reuses
	/// the same items.
	/// </summary>
	List<BattleUserListItem> ItemList = new List<BattleUserListItem>();
	public TextureDownList PicDownList = new TextureDownList();
	
	/// <summary>
	/// Set by SetStartBtn when a lost streak can be restored; it makes TouchBattleStart show the
	/// restore popup instead of starting.
	/// </summary>
	bool WinResetFlag = false;
	
	public static BattleListUI instance = null;
	
	void Start () {

		BattleStart_Btn.OnClick += TouchBattleStart;
		BattleInfo_Btn.OnClick += TouchBattlInfoText;
		MenuOut_Btn.OnClick += TouchMenuOut;
	}
	
	void Update () {
		PicDownList.Update();
	}
	
	public override void BringIn()
	{
		instance = this;
		base.BringIn();
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.SetTopUserKind(TopUIType.Blk_Acpt);
		   
		RankMark.SetSprite(string.Format("CommonIcon_{0}rank",BattleManager.instance.RkGr));

		// Order matters: SetListPosition assigns rankings by list index, so sorting must come
		// first.
		ListCreate();
		SetListSort();
		SetListPosition();
		
		SetTimerText();
		SetStartBtn();
		
		// Missions are not checked while the tutorial is playing.
		if(!TutoManager.instance.TutoPlayCheck())
		MissionManager.instance.CheckMissionSuccess();

		if(!TutoManager.instance.TutoPlayCheck() && UserMain.instance.EventShopIndex > 0 && GameData.LocaleCode.Equals(LOCALCODE.KR) )
		{
			PopUpManager.instance.addPopDialog(PopUpUI.EventShopPopup, new PopupData(PopupType.Notice, string.Empty));

		}
	}
	void SetTimerText()
	{
		Info_Text.text = string.Format(TextData.BattleText[16],TextData.TimeLeftString(BattleManager.instance.BattleSsnTime));
	}
	
	void SetStartBtn()
	{
		int Victories = BattleManager.instance.Victories;
		bool WinFlg = BattleManager.instance.WinFlg;
		WinResetFlag = false;
		// Example: WinFlg true with Victories 3 shows 4, the streak being attempted. If WinFlg is
		// false but RrtFlg is set and Victories is 3, it shows 3 and enables the restore path.
		// Otherwise the plain start button is shown.
		if(WinFlg && Victories > 0)
		{
			StartText.gameObject.SetActive(GameData.LocaleCode.Equals(LOCALCODE.KR));
			if(GameData.LocaleCode.Equals(LOCALCODE.KR))
			{
				StartText.SetSprite("RankBattle_Text_10");
				VictoriesText.anchor = TextAnchor.MiddleRight;
				VictoriesText.transform.localPosition = new Vector3(-12f,-1.5f,-0.2f);
				VictoriesText.text = (BattleManager.instance.Victories+1).ToString();
			}
			else if(GameData.LocaleCode.Equals(LOCALCODE.GALDAVIA))
			{
				VictoriesText.anchor = TextAnchor.MiddleLeft;
				VictoriesText.transform.localPosition = new Vector3(-35,-5f,-0.2f);
				VictoriesText.text = string.Format("挑戰{0}連勝",(Victories+1));
			}
			
			StartBtnSliced.SetSprite("Button_117X87_02");
		}else {
			StartText.gameObject.SetActive(true);
			if(BattleManager.instance.RrtFlg && Victories > 0){
				StartText.SetSprite("RankBattle_Text_11");
				VictoriesText.text = BattleManager.instance.Victories.ToString();
				StartBtnSliced.SetSprite("Button_117X67_00");
				WinResetFlag=true;
			}else{
				StartText.SetSprite("RankBattle_Text_09");
				VictoriesText.text = string.Empty;
				StartBtnSliced.SetSprite("Button_117X87_03");
			}
		}
		// Action points are shown against a fixed maximum of 10.
		ActionPoint.text = string.Format("{0} / {1}",UserMain.instance.playerPoint(MoneyType.ActPw),10);
	}
	void ListCreate()
	{
		if(ItemList.Count > 0)
			return;
		List<BattleMemberData> UserList = BattleManager.instance.BattleRankUserList;
		int cnt = 0;
		for(int i = 0; i < UserList.Count; i++)
		{
			ItemList.Add(CreateObjectUserItem().GetComponent<BattleUserListItem>());
			ItemList[cnt].SetUser(UserList[i]);
			PicDownList.AddData(ItemList[cnt].Pic_Texture,UserList[i].UserURL,Vector3.one);
			cnt ++;
		}
		
		// Each row takes 130 units, so 5 items give 5*130-50 = 600.
		ScrollArea.ContentLength = (ItemList.Count * 130) - 50;
		
	}
	public List<BattleUserListItem> GetItemList()
	{
		return ItemList;
	}
	GameObject CreateObjectUserItem()
	{
		GameObject NewObject = Instantiate(BattlUserItemPrefab) as GameObject;
		Transform NewTransf = NewObject.transform;
		NewTransf.parent = ListParent;			
		NewTransf.localScale = Vector3.one;
		
		return NewObject;
	}
	
	void SetListPosition()
	{
		int nMyPos = 0;
		
		for(int i = 0; i < ItemList.Count; i++)
		{
			ItemList[i].SetRaking(i);
			// Rows start at y=275 and step down by 130, so index 2 sits at y=15.
			Vector3 local_pos = new Vector3(320,275 + (-130 * i),0);
			ItemList[i].transform.localPosition = local_pos;
			// If the current user is not in the list, nMyPos stays 0.
			if(ItemList[i].data.UserID == UserMain.instance.UserID) nMyPos =i;
		}
		
		// A negative MyRanking means no rank was recorded yet, so the first visit records it
		// without a popup.
		if(BattleManager.instance.MyRanking < 0) 
			BattleManager.instance.MyRanking = nMyPos;
		if(nMyPos != BattleManager.instance.MyRanking){
			PopupData data = new PopupData(null);
			// UpFlag is true when the index dropped, e.g. from 4 to 2, meaning the user moved up.
			data.UpFlag = BattleManager.instance.MyRanking > nMyPos;
			BattleManager.instance.MyRanking = nMyPos;
			PopUpManager.instance.addPopDialog(PopUpUI.RankingChangePopup,data);
		}
	}
	
	void SetListSort()
	{
		ItemList.Sort(ScoreListItemSort);
	}
	
	/// <summary>
	/// Sorts descending by Rn; equal Rn values fall back to ascending UserID so the order is
	/// stable.
	/// </summary>
	int ScoreListItemSort(BattleUserListItem _a, BattleUserListItem _b) 
	{
		int A = _a.data.Rn;
		int B = _b.data.Rn;
		
		if(A == B){
			return _a.data.UserID.CompareTo(_b.data.UserID);
		}
		
		return B.CompareTo(A);
	}
	
	void TouchBattleStart()
	{
		if(WinResetFlag){
			ReWinPopup();
			return ;
		}
		// Needs one action point; if the check fails, nothing is sent from here.
		if(UserMain.instance.checkPlayerPoint(MoneyType.ActPw,1))
		{
			BattleManager.instance.upDateMyBattleUserData();
			NetManager.instance.SendBattleStart( new netReciveDataDel( ReceiveBattleStart ) );
		}
	}
	void PopupResultLobby(PopResult _result ,object _param)
	{
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State( MainState.Menu );
		UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.NONE );
	}
	void ReceiveBattleStart( Dictionary<string, object> _data )
	{
		int ResultCode = JsonDecode.toInt("ResultCode",_data);
		
		// Code 707 shows a notice whose close returns to the lobby through PopupResultLobby. Any
		// other nonzero code shows a network alert.
		if(ResultCode == 707){
			Debug.LogError("TextData.PopUpText[30]:" + TextData.PopUpText[30]);
			PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, string.Empty, TextData.PopUpText[30],PopupResultLobby));
		}else if(ResultCode != 0){
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14],NetRequest.RkStart,ResultCode));
		}else{
			// On success it stores the enemy data and points, shows the loading screen and
			// switches the main state to the user battle.
			BattleManager.instance.SetenumyUserDataSetting(_data);
			BattleManager.instance.SetGetPoint(_data);
			UIManager.instance.BattleshowLoading();
			UIManager.instance.Dismiss_UI();
			Main.instance.set_State( MainState.LoadUserBattle );
		}
	}
	void ReWinPopup()
	{
		// The restore costs 10 cash, shown both in the message and as the popup's point display.
		string pop_msg = string.Format(TextData.BattleText[24],BattleManager.instance.Victories,10);
		PopupData _popdata = new PopupData(PopupType.Choise | PopupType.PointShow, null, pop_msg, ReWinPopupResult);
		_popdata.point = 10;
		_popdata.pointType = MoneyType.Cash;
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, _popdata);
	}
	
	void ReWinPopupResult(PopResult _result ,object _param)
	{
		if(_result == PopResult.Yes)
		{
			NetManager.instance.SendBattleRrtScvWin(new netReciveDataDel(ReceiveRrtScvWin));
		}else{
			// Declining clears the streak flags and calls TouchBattleStart again, so a normal
			// start follows without the streak.
			BattleManager.instance.SetWinFlg(false);
			WinResetFlag = false;
			TouchBattleStart();
		}
	}
	
	void ReceiveRrtScvWin( Dictionary<string, object> _data )
	{
		int ResultCode = JsonDecode.toInt("ResultCode",_data);
		if(ResultCode != 0){
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14],NetRequest.RrtScvWin,ResultCode));
			return;
		}
		// The server returns the new cash total under GoBell. After it is applied, the streak flag
		// is set and the start is retried.
		int Ps5 = JsonDecode.toInt("GoBell",_data);
		UserMain.instance.updateSeverPoint(MoneyType.Cash,Ps5);
		BattleManager.instance.SetWinFlg(true);
		WinResetFlag = false;
		TouchBattleStart();
	}
	
	void TouchMenuOut()
	{
		// Puts the top UI back to its default mode, undoing the mode set in BringIn.
		UIManager.instance.SetTopUserKind(TopUIType.Default);
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.newUIMenu( UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1 );
	}
	
	void TouchBattlInfoText()
	{
		UIManager.instance.addUIMenu(UI_InfoType.UserBattleInfo, SoundIndex.menu_button_1);
	}
}
