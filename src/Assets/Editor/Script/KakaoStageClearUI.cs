/*
 * Shows the stage clear result. BringIn fills the stage name, retry cost, gold, party list and
 * reward list once, records stars and clear status for normal dungeons, and starts the experience
 * animation. Update then walks a small state machine from ExpUp through ResultPopUP to End;
 * setState resets m_runTime on every transition, and that value drives each phase. At the end,
 * lvUpPopResultDel queues the level-up, reward and tutorial popups and scales in the OK and Retry
 * buttons, whose handlers do nothing until the state is End.
 */
using UnityEngine;
using System.Collections.Generic;
public class KakaoStageClearUI : UIBase
{
    /// <summary>
    /// Init is the default state, so the first BringIn hides the buttons.
    /// </summary>
    enum UIState
	{
		Init,
		ExpUp,
		ResultPopUP,
        PopWait,
		End
	};
    UIState m_sta;

    /// <summary>
    /// Working position reused for each party entry; makePartyUnitList overwrites its x and y.
    /// </summary>
    private Vector3 unitListPos = new Vector3(-170, 30, -0.1f);
    /// <summary>
    /// The party grid is three columns wide, with columns 170 apart and rows 210 apart, starting at
    /// x -170.
    /// </summary>
    private float listWid = 3f;
    private float listStartX = -170f;
    private float listAddX = 170f;
    private float listAddY = 210f;

    public tk2dUIItem m_OkBtn;
    public tk2dUIItem m_RetryBtn;

    public TextMesh m_stageName;

    public tk2dTextMesh m_retryStaminaText;
    public tk2dSprite  PointImage;
	
    public TextMesh m_getGoldTitle;
    public TextMesh m_getGoldNumText;
    public StageClearUnitListItem playerIistItem;
    public Transform unitListParents;

    private List<StageClearUnitListItem> partyUnitListItem = new List<StageClearUnitListItem>();

    public tk2dUIScrollableArea rewardList;
    public Transform rewardListParents;
    public GameObject getListObj;

    private Vector3 rewardItemPos;
    private List<StageRewardListItem> getRewardList= new List<StageRewardListItem>();

    /// <summary>
    /// Duration in seconds of the experience fill animation.
    /// </summary>
    private float m_runExpUpMaxTime = 2f;
    private float m_runTime = 0;
    private float m_runTimeScale = 0;

    public GameObject ExpBufIcon;
    public GameObject GoldBufIcon;

    void Start()
    {
        m_OkBtn.OnClick += okBtnUI;
        TutoManager.instance.AddTutoBtn(10, m_OkBtn.gameObject);
        m_RetryBtn.OnClick += retryBtnUI;
		
		// With m_runExpUpMaxTime at 2, the scale is 0.5, so the normalized m_runTime reaches 1
		// after two seconds.
		m_runTimeScale = 1f / m_runExpUpMaxTime ;
		
		SoundManager.instance.playFxSound(SoundIndex.unit_success1);   // 전투 종료 소리
    }

    /// <summary>
    /// Cost of re-entering the stage, set in BringIn from the stage table.
    /// </summary>
    private int EnterPoint = 0;


    public override void BringIn()
    {
        base.BringIn();

        if ( m_sta == UIState.Init )
        {
            // The buttons start at zero scale and are revealed by the spring animation in
            // lvUpPopResultDel.
            m_OkBtn.transform.localScale = Vector3.zero;
            m_RetryBtn.transform.localScale = Vector3.zero;
        }
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.hide_TopUI(true);
        Main.instance.chattingUI.hideAll(false);     


        // Later BringIn calls stop here, so the lists are not rebuilt and stage progress is not
        // recorded twice.
        if (m_bInit)
            return;
        NewStageData tmpData = TableDataManager.instance.get_StageData(GameData.SelectStage);
        if (tmpData != null)
        {
            m_stageName.text = string.Format(TextData.GlovalText[27], tmpData.worldIndex, tmpData.stageIndex, tmpData.stageName);
            m_retryStaminaText.text = tmpData.useStamina.ToString();
            EnterPoint = tmpData.useStamina;
        }

        // In dungeon type 2 a retry costs one ticket, and the retry button is hidden when no free
        // entries remain. Other types use the selected entry point icon, and friend-point entry
        // replaces the stamina cost with the stage's silver point cost.
        if (tmpData.dungeonType == 2 )
        {
			if(UserMain.instance.FreeDayDungeonJoin <= 0) //무료입장권
			{
				m_RetryBtn.gameObject.SetActive(false);
			}
            PointImage.SetSprite("CommonIcon_Tickets");
            EnterPoint = 1;
        }
        else
        {
            PointImage.SetSprite(TextData.PointIconName[(int)GameData.EnterPointType]);
            if (GameData.EnterPointType == MoneyType.Friend)
            {
                EnterPoint = tmpData.GetSilverPointEnter();
                m_retryStaminaText.text = EnterPoint.ToString();
            }
        }

        m_getGoldTitle.text = TextData.GlovalText[18];
        m_getGoldNumText.text = string.Format(TextData.GlovalText[10], UtilMain.NumAddComma(GameData.getGoldNum));

        makePartyUnitList();
        makeGetUnitEquipmentList();

        playerIistItem.setPlayerInfo();

        setState(UIState.ExpUp);
        // Stars and clear status are recorded only for normal dungeons.
        if (TableDataManager.instance.get_StageData(GameData.SelectStage).dungeonType == (int)DungeonType.Normal)
        {
            if (TextData.debug)
                Debug.Log("GetGoBell: " + GameData.battleResultAdGoBell);

            UserMain.instance.set_StageStar(GameData.SelectStage, GameData.SelectStageMode);
            UserMain.instance.set_ClearStage(GameData.SelectStage);
        }
        m_bInit = true;

		// The experience and gold buff icons are shown only for dungeon type 0, each according to
		// whether that buff is active.
		if(tmpData.dungeonType == 0)
		{

            bool showExpFlag = UserMain.instance.GetDbExpBufTmCheck();
            ExpBufIcon.SetActive(showExpFlag);
            showExpFlag = UserMain.instance.GetDbGoldBufTmCheck();
            GoldBufIcon.SetActive(showExpFlag);
		}

    }


    public override void backPopUp()
    {
        base.backPopUp();
        // Calls hideAll with true, the opposite of the false passed in BringIn.
        Main.instance.chattingUI.hideAll(true);
    }


    void Update()
    {
        if (m_sta == UIState.ExpUp)
        {
			// Advances the normalized progress from 0 to 1 and feeds it to the player entry and
			// every party entry.
			m_runTime += Time.deltaTime * m_runTimeScale ;
			
            playerIistItem.updateExp(m_runTime);

            for (int i = 0; i < partyUnitListItem.Count; i++)
            {
                partyUnitListItem[i].updateExp(m_runTime);
            };

            // At full progress, each entry shows its level-up and the state moves on.
            if (m_runTime >= 1f)
            {
                playerIistItem.showLvUp();
                for (int i = 0; i < partyUnitListItem.Count; i++)
                {
                    partyUnitListItem[i].showLvUp();
                };
                
                setState(UIState.ResultPopUP);
            }
        }
        else if (m_sta == UIState.ResultPopUP)
        {
            // Counts unscaled seconds here: this step waits a little over one second before
            // queuing popups. It is reached only after a player level-up, and because the call
            // moves the state to End, it fires once.
            m_runTime += Time.deltaTime;
            if (m_runTime > 1.0f)
            {
                lvUpPopResultDel(PopResult.OK, null);
            }
        }
    }
    
    void lvUpPopResultDel(PopResult res, object o)
    {
        // Popups are queued in order. At player level 10, a choice dialog comes first whose Yes
        // sends a battle-enter request. The level-up notice follows, plus a party tip when the new
        // level matches PartyNumLv[1] or PartyNumLv[2].
        if (playerIistItem.lvUp)
        {
            if (UserMain.instance.playerLv == 10)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, TextData.PopUpText[40], TextData.PopUpText[41], TutoCheckRankMove));
            }
            PopUpManager.instance.addPopDialog(PopUpUI.LevelUpPopUp, new PopupData(PopupType.Notice, string.Format(TextData.GlovalText[19], UserMain.instance.playerLv), playerIistItem.playerLvUpInfoText(), null));
            if (UserMain.instance.playerLv == DefineClass.PartyNumLv[1] || UserMain.instance.playerLv == DefineClass.PartyNumLv[2])
            {
                BattleManager.instance.set_TipPopup(TipPopupType.Party);
            }
        }


        // The reward and max-level notices are added independently of any level-up.
        if ( GameData.battleResultAdGoBell > 0 )
        {
            PopUpManager.instance.addPopDialog(PopUpUI.StageClearRewarPopUp, new PopupData(PopupType.Notice, null, TextData.PopUpText[29], TutoCheckStageClearResward));
        }

        if (GameData.MaxLevelUnitList.Count > 0)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.MaxLevelRewarPopUp, new PopupData(PopupType.Notice, null, TextData.PopUpText[37]));
        }

        
        AnimateScale.Do(m_OkBtn.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 0.3f);
        AnimateScale.Do(m_RetryBtn.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 0.3f);
        // Moving to End stops Update from calling this again and lets the buttons respond.
        setState(UIState.End);
    }

    void TutoCheckStageClearResward(PopResult _result, object _object)
    {
        // On stages 65 and 69 in mode 1, closing the reward popup starts tutorial 4 or 9
        // respectively; stage 69 also requests an interstitial ad.
        if (GameData.SelectStage == 65 || GameData.SelectStage == 69)
        {
            if (GameData.SelectStageMode == 1)
            {
                int tmpKind = GameData.SelectStage == 65 ? 4 : 9;
                TutoManager.instance.TutoStart(tmpKind);
                if (GameData.SelectStage == 69)
                {
                    TNKManager.instance.ShowTutoComInterstitialAd();
                }
            }
        }
    }

    void TutoCheckRankMove(PopResult _result, object _object)
    {
        if(_result == PopResult.Yes)
        {
            NetManager.instance.SendBattleEnter(TutoBattleUiEnter);
        }
    }

    void TutoBattleUiEnter(Dictionary<string, object> _dicData)
    {
        // A nonzero ResultCode shows a network alert with the request and the code, then stops.
        // Otherwise the result screen is released, the rank list decoded, the battle user list
        // opened and tutorial 10 started.
        int tmpData = JsonDecode.toInt("ResultCode", _dicData);
        if(tmpData != 0)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.Enter, tmpData));
            return;
        }
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        Main.instance.set_State(MainState.Menu);
        BattleManager.instance.SetRankUserListDecode(_dicData);
        UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Battle_UserList, SoundIndex.menu_button_1);
        TutoManager.instance.TutoStart(10);
    }

    void setState(UIState _sta)
    {
        m_runTime = 0;
        m_sta = _sta;
        // Without a player level-up, the result step runs at once instead of waiting in Update.
        if (m_sta == UIState.ResultPopUP && !playerIistItem.lvUp)
        {
            lvUpPopResultDel(PopResult.OK, null);
        }
    }

    void makePartyUnitList()
    {
        // The column starts at 1 because the player's own entry occupies column 0 of the first
        // row. Example: the first unit lands at column 1, row 0, which is (0, 30), and the second
        // at (170, 30). The column then wraps, so the third lands at (-170, -180).
        int listXMax = 1;
        int listYMax = 0;
        
        int partUnitIdx = 0;
        PartyData NowPartyData = UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex];

        for( int i = 0; i < 5; i++)
        {
            // Only occupied party slots get an entry, and the clone is flagged as leader when its
            // slot equals LeaderIndex; partUnitIdx tracks the entry's position in the list.
            if(NowPartyData.getUnitData(i) != null)
			{
                GameObject tmpObj = GameObject.Instantiate(playerIistItem.gameObject) as GameObject;
                tmpObj.transform.parent = unitListParents;
                unitListPos.x = listStartX + (listXMax * listAddX);
                unitListPos.y = 30 - (listYMax * listAddY);

                tmpObj.transform.localPosition = unitListPos;
                partyUnitListItem.Add(tmpObj.GetComponent<StageClearUnitListItem>());
                partyUnitListItem[partUnitIdx].setUnitInfo(NowPartyData.getUnitData(i), NowPartyData.LeaderIndex == i);
                partUnitIdx++;

                if (++listXMax >= listWid)
                {
                    listXMax = 0;
                    listYMax++;
                }
            }
        }
    }

    void makeGetUnitEquipmentList()
    {
        int sizeY = 0;
        int listXAdd = 100;

        rewardItemPos = new Vector3(60, 0, 0);
        GameObject tmpListObj = null;
        StageRewardListItem stageRewordItem = null;
        for (int i = 0; i < GameData.getItemList.Count; i++)
        {
            // Each reward is repeated multiplyNum times. Entries start at x 60 and step 100 to the
            // right, and the scroll length is 100 per entry, so two rewards with multiplyNum 2 and
            // 1 give entries at 60, 160 and 260 and a length of 300.
            for(int j = 0; j < GameData.getItemList[i].multiplyNum; j++)
            {
                tmpListObj = GameObject.Instantiate(getListObj) as GameObject;
                stageRewordItem = tmpListObj.GetComponentInChildren<StageRewardListItem>();
                stageRewordItem.set_Item(GameData.getItemList[i]);
                getRewardList.Add(stageRewordItem);
                tmpListObj.transform.parent = rewardListParents;
                tmpListObj.transform.localPosition = rewardItemPos;
                rewardItemPos.x +=  listXAdd;
                sizeY++;
            }
        }
        int tmp = sizeY * 100;
        rewardList.ContentLength = tmp;
    }

    void okBtnUI()
    {
        // Ignored until the result sequence reaches End.
        if (m_sta != UIState.End)
            return;
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        // New units lead to the new unit info screen first; otherwise the battle is ended
        // directly.
        if(BattleManager.instance.newUnitList.Count > 0)
        {
            UIManager.instance.addUIMenu(UI_InfoType.NewUnitInfoUIManager, SoundIndex.NONE);
        }
        else
        {
            UIManager.instance.end_Battle();
        }
        Main.instance.set_State(MainState.Menu);
    }

    void set_NewUnitFlag()
    {
        for (int i = 0; i < BattleManager.instance.newUnitList.Count; i++)
        {
            UnitData unitData = UserMain.instance.get_UnitData(BattleManager.instance.newUnitList[i]);
            if(unitData != null)
            {
                UserMain.instance.SetUnitCollection(unitData.tableID);
            }
        }
        // Cleared afterwards so the same units are not processed again.
        BattleManager.instance.newUnitList.Clear();
    }


    void retryBtnUI()
    {
        if (m_sta != UIState.End)
            return;

		// Both inventory checks must pass, and with && the second runs only when the first
		// succeeds.
		if (UserMain.instance.checkInventoryMax(true, PopupType.Choise) &&
			UserMain.instance.checkInventoryMax(false, PopupType.Choise))
		{
            set_NewUnitFlag();
            HelpUiOpen();
        }       
    }

    void HelpUiOpen()
    {
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.SelectHelpUnitUI, SoundIndex.menu_button_1);
    }

    private void stageStartRecive(Dictionary<string,object> data)
    {
        if (Main.instance.stageStartRecive(data))
        {
            UIManager.instance.showLoading(true);
            // Only a stage index below 8192, with no bits set from bit 13 up, is stored as the
            // last normal stage; for example 65 >> 13 is 0, so 65 qualifies.
            if (GameData.SelectStage >> 13 == 0)
            {
                GameData.lastNormalStageIndex = GameData.SelectStage;
            }
            UIManager.instance.Dismiss_UI();

            Main.instance.set_State(MainState.LoadGame);
        }
    }
}
