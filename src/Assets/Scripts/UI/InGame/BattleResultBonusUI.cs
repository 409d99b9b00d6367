/*
 * Runs the post-battle bonus card screen. Three cards fly in from the boss item positions and are
 * shuffled, then the player picks one, and buttons offer taking it, sending it to the dice screen,
 * or paying for one more draw. One UIState, plus a step counter uiAniState and a timer runTime,
 * drives everything: set_UIState resets both and sets which buttons show, and Update calls the
 * matching update_ method each frame, which moves to the next step after elapsed time or a
 * callback. Card clicks and item pickup return through SelectItemClickEventDel and
 * GetItemEventDel, and server replies arrive in ReciveOneMoreResult and reciveCompleteStgReward.
 * GameData carries the picked item and the dice outcome between this screen and the dice screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultBonusUI : UIBase {
    /// <summary>
    /// Screen phases. Update runs per-frame work only for the animated ones; Init, SelectCard and
    /// WaitChoice just wait for input or a callback.
    /// </summary>
    enum UIState {
        Init,
        MoveCard,
        MixCardAni,
        SelectCard,
        SelectCardAni,
        WaitChoice,
        GetItemAni,
        DestroyItemAni,
        GetItemInDice,
        GetItemComBtn,
    }
    /// <summary>
    /// Identifies the three buttons for set_BtnActive, which applies per-button layout rules before
    /// showing or hiding each one.
    /// </summary>
    enum BtnType {
        ComBtn,
        OneMore,
        DiceBtn,
    }

    /// <summary>
    /// Seconds since the current state or step began. Both add_AniState and set_UIState reset it to
    /// 0, so every threshold below is measured from the last step change.
    /// </summary>
    float runTime;
    /// <summary>
    /// Length of the fly-in from the boss items in update_MoveCard. Step 1 of that method waits
    /// exactly this long before sliding the background in.
    /// </summary>
    float moveCardTime = 1.0f;
    float defaultAniTime = 0.2f;

    /// <summary>
    /// The off-screen slide position (x = -640) and the resting position for the panel and
    /// background. Both slides and Dismiss move between these two.
    /// </summary>
    Vector3 startPos = new Vector3(-640, 0, -150);
    Vector3 endPos = new Vector3(0, 0, -150);


    UIState uiState;
    /// <summary>
    /// Sub-step inside the current UIState. Each update_ method branches on it and advances it with
    /// add_AniState.
    /// </summary>
    int uiAniState;

    /// <summary>
    /// Card slots used when all three cards remain. Each slot has a distinct z, so the cards sit at
    /// separate depths.
    /// </summary>
    Vector3 leftPos = new Vector3(-165, -150, -1);
    Vector3 centerPos = new Vector3(0, -150, -4);
    Vector3 rightPos = new Vector3(165, -150, -7);

    /// <summary>
    /// Card positions as laid out in the scene, captured on the first BringIn. update_MoveCard uses
    /// them as the landing spots of the fly-in.
    /// </summary>
    Vector3[] cardOriPos = new Vector3[3];

    public GameObject backObj;
    public GameObject  CardObj;

    public BattleBonusCardListItem[] m_GiftCardItem = new BattleBonusCardListItem[3];
    public tk2dUIItem m_OneMoreBtn;
    public tk2dUIItem m_DiceBtn;
    public tk2dUIItem m_ComBtn;

    public tk2dSprite redCarpet;

    public TextMesh infoText;
    public TextMesh cashNumText;

    /// <summary>
    /// m_bOneMore becomes true after a successful one-more reply and hides that button from then
    /// on. m_bDice is set when the dice option is chosen and cleared again by a successful
    /// one-more.
    /// </summary>
    bool m_bOneMore;
    bool m_bDice;

    /// <summary>
    /// Cards still on screen. Every pickup or destruction decrements it, and get_ItemOriPos picks
    /// its layout from it.
    /// </summary>
    int m_ItemCount = 3;

    /// <summary>
    /// Index of the card whose item matched GameData.selectItem when the player picked. Most later
    /// steps act on this card.
    /// </summary>
    int selectIndex;

    GameObject resultEffect;

	// Use this for initialization
	void Start () {
        // Each button handler checks uiState and m_bRun itself, so clicks in any other phase are
        // ignored.
        m_ComBtn.OnClick += ComUI;
        m_DiceBtn.OnClick += DiceUI;
        m_OneMoreBtn.OnClick += OneMoreUI;

        // Formats the label with the value 10, the same amount OneMoreUI checks against the
        // player's Cash.
        cashNumText.text = string.Format(TextData.GlovalText[23], 10);
        infoText.text = TextData.GlovalText[17];
	}



    public override void BringIn()
    {
        base.BringIn();

        // Blocks the buttons until the background slide finishes and endBringin sets m_bRun back
        // to true.
        m_bRun = false;

        // First entry: record the card layout and start the fly-in. On a later entry, such as
        // returning from the dice screen, the state is already past Init and the else branch runs
        // instead.
        if (uiState == UIState.Init) {

            for (int i = 0; i < 3; i++)
            {
                cardOriPos[i] = m_GiftCardItem[i].transform.localPosition;
            }

            // set_SelectItem may switch to a dice state here. The MoveCard call just below
            // overrides that on this first entry.
            set_SelectItem();


            set_UIState(UIState.MoveCard);
            this.transform.localPosition = startPos;
        }
        else {


            // endBringin is attached only to the background slide, so m_bRun is restored once that
            // 0.3 s animation ends.
            AnimatePosition.Do(backObj, EZAnimation.ANIM_MODE.FromTo, startPos, endPos, new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0, null, endBringin);
            AnimatePosition.Do(CardObj, EZAnimation.ANIM_MODE.FromTo, startPos, endPos, new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0);
            // On re-entry this reloads the cards and, when GameData.bDice is set, chooses
            // GetItemInDice or DestroyItemAni from the dice result.
            set_SelectItem();
            UIManager.instance.set_BackImg(this);

            UIManager.instance.backImg.transform.position = new Vector3(UIManager.instance.backImg.transform.position.x, UIManager.instance.backImg.transform.position.y, 1);
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
    }

    /// <summary>
    /// Completion callback of the background slide. It re-enables button handling.
    /// </summary>
    void endBringin(EZAnimation anim)
    {

        m_bRun = true;
    }

    /// <summary>
    /// Binds GameData.selectItemList[i] to card i and registers the click and pickup callbacks. A
    /// dice outcome of None or Win leads to collecting the card, and Lose leads to destroying it.
    /// Any other outcome leaves the state unchanged.
    /// </summary>
    void set_SelectItem()
    {

        for (int i = 0; i < 3; i++)
        {
            if (m_GiftCardItem[i] == null)
            {
                continue;
            }

            m_GiftCardItem[i].set_GiftItemData(GameData.selectItemList[i], i, SelectItemClickEventDel, GetItemEventDel);

        }

        if (GameData.bDice)
        {
            if (GameData.bDiceState == DiceState.None)
            {

                set_UIState(UIState.GetItemInDice);
            }
            else if (GameData.bDiceState == DiceState.Win)
            {

                set_UIState(UIState.GetItemInDice);
            }
            else if (GameData.bDiceState == DiceState.Lose)
            {

                set_UIState(UIState.DestroyItemAni);
            }
        }
    }

    /// <summary>
    /// Slides the whole panel back to startPos first. The base Dismiss runs only in moveEndDel,
    /// after the 0.3 s animation.
    /// </summary>
    public override void Dismiss()
    {
        AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.FromTo, endPos, startPos, new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0, null, moveEndDel);
    }

    void moveEndDel(EZAnimation anim)
    {

        base.Dismiss();
    }

    /// <summary>
    /// Moves to the next sub-step with a fresh timer. GetItemEventDel also calls this from outside
    /// Update to release steps that wait on pickup.
    /// </summary>
    void add_AniState()
    {

        uiAniState++;
        runTime = 0f;
    }

    /// <summary>
    /// Every state change sets the buttons and restarts the step counter and timer. GetItemInDice
    /// and GetItemComBtn leave the buttons as they were, and the handlers still reject clicks
    /// because uiState is no longer WaitChoice.
    /// </summary>
    void set_UIState(UIState state)
    {
        uiState = state;
        switch (state)
        {
            case UIState.Init:
                allBtnActive(false);
                set_ObjActive(infoText.gameObject, false);
                break;
            case UIState.MoveCard:
                allBtnActive(false);
                set_ObjActive(infoText.gameObject, false);
                break;
            case UIState.MixCardAni:
                allBtnActive(false);

                break;
            case UIState.SelectCard:
                allBtnActive(false);
                set_ObjActive(infoText.gameObject, true);
                infoText.gameObject.SetActive(true);
                showAllCardEffect(true);
                break;
            case UIState.SelectCardAni:
                showAllCardEffect(false);
                allBtnActive(false);
                set_ObjActive(infoText.gameObject, false);
                break;
            case UIState.WaitChoice:
                set_BtnActive(BtnType.ComBtn, true);
                // One more can be bought only once, because a successful reply sets m_bOneMore.
                set_BtnActive(BtnType.OneMore, !m_bOneMore);
                set_BtnActive(BtnType.DiceBtn, true);
                break;
            case UIState.GetItemAni:
                allBtnActive(false);
                break;
            case UIState.DestroyItemAni:
                allBtnActive(false);
                break;
            case UIState.GetItemComBtn:

                break;
        }
        // Resetting here makes each state's update_ method start at step 0 with runTime at 0.
        uiAniState = 0;
        runTime = 0;
    }

    void allBtnActive(bool bActive)
    {
        set_BtnActive(BtnType.ComBtn, bActive);
        set_BtnActive(BtnType.OneMore, bActive);
        set_BtnActive(BtnType.DiceBtn, bActive);
    }

    void showAllCardEffect(bool bShow)
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_GiftCardItem[i] == null)
            {
                continue;
            }
            m_GiftCardItem[i].showOpenEffect(bShow, 1);
        }
    }

    /// <summary>
    /// Visibility plus layout. When the other button of the pair is ruled out by a flag, the
    /// remaining one is centred at x = 0.
    /// </summary>
    void set_BtnActive(BtnType btnType, bool bActive)
    {

        switch (btnType)
        {
            case BtnType.ComBtn:
                m_ComBtn.gameObject.SetActive(bActive);
                break;
            case BtnType.OneMore:
                // With the dice already chosen, the dice button stays hidden, so one-more moves to
                // the centre.
                if (m_bDice)
                {
                    m_OneMoreBtn.transform.localPosition = new Vector3(0, m_OneMoreBtn.transform.localPosition.y, m_OneMoreBtn.transform.localPosition.z);
                }
                m_OneMoreBtn.gameObject.SetActive(bActive);
                break;
            case BtnType.DiceBtn:
                if (m_bOneMore)
                {
                    m_DiceBtn.transform.localPosition = new Vector3(0, m_DiceBtn.transform.localPosition.y, m_DiceBtn.transform.localPosition.z);
                }
                m_DiceBtn.gameObject.SetActive(bActive);

                // The dice button stays hidden after a dice choice, whatever bActive asks for.
                if (m_bDice)
                {
                    m_DiceBtn.gameObject.SetActive(false);
                }
                break;
        }
    }

    void set_ObjActive(GameObject obj, bool bActive)
    {
        obj.SetActive(bActive);
    }

    #region OnButton Click
    /// <summary>
    /// Take the selected card and finish. update_GetItemComBtn flies it to the HUD and then
    /// requests the stage reward.
    /// </summary>
    void ComUI()
    {
        if (uiState != UIState.WaitChoice)
        {
            return;
        }

        if (!m_bRun)
        {
            return;
        }

        set_UIState(UIState.GetItemComBtn);
    }

    /// <summary>
    /// Hands the selected card to the dice screen. GameData keeps the flags and item across the
    /// switch, and set_SelectItem reads them when this screen is brought in again.
    /// </summary>
    void DiceUI()
    {
        if (uiState != UIState.WaitChoice)
        {
            return;
        }

        if (!m_bRun)
        {
            return;
        }

        GameData.bDice = true;
        m_bDice = true;
        GameData.bDiceState = DiceState.None;
        // selectIndex was set in SelectItemClickEventDel, so this is the card chosen in this
        // round.
        GameData.selectItem = m_GiftCardItem[selectIndex].itemData;

        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.InGame_ResultDice, SoundIndex.NONE);
    }

    /// <summary>
    /// A paid extra draw. Nothing changes locally until ReciveOneMoreResult reports success.
    /// </summary>
    void OneMoreUI()
    {
        if (uiState != UIState.WaitChoice)
        {
            return;
        }

        if (!m_bRun)
        {
            return;
        }

        // The server is contacted only when the player holds at least 10 Cash. Otherwise the click
        // does nothing here.
        if (UserMain.instance.checkPlayerPoint(MoneyType.Cash, 10))
        {
            NetManager.instance.SendOneMoreRwd(GameData.SelectStage, ReciveOneMoreResult);
        }
    }
    #endregion

    // Update is called once per frame
	void Update () {

        // Dispatches to the per-state step method. Each one adds Time.deltaTime to runTime before
        // testing its thresholds.
        switch (uiState)
        {
            case UIState.Init:
                break;
            case UIState.MoveCard:
                update_MoveCard();
                break;
            case UIState.MixCardAni:
                update_MixCardAni();
                break;
            case UIState.SelectCard:
                break;
            case UIState.SelectCardAni:
                update_SelectCardAni();
                break;
            case UIState.WaitChoice:
                break;
            case UIState.GetItemAni:
                update_GetItemAni();
                break;
            case UIState.DestroyItemAni:
                update_DestroyItemAni();
                break;
            case UIState.GetItemInDice:
                update_GetItemInDice();
                break;
            case UIState.GetItemComBtn:
                update_GetItemComBtn();
                break;
        }
	}


    #region Update
    /// <summary>
    /// Dice loss. After 0.5 s the selected card is released and destroyed and an effect is spawned
    /// in its place. After another 0.5 s the effect is removed, and the surviving cards are re-laid
    /// out unless one-more was already used, in which case it returns straight to WaitChoice.
    /// </summary>
    void update_DestroyItemAni()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)
        {
            if (m_GiftCardItem[selectIndex] == null)
            {
                set_UIState(UIState.WaitChoice);
            }

            if (runTime >= 0.5f)
            {
                m_GiftCardItem[selectIndex].Release();
                Destroy(m_GiftCardItem[selectIndex].gameObject);
                m_ItemCount--;

                resultEffect = Instantiate(Resources.Load("K_UI/Effect/Ready_arrow")) as GameObject;
                // Unity destroys the object only at the end of the frame, so the card's transform
                // can still be read here.
                resultEffect.transform.localPosition = m_GiftCardItem[selectIndex].transform.position;

                Debug.LogError("11111");
                add_AniState();
            }
        }
        else if(uiAniState == 1)
        {
            if(runTime >= 0.5f)
            {
                Destroy(resultEffect);
                // get_ItemOriPos sees the reduced m_ItemCount and the old selectIndex. With two
                // cards left and selectIndex 0, cards 1 and 2 move to x = -90 and 90.
                if (!m_bOneMore)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (m_GiftCardItem[i] == null)
                        {
                            continue;
                        }
                        AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                        AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                    }
                    add_AniState();
                }
                else
                {
                    set_UIState(UIState.WaitChoice);
                }
            }
        }
        else if (uiAniState == 2)
        {
            if (runTime >= defaultAniTime)
            {
                set_UIState(UIState.WaitChoice);
            }
        }
    }

    /// <summary>
    /// Reveals the pick in three steps. The chosen card rises 50 units and rotates back to zero,
    /// undoing the 180-degree flip from the mix. After 0.2 s the others rotate back too, and after
    /// another 0.2 s the buttons appear.
    /// </summary>
    void update_SelectCardAni()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)    // 이동 및 효과 종료 
        {
            AnimatePosition.Do(m_GiftCardItem[selectIndex].gameObject, EZAnimation.ANIM_MODE.To, m_GiftCardItem[selectIndex].transform.localPosition + new Vector3(0, 50, 0), new EZAnimation.Interpolator(EZAnimation.expIn), defaultAniTime, 0);
            AnimateRotation.Do(m_GiftCardItem[selectIndex].gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, new EZAnimation.Interpolator(EZAnimation.expIn), defaultAniTime, 0);

            add_AniState();
        }
        else if (uiAniState == 1)
        {
            if (runTime >= defaultAniTime)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i == selectIndex)
                    {
                        continue;
                    }
                    if (m_GiftCardItem[i] == null)
                    {
                        continue;
                    }
                    AnimateRotation.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, new EZAnimation.Interpolator(EZAnimation.expIn), defaultAniTime, 0);
                }

                add_AniState();
            }
        }
        else if (uiAniState == 2)
        {
            if (runTime >= defaultAniTime)
            {
                set_UIState(UIState.WaitChoice);
            }
        }
    }

    /// <summary>
    /// The fly-in. At step 0 each card is placed where its boss item appears on screen, shrunk to
    /// 0.2, tilted, and animated over moveCardTime to its scene position, and the boss items are
    /// hidden. At step 1 the background slides in, and step 2 waits 0.5 s before mixing.
    /// </summary>
    void update_MoveCard()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)    // 카드위치 및 회전, 사이즈 조정
        {
            this.transform.localPosition = Vector3.zero;

            backObj.transform.localPosition = startPos;

            for (int i = 0; i < 3; i++)
            {
                Vector3 pos = Vector3.zero;
                // Converts the boss item's world position to viewport space with the main camera,
                // then back into world space through the GUI camera, so the card starts over the
                // item as drawn.
                pos = CameraManager.instance.mainCamera.WorldToViewportPoint(InGameItemManager.instance.bossItemList[i].transform.position);
                pos = CameraManager.instance.GUICamera.ViewportToWorldPoint(pos);

                // Fixed offset added after the conversion before the position is used as a local
                // position.
                m_GiftCardItem[i].transform.localPosition = pos + new Vector3(1680, -700, 0);
                m_GiftCardItem[i].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                m_GiftCardItem[i].transform.Rotate(new Vector3(0, 45, 0));
                m_GiftCardItem[i].transform.Rotate(new Vector3(0, 0, 35));

                m_GiftCardItem[i].transform.Rotate(InGameItemManager.instance.bossItemList[i].transform.rotation.eulerAngles);

                AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.FromTo, m_GiftCardItem[i].transform.localPosition, cardOriPos[i], new EZAnimation.Interpolator(EZAnimation.expOut), moveCardTime, 0);
                AnimateRotation.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.FromTo, m_GiftCardItem[i].transform.rotation.eulerAngles, Vector3.zero, new EZAnimation.Interpolator(EZAnimation.expOut), moveCardTime, 0);
                AnimateScale.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, new EZAnimation.Interpolator(EZAnimation.linear), moveCardTime, 0);
            }

            // Hides every boss item in the list, which may hold more than the three mirrored by
            // cards.
            for (int i = 0; i < InGameItemManager.instance.bossItemList.Count; i++)
            {
                InGameItemManager.instance.bossItemList[i].gameObject.SetActive(false);
            }

            add_AniState();
        }
        else if (uiAniState == 1)
        {
            // The background slide starts only after the card flight, which runs for moveCardTime,
            // has finished.
            if (runTime >= moveCardTime)
            {
                AnimatePosition.Do(backObj, EZAnimation.ANIM_MODE.FromTo, startPos, endPos, new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0, null, endBringin);
                add_AniState();
                UIManager.instance.set_BackImg(this);
            }
        }
        else if (uiAniState == 2)
        {
            if (runTime >= 0.5f)
            {
                set_UIState(UIState.MixCardAni);
            }
        }
    }

    /// <summary>
    /// The shuffle. After 1.0 s every card flips 180 degrees around Y. After 0.2 s they all gather
    /// at x = 0. After another 0.4 s they spread to the get_ItemOriPos slots, and 0.2 s later the
    /// player may pick. The whole sequence takes about 1.8 s.
    /// </summary>
    void update_MixCardAni()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)
        {
            if (runTime >= 1.0f)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (m_GiftCardItem[i] == null)
                    {
                        continue;
                    }
                    AnimateRotation.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, new Vector3(0, 180, 0), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                }
                add_AniState();
                SoundManager.instance.playFxSound(SoundIndex.result_draw);
            }
        }
        else if (uiAniState == 1)
        {
            if (runTime >= defaultAniTime)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (m_GiftCardItem[i] == null)
                    {
                        continue;
                    }
                    // Only x changes, so the cards stack in the centre while keeping their height.
                    AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0, m_GiftCardItem[i].transform.localPosition.y, m_GiftCardItem[i].transform.position.z), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                }
                add_AniState();
            }
        }
        else if (uiAniState == 2)
        {
            // Waits 0.2 s past the 0.2 s gather animation, a short pause with the cards stacked.
            if (runTime >= defaultAniTime + 0.2f)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (m_GiftCardItem[i] == null)
                    {
                        continue;
                    }
                    AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                }
                add_AniState();
            }
        }
        else if (uiAniState == 3)
        {
            if (runTime >= defaultAniTime)
            {
                set_UIState(UIState.SelectCard);
            }
        }
    }

    /// <summary>
    /// Collects the card after a dice win or no result. Step 0 reloads the card from
    /// GameData.selectItem, and step 1 sends it to its HUD icon after 0.5 s. Step 2 waits until
    /// GetItemEventDel advances the counter, step 3 re-lays the rest, and step 4 returns to
    /// WaitChoice after 0.2 s.
    /// </summary>
    void update_GetItemInDice()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)
        {
            // With the selected card already gone there is nothing to collect, so the screen goes
            // back to the buttons.
            if (m_GiftCardItem[selectIndex] == null)
            {
                set_UIState(UIState.WaitChoice);
                return;
            }
            // The card shows GameData.selectItem's current type, equipment, value, level and
            // multiplier, the values the dice screen left there.
            m_GiftCardItem[selectIndex].set_GiftItemData(GameData.selectItem.itemType, GameData.selectItem.equipData, GameData.selectItem.itemValue, GameData.selectItem.itemLevel, GameData.selectItem.multiplyNum);

            add_AniState();
        }
        else if(uiAniState == 1)
        {
            if (runTime >= 0.5f)
            {
                // Target is the HUD icon matching the item type. The card's move_UIIcon animation
                // takes over from here.
                Vector3 targetPos = UIManager.instance.m_pGameUI.getItemIconPos(m_GiftCardItem[selectIndex].itemData.itemType);
                m_GiftCardItem[selectIndex].move_UIIcon(targetPos);
                add_AniState();
            }
        }
        else if (uiAniState == 2)
        {
        }
        else if (uiAniState == 3)
        {
            // Reached only after GetItemEventDel has advanced from step 2 and destroyed the card,
            // so the null check skips it and m_ItemCount is already reduced.
            for (int i = 0; i < 3; i++)
            {
                if (m_GiftCardItem[i] == null)
                {
                    continue;
                }
                AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
            }
            add_AniState();
        }
        else if (uiAniState == 4)
        {
            if (runTime >= defaultAniTime)
            {
                set_UIState(UIState.WaitChoice);
            }
        }
    }

    /// <summary>
    /// Used after a successful one-more while the current card is still on screen. It flies that
    /// card to the HUD, waits in step 1 for GetItemEventDel, re-lays the rest and then shuffles
    /// again for a new pick.
    /// </summary>
    void update_GetItemAni()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)
        {
            Vector3 targetPos = UIManager.instance.m_pGameUI.getItemIconPos(m_GiftCardItem[selectIndex].itemData.itemType);
            m_GiftCardItem[selectIndex].move_UIIcon(targetPos);
            add_AniState();
        }
        else if (uiAniState == 1)
        {
        }
        else if (uiAniState == 2)
        {
            for (int i = 0; i < 3; i++)
            {
                if (m_GiftCardItem[i] == null)
                {
                    continue;
                }
                AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
                AnimatePosition.Do(m_GiftCardItem[i].gameObject, EZAnimation.ANIM_MODE.To, get_ItemOriPos(i), new EZAnimation.Interpolator(EZAnimation.linear), defaultAniTime, 0);
            }
            add_AniState();
        }
        else if (uiAniState == 3)
        {
            // After the survivors settle, control returns to the mix so the player picks again
            // among the remaining cards.
            if (runTime >= defaultAniTime)
            {
                set_UIState(UIState.MixCardAni);
            }
        }
    }
    #endregion // Update


    #region Delegate

    /// <summary>
    /// The clicked card does not decide the item. The code looks for the card whose item type
    /// equals GameData.selectItem's and moves that card to where the player clicked. If several
    /// cards match, the last one wins, and if none match the index stays 0.
    /// </summary>
    void SelectItemClickEventDel(int _index)
    {
        if(uiState != UIState.SelectCard)
        {
            return;
        }

        int chioceIndex = 0;

        for (int i = 0; i < 3; i++)
        {
            if (m_GiftCardItem[i] == null)
            {
                continue;
            }
            // Without a resolved item the pick cannot go on. An alert is shown and the state stays
            // SelectCard, so the player can click again.
            if (GameData.selectItem == null)
            {
                PopUpManager.instance.addNetworkAlertPopDialog(TextData.PopUpText[34]);
                return;
            }
            if (GameData.selectItem.itemType == m_GiftCardItem[i].itemData.itemType)
            {
                chioceIndex = i;
            }
        }

        Debug.Log(_index + " : " + chioceIndex);
        // Example: the player clicks card 2 and the match is card 0. Card 0 takes card 2's pos and
        // card 2 takes card 0's, so the matching card is revealed in the clicked spot.
        if (chioceIndex != _index)
        {
            Vector3 tmpPos = m_GiftCardItem[_index].pos;
            Vector3 tmpPos2 = m_GiftCardItem[chioceIndex].pos;

            m_GiftCardItem[chioceIndex].pos = tmpPos;
            m_GiftCardItem[chioceIndex].listIndex = chioceIndex;
            m_GiftCardItem[_index].pos = tmpPos2;
            m_GiftCardItem[_index].listIndex = _index;
        }

        // From here on selectIndex refers to the matching card, not the clicked one.
        selectIndex = chioceIndex;
        set_UIState(UIState.SelectCardAni);
        m_GiftCardItem[selectIndex].showOpenEffect(true, -2);
        SoundManager.instance.playFxSound(SoundIndex.result_look);
    }

    /// <summary>
    /// Slot layout for the current card count. Three cards use leftPos, centerPos and rightPos.
    /// With two, the two survivors around the removed selectIndex take x = -90 and 90, for example
    /// selectIndex 1 puts card 0 at -90 and card 2 at 90. Any other count gives the centre x = 0.
    /// </summary>
    Vector3 get_ItemOriPos(int i)
    {
        if (m_ItemCount == 3)
        {
            switch (i)
            {
                case 0:
                    return leftPos;
                case 1:
                    return centerPos;
                case 2:
                    return rightPos;
            }
        }
        else if (m_ItemCount == 2)
        {
            if (selectIndex == 0)
            {
                switch (i)
                {
                    case 1:
                        return new Vector3(-90, -150, -1);
                    case 2:
                        return new Vector3(90, -150, -4);
                }
            }
            else if (selectIndex == 1)
            {
                switch (i)
                {
                    case 0:
                        return new Vector3(-90, -150, -1);
                    case 2:
                        return new Vector3(90, -150, -4);
                }
            }
            else if (selectIndex == 2)
            {
                switch (i)
                {
                    case 0:
                        return new Vector3(-90, -150, -1);
                    case 1:
                        return new Vector3(90, -150, -4);
                }
            }
        }
        else
        {
            return new Vector3(0, -150, -1);
        }

        // Reached for the removed index when two cards remain, or for an index outside 0 to 2.
        return Vector3.zero;
    }

    /// <summary>
    /// Finishing path. Step 0 flies the selected card to the HUD, or ends at once if it is gone.
    /// Step 1 waits for GetItemEventDel, and step 2 calls endUI after 0.5 s.
    /// </summary>
    void update_GetItemComBtn()
    {
        runTime += Time.deltaTime;

        if (uiAniState == 0)
        {
            if (m_GiftCardItem[selectIndex] == null)
            {
                endUI();
                return;
            }

            Vector3 targetPos = UIManager.instance.m_pGameUI.getItemIconPos(m_GiftCardItem[selectIndex].itemData.itemType);
            m_GiftCardItem[selectIndex].move_UIIcon(targetPos);

            add_AniState();
        }
        else if (uiAniState == 1)
        {
        }
        else if (uiAniState == 2)
        {
            if (runTime >= 0.5f)
            {
                endUI();
            }
        }
    }

    /// <summary>
    /// Requests the stage reward. Setting the step to 3, a value update_GetItemComBtn does not
    /// handle, stops further per-frame work while the reply is pending.
    /// </summary>
    void endUI()
    {
        NetManager.instance.SendCompleteStageReward(GameData.SelectStage, reciveCompleteStgReward);
        uiAniState = 3;
    }

    /// <summary>
    /// Reply to the stage reward request. A non-zero ResultCode shows an alert and returns, leaving
    /// the screen parked. On success the rewards are applied, the battle is released, the stage
    /// clear screen opens and the remaining cards are released.
    /// </summary>
    void reciveCompleteStgReward(Dictionary<string, object> _data)
    {
        int resultCode = JsonDecode.toInt("ResultCode", _data);

        if (resultCode != 0)
        {
            PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.ComStgRwd, resultCode));
            return;
        }

        InGameItemManager.instance.reciveServerResultReward(_data);

        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        UIManager.instance.newUIMenu(UI_Type.ResultUI, UI_InfoType.StageClearUI, SoundIndex.menu_button_1);

        for (int i = 0; i < 3; i++)
        {
            if (m_GiftCardItem[i] != null)
            {
                m_GiftCardItem[i].Release();
            }
        }
    }

    /// <summary>
    /// Called by a card once its item is collected. The item is granted and the HUD effect played,
    /// then the card is released and destroyed, and the waiting step in the current update_ method
    /// is advanced.
    /// </summary>
    void GetItemEventDel(int _index)
    {
        Debug.Log("GetItemEventDel : " + _index);
        InGameItemManager.instance.get_Item(m_GiftCardItem[_index].itemData);
        UIManager.instance.m_pGameUI.getItemEffect(m_GiftCardItem[_index].itemData.itemType);
        Debug.Log("Get Item Event Del index:" + _index + " itemType:" + m_GiftCardItem[_index].itemData.itemType);
        m_GiftCardItem[_index].Release();
        Destroy(m_GiftCardItem[_index].gameObject);
        m_ItemCount--;
        // This advance is what moves the GetItemAni, GetItemInDice and GetItemComBtn steps past
        // their empty waiting branch.
        add_AniState();
    }

    /// <summary>
    /// Reply to the one-more request. A non-zero ResultCode shows an alert and the buttons stay as
    /// they were. On success the new reward data is applied, one-more is marked used and the dice
    /// option is freed again.
    /// </summary>
    void ReciveOneMoreResult(Dictionary<string, object> data)
    {

        int resultCode = JsonDecode.toInt("ResultCode", data);

        if (resultCode != 0)
        {
            PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.StgEnd, resultCode));
            return;
        }

        InGameItemManager.instance.reciveServerResultReward(data);

        m_bOneMore = true;
        m_bDice = false;

        // If the selected card was already taken, for example through the dice path, the remaining
        // cards are reshuffled straight away. Otherwise the current card is collected first in
        // GetItemAni, which then reshuffles.
        if (m_GiftCardItem[selectIndex] == null)
        {
            set_UIState(UIState.MixCardAni);
        }
        else
        {
            set_UIState(UIState.GetItemAni);
        }
    }
    #endregion
}
