/*
 * Drives the battle HUD. It registers itself with UIManager in Awake and wires its buttons in
 * Start. BringIn refreshes the auto, speed, friend and set-buff displays each time the screen is
 * shown. initBotUI builds the row of up to five unit slots, and the per-unit methods act on the
 * UnitSkillListItem entries it stores in listItems, finding a slot by comparing its pHero with the
 * given controller. Update animates the castle HP bars and shows or hides the combo-skill button
 * from the state of those slots, and backPopUp releases the slots, the friend icon image and the
 * double-speed setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameUI : UIBase
{
    public tk2dSprite goldIcon;
    public tk2dSprite boxIcon;
    public TextMesh	currentHp;

    public FaceIconUI faceIconUI;
    public tk2dTextMesh goldText;
    public tk2dTextMesh boxText;

    public tk2dUIProgressBar castleHpBar;
    public tk2dUIProgressBar castleHpBarPre;
    public tk2dTextMesh friendTimeText;
    public tk2dSpriteFromTexture friendUnitIcon;
    public tk2dUIProgressBar friendUnitTimeGauge;
    public TextMesh friendNotText;
    /// <summary>
    /// Last castle HP written to the bars; because it starts at zero, the first battle frame with
    /// nonzero HP triggers a refresh.
    /// </summary>
    private int m_nTmpCastleHp;
    /// <summary>
    /// Approximate time in seconds the trailing castleHpBarPre takes to catch up with castleHpBar.
    /// </summary>
    private float m_fSmoothTime = 0.7f;		
	/// <summary>
	/// Velocity carried between SmoothDamp calls; it must persist across frames for the easing to
	/// stay continuous.
	/// </summary>
	private float m_fGaugeVelocity;

    /// <summary>
    /// Filled only by initBotUI, with one entry per hero slot; empty and locked placeholder slots
    /// are not added.
    /// </summary>
    private List<UnitSkillListItem> m_listItems = new List<UnitSkillListItem>();
    public List<UnitSkillListItem> listItems { get { return m_listItems; } }

    public tk2dUIItem mainUnitSkillButton;
    public tk2dUIItem autoButton;
    public tk2dUIItem friendButton;
    public tk2dUIItem backButton;

    public GameObject listItemBackObj;
    public Transform[] listItemParents; 

    public tk2dUIItem gameSpeedButton;
    public tk2dUIItem comboSkillBtnSp;
    public tk2dSprite autoBtnSp;
    public tk2dSprite speedBtnSp;

    public tk2dSprite unitSetBuffIcon;
    public tk2dTextMesh unitSetBuffText;

    /// <summary>
    /// Scratch sprite name shared by set_AutoBtn and set_SpeedBtn, each of which reassigns it
    /// before use.
    /// </summary>
    string spName;
    /// <summary>
    /// True while the combo-skill button is shown, so set_ComboSkillBtn acts only when the wanted
    /// state differs from the shown one.
    /// </summary>
    bool bMakeComboSkillBtn;
    GameObject comboSkillEffectObj;

    public MonsterKillProgressBar ProgressBar;

    void Awake()
    {
        // Runs in Awake so the game UI holds this reference before any Start or BringIn uses it.
        UIManager.instance.m_pGameUI.setInGameUI = this;
    }

    void Start()
    {
        bUseMainUnitSkill = false;
        mainUnitSkillButton.OnClick += MainUnitSkillBtnUI;
        autoButton.OnClick += AutoButtonUI;
        friendButton.OnClick += FriendButtonUI;
        gameSpeedButton.OnClick += speedButtonUI;
        comboSkillBtnSp.OnClick += comboSkillUI;
        backButton.OnClick += backUI;

        // Registers the main skill button with the tutorial system under key 25.
        TutoManager.instance.AddTutoBtn(25, mainUnitSkillButton.gameObject);

        friendNotText.text = TextData.GlovalText[61];
    }

    public override void BringIn()
    {
        base.BringIn();
        if (TextData.debug)
            Debug.Log("InGameUI BringIn");
        set_AutoBtn();
        set_SpeedBtn();
        set_FriendBtn();
        UIManager.instance.SetTopUserKind(TopUIType.UserBattleChatting);

        // Locale code 0 takes the set buff from the user's setUnitBuffIndex, while other locales
        // take it from the party chosen for this battle. Either way the icon is hidden when no
        // table is found, and the sprite name is built from the buff type, so a type whose int
        // value is 3 shows Buff_3.
        if (GameData.LocaleCode == 0)
        {
            UnitSetTable setTable = TableDataManager.instance.getUnitSetTable(UserMain.instance.setUnitBuffIndex);
            unitSetBuffIcon.gameObject.SetActive(setTable != null);
            if (setTable != null)
            {
                unitSetBuffIcon.SetSprite("Buff_" + (int)setTable.buffType);
                unitSetBuffText.text = string.Format(TextData.GlovalText[9], setTable.buffValue);
            }
        }
        else
        {
            UnitSetTable setTable = UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].getUnitSetTable;
            unitSetBuffIcon.gameObject.SetActive(setTable != null);
            if (setTable != null)
            {
                unitSetBuffIcon.SetSprite("Buff_" + (int)setTable.buffType);
                unitSetBuffText.text = string.Format(TextData.GlovalText[9], setTable.buffValue);
            }
        }

    }

    void Update()
    {
        // Pressing F9 lowers castle HP by one through CastleManager.
        if (Input.GetKeyDown(KeyCode.F9))
            CastleManager.instance.set_DamageCastle(CastleManager.instance.castleHp - 1);

        // While bUseMainUnitSkill is false, the main skill button shakes once and is re-armed
        // after 5 seconds of accumulated frame time. This runs before the battle-state check, so
        // it also happens during the ready phase.
        if(!bUseMainUnitSkill)
        {
            if(!bShake)
            {
                ShakeRotation.Do(mainUnitSkillButton.gameObject, new Vector3(0, 0, 7), 10);
                bShake = true;
            }

            runTime += Time.deltaTime;
            if(runTime >= 5.0f)
            {
                bShake = false;
                runTime = 0.0f;
            }
        }

        // Everything below is skipped until the battle has moved past BattleState.Ready.
        if (BattleManager.instance.battleState <= BattleState.Ready)
            return;



        // The front bar and HP text are touched only when HP changes. Example: HP falling from 100
        // to 80 of 100 sets castleHpBar to 0.8 at once, while castleHpBarPre eases from 1.0 down
        // to 0.8 over about m_fSmoothTime seconds, leaving a visible trail of the lost HP.
        if (m_nTmpCastleHp != CastleManager.instance.castleHp)
        {
            m_nTmpCastleHp = CastleManager.instance.castleHp;
            castleHpBar.Value = (float)m_nTmpCastleHp / (float)CastleManager.instance.maxCastleHp;
            if(currentHp != null)
                currentHp.text = m_nTmpCastleHp.ToString();
        }
        castleHpBarPre.Value =  Mathf.SmoothDamp(castleHpBarPre.Value,castleHpBar.Value, ref m_fGaugeVelocity, m_fSmoothTime);

        // Evaluated every frame, but the button changes only when the result differs from its
        // shown state.
        set_ComboSkillBtn(check_AllUnitCoolTime());
    }

    /// <summary>
    /// Returns true only when there are at least five slots, the first slot's hero can use its
    /// skill, and every other slot's hero is alive with no skill cooldown left. Any failing slot
    /// ends the check early with false.
    /// </summary>
    bool check_AllUnitCoolTime()
    {
        if (listItems.Count < 5)
            return false;
        if (!listItems[0].pHero.check_AvailableSkill())
            return false;
        for (int i = 1; i < listItems.Count; i++)
        {
            if (!listItems[i].pHero.check_UnitLive())
                return false;
            if (listItems[i].pHero.unitSkillCoolTime > 0.0f)
                return false;
        }
        return true;

    }

    void set_ComboSkillBtn(bool bAllUnitCoolTime)
    {
        if (bMakeComboSkillBtn && !bAllUnitCoolTime)
        {
            hide_ComboBtn();
        }
        else if (!bMakeComboSkillBtn && bAllUnitCoolTime)
        {
            make_ComboBtn();
        }
    }

    void make_ComboBtn()
    {
        bMakeComboSkillBtn = true;
        // The effect is skipped in the one-hand layout. Any previous effect object is destroyed
        // first so repeated shows do not stack copies, and the new one is centered on
        // listItemBackObj.
        if (!UserMain.instance.optionData.OneHandUI)
        {
            if(comboSkillEffectObj != null)
                Destroy(comboSkillEffectObj);
            comboSkillEffectObj = EffectManager.instance.make_SpSkillEffect();
            comboSkillEffectObj.transform.parent = listItemBackObj.transform;
            comboSkillEffectObj.transform.localPosition = Vector3.zero;
        }

        comboSkillBtnSp.gameObject.SetActive(true);
        PunchScale.Do(comboSkillBtnSp.gameObject, new Vector3(1, 1, 1), 0.3f);
    }

    void hide_ComboBtn()
    {
        bMakeComboSkillBtn = false;
        comboSkillBtnSp.gameObject.SetActive(false);
    }

    void comboSkillUI()
    {
        if (!BattleManager.instance.isBattleState())
            return;
        // The leader's slot is picked by the battle party's LeaderIndex, and its hero runs its
        // skill with true passed in. Like the other button handlers, this does nothing outside the
        // battle state.
        listItems[UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].LeaderIndex].pHero.run_UnitSkill(true);
    }

    void backUI()
    {
        if (!BattleManager.instance.isBattleState())
            return;
        BattleManager.instance.pauseGamePop();
    }

    void speedButtonUI()
    {
        // Toggles between the state whose value is zero and TimeState.Double, applies it through
        // TimeManager, then refreshes the sprite to match.
        BattleManager.instance.gameTimeState = BattleManager.instance.gameTimeState == 0 ? TimeState.Double : TimeState.Normal;
        TimeManager.instance.set_TimeState(BattleManager.instance.gameTimeState);
        set_SpeedBtn();
    }

    void AutoButtonUI()
    {
        // In locale 0 the toggle is refused while a tutorial is playing on stage 65. In other
        // locales it works only from player level 5, matching the lock sprite that set_AutoBtn
        // shows below that level.
        if(GameData.LocaleCode == 0)
        {
            if (TutoManager.instance.TutoPlayCheck())
            {
                switch (GameData.SelectStage)
                {
                    case 65:
                        return;
                }
            }
            BattleManager.instance.bAuto = !BattleManager.instance.bAuto;
            set_AutoBtn();
        }
        else
        {
            if (UserMain.instance.playerLv >= 5)
            {
                BattleManager.instance.bAuto = !BattleManager.instance.bAuto;
                set_AutoBtn();
            }
        }
    }

    void set_AutoBtn()
    {
        if(GameData.LocaleCode == 0)
        {
            spName = BattleManager.instance.bAuto ? autoOnSpName : autoOffSpName;
        }
        else
        {
            if (UserMain.instance.playerLv < 5)
            {
                spName = autoLockSpName;
                // Below level 5, the button's tween component, if present, is also disabled.
                var tmp = autoButton.gameObject.GetComponent<tk2dUITweenItem>();
                if (tmp != null)
                {
                    tmp.enabled = false;
                }

            }
            else
            {
                spName = BattleManager.instance.bAuto ? autoOnSpName : autoOffSpName;
            }
        }
        autoBtnSp.SetSprite(spName);
    }

    const string autoOnSpName = "Ingame_button_auto_on";
    const string autoOffSpName = "Ingame_button_auto_off";
    const string autoLockSpName = "Ingame_button_auto_lock";
    const string gameSpeedOnSpName = "Ingame_button_X2_on";
    const string gameSpeedOffSpName = "Ingame_button_X2_off";
    void set_SpeedBtn()
    {
        // Shows the off sprite when the time state is zero and the on sprite for any other value.
        spName = BattleManager.instance.gameTimeState == 0 ? gameSpeedOffSpName : gameSpeedOnSpName;

        speedBtnSp.SetSprite(spName);
    }

    void set_FriendBtn()
    {
        // The countdown text starts hidden, and the not-available text is shown only when there is
        // no friend unit.
        friendTimeText.gameObject.SetActive(false);
        friendNotText.gameObject.SetActive(GameData.friendUnitData == null);

        if (GameData.friendUnitData == null)
        {
            friendUnitTimeGauge.gameObject.SetActive(false);
            friendUnitIcon.gameObject.SetActive(false);
        }
        else
        {
            // With a friend unit, the gauge is reset to empty and the small card image is
            // requested; imgLoadComdel builds the icon once loading completes. imgName is kept so
            // backPopUp can release the image.
            friendUnitTimeGauge.Value = 0;
            imgName = TextData.SmallUnitCardPath(GameData.friendUnitData.tableID);       
            ImageManager.instance.loadImage(imgName, imgLoadComdel);
        }
    }

    string imgName;
    void imgLoadComdel(string name)
    {
        // Builds the friend icon from the loaded texture, anchored at its center and sized for the
        // tk2d camera.
        friendUnitIcon.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter, transform);
    }

    public override void backPopUp()
    {
        base.backPopUp();

        // Releases every slot and the friend image and restores normal time, so double speed does
        // not carry over after this UI closes.
        for (int i = 0; i < listItems.Count; i++)
        {
            listItems[i].Release();
        }
        ImageManager.instance.releaseImage(imgName);
        friendUnitIcon.Clear();
        TimeManager.instance.set_TimeState(TimeState.Normal);

    }

    void FriendButtonUI()
    {
        if (!BattleManager.instance.isBattleState())
            return;
        BattleManager.instance.make_Friend();
    }

    private bool bUseMainUnitSkill;
    bool bShake;
    float runTime;
    void MainUnitSkillBtnUI()
    {
        if (!BattleManager.instance.isBattleState())
            return;
        // Hands control to the main character skill state and hides the button so it cannot be
        // pressed again.
        BattleManager.instance.set_BattleState(BattleState.RunMainCharSkill);
        set_ActiveMainUnitSkillBtn(false);
    }

    public void set_ActiveMainUnitSkillBtn(bool bActive)
    {
        // The flag flips on every call, whatever bActive is; Update reads it to decide whether the
        // button shakes.
        bUseMainUnitSkill = !bUseMainUnitSkill;
        mainUnitSkillButton.enabled = bActive;
        mainUnitSkillButton.gameObject.SetActive(bActive);
    }

    /// <summary>
    /// 플레이어 파티 유닛 표시
    /// </summary>
    public void initBotUI()
    {
        // Returns when slots already exist, so repeated calls do not duplicate them.
        if (listItems.Count > 0)
            return;

        int i = 0;
        UnitController tmpUnit = null;
        GameObject tmpObj = null ;

        // A slot object is made for each non-null hero at the same index it has in heroUnitList; a
        // null hero leaves its index without an object.
        for (i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            tmpUnit = UnitManager.instance.heroUnitList[i];
            if (tmpUnit != null)
            {
                if(UserMain.instance.optionData.OneHandUI)
                {
                    tmpObj = makeListItem(i, "K_UI/ListItem/InGameOneHandUnitIconObj");
                }
                else
                {
                    tmpObj = makeListItem(i, "K_UI/ListItem/InGameUnitIconObj");
                }
                UnitSkillListItem list = tmpObj.GetComponent<UnitSkillListItem>();
                list.set_UnitSkill(tmpUnit, i);
                listItems.Add(list);

                // Heroes without a positive skill id keep their slot, but their skill button is
                // disabled.
                if (tmpUnit.get_UnitData(UnitDataType.SkillID) <= 0)
                {
                    list.SkillBtn.enabled = false;
                }
            }
            else
            {
                continue;
            }
        }

        // After the hero loop, i equals the hero count. Slots from there up to the party limit for
        // the player's level get empty placeholders, and the rest up to five get locked
        // placeholders.
        int partyIndex = DefineClass.getLvPartyIndex(UserMain.instance.playerLv);

        for (; i < DefineClass.MAX_PARTYUNITNUMByLv[partyIndex]; i++)
        {
            if (UserMain.instance.optionData.OneHandUI)
            {
                tmpObj = makeListItem(i, "K_UI/ListItem/EmptyOneHandUnitListItem");
            }
            else
            {
                tmpObj = makeListItem(i, "K_UI/ListItem/EmptyUnitListItem");
            }
            tmpObj.GetComponent<EmptyUnitListItem>().set_EmptyIndex(i);
        }

        for (; i < 5; i++)
        {
            if (UserMain.instance.optionData.OneHandUI)
            {
                tmpObj = makeListItem(i, "K_UI/ListItem/PartyLockOneHandListItem");
            }
            else
            {
                tmpObj = makeListItem(i, "K_UI/ListItem/PartyLockListItem");
            }
            // Locked slots pass i - 3, so slot 3 gets 0 and slot 4 gets 1.
            tmpObj.GetComponent<PartyLockListItem>().setLvSprite(i-3);
        }

        // Reads listItems[0], so at least one hero slot must exist by this point.
        TutoManager.instance.AddTutoBtn(9, this.listItems[0].SkillBtn.gameObject);

        if (currentHp != null && CastleManager.instance != null)
            currentHp.text = CastleManager.instance.castleHp.ToString();
    }

    GameObject makeListItem(int i, string listItemPath)
    {
        // Loads the prefab from Resources and parents it to the slot transform for index i, so
        // listItemParents needs an entry for every index up to 4. Scale and position are reset so
        // the item sits at the slot's origin at unit scale.
        GameObject tmpObj = GameObject.Instantiate(Resources.Load(listItemPath)) as GameObject;
        tmpObj.name += i;
        tmpObj.transform.parent = listItemParents[i];
        tmpObj.transform.localScale = Vector3.one;
        tmpObj.transform.localPosition = Vector3.zero;
        return tmpObj;
    }

    /// <summary>
    /// Builds the decimal string from the last digit forward, prepending a comma after every third
    /// digit while more digits remain. Example 1234: the digits 4, 3 and 2 give 234; the counter
    /// then reaches 3 with 1 left, giving ,234, and the final 1 gives 1,234. Zero returns
    /// TextData.ZeroText.
    /// </summary>
    public string convert_NumToString(int num)
    {
        string returnStr = null;
        int n3Count = 1;

        if (num == 0)
            return TextData.ZeroText;

        while (true)
        {
            int nGetNum = num / 10;
            int nRest = num % 10;
            returnStr = nRest + returnStr;

            if (nGetNum == 0)
                break;
            else
            {
                if (n3Count % 3 == 0)
                    returnStr = "," + returnStr;
                num = nGetNum;
                n3Count++;
            }
        }
        return returnStr;
    }

    public void set_GoldText(int gold)
    {
        goldText.text = convert_NumToString(gold);
        // Commit rebuilds the tk2d mesh with the new text.
        goldText.Commit();
    }

    public void set_BoxText(int box)
    {
        boxText.text = convert_NumToString(box);
        boxText.Commit();
    }

    public void set_IconAni(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Gold:
                // Scale is reset to one first so a punch started during an earlier one does not
                // compound. Unit and Enchant both animate the box icon, and other item types do
                // nothing.
                goldIcon.gameObject.transform.localScale = Vector3.one;
                PunchScale.Do(goldIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f);
                break;
            case ItemType.Unit:
            case ItemType.Enchant:
                boxIcon.gameObject.transform.localScale = Vector3.one;
                PunchScale.Do(boxIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f);
                break;
        }
    }

    public void set_FriendTimeText(int time)
    {
        friendTimeText.text = time.ToString();
    }

    public Vector3 get_IconPos(ItemType itemType)
    {
        if(itemType == ItemType.Gold)
        {
            return goldIcon.transform.position;
        }
        else if (itemType == ItemType.Unit || itemType == ItemType.Enchant)
        {
            return boxIcon.transform.position;
        }
        // Item types without an icon fall back to the world origin.
        return Vector3.zero;
    }

    public void selectUnit(ComponentController con)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            listItems[i].selectUnit(con);
        }
    }

    public void make_RevivalIcon(bool bMake)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            listItems[i].make_RevivalIcon(bMake);
        }
    }
    /// <summary>
    /// This and the following per-unit methods search listItems for the slot whose pHero is the
    /// same object as con and act only on the first match; when no slot matches, nothing happens.
    /// </summary>
    public void revival_Unit(ComponentController con)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].pHero == con)
            {
                listItems[i].set_Revival();
                break;
            }
        }
    }

    public void set_Die(bool bDie, ComponentController con)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].pHero == con)
            {
                listItems[i].set_Die(bDie);
                break;
            }
        }
    }
    public void use_UnitSkill(ComponentController con)
    {
        for(int i = 0; i < listItems.Count; i++)
        {
            if(listItems[i].pHero == con)
            {
                listItems[i].use_UnitSkill();
                break;
            }
        }
    }
    
    /// <summary>
    /// Applies the skill-used state to every slot, not only the leader's.
    /// </summary>
    public void use_unitLeaderComboSkill()
    {
        for(int i = 0;i<listItems.Count;i++)
        {
            listItems[i].use_UnitSkill();
        }
    }


    public void reset_UnitSkill(ComponentController con)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].pHero == con)
            {
                listItems[i].reset_UnitSkill();
                break;
            }
            
        }

    }

    public void set_Hp(int nNow, ComponentController con)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            if (listItems[i].pHero == con)
            {
                listItems[i].set_Hp(nNow);
                break;
            }
        }
    }

    public void set_MaxHp(int _maxHp, ComponentController con)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            // Null entries are skipped before the comparison.
            if(listItems[i] == null)
            {
                continue;
            }
            if (listItems[i].pHero == con)
            {
                listItems[i].set_MaxHp(_maxHp);
                break;
            }
        }
    }

    public void updateProgressBar(float value)
    {
        ProgressBar.updateUI(value); 
    }
}
