using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour {
	
	// top Ui part
	public GameObject topUI;

	// Bot Ui part
	public GameObject botUI;
	public tk2dUIItem botBtn_Main;
	public tk2dUIItem botBtn_Unit;
	public tk2dUIItem botBtn_Store;
	public tk2dUIItem botBtn_Friend;
	public tk2dUIItem botBtn_GudORMis;
	public tk2dSprite botBtn_GudORMisIcon;
	// sub Ui part
	public GameObject subUI;
	public tk2dUIItem btnMail;
	public tk2dUIItem btnEvent;
	public tk2dUIItem btnOption;
	public tk2dUIItem btnMission;
	public GameObject PostCntBackObj;
	public TextMesh   PostCntText;

	// UI 뒤의 배경 이미지
	public tk2dSpriteFromTexture uiBackImg;
	public Texture m_LobbyBackTexture;
	private Texture m_tmpBackTexture;

	// 메뉴 UI
	public GameObject m_pMenuUI;	

	// 게임 UI
	public GameUIControl m_pGameUI;

	// 채팅 UI
	public GameObject m_pChatUI;

	// 로딩 UI
	public GameObject m_resLoading;

	// 탑 UI class
	private TopUIControl m_topUICont;

	// 백그라운드 이미지 쉐이더 Alpha
	public Transform backImg;
	UIBase backParent = null;

	private Transform m_Trans;
	
	/**********************************
	 *	 	java로 말하면 View Class
	 * UI가 여러개 겹치는 경우를 대비하여 Queue로 순서 정해서 추가 / 삭제
	 **********************************/	
	private List<UIBase> m_pUIBaseList = new List<UIBase>();
	
	#region class object / property
	static UIManager uiMain = null;
	public static UIManager instance
	{
        get
        {
            // Found lazily in the scene and cached. Returns null when no UIManager exists.
            if (uiMain == null)
            {
                uiMain = FindObjectOfType(typeof(UIManager)) as UIManager;
            }

            return uiMain;
        }
	}

	// Android "Back" button close application on Editor & Web, but not for thoose platforms
	// so we need to detect the quit before it happend
	public void OnApplicationQuit()
	{
		// Clears the cache so a later lookup does not return a destroyed instance.
		uiMain = null;
	}

	public TopUIControl TopUiCont
	{
		get	{ return m_topUICont; }
	}
	#endregion

	
	public enum BackImgState
	{  	   
	   MAIN_TITLE = 0,
	   LOBBY_BACKIMG,
	   SETTING_BACKIMG,
	   STAGE_BACKIMG,
	   NONE
	};

	private string OneHandGameUI = "K_UI/InGameUI/InGameUI_OneHand";
	private string OneHandUserBattleUI = "K_UI/InGameUI/UserBattleUI_OneHand";
	
	// 게임 시작시 UI
	private string[] m_UIObjectArr = 
	{
		"K_UI/LobbyUI_3D",			// NONE

		"K_UI/UnitUI/HeroUI",			// Hero_Main
		"K_UI/UnitUI/HeroEvolution",		// Hero_Evolution
		"K_UI/UnitUI/UnitInfoPopup",		// Unit_Info
		"K_UI/UnitUI/UnitSumResultUI", // 소환결과보기
		"K_UI/UnitUI/BrkLimResultUI", // 영웅 합성 결과보기
		"K_UI/UnitUI/UnitBrkLimResultUI", // 각성 결과보기
		
		"K_UI/UnitUI/FreshUnitInfoUI",		// 신규 유닛 정보
		"K_UI/UnitUI/UnitEnchantResultUI",	// 유닛 인챈트
		"K_UI/UnitUI/Jinhwa_UI",		//영웅 진화
		"K_UI/UnitUI/UnitRandLeveupUpUI", // 스탯 랜덤 레벨업 게임
		"K_UI/UnitUI/UnitBookUI", // 도감
		"K_UI/UnitUI/SumFreshUnitInfoUI", // 소환 영웅 정보
		
		"K_UI/RaidUI/RaidRoomUI",		// Dungeon_User
		"K_UI/RaidUI/RaidEnterUI",  		// 레이드 진입 창
		"K_UI/RaidUI/RaidRoomMakerUI",		// 레이드 방 생성
		"K_UI/RaidUI/RaidResultUI",		// 레이드 결과창
		"K_UI/RaidUI/RaidResultCardOpenUI",	// 영웅 획득 창
		
		"K_UI/MissionUI/MissionListUI",	// 미션 리스트 창

		"K_UI/ShopUI/RandUnit",	// 가챠

		"K_UI/ShopUI/UnitBuy",	// 영웅 뽑기		
		"K_UI/ShopUI/CashBuy",	// 캐시 뽑기
		"K_UI/ShopUI/GoldBuy",	// 골드 뽑기
		"K_UI/ShopUI/GameBlingBuyEffect",	// 게임 영웅 뽑기 연출
		"K_UI/ShopUI/PrimiumGatchaEffect",	// 프리미엄 영웅 뽑기 연출
		
		"K_UI/BattleUI/BattleUserListUI",	// 아레나 유저 리스트
		"K_UI/BattleUI/BattleRecordUI",	// 대전 전적 보기
		"K_UI/BattleUI/BattleRankInfoPopup",

		"K_UI/ItemUI/ItemUI",				// 아이템 메인
		"K_UI/ItemUI/ItemSetUI",			// 아이템 세팅
		"K_UI/ItemUI/ItemSetUI",			// 장착템
		"K_UI/ItemUI/GetItemResultUI",		// 아이템 획득 결과
		
		"K_UI/FriendUI/FriendUI", 			// 친구관리
		"K_UI/FriendUI/FriendInfoUI",		// 친구정보
		"K_UI/FriendUI/FriendUnitInfoPopup",
		
		"K_UI/PostUI/PostMain",     		// 우편
		
		"K_UI/OptionUI/OptionMain",	    	// 환경설정
		"K_UI/OptionUI/HelpMain",
		
		"K_UI/PopupUi/StageEnterUI",	    //스테이지 입장 팝업
		"K_UI/PopupUi/SelectHelpUnitUI",   // 도움 받을 영웅 선택
		"K_UI/InGameUI/BattleResultSelectItem",   // 탐색템 선택 UI
		"K_UI/InGameUI/BattleResultDice",   // 주사위 굴리기
		"K_UI/InGameUI/BattleContinuePopup",   // 추가 진행
		"K_UI/InGameUI/BattleResultClear",	//클리이어 이후 보상 결과 표시 
		"K_UI/InGameUI/BattleResultLose",	//게임오버 보상 결과 표시 
		"K_UI/InGameUI/BattleResultGetItem",

		"K_UI/PopupUi/StageClearUI",	    //스테이지 승리 팝업
		
		"K_UI/PopupUi/NewUnitInfoUIManager",//신규 영웅 획득

		// 유저 배틀 UI
		"K_UI/InGameUI/UserBattleUI",		// UserBattle_Main   UserBattle
		"K_UI/InGameUI/RoundStartUI",		// UserBattle_Main
		"K_UI/InGameUI/UserBattleWinUI",	// UserBattle
		"K_UI/InGameUI/UserBattleLoseUI",		// UserBattle
		
		// 레이드 전투 UI
		"K_UI/InGameUI/RaidBattleUI",
		"K_UI/InGameUI/RaidBattleResultClear",
		"K_UI/InGameUI/RaidBattleResultLose",
		
		"K_UI/UnitUI/UnitEffect_Black",
		"K_UI/UnitUI/UnitEffect_Blue",
		"K_UI/UnitUI/UnitEffect_Gold",
		
		"K_UI/DayDungeonUI/DayDungeonUI",	// 일일던전
		
		"K_UI/PopupUi/DungeonEnterUI",		// 일일던젼 입장
		
		"K_UI/WorldMapUI/NewWorldMapUI",	//  월드맵
		"K_UI/Event/EventMain",					// 이벤트 UI
		"K_UI/TitleUI/UI_Title",		// 타이틀UI
		"K_UI/RankUI/RankMainUI",

		"k_UI/GuildUI/GuildMainUI", // 길드 메인 UI
		"K_UI/GuildUI/GuildRankInfoPopup", // 길드 순위 결과 보기


		"UnitUI/UnitMenuUI",				// 영웅 리스트
		"UnitUI/UnitInventory",			// 영웅 정보 팝업창
		"UnitUI/UnitInfoUI",			// 영웅 정보
		"UnitUI/FreshUnitInfoUI",		// 신규 유닛 정보
		"UnitUI/UnitBookInfoUI",		// 유닛 도감 정보
		"UnitUI/PartyUI",		// 전투 편성
		"UnitUI/UnitInventory",			// 영웅 인벤토리( 유닛 선택 )
		
		"UnitUI/UnitInventory",			// 영웅 진화 정보
		"UnitUI/UnitEvolutionUI",		// 대상 선택
		"UnitUI/UnitBook",				// 영웅 도감
		"UnitUI/UnitInventory",			// 보유

		"UnitUI/UnitReinforceResultUI",	// 결과
		"UnitUI/UnitInventory",			// 강화

		"UnitUI/UnitInventory",			// 레벨업
		"UnitUI/UnitLevelUpUI",			// 레벨업 대상 선택
		"UnitUI/UnitLevelUpSelMat",		// 레벨업 재료 선택
		"UnitUI/UnitReinforceConsumeSel",		// 레벨업 재료 선택 강화
		"UnitUI/UnitLevelUpResultUI",		// 레벨업 결과
		"UnitUI/UnitEvolutionResultUI",		// 진화 결과

		"Shop/ShopMenuUI",					// 상점메인
		"Shop/ShopUnitGatcha",				// 영웅 뽑기
		"Shop/ShopBuyList",					// 캐시 상점
		"Shop/ShopBuyList",					// 다이아몬드 상점
		"Shop/ShopBuyList",					// 골드 상점
		"Shop/ShopBuyList",	    			// 행동력 상점

		"Mission/MissionMenuUI",			// 미션 메뉴 싱글 미션 / 길마 미션
		"Mission/MissionList",			// 미션 리스트 싱글 미션
		"Mission/MissionList",			// 길마 미션 리스트
		"Mission/MissionUnitSetList",		// 미션 유닛 리스트

		"EnchantCube/EnchantCubeInventory",	// 변신 큐브 정보 팝업창
		"EnchantCube/EnchantCubeInventory",	// 변신 큐브 재료 선택
		"EnchantCube/EnchantCubeInfo",			// 변신 큐브 결과
		"EnchantCube/EnchantCubeInventory",	// 변신 큐브
		
		"Popup/StagePopupUI",				// 스테이지 결과
		
		"K_UI/InGameUI/InGameUI_Normal",		// Dungeon_Solo
		"Popup/MainUnitExpUpPopUp",			// Dungeon_Solo 팝업
		"ResultUI/StageClearGiftListUI",	// 스테이지 결과 상자
		
		"UnitUI/UnitSkillViewUI",			// 스킬 정보
	
	};
	#region UI load

	// 바텀 UI타입에 따른 백그라운에서 보여줄지 말지를 결정해 줌
	private bool m_bUiBackShow = false;
	
	private GameObject m_pLoadingUI;
	private GameObject m_battleLoadingUI;
	public GameObject m_NetConnecting;

	public TextMesh MissionCountText;
	public TextMesh BotMissionCountText;
	public TextMesh FriendInviteCntText;
	public tk2dSprite shopEvtIcon;

	private bool bAllHide = false;
	
	#endregion
	void Awake () {	
		m_Trans = this.transform;		
    }
	
	// Use this for initialization
	void Start () {
	
		botBtn_Main.OnClick += ItemBtn;
		botBtn_Unit.OnClick += UnitBtn;
		botBtn_Store.OnClick += StoreBtn;
		botBtn_Friend.OnClick += FriendBtn;
		// In JPN the bottom slot opens the guild and missions move to the sub menu. Elsewhere the
		// same bottom slot becomes the mission button. UpdateMissionCount picks its text to match
		// this split.
		if(GameData.LocaleCode == LOCALCODE.JPN)
		{
			botBtn_GudORMis.OnClick += GuildBtn;
			btnMission.OnClick += MissionBtn;
			BotMissionCountText.transform.parent.gameObject.SetActive(false);
		}else{
			botBtn_GudORMisIcon.SetSprite("Button_lobby_02");
			botBtn_GudORMis.OnClick += MissionBtn;
			btnMission.gameObject.SetActive(false);
			MissionCountText.transform.parent.gameObject.SetActive(false);
		}

		TutoManager.instance.AddTutoBtn(1, botBtn_Unit.gameObject);
		TutoManager.instance.AddTutoBtn(19, botBtn_Main.gameObject);
		TutoManager.instance.AddTutoBtn(26, botBtn_Store.gameObject);

		btnMail.OnClickUIItem += TouchSubMenu;
		btnEvent.OnClickUIItem += TouchSubMenu;
		btnOption.OnClickUIItem += TouchSubMenu;

		m_topUICont = topUI.GetComponent<TopUIControl>();

		if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			tk2dSprite uiSprite = uiBackImg.gameObject.GetComponent<tk2dSprite>();
			if(uiSprite != null)
			{
				uiSprite.color = Color.white;
			}	
		}
	}

	void OnDestroy()
	{
		uiBackImg.Clear();
	}

	void hide_MenuUI(bool bHide)
	{
		// The state is recorded in bAllHide, and SetActive runs only when the requested state
		// differs from the recorded one.
		if(bAllHide != bHide)
		{
			m_pMenuUI.SetActive(!bHide);
			bAllHide = bHide;
		}
	}
	public void hide_TopUI_InGame(bool bHide)
	{
		// This sets the menu object directly without updating bAllHide.
		m_pMenuUI.SetActive(!bHide);	
		topUI.SetActive(!bHide);
		set_ActiveBackImg(false);
	}

	public void hide_TopUI(bool bHide)
	{
		topUI.SetActive(!bHide);
	}	

	public void SetTopUserKind(TopUIType _kind)
	{
		m_topUICont.SetKind(_kind);
	}	

	public void hide_BotBtn(bool bHide)
	{
		botUI.SetActive(!bHide);
		if(!bHide)
		{
			// A free ticket shows the free icon first. Otherwise the event icon shows only while
			// FirstBuyFlg is set, and the badge is hidden if neither holds.
			if(UserMain.instance.playerPoint(MoneyType.Silver_Ticket) > 0)
			{
				shopEvtIcon.gameObject.SetActive(true);
				shopEvtIcon.SetSprite("CommonIcon_free");	
			}else{
				shopEvtIcon.gameObject.SetActive(UserMain.instance.FirstBuyFlg);
				if(UserMain.instance.FirstBuyFlg)
					shopEvtIcon.SetSprite("CommonIcon_event");	
			}
		}
	}

	public void hide_BotBtn(bool bHide, bool bSubHide)
	{
		hide_BotBtn(bHide);
		subUI.SetActive(!bSubHide);
	}

	#region botUI Button
	void ItemBtn()
	{
		Dismiss_UI();

		addUIMenu(UI_InfoType.Item_Main, SoundIndex.menu_button_1);
	}
	void UnitBtn()
	{		
		Dismiss_UI();

		addUIMenu(UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
	}
	void StoreBtn()
	{	
		Dismiss_UI();
		
		addUIMenu(UI_InfoType.RandUnit_Shop, SoundIndex.menu_button_1);
	}
	void FriendBtn()
	{
		Dismiss_UI();
		
		addUIMenu(UI_InfoType.Friend_Main, SoundIndex.menu_button_1);
	}

	public void GuildBtn()
	{
		// Without guild data the join list is fetched first, and the guild screen opens only from
		// the callback.
		if( GuildManager.instance.userGuildData == null )
		{
			NetManager.instance.getGuildJoinList(reciveGuildJoinData);
		}else{
			Dismiss_UI();
			addUIMenu(UI_InfoType.GuildMainUI, SoundIndex.menu_button_1);
		}		
	}

	void reciveGuildJoinData(Dictionary<string, object> _data)
	{
		GuildManager.instance.set_JoinGuildData(_data);
		
		Dismiss_UI();
			addUIMenu(UI_InfoType.GuildMainUI, SoundIndex.menu_button_1);
	}

	//길드 미션
	void MissionBtn()
	{
		Dismiss_UI();
		
		addUIMenu(UI_InfoType.MissionList_Mission, SoundIndex.menu_button_1);
	}
	#endregion

	void TouchSubMenu(tk2dUIItem item)
	{
		// Mail and event wait for a server reply before any screen changes. Options dismisses and
		// opens at once.
		if(item == btnMail)
		{
			NetManager.instance.SendGetPostList(ReceivePostList);
		}
		else if(item == btnEvent)
		{
			NetManager.instance.getBanner(ReciveBanner);
		}
		else{
			Dismiss_UI();
			addUIMenu(UI_InfoType.OPTION_MAIN, SoundIndex.menu_button_1);
		}
	}
	public void PostCountRefresh()
	{
		PostCntBackObj.SetActive(UserMain.instance.PostCnt > 0 );	
		// At zero the badge is hidden and its old text is left in place.
		if(UserMain.instance.PostCnt > 0)
		{
			PostCntText.text = UserMain.instance.PostCnt.ToString();			
		}
	}
	
	void ReceivePostList(Dictionary<string, object> _data)
	{
		int resultCode = JsonDecode.toInt("ResultCode", _data);

		// A result code of 0 means success. Any other code shows an alert and leaves the current
		// screen as is.
		if(resultCode == 0)
		{
			UserMain.instance.SetPostData( (List<object>)_data["PostLst"]);
			instance.Dismiss_UI();
			addUIMenu(UI_InfoType.POST_MAIN, SoundIndex.menu_button_1);
		}else{
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetPostLst, resultCode));
		}
	}	

	
	#region UI Menu move method

	// UI 열기
	public void newUIMenu(UI_Type _type, UI_InfoType _infoType, SoundIndex openSound = SoundIndex.menu_button_1)
	{
		// 스택을 모두 지우고 새로 시작하는 UI
		if( m_pUIBaseList.Count > 0 )
		{
			// Any top entry that differs in either type or info type clears the whole stack before
			// the new screen opens.
			if(( m_pUIBaseList[m_pUIBaseList.Count-1].uiType != _type)
			|| ( m_pUIBaseList[m_pUIBaseList.Count-1].uiInfoType != _infoType))
			{
				release_AllUI();
			}else{				
				// 같은 영웅정보를 보는 경우 스킵
				if( m_pUIBaseList[m_pUIBaseList.Count-1].uiInfoType != UI_InfoType.Unit_InfoPopup)						
					return;
			}
		}

		switch(_type)
		{
		case UI_Type.TitleUI:
			hide_MenuUI(true);
			break;	
		case UI_Type.LobbyUI:
			hide_MenuUI(false);
			break;
		case UI_Type.MenuUI:
			hide_MenuUI(false);
			break;
		case UI_Type.ItemUI:
			hide_MenuUI(false);
			break;
		case UI_Type.MapUI:
			hide_MenuUI(false);
			break;
		case UI_Type.ResultUI:
			hide_MenuUI(false);
			break;
		case UI_Type.GameUI:
			hide_MenuUI(true);
			break;
		}
		checkMenuBack(_type, _infoType);

		// UI 오브젝트 생성		
		make_UI(m_Trans, _type, _infoType, openSound);		
		if(TextData.debug)
			Debug.Log(_type + " newUIMenu : " + _infoType);
	}

	void checkMenuBack(UI_Type _type, UI_InfoType _infoType)
	{
		// The sub menu is visible only on the lobby menu. The background shows for lobby, menu,
		// item, result and map types.
		subUI.SetActive(_infoType == UI_InfoType.Lobby_Menu);
		
		m_bUiBackShow = (_type == UI_Type.LobbyUI ||
						_type == UI_Type.MenuUI ||
						_type == UI_Type.ItemUI ||
						_type == UI_Type.ResultUI ||
						_type == UI_Type.MapUI );
		set_ActiveBackImg(m_bUiBackShow);
	}

	void set_ActiveBackImg(bool bActive)
	{
		uiBackImg.gameObject.SetActive(bActive);
	}

	// 새로운 UI를 화면에 추가
	// 이전 UIStat을 강제로 지우지 말고
	// 일단 기존 UI는 가리기만!! (Dismiss)
	public void addUIMenu( UI_InfoType _infoType, SoundIndex openSound = SoundIndex.menu_button_1)
	{	
		// With an empty stack the new screen is treated as MenuUI. Otherwise it inherits the type
		// of the screen below it, which decides background and sub-menu visibility.
		UI_Type uiType = UI_Type.MenuUI;
		if(m_pUIBaseList.Count > 0)
		{
			// 이전 UIStat의 Type을 참조하여    UI_Type를 대입
			uiType = m_pUIBaseList[m_pUIBaseList.Count-1].uiType ;
		}
		// 배경도 이전 UI_Type으로 그대로 두어도 되는 UI면 유지
		checkMenuBack(uiType, _infoType);
		
		if(TextData.debug)
			Debug.Log(uiType + " AddUIMenu : " + _infoType);
		
		
		// UI 오브젝트 생성		
		make_UI(m_Trans, uiType, _infoType, openSound);		
	}

	public void refreshMenuControl()
	{
		if(m_pUIBaseList.Count > 0)
		{
			m_pUIBaseList[m_pUIBaseList.Count-1].refreshValue();				
		}
	}

	public UIBase NowUiBase()
	{
		if(m_pUIBaseList.Count <= 0)
			return null;

		return m_pUIBaseList[m_pUIBaseList.Count-1];
	}
	#endregion
	
	
	/*************
	 * 1. 큐에 지정한 UI삽입
	 * 
	 * java로 치면 setContentView같은 하나의 화면을 구성하는 method
	 ***********/	
	void make_UI(Transform _parent, UI_Type _type, UI_InfoType _infoType, SoundIndex openSound)
	{					
		if(m_pUIBaseList.Count > 0)
		{		
			// Reopening the screen already on top re-shows it instead of stacking a duplicate. The
			// open sound is not played in that case.
			if( m_pUIBaseList[m_pUIBaseList.Count-1].uiType == _type && 
				m_pUIBaseList[m_pUIBaseList.Count-1].uiInfoType == _infoType )
			{
				m_pUIBaseList[m_pUIBaseList.Count-1].BringIn();
				return;	
			}			
		}

		GameObject pUI = create_UIObject(_infoType);
		if(pUI != null)
		{
			pUI.transform.parent = _parent;

			UIBase pUIBase = pUI.GetComponent<UIBase>();
			
			// The entry is pushed before set_BaseData and BringIn run, so during those calls the
			// new screen is already the top of the stack.
			m_pUIBaseList.Add(pUI.GetComponent<UIBase>());
						
			pUIBase.set_BaseData(_type, _infoType);
			pUIBase.BringIn();
			if(openSound != SoundIndex.NONE)
				SoundManager.instance.playFxSound(openSound);
		}else{
			// A missing prefab leaves the stack unchanged and is only logged when debug is on.
			if(TextData.debug)
				Debug.LogError("infoType:" + _infoType);
		}
	}

	#region UI Control

	public void Dismiss_UI()
	{
		// Requires at least one entry. An empty stack throws here, as it does in both BringIn_UI
		// overloads.
		m_pUIBaseList[m_pUIBaseList.Count-1].Dismiss();
		
	}

	public void Dismiss_AllUI()
	{
		foreach(UIBase uiBase in m_pUIBaseList)
		{
			uiBase.Dismiss();			
		}
	}
	// UI 새로 갱신
	public void BringIn_UI()
	{
		FadeScreen.StartAlphaFade(Color.black, true, 2f);
		m_pUIBaseList[m_pUIBaseList.Count-1].BringIn();				
	}
	public void BringIn_UI(bool _bFade)
	{
		if(_bFade)	
			FadeScreen.StartAlphaFade(Color.black, true, 2f);
		
		m_pUIBaseList[m_pUIBaseList.Count-1].BringIn();				
	}
	public bool BringIn_Check()
	{
		if(m_pUIBaseList.Count > 0)
			return true;
		return false;
	}
	public int GetBaseLitCount()
	{
		return m_pUIBaseList.Count;
	}
	public UI_InfoType GetNowUiBaseInfo()
	{
		// Returns the info type of the oldest entry (index 0), not the top one. An empty stack
		// throws.
		return m_pUIBaseList[0].uiInfoType;
	}

	public void BringIn_PreUI()
	{
		// Needs at least two entries. The screen under the top one is re-shown without being
		// removed.
		if(m_pUIBaseList.Count-2 >= 0)
			m_pUIBaseList[m_pUIBaseList.Count-2].BringIn();				
	}

	// 화면에 보이되어 있는 UI들을 지운다			
	public void release_UI(SoundIndex fxsound = SoundIndex.menu_button_1)
	{
		if(m_pUIBaseList.Count > 0 )
		{
			// The background image belongs to the screen that called set_BackImg. It is hidden
			// only when that screen is the one being closed.
			if(m_pUIBaseList[m_pUIBaseList.Count-1] == backParent)
			{
				// 배경을 숨겨 선행
				hide_BackImg();
			}			
			// 이전 UI를 갱신	
			m_pUIBaseList[m_pUIBaseList.Count-1].backPopUp();
						
			// Unity destroys the object at the end of the frame, but the entry leaves the list
			// now. Code running later this frame already sees the screen below as the top.
			Destroy(m_pUIBaseList[m_pUIBaseList.Count-1].gameObject);
			m_pUIBaseList.RemoveAt(m_pUIBaseList.Count-1);
			if(fxsound != SoundIndex.NONE)
				SoundManager.instance.playFxSound(fxsound);
		}
		
	}


	
	// 화면에 보이되어 있는 UI들을 지운다			
	public void release_AllUI()
	{
		hide_BackImg();
				
		// Walking from the top down keeps RemoveAt indices valid and calls backPopUp in reverse
		// opening order.
		for( int i=m_pUIBaseList.Count-1; i>= 0; i--)
		{	
			// 이전 UI를 갱신	
			m_pUIBaseList[i].backPopUp();
						
			Destroy(m_pUIBaseList[i].gameObject);
			m_pUIBaseList.RemoveAt(i);
		}		
	}
	#endregion
	
	#region battle result
	public void end_Battle()
	{
		// Normal dungeons go straight to the world map. Other types wait for the day dungeon list
		// from the server.
		if(GameData.SelectDungeonType == DungeonType.Normal)
		{
			instance.newUIMenu(UI_Type.MapUI, UI_InfoType.Map_WorldMapUI,SoundIndex.NONE);						
		}else{
			NetManager.instance.SendDayDungeonList(ReciveDungeonList);
		}	
	}

	

	void ReciveDungeonList(Dictionary<string, object> data)
	{
		int resultCode = JsonDecode.toInt("ResultCode", data);

		if(resultCode == 0 || resultCode == 0)
		{			
			// 무료입장횟수
			int freeJoin = JsonDecode.toInt("BoDgnTk", data);
			// The free entry count is stored before the stage list, so the day dungeon screen
			// opened below sees both.
			UserMain.instance.FreeDayDungeonJoin = freeJoin;

			// 해당정보 
			Dictionary<string, object> stgDic = (Dictionary<string, object>)JsonDecode.toDic("ComStgLst", data);
			// 일일던전 정보
			UserMain.instance.set_DayDungeonData(JsonDecode.toList("Data", stgDic));

			instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.DAY_DUNGEON, SoundIndex.NONE);
		}else{
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetDgnLst, resultCode));
		}
	}

	void ReciveBanner(Dictionary<string, object> data)
	{
		int resultCode = JsonDecode.toInt("ResultCode", data);
		if(resultCode !=0)
		{
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetBanner, resultCode));
			return;
		}
		
		int bannerCnt = JsonDecode.toInt("BannerCnt", data);
		
		if(bannerCnt  == 0)//configCnt	배너 상세 리스트 수	int	0~5
		{			
			// The banner list is cleared on both paths, so a zero count leaves it empty, yet the
			// event screen still opens below.
			GameData.bannerData.Clear();
		}
		else{
			GameData.bannerData.Clear();
			List<object> list = (List<object>)data[ "BannerLst" ];
			if(list != null)
			{			
				for(int i=0; i<list.Count; i++)
				{ 
					string url =  JsonDecode.toString( "ImgURL" ,(Dictionary<string, object>)list[i]); //배너URL
					string linkUrl =  JsonDecode.toString( "Link" ,(Dictionary<string, object>)list[i]); //배너클릭 URL
				
					GameData.bannerData.Add(url, linkUrl);
				}
			}
		}

		// This runs only after a successful reply, even when no banners were returned.
		instance.addUIMenu(UI_InfoType.Event_UI, SoundIndex.menu_button_1);
	}
	#endregion
	#region etc info



	// 캐시/ 골드 /단일행동력 / 묶음행동력 창으로 돌아감	
	public void MoveCashShopUI(MoneyType _type)
	{		
		// Closes an already open shop list first, so the shop move below does not stack a second
		// one on top of it.
		if(ShopCashBuyListUI.OpenFlag)
		{
			instance.release_UI();
		}
		switch(_type)
		{
		case MoneyType.Game:
			ShopCashBuyListUI.MoveKind = ShopCashBuyListUI.ShopListKind.GOLD;
			PopUpManager.instance.MenuShopMove(UI_InfoType.GoldBuy_Shop);
			break;
		case MoneyType.Cash:
			ShopCashBuyListUI.MoveKind = ShopCashBuyListUI.ShopListKind.CASH;
			PopUpManager.instance.MenuShopMove(UI_InfoType.CashBuy_Shop);
			break;
		// Stamina and ActPw both open GoldBuy_Shop and differ only in MoveKind.
		case MoneyType.Stamina:
			ShopCashBuyListUI.MoveKind = ShopCashBuyListUI.ShopListKind.SINGLE;
			PopUpManager.instance.MenuShopMove(UI_InfoType.GoldBuy_Shop);
			break;
		case MoneyType.ActPw:
			ShopCashBuyListUI.MoveKind = ShopCashBuyListUI.ShopListKind.BATTLE;
			PopUpManager.instance.MenuShopMove(UI_InfoType.GoldBuy_Shop);
			break;
		default:
			Debug.LogError("MoveCashShopUI Error Type == " + _type);
			break;
		}	
	}

	
	public void set_BackImg(UIBase uibase)
	{
		backParent = uibase;
		Vector3 position = backImg.position;
		// The background is put one unit further along z than its owning screen. For example, a
		// screen at z = -100 puts the image at z = -99.
		position.z = uibase.transform.position.z + 1;
		backImg.position = position;
		backImg.gameObject.SetActive(true);
	
	}
	void hide_BackImg()
	{	
		backParent = null;
		backImg.gameObject.SetActive(false);
	}

	#endregion

	#region object create
	// UI 오브젝트 생성 method
	GameObject create_UIObject(UI_InfoType _infoType)
	{
		// The array is indexed by the numeric value of UI_InfoType, so its entries must stay in
		// the same order as that enum. Inserting or removing a path shifts every later screen.
		// Values at or past the end yield null instead of a prefab.
		if((int)_infoType < m_UIObjectArr.Length)
		{
			string uiStr = m_UIObjectArr[(int)_infoType];
			
			// The one-hand layout swaps the prefab path before the locale suffix is added, so a
			// GALDAVIA suffix would be added to the swapped path too. Only TitleUI and Lobby_Menu
			// get that suffix.
			if( _infoType == UI_InfoType.InGameUI &&  UserMain.instance.optionData.OneHandUI )
			{
				uiStr = OneHandGameUI;
			}else if( _infoType == UI_InfoType.UserBattleUI &&  UserMain.instance.optionData.OneHandUI ){
				uiStr = OneHandUserBattleUI;
			}

			// 다른 이미지 해상도를 위해 리소스 이름에 '_GALDAVIA'를 추가한다
			if( GameData.LocaleCode == LOCALCODE.GALDAVIA)
			{
				 if(_infoType == UI_InfoType.TitleUI || _infoType == UI_InfoType.Lobby_Menu)
				 {
					uiStr += "_GALDAVIA";
				 }
			}

			if(TextData.debug)
			{
				Debug.Log("INfoType:" + _infoType);
				Debug.Log("m_UIObjectArr[(int)_infoType] : " + uiStr);	
			}
			// Resources.Load returns null for a path with no resource, and Instantiate then
			// throws. The array does not guard against that.
			GameObject pPrefab = Instantiate(Resources.Load(uiStr)) as GameObject;
			return pPrefab;
		}else{
			return null;
		}
	}
	#endregion
	
	#region UIMenu	
	public void updatePlayerInfo(TopUIControl.UpdateUserInfo _type)
	{
		m_topUICont.userInfoUpdate(_type);
	}	

	public void UpdateMissionCount(int _count)
	{	
		
		TextMesh text = MissionCountText;
		if(GameData.LocaleCode != LOCALCODE.JPN)
		{
			text = BotMissionCountText;
		}

		text.transform.parent.gameObject.SetActive(_count > 0 );	
		if(_count > 0)
		{
			text.text = _count.ToString();
		}
	}

	public void UpdateFriendInviteCnt(int _cnt)
	{
		FriendInviteCntText.transform.parent.gameObject.SetActive(_cnt > 0 );	
		if(_cnt > 0)
		{
			FriendInviteCntText.text = _cnt.ToString();
		}
	}

	// 배틀 유저리스트 나갔다 들어오는 느낌을 주기 위해 무조건 로딩 처리를 띄어 준다
	public void BattleshowLoading()
	{
		
		if(m_battleLoadingUI == null)
		{			
			m_battleLoadingUI = Instantiate(Resources.Load("K_UI/BattleUI/BattleReadyUI")) as GameObject;
			// 조회 요청이 많으면 블록이 쉴텅이기 때문에 배틀 리스트를 갓다고 바로 조회하게 만들면 안됨
			// 일정 시간 조회 막음
			m_battleLoadingUI.transform.parent = transform;
			m_battleLoadingUI.transform.localPosition = new Vector3(0, 0, -250);
		}else{
			m_battleLoadingUI.SetActive(true);
		}
		// Init runs on every call, including when the existing object is only reactivated.
		m_battleLoadingUI.GetComponent<BattleReadyUI>().Init();
		StartCoroutine(loadingTimer());
	}

	public void showLoading(bool bShow)
	{
		if(bShow)
		{			
			if(m_pLoadingUI == null)
			{			
				m_pLoadingUI = Instantiate(Resources.Load("K_UI/LoadingTipUI")) as GameObject;
				// 조회 요청이 많으면 블록이 쉴텅이기 때문에 배틀 리스트를 갓다고 바로 조회하게 만들면 안됨
				// 일정 시간 조회 막음
				m_pLoadingUI.transform.parent = transform;
				m_pLoadingUI.transform.localPosition = new Vector3(0, 0, -250);
			}else{
				m_pLoadingUI.SetActive(true);
			}
			StartCoroutine(loadingTimer());
		}else{
			if(m_pLoadingUI != null)
			{
				if(!loadingLock)
				{				
					m_pLoadingUI.SetActive(false);
				}else{
					loadingviewClose = true;
				}
			}
		}
		

		// The battle loading view is hidden right away on any hide request and does not wait for
		// the 3-second lock.
		if(m_battleLoadingUI != null && !bShow )
		{
			m_battleLoadingUI.SetActive(bShow);
		}
	}
	
	bool loadingViewLock = false;
	
	public bool loadingLock
	{
		get { return loadingViewLock; }
	}
	
	bool loadingviewClose = false;
	
	IEnumerator loadingTimer()
	{	
		// The loading view stays up for at least 3 seconds. A hide request inside that window only
		// sets loadingviewClose, and the view is hidden here when the wait ends.
		loadingViewLock = true;
		
		// Each start clears any earlier hide request, so a hide must come after the latest show to
		// take effect.
		loadingviewClose = false;
		
		yield return new WaitForSeconds(3f);
	
		loadingViewLock = false;
		
		if(loadingviewClose)
		{	
			m_pLoadingUI.SetActive(false);
		}	
	}
	

	
	public void showNetConnecting(bool bShow)
	{
		m_NetConnecting.SetActive(bShow);		
	}
	
	public void restartGame()
	{
		//로딩중에 버튼을 빠르게 두번 계속 누른 경우에 null이 될수 있음
		// 따라서 안전검사 함
		if(m_pLoadingUI != null)
		{
			m_pLoadingUI.SetActive(false);
		}
		
		instance.release_AllUI();

		// The in-game top and menu UI are hidden only while a battle is running.
		if(BattleManager.instance.bInGame)
		{
			instance.hide_TopUI_InGame(true);					
		}
	}
	#endregion
}
