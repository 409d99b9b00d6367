/*
 * Drives the top status bar: player name, profile picture, level, experience, currencies, stamina
 * and battle points, all read from UserMain.instance. SetKind chooses which panels are visible and
 * where they sit for a given screen, while userInfoUpdate refreshes the numbers, either all at
 * once or one group. The first userInfoUpdate call fills in the name and queues the profile
 * picture, which Update then downloads through PicDown each frame. Update also rewrites the
 * stamina and battle point timers every half second. A bar disabled after that first call
 * refreshes everything when it is enabled again.
 */
using UnityEngine;

public class TopUIControl : MonoBehaviour {

    public tk2dSpriteFromTexture PlayerPic;
    public TextureDownList PicDown = new TextureDownList();

    public TextMesh NameText;
    public tk2dTextMesh LvText;

    public TextMesh ExpText;
    public tk2dTextMesh ExpPerText;

    public tk2dTextMesh CashPoint;
    public tk2dTextMesh GamePoint;
    public tk2dTextMesh BlCoPoint;
    public tk2dTextMesh SilverPoint;
    public tk2dTextMesh StaminaPoint;
    public tk2dSprite StaminaGauge;

	public GameObject StaminaParent;
	public GameObject BlcoParent;
	public GameObject SilverParent;
	public GameObject CashParent;
	public GameObject GameMoneyParent;

	public TextMesh BattlePoint_Text;
	public tk2dSprite BattlePointGauge;
	public TextMesh BattlePointTimer;
	public GameObject BattleViewParent;

    /// <summary>
    /// Standard slots for the four currency panels; Default uses all of them, and other kinds reuse
    /// some.
    /// </summary>
    private Vector3 cashPos = new Vector3(26.7f, 54f, 0f);
    private Vector3 gameMoneyPos = new Vector3(217f, 54f, 0f);

    private Vector3 staminaPos = new Vector3(25f, -1.5f, 0f);
    private Vector3 battlePos = new Vector3(217f, -1.5f, 0f);

    public TextMesh StaminaTimeText;

    public tk2dSprite expGauge;
    private Vector3 expScale = Vector3.one;

    /// <summary>
    /// Set by the first userInfoUpdate; until then OnEnable skips the refresh and m_pUser stays
    /// unset.
    /// </summary>
    private bool m_bInit;
    private UserMain m_pUser;

    public tk2dUIItem[] CashButton;

    //상단 UI 종류
    private TopUIType TopKind;
    public GameObject HideMenuParent;				//메뉴 가리기 버튼
    public GameObject MoveObjectParent;				//움직여질 버튼들				- 생성자 그 아래 메뉴 버튼
    public GameObject ChattingUiObj;				// 채팅창
    public GameObject UserInfoUIObj;					//사용자 정보 부분
    public tk2dUIItem btnHelp;
	public tk2dUIItem btnRank;
	public tk2dUIItem btnBinding;
	
	private bool b_Hide = false;
	private float SwUpdateTimer;

    void Start()
    {
		CashButton[0].OnClick += TouchGameMoney;
		CashButton[1].OnClick += TouchStamina;
		CashButton[2].OnClick += TouchCash;
		CashButton[3].OnClick += TouchBattle;

        btnHelp.OnClick += TouchHelp;

		// The GALDAVIA locale swaps the ranking button for the guest account binding button; other
		// locales do the opposite.
		if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			btnRank.gameObject.SetActive(false);
			btnBinding.OnClick += TouchBinding;
		}
		else
		{
			btnBinding.gameObject.SetActive(false);
			btnRank.OnClick += TouchRanking;
		}



    }
	/// <summary>
	/// Panels not named in a case keep the active state and position left by the previous kind, so
	/// the result of a switch can depend on which kind came before.
	/// </summary>
	public void SetKind(TopUIType _kind) {
		// A repeated kind skips the layout but still re-checks the binding button, since the guest
		// status can change between calls.
		if (_kind == TopKind)
		{
			if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
			{
				btnBinding.gameObject.SetActive((_kind == TopUIType.Default) && UserMain.instance.GuestUser);			//바인딩버튼
			}
			return;
		}
		TopKind = _kind;
		
		switch (_kind) {
		// The chat-only layouts hide the user info and the menu buttons; they differ only in where
		// the chat window sits.
		case TopUIType.UserBattleChatting:
			UserInfoUIObj.SetActive(false);
			HideMenuParent.SetActive(false);
			MoveObjectParent.SetActive(false);
			
			ChattingUiObj.transform.localPosition = new Vector3(6f, -30f, 0);
			break;
		case TopUIType.Chatting:
			UserInfoUIObj.SetActive(false);
			HideMenuParent.SetActive(false);
			MoveObjectParent.SetActive(false);
			
			ChattingUiObj.transform.localPosition = new Vector3(14f, 147f, 0);
			
			break;
		case TopUIType.UserInfo:
			UserInfoUIObj.SetActive(true);
			HideMenuParent.SetActive(false);
			MoveObjectParent.SetActive(false);
			
			ChattingUiObj.transform.localPosition = Vector3.zero;
			
			break;
		// Default is the only kind that turns all four currency panels on and puts each one in its
		// standard slot.
		case TopUIType.Default:
			//기본 타입
			HideMenuParent.SetActive(true);
			MoveObjectParent.SetActive(true);
			UserInfoUIObj.SetActive(true);
			
			MoveObjectParent.transform.localPosition = Vector3.zero;				//버튼 왼쪽으로 이동
			
			CashParent.SetActive(true);								//캐시
			GameMoneyParent.SetActive(true);						//게임머니
			StaminaParent.SetActive(true);							//스테미나
			BattleViewParent.SetActive(true);							//대전포인트
			
			CashParent.transform.localPosition = cashPos;
			GameMoneyParent.transform.localPosition = gameMoneyPos;
			StaminaParent.transform.localPosition = staminaPos;
			BattleViewParent.transform.localPosition = battlePos;
			
			ChattingUiObj.transform.localPosition = Vector3.zero;
			
			break;
		// _kind can never be Default in this shared case, so the buttons always shift by -73 on x,
		// the chat moves to (14, 147) and user info is hidden; the menu-hide button shows only for
		// Cash_Gold_Water_AcPt.
		case TopUIType.Cash_Gold:
		case TopUIType.Cash_Gold_Water_AcPt:
			MoveObjectParent.SetActive(true);
			
			HideMenuParent.SetActive(_kind != TopUIType.Cash_Gold);							//메뉴 가리기버튼 보이고 안보이고
			MoveObjectParent.transform.localPosition = (_kind == TopUIType.Default) ? Vector3.zero : new Vector3 (-73f, 0, 0);			//버튼들 옼지고 말지고
			ChattingUiObj.transform.localPosition = (_kind == TopUIType.Default) ? Vector3.zero : new Vector3 (14f, 147f, 0);
			
			UserInfoUIObj.SetActive(_kind == TopUIType.Default);				//사용자 정보
			StaminaParent.SetActive(true);									//체력
			GameMoneyParent.SetActive(true);								//게임머니
			
			StaminaParent.transform.localPosition = staminaPos;
			
			CashParent.transform.localPosition = cashPos;
			break;
		// Cash_Water shows just cash and stamina and moves both into the slots freed by game money
		// and battle points.
		case TopUIType.Cash_Water:
			HideMenuParent.SetActive(true);
			MoveObjectParent.SetActive(true);
			
			GameMoneyParent.SetActive(false);								//게임머니
			BattleViewParent.SetActive(false);								//전투포인트
			UserInfoUIObj.SetActive(false);									//사용자 정보
			
			StaminaParent.SetActive(true);									//체력은 켜짐
			ChattingUiObj.transform.localPosition = new Vector3 (14f, 147f, 0);

			CashParent.transform.localPosition = new Vector3 (-35f, 54f, 0);
			StaminaParent.transform.localPosition = new Vector3 (155f, 58f, 0);
			break;
		// Here _kind is never Cash_Gold or Default, so the menu-hide button is shown, the buttons
		// shift left and user info is hidden. Stamina and battle points are switched off, leaving
		// black coin and silver.
		case TopUIType.Cash_Gold_Blk_Silver:
			MoveObjectParent.SetActive(true);
			
			HideMenuParent.SetActive(_kind != TopUIType.Cash_Gold);							//메뉴 가리기버튼 보이고 안보이고
			MoveObjectParent.transform.localPosition = (_kind == TopUIType.Default) ? Vector3.zero : new Vector3 (-73f, 0, 0);			//버튼들 옼지고 말지고
			ChattingUiObj.transform.localPosition = (_kind == TopUIType.Default) ? Vector3.zero : new Vector3 (14f, 147f, 0);
			
			UserInfoUIObj.SetActive(_kind == TopUIType.Default);				//사용자 정보
			
			BattlePointShow (false);
			
			StaminaParent.SetActive(false);								//체력
			
			SilverParent.transform.localPosition = new Vector3 (-47, -1.5f, 0);
			
			break;
		// Blk_Acpt leaves the menu-hide button and the cash panels as they were; the code after
		// the switch moves battle points and black coin into the upper row for it.
		case TopUIType.Blk_Acpt:
			MoveObjectParent.SetActive(false);
			UserInfoUIObj.SetActive(false);									//사용자 정보
			
			StaminaParent.SetActive(false);
			ChattingUiObj.transform.localPosition = new Vector3 (14f, 147f, 0);
			break;
		case TopUIType.Water_Silver:
			MoveObjectParent.SetActive(false);
			UserInfoUIObj.SetActive(false);									//사용자 정보
			
			StaminaParent.SetActive(true);
			
			SilverParent.transform.localPosition = new Vector3 (-47, 58, 0);
			ChattingUiObj.transform.localPosition = new Vector3 (14f, 147f, 0);
			break;
		}

		// Applied after every case: only Blk_Acpt gets the upper-row slots, e.g. black coin at
		// (-31, 59) instead of (139, -1.5).
		BattleViewParent.transform.localPosition = (_kind == TopUIType.Blk_Acpt) ? new Vector3 (153f, 59f, 0) : battlePos;			//배틀포인트
		BlcoParent.transform.localPosition = (_kind == TopUIType.Blk_Acpt) ? new Vector3 (-31f, 59f, 0) : new Vector3 (139f, -1.5f, 0);				//블랙코인

		// Black coin shows only for Cash_Gold_Blk_Silver and Blk_Acpt, and silver only for
		// Cash_Gold_Blk_Silver and Water_Silver.
		BlackCointShow (_kind == TopUIType.Cash_Gold_Blk_Silver || _kind == TopUIType.Blk_Acpt);
		SilverPointShow (_kind == TopUIType.Cash_Gold_Blk_Silver || _kind == TopUIType.Water_Silver);

		btnHelp.gameObject.SetActive (_kind == TopUIType.Default);
		// Help and ranking are Default-only; the binding button also needs a guest user in the
		// GALDAVIA locale.
		if (GameData.LocaleCode != LOCALCODE.GALDAVIA)							//TW 랭킹 제거
		{
			btnRank.gameObject.SetActive(_kind == TopUIType.Default);			//랭킹버튼
			btnBinding.gameObject.SetActive(false);								//바인딩버튼
		}
		else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			btnBinding.gameObject.SetActive((_kind == TopUIType.Default) && UserMain.instance.GuestUser);			//바인딩버튼
		}
	}

    void OnEnable()
    {
        // A bar that was disabled after its first update refreshes every value when it is shown
        // again.
        if (b_Hide && m_bInit)
        {
            userInfoUpdate(UpdateUserInfo.All);
            b_Hide = false;
        }
    }

    void OnDisable()
    {
        b_Hide = true;
    }

    public enum UpdateUserInfo
    {
        All,			//전체 갱신
        Lv,				//레벨 갱신
        Exp,			//경험치 갱신
        Money,			//재화 갱신
        ActionCnt,		//스테미나 갱신
		BattlePoint,	//전투포인트
		BlackCoin		//블랙코인
    }

    public void userInfoUpdate(UpdateUserInfo type)
    {
        // The user is re-read on each call, but the name and picture are set only on the first
        // call, whatever type is passed.
        m_pUser = UserMain.instance;
        if (!m_bInit)
        {
            NameText.text = m_pUser.playerNickName;
            m_bInit = true;
            PicDown.AddData(PlayerPic, UserMain.instance.PlatformProfileImageURL, Vector3.one * 0.9f);
        }

        switch (type)
        {
            case UpdateUserInfo.All:
                UpdateAll();
                break;
            case UpdateUserInfo.Lv:
                UpdateLv();
                break;
            case UpdateUserInfo.Exp:
                UpdateExp();
                break;
            case UpdateUserInfo.Money:
                UpdateMoney();
                break;
            case UpdateUserInfo.ActionCnt:
                UpdateActionCnt();
                break;
			case UpdateUserInfo.BattlePoint:
				UpdateBattlePoint ();
				break;
            case UpdateUserInfo.BlackCoin:
                UpdateBlackCoin();
                break;
        }
    }

    /// <summary>
    /// Besides the enum groups, All also refreshes the silver count, which has no group of its own.
    /// </summary>
    private void UpdateAll()
    {
        UpdateExp();
        UpdateLv();

        UpdateMoney();
        UpdateActionCnt();
		UpdateBattlePoint ();

		UpdateBlackCoin ();
		UpdateSilverPoint ();
    }

    private void UpdateLv()
    {
        LvText.text = string.Format(TextData.GlovalText[1], m_pUser.playerLv);
    }

    private void UpdateExp()
    {
        // Fraction of the current level's experience; it drives both the gauge's x scale and the
        // percent text, e.g. 0.456 shows as 45 because the cast truncates.
        expScale.x = TableDataManager.instance.getUserExpValue(m_pUser.playerLv, m_pUser.playerExp);

        int NextExp = 0;

        // At the maximum level NextExp stays 0; otherwise it is the amount still missing to the
        // next level's maxExp, e.g. 1200 - 950 = 250, shown with thousands separators.
        if (m_pUser.playerLv < TableDataManager.instance.maxUserLevel)
            NextExp = TableDataManager.instance.getNowUserLevel(m_pUser.playerLv + 1).maxExp - m_pUser.playerExp;

        // KR appends the suffix text after the number, while GALDAVIA formats the number into it;
        // other locales leave ExpText unchanged.
        if (GameData.LocaleCode == LOCALCODE.KR)
		{
			ExpText.text = string.Format("{0}{1}", UtilMain.NumAddComma(NextExp), TextData.CompleteTimeText[4]);
		}
		else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			ExpText.text = string.Format(TextData.CompleteTimeText[4], UtilMain.NumAddComma(NextExp));
		}

        ExpPerText.text = string.Format(TextData.GlovalText[9], (int)(expScale.x * 100));
        expGauge.scale = expScale;
    }

    private void UpdateMoney()
    {
        CashPoint.text = UtilMain.NumAddComma(m_pUser.playerPoint(MoneyType.Cash));
        
        long gold = m_pUser.playerPoint(MoneyType.Game);
        GamePoint.text = UtilMain.NumAddComma(gold);

        // The gold text shrinks as the number grows: 1,500,000 gets 0.6, 25,000,000 gets 0.5, and
        // 1,000,000,000 or more gets 0.4; below one million the scale is not touched here.
        if (gold >= 1000000000)     //10억
        {
            GamePoint.scale = Vector3.one * 0.4f;
        }
        else if (gold >= 10000000)  //1000만
        {
            GamePoint.scale = Vector3.one * 0.5f;
        }
        else if (gold >= 1000000)   //100만
        {
            GamePoint.scale = Vector3.one * 0.6f;
        }
    }

    private void UpdateBlackCoin()
    {
        BlCoPoint.text = UtilMain.NumAddComma(m_pUser.playerPoint(MoneyType.BlkCo));
    }

    private void UpdateActionCnt()
    {
        StaminaPoint.text = m_pUser.playerPoint(MoneyType.Stamina).ToString();
        int SpNum = (int)m_pUser.playerPoint(MoneyType.Stamina);
        int MaxSpnum = m_pUser.NowLevelTableData.maxStamina;
        // Update overwrites this text with SwBellTimer within half a second.
        if (SpNum < MaxSpnum)
        {
            StaminaTimeText.text = string.Format(TextData.GlovalText[3], 14, 12);
        }
        else
        {
            StaminaTimeText.text = TextData.GlovalText[2];
        }
        // The gauge fill is stamina over the level's maximum, capped at 1 and stretched by 1.13,
        // e.g. 30 of 60 gives an x scale of 0.565.
        float per = (float)SpNum / (float)MaxSpnum;
        if (per > 1f) per = 1f;
        StaminaGauge.transform.localScale = new Vector3(per * 1.13f, 1f, 1f);
    }

	private void UpdateBattlePoint()
	{
		int ActionPoint = (int)m_pUser.playerPoint (MoneyType.ActPw);

		string ActionPoint_String = string.Empty;

		ActionPoint_String = string.Format (TextData.GlovalText [0], ActionPoint, 10);

		
		BattlePoint_Text.text = ActionPoint_String;
		
		// Battle points are shown and gauged against a fixed cap of 10, e.g. 7 points gives 0.7 ×
		// 1.13 = 0.791; values above 10 fill the gauge.
		float per = ActionPoint / 10f;
		
		if (per > 1f) per = 1f;
		
		BattlePointGauge.transform.localScale = new Vector3 (per * 1.13f, 1f, 1f);
	}

    private void Update()
    {
        // Advances the profile picture download queued by the first userInfoUpdate.
        PicDown.Update();

        if (Input.GetKeyDown(KeyCode.F11))
        {
            Debug.Log(m_pUser.playerLv + " : " + m_pUser.playerExp);
        }

		SwUpdateTimer += Time.deltaTime;

		// The timer texts and the battle point text refresh every 0.5 seconds; the timer is reset
		// to zero, so the leftover time of a long frame is dropped.
		if (SwUpdateTimer >= 0.5f)
		{
			SwUpdateTimer = 0.0f;
			StaminaTimeText.text = UserMain.instance.SwBellTimer();
			BattlePointTimer.text = UserMain.instance.ActPointTimer();
			BattlePoint_Text.text = string.Format (TextData.GlovalText [0], m_pUser.playerPoint (MoneyType.ActPw), 10);
		}
    }

	public void BlackCointShow(bool _show)
	{
		BlcoParent.SetActive (_show);
	}
	public void BattlePointShow(bool _show) 
	{
		BattleViewParent.SetActive (_show);
	}

	/// <summary>
	/// The text is cleared first and refilled only if a user is known, so before the first
	/// userInfoUpdate the silver value stays blank.
	/// </summary>
	public void SilverPointShow(bool _show) {
		SilverPoint.text = string.Empty;
		SilverParent.SetActive (_show);
		UpdateSilverPoint ();
	}

	private void UpdateSilverPoint() {
		if (m_pUser != null)
		{
			SilverPoint.text = m_pUser.playerPoint(MoneyType.Friend).ToString();
		}
	}


    


    //음.. 게임머니 터치
    private void TouchGameMoney()
    {
        UIManager.instance.MoveCashShopUI(MoneyType.Game);
    }
    //캐시 터치
    private void TouchCash()
    {
        UIManager.instance.MoveCashShopUI(MoneyType.Cash);
    }
    //스테미나 터치
    private void TouchStamina()
    {
        UIManager.instance.MoveCashShopUI(MoneyType.Stamina);
    }
	private void TouchBattle()
	{
		UIManager.instance.MoveCashShopUI(MoneyType.ActPw);
	}

    //도움말 버튼 터치
    private void TouchHelp()
    {
        UIManager.instance.addUIMenu(UI_InfoType.HELP_MAIN, SoundIndex.menu_button_1);
    }

    //랭킹 터치
    private void TouchRanking()
    {
        UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.MonFPRankUI, SoundIndex.menu_button_1);
                               
    }

	//게스트 계정 바인딩 하기
	private void TouchBinding() {
		if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			Debug.Log("UserMain.instance.GuestUser : " + UserMain.instance.GuestUser);
			if (UserMain.instance.GuestUser)
			{
				// Binding starts only for a guest in the GALDAVIA locale, and the result comes
				// back through BindingResult.
				PelvoNoManager.instance.Binding(BindingResult);
			}
		}
	}

	private void BindingResult(bool sucess, string param) {
		// The outcome parameters are ignored; the button simply follows the current guest status,
		// so it hides once the user is no longer a guest.
		btnBinding.gameObject.SetActive (UserMain.instance.GuestUser);			//바인딩버튼
	}

    //랭킹 수신 받은후 콜백
    private void ReciveRankList(System.Collections.Generic.Dictionary<string, object> _data)
    {
        // A Status key in the reply is treated as an error and only raises an alert; any other
        // reply is stored in FriendManager before the ranking UI opens.
        if (_data.ContainsKey("Status"))
        {
            PopUpManager.instance.addAlertPopDialog(TextData.RankingText[0]);
        }
        else
        {
            FriendManager.instance.setMonFPRkLst(_data);
            openMonFPRkListUI();
        }
    }

    //랭킹 팝업창 여는거
    private void openMonFPRkListUI()
    {
        UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.MonFPRankUI, SoundIndex.menu_button_1);
    }
}
