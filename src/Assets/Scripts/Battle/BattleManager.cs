/*
 * Runs the battle flow for three modes: stage battles, where waves of monsters attack a hero party
 * guarding a protected object; user battles, where two stored parties fight; and raid battles
 * against one boss. set_BattleState does the one-time entry work for a state, and
 * Update_BattleManager, called from outside once per frame, runs that state's polling and moves it
 * on. A stage battle goes LoadUnit, Init, Story, Start, Battle, then DropItem and GetItem on a win
 * or GetItem on a loss, and ends in ReleaseBattle, which tears everything down. The methods share
 * the pending wave list, the protected object, the timed end-effect step with its timer, the touch
 * selection and the raid timers. Ranking and history data decoded from server dictionaries is kept
 * here as well, for the menus to read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A plain class, not a MonoBehaviour, so nothing in it runs by itself: its owner must call
/// Update_BattleManager every frame, and every Time.deltaTime read here belongs to that frame.
/// </summary>
public class BattleManager 
{
    /// <summary>
    /// Skill ID that make_RaidEndSkill puts into a UnitSkillCmdData each time the raid timer passes
    /// its next threshold.
    /// </summary>
    private const int m_nRaidEndSkill = 801;
    /// <summary>
    /// Step of the timed end sequences in updateBattleClear and updateBattleLose. Each step change
    /// goes through set_EffectState, which also zeroes runTime, so every step measures its wait
    /// from the moment it began.
    /// </summary>
    private enum EffectState : int
    {
        None = 0,
        Init,
        MakeEffect,
        Play,
        End
    }

    /// <summary>
    /// Backing field for the lazy singleton. It is created on the first read of instance and is not
    /// replaced afterward, so all battle state outlives individual battles unless the reset and
    /// release methods clear it.
    /// </summary>
    private static BattleManager m_pBattle = null;

    public GameType m_GameType;
    public GameType gameType
    {
        get{return m_GameType;}
        set{m_GameType = value;}
    }

    /// <summary>
    /// Number of filled party slots. The spawn code passes it to getHeroStartPos as the total so
    /// that positions spread over the real party size, and return_MyPos uses it again to send
    /// heroes back to the same slots.
    /// </summary>
    public int myTeamCount;
    /// <summary>
    /// Filled enemy slots in a user battle, counted in set_RoundStart before any enemy spawns,
    /// because the position call needs the total.
    /// </summary>
    public int enemyTeamCount;
    /// <summary>
    /// Set by init_UserBattle and cleared by releaseBattle; getProtectedObj returns null while it
    /// is true.
    /// </summary>
    bool m_bUserBattle;
    public bool bUserBattle
    {
        get { return m_bUserBattle; }
    }

    /// <summary>
    /// Queues a unit pool and sound effects for everything a stage battle can spawn: up to five
    /// party units, the friend unit, every wave entry and the goblin. It then starts one
    /// asynchronous load, which update_LoadUnit polls through loadComplete.
    /// </summary>
    void set_BattleUnitAssetID()
    {
        if (TextData.debug)
            Debug.Log(TextData.White("set_BattleUnitAssetID" + GameData.selectBattlePartyIndex));

        UnitPoolManager.instance.init_UnitAsset();

        UnitTableData unitData = null;
        UnitData data;
        // Goes over the five party slots of the chosen party; an empty slot resolves to null
        // UnitData and is skipped.
        for (int i = 0; i < 5; ++i)
        {

            data = UserMain.instance.get_UnitData(UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].getPartyUnitID(i));
            if (data == null)
                continue; 
             
            UnitPoolManager.instance.makePool(data.tableID);
            unitData = TableDataManager.instance.get_UnitTableData(data.tableID);
            // Party units need attack, skill and death sounds, plus every leader skill sound in
            // their table row.
            AssetManager.instance.LoadFX(unitData.normalAtkSnd);
            AssetManager.instance.LoadFX(unitData.skillSnd);
            AssetManager.instance.LoadFX(unitData.dieSnd);

            for (int j = 0; j < unitData.m_leaderSkillSnd.Length; j++)
                AssetManager.instance.LoadFX(unitData.m_leaderSkillSnd[j]);
        }

        // The friend unit is pooled here so that make_Friend can spawn it mid-battle without a
        // load.
        if (GameData.friendUnitData != null)
        {
            UnitPoolManager.instance.makePool(GameData.friendUnitData.tableID);

            unitData = TableDataManager.instance.get_UnitTableData(GameData.friendUnitData.tableID);
            AssetManager.instance.LoadFX(unitData.normalAtkSnd);
            AssetManager.instance.LoadFX(unitData.skillSnd);
            AssetManager.instance.LoadFX(unitData.dieSnd);

            for (int j = 0; j < unitData.m_leaderSkillSnd.Length; j++)
                AssetManager.instance.LoadFX(unitData.m_leaderSkillSnd[j]);
        }


        // The wave list is read here only for pooling. Init_Battle reads it again from
        // StageManager before the fight, so the spawn order comes from that later read.
        waveList = StageManager.instance.get_WaveList();
        for (int i = 0; i < waveList.Count; ++i)
        {
            UnitPoolManager.instance.makePool(waveList[i].tableID);

            unitData = TableDataManager.instance.get_UnitTableData(waveList[i].tableID);
            if(unitData != null)
                AssetManager.instance.LoadFX(unitData.dieSnd);
        }
        // A goblin chosen earlier by set_Goblin is pooled like a monster; only its death sound is
        // loaded.
        if (m_GoblinUnit != null)
        {
            UnitPoolManager.instance.makePool(m_GoblinUnit.tableID);
            AssetManager.instance.LoadFX(m_GoblinUnit.table.dieSnd);
        }

        // Must come after every makePool call, since it loads whatever pools were queued up to
        // this point.
        UnitPoolManager.instance.loadUnitAsset();
    }

    //================= 인게임 ====================

    bool m_bInGame;
    /// <summary>
    /// True from Init_Battle or init_UserBattle until releaseBattle. init_RaidBattle does not set
    /// it.
    /// </summary>
    public bool bInGame
    {
        get { return m_bInGame; }
    }

    UnitController m_RevivalUnitCon = null;
    public UnitController revivalUnitCon
    {
        get { return m_RevivalUnitCon; }
        set { m_RevivalUnitCon = value; }
    }

    //================= 유저 정보 ====================
    int m_nStoryContinueCount = 0;
    /// <summary>
    /// Reset to 0 by Init_Battle at the start of each stage.
    /// </summary>
    public int storyContinueCount
    {
        get { return m_nStoryContinueCount; }
        set { m_nStoryContinueCount = value; }
    }

    // 그 외 인게임 결과 정보
    public List<ItemData> inGameGetItemList = new List<ItemData>();

    /// <summary>
    /// Kept between battles. Init_Battle turns it off for the GALDAVIA locale below player level 5
    /// and turns it on for the intro battle, and init_RaidBattle always turns it off.
    /// </summary>
    bool m_bAuto;
    public bool bAuto
    {
        get { return m_bAuto; }
        set { m_bAuto = value; }
    }

    //================= 유닛 정보 ====================
    bool m_bRunGoblin = false;
    /// <summary>
    /// Reset to false by Init_Battle, which clears it twice: once through the property and once
    /// through the field.
    /// </summary>
    public bool bRunGoblin
    {
        get { return m_bRunGoblin; }
        set { m_bRunGoblin = value; }
    }

    /// <summary>
    /// Optional bonus monster. set_Goblin creates or clears it, set_BattleUnitAssetID pools it,
    /// set_GoblinPos picks its wave, and make_Wave spawns it when waveNum reaches that wave.
    /// releaseBattle does not clear it.
    /// </summary>
    UnitData m_GoblinUnit = null;
    /// <summary>
    /// Value of waveNum at which make_Wave spawns the goblin, chosen by set_GoblinPos; 0 when no
    /// goblin is set.
    /// </summary>
    int m_nGoblinWaveNum = 0;

    /// <summary>
    /// Unit IDs added through add_NewUnit during a stage; Init_Battle clears the list.
    /// </summary>
    List<int> m_NewUnitList = new List<int>();

    public List<int> newUnitList
    {
        get { return m_NewUnitList; }
    }

    /// <summary>
    /// The player's chosen base speed. Skill pauses, boss effects, popups and results all return
    /// TimeManager to this value when they end.
    /// </summary>
    TimeState m_GameTimeState;
    public TimeState gameTimeState
    {
        get { return m_GameTimeState; }
        set { m_GameTimeState = value;}
    }

    /// <summary>
    /// Creates the single instance on first access; every manager in this class is reached through
    /// instance.
    /// </summary>
    public static BattleManager instance
    {
        get
        {
            if (null == m_pBattle)
            {
                m_pBattle = new BattleManager();
            };
            return m_pBattle;
        }
    }

    /// <summary>
    /// cheat_Clear sets this to totalPatternNum minus 1.
    /// </summary>
    int m_iPatternIndexNum;
    public int patternIndexNum
    {
        get { return m_iPatternIndexNum; }
        set { m_iPatternIndexNum = value; }
    }

    int m_iTotalPatternNum;
    public int totalPatternNum
    {
        get { return m_iTotalPatternNum; }
        set { m_iTotalPatternNum = value; }
    }
    
    float m_fUnitPosGapWid;
    public float unitPosGapWid
    {
        get{return m_fUnitPosGapWid;}
        set{m_fUnitPosGapWid = value;}
    }

    /// <summary>
    /// Seconds since the stage's first wave timer started. It is compared with waveList[0].delay
    /// and is not reset after a spawn, so wave delays are measured on one running clock, not
    /// between waves. releaseBattle sets it back to 0.
    /// </summary>
    float m_fNextWaveCnt;

    public float nextWaveCnt
    {
        get { return m_fNextWaveCnt; }
        set { m_fNextWaveCnt = value; }
    }

    /// <summary>
    /// The property setter stores the state without any entry work. set_BattleState runs the entry
    /// actions, and the boss effect code writes battleState directly so that the state it returns
    /// to is not entered a second time.
    /// </summary>
    BattleState m_BattleState;
    
    public BattleState battleState
    {
        get { return m_BattleState; }
        set { m_BattleState = value; }
    }
    /// <summary>
    /// Set by pauseTime and cleared by resumeTime; while true, updateBattle only plays animations.
    /// </summary>
    public bool bTutoPause = false;
    /// <summary>
    /// Limits make_Friend to one attempt per stage; Init_Battle clears it.
    /// </summary>
    bool m_bMakeFriend = false;

    /// <summary>
    /// Kept as floats so that set_DieMonster's division yields a fraction: 3 of 12 gives 0.25.
    /// </summary>
    float m_nTotalMonsterNum;
    float m_nDieMonsterNum;
    /// <summary>
    /// Starts at -1 in Init_Battle and is compared in set_DieMonster before it updates the progress
    /// bar.
    /// </summary>
    int m_nBeforDieMonsterNum;

    
    /// <summary>
    /// True only while one of the three modes is actually fighting. Boss effects, skill cut-ins,
    /// loading and results all count as not fighting.
    /// </summary>
    public bool isBattleState()
    {
        return battleState == BattleState.Battle || battleState == BattleState.UserBattle || battleState == BattleState.RaidBattle;
    }

    /// <summary>
    /// Used by tutorials. It stops every hero and monster: AI set to idle, movement halted and any
    /// attack reset. The flag then keeps updateBattle from running AI until resumeTime.
    /// </summary>
    public void pauseTime()
    {
        bTutoPause = true;

        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i)
        {
            UnitManager.instance.heroUnitList[i].set_AIState(AIState.IDLE);
            UnitManager.instance.heroUnitList[i].set_MoveStop();
            UnitManager.instance.heroUnitList[i].reset_Attack();
        }

        for (int i = 0; i < UnitManager.instance.monUnitList.Count; ++i)
        {
            UnitManager.instance.monUnitList[i].set_AIState(AIState.IDLE);
            UnitManager.instance.monUnitList[i].set_MoveStop();
            UnitManager.instance.monUnitList[i].reset_Attack();
        }
    }

    /// <summary>
    /// Only clears the flag; the idle AI states set by pauseTime are not restored here.
    /// </summary>
    public void resumeTime()
    {
        bTutoPause = false;
    }
    /// <summary>
    /// Locks the unit skill buttons in the game UI; open_UnitSkillBtn below unlocks them.
    /// </summary>
    public void lock_UnitSkillBtn()
    {
        UIManager.instance.m_pGameUI.lock_UnitSkill(true);
    }

    public void open_UnitSkillBtn()
    {
        UIManager.instance.m_pGameUI.lock_UnitSkill(false);
    }

    /// <summary>
    /// Set true by every battle init, and set false for the intro battle and for tutorial 3 in
    /// check_Tuto.
    /// </summary>
    public bool bUnitControl = false;
    public bool bTutoControl = false;

    /// <summary>
    /// Count of make_Wave calls, compared with m_nGoblinWaveNum to decide when the goblin appears.
    /// </summary>
    public int waveNum;

    /// <summary>
    /// Spawn entries still waiting. make_Wave takes the delay of entry 0 as the current group and
    /// removes entries from the front, so the list must be ordered by delay; an empty list means
    /// every monster has spawned.
    /// </summary>
    List<WaveMonData> m_WaveList = new List<WaveMonData>();
    public List<WaveMonData> waveList
    {
        get{return m_WaveList;}
        set{m_WaveList = value;}
    }

    BattleResult m_BattleResult;
    public BattleResult battleResult
    {
        get { return m_BattleResult; }
    }

    /// <summary>
    /// Builds the goblin's drop list from a server list of rows, each with at least four numbers.
    /// Column c is cast to DropType and mapped to an item type, and only positive values become
    /// items. For example, the row [0, 150, 0, 2] gives two items: DropType 1 with value 150 and
    /// DropType 3 with value 2. set_Goblin must have been called first, because the result goes
    /// onto m_GoblinUnit.
    /// </summary>
    public void set_GoblinDropItem(List<object> data)
    {
        ItemData[] dropItemData = null;
        List<ItemData> dropItemList = new List<ItemData>();
        
        for(int i = 0; i < data.Count; ++i)
        {
            List<object> itemData = (List<object>)data[i];
            for(int c = 0; c < 4; ++c)
            {
                int value = Convert.ToInt32(itemData[c]);
                if(value > 0)
                {
                    dropItemList.Add(new ItemData(DefineClass.get_ItemTypeForDropType((DropType)c), value));
                }
            }
        }

        // If no column was positive, dropItemData stays null and null is what the goblin receives.
        if(dropItemList.Count > 0)
        {
            dropItemData = new ItemData[dropItemList.Count];
            for(int i = 0; i < dropItemList.Count; ++i)
            {
                dropItemData[i] = dropItemList[i];
            }
        }

        m_GoblinUnit.set_DropItem(dropItemData);
    }

    /// <summary>
    /// Table ID 0 removes the goblin and its chosen wave. Any other ID builds the goblin's UnitData
    /// at the given level, while its wave is chosen later, in Init_Battle.
    /// </summary>
    public void set_Goblin(int tableID, int level)
    {
        if(tableID == 0)
        {
            m_GoblinUnit = null;
            m_nGoblinWaveNum = 0;
        }
        else
        {
            m_GoblinUnit = new UnitData(tableID, TableDataManager.instance.get_UnitTableData(tableID), 
                level, 1, 0, 0);
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the goblin wave falls between 1
    /// and waveCount - 2. With 5 entries it is 1, 2 or 3. With 2 entries the call is Range(1, 1),
    /// which returns 1. The count is of wave entries, not of spawn groups.
    /// </summary>
    void set_GoblinPos()
    {
        int waveCount = StageManager.instance.get_WaveList().Count;
        m_nGoblinWaveNum = UnityEngine.Random.Range(1, waveCount - 1);
    }

    //========================================
    //             State
    //========================================

    public void set_BattleState(BattleState state)
    {
        // The state is stored before the switch runs. When a case calls set_BattleState again, as
        // Story does when no story plays, the nested call overwrites the state and the later state
        // stays in effect.
        battleState = state;
        switch (state)
        {
            // Frees memory first, then queues the stage's unit assets and builds the damage-number
            // pool; update_LoadUnit waits for the load to finish.
            case BattleState.LoadUnit:
                {
                    Main.instance.memoryGC();
                    set_BattleUnitAssetID();
					EffectManager.instance.makeDamageNumPool();
                    break;
                }
            // Builds the battle and the camera and hides the loading screen. Update moves on to
            // Story only when UIManager.loadingLock is false.
            case BattleState.Init:
                {
                    Init_Battle();
                    CameraManager.instance.initBattle();
                    if (StoryManager.instance.StoryCheck() == true)
                        UIManager.instance.Dismiss_UI();
                    UIManager.instance.showLoading(false);
                    break;
                }
            // When a story is due it starts and the state stays Story until something outside
            // moves it on; otherwise the battle goes straight to Start.
            case BattleState.Story:
                {
                    if (StoryManager.instance.StoryCheck() == true)
                        StoryManager.instance.StoryStart();
                    else
                        set_BattleState(BattleState.Start);
                    break;
                }
            case BattleState.Start:
                {
                    start_Battle();
                    break;
                }
            case BattleState.Battle:
                {
                    CameraManager.instance.setLock(false);
                    break;
                }
            // Freezes units and plays the boss entrance; see startBossEffect and endBossEffect.
            case BattleState.BossEffect:
                startBossEffect();
                break;
            // No entry work: while in DropItem, Update waits for the item drops to finish, then
            // moves to GetItem.
            case BattleState.DropItem:
                {
                    break;
                }
            // Opens the acquired-items result menu, both after a win's drops and directly from
            // set_Lose.
            case BattleState.GetItem:
                {
                    UIManager.instance.addUIMenu(UI_InfoType.InGame_GetItem);
                    break;
                }
            case BattleState.Clear:
                {                    
                    break;
                }
            // Tears the battle down; the menu and game-out paths enter this state before they
            // switch Main to Menu.
            case BattleState.ReleaseBattle:
                {
                    releaseBattle();
                    break;
                }
            case BattleState.ContinueBattle:
                {
                    continue_Battle();
                    break;
                }

            // Main character skill cut-in: voice, effect prefab, the SkillPause time state, camera
            // and the protected object's skill animation. The damage is applied only in
            // endMainUnitSkillCameraMove, which then returns to Battle. The protected object must
            // already exist.
            case BattleState.RunMainCharSkill:
                {//메인 캐릭터 스킬
                    SoundManager.instance.playFxSound(SoundIndex.voice_damage);
                    GameObject.Instantiate(Resources.Load("K_UI/Effect/MainUnitSkillEffect"), new Vector3(-1680f, 720f, -50f), Quaternion.identity);
                    TimeManager.instance.set_TimeState(TimeState.SkillPause);
                    CameraManager.instance.showMainCharSkill();
					m_pProtectedObj.set_SkillGirl();
                    break;
                }

            // Queues pools for both user battle parties; update_LoadUserBattleUnit waits on the
            // load.
            case BattleState.LoadUserBattleUnit :
                {
                    set_UserBattleUnitAssetID();
                    break;
                }

            // No entry work: update_InitUserBattle calls init_UserBattle once the loading lock is
            // released.
            case BattleState.InitUserBattle:
                {
                    break;
                }

            // Spawns both user battle teams for a round.
            case BattleState.RoundStart:
                {
                    set_RoundStart();
                    break;
                }

            case BattleState.UserBattle:
                {
                    CameraManager.instance.setLock(false);
                    break;
                }
            case BattleState.UserBattleWin:
                {
                    UIManager.instance.addUIMenu(UI_InfoType.UserBattle_Win);
                    break;
                }
            case BattleState.UserBattleLose:
                {
                    UIManager.instance.addUIMenu(UI_InfoType.UserBattle_Lose);
                    break;
                }
            // Queues raid hero pools and builds the boss data that init_RaidBattle reads later.
            case BattleState.LoadRaidBattleUnit:
                {
                    set_RaidBattleUnitAssetID();
                    break;
                }
            case BattleState.InitRaidBattle:
                break;
            // Spawns raid heroes and the boss; update_RaidStart then starts the fight.
            case BattleState.RaidStart:
                {
                    set_RaidStart();
                    break;
                }
            case BattleState.RaidBattle:
                {
                    CameraManager.instance.setLock(false);
                    break;
                }
            // Only sets the end poses and time state here; update_RaidBattleWin shows the result
            // once the death animations finish.
            case BattleState.RaidBattleWin:
                {
                    set_RaidBattleWin();
                    break;
                }
            case BattleState.RaidBattleLose:
                {
                    set_RaidBattleLose();
                    break;
                }
        }
    }

    #region TipPopUp
    /// <summary>
    /// Tip waiting to be shown after a battle; show_TipPoup shows it and resets it to None.
    /// </summary>
    public TipPopupType tipPopupType = TipPopupType.None;
    /// <summary>
    /// A specific tip type is kept as given. None picks one: loss counts 1 to 4 map to Cube,
    /// LevelUp, SummonSilver and SkillLevel, and counts of 0 or less stay LevelUp. Past 4 losses,
    /// players at level 10 or below get Cube, and everyone else gets a weighted roll.
    /// </summary>
    public void set_TipPopup(TipPopupType _tipType)
    {
        if (_tipType != TipPopupType.None)
        {
            tipPopupType = _tipType;
        }
        else
        {
            // Default when the loss count is at most 4 but matches no case, such as 0.
            tipPopupType = TipPopupType.LevelUp;

            if(GameData.loseCount <= 4)
            {
                switch(GameData.loseCount)
                {
                    case 1:
                        tipPopupType = TipPopupType.Cube;
                        break;
                    case 2:
                        tipPopupType = TipPopupType.LevelUp;
                        break;
                    case 3:
                        tipPopupType = TipPopupType.SummonSilver;
                        break;
                    case 4:
                        tipPopupType = TipPopupType.SkillLevel;
                        break;
                }
            }
            else if(UserMain.instance.playerLv <= 10)
            {
                tipPopupType = TipPopupType.Cube;
            }
            else
            {
                // Rolls 1 to 100 inclusive: 1 to 40 gives Cube (40%), 41 to 70 Summon (30%), 71 to
                // 90 LevelUp (20%), 91 to 100 Evolution (10%). A roll of 75, for example, gives
                // LevelUp.
                int rand = UnityEngine.Random.Range(1, 101);
                if(rand <= 40)
                {
                    tipPopupType = TipPopupType.Cube;
                }
                else if(rand <= 70)
                {
                    tipPopupType = TipPopupType.Summon;
                }
                else if(rand <= 90)
                {
                    tipPopupType = TipPopupType.LevelUp;
                }
                else
                {
                    tipPopupType = TipPopupType.Evolution;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when no tip is pending. Otherwise it queues a choice popup for the mapped tip,
    /// with tipPopupResult as the callback, and clears the pending tip so it shows only once.
    /// </summary>
    public void show_TipPoup()
    {
        if (tipPopupType == TipPopupType.None)
            return;

        PopupType popupType = get_TipPopupType(tipPopupType);

        // The tip's popup type is OR-ed with the Choise flag, so the popup gets both its tip
        // content and its yes/no choice.
        PopUpManager.instance.addPopDialog(PopUpUI.TipPopup,
            new PopupData(popupType| PopupType.Choise, 
                null, null, tipPopupResult)
            );
        tipPopupType = TipPopupType.None;
    }

    /// <summary>
    /// Reads the tipPopupType field; show_TipPoup passes that same field, so the field and the
    /// argument always agree. Unmatched types fall back to the unit-level tip.
    /// </summary>
    PopupType get_TipPopupType(TipPopupType type)
    {
        switch (tipPopupType)
        {
            case TipPopupType.LevelUp:
                return PopupType.Tip_UnitLv;
            case TipPopupType.Cube:
                return PopupType.Tip_Cube;
            case TipPopupType.Summon:
                return PopupType.Tip_Summon;
            case TipPopupType.Evolution:
                return PopupType.Tip_Evolution;
            case TipPopupType.Party:
                return PopupType.Tip_Party;
            case TipPopupType.SummonSilver:
                return PopupType.Tip_SummonSilver;
            case TipPopupType.SkillLevel:
                return PopupType.Tip_SkillLevel;
            default:
                return PopupType.Tip_UnitLv;
        }
    }

    /// <summary>
    /// Acts only on Yes or OK. The popup's param is unboxed as an int into a TipPopupType, and each
    /// type opens the menu where the player can act on that tip.
    /// </summary>
    void tipPopupResult(PopResult res, object param)
    {
        if (res == PopResult.Yes || res == PopResult.OK)
        {
            // Unboxing requires param to be a boxed int; any other object type throws here.
            TipPopupType type = (TipPopupType)((int)param);

            switch (type)
            {
                case TipPopupType.LevelUp:
                    {
						UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
                        break;
                    }
                case TipPopupType.Cube:
                    {
						UIManager.instance.newUIMenu(UI_Type.ItemUI, UI_InfoType.Item_Main, SoundIndex.menu_button_1);
                        break;
                    }
                case TipPopupType.Summon:
                    {
						UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.RandUnit_Shop, SoundIndex.menu_button_1);
                        break;
                    }
                case TipPopupType.Evolution:
                    {
						UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
                        break;
                    }
                case TipPopupType.Party:
                    {
						UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
						// The party tip opens the unit menu and then selects its bottom tab 6.
						UnitUiManager.instance.SelectBottomMenu(6);
                        break;
                    }

                case TipPopupType.SummonSilver:
                    {
                        // Set before the shop opens so that the shop starts on its silver summon.
                        GameData.bTipOpenSilver = true;
                        UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.RandUnit_Shop, SoundIndex.menu_button_1);
                        break;
                    }
                case TipPopupType.SkillLevel:
                    {
						UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
                        break;
                    }
                default:
                    UnityEngine.Debug.LogError("Unown TipPopupType:" + type);
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Stores the outcome. showHeroSkill and updateBattleEnd read it, and the inits reset it to
    /// None.
    /// </summary>
    public void set_BattleResult(BattleResult result)
    {
        m_BattleResult = result;
    }
    //========================================
    //             Init
    //========================================
    void update_LoadUnit()
    {
        // Polled every frame in LoadUnit; moves to Init only once every pool queued by
        // set_BattleUnitAssetID has loaded.
        if (UnitPoolManager.instance.loadComplete)
        {
            if (TextData.debug)
                Debug.Log("UnitPoolManager.instance.loadComplete");
            set_BattleState(BattleState.Init);
        }
    }


    /// <summary>
    /// Updates heroes, and updates monsters with the user-battle routine, without any wave or end
    /// checks.
    /// </summary>
    void update_SkillTest()
    {
        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_MonsterUserBattle();
    }
    //========================================
    //             Battle
    //========================================

    public void Update_BattleManager()
    {
        // Per-frame dispatcher for the current state. States whose case only breaks, and states
        // with no case at all, such as RunMainCharSkill and RaidBattleResult, do no work here
        // until another call changes the state.
        switch (battleState)
        {
            case BattleState.LoadUnit:
                update_LoadUnit();
                break;
            // Waits for the loading screen lock, then enters Story.
            case BattleState.Init:
                {
                    if(UIManager.instance.loadingLock == false)
                        set_BattleState(BattleState.Story);
                    break;
                }
            case BattleState.Start:
                {
                    updateStart();
                    break;
                }
            case BattleState.Battle:
                {
                    updateBattle();
                    break;
                }
            // Nothing runs during the boss entrance: units are stopped, and endBossEffect restores
            // the earlier state.
            case BattleState.BossEffect:
                break;
            // Heroes keep updating through updateBattleEnd so they can finish walking back to
            // their positions while the drops play.
            case BattleState.DropItem:
                {
                    if (InGameItemManager.instance.is_PlayDropItem() == false)
                    {
                        set_BattleState(BattleState.GetItem);
                    }

                    updateBattleEnd();
                    break;
                }
            case BattleState.GetItem:
                {
                    updateBattleEnd();
                    break;
                }
            // The castle victory effect is playing.
            case BattleState.Clear:
                {//캐슬 승리 이펙트 중
                    updateBattleClear();
                    updateBattleEnd();
                    break;
                }
            case BattleState.Win:
                {
                    updateBattleWin();
                    updateBattleEnd();
                    break;
                }
            case BattleState.Lose:
                {
                    updateBattleLose();
                    updateBattleEnd();
                    break;
                }
            case BattleState.LoadUserBattleUnit:
                {
                    update_LoadUserBattleUnit();
                    break;
                }
            case BattleState.InitUserBattle:
                {
                    update_InitUserBattle();
                    break;
                }
            case BattleState.UserBattle:
                {
                    update_UserBattle();
                    break;
                }
            // These user battle states wait on their UI and do no per-frame work.
            case BattleState.RoundStart:
                break;
            case BattleState.UserBattleWin:
                break;
            case BattleState.UserBattleLose:
                break;

            case BattleState.LoadRaidBattleUnit:
                {
                    update_LoadRaidBattleUnit();
                    break;
                }

            case BattleState.InitRaidBattle:
                {

                    update_InitRaidBattle();
                    break;
                }

            case BattleState.RaidStart:
                {

                    update_RaidStart();
                    break;
                }
            case BattleState.RaidBattle:
                {
                    update_RaidBattle();
                    break;
                }
            case BattleState.RaidBattleWin:
                {
                    update_RaidBattleWin();
                    break;
                }
            case BattleState.RaidBattleLose:
                {
                    update_RaidBattleLose();
                    break;
                }

            default:
                break;

        }
    }

    /// <summary>
    /// Retry after a stage loss. It clears the result, refills castle HP and revives every party
    /// hero, then resets the face UI, the main skill and the protected object before returning to
    /// Battle. Friend units are not revived, and null list entries are logged and skipped.
    /// </summary>
    void continue_Battle()
    {
        GameData.bAllLive = true;
        set_EffectState(BattleManager.EffectState.Init);
        set_BattleResult(BattleResult.None);
        CastleManager.instance.set_CastleHp(UserMain.instance.NowLevelTableData.maxHp);
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            ComponentController pCon = UnitManager.instance.heroUnitList[i];
            if (null == pCon)
            {
                Debug.LogError("heroUnitList[" + i + "] is Null");
                continue;
            };
            // The friend is identified by its FriendComponent.
            if (pCon.check_Component(ComponentType.FriendComponent) == true)
                continue;
            UnitManager.instance.heroUnitList[i].revival_Hero();
        }
        UIManager.instance.m_pGameUI.setFaceUIState (FaceUIState.Init);
        
        UIManager.instance.m_pGameUI.reset_MainUnitSkill();
        m_pProtectedObj.set_Revival();
        set_BattleState(BattleState.Battle);
    }

    /// <summary>
    /// The castle-side object the heroes guard. start_Battle creates it once and keeps it across
    /// restarts; releaseBattle destroys it. Stage-only code such as set_Lose, updateBattleClear and
    /// runSpecialSkill uses it without a null check.
    /// </summary>
    ProtectedObjectControl m_pProtectedObj = null;

    /// <summary>
    /// Creates the protected object on the first start only, parents it under the game UI's in-game
    /// root and positions it. Every start then hooks its skill events and plays its spawn, heroes
    /// enter SPAWN, and the game time state is restored. updateStart moves to Battle once all of
    /// these animations are idle again.
    /// </summary>
    void start_Battle()
    {        
        if (m_pProtectedObj == null)
        {
            GameObject obj = GameObject.Instantiate(Resources.Load("Map_Prefab_Result/ProtectObject")) as GameObject;
            obj.transform.parent = UIManager.instance.m_pGameUI.InGameObj;
            obj.transform.localPosition = new Vector3(2000, 0, -121);
            m_pProtectedObj = obj.GetComponent<ProtectedObjectControl>();
			m_pProtectedObj.Init();
        }
        
		// Registered on every start, so damage events from the protected object's skills always
		// reach protectedSkillEventDel.
		m_pProtectedObj.GetComponent<UnitEventHandler>().setEventDel(protectedSkillEventDel);
        m_pProtectedObj.set_Spawn();

        foreach (ComponentController pHero in UnitManager.instance.heroUnitList)
        {
            pHero.set_AIState(AIState.SPAWN);
        }

       

        SoundManager.instance.playFxSound(SoundIndex.in_start);

        // Applies the player's chosen speed now that the battle is starting.
        TimeManager.instance.set_TimeState(gameTimeState);
    }

    /// <summary>
    /// Starts a tutorial only when the selected stage is the one right after the highest cleared
    /// stage: for example, selecting 66 with currentStage 65 starts tutorial 5. Replaying a stage
    /// later skips it. The intro battle is checked last and runs tutorial 0.
    /// </summary>
    void check_Tuto()
    {
        // Tutorial 3 also hides the outer UI and removes unit control until the tutorial gives it
        // back.
        if (GameData.SelectStage == 65 && UserMain.instance.currentStage == 0) //영웅
        {
            TutoManager.instance.TutoStart(3);
            UIManager.instance.m_pGameUI.active_OutUI(false);
            bUnitControl = false;
        }
        else if (GameData.SelectStage == 66 && UserMain.instance.currentStage == 65) //마법사 레벨업 튜토
        {
            TutoManager.instance.TutoStart(5);
        }
        else if (GameData.SelectStage == 67 && UserMain.instance.currentStage == 66) //마법사 스킬업 튜토
        {
            TutoManager.instance.TutoStart(6);
        }
        else if (GameData.SelectStage == 68 && UserMain.instance.currentStage == 67) //메인캐릭터 스킬 튜토
        {
            UIManager.instance.m_pGameUI.set_TutoBtnMainUnitSkill();
            TutoManager.instance.TutoStart(7);
        }
        else if (GameData.SelectStage == 69 && UserMain.instance.currentStage == 68)
        {//마법 튜토리얼
            TutoManager.instance.TutoStart(8);
        }
        else if (GameData.IntroBattle == true)
        {
            // Runs only when no stage tutorial above matched.
            TutoManager.instance.TutoStart(0);
        }
    }

    /// <summary>
    /// Sets up one user battle round. My party is refreshed from the selected party, filled slots
    /// are counted and spawned, the party leader is flagged, and enemies are spawned in the same
    /// layout pushed forward. Every unit is then idled with a heal effect, and both team HP totals
    /// go to the UI before the round-start menu opens.
    /// </summary>
    void set_RoundStart()
    {        
        myTeamCount = 0;
        enemyTeamCount = 0;

        set_BattleResult(BattleResult.None);

        upDateMyBattleUserData();

        // Counted before spawning because getHeroStartPos needs the team total to spread the
        // positions.
        for (int i = 0; i < m_MyUserData.battleUnitData.Length; ++i)
        {
            if (m_MyUserData.battleUnitData[i] != null && m_MyUserData.battleUnitData[i].tableID != 0 )
            {
                ++myTeamCount;
            }
        }

        int postionCount = 0;
        for (int i = 0; i < m_MyUserData.battleUnitData.Length; ++i)
        {
            if (m_MyUserData.battleUnitData[i] != null && m_MyUserData.battleUnitData[i].tableID != 0)
            {
                bool bLeader = false;
                // The leader is matched by slot index, so empty slots before the leader do not
                // change who is the leader.
                if (i == UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].LeaderIndex)
                    bLeader = true;

                UnitManager.instance.make_HeroUnit(m_MyUserData.battleUnitData[i],
                    CastleManager.instance.getHeroStartPos(postionCount++, myTeamCount), bLeader);
            }
        }

        for (int i = 0; i < m_EnemyUserData.battleUnitData.Length; ++i)
        {
            if (m_EnemyUserData.battleUnitData[i] != null && m_EnemyUserData.battleUnitData[i].tableID != 0)
            {                
                ++enemyTeamCount;
            }
        }

        // Enemies take the hero layout shifted 136 units along z, so the two teams face each
        // other.
        Vector3 enemyPositionGap = new Vector3(0, 0, 136);
        postionCount = 0;
        for (int i = 0; i < m_EnemyUserData.battleUnitData.Length; ++i)
        {
            if (m_EnemyUserData.battleUnitData[i] != null && m_EnemyUserData.battleUnitData[i].tableID != 0)
            {
                // A zero target vector is passed for enemies here, while stage monsters get an
                // attack point.
                UnitManager.instance.make_MonUnit(m_EnemyUserData.battleUnitData[i],
                    CastleManager.instance.getHeroStartPos(postionCount++ , enemyTeamCount) + enemyPositionGap, Vector3.zero);
            }
        }

        UIManager.instance.m_pGameUI.initBottomUI();
        set_RoundStartUnitList(UnitManager.instance.heroUnitList);
        set_RoundStartUnitList(UnitManager.instance.monUnitList);

        UIManager.instance.m_pGameUI.set_TeamHP(get_TeamTotalHp(UnitManager.instance.heroUnitList), TeamType.Hero);
        UIManager.instance.m_pGameUI.set_TeamHP(get_TeamTotalHp(UnitManager.instance.monUnitList), TeamType.Monster);
        UIManager.instance.addUIMenu(UI_InfoType.UserBattle_RoundStart);
    }

    /// <summary>
    /// Adds up each unit's MaxHp, each truncated to int; an empty list gives 0.
    /// </summary>
    int get_TeamTotalHp(List<UnitController> unitList)
    {
        int count = 0;
        foreach (ComponentController _con in unitList)
        {
            count += (int)_con.get_UnitData(UnitDataType.MaxHp);
        }

        return count;
    }

    /// <summary>
    /// Every unit goes idle and plays a heal effect at its current position; raids use this for
    /// heroes only.
    /// </summary>
    void set_RoundStartUnitList (List<UnitController> unitList)
    {
        foreach (ComponentController _con in unitList)
        {
            _con.set_AIState(AIState.IDLE);
            
            EffectManager.instance.addOneShotEffect("Effect_Obnenix/ProtectedSkill/MainUnitHeal_effect",
                EffectManager.instance.transform,
                _con.get_transform.position);
        }
    }

    /// <summary>
    /// Both sides of a user battle. init_UserBattle resets them, set_RoundStart fills mine from the
    /// party, and SetenumyUserDataSetting fills the enemy from server data.
    /// </summary>
    BattleUserData m_MyUserData = new BattleUserData();
    BattleUserData m_EnemyUserData = new BattleUserData();

    public BattleUserData myUserData
    {
        get { return m_MyUserData; }
    }

    public BattleUserData enemyUserData
    {
        get { return m_EnemyUserData; }
    }

    /// <summary>
    /// Fills the player's identity only while the stored name is empty, then copies all five unit
    /// slots from the party at selectPartyIndex. battleUnitData must hold at least five entries.
    /// </summary>
    public void upDateMyBattleUserData()
    {
        // Keeps the identity already stored for later rounds.
        if (string.IsNullOrEmpty(m_MyUserData.userName))
        {
            m_MyUserData.setPlyerInfo(UserMain.instance.UserID, UserMain.instance.playerNickName, UserMain.instance.PlatformProfileImageURL, UserMain.instance.playerLv);
        }

        for (int i = 0; i < 5; ++i)
        {
            // This uses selectPartyIndex; init_UserBattle copies it into selectBattlePartyIndex,
            // so the leader check in set_RoundStart refers to the same party.
            m_MyUserData.battleUnitData[i] = UserMain.instance.userPartyDataArr[UserMain.instance.selectPartyIndex].getUnitData(i);
        }
    }

    /// <summary>
    /// Pools every filled slot on both sides of a user battle. Unlike stage loading, no sounds are
    /// loaded here.
    /// </summary>
    void set_UserBattleUnitAssetID()
    {
        UnitPoolManager.instance.init_UnitAsset();

        for (int i = 0; i < m_MyUserData.battleUnitData.Length; ++i)
        {
            if (m_MyUserData.battleUnitData[i] != null && m_MyUserData.battleUnitData[i].tableID != 0)
            {
                UnitPoolManager.instance.makePool(m_MyUserData.battleUnitData[i].tableID);
            }
        }

        for (int i = 0 ; i < m_EnemyUserData.battleUnitData.Length; ++i)
        {
            if (m_EnemyUserData.battleUnitData[i] != null && m_EnemyUserData.battleUnitData[i].tableID != 0)
            {
                UnitPoolManager.instance.makePool(m_EnemyUserData.battleUnitData[i].tableID);
            }
        }

        UnitPoolManager.instance.loadUnitAsset();
    }

    /// <summary>
    /// Switches to the user battle UI and flags, clears units, resets both user records, shows both
    /// users' info, resets the result, effect step and touch selection, and then enters RoundStart.
    /// set_RoundStart depends on the records having been reset just before it.
    /// </summary>
    void init_UserBattle()
    {
        Main.instance.set_BattleLight();

        // Keeps the leader lookups in set_RoundStart on the same party that upDateMyBattleUserData
        // copies.
        GameData.selectBattlePartyIndex = UserMain.instance.selectPartyIndex;
        UIManager.instance.newUIMenu(UI_Type.GameUI, UI_InfoType.UserBattleUI);

        //유저 배틀 세팅
        gameType = GameType.UserBattle;
        m_bUserBattle = true;
        bUnitControl = true;
        m_bInGame = true;

        UnitManager.instance.init_UnitManager();

        // true marks my side, false the enemy.
        m_MyUserData.reset_UserData(true);
        m_EnemyUserData.reset_UserData(false);

        UIManager.instance.m_pGameUI.set_UserInfo(m_MyUserData, TeamType.Hero);
        UIManager.instance.m_pGameUI.set_UserInfo(m_EnemyUserData, TeamType.Monster);

        set_EffectState(BattleManager.EffectState.Init);
        set_BattleResult(BattleResult.None);
        
        touchSelUnit = null;
        touchSelHero = null;

        UIManager.instance.showLoading(false);
        CameraManager.instance.initBattle();
        // Entering RoundStart spawns the units at once.
        set_BattleState(BattleState.RoundStart);
    }

    //인게임 배틀 세팅
    void Init_Battle()
    {
        // Resets everything a stage needs before units spawn: per-stage flags and counters, auto
        // mode, game type, tutorials, item and drop lists, castle HP, the wave list and goblin
        // wave, the unit manager and the hero team, the UI and the music. The intro battle branch
        // sets auto, double speed and no control, while other stages set up the bottom UI and the
        // progress counters.
        Main.instance.set_BattleLight();

        GameData.MaxLevelUnitList.Clear();
        storyContinueCount = 0;
        GameData.killGoblinIdx = 0;
        instance.bRunGoblin = false;
        GameData.bFirsClear = false;
        bUnitControl = true;
        GameData.bAllLive = true;
		// Auto mode is switched off for the GALDAVIA locale below player level 5.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA && bAuto == true && UserMain.instance.playerLv < 5)
			bAuto = false;

        // The stage ID's bits from 13 up select the difficulty: 65 >> 13 is 0, giving Normal,
        // while 8193 >> 13 is 1, and any non-zero result gives Hard.
        int stageType = GameData.SelectStage >> 13;
        gameType = (GameType)(stageType == 0 ? GameType.Normal : GameType.Hard);

        // Runs after bUnitControl is set, so tutorial 3 can switch control back off.
        check_Tuto();

        inGameGetItemList.Clear();

        tipPopupType = TipPopupType.None;

        m_bRunGoblin = false;

        m_bInGame = true;

        newUnitList.Clear();

        // Target damage is read only for a positive stage ID.
        if (GameData.SelectStage > 0)
            m_TargetDamage = TableDataManager.instance.get_StageData(GameData.SelectStage).targetDamage;
        
        m_bMakeFriend = false;

		GameData.getItemList.Clear ();
		GameData.getGoldNum = 0;
        GameData.bDice = false;
        GameData.bDiceState = DiceState.None;



        InGameItemManager.instance.init();
        set_EffectState(BattleManager.EffectState.Init);
        CastleManager.instance.set_CastleHp(UserMain.instance.NowLevelTableData.maxHp);
        set_BattleResult(BattleResult.None);
        // This read of the wave list is the one spawning uses; set_GoblinPos needs it loaded first
        // to know the wave count.
        waveList = StageManager.instance.get_WaveList();
        // The goblin wave is chosen again for every stage while a goblin is set.
        if (m_GoblinUnit != null)
            set_GoblinPos();

        // Clears the unit lists before make_HeroTeam adds the party.
        UnitManager.instance.init_UnitManager();
        make_HeroTeam();
        UIManager.instance.m_pGameUI.setFaceUIState(FaceUIState.Init);
        SoundManager.instance.PlayBgm(SoundIndex.BGM_Battle);

        // The intro battle plays itself: UI dismissed, auto on, double speed stored as the game
        // speed and applied, and no manual control. Its branch skips the progress counters.
        if (GameData.IntroBattle == true)
        {
            UIManager.instance.Dismiss_UI();
            bAuto = true;
            instance.gameTimeState = TimeState.Double;
            TimeManager.instance.set_TimeState(instance.gameTimeState);
            bUnitControl = false;
        }
        else
        {
            // In a normal dungeon, playing the next uncleared stage turns the map's lightmaps off.
            if(GameData.SelectDungeonType == DungeonType.Normal)
            {
                int currentStage = UserMain.instance.currentStage;
                if (currentStage + 1 == StageManager.instance.stageNum)
                {
                    CastleManager.instance.TurnLightMapsOff();
                }
            }
            UIManager.instance.m_pGameUI.initBottomUI();
            // The total counts wave entries, so the goblin is not part of the progress bar.
            m_nTotalMonsterNum = waveList.Count;
            m_nDieMonsterNum = 0;
            // Starts at -1, a value the death counter never reaches, so set_DieMonster updates the
            // bar on every death.
            m_nBeforDieMonsterNum = -1;
        }

        touchSelUnit = null;
        touchSelHero = null;
    }

    //인게임 배틀 데이터 해제
    void releaseBattle()
    {
        // Tears down a battle of any mode. Flags and the friend are cleared, then drop items,
        // skills, the protected object, units, sounds, pools, effects and the map are released,
        // and the boss and wave data are reset. Garbage collection runs last, after all references
        // are dropped.
        Main.instance.set_UILight();

        m_bUserBattle = false;
        m_bRaidBattle = false;

        // Each stage must set its friend again.
        GameData.friendUnitData = null;
        InGameItemManager.instance.ReleaseIngameItem();

        SkillManager.instance.remove_SkillList();

        if (m_pProtectedObj != null)
        {
            GameObject.Destroy(m_pProtectedObj.gameObject);
            m_pProtectedObj = null;
        }
        UnitManager.instance.release_Unit();
        AssetManager.instance.releaseAllFxSound();
        UnitPoolManager.instance.releasePool();
		EffectManager.instance.releaseMamageNumPool();
		EffectManager.instance.deleteAllEffect();
        CastleManager.instance.releaseMap();
        EffectManager.instance.clearLightOn = false;
        m_bInGame = false;
        bossTableID = 0;
        nextWaveCnt = 0;
        // Clears the same list object StageManager returned, since waveList holds that reference.
        waveList.Clear();
        Main.instance.memoryGC();
        
    }
    
    /// <summary>
    /// After a result, heroes keep moving, for example walking back after a win; after a loss they
    /// are frozen.
    /// </summary>
    void updateBattleEnd()
    {
        if(battleResult != BattleResult.Lose)
            UnitManager.instance.Update_Hero();
    }

    /// <summary>
    /// Current step of the end sequence and the seconds spent in it; runTime is zeroed on every
    /// step change.
    /// </summary>
    EffectState effectState;
    float runTime ;

    /// <summary>
    /// Every step change goes through this method, so each step's timer starts from zero.
    /// </summary>
    void set_EffectState(EffectState state)
    {
        effectState = state;
        runTime = 0;
    }

    /// <summary>
    /// Shows the lose result once: the first frame in Init opens the UI and moves to End, so later
    /// frames do nothing.
    /// </summary>
    void updateBattleLose()
    {
        runTime += Time.deltaTime;

        if(effectState == EffectState.Init)
        {
            UIManager.instance.addUIMenu(UI_InfoType.InGame_ResultLose);
            set_EffectState(EffectState.End);
        }
    }

    int currentCastleHp;
    int m_TargetDamage;

    void updateBattleWin()
    {
    }

    /// <summary>
    /// Castle victory timeline. In Init the protected object plays its win animation and the light
    /// is turned off. 0.6 s later the victory effect and the light start, and 0.4 s after that the
    /// clear result opens, about 1 s after the sequence began.
    /// </summary>
    void updateBattleClear()
    {
        runTime += Time.deltaTime;

        if(effectState == EffectState.Init)
        {
            m_pProtectedObj.set_WinGir();

            set_EffectState(EffectState.MakeEffect);
            EffectManager.instance.clearLightOn = false;
        }
        else if(effectState == EffectState.MakeEffect)
        {
			// runTime counts from the change to MakeEffect, since set_EffectState zeroed it.
			if(runTime >= 0.6f)
			{
				set_EffectState(EffectState.Play);
				EffectManager.instance.make_VictoryEffect (m_pProtectedObj.obj.transform );
				EffectManager.instance.clearLightOn = true;
			}
        }
        else if(effectState == EffectState.Play)
        {
            // Measured from the change to Play, so 1.0 s in total since Init.
            if (runTime >= 0.4f)
            {
                UIManager.instance.addUIMenu(UI_InfoType.InGame_ResultClear);
                set_EffectState(EffectState.End);
            }
        }
    }
    /// <summary>
    /// Advances only the animations of heroes and monsters, so a tutorial pause freezes the AI but
    /// the units do not look frozen.
    /// </summary>
    void update_UnitAni()
    {
        int cnt = UnitManager.instance.heroUnitList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            UnitManager.instance.heroUnitList[i].Update_Ani();
        }

        cnt = UnitManager.instance.monUnitList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            UnitManager.instance.monUnitList[i].Update_Ani();
        }
    }
    /// <summary>
    /// Updates the heroes' spawn movement and moves to Battle only once every hero and the
    /// protected object are back in IDLE; any unit still animating makes it wait another frame.
    /// </summary>
    void updateStart()
    {
        UnitManager.instance.Update_Hero();

        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i)
        {
            if (UnitManager.instance.heroUnitList[i].get_AniState() != AniState.IDLE)
            {
                return;
            }
        }

        // The protected object's spawn animation must also end before the fight starts.
        if (m_pProtectedObj.get_AniState() != AniState.IDLE)
            return;

        set_BattleState(BattleState.Battle);
    }

    /// <summary>
    /// Logs on every polling frame, then moves to InitUserBattle once the pools queued by
    /// set_UserBattleUnitAssetID have loaded.
    /// </summary>
    void update_LoadUserBattleUnit()
    {
        Debug.Log("update_LoadUserBattleUnit");
        if (UnitPoolManager.instance.loadComplete)
        {
            Debug.Log("UnitPoolManager.instance.loadComplete");
            set_BattleState(BattleState.InitUserBattle);
        }
    }


    /// <summary>
    /// Waits for the loading screen to unlock, then runs init_UserBattle.
    /// </summary>
    void update_InitUserBattle()
    {
        if (UIManager.instance.loadingLock)
            return;
        init_UserBattle();
    }
    
    /// <summary>
    /// One user battle frame. It updates both sides, adds up each team's current HP for the bars,
    /// re-targets the AI and checks for an end. On an end it shows the foreground, idles all units
    /// and restores the game speed; check_UserBattleEnd has already changed the state.
    /// </summary>
    void update_UserBattle()
    {
        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_MonsterUserBattle();

        int total = 0;

        foreach (ComponentController _con in UnitManager.instance.heroUnitList)
        {
            total += (int)_con.get_UnitData(UnitDataType.Hp);
        }

        UIManager.instance.m_pGameUI.update_TeamHp(total, TeamType.Hero);

        total = 0;

        foreach (ComponentController _con in UnitManager.instance.monUnitList)
        {
            total += (int)_con.get_UnitData(UnitDataType.Hp);
        }
        UIManager.instance.m_pGameUI.update_TeamHp(total, TeamType.Monster);


        // Targets are reset after the updates, so this frame's deaths are taken into account.
        UnitManager.instance.reset_AITargetMonster();
        // True exactly on the frame one side is wiped out.
        if (check_UserBattleEnd())
        {
            CameraManager.instance.showForeGround();
            UnitManager.instance.set_AllUnitIdle();
            TimeManager.instance.set_TimeState(instance.gameTimeState);
        }
    }

    #region cheat
    
    /// <summary>
    /// Checks the monsters first, so if both teams are wiped out on the same frame the player wins.
    /// </summary>
    bool check_UserBattleEnd()
    {
        if (UnitManager.instance.check_AllMonDie())
        {
            set_UserBattleWin();
            return true;
        }
        else if (UnitManager.instance.check_AllHeroDie())
        {
            set_UserBattleLose();
            return true;
        }
        else
            return false;
    }

    void set_UserBattleWin()
    {
        set_BattleResult(BattleResult.Win);
        set_BattleState(BattleState.UserBattleWin);
    }

    void set_UserBattleLose()
    {
        set_BattleResult(BattleResult.Lose);
        set_BattleState(BattleState.UserBattleLose);
    }

    /// <summary>
    /// Forces a stage win: the pattern index jumps to the last pattern, an item effect plays, the
    /// selected items drop as boss loot near the origin, and set_Win runs.
    /// </summary>
    void cheat_Clear()
    {
        patternIndexNum = instance.totalPatternNum - 1;

        EffectManager.instance.addOneShotEffect(TextData.EtcEffectPath("Item_Effect"),
            EffectManager.instance.effectTrans, Vector3.zero
            );

        Vector3 offset = new Vector3(0, 10, 0);

        // Copies each selected item into a new ItemData, so the drop list holds fresh copies of
        // the selection.
        ItemData [] dataArr = new ItemData[GameData.selectItemList.Count];
        for (int i = 0; i < dataArr.Length; ++i)
        {
            dataArr[i] = new ItemData(GameData.selectItemList[i].itemType, GameData.selectItemList[i].itemValue);
        }

        InGameItemManager.instance.set_BossDropItem(dataArr,
            Vector3.zero + offset, new Vector3(15, 0, 0), 0.8f, 3.5f, true);
         

        set_Win();
    }

    /// <summary>
    /// Acts only when TestSetting.bTest is on and touches only living monsters; check_UserBattleEnd
    /// on a later frame decides the outcome.
    /// </summary>
    void cheat_UserBattleWin()
    {
        if (TestSetting.bTest == false) return;

        for (int i = 0; i < UnitManager.instance.monUnitList.Count; ++i)
        {
            if (UnitManager.instance.monUnitList[i].check_UnitLive())
            {
                UnitManager.instance.monUnitList[i].set_MinHp((int)UnitManager.instance.monUnitList[i].get_UnitData(UnitDataType.MaxHp));
            }
        }
    }

    /// <summary>
    /// The hero-side counterpart, also limited to test builds and living units.
    /// </summary>
    void cheat_UserBattleLose()
    {
        if (TestSetting.bTest == false) return;
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i)
        {
            if (UnitManager.instance.heroUnitList[i].check_UnitLive())
            {
                UnitManager.instance.heroUnitList[i].set_MinHp((int)UnitManager.instance.heroUnitList[i].get_UnitData(UnitDataType.MaxHp));
            }
        }
    }
    #endregion

    /// <summary>
    /// One stage frame: unit updates, then timed wave spawning, re-targeting, and the end check.
    /// For example, with delays [0, 0, 5, 12], the first call spawns both 0 entries. The 5 entry
    /// spawns once the clock reaches 5. If the field empties at 7, the clock jumps to 12 and the
    /// last entry spawns at once.
    /// </summary>
    void updateBattle()
    {
        // A tutorial pause keeps animations running but skips AI, waves and end checks.
        if (bTutoPause)
        {
            update_UnitAni();
            return;
        }

        if (battleState == BattleState.BossEffect)
            return;

        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_Monster();

        // Once every entry has spawned, only the end check can move the stage on.
        if (waveList.Count > 0)
        {
            nextWaveCnt += Time.deltaTime;
            if (waveList[0].delay <= nextWaveCnt)
            {
                make_Wave();
            }
            else if(UnitManager.instance.monUnitList.Count == 0)
            {
				// When the field is empty, the clock jumps ahead to the next group's delay so the
				// player does not wait. Since the clock is not reset afterward, later groups also
				// come sooner.
				nextWaveCnt = waveList[0].delay;
				make_Wave();
            }
        }

        UnitManager.instance.reset_AITargetMonster();

        if (check_BattleEnd())
        {
            CameraManager.instance.showForeGround();
        }
    }

    /// <summary>
    /// Counts the filled party slots first, because positions depend on the total, then spawns each
    /// unit at the next position with its data reset for battle. Leadership is matched by slot
    /// index on the chosen battle party.
    /// </summary>
    void make_HeroTeam()
    {
        myTeamCount = 0;
        for (int i = 0; i < 5; ++i)
        {
            // Uses the same lookup as the spawn loop below, so the count matches the number of
            // heroes spawned.
            if (UserMain.instance.get_UnitData(UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].getPartyUnitID(i)) != null)
                ++myTeamCount;
        }

        int positionCount = 0;
        for (int i = 0; i < 5; ++i)
        {
            UnitData unit = UserMain.instance.get_UnitData(UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].getPartyUnitID(i));
            if (unit == null)
                continue;

            // Stage heroes are reset with true, and the friend unit in make_Friend with false.
            unit.reset_UnitData(true);
            bool bLeader = false;
            
            if (i == UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].LeaderIndex)
                bLeader = true;

            UnitManager.instance.make_HeroUnit(unit, CastleManager.instance.getHeroStartPos(positionCount, myTeamCount), bLeader);
            positionCount++;
            
        }        
    }

    /// <summary>
    /// Spawns the friend unit at most once per stage at the friend start position.
    /// </summary>
    public void make_Friend()
    {
        if(m_bMakeFriend)
        {
            return;
        }

        UnityEngine.Debug.Log("Make Friend");

        // The flag is set before the null check, so a stage without a friend still uses up its one
        // attempt.
        m_bMakeFriend = true;

        UnitData unit = GameData.friendUnitData;
        if (unit == null)
            return;

        // The friend's data is reset with false before it spawns at the friend position.
        unit.reset_UnitData(false);
        UnitManager.instance.make_FriendUnit(unit, CastleManager.instance.getFriendStarPos());
    }

    /// <summary>
    /// After a win, live copy units are destroyed and removed, while other live heroes get their
    /// skill UI and unit state reset, with a full heal when TestSetting.bStageEndHeal is on. Dead
    /// heroes are left as they are.
    /// </summary>
    void reset_HeroTeam()
    {
        UnitController unitCon = null;
        // Walks backwards because RemoveAt shifts later entries; a forward walk would skip the
        // unit after each one removed.
        for (int i = UnitManager.instance.heroUnitList.Count - 1; i >= 0; --i)
        {
            unitCon = UnitManager.instance.heroUnitList[i];
            if (unitCon.check_UnitLive())
            {
                // Copy units exist only for the fight in which they were created.
                if (unitCon.unitOwnerType == UNIT_OWNER.UnitCopy)
                {
                    unitCon.destroy_Unit();
                    UnitManager.instance.heroUnitList.RemoveAt(i);
                }
                else
                {
                    // The full heal uses MaxHp and happens only in test setups.
                    if(TestSetting.bStageEndHeal == true)
                        unitCon.set_Heal((int)unitCon.get_UnitData(UnitDataType.MaxHp));

                    UIManager.instance.m_pGameUI.reset_UnitSkill(unitCon);

                    unitCon.reset_Unit();

                }
            }
        }
    }
    /// <summary>
    /// Spawns every pending entry whose delay is not above the first entry's delay, then removes
    /// them from the front of the list. A boss stops the loop and starts the boss entrance. Entries
    /// with the same delay after the boss stay queued; since their delay is already due, they spawn
    /// on the first battle frame after the effect, and that call counts as a further wave.
    /// </summary>
    void make_Wave()
    {
        float delay = waveList[0].delay;

        int removeIdx = 0;
        waveNum++;
        // The goblin appears on its chosen wave, in addition to that wave's monsters.
        if(m_GoblinUnit != null && waveNum == m_nGoblinWaveNum)
        {
            // Random.Range(0, 7) gives start positions 0 to 6.
            int pos = UnityEngine.Random.Range(0, 7);
            Vector3 startPos = CastleManager.instance.getMonsterStartPos(pos);
            UnitManager.instance.make_MonUnit(m_GoblinUnit, startPos, 
                new Vector3(startPos.x, 0, CastleManager.instance.ATTACK_POSITION_Z()));
        }

        for (int i = 0 ; i < waveList.Count ; ++i)
        {
            if (waveList[i].delay <= delay)
            {
                int monsterIdx = waveList[i].tableID;
                int level = waveList[i].level;
                // Wave data numbers positions from 1, while getMonsterStartPos uses 0-based
                // indexes.
                int position = waveList[i].position - 1;

                removeIdx = i;
                // A zero table ID is logged and no unit is spawned, but the entry is still
                // removed, since removeIdx was already updated.
                if (monsterIdx == 0)
                {
                    Debug.LogError("MonIndex Zero : Idx : " + (waveNum - 1));
                }
                else
                {
                    // Stage mode 4 uses the very hard skill and reinforce levels; every other mode
                    // uses 1 and 0.
                    UnitData unit = new UnitData(monsterIdx, TableDataManager.instance.get_UnitTableData(monsterIdx),
                        level, GameData.SelectStageMode == 4? GameData.VeryHardModeSkillLv : 1, GameData.SelectStageMode == 4 ? GameData.VeryHardModeReinforceLv : 0, 0);
                    unit.set_DropItem(waveList[i].itemArr);

                    Vector3 monsterPos = CastleManager.instance.getMonsterStartPos(position);
                    UnitManager.instance.make_MonUnit(unit, monsterPos, 
                        new Vector3(monsterPos.x, 0, CastleManager.instance.ATTACK_POSITION_Z()));

                    // A boss records its ID and position for the entrance effect.
                    if (unit.table.unitType == UnitType.Boss)
                    {
                        bossTableID = unit.tableID;
                        bossPos = monsterPos;
                        // The current state is stored so that endBossEffect can return to it.
                        m_pauseState = battleState;
                        bossEffectType = BossEffectType.Normal;
                        set_BattleState(BattleState.BossEffect);
                        // Monsters after the boss in this group are left for a later call.
                        break;
                    }
                }
            }
        }

        // Removes indexes removeIdx down to 0, the entries handled in this call; going downwards
        // keeps the lower indexes valid.
        for(int i = removeIdx ; i >= 0 ;--i)
        {
            waveList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Decides a stage's end in this order: a destroyed castle loses, a finished wave list with no
    /// monsters left wins, and a wiped-out party loses. A castle lost on the same frame as the last
    /// kill still counts as a loss.
    /// </summary>
    bool check_BattleEnd()
    {
        bool bMonWaveEnd = false;

        //몬스터가 다죽었고 웨이브안남았으면 웨이브End
        if (waveList.Count <= 0 && UnitManager.instance.get_MonsterNum() == 0)
        {            
            bMonWaveEnd = true;
        }

        // Checked before the win, so the castle has priority.
        if (CastleManager.instance.isLive == false)
        {
            set_Lose();
            return true;
        }
        else if (bMonWaveEnd)
        {
            set_Win();
            return true;
        }

        else if (UnitManager.instance.check_AllHeroDie())
        {
            set_Lose();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sends every living hero back to its start slot after a win. The friend goes to the friend
    /// position, and the others take slots in list order with the DefineClass return offset.
    /// </summary>
    void return_MyPos()
    {
        int positionCount = 0;
        foreach (ComponentController con in UnitManager.instance.heroUnitList)
        {
            Vector3 returnPos;
            // The friend does not use a party slot.
            if (con.check_Component(ComponentType.FriendComponent) == true)
            {
                returnPos = CastleManager.instance.getFriendStarPos();
            }
            else
            {
                // The slot counter also advances for dead heroes, so living heroes keep the slots
                // they started in.
                returnPos = CastleManager.instance.getHeroStartPos(positionCount++, myTeamCount) + DefineClass.ADD_RETURNPOS;

            }
            if (con.check_UnitLive())
                con.set_AIState(AIState.RETURNPOS, returnPos);
        }
    }

    /// <summary>
    /// The intro battle ends through Main and skips the result flow. Otherwise the result is set,
    /// DropItem starts, the party is reset, speed is restored, heroes walk back and the face UI
    /// shows the win.
    /// </summary>
    void set_Win()
    {
		// Returns before any result state, so no items or result UI appear.
		if(GameData.IntroBattle)
		{
            Main.instance.IntroBattleEnd();
			return;
		}
        set_BattleResult(BattleResult.Win);
        set_BattleState(BattleState.DropItem);
        reset_HeroTeam();
        TimeManager.instance.set_TimeState(instance.gameTimeState);

        return_MyPos();

        UIManager.instance.m_pGameUI.setFaceUIState(FaceUIState.Win);
    }

    /// <summary>
    /// A stage loss goes straight to GetItem, skipping drops. The protected object plays its death
    /// animation, the castle takes damage equal to its maximum HP, the face UI shows the loss, and
    /// all units go idle.
    /// </summary>
    void set_Lose()
    {
        Debug.Log("set Lose");
        set_BattleResult(BattleResult.Lose);
        // Entering GetItem opens the acquired-items menu at once.
        set_BattleState(BattleState.GetItem);
        TimeManager.instance.set_TimeState(instance.gameTimeState);

        m_pProtectedObj.set_DieGirl();
        // Damage equal to the castle's maximum HP, so it also plays the hit effects on the way
        // down.
        set_DamageCastle(CastleManager.instance.maxCastleHp);
        UIManager.instance.m_pGameUI.setFaceUIState(FaceUIState.Lose);

        UnitManager.instance.set_AllUnitIdle();
    }

    /// <summary>
    /// Only while no result exists and the hero is not null. Time is slowed for the skill, with a
    /// double-speed variant when the game runs at double speed, and only the leader's skill gets
    /// the camera move.
    /// </summary>
    public void showHeroSkill(ComponentController pHero, Transform _transform)
    {
        if (pHero != null && battleResult == BattleResult.None)
        {
            // Keeps the player's speed setting through the skill: Double becomes DoubleHeroSkill,
            // and any other speed becomes HeroSkill.
            TimeManager.instance.set_TimeState(instance.gameTimeState == TimeState.Double ? TimeState.DoubleHeroSkill : TimeState.HeroSkill);
            if (pHero.bLeader)
                CameraManager.instance.setSkillHero(_transform, pHero.get_SkillAttackData());
        }
    }

    /// <summary>
    /// Returns to the stored game speed after a hero skill.
    /// </summary>
    public void endHeroSkill()
    {
        TimeManager.instance.set_TimeState(gameTimeState);
    }
    
    /// <summary>
    /// 성 하단 프로퍼티 데미지 파티클
    /// </summary>
    /// <param name="dmg">데미지</param>
    public void set_DamageCastle(int dmg)
    {
		// Does nothing without a protected object, as in user and raid battles. Otherwise it plays
		// the castle hit effect, the face UI and the hit animation, then applies the damage to the
		// castle.
		if (m_pProtectedObj == null )
			return;

        EffectManager.instance.playCastleHitEffect();
        UIManager.instance.m_pGameUI.setFaceUIState(FaceUIState.Bomb);
		m_pProtectedObj.set_HitGirl();
        CastleManager.instance.set_DamageCastle(dmg);
    }

    /// <summary>
    /// 스킬 카메라 끝
    /// </summary>
    public void endMainUnitSkillCameraMove()
    {
        // Acts only during the main character skill cut-in. It restores speed, reads the skill ID
        // from the main character table and the damage from the party's main skill value, fires
        // the skill, and returns to Battle.
        if (battleState == BattleState.RunMainCharSkill)
        {
            TimeManager.instance.set_TimeState(gameTimeState);
            // The skill comes from the player's main character, and the damage from the current
            // battle party.
            int skillID = TableDataManager.instance.getMainCharctor(UserMain.instance.mainCharactorID).m_nSkillIDX;
            int nDamage = UserMain.instance.MainSkillValue(GameData.selectBattlePartyIndex);
            runSpecialSkill(skillID, nDamage);

            set_BattleState(BattleState.Battle);
        }
        
    }

    /// <summary>
    /// Fixed position and rotation for main character skills: 180 degrees around y.
    /// </summary>
    Vector3 specialSkillPos = new Vector3(0, 26, -140);
    Vector3 specialSkillRot = new Vector3(0, 180, 0);

    /// <summary>
    /// Builds a hero skill command with a fixed special damage, position and rotation, runs it
    /// through SkillManager, plays the skill sound and the victory effect on the protected object,
    /// which must exist.
    /// </summary>
    public void runSpecialSkill(int nSkillID, int nDamage)
    {
        UnitSkillCmdData cmd = new UnitSkillCmdData(nSkillID, 1, false);
        cmd.m_bHeroSkill = true;
        cmd.m_nSpecialDamage = nDamage;
        cmd.m_pos = specialSkillPos;
        cmd.m_rot = Quaternion.Euler(specialSkillRot);
        SkillManager.instance.runUnitSkill(cmd);
        SoundManager.instance.playFxSound(SoundIndex.MainUnitSkill);

        EffectManager.instance.make_VictoryEffect(m_pProtectedObj.obj.transform );

    }

    /// <summary>
    /// Makes every hero except the one at the party's LeaderIndex in the hero list use its combo
    /// skill, then updates the UI.
    /// </summary>
    public void useLeaderComboSkill()
    {
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; ++i)
        {
            if (i != UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].LeaderIndex)
            {
                UnitManager.instance.heroUnitList[i].use_LeaderComboSkill();
            }
        }

        UIManager.instance.m_pGameUI.use_unitLeaderComboSkill();
    }


    /// <summary>
    /// touchSelUnit is the last unit resolved from a touch; touchSelHero is the hero currently
    /// selected for commands, or null. Every battle init clears both.
    /// </summary>
    ComponentController touchSelUnit = null;
    ComponentController touchSelHero = null;
    
    /// <summary>
    /// Selecting the hero that is already selected clears the selection; any other hero replaces
    /// it. The shadow and UI then follow the new selection.
    /// </summary>
    public void setUITouchUnitSelect(ComponentController _con)
    {
        if (touchSelHero == _con)
        {
            touchSelHero = null;
        }
        else
        {
            touchSelHero = _con;
        }

        EffectManager.instance.make_SelectShadow(touchSelHero);

        UIManager.instance.m_pGameUI.selectUnit(touchSelHero);
    }

    /// <summary>
    /// Raid version of touch-down. Only the player's own raid hero can be selected; touching
    /// another player's hero returns at once and leaves the shadow and UI unchanged. Touching a
    /// monster or empty ground is handled by TouchReleaseSelectUnit.
    /// </summary>
    public void TouchDownRaidSelectUnit()
    {
        GameObject target = CameraManager.instance.check_TouchUnit();
        if(target != null)
        {
            touchSelUnit = UnitManager.instance.getHero(target);
            if (touchSelUnit != null)
            {
                // Exits before the shadow and UI refresh below.
                if (touchSelUnit.get_RaidAIType() != RaidAIType.My)
                    return;
                touchSelHero = touchSelUnit;
            }
            else
            {
                TouchReleaseSelectUnit(target);
            }

            
        }
        else
        {
            TouchReleaseSelectUnit(target);
        }
        

        EffectManager.instance.make_SelectShadow(touchSelHero);

        UIManager.instance.m_pGameUI.selectUnit(touchSelHero);
    }

    /// <summary>
    /// Stage and user battle touch-down. Touching a hero toggles the selection, and touching
    /// anything else issues a command through TouchReleaseSelectUnit. The shadow and selection UI
    /// are refreshed in every case.
    /// </summary>
    public void TouchDownSelectUnit()
    {
        GameObject target = CameraManager.instance.check_TouchUnit();
        if (target != null)
        {
            touchSelUnit = UnitManager.instance.getHero(target);
            if (touchSelUnit != null)
            {
                // Touching the selected hero again deselects it.
                if (touchSelUnit == touchSelHero)
                {
                    touchSelHero = null;
                }
                else
                {
                    touchSelHero = touchSelUnit;
                }
            }
            else
            {
                TouchReleaseSelectUnit(target);
            }

        }
        else
        {
            TouchReleaseSelectUnit(target);
        }

        EffectManager.instance.make_SelectShadow(touchSelHero);

        UIManager.instance.m_pGameUI.selectUnit(touchSelHero);
        
    }

    /// <summary>
    /// Turns a touch into commands. With a hero selected, a touched living monster becomes its
    /// attack target, and a ground touch sends it there if it can move. With no hero selected,
    /// every living hero that can move attacks the touched monster. The selection effect appears
    /// only when at least one hero was given the order.
    /// </summary>
    void TouchReleaseSelectUnit(GameObject obj)
    {
        if (touchSelHero != null)
        {
            // A null object means the touch hit no unit, so it is read as a ground position.
            if (obj != null)
            {
                touchSelUnit = UnitManager.instance.getMonster(obj);
                if (touchSelUnit != null && touchSelUnit.check_UnitLive() == true)
                {
                    EffectManager.instance.make_MonsterSelectEffect(touchSelUnit);
                    touchSelHero.set_ControlAtk(touchSelUnit);
                }
            }
            else
            {
                Vector3 pos = CameraManager.instance.getTouchPos();
                // A touch position of Vector3.zero means no ground was hit, and no move is issued.
                if (pos != Vector3.zero)
                {
                    if (touchSelHero.check_UnitLive() == true && touchSelHero.check_AvaliableMove() == true)
                    {
                        touchSelHero.set_AIState(AIState.CONTROLPOS, pos);
                        touchSelUnit = null;

                        EffectManager.instance.make_MonsterSelectEffect(touchSelUnit);
                    }
                }
            }
        }
        else
        {
            if (obj != null)
            {
                touchSelUnit = UnitManager.instance.getMonster(obj);

                if (touchSelUnit != null)
                {
                    bool bResult = false;
                    // Every hero that qualifies is redirected, not only one.
                    foreach (ComponentController con in UnitManager.instance.heroUnitList)
                    {
                        if (con.check_UnitLive() == true 
                            && con.check_AvaliableMove() == true
                            && touchSelUnit.check_UnitLive() == true)
                        {
                            con.set_ControlAtk(touchSelUnit);
                            bResult = true;
                        }
                    }

                    if (bResult)
                    {
                        EffectManager.instance.make_MonsterSelectEffect(touchSelUnit);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records a unit ID in newUnitList, which Init_Battle clears.
    /// </summary>
    public void add_NewUnit(int unitID)
    {
        newUnitList.Add(unitID);
    }

    /// <summary>
    /// Data for the boss entrance. m_pauseState is the state to go back to, and the others describe
    /// the boss. make_Wave and startRaidBossEffect fill them.
    /// </summary>
    public BattleState m_pauseState;
    public int bossTableID;
    public Vector3 bossPos;
    public BossEffectType bossEffectType;
    public Vector3 bossStartSize;

    /// <summary>
    /// With heroes alive, it stops all units, switches the camera and time to boss mode and creates
    /// the BossEffect prefab; the state stays BossEffect until endBossEffect runs.
    /// </summary>
    public void startBossEffect()
    {
        if (UnitManager.instance.check_AllHeroDie() == false)
        {
            UnitManager.instance.stopAllUnit(true);
            CameraManager.instance.showBossSpwanEffect(true);
            TimeManager.instance.runBossEffect(true);

            UnityEngine.Object.Instantiate(Resources.Load("BossEffect"));
        }
        else
        {
            // With every hero dead, the entrance is skipped and the stored state returns without
            // entry actions.
            battleState = m_pauseState;
        }
    }

    /// <summary>
    /// Restores the stored state directly, so its entry actions do not run again, then resumes
    /// units, camera and time.
    /// </summary>
    public void endBossEffect()
    {
        battleState = m_pauseState;
        UnitManager.instance.stopAllUnit(false);
        CameraManager.instance.showBossSpwanEffect(false);
        TimeManager.instance.runBossEffect(false);
    }

   /// <summary>
   /// Counts one death and sends the new ratio to the progress bar: 3 deaths of 12 entries gives
   /// 0.25.
   /// </summary>
   public void set_DieMonster()
   {
        m_nDieMonsterNum++;
        if (m_nBeforDieMonsterNum != m_nDieMonsterNum)
        {
            UIManager.instance.m_pGameUI.updateProgressBar(m_nDieMonsterNum / m_nTotalMonsterNum);
        }
   }

    #region GameOut

    /// <summary>
    /// True while the game-out popup opened by pauseGamePop is on screen.
    /// </summary>
    bool m_bPauseState = false;

    /// <summary>
    /// Toggles the game-out popup. The first call shows it, with text 24 for user battles and 18
    /// otherwise, pauses the game and locks the camera. A second call, such as a back key press,
    /// closes the last popup and runs the No path.
    /// </summary>
    public void pauseGamePop()
    {
        if (m_bPauseState == false)
        {
            // Picks the user battle text when gameType is UserBattle.
            int textIndex = gameType == GameType.UserBattle ? 24 : 18;
            PopupData popupData = new PopupData(PopupType.Choise, null, TextData.PopUpText[textIndex], outPopupResult);
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, popupData);
            TimeManager.instance.set_TimeState(TimeState.GamePause);
            m_bPauseState = true;
            CameraManager.instance.setLock(true);
        }
        else
        {
            // Cleared here and again in outPopupResult, so the flag is false after either path.
            m_bPauseState = false;
            PopUpManager.instance.releaseLastPopUp();
            outPopupResult(PopResult.No, null);
            CameraManager.instance.setLock(false);
        }
    }

    /// <summary>
    /// Yes quits according to the main state. Raids release, go to the lobby and leave the socket
    /// room. User battles ask the server to end the match. Stage games end the story and go to the
    /// world map. Any other result resumes at the stored speed and unlocks the camera.
    /// </summary>
    void outPopupResult(PopResult popResult, object param)
    {
        m_bPauseState = false;
        if (popResult == PopResult.Yes)
        {
            // Raids leave at once and tell the room server.
            if (Main.instance.mainState == MainState.RaidBattle)
            {
                BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
                Main.instance.set_State(MainState.Menu);
                UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu);
                NetSockets.instance.SendRoomOut();

            }
            else if (Main.instance.mainState == MainState.UserBattle)
            {
                // The user battle ends only after the server answers, in ReceiveBattleEnd.
                NetManager.instance.SendBattleEnd(0, ReceiveBattleEnd);
            }
            else if (Main.instance.mainState == MainState.Game)
            {
                StoryManager.instance.Release();
                return_WorldMap();
            }
        }
        else
        {
            TimeManager.instance.set_TimeState(instance.gameTimeState);
            CameraManager.instance.setLock(false);
        }
    }

    /// <summary>
    /// A ResultCode of 0 chains a battle-enter request that BattleUiEnter handles; anything else
    /// shows notice text 30 and returns to the lobby when it is closed.
    /// </summary>
    void ReceiveBattleEnd(Dictionary<string, object> _data)
    {
        int resultCode = JsonDecode.toInt("ResultCode", _data);
        BattleReulstData result;
        if (resultCode == 0)
        {
            result = new BattleReulstData(_data);
            NetManager.instance.SendBattleEnter(BattleUiEnter);
        }
        else
        {
            PopupData data = new PopupData(PopupType.Notice, string.Empty, TextData.PopUpText[30], PopupResultLobby);
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, data);
        }
    }

    /// <summary>
    /// On success it releases the battle, switches to the menu, decodes the ranking list from the
    /// same response and opens the battle user list. On failure it shows a network alert with the
    /// request name and code.
    /// </summary>
    void BattleUiEnter(Dictionary<string, object> _dicData)
    {
        int resultCode = JsonDecode.toInt("ResultCode", _dicData);
        if (resultCode == 0)
        {
            BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);

            Main.instance.set_State(MainState.Menu);
            BattleManager.instance.SetRankUserListDecode(_dicData);

            UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Battle_UserList, SoundIndex.menu_button_1);
        }
        else
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.Enter, resultCode));
        }

    }

    /// <summary>
    /// Any result goes to the lobby after the battle is released.
    /// </summary>
    void PopupResultLobby(PopResult _result, object _param)
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);

        Main.instance.set_State(MainState.Menu);
        
        UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu);
    }

    /// <summary>
    /// Ends a running tutorial first, then releases the battle and hands the UI back to the menu.
    /// </summary>
    void return_WorldMap()
    {
        if (TutoManager.instance.TutoPlayCheck())
        {
            TutoManager.instance.TutoEnd();
        }
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);

        Main.instance.set_State(MainState.Menu);
        UIManager.instance.end_Battle();
    }
    #endregion GameOut

    //랭킹전 추가 소스
    private List<BattleMemberData> m_BattleRankUserList = new List<BattleMemberData>();
    /// <summary>
    /// The same members as the ranking list, keyed by UserID; rebuilt in the same pass.
    /// </summary>
    private Dictionary<long, BattleMemberData> m_BattleRankUserDic = new Dictionary<long, BattleMemberData>();
    public List<BattleMemberData> BattleRankUserList { get { return m_BattleRankUserList; } }
    /// <summary>
    /// Profile image URL per user ID. It is not cleared on a new decode, so entries for earlier
    /// users stay until the same ID writes over them.
    /// </summary>
    public Dictionary<long, string> BattleListUrl = new Dictionary<long, string>();
    private BattleMemberData m_MyMemberData;

    private string m_RkGr;
    public string RkGr { get { return m_RkGr; } }
    /// <summary>
    /// -1 until something outside sets the player's ranking.
    /// </summary>
    private int m_MyRanking = -1;
    public int MyRanking { get { return m_MyRanking; } set { m_MyRanking = value; } }
    private int m_WinPoint;
    public int WinPoint { get { return m_WinPoint; } }

    private int m_LosePoint;
    private int m_Victories;
    private bool m_RrtFlg;
    private bool m_WinFlg;

    /// <summary>
    /// Local time at which the ranking season ends, computed from the server's remaining seconds.
    /// </summary>
    private DateTime m_BattleSsnTime = DateTime.Now;
    public Dictionary<long, BattleMemberData> BattleRankUserDic { get { return m_BattleRankUserDic; } }
    public int Victories { get { return m_Victories; }set { m_Victories = value; } }
    public bool RrtFlg { get { return m_RrtFlg; } set { m_RrtFlg = value; } }
    public bool WinFlg { get { return m_WinFlg; } set { m_WinFlg = value; } }
    public BattleMemberData MyMemberData { get { return m_MyMemberData; } }
    public DateTime BattleSsnTime { get { return m_BattleSsnTime; } }

    /// <summary>
    /// Rebuilds the ranking state from the server response: win streak, retry and win flags (1
    /// means true), the mission check on the streak, season end time, rank group, and the member
    /// list with its lookup and image URLs. m_MyMemberData changes only when the player's ID is in
    /// the list.
    /// </summary>
    public void SetRankUserListDecode(Dictionary<string, object> _data)
    {
        m_BattleRankUserList.Clear();
        m_BattleRankUserDic.Clear();
        JsonDecode.Decode(ref m_Victories, "ScvWin", _data);
        // Both flags are true only for the value 1; any other value is false.
        m_RrtFlg = JsonDecode.toInt("RrtFlg", _data) == 1;
        m_WinFlg = JsonDecode.toInt("WinFlg", _data) == 1;
		MissionManager.instance.MissionCntCheck(MissionType.RankContinueWin, m_Victories);
        Dictionary<string, object> RankSsnList = (Dictionary<string, object>)_data["RkSsn"];
        // The end is counted from the current local time: FinSec 3600 means one hour from now.
        m_BattleSsnTime = DateTime.Now.AddSeconds(JsonDecode.toDouble("FinSec", RankSsnList));
        m_RkGr = JsonDecode.toString("RkGr", _data);
        List<object> userData = (List<object>)((Dictionary<string, object>)_data["UserInfo"])["Data"];

        for (int i = 0; i < userData.Count; ++i)
        {
            BattleMemberData pUser = new BattleMemberData(userData[i]);
            m_BattleRankUserList.Add(pUser);
            m_BattleRankUserDic[pUser.UserID] = pUser;

            // If the player is missing from the list, the member data from an earlier decode is
            // kept.
            if (m_BattleRankUserList[i].UserID == UserMain.instance.UserID)
            {
                m_MyMemberData = m_BattleRankUserList[i];
            }
            if (m_BattleRankUserList[i].UserURL.Contains("http://") == true)
            {
                BattleListUrl[m_BattleRankUserList[i].UserID] = m_BattleRankUserList[i].UserURL;
            }
            else
            {
                BattleListUrl[m_BattleRankUserList[i].UserID] = AES256Cipher.AES_decrypt(m_BattleRankUserList[i].UserURL);
            }
        }
    }

    /// <summary>
    /// Hands the enemy's data to the enemy record used by set_RoundStart and the user battle UI.
    /// </summary>
    public void SetenumyUserDataSetting(Dictionary<string, object> _data)
    {
        m_EnemyUserData.SetEnemyDataDecode(_data);
    }

    /// <summary>
    /// Win and lose points are updated only when their keys are present, otherwise the earlier
    /// values stay. ActPw is always read and sent to UserMain.
    /// </summary>
    public void SetGetPoint(Dictionary<string, object> _data)
    {
         Dictionary<string, object> _userinfo = (Dictionary<string, object>)_data["UserInfo"];
        // The key check keeps earlier values when a response omits them.
        if (_userinfo.ContainsKey("WinAdRn"))
        {
            JsonDecode.Decode(ref m_WinPoint, "WinAdRn", _userinfo);
        }
        if (_userinfo.ContainsKey("LoseRn"))
        {
            JsonDecode.Decode(ref m_LosePoint, "LoseRn", _userinfo);
        }
        // Unlike the points above, this key is read without a presence check.
        int actpw = JsonDecode.toInt("ActPw", _userinfo);
        UserMain.instance.updateSeverPoint(MoneyType.ActPw, actpw);

    }


    public List<BattleGameLogList> BattleGameLogList => m_BattleGameLogList;

    private List<BattleGameLogList> m_BattleGameLogList = new List<BattleGameLogList>();

    /// <summary>
    /// Replaces the battle log list with the entries under RkHis.Data.
    /// </summary>
    public void SetBattleGameLogList(Dictionary<string, object> _data)
    {
        m_BattleGameLogList.Clear();
        List<object> GameLoginList = (List<object>)((Dictionary<string, object>)_data["RkHis"])["Data"];
        for (int i = 0; i < GameLoginList.Count; i++)
        {
            m_BattleGameLogList.Add(new BattleGameLogList(GameLoginList[i]));
        }
    }
    private List<BattleRankRecodeData> m_myRankRecodeListData = new List<BattleRankRecodeData>();
    public List<BattleRankRecodeData> myRankRecodeListData => m_myRankRecodeListData;

    /// <summary>
    /// Replaces the rank record list with the entries under UserRkLst.Data.
    /// </summary>
    public void SetRankRecodeData(Dictionary<string, object> _data)
    {
        m_myRankRecodeListData.Clear();
        List<object> rankrecodeList = (List<object>)((Dictionary<string, object>)_data["UserRkLst"])["Data"];
        for(int i = 0; i < rankrecodeList.Count; ++i)
        {
            m_myRankRecodeListData.Add(new BattleRankRecodeData(rankrecodeList[i]));
        }
    }

    /// <summary>
    /// A win sets WinFlg and clears RrtFlg; a loss does the reverse and sets the streak to 0.
    /// </summary>
    public void SetWinFlg(bool _flag)
    {
        RrtFlg = !_flag;
        WinFlg = _flag;
        if (_flag == false)
        {
            Victories = 0;
        }
     }

    #region Raid

    /// <summary>
    /// Number of times the raid end skill has fired; each one pushes the next threshold out by 30
    /// s.
    /// </summary>
    private int m_nRaidEndSkillCnt;

    /// <summary>
    /// Seconds since the raid started, advanced in check_RaidTime.
    /// </summary>
    private float m_fRaidRunTime;
    private int m_nBossSkillIndex = 0;

    /// <summary>
    /// Five boss skill slots. reset_RaidData zeroes the counts but not the skill indexes.
    /// </summary>
    private int[] m_nBossSkillIdxArr = new int[5];
    private int[] m_nBossSkillCntArr = new int[5];

    /// <summary>
    /// Stored and read through raidTargetIndex only.
    /// </summary>
    private int m_nRaidTargetIndex;

    /// <summary>
    /// Set by init_RaidBattle and cleared by releaseBattle; getProtectedObj returns null while it
    /// is true.
    /// </summary>
    bool m_bRaidBattle;
    bool m_bRoomMaster;
    int m_nMyDamage;
    float m_fMadgeTime;

    UnitData m_RaidBossData;
    RaidUserData[] m_RaidUserData;

    public float raidRunTime { get{ return m_fRaidRunTime; } set { m_fRaidRunTime = value; } }
    public int raidEndSkillCnt { get { return m_nRaidEndSkillCnt; } set { m_nRaidEndSkillCnt = value; } }
    public int bossSkillIndex
    {
        get { return m_nBossSkillIndex; }
        set { m_nBossSkillIndex = value; }
    }
    public float madgeTime
    {
        get { return m_fMadgeTime; }
        set { m_fMadgeTime = value; }
    }

    public int[] bossSkillIdxArr
    {
        get { return m_nBossSkillIdxArr; }
        set { m_nBossSkillIdxArr = value; }
    }

    public int[] bossSkillCntArr
    {
        get { return m_nBossSkillCntArr; }
        set { m_nBossSkillCntArr = value; }
    }
    public int raidTargetIndex
    {
        get { return m_nRaidTargetIndex; }
        set { m_nRaidTargetIndex = value; }
    }

    public bool bRaidBattle
    {
        get { return m_bRaidBattle; }
    }
    public bool bRoomMaster
    {
        get { return m_bRoomMaster; }
        set { m_bRoomMaster = value; }
    }
    public int myDamage
    {
        get { return m_nMyDamage; }
        set { m_nMyDamage = value; }
    }
    public UnitData raidBossData
    {
        get { return m_RaidBossData; }
        set { m_RaidBossData = value; }
    }
    public RaidUserData[] raidUserData
    {
        get { return m_RaidUserData; }
        set { m_RaidUserData = value; }
    }

    /// <summary>
    /// Stores the raid players' units; set_RaidBattleUnitAssetID and set_RaidStart read them.
    /// </summary>
    public void set_RaidUnit(RaidUserData[] userArr)
    {
        raidUserData = userArr;
    }

    /// <summary>
    /// Zeroes the per-raid counters and timers at the start of init_RaidBattle.
    /// </summary>
    void reset_RaidData()
    {
        for (int i = 0; i < bossSkillCntArr.Length; ++i)
        {
            bossSkillCntArr[i] = 0;
        }

        myDamage = 0;
        madgeTime = 0f;
        raidRunTime = 0;
        raidEndSkillCnt = 0;
    }

    /// <summary>
    /// Removes every monster's skill areas, then chooses the end state from RaidManager's result. A
    /// result of None is logged and the state stays as it is.
    /// </summary>
    public void set_RaidBattleEnd()
    {
        foreach(ComponentController pUnit in UnitManager.instance.monUnitList)
        {
            pUnit.remove_AllSkillArea();
        }


        if (RaidManager.instance.result == RaidResult.WIN)
        {
            BattleManager.instance.set_BattleState(BattleState.RaidBattleWin);
        }
        else if (RaidManager.instance.result == RaidResult.LOSE)
        {
            BattleManager.instance.set_BattleState(BattleState.RaidBattleLose);
        }
        else
            Debug.LogError("set_RaidBattleEnd result is None");

        
    }

    /// <summary>
    /// Resets raid data, forces normal speed and manual play, switches to the raid UI, clears units
    /// and touch selection, shows the boss info and enters RaidStart. raidBossData must have been
    /// built during loading by set_RaidBattleUnitAssetID.
    /// </summary>
    public void init_RaidBattle()
    {
        reset_RaidData();
        BattleManager.instance.gameTimeState = TimeState.Normal;
        BattleManager.instance.bAuto = false;

        Main.instance.set_BattleLight();

        m_bRaidBattle = true;
        bUnitControl = true;


        UIManager.instance.newUIMenu(UI_Type.GameUI, UI_InfoType.RaidBattleUI);

        set_EffectState(BattleManager.EffectState.Init);
        set_BattleResult(BattleResult.None);

        UnitManager.instance.init_UnitManager();

        touchSelUnit = null;
        touchSelHero = null;

        CameraManager.instance.initBattle();

        // Needs the boss data created during loading.
        UIManager.instance.m_pGameUI.set_RaidBossInfo(BattleManager.instance.raidBossData.tableID, BattleManager.instance.raidBossData.unitName, BattleManager.instance.raidBossData.maxHp);

        set_BattleState(BattleState.RaidStart);
    }

    /// <summary>
    /// Waits while any monster is still in its DIE animation, then shows the result. An empty
    /// monster list is logged and the result is shown anyway. set_RaidResultUI moves to
    /// RaidBattleResult, which the dispatcher does not handle, so this runs only until that point.
    /// </summary>
    void update_RaidBattleWin()
    {
        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_Monster();

        if (UnitManager.instance.monUnitList.Count > 0)
        {
            bool aniEndCheck = true;
            foreach (ComponentController pCon in UnitManager.instance.monUnitList)
            {
                // One dying unit is enough to wait another frame.
                if (pCon.get_AniState() == AniState.DIE)
                    aniEndCheck = false;
            }
            if (aniEndCheck == false)
                return;
            else
            {
                set_RaidResultUI();
            }
        }
        else
        {
            Debug.LogError("UnitManager.instance.monUnitList.Count <= 0: " + UnitManager.instance.monUnitList.Count);
            set_RaidResultUI();
        }
    }

    /// <summary>
    /// Same as the win case, but it waits on the heroes' death animations.
    /// </summary>
    void update_RaidBattleLose()
    {
        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_Monster();

        if (UnitManager.instance.heroUnitList.Count > 0)
        {
            bool aniEndCheck = true;
            foreach (ComponentController pCon in UnitManager.instance.heroUnitList)
            {
                if (pCon.get_AniState() == AniState.DIE)
                    aniEndCheck = false;
            }
            if (aniEndCheck == false)
                return;
            else
            {
                set_RaidResultUI();
            }
        }
        else
        {
            Debug.LogError("UnitManager.instance.heroUnitList.Count <= 0: " +UnitManager.instance.heroUnitList.Count);
            set_RaidResultUI();
        }
    }
    
    /// <summary>
    /// Resets speed and opens the clear or lose result for the current state. Any other state is
    /// logged and goes straight to the final raid result. The state then becomes RaidBattleResult,
    /// which has no per-frame work.
    /// </summary>
    void set_RaidResultUI()
    {
        TimeManager.instance.set_TimeState(TimeState.Normal);

        if (battleState == BattleState.RaidBattleWin)
        {
            UIManager.instance.addUIMenu(UI_InfoType.Raid_ResultClear, SoundIndex.menu_button_1);
        }
        else if (battleState == BattleState.RaidBattleLose)
        {
            UIManager.instance.addUIMenu(UI_InfoType.Raid_ResultLose, SoundIndex.menu_button_1);
        }
        else
        {
            Debug.LogError("Unkonwn battleState :" + battleState);
            set_RaidResult();
        }

        // Ends the per-frame result polling.
        BattleManager.instance.set_BattleState(BattleState.RaidBattleResult);
    }

    /// <summary>
    /// Closes the current UI and opens the final raid result screen.
    /// </summary>
    public void set_RaidResult()
    {
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.addUIMenu(UI_InfoType.RaidResultUI, SoundIndex.menu_button_1);
    }

    /// <summary>
    /// Living heroes celebrate and living monsters are killed, the boss bar drops to 0, and time
    /// switches to RaidEnd.
    /// </summary>
    void set_RaidBattleWin()
    {
        foreach(ComponentController con in UnitManager.instance.heroUnitList)
        {
            if(con.check_UnitLive())
            {
                con.set_AIState(AIState.WIN);
            }
        }

        foreach (ComponentController con in UnitManager.instance.monUnitList)
        {
            if (con.check_UnitLive())
            {
                con.set_AIState(AIState.DIE);
                con.set_UnitDie();
            }
        }

        UIManager.instance.m_pGameUI.update_BossHp(0);

        // Only the win path changes the time state here.
        TimeManager.instance.set_TimeState(TimeState.RaidEnd);

    }

    /// <summary>
    /// The reverse of a win: living heroes die and living monsters celebrate; the time state is
    /// left unchanged.
    /// </summary>
    void set_RaidBattleLose()
    {
        foreach (ComponentController con in UnitManager.instance.heroUnitList)
        {
            if (con.check_UnitLive())
            {
                con.set_AIState(AIState.DIE);
                con.set_UnitDie();
            }
        }

        foreach (ComponentController con in UnitManager.instance.monUnitList)
        {
            if (con.check_UnitLive())
            {
                con.set_AIState(AIState.WIN);
            }
        }
    }
    /// <summary>
    /// Raid version of the boss entrance: the boss starts at nine times unit scale, and the current
    /// state is stored so that endBossEffect returns to it.
    /// </summary>
    public void startRaidBossEffect(int tableID, Vector3 pos, BossEffectType _type)
    {
        bossTableID = tableID;
        bossStartSize = UnityEngine.Vector3.one * 9.0f;
        bossPos = pos;
        // Called right after the state becomes RaidBattle, so the fight resumes in RaidBattle when
        // the effect ends.
        m_pauseState = battleState;
        bossEffectType = _type;
        set_BattleState(BattleState.BossEffect);
    }

    /// <summary>
    /// Counts valid raid players (unit table ID above 0) so the positions spread correctly, spawns
    /// each player's unit under its slot index, and puts the boss at the map center. It then idles
    /// the heroes with the heal effect, tells the room server loading has finished and preselects
    /// the player's own hero.
    /// </summary>
    void set_RaidStart()
    {
        set_BattleResult(BattleResult.None);

        int postionCount = 0;

        int userCount = 0;
        // Same test as the spawn loop, so the count matches the number of units spawned.
        for (int i = 0; i < raidUserData.Length; ++i)
        {
            if (raidUserData[i] != null && raidUserData[i].unit != null && raidUserData[i].unit.tableID > 0)
            {
                ++userCount;
            }
        }

        for (int i = 0; i < raidUserData.Length; ++i)
        {
            if (raidUserData[i] != null && raidUserData[i].unit != null && raidUserData[i].unit.tableID > 0)
            {
                // The slot index i is kept, even when earlier slots are empty, so get_RaidHero can
                // find a unit by its player index.
                UnitManager.instance.make_RaidUnit(i,
                    raidUserData[i].unit, CastleManager.instance.getHeroStartPos(postionCount++, userCount));
            }
        }
        UnitManager.instance.make_RaidBossUnit(
            raidBossData,
            CastleManager.instance.centerPos);

        UIManager.instance.m_pGameUI.initBottomUI();
        set_RoundStartUnitList(UnitManager.instance.heroUnitList);

        // Sent after every unit exists.
        NetSockets.instance.SendMessage(NETKIND.RAID_LOADEND);
        // The player's own hero starts selected, passed through the release handler with its own
        // object.
        touchSelHero = UnitManager.instance.get_RaidHero(RaidManager.instance.MyUnitIndex);
        if (touchSelHero != null)
        {
            TouchReleaseSelectUnit(touchSelHero.get_Obj());
        }        
        EffectManager.instance.make_SelectShadow(touchSelHero);
        UIManager.instance.m_pGameUI.selectUnit(touchSelHero);
    }

    /// <summary>
    /// Once loading unlocks, it enters RaidBattle and starts the scaling boss entrance from the
    /// first monster's table ID and position. With no monster it only logs, and the fight starts
    /// without the entrance.
    /// </summary>
    void update_RaidStart()
    {
        
        if (UIManager.instance.loadingLock == false)
        {
            set_BattleState(BattleState.RaidBattle);

            if (UnitManager.instance.monUnitList.Count > 0)
            {
                int tableID = UnitManager.instance.monUnitList[0].get_UnitTable().tableID;

                Vector3 pos = UnitManager.instance.monUnitList[0].get_Pos();
                // Runs after the state change, so the entrance returns to RaidBattle.
                startRaidBossEffect(tableID, pos, BossEffectType.Scale);
            }
            else
                Debug.LogError("None Raid Monster");
        }
    }

    /// <summary>
    /// Runs init_RaidBattle on the first polling frame; that call changes the state, so it runs
    /// once.
    /// </summary>
    void update_InitRaidBattle()
    {
        init_RaidBattle();
    }

    /// <summary>
    /// Moves to InitRaidBattle once the queued raid pools are loaded.
    /// </summary>
    void update_LoadRaidBattleUnit()
    {
        if (UnitPoolManager.instance.loadComplete)
        {
            set_BattleState(BattleState.InitRaidBattle);
        }
    }

    /// <summary>
    /// Pools every valid raid player's unit and the boss, then starts the load. The boss data is
    /// built here from RaidManager's table ID, the level of the first wave entry and the server's
    /// maximum HP, so StageManager's wave list must not be empty.
    /// </summary>
    void set_RaidBattleUnitAssetID()
    {
        UnitPoolManager.instance.init_UnitAsset();

        for (int i = 0; i < raidUserData.Length; ++i)
        {
            if (raidUserData[i] != null && raidUserData[i].unit != null && raidUserData[i].unit.tableID != 0)
            {
                UnitPoolManager.instance.makePool(raidUserData[i].unit.tableID);
            }
        }

        // The boss level comes from the stage's first wave entry.
        m_RaidBossData = new UnitData(0, RaidManager.instance.BossTableID, StageManager.instance.get_WaveList()[0].level, 1);
        m_RaidBossData.reset_BossData(RaidManager.instance.BossMaxHp);
        UnitPoolManager.instance.makePool(raidBossData.tableID);

        UnitPoolManager.instance.loadUnitAsset();
    }

    /// <summary>
    /// One raid frame: the end-skill timer, both sides' updates, and then re-targeting. Raid ends
    /// come from outside through set_RaidBattleEnd.
    /// </summary>
    void update_RaidBattle()
    {
        check_RaidTime();
        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_MonsterUserBattle();
        UnitManager.instance.reset_AITargetMonster();
    }

    /// <summary>
    /// Adds the frame time and fires the end skill each time a threshold is passed.
    /// </summary>
    void check_RaidTime()
    {
        raidRunTime += Time.deltaTime;
        // Thresholds grow with each firing: 90 s, then 120 s, then 150 s. raidRunTime is not
        // reset, so each threshold fires once.
        if(raidRunTime >= 90f + raidEndSkillCnt * 30f)
        {
            make_RaidEndSkill();
        }
    }
    /// <summary>
    /// Casts the fixed end skill at the map center and counts it, which moves the next threshold 30
    /// s further.
    /// </summary>
    void make_RaidEndSkill()
    {
        UnitSkillCmdData pData = new UnitSkillCmdData(m_nRaidEndSkill, 1, false);
        
        pData.m_pos = CastleManager.instance.centerPos;
        SkillManager.instance.runUnitSkill(pData);
        ++raidEndSkillCnt;
        
    }

    #endregion Raid

    /// <summary>
    /// Returns null in user and raid battles; in a stage, start_Battle must have created the
    /// object.
    /// </summary>
    public GameObject getProtectedObj()
    {
        if (bUserBattle == true) return null;
        if (bRaidBattle == true) return null;

        return m_pProtectedObj.gameObject;
    }

    /// <summary>
    /// Only non-hero skill events with positive damage hurt the castle.
    /// </summary>
    public void protectedSkillEventDel(bool bHeroSkill, UnitSkillCmdData cmd)
    {
        if (bHeroSkill == false)
        {
            if(cmd.damage > 0)
                set_DamageCastle(cmd.damage);
        }
    }
}
