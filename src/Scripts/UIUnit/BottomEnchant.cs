/*
 * Drives the reinforce panel: one target unit icon, one material unit icon, a success-chance
 * readout, a gold price and a confirm button. Init loads the currently selected unit as the target
 * and clears the material. Each later pick goes through SetRefUnit, which validates or toggles it
 * and recomputes the chance through SetPercentText. Confirming runs local checks and sends the
 * request to the server. The reply updates money and the bonus rate, and a coroutine plays the
 * effect, applies a success, deletes the material and turns input back on.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using System;

public class BottomEnchant : BottomUIBase {

    public GameObject FailObject;

    public tk2dUIItem RefSelectBtn;
    public tk2dUIItem RefBotton;

    private UnitIconObj SelectUnitObj;
    private UnitIconObj RefUnitObj;
    
    public TextMesh Price_Text;
    
    public TextMesh PercentText;
    public TextMesh PlusPercentText;
    public TextMesh FailPercentText;
    /// <summary>
    /// Gold cost from SetPrice; TouchRef checks it against the player's game money before sending.
    /// </summary>
    private int PriceSave = 0;
    /// <summary>
    /// Index 0 parents the target icon and index 1 the material icon.
    /// </summary>
    public Transform[] ParentTrans;

    private int m_nPercent; // 강화확률 저장용

    public tk2dSprite ArrowSprite;

    void Start()
    {
        // The first button takes the list's current selection as the material; the second starts
        // the reinforce request.
        RefSelectBtn.OnClick += TouchRefSelect;
        RefBotton.OnClick += TouchRef;
        TextTip.text = TextData.UnitUI[0];
    }

    void Update()
    {
        CheckUnitSelectChange();
        UpdateCheckTipBox();
    }

    public override void ChoiceUnit(UnitData _unit)
    {
        // Choosing a unit in the list counts as picking it as the material, so SetRefUnit may
        // refuse it or toggle it off.
        SetRefUnit(_unit);
        base.ChoiceUnit(_unit);
    }

    public override void Init()
    {
        base.Init();

        var selectunit = UnitUiManager.instance.SelectUnitData;

        // Icons are created once and reused by later Init calls.
        if (SelectUnitObj == null)
        {
            SelectUnitObj = CreatePrefab(ParentTrans[0]);
            SelectUnitObj.AddColider(TouchSelectUnit);
        }

        // AdMonRefR is divided by 100 with integer division, so 250 shows as 2.
        PlusPercentText.text = string.Format(TextData.UnitUI[30], selectunit.AdMonRefR / 100);

        FailPercentText.text = string.Empty;

        SelectUnitObj.SetUnit(selectunit);
        BtnAni.SetStop(true);

        // Clearing the material also resets the arrow, the button animation, the chance text and
        // the choice icons.
        SetRefUnit(null);
        FailObject.SetActive(false);


        SetChoiceImageCheck(UnitUiManager.instance.SelectUnitData);
        SetPrice();
        
    }

    private void SetPrice()
    {
        var selectunit = SelectUnitObj.unitdata;

        // The price grows with the target's reinforce level: sellPrice 1000 at reinforce 2 gives
        // 1000 × 3 × 0.3 = 900, truncated to int.
        PriceSave = (int)( selectunit.sellPrice * ((selectunit.reinforce + 1) * 0.3f));
        Price_Text.text = PriceSave.ToString();
    }

    public override void OutMenu()
    {
        base.OutMenu();
    }

    public override void RefalshChoiceIcon()
    {
        ChoiceImage(new UnitUiSelectData(SelectUnitObj, "CommonIcon_43"), new UnitUiSelectData(RefUnitObj, "CommonIcon_44"));
    }
    #region 초기화

    /// <summary>
    /// Validates and applies a material pick. Passing the target, or the unit already set as the
    /// material, clears the slot. Dark-attribute heroes, and non-hero units that are not of the
    /// Light design kind, are refused with an alert and leave the slot as it was.
    /// </summary>
    private void SetRefUnit(UnitData _unitData)
    {
        //대상과 재료가 같으면 재료를 초기화
        if (SelectUnitObj.unitdata == _unitData)
        {
            _unitData = null;
        }

        if (_unitData != null && _unitData.unitType == UnitType.Hero && _unitData.unitAtt  == Att.DARK)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[32]);
            return ;
        }

        if (RefUnitObj == null)
        {
            RefUnitObj = CreatePrefab(ParentTrans[1]);
            RefUnitObj.AddColider(TouchRefUnit);
        }


        // Picking the current material again toggles it off.
        if (RefUnitObj.unitdata == _unitData)
        {
            _unitData = null;
        }

        //재료는 재료캐릭, 적비행캐릭만 가능.
        if (_unitData != null && _unitData.unitType != UnitType.Hero && _unitData.table.DesignKind != (int)DESIGN_KIND.Light)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[26]);
            return;
        }

        // The arrow sprite and the button animation show whether a material is set.
        ArrowSprite.SetSprite(_unitData == null ? "Hero_05" : "CommonIcon_53");
        BtnAni.SetStop(_unitData == null);

        RefUnitObj.SetUnit(_unitData);
        SetPercentText();

        RefalshChoiceIcon();
    }
#endregion

    private void SetPercentText()
    {
        // No chance is shown when there is no material or the target is already at max reinforce.
        if (RefUnitObj == null ||
            RefUnitObj.unitdata == null ||
            SelectUnitObj.unitdata.CheckMaxReinfore)
        {
            PercentText.text = string.Empty; 
            FailPercentText.text = string.Empty;
            
            
           
            return;
        }
        
        m_nPercent = 0;
        
        var mainUnit = SelectUnitObj.unitdata;
        var addUnit = RefUnitObj.unitdata;

        // 레어
        m_nPercent = (addUnit.starNum - mainUnit.starNum) * 30 + 15;
        //강화등급
        m_nPercent += addUnit.level / 5;
        // 강화치
        m_nPercent += addUnit.reinforce * 2;

        //강화테이블
        var uiref = TableDataManager.instance.GetUnitRefData(mainUnit.starNum);
        // The table is indexed by the target's current reinforce, so it needs an entry for each
        // reinforce level below the maximum.
        m_nPercent += uiref.sucessPercent[mainUnit.reinforce] / 100;


        // 적비행 카드 일때 부가적 설정
        if (addUnit.unitType != UnitType.Hero && addUnit.table.DesignKind == (int)DESIGN_KIND.Light)
        {
            m_nPercent += (int)(+((addUnit.starNum + 1) * 10));
        }
     
        m_nPercent += SelectUnitObj.unitdata.AdMonRefR / 100;



        if (m_nPercent < 0)
            m_nPercent = 0;
        else if (m_nPercent > 100)
            m_nPercent = 100;

        PercentText.text = string.Format(TextData.ShopText[22], m_nPercent);

        // The shown value is 30% of the chance, rounded up: 86 × 0.3 = 25.8 shows as 26.
        int fail = (int)Mathf.Ceil(m_nPercent * 0.3f); 

        FailPercentText.text = string.Format(TextData.UnitUI[31], fail);

    }

    #region 선택 이미지
    public override void SetChoiceImageCheck(UnitData _unit)
    {
        base.SetChoiceImageCheck(_unit);

        // Index 0 marks the target, 2 the current material and 1 any other unit.
        if (SelectUnitObj.unitdata == _unit)
        {
            SetChoiceImage(0);
        }
        else if (RefUnitObj.unitdata== _unit)
        {
            SetChoiceImage(2);
        }
        else
            SetChoiceImage(1);
    }

    #endregion

    #region 합성대상 선정
    private void TouchRefSelect()
    {
        SetRefUnit(UnitUiManager.instance.SelectUnitData);
    }
    #endregion

    #region 합성버튼
    /// <summary>
    /// Sends the request only after every local check passes, in this order: target present,
    /// material present, positive chance, material not in the party, enough game money.
    /// </summary>
    private void TouchRef()
    {
        if (SelectUnitObj.unitdata == null)
        {
            //합성 불가능
            return;
        }
        if (RefUnitObj.unitdata == null)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[8]);
            return;
        }


        if (m_nPercent <= 0)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[11]); //속성이 다르거나, 적비행&주인공 강화 불가.
            return;
        }

        //장착한 유닛이면 불가능
        if (UserMain.instance.isPartyUnit(RefUnitObj.unitdata.unitIndex))
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[6]);
            return;
        }

        //공봉코인 체크
        if (!UserMain.instance.checkPlayerPoint(MoneyType.Game, PriceSave))
        {
            return;
        }
    
        NetManager.instance.SendUnitLevelUp(SelectUnitObj.unitdata, RefUnitObj.unitdata, receiveWebData);

    }
    void receiveWebData(Dictionary<string, object> _data)
    {
        // Any nonzero ResultCode shows a network alert with the request name and code, and nothing
        // else from the reply is applied.
        int ResultValue = JsonDecode.toInt("ResultCode", _data);

        if (ResultValue != 0)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.MonRef, ResultValue));
            return;
        }

        // 강화 시작.
        SoundManager.instance.playFxSound(SoundIndex.unit_start);

        // The server-sent amount goes to updateSeverPoint; PriceSave is not subtracted locally.
        var money = System.Convert.ToInt64(_data["ItNum"]);
        UserMain.instance.updateSeverPoint(MoneyType.Game, money); //공봉코인 제거.

        // A RefFlg of 1 means success; any other value takes the failure path.
        int isSuccess = System.Convert.ToInt32(_data["RefFlg"]);

        // 추가된 PackIndex가있다면 반영.
        UserMain.instance.set_EquipmentData(_data);


        // The target's bonus rate is taken from the reply whether or not the attempt succeeded,
        // and PlusPercentText is refreshed from it after the effect.
        SelectUnitObj.unitdata.AdMonRefR = JsonDecode.toInt("AdMonRefR", _data);

        StartCoroutine(EnchantEffectFlow(isSuccess == 1));
    }

    /// <summary>
    /// Places the effect at a fixed offset in front of the target icon.
    /// </summary>
    private GameObject CreatEnchantEffect(string _path, float _size)
    {
        var go = CreatEnchantEffect(_path);
        go.transform.position = SelectUnitObj.transform.position + new Vector3(13, 5, -100);

        return go;
    }
    private GameObject CreatEnchantEffect(string _path)
    {
        // Effects are loaded by name from Resources under the unit effect folder, then parented to
        // this panel at unit scale on the GUI layer.
        _path = string.Format("Effect_Kakao/Unit/{0}", _path);
        GameObject effect = Instantiate(Resources.Load(_path))as GameObject;

        Transform tr = effect.transform;

        tr.parent = this.transform;
        tr.localScale = Vector3.one;
        effect.layer = LayerMask.NameToLayer(TextData.GUILayer);
        return effect;
    }

    IEnumerator EnchantEffectFlow(bool _Success)
    {

        // Input stays off through the two-second wait and the result handling, and comes back on
        // before any result UI opens.
        tk2dUIManager.Instance.InputEnabled = false;
        var _effect = CreatEnchantEffect("Ganghwa_ing", 500);
        _effect.transform.position = SelectUnitObj.transform.position + new Vector3(0, 5, -20);

        //강화 시작

        yield return new WaitForSeconds(2.0f);

      

        if (_Success)
        {
            // OldInfo is read before reinforce is incremented, so it holds the info from before
            // the success.
            UnitEnchantResultUI.OldInfo = SelectUnitObj.unitdata.GetInfoText();

            SelectUnitObj.unitdata.reinforce++;
            SelectUnitObj.unitdata.reset_UnitData();  //강화치 표시

            UnitUiManager.instance.ReLoadModel(SelectUnitObj.unitdata);
            UnitUiManager.instance.SetUnitRefreshInfoText(SelectUnitObj.unitdata);
    
            SelectUnitObj.SetUnit(SelectUnitObj.unitdata);
            MissionManager.instance.MissionCntCheck(MissionType.MonRefCnt, SelectUnitObj.unitdata.reinforce);
            SoundManager.instance.playFxSound(SoundIndex.unit_success1);
        }
        else
        {
            FailObject.SetActive(true);
            SoundManager.instance.playFxSound(SoundIndex.equip_fail);

            // The fail banner starts just above the icon, slides up over one second and hides
            // itself when the tween completes.
            FailObject.transform.localPosition = new Vector3(0, 13, -30);

            TransAni.position(FailObject).set(new Vector3(0, 230, -30), 1.0f, _trnas =>
                { 
                    FailObject.SetActive(false);
                    //합성에 실패했습니다.
                });
            
            // Inside this branch _Success is false, so the failure effect is the one created.
            _effect =  CreatEnchantEffect(_Success ? "Ganghwa_Success" : "Ganghwa_Failure", 500);
            _effect.transform.position = SelectUnitObj.transform.position + new Vector3(0 , 0, -20);
        }

        // Both mission counters go up on every attempt, whether it succeeded or failed.
        MissionManager.instance.AddMissionCntCheck(MissionType.UnitLvCnt, 1);
        //data mission
        MissionManager.instance.AddDateMissionCntCheck(DateMissionType.Unit_LevelUp, 1);

        // enchant increment
        PlusPercentText.text = string.Format(TextData.UnitUI[30], SelectUnitObj.unitdata.AdMonRefR / 100);
        
        //합성재료 제거
        UnitUiManager.instance.DeleteUnit(RefUnitObj.unitdata);
        // After the material is deleted from the unit list, the slot is cleared, which also resets
        // the arrow and the chance text.
        SetRefUnit(null);

        tk2dUIManager.Instance.InputEnabled = true;

        // On success the price is recomputed for the new level and the result UI replaces this
        // panel. A target that has reached max reinforce also leaves through TouchOutButton.
        if (_Success)
        {
            GameData.selectUnitData = SelectUnitObj.unitdata;
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.UnitEnchantResultUI, SoundIndex.menu_button_1);

            SetPrice();

            if (SelectUnitObj.unitdata.CheckMaxReinfore)
            {
                TouchOutButton();
            }
        }
        else
        {
            //강화창이 사라지면서 기존에 돌던 뷰는 멈추지만 강화성공만 하고나가면 다른 유닛을 눌러도 미션창이 등장하지 않았음.
            //강화실패했을때는 강화창이 닫히지 않으니까 체크해서 이동시켜줘야 함.
            MissionManager.instance.CheckMissionSuccess();
        }
    }
    #endregion

    #region 유닛 클릭
    /// <summary>
    /// Tapping either icon scrolls the unit list to that icon's unit.
    /// </summary>
    private void TouchSelectUnit()
    {
        if (SelectUnitObj != null)
        {
            UnitUiManager.instance.MoveScrollPos(SelectUnitObj.unitdata);
        }
    }
    private void TouchRefUnit()
    {
        if (RefUnitObj != null)
        {
            UnitUiManager.instance.MoveScrollPos(RefUnitObj.unitdata);
        }
    }
    
    #endregion
}
