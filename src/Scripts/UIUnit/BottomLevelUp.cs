/*
 * Drives the level-up panel: one target unit and up to ten material units, whose star tables set
 * the gold price, the experience and the bonus shown. Init loads the selected unit as the target
 * and clears the materials. Each list pick goes through SetRefUnit, which adds the unit or removes
 * it if it is already listed, lays out the icons and refreshes the totals. The button sends the
 * target and material indexes to the server. The reply updates money and the target's level and
 * experience, destroys the materials and opens the result UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BottomLevelUp : BottomUIBase {
  
    private UnitIconObj SelectUnitObj;

    private List<UnitIconObj> RefUnitObj;

    public TextMesh Price_Text;
    public TextMesh Per_Text;
    public TextMesh GetExp_Text;
    public Transform ParentTrans;

    public tk2dUIItem RefBotton;

    /// <summary>
    /// Total gold of all materials; SetInfoText rebuilds it and SendMonExpUp checks it before
    /// sending.
    /// </summary>
    private int PriceSave = 0;


    public TextMesh MaxTextInfo;

    void Start()
    {
        RefBotton.OnClick += TouchRef;
        TextTip.text = TextData.UnitText2[2];

    }

    void Update()
    {
        CheckUnitSelectChange();
        UpdateCheckTipBox();
    }

    public override void Init()
    {
        base.Init();

        MaxTextInfo.text = TextData.UnitText2[4];
        var selectunit = UnitUiManager.instance.SelectUnitData;

        // The target icon is created once and kept at x = -170, to the left of the materials.
        if (SelectUnitObj == null)
        {
            SelectUnitObj = CreatePrefab(ParentTrans);
            SelectUnitObj.AddColider(TouchSelectUnit);

            SelectUnitObj.transform.localPosition = new Vector3(-170, 0, 0);

        }

        SelectUnitObj.SetUnit(selectunit);
        if (RefUnitObj == null)
        {
            RefUnitObj = new List<UnitIconObj>();
        }

        // Materials left from an earlier visit are destroyed, so each Init starts with an empty
        // list.
        DeleteRefUnit();
        SetChoiceImageCheck(selectunit);

        SetInfoText();
    }

    public override void ChoiceUnit(UnitData _unit)
    {
        SetRefUnit(_unit);
        base.ChoiceUnit(_unit);
    }

    /// <summary>
    /// The target gets the first marker and each material the second, in list order.
    /// </summary>
    public override void RefalshChoiceIcon()
    {
        var unitList = new List<UnitUiSelectData>();
        unitList.Add(new UnitUiSelectData(SelectUnitObj, "CommonIcon_43"));
        for (int i = 0; i < RefUnitObj.Count; i++)
        {
            unitList.Add(new UnitUiSelectData(RefUnitObj[i], "CommonIcon_44"));
        } 
        ChoiceImage(unitList);

    }


    public override void OutMenu()
    {
        base.OutMenu();
        // Leaving the menu also destroys the material icons.
        DeleteRefUnit();
    }

    #region 초기화
    /// <summary>
    /// Toggles a unit in the material list. Material-type units are refused and the target itself
    /// is ignored. A unit already listed is removed; any other unit is appended unless ten are
    /// already listed.
    /// </summary>
    private void SetRefUnit(UnitData _unitData)
    {
        bool add = true;        //재료 추가 유닛인가.
               
        
        //나누개 불가
        if (_unitData != null && _unitData.unitType == UnitType.Material)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitText2[5]);
            return;
        }
        //대상과 재료가 같으면 재료를 초기화
        if (_unitData == SelectUnitObj.unitdata)
        {
            return;
        }

        #region 이미 있으면 재료 비우기
        if (_unitData != null)
        {
            for (int i = 0; i < RefUnitObj.Count; i++)
            {
                UnitData data = RefUnitObj[i].unitdata;
                if (data == _unitData)
                {
                    GameObject.Destroy(RefUnitObj[i].gameObject);
                    // The loop stops right after the removal, so the index shift caused by Remove
                    // skips nothing.
                    RefUnitObj.Remove(RefUnitObj[i]);
                    add = false;
                    break;
                }
            }

        }
        #endregion


        if (add)
        {
            // Ten materials is the limit; an eleventh pick shows an alert and changes nothing.
            if (RefUnitObj.Count >= 10)
            {
                PopUpManager.instance.addAlertPopDialog(TextData.UnitText2[3]);
                return;
            }

            int addRefUnitObjNum = RefUnitObj.Count;
            RefUnitObj.Add(CreatePrefab(ParentTrans));
            
            RefUnitObj[addRefUnitObjNum].SetUnit(_unitData);
        }

        // The max-info text shows only while no material is listed.
        MaxTextInfo.gameObject.SetActive(RefUnitObj.Count == 0);

        // Icons spread over at most 150 units and sit at most 50 apart: 3 icons sit at 0, 50 and
        // 100; 6 icons at 0, 30, 60, 90, 120 and 150. Each later icon is also placed 1 lower on z.
        float xpos = 0;

        if (RefUnitObj.Count >= 2)
        {
            xpos = 150.0f / (RefUnitObj.Count - 1);

            if (xpos > 50)
                xpos = 50;
        }
        
        for (int i=0; i < RefUnitObj.Count; i ++)
        {
            RefUnitObj[i].transform.localPosition = new Vector3(xpos *i, 0, -1 *i);
        }

        RefalshChoiceIcon();
        SetInfoText();
    }

    /// <summary>
    /// Adds up each material's star table: ExpNdGold into the price, TakeExp into the experience
    /// and DbTakeExpR into the bonus. An empty list gives zeros and stops the button animation.
    /// </summary>
    void SetInfoText()
    {
        var mainUnit = SelectUnitObj.unitdata;
        int bEXP = 0;
        int plus = 0;
        PriceSave = 0;

        for (int i = 0; i < RefUnitObj.Count; i++)
        {
            var addUnit = RefUnitObj[i].unitdata;
            if (addUnit != null)
            {
                var starTable = TableDataManager.instance.get_UnitStarData(addUnit.starNum);
                PriceSave += starTable.ExpNdGold;
                bEXP += (int)starTable.TakeExp;
                plus += (int)starTable.DbTakeExpR;
            }
        }

        BtnAni.SetStop(PriceSave <= 0);


        GetExp_Text.text = string.Format(TextData.UnitText2[0], bEXP);
        // The bonus total is divided by 100 with integer division, so 150 shows as 1.
        Per_Text.text = string.Format(TextData.UnitText2[1], plus / 100);
        Price_Text.text =  PriceSave.ToString();
    }

    /// <summary>
    /// 추가되면 1, 제외되면 0
    /// </summary>
    public override string SetChoiceSpriteName(bool _add)
    {
        return _add ? "ButtonText_62" : "ButtonText_63";
    }

    #endregion

    #region 선택 이미지
    public override void SetChoiceImageCheck(UnitData _unit)
    {

        base.SetChoiceImageCheck(_unit);

        // Index 0 marks the target, 2 any listed material and 1 anything else; the loop returns at
        // the first match.
        if (SelectUnitObj.unitdata == _unit)
        {
            SetChoiceImage(0);
        }
        else
        {
            for(int i =0; i < RefUnitObj.Count; i++)
            {
                if (RefUnitObj[i].unitdata == _unit)
                {
                    SetChoiceImage(2);
                    return;
                }
            }
            
             SetChoiceImage(1);
        }
       
    }

    #endregion

    #region 유닛 클릭
    private void TouchSelectUnit()
    {
        if (SelectUnitObj != null)
        {
            UnitUiManager.instance.MoveScrollPos(SelectUnitObj.unitdata);
            SetChoiceImageCheck(SelectUnitObj.unitdata);
        }
    }
    private void TouchRefUnit(tk2dUIItem _item)
    {
    }
    #endregion

    #region 레벨업

    private void TouchRef()
    {
        SendMonExpUp();
    }

    /// <summary>
    /// Checks run in order: enough game money, target below max level, no material in the party.
    /// Any failure stops before sending, and an empty material list returns without a message.
    /// </summary>
    void SendMonExpUp()
    {
        if (!UserMain.instance.checkPlayerPoint(MoneyType.Game, PriceSave))
        {
            return;
        }

        if (SelectUnitObj.unitdata.level >= SelectUnitObj.unitdata.maxLevel)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[29]);
            return;
        }

        #region 리스트 만들기
        var UnitList = new List<int>();

        for (int i = 0; i < RefUnitObj.Count; i++)
        {
            var addUnit = RefUnitObj[i].unitdata;
            if (addUnit != null)
            {
                //장착한 유닛이면 불가능
                if (UserMain.instance.isPartyUnit(addUnit.unitIndex))
                {
                    PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[6]);
                    return;
                }

                UnitList.Add(addUnit.unitIndex);

            }
        }
        if (UnitList.Count == 0)
        {
            return;
        }
        #endregion

        // The index list is copied into an array for the request.
        int[] array = new int[UnitList.Count];
        for (var i = 0; i < UnitList.Count; i++)
        {
            array[i] = UnitList[i];
        }

        // The max-level list is emptied before each request, so the reply handler records only
        // this attempt.
        GameData.MaxLevelUnitList.Clear();
        NetManager.instance.SendMonExpUp(SelectUnitObj.unitdata.unitIndex, array, ReceiveMonExpUp);
    }

    void ReceiveMonExpUp(Dictionary<string, object> _data)
    {
        #region 강화법 변경

        UnitData selectUnit = SelectUnitObj.unitdata;

        // 박스 갯수 설정
        int goBell = System.Convert.ToInt32(_data["GoBell"]);
        // GoBell and Gold from the reply are passed on to the cash and game currencies.
        UserMain.instance.updateSeverPoint(MoneyType.Cash, goBell);

        long money = System.Convert.ToInt64(_data["Gold"]);
        UserMain.instance.updateSeverPoint(MoneyType.Game, money);




        int addGoBell = JsonDecode.toInt("AdGoBell", _data);
        // A positive AdGoBell records the target's index with that amount.
        if (addGoBell > 0)
        {
            GameData.MaxLevelUnitList.Add(selectUnit.unitIndex, addGoBell);
        }


        #region 레벨 정보 갱신
        int mlevel = JsonDecode.toInt("MonLv", _data);
        int mexp = JsonDecode.toInt("MonExp", _data);
        int dbBonus = JsonDecode.toInt("DbFlg", _data);

        // The gained experience is computed before set_UnitExp overwrites exp: a stored 100 and a
        // MonExp of 350 give 250.
        int addExp = mexp - selectUnit.exp;

        selectUnit.set_UnitExp(mlevel, mexp);

        GameData.selectUnitData = selectUnit;


        RandLevelUpUI.AdExp = addExp;
        // A DbFlg of 1 sets the result screen's title sprite and double flag; any other value
        // leaves both untouched here.
        if (dbBonus == 1)
        {
            GetFreshUnitUI.TitleSpriteName = "Hero_37";
            RandLevelUpUI.DoubleFlag = true;
        }
        #endregion

        UnitUiManager.ComeBackFocus = selectUnit;

        //정보 표기
        UnitUiManager.instance.SetUnitRefreshInfoText(selectUnit);
        #endregion


        SelectUnitObj.SetUnit(selectUnit);

        // Each material is deleted from the unit list and its icon destroyed; then the list is
        // emptied and the totals recomputed to zero.
        for (int i = 0; i < RefUnitObj.Count; i++)
        {
            UnitData addData = RefUnitObj[i].unitdata;
            if (addData != null)
            {
                UnitUiManager.instance.DeleteUnit(addData);
                GameObject.Destroy(RefUnitObj[i].gameObject);
            }
        }

        RefUnitObj.Clear();
 
        SetInfoText();
        UnitUiManager.instance.SetUnitRefreshInfoText(selectUnit);

        // This panel is dismissed and the level-up result UI is opened in its place.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.UnitRandLeveupUpUI, SoundIndex.menu_button_1);

    }

    #region 유닛 해제
    /// <summary>
    /// Destroys the icons that hold unit data and empties the list; the units stay in the player's
    /// collection.
    /// </summary>
    private void DeleteRefUnit()
    {
        for (int i = 0; i < RefUnitObj.Count; i++)
        {
            UnitData addData = RefUnitObj[i].unitdata;
            if (addData != null)
            {
                GameObject.Destroy(RefUnitObj[i].gameObject);
            }
        }

        RefUnitObj.Clear();

    }
    #endregion
    #endregion
}
