/*
 * Plays the premium draw result sequence and handles its retry and exit buttons. On the first
 * BringIn it makes sure the effect map is loaded. GetUnitFlow then shows a burst effect sized by
 * the highest star count, opens the list background and builds one icon per entry in
 * GameData.PrimiumUnitData. The icons appear through staggered punch animations whose start
 * callbacks advance itemCnt. EffectSkip then shows every icon and the buttons and sets bEndEffect.
 * Retry sends a 300 Cash request whose reply refills GameData.PrimiumUnitData and reopens this
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PrimiumGatchaEffect : UIBase
{

    public GameObject EffectCard;
    public int state = 0;
    public TextLabel InfoText;

    public GameObject SuccessMsgText;

    public Transform PaticleParent;

    public GameObject listObj;
    public Object oriLinkObj;
    EZAnimation[] animationList;
    EZAnimation animationBack;

    public GameObject listBackObj;
    int itemCnt = 0;

    bool bInit = false;

    public GameObject[] CubePaticle;
    public GameObject[] PaticlePrefab;

    public tk2dUIItem RetryButton;
    public tk2dUIItem QuitButton;

    bool  bEndEffect = false;

    /// <summary>
    /// Seconds left before the exit button responds. Update counts it down, and the first BringIn
    /// sets it to 0.5.
    /// </summary>
    float TouchTimer = 1f;

    public TextMesh PriceText;
    public GameObject PlusIcon;

    bool EffectPlayCheck = false;
    
    List<UnitIconObj> getList = new List<UnitIconObj>();

    BBobEffect bbobEffect;

    GameObject CubeObject;

    /// <summary>
    /// Punch length, and the per-icon delay step: icon i starts after 0.1 * i seconds, so icon 10
    /// starts at 1.0s.
    /// </summary>
    float punchTime = 0.3f;
    float nextPunchTime = 0.1f;

    /// <summary>
    /// Seconds the burst effect plays before it is destroyed and the list appears.
    /// </summary>
    float aniRunTime = 5.5f;

    void Start()
    {
        
        QuitButton.OnClick += TouchEventExit;
        RetryButton.OnClick += TouchEventRetry;
    }

    void Update()
    {
        if (TouchTimer > 0)
        {
            TouchTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// BringIn also calls this directly with null when the map is already loaded, so the name
    /// argument is not read.
    /// </summary>
    private void effectMapLoadCom(string name)
    {
        Debug.LogError("effectMapLoadCom");
        StartCoroutine(GetUnitFlow());
    }   

    


    public override void  BringIn()
    {
        base.BringIn();
        UIManager.instance.hide_TopUI(true);
        UIManager.instance.hide_BotBtn(true);

        // The setup below runs only on the first BringIn of this instance.
        if (!bInit)
        {
            PlusIcon.SetActive(false);
            if (AssetManager.instance.effectMapAssetData == null)
            {
                AllHide();
                AssetManager.instance.LoadEffectMap(effectMapLoadCom);
            }
            else
            {
                effectMapLoadCom(null);
            }
            // The shown price matches the 300 Cash that TouchEventRetry checks.
            PriceText.text = 300.ToString();

            bInit = true;

            // On the direct path this is allocated after GetUnitFlow has started. That still works
            // because the coroutine runs only up to its first 0.1s wait before control returns
            // here, and it fills the array later.
            animationList = new EZAnimation[GameData.PrimiumUnitData.Length];            

            if (EffectPlayCheck)
                return;
            else
                EffectPlayCheck = true;
            TouchTimer = 0.5f;
        }
    }

    public override void Dismiss()
    {
        base.Dismiss();
        UIManager.instance.hide_TopUI(false);
        UIManager.instance.hide_BotBtn(false);
    }

    public override void backPopUp()
    {
        // Stops any running punch animations before leaving, then drops the array.
        if (animationList != null && animationList.Length > 0)
        {
            for (int i = 0; i < animationList.Length; i++)
            {
                if (animationList[i] != null)
                {
                    EZAnimator.instance.StopAnimation(animationList[i]);
                }
            }
            animationList = null;
        }

        UIManager.instance.hide_TopUI(false);
        UIManager.instance.hide_BotBtn(false);
        base.backPopUp();    
    }
    
    private void AllHide()
    {
        SuccessMsgText.SetActive(false);
        listBackObj.transform.localScale = new Vector3(1f, 0f, 1f);
        RetryButton.gameObject.SetActive(false);
        QuitButton.gameObject.SetActive(false);
    }

    IEnumerator GetUnitFlow()
    {
        AllHide();

        yield return new WaitForSeconds(0.1f);

        SoundManager.instance.playFxSound(SoundIndex.gacha_success);

        // Highest star count among the drawn units, never below 1. For stars {2, 5, 3} it picks 5,
        // and the burst effect is made for 5 stars.
        int tempStarNum = 1;
        for (int i = 0; i < GameData.PrimiumUnitData.Length; i++)
        {
            tempStarNum = GameData.PrimiumUnitData[i].starNum > tempStarNum ? GameData.PrimiumUnitData[i].starNum : tempStarNum;
        }

        bbobEffect = EffectManager.instance.make_BbobEffect(tempStarNum);

        yield return new WaitForSeconds(aniRunTime);

        if (bbobEffect != null)
            Destroy(bbobEffect.gameObject);

        // Opens the list background vertically from zero height to full scale over 0.5s.
        animationBack = AnimateScale.Do(listBackObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(1f, 0f, 1f), Vector3.one, new EZAnimation.Interpolator(EZAnimation.expOut), 0.5f, 0, null, null);

        for (int i = 0; i < GameData.PrimiumUnitData.Length; i++)
        {
            GameObject tempObj = Instantiate(oriLinkObj) as GameObject;
            UnitIconObj getListItem = tempObj.GetComponent<UnitIconObj>();
            getList.Add(getListItem);

            getListItem.SetUnit(GameData.PrimiumUnitData[i]);

            getListItem.transform.parent = listObj.transform;
            getListItem.transform.localScale = Vector3.one;

            // Icons 0 to 9 fill a 5-column grid with cells 115 apart, and an eleventh icon gets
            // its own spot. For i = 7: x = -231 + 115 * 2 = -1 and y = 180 - 115 * 1 = 65.
            if (i == 10)
            {
                getListItem.transform.localPosition = new Vector3(48f, -71f, -0.1f);
            }
            else
            {
                float tempX = -231 + (115f) * (i % 5);

                float tempY = (180) + (i / 5) * (-115f);

                getListItem.transform.localPosition = new Vector3(tempX, tempY, -0.1f);
            }


            // Stays hidden until its punch animation starts, when startDel activates it.
            getListItem.gameObject.SetActive(false);

            animationList[i] = PunchScale.Do(getListItem.gameObject, Vector3.one, punchTime, nextPunchTime * i, startDel, endDel);
        }
        
        // After this wait, EffectSkip shows any icons that are still hidden.
        yield return new WaitForSeconds(1.1f);

        EffectSkip();
    }

    private void UnitClickEvent(int _index)
    {
        if (!bEndEffect)
            return;

        UIManager.instance.Dismiss_UI();
        GameData.selectUnitData = UserMain.instance.get_UnitData(_index);
        UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup, SoundIndex.NONE);
    }

    /// <summary>
    /// Each animation start reveals the next icon in list order, which relies on the growing delays
    /// starting the animations in index order. PlusIcon appears together with the eleventh icon.
    /// </summary>
    private void startDel(EZAnimation anim)
    {
        if (itemCnt == 10)
        {
            PlusIcon.SetActive(true);
        }

        getList[itemCnt++].gameObject.SetActive(true);
    }

    private void endDel( EZAnimation anim)
    {
        // Once every icon has been revealed, itemCnt equals the list size and there is nothing
        // left to reset.
        if (itemCnt >= getList.Count)
            return;

        getList[itemCnt].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Brings the screen to its final state and sets bEndEffect, which lets UnitClickEvent open
    /// unit info.
    /// </summary>
    private void EffectSkip()
    {
        SoundManager.instance.playFxSound(SoundIndex.gacha_fail);

        GameObject obj = EffectManager.instance.make_PangPangEffect(this.transform);
        // (320, 512) is half of 640 by 1024.
        obj.transform.localPosition = new Vector3(640 / 2, 1024 / 2, 0);
        bEndEffect = true;
        CubeObject = null;

        SuccessMsgText.SetActive(true);
        RetryButtonAcitive();

        for (int i = 0; i < GameData.PrimiumUnitData.Length; i++)
        {
            if (!PlusIcon.activeSelf)
            {
                PlusIcon.SetActive(true);
            }
            if (!getList[i].gameObject.activeSelf)
            {
                getList[i].gameObject.SetActive(true);
            }
            // Draws of four stars or more are reported to the server with the unit name.
            if (GameData.PrimiumUnitData[i].starNum >= 4)
            {
                NetSockets.instance.CardBuyMessageSend(GatchaKIND.MONSTER_GOLD_BELL, GameData.PrimiumUnitData[i].starNum, GameData.PrimiumUnitData[i].unitName);
            }
        }

    }

    private void RetryButtonAcitive()
    {
        RetryButton.gameObject.SetActive(true);
        QuitButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns 2 as soon as any unit has more than 4 stars, 1 if at least one has exactly 4, and 0
    /// otherwise. For {4, 3, 5} it becomes 1 at the first unit and returns 2 at the third.
    /// </summary>
    private int PaticleColorIndex()
    {
        int returnint = 0;

        for (int i = 0; i < GameData.PrimiumUnitData.Length; i++)
        {
            if (returnint == 0 && GameData.PrimiumUnitData[i].starNum == 4)
            {
                returnint = 1;
            }
            else if (returnint < 2 && GameData.PrimiumUnitData[i].starNum > 4)
            {
                return 2;
            }
        }

        return returnint;
    }

    private GameObject PaticleObjectCreate(GameObject _prefab, Transform _parent)
    {
        GameObject tempObj = Instantiate(_prefab) as GameObject;
        Transform tempTr = tempObj.transform;
        tempTr.parent = _parent;
        tempTr.localPosition = Vector3.zero;
        tempTr.localScale = Vector3.one;

        return tempObj;
    }

    // 터치이벤트

    private void TouchEventExit()
    {
        if (TouchTimer > 0)
            return;

        // While a cube object exists, the tap destroys it and jumps to the final state instead of
        // leaving.
        if (CubeObject != null)
        {
            Destroy(CubeObject);
            EffectSkip();
            return;
        }
        
        reset_GetList();
        UIManager.instance.release_UI(SoundIndex.NONE);
        UIManager.instance.BringIn_UI();
    }

    /// <summary>
    /// Checks inventory room and 300 Cash before sending the request. After sending, both buttons
    /// are unsubscribed, so further taps on this instance do nothing.
    /// </summary>
    private void TouchEventRetry()
    {
        if (!UserMain.instance.checkInventoryMax(true))
        {
            return;
        }

        if (!UserMain.instance.checkPlayerPoint(MoneyType.Cash, 300))
        {
            return;
        }

        GameData.selectEquipment = null;
        GameData.selectUnitData = null;
        
        NetManager.instance.SendUnitPrimiumGatcha(RecivePrimiumGatcha);

        RetryButton.OnClick -= TouchEventRetry;
        QuitButton.OnClick -= TouchEventExit;
    }

    /// <summary>
    /// Stops the animations, releases every icon, and clears the list and the reveal counter so the
    /// next draw starts from an empty list.
    /// </summary>
    void reset_GetList()
    {
        for(int i = 0; i < getList.Count; i++)
        {
            if (animationList[i] != null)
            {
                EZAnimator.instance.StopAnimation(animationList[i]);
            }
            getList[i].Release();
        }
        if (animationBack != null)
        {
            EZAnimator.instance.StopAnimation(animationBack);
        }
        getList.Clear();        
        itemCnt = 0;
    }

    private void RecivePrimiumGatcha(Dictionary<string, System.Object> data)
    {
        reset_GetList();

        MoneyType tempMT = MoneyType.Cash;
        // The GoBell value is passed to updateSeverPoint as the Cash amount.
        int tempMoney = System.Convert.ToInt32(data["GoBell"]);
        UserMain.instance.updateSeverPoint(tempMT, tempMoney);

        if (data.ContainsKey("MonLst"))
        {
            Dictionary<string, System.Object> tempData = (Dictionary<string, System.Object>)data["MonLst"];
            List<System.Object> monList = JsonDecode.toList("Data", tempData);

            set_UnitList(monList);
        }        

        // Reopens the effect screen so the new units go through the sequence.
        UIManager.instance.release_UI(SoundIndex.NONE);
        UIManager.instance.addUIMenu(UI_InfoType.SHOP_PRIMIUM_EFFECT, SoundIndex.NONE);       
    }

    void set_UnitList(List<System.Object> _monList)
    {
        for (int i = 0; i < _monList.Count; i++)
        {
            // Each entry is a list whose first two values are the unique and table IDs; the next
            // two values are skipped.
            List<System.Object> data = (List<System.Object>)_monList[i];

            int arrNum = 0;

            int monUnique = System.Convert.ToInt32(data[arrNum++]);
            int monTable = System.Convert.ToInt32(data[arrNum++]);
            arrNum++;
            arrNum++;

            // An entry with a zero ID is logged and skipped, so that slot of
            // GameData.PrimiumUnitData keeps its previous unit.
            if (monUnique == 0 || monTable == 0)
            {
                Debug.LogError("[monUniqueID]:" + monUnique + "  [monTableID]:" + monTable);
                continue;
            }
            UnitData tempData = new UnitData(monUnique, monTable, 1, 1);

            UserMain.instance.AddUnit(tempData);
            // Entry i fills slot i, so the server list must not be longer than
            // GameData.PrimiumUnitData.
            GameData.PrimiumUnitData[i] = tempData;
        }

    }
}
