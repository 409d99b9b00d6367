/*
 * Runs the game's top-level state machine as a scene singleton. Awake prepares the network object,
 * screen sleep, frame rate and locale text. Start caches the battle, unit and UI managers and
 * enters Init, which Update leaves for Title once NetManager reports it is initialised. Each
 * frame, Update first handles the Escape or B key (battle pause, UI step-back or quit dialog),
 * then does per-state work such as forwarding battle taps and ticking BattleManager. set_State
 * stores a state and runs its entry actions. stageStartRecive loads a stage-start reply into
 * shared data, and restartGame tears managers down and re-enters Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Main : MonoBehaviour
{
	/// <summary>
	/// Start fills these from the manager singletons just before calling set_State(Init), and
	/// Init's entry action already uses uiMain. battleMain is read by Update and by set_State in
	/// the battle states.
	/// </summary>
	UnitManager		unitManger;
	BattleManager	battleMain;
	UIManager		uiMain;
	
	public ChattingUIControl chattingUI;
	public GameObject	netMainObj;
	public Light		mainDirectionLight;
	
	/// <summary>
	/// set_State normally changes this and runs entry actions, but the LoadIntroBattle case and
	/// IntroBattleEnd overwrite it directly without them.
	/// </summary>
	private MainState	state	= MainState.Init;
	
	/// <summary>
	/// Battle scenes use a dimmer main light (0.3) than UI screens (0.5).
	/// </summary>
	public void set_BattleLight()
	{
		mainDirectionLight.intensity = 0.3f;
	}
	public void set_UILight()
	{
		mainDirectionLight.intensity = 0.5f;
	}
		
	private static Main pMain  = null;
	/// <summary>
	/// On first access this finds the Main in the scene and calls its Awake by hand, so setup is
	/// done even if it is read before the engine runs Awake. The m_bInit guard keeps the later
	/// engine call from repeating that work. If no Main exists, null is returned and the search
	/// runs again on the next access.
	/// </summary>
	public static Main instance
	{
		get
		{
			if( pMain == null)
			{
				Main pSp = FindObjectOfType(typeof(Main)) as Main;
				if (pSp != null)
				{
					pSp.Awake();
				}
				pMain = pSp;
			}
			return pMain;
		}
	}
	
	public void ApplicationQuit()
	{
		Debug.Log("ApplicationQuit");
		
		// Clearing the cached singleton makes the next access search the scene again.
		pMain = null;
		
		// Network Close
		NetSockets.instance.NetClose();	//서버와의 모든 연결을 끊는다.
		
		Application.Quit();
	}
	
	/// <summary>
	/// Set at the end of Awake, so setup runs once whether Awake is reached through instance or by
	/// the engine.
	/// </summary>
	bool m_bInit = false;
	void Awake()
	{
		if(!m_bInit)
		{
		{
			// If no network object is assigned, the NetManager singleton's object is used and
			// reparented under this object.
			if(netMainObj == null)
			{
				netMainObj = NetManager.instance.gameObject;
				netMainObj.transform.parent = this.transform;
			}
		}
		
		// 잠금화면 해제
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Application.targetFrameRate = 60;
		// Loads text data for the current GameData.LocaleCode, passed as its enum name.
		TextData.LoadTextData(GameData.LocaleCode.ToString());
		
		m_bInit = true;
		}
	}
	
	void Start()
	{
		battleMain	= BattleManager.instance;
		unitManger	= UnitManager.instance;
		uiMain		= UIManager.instance;
		// NativeListener is initialised only for the GALDAVIA locale.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
				NativeListener.instance.init();
		}
	    set_State(MainState.Init);
		SoundManager.instance.PlayBgm(SoundIndex.BGM_Main);
		memoryGC();
	}
	
	public void load_TmpUserData()
	{
		UserMain.instance.mainPartyChange();
	}
	
	/// <summary>
	/// True while the quit dialog opened by the back key is showing. A second press then closes it
	/// as a No answer instead of opening another.
	/// </summary>
	private bool	QuitPopupOpenFlag;
	
	public void memoryGC()
	{
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Handles both the dialog buttons and a back press that dismisses the dialog. It clears the
	/// open flag, quits only on Yes, and relocks touch if a tutorial is playing.
	/// </summary>
	private void PopupResultGameQuit(PopResult _result, object _param)
	{
		QuitPopupOpenFlag = false;
		if (_result == PopResult.Yes)
		{
			ApplicationQuit();
		}
		if (TutoManager.instance.TutoPlayCheck())
        {
            TutoManager.instance.TouchLock(true);
        }
	}
	
	void Update()
	{
		// Android 종료키.
        if( Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.B) )
        {
            // During the intro battle the back key is ignored.
            if (!GameData.IntroBattle)
            {
                // In a stage battle the key opens the pause popup unless the battle is already
                // being released. In PvP it pauses unconditionally. In raids, or whenever
                // RaidManager.NotBackKey is set, it does nothing.
                if (MainState.Game == state && battleMain.battleState != BattleState.ReleaseBattle)
                {
                    BattleManager.instance.pauseGamePop();
                }
                else if (MainState.UserBattle == state)
                {
                	BattleManager.instance.pauseGamePop();
                }
                else if (MainState.RaidBattle == state || RaidManager.instance.NotBackKey)
                {
                }
                else if (QuitPopupOpenFlag == false)
                {
                	// Stepping back through the UI is allowed only after the title flow has
                	// reached End and while no tutorial is playing.
                	bool FlagCheck = TitleManager.instance.state == TITLESTATE.End;
					FlagCheck = (TutoManager.instance.TutoPlayCheck() == false) && FlagCheck;
                    // With more than one base UI stacked, no popup open and tk2d input enabled,
                    // the top UI is released and the previous one brought back.
                    if (UIManager.instance.GetBaseLitCount() > 1 && FlagCheck)
					{
						if( PopUpManager.instance.get_PopNum() <= 0 && tk2dUIManager.Instance.InputEnabled )
						{
							UIManager.instance.release_UI(SoundIndex.menu_button_1);
							UIManager.instance.BringIn_UI(false);
						}
					}
					else
					{
	                    // With a single base UI that is not the lobby menu, it is replaced by the
	                    // lobby menu. From the lobby menu, outside a tutorial, the quit dialog
	                    // opens instead.
	                    if (UIManager.instance.GetNowUiBaseInfo() != UI_InfoType.Lobby_Menu && FlagCheck )
	                    {
							UIManager.instance.release_UI(SoundIndex.menu_button_1);
	                        UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
	                    }
	                    else if(TutoManager.instance.TutoPlayCheck() == false)
						{
							QuitPopupOpenFlag = true;
							// Input is re-enabled so the dialog's buttons can be pressed.
							tk2dUIManager.Instance.InputEnabled = true;
                            if (TutoManager.instance.TutoPlayCheck())
                            {
                                TutoManager.instance.TouchLock(false);
                            }
							PopUpManager.instance.addPopDialog ( PopUpUI.Normal, new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[59],PopupResultGameQuit) );
						}
					}
                }
                else
                {
                    // A press while the quit dialog is open removes the top popup and is handled
                    // as a No answer.
                    PopUpManager.instance.releaseLastPopUp();
                    PopupResultGameQuit(PopResult.No, null);
                }
            }
        }
        switch(state)
        {
        case MainState.Init:
			// Init waits here until NetManager.instance.init is true, then enters Title. Title
			// itself has no per-frame work.
			if (NetManager.instance.init == true) 
			{
	            set_State(MainState.Title);	
			}
			break;
		case MainState.Title:
			break;
        case MainState.Menu:
            // In the menu, each tap shows a touch effect at the tap's world position, converted
            // with the GUI camera.
            if (Input.GetMouseButtonDown(0))
            {
                EffectManager.instance.showTocuchEffect(CameraManager.instance.GUICamera.ScreenToWorldPoint(Input.mousePosition));
            }
            break;
		case MainState.Game:
		case MainState.UserBattle:
        case MainState.RaidBattle:
            // A tap selects a unit only when time is not paused, BattleManager allows unit
            // control, the battle is active and the touch is not on UI. Raids use their own
            // selection call.
            if (Input.GetMouseButtonDown(0) && TimeManager.instance.get_TimeState() != TimeState.GamePause && BattleManager.instance.bUnitControl && BattleManager.instance.isBattleState())
            {
				if( !CameraManager.instance.checkUIEvent(Input.mousePosition))
				{ 
	                if (state == MainState.RaidBattle)
	                {
	                    BattleManager.instance.TouchDownRaidSelectUnit();
	                }
	                else
	                {
	               		BattleManager.instance.TouchDownSelectUnit();
	                }
				}
            }
			// BattleManager is ticked here every frame in the three battle states, whether or not
			// a tap happened.
			BattleManager.instance.Update_BattleManager();
			break;
        }
	}
	public MainState mainState
	{
		get { return state; }
	}
	
	/// <summary>
	/// The state is assigned first and entry actions run after. Load states start a map load
	/// through CastleManager, and the matching battle states set BattleManager's loading step and
	/// the music.
	/// </summary>
	public void set_State(MainState _state)
	{
		if(TextData.debug)
		{
			Debug.Log("Main set_State:"+_state);
		}
	    state = _state;
		switch(_state)
		{
		case MainState.Init:
            uiMain.newUIMenu(UI_Type.TitleUI, UI_InfoType.TitleUI);
            chattingUI.hideAll(false);
			break;
		case MainState.Title:
			TNKManager.instance.applicationStarted();
			TitleManager.instance.setState(TITLESTATE.Init);
			break;
        case MainState.Menu:
			if( GameData.bWorldMap)
			{
                chattingUI.hideAll(true);
                UIManager.instance.newUIMenu(UI_Type.MapUI, UI_InfoType.Map_WorldMapUI);
			}
			else
			{	
                chattingUI.hideAll(true);
				uiMain.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu);
				uiMain.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
				uiMain.showLoading(false);
			}
			break;
        case MainState.LoadGame:
            UniObjManager.instance.AllCreal();
            CastleManager.instance.LoadMap(StageManager.instance.stageData.mapID);
			break;
        case MainState.LoadIntroBattle:
            // The intro battle load is recorded as LoadGame but loads a fixed map id instead of
            // the selected stage's map.
            state = MainState.LoadGame;
            UniObjManager.instance.AllCreal();
            CastleManager.instance.LoadMap(105);
            break;
		case MainState.Game:
			battleMain.set_BattleState(BattleState.LoadUnit);
			// For the intro battle, the in-game UI is added between two Dismiss_UI calls instead
			// of replacing the UI stack through newUIMenu.
			if( GameData.IntroBattle )
			{
                UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.InGameUI);	// 숨겨진 UI는 로드하지 않는다.
                UIManager.instance.Dismiss_UI();
			}
			else
			{
                uiMain.newUIMenu(UI_Type.GameUI, UI_InfoType.InGameUI);
			}
			memoryGC();
			break;
		case MainState.LoadUserBattle:
			Debug.Log(TextData.White("LoadUserBattle"));
			CastleManager.instance.LoadMap(get_UserBattleRandomMap());
			// PvP and raid loads clear IntroBattle, so the back key and pause handling work again.
			GameData.IntroBattle = false;
			break;
		case MainState.UserBattle:
			battleMain.set_BattleState(BattleState.LoadUserBattleUnit);
			SoundManager.instance.PlayBgm(SoundIndex.BGM_Pvp);
			memoryGC();
			break;
		case MainState.LoadRaidBattle:
			Debug.Log(TextData.White("LoadRaidBattle"));
			CastleManager.instance.LoadMap(RaidManager.instance.MapTableID);
			GameData.IntroBattle = false;
			UIManager.instance.showLoading(true);
			break;
		case MainState.RaidBattle:
			battleMain.set_BattleState(BattleState.LoadRaidBattleUnit);
			SoundManager.instance.PlayBgm(SoundIndex.BGM_Pvp);
			memoryGC();
			break;
		}
	}
	
	/// <summary>
	/// Picks one of the 18 listed map ids with equal chance. The int form of Random.Range excludes
	/// its upper bound, so the index runs from 0 to 17; index 6, for example, gives 200.
	/// </summary>
	int get_UserBattleRandomMap()
	{
		int[] nRandomMap = new int[]{100,101,102,103,104,105,200,201,202,203,204,205,300,301,302,303,304,305};
		int defanceMapRandomIndex = UnityEngine.Random.Range(0, nRandomMap.Length);
		return  nRandomMap[defanceMapRandomIndex];
	}
	
	/// <summary>
	/// Returns false after showing an alert when ResultCode is nonzero; the switch only logs extra
	/// detail for some codes. A nonzero Status returns false after a friend-result popup. Otherwise
	/// it fills GameData and the managers and returns true.
	/// </summary>
	public bool stageStartRecive(Dictionary<string, object> data)
	{
		int resultCode = JsonDecode.toInt("ResultCode", data);
		int statusCode = JsonDecode.toInt("Status", data);
		if( resultCode != 0){
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.StgStart, resultCode));
			switch(resultCode)
			{	
			case 306://DngPlAlrExist	-// 던전 입장에 실패하였습니다.(이미 플레이 중에 있음)
			case 307://DngStgPlrVldFail	-// 던전 입장에 실패하였습니다.(던전 입장 시 인원이 제대로 충족되지 않음)
			case 308://DngChkRdyFail	-// 던전 입장에 실패하였습니다.(던전 입장 준비가 제대로 안되어있음)
				{
					Debug.LogError("Close Dungeon");
				}
				break;
			case 410://BfrMsnNtFnsh		-// 이전 스테이지 클리어 되지 않음
				break;
			case 416://NICntBndryFail	-// 정해진 아이템 개수 초과
			case 417://NICntOvrFail		-// 오버된 아이템 개수 초과
				Debug.LogError("Over Inventory");
				break;
			}
			return false;
		}
	
		if( statusCode != 0) {
			PopUpManager.instance.ShowFriendResultPop(resultCode, 36);
			return false;
		}
	
		// MonSkLv and MonRef are optional. Without them the previous GameData values stay.
		if(data.ContainsKey("MonSkLv"))
		{
			GameData.VeryHardModeSkillLv = JsonDecode.toInt("MonSkLv", data);
		}
		
		if(data.ContainsKey("MonRef"))
		{
			GameData.VeryHardModeReinforceLv = JsonDecode.toInt("MonRef", data);
		}
		
		// UserInfo, BossMon and WvLst are read with the indexer and cast, so the reply must hold
		// them as dictionaries or an exception is thrown.
		Dictionary<string, object> userInfoData = (Dictionary<string, object>) data["UserInfo"];
		int cash = JsonDecode.toInt("GoBell", userInfoData);
		int stamina = JsonDecode.toInt("SwBell", userInfoData);
		// The friend points start from the player's current amount, so a missing SvBell leaves
		// them unchanged when they are written back below.
		int sBell = (int)UserMain.instance.playerPoint(MoneyType.Friend);
		if( userInfoData.ContainsKey("SvBell") )
		{
			sBell = JsonDecode.toInt("SvBell", userInfoData);
		}
		//num의 몇회 수정
		if( userInfoData.ContainsKey("BoDgnTk") )
		{
			int _num = JsonDecode.toInt("BoDgnTk", userInfoData);
			UserMain.instance.FreeDayDungeonJoin = _num;
		}
		
		if(TextData.debug){
			Debug.Log(TextData.Blue("goldBell:"+cash));
			Debug.Log(TextData.Blue("swBell:"+stamina));
		}
		//고블린
		Dictionary<string, object> bossMonDict = (Dictionary<string, object>) data["BossMon"];
		GameData.bossMonsterIndex = JsonDecode.toInt("MonIdx", bossMonDict);
		BattleManager.instance.bossTableID	= GameData.bossMonsterIndex;
		
		// The drop list is cleared on every stage start and stays empty when the boss index is
		// zero or less. Each positive drop field adds one entry: DrGo 500 with DrMonIdx 0 gives a
		// single gold item worth 500.
		GameData.selectItemList.Clear();
		if(GameData.bossMonsterIndex > 0)
		{
			int cnt = 0;
			int gold		= JsonDecode.toInt("DrGo", bossMonDict);
			int unitTableId	= JsonDecode.toInt("DrMonIdx", bossMonDict);
			int mtrId		= JsonDecode.toInt("DrMonMtrIdx", bossMonDict);
			int artId		= JsonDecode.toInt("ArtIdx", bossMonDict);
			
			if(gold > 0)
			{
				GameData.selectItemList.Add(new ItemData(ItemType.Gold, gold));
				cnt++;
			}
			
			if(unitTableId > 0)
			{
				GameData.selectItemList.Add(new ItemData(ItemType.Unit, unitTableId));
				cnt++;
			}
			
			if(mtrId > 0)
			{
				GameData.selectItemList.Add(new ItemData(ItemType.Unit, mtrId));
				cnt++;
			}
			
			if(artId > 0)
			{
				// The equipment entry is built from the whole boss dictionary, not only from
				// ArtIdx.
				EquipmentData eData = new EquipmentData(bossMonDict);
				GameData.selectItemList.Add(new ItemData(eData));
				cnt++;
			}
		}
		
		Dictionary<string, object> WvLst = (Dictionary<string, object>)data["WvLst"];
		
	   	// The stage is set from the dungeon type and stage chosen earlier in GameData before its
	   	// wave list is loaded.
	   	StageManager.instance.setStage(GameData.SelectDungeonType, GameData.SelectStage);
		StageManager.instance.load_StageData( JsonDecode.toList("Data", WvLst) );
		
		// 고블린
		int goblinIndex			= JsonDecode.toInt("GoMon", data);
		// set_Goblin runs even when GoMon is zero. The DrLst drop list is read only for a positive
		// goblin index.
		BattleManager.instance.set_Goblin(goblinIndex, 1);
		
		if(goblinIndex > 0)
		{
			Dictionary<string, object> DrLst = (Dictionary<string, object>) data["DrLst"];
			BattleManager.instance.set_GoblinDropItem( JsonDecode.toList("Data", DrLst) );
		}
		
		// Currencies are sent to UserMain only after the whole reply has been parsed.
		UserMain.instance.updateSeverPoint(MoneyType.Cash, cash);
		UserMain.instance.updateSeverPoint(MoneyType.Stamina, stamina);
		UserMain.instance.updateSeverPoint(MoneyType.Friend, sBell);
		
		GameData.IntroBattle = false;
		
		return true;
	}
	
	/// <summary>
	/// Stops this object's coroutines and clears the world-map flags. It then releases story, UI,
	/// popups, the battle if one is running, table data, player data and other managers, and
	/// reinitialises AddFileManager. Last it re-enters Init, which Update advances to Title once
	/// the network reports ready.
	/// </summary>
	public void restartGame()
	{
			StopAllCoroutines();
			GameData.bWorldMap = false;
			GameData.bMoveWorld = false;
			
			StoryManager.instance.Release();
			UIManager.instance.restartGame();
			PopUpManager.instance.releaseAllPopUp();
			chattingUI.hideAll(false);
			
			Debug.Log("BattleManager.instance.bInGame: "+BattleManager.instance.bInGame);
			if (BattleManager.instance.bInGame == true)
			{
				BattleManager.instance.set_BattleState( BattleState.ReleaseBattle );
			}
			
			TableDataManager.instance.releaseTableData();
			UserMain.instance.releasePlayerData();
			FriendManager.instance.OnApplicationQuit();
			UniObjManager.instance.AllCreal();
			ImageManager.instance.OnApplicationQuit();
			AssetManager.instance.OnApplicationQuit();
			TutoManager.instance.TutoEnd();
			
			AddFileManager.GetInstance().Init();

		set_State(MainState.Init);
	}
	
	/// <summary>
	/// Popup callback that restarts only on OK or Yes; any other answer leaves the game running.
	/// </summary>
	public void NetErrorReLogin(PopResult _result, object o)
	{
		if(_result == PopResult.OK || _result == PopResult.Yes)
		{
			restartGame();
		}
	}
	
	/// <summary>
	/// Popup callback that quits only on OK or Yes.
	/// </summary>
	public void NetErrorServerDie(PopResult _result, object o)
	{
		if(_result == PopResult.OK || _result == PopResult.Yes)
		{
			ApplicationQuit();
		}
	}
	
	public void CoroutineLoadingUiDelCall()
	{
		StartCoroutine(LoadingUiDelCall());
	}
	
	/// <summary>
	/// Runs 1.5 seconds after CoroutineLoadingUiDelCall. At stage 0 it starts a tutorial chosen by
	/// TutoManager checks. Otherwise it queues the daily connect popup, or the KR-only event shop
	/// popup, and then shows notices and an interstitial ad.
	/// </summary>
	IEnumerator LoadingUiDelCall()
	{
		yield return new WaitForSeconds(1.5f);
		if (UserMain.instance.currentStage == 0)
		{
			if (TutoManager.instance.Party1Point2NullCheck())
			{
				TutoManager.instance.TutoStart(1);
			}
			else if (TutoManager.instance.UnitEvolutionCheck())
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
				TutoManager.instance.TutoStart(11);
			}
			else
			{
				TutoManager.instance.TutoStart(2);
			}
		}
		else if (MissionManager.instance.DateConCount > 0)
		{
			PopUpManager.instance.addPopDialog(PopUpUI.DateConPopup, new PopupData(string.Empty));
			// These extra notice popups are queued only for the KR locale.
			if (UserMain.instance.isDay20RwdUser && GameData.LocaleCode == LOCALCODE.KR)
			{
				PopUpManager.instance.addPopDialog(PopUpUI.ImgUrlPopup, new PopupData(PopupType.Notice, URLData.Day20RwdUserURL));
			}
			if (UserMain.instance.newUserRwd > 0 && GameData.LocaleCode == LOCALCODE.KR)
			{
				PopUpManager.instance.addPopDialog(PopUpUI.DayDayEventPopup, new PopupData(PopupType.Notice, URLData.Day5EventURL));
			}
		}
		else if (UserMain.instance.EventShopIndex > 0 && GameData.LocaleCode == LOCALCODE.KR)
		{
			PopUpManager.instance.addPopDialog (PopUpUI.EventShopPopup, new PopupData (PopupType.Notice, string.Empty));
		}
		
		if (UserMain.instance.currentStage != 0)
		{
			UserMain.instance.noticeData.showNotice();
			
			TNKManager.instance.ShowInterstitialAd();
		}
	}

	/// <summary>
	/// Raises the application pause event.
	/// 입력값 true가 백그라운드
	/// 입력값 false가 포어그라운드
	/// </summary>
	/// <param name="bPause">If set to <c>true</c> b pause.</param>
	private System.DateTime pauseTime;
	/// <summary>
	/// Skipped while an in-app purchase is running. Going to the background stores the time and, in
	/// a raid battle, sends a suspend over the socket.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
		if( InAppManager.instance.runInApp)
			return;
		
		if( TextData.debug)
			Debug.Log("OnApplicationPause : " + bPause);
		
		if( bPause )
		{
			// 백그라운드가 될때,
			pauseTime = TimeManager.instance.Now;
			if (BattleManager.instance.battleState == BattleState.RaidBattle)
			{
				NetSockets.instance.SendSuspend();
			}
		}
		else
		{
			//포그라운드가 될때
			if( UserMain.instance.ReviewOpenFlag)
			{
				UserMain.instance.ReviewOpenFlag = false;
				
				StartCoroutine(ReviewOpenCorutine());
			}
			
			// Only states after Menu in enum order, outside the intro battle, check the time away.
			// More than 50 minutes shows a notice whose callback restarts the game: paused at
			// minute 0 and resumed at minute 51 gives 51 minutes and the restart notice. Shorter
			// absences refresh the server time.
			if( (int)state > (int)MainState.Menu && ! GameData.IntroBattle)
			{
				if((TimeManager.instance.Now - pauseTime).TotalMinutes > 50)
				{
					PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, null, TextData.PopUpText[25], restartPopResult));
				}
				else
				{
					TimeManager.instance.GetServerTime();	// UI가 죽어 하단 HP 메세지가 업데이트 안되는 현상 패치
				}
			}
			// A raid battle sends a resume over the socket on returning, matching the suspend sent
			// on leaving.
			if (BattleManager.instance.battleState == BattleState.RaidBattle)
			{
				NetSockets.instance.SendResume();
			}
		}
	}
	
	/// <summary>
	/// Waits one second, then shows an alert: a fixed Korean message for the KR locale, a
	/// text-table entry otherwise.
	/// </summary>
	IEnumerator ReviewOpenCorutine()
	{
		yield return new WaitForSeconds(1.0f);
		
		string _msg = string.Empty;
		if(GameData.LocaleCode == LOCALCODE.KR)
		{ 
			_msg = "군주님들의 칭찬 한마디에\n아주 그냥 좋아서 난리입니다.\n다시 한번 감사드리며" +
										"\n선물은 우편함에서 받으실 수 있습니다.\n좋은 게임성으로 보답하겠습니다.";
		}
		else
		{
			_msg = TextData.PopUpText[27];
		}
		PopUpManager.instance.addAlertPopDialog(_msg);
	}
	
	/// <summary>
	/// Restarts whatever answer the notice returns.
	/// </summary>
	void restartPopResult(PopResult res, object o)
	{
		restartGame();
	}
	
	/// <summary>
	/// Releases the intro battle's UI and battle, brings back the previous UI and clears player
	/// data. It then sets state to Title directly, skipping set_State's entry actions, and resets
	/// the game time state and the IntroBattle flag.
	/// </summary>
	public void IntroBattleEnd()
	{
			UIManager.instance.release_UI(SoundIndex.NONE);
			BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
			UIManager.instance.BringIn_UI();
			UserMain.instance.releasePlayerData();

			state = MainState.Title;
			
			BattleManager.instance.gameTimeState = TimeState.Normal;
		
			GameData.IntroBattle = false;
	}
}
