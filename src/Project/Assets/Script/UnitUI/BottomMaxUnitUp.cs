/*
 * Drives the bottom panel for raising a unit's break limit by using up a second reference unit of
 * the same group and star grade. Init shows the selected unit, prices the upgrade and filters the
 * shared unit list down to matching units; choosing a unit from that list toggles it into the
 * reference slot. The upgrade button checks the reference, party membership and gold, asks for
 * confirmation, then sends the request. On success the server's gold and break-limit values are
 * applied, the reference unit is deleted and the result screen opens. OutMenu restores the full,
 * normally sorted list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BottomMaxUnitUp : BottomUIBase {

    public tk2dUIItem RefSelectBtn;

    public TextMesh Price_Text;

    public Transform[] TransParent ;
    public tk2dUIItem MaxUpBtn;

    UnitIconObj SelectUnitObj;
    UnitIconObj RefUnitObj;
    
    int Price;
    public tk2dSprite ArrowSprite;

    void Start()
    {
        MaxUpBtn.OnClick += TouchMaxUpUnit;
        RefSelectBtn.OnClick += TouchRefSelect;
        
        this.TextTip.text = TextData.UnitUI[2];
    }
    
    void Update()
    {
        UpdateCheckTipBox();
        CheckUnitSelectChange();
    }

    public override void Init()
    {
        base.Init();
        BtnAni.SetStop(true);
        if (SelectUnitObj == null)
        {
            SelectUnitObj = CreatePrefab(TransParent[0]);
        }
        SelectUnitObj.SetUnit(UnitUiManager.instance.SelectUnitData);
        SetPriceUi(UnitUiManager.instance.SelectUnitData);
        SetRefUnit(null);
        ReListSort();
        SetChoiceImageCheck(UnitUiManager.instance.SelectUnitData);
    }

    void SetPriceUi(UnitData _selectUnit)
    {
        // Cost grows with each break-limit level already reached, e.g. sellPrice 1000 at
        // BreakLimit 2 gives 1000 * 3 = 3000 gold.
        Price = _selectUnit.sellPrice * (_selectUnit.BreakLimit + 1);
        // A smaller font is used once the price reaches seven digits (1,000,000 and up), so the
        // comma-formatted text still fits.
        Price_Text.characterSize = Price > 999999 ? 9 : 10;
        Price_Text.text = UtilMain.NumAddComma(Price);
    }

    public override void ChoiceUnit(UnitData _unitData)
    {
        SetRefUnit(_unitData);
        base.ChoiceUnit(_unitData);
    }

    public override void OutMenu()
    {
        base.OutMenu();
        ListOriginalSet();

    }
    public override void RefalshChoiceIcon()
    {
        ChoiceImage(new UnitUiSelectData(SelectUnitObj, "CommonIcon_43"), new UnitUiSelectData(RefUnitObj, "CommonIcon_44"));
    }


    /// <summary>
    /// A null argument clears the slot. Passing the selected unit also clears it, and passing the
    /// unit already in the slot acts as a toggle that removes it. The arrow sprite and the button
    /// animation show whether a reference is set.
    /// </summary>
    void SetRefUnit(UnitData _unitData)
    {
        if (SelectUnitObj.unitdata == _unitData)
        {
            _unitData = null;
        }

        if (RefUnitObj == null)
        {
            // The reference icon is created lazily, so this method also builds it on the first
            // Init call.
            RefUnitObj = CreatePrefab(TransParent[1]);
        }
        if (RefUnitObj.unitdata == _unitData)
        {
            _unitData = null;
        }
        ArrowSprite.SetSprite(_unitData == null ? "Hero_05" : "CommonIcon_53");


        BtnAni.SetStop(_unitData == null);
        RefUnitObj.SetUnit(_unitData);
        RefalshChoiceIcon();
    }

    void AlertPopResult(PopResult res, object o)
    {

    }

    void TouchRefSelect()
    {
        SetRefUnit(UnitUiManager.instance.SelectUnitData);
    }


    void TouchMaxUpUnit()
    {
        if (RefUnitObj == null || RefUnitObj.unitdata == null)
        {
            // No reference unit has been chosen yet.
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[8]);
            return;
        }
        // A unit that is in a party cannot be used up as the reference.
        if (UserMain.instance.isPartyUnit(RefUnitObj.unitdata.unitIndex))
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[6]);
            return;
        }

        if (!UserMain.instance.checkPlayerPoint(MoneyType.Game, Price))
        {
            return;
        }
        string _title = TextData.UnitUI[14];
        string _txt = string.Format(TextData.UnitUI[34], SelectUnitObj.unitdata.UnitUiLevelName, _title);

        // The popup shows the gold cost, and only a Yes answer sends the request.
        PopupData pData = new PopupData(PopupType.Choise | PopupType.PointShow, _title, _txt, MaxUpUnitPopResult);
        pData.pointType = MoneyType.Game;
        pData.point = Price;
        PopUpManager.instance.addPopDialog(PopUpUI.Normal, pData);
    }

    void MaxUpUnitPopResult(PopResult popResult, object param)
    {
        if (popResult == PopResult.Yes)
        {
            WebSendBrkLmt();
        }
    }

    public override void SetChoiceImageCheck(UnitData _unit)
    {
        
        base.SetChoiceImageCheck(_unit);

        // Non-Normal units get an alert after the base handling and no choice image. Otherwise,
        // image 0 marks the selected unit, 2 the reference unit and 1 any other unit.
        if (_unit.unitType != UnitType.Normal)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[22]);
            return;
        }
        if (SelectUnitObj.unitdata == _unit)
        {
            SetChoiceImage(0);
        }
        else if (RefUnitObj.unitdata == _unit)
        {
            SetChoiceImage(2);
        }
        else
        {
            SetChoiceImage(1);
        }
    }

    void ReListSort()
    {
        List<UnitUiObjData> unitList = UnitUiManager.instance.GetUnitListObj();

        int ChoiceGropID = SelectUnitObj.unitdata.groubID;
        int ChoiceStarNum = SelectUnitObj.unitdata.starNum; 

        // Units with the selected unit's group and star grade sort ahead of all others. Pairs that
        // share a group and grade, and pairs where neither matches, fall back to the manager's
        // normal ordering.
        unitList.Sort(new System.Comparison<UnitUiObjData>(
                     (UnitUiObjData _a, UnitUiObjData _b) =>
                     {
                         UnitData a = _a.data;
                         UnitData b = _b.data;
                         if (a.groubID == b.groubID && a.starNum == b.starNum)
                         {
                             return UnitUiManager.instance.SortList(_a, _b);
                         }
                         else if (a.groubID == ChoiceGropID && a.starNum == ChoiceStarNum)
                         {
                             return -1;
                         }
                         else if (b.groubID == ChoiceGropID && b.starNum == ChoiceStarNum)
                         {
                             return 1;
                         }
                         return UnitUiManager.instance.SortList(_a, _b);
                     }));

        int showCount = 0;
        for (int i = 0; i < unitList.Count; i++)
        {
            // Only units that match the selected unit's group and star grade stay visible, and the
            // scroll size is set from that count.
            if (unitList[i].data.groubID != ChoiceGropID || unitList[i].data.starNum != ChoiceStarNum)
            {
                unitList[i].SetActive(false);
            }
            else
            {
                unitList[i].SetActive(true);
                showCount++;
            }

        }
        UnitUiManager.instance.setListPosition();
        UnitUiManager.instance.SetScrollSize(showCount);
        UnitUiManager.instance.MoveScrollPos(SelectUnitObj.unitdata);
    }

    void ListOriginalSet()
    {
        List<UnitUiObjData> unitList = UnitUiManager.instance.GetUnitListObj();
        for (int i = 0; i < unitList.Count; i++)
        {
            unitList[i].SetActive(true);
        }

        UnitUiManager.instance.SortList();
        UnitUiManager.instance.setListPosition();
        UnitUiManager.instance.MoveScrollPos(SelectUnitObj.unitdata);
    }

    void WebSendBrkLmt()
    {
       // Both the upgraded unit and the reference unit go to the server, and the reply is handled
       // by ReceiveWebBrkLmt.
       NetManager.instance.SendUnitReinforce(SelectUnitObj.unitdata,RefUnitObj.unitdata, ReceiveWebBrkLmt);
    }

    private void ReceiveWebBrkLmt(Dictionary<string, object> _data)
    {
        int ResultCode = JsonDecode.toInt("ResultCode", _data);

        // Any nonzero result code aborts before local data is touched.
        if (ResultCode != 0)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.BrkLmt,ResultCode));
            return;
        }
        MissionManager.instance.AddMissionCntCheck(MissionType.BrkLmtCnt, 1);
        SoundManager.instance.playFxSound(SoundIndex.unit_start);

        UnitData _UpUnit = SelectUnitObj.unitdata;

        long Gold = JsonDecode.toLong("Gold", _data);
        // Gold and the new break-limit value are taken from the server reply rather than computed
        // locally.
        UserMain.instance.updateSeverPoint(MoneyType.Game, Gold);

        int addBrkLmt = JsonDecode.toInt("BrkLmtCnt", _data);
        SelectUnitObj.unitdata.SetBreakLimit(addBrkLmt);
        // Both units are stored for the result screen before the reference unit is deleted from
        // the list.
        UnitSumResultUI.RefUnit = new UnitData[] { _UpUnit, RefUnitObj.unitdata };


        UnitUiManager.instance.DeleteUnit(RefUnitObj.unitdata);
        UnitUiManager.instance.MoveScrollPos(_UpUnit);
        UnitUiManager.instance.SetUnitRefreshInfoText(_UpUnit);

        UserMain.instance.set_EquipmentData(_data);

        SelectUnitObj.SetUnit(_UpUnit);

        // The price is recalculated because BreakLimit has just changed.
        SetPriceUi(_UpUnit);

        #region [.히어로 최대치에 도달한 후에는 돌아가게 된다.]
        GameData.selectUnitData = _UpUnit;
        UnitSumResultUI.NetxtUi = UI_InfoType.UnitBrkLimResultUI;
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.BrkLimResultUI, SoundIndex.menu_button_1);
        // At break limit 3 or higher the panel closes instead of staying ready for another
        // upgrade.
        if (_UpUnit.BreakLimit >= 3)       {
            TouchOutButton();
        }
        #endregion
        UnitUiManager.instance.ReLoadModel(_UpUnit);
        // The reference slot is cleared, because the unit it held has been deleted.
        SetRefUnit(null);

    }

}
