/*
 * Runs a bottom panel that raises the selected unit's skill level by one. ChangeSelectUnit, which
 * Init calls with the current selection, fills in the current and next-level skill text, the icons
 * and the gold price. A button tap checks the unit type and gold, then opens a confirm popup. A
 * Yes sends the level-up request. The reply updates gold, the unit and missions, then a coroutine
 * plays the effects and refreshes the panel. SkillUpData carries the tapped unit from the tap to
 * the reply and the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BottomSkillUp : BottomUIBase {
    public TextLabel SkillName;
    public TextLabel UpSkillName;
    public TextLabel NowSkillInfo;
    public TextLabel UpSkillInfo;

    public tk2dTextMesh NowSkillLv_Text;
    public tk2dTextMesh UpSkillLv_Text;

    public tk2dSprite SkillIcon;
    public tk2dSprite UpSkillIcon;

    public TextMesh Price_Text;
    /// <summary>
    /// Gold cost of the next skill level, set in ChangeSelectUnit and reused by TouchSkillUp for
    /// the gold check and the popup. It is 0 when no unit is selected.
    /// </summary>
    int Price;

    public tk2dUIItem SkillUp_Btn;



    public GameObject SkillUpScuccessIcon;

    public GameObject UpSkillInfoParent;

    /// <summary>
    /// Captured at tap time so that the reply and the coroutine work on that unit even if the
    /// selection changes meanwhile.
    /// </summary>
    UnitData SkillUpData;
    void Start()
    {

        this.TextTip.text = TextData.UnitUI[4];
        SkillUp_Btn.OnClick += TouchSkillUp;
    }

    void Update()
    {
        CheckUnitSelectChange();
        UpdateCheckTipBox();
    }
    public override void ChangeSelectUnit(UnitData _unitData)
    {
        if (_unitData == null)
        {
            NowSkillInfo.text = string.Empty;
            Price = 0;
            Price_Text.text = Price.ToString();
            return;
        }
        
        // At level 5 or above there is no next level to show, so the panel calls TouchOutButton
        // and fills nothing.
        if (_unitData.skillLevel >= 5) {
            TouchOutButton();
            return;
        }

        string spriteName = "SkillType" + _unitData.skillIconID;
        Price = TableDataManager.instance.GetSkillPrice(_unitData);
        Price_Text.text = Price.ToString();
        SkillData _skillData = TableDataManager.instance.skillData(_unitData.skillIndex);

        UiSettingSkillData(_skillData, _unitData.skillLevel, SkillName, NowSkillInfo);
        // D2 pads to two digits, so level 3 shows "Lv.03".
        NowSkillLv_Text.text = string.Format("Lv.{0:D2}", _unitData.skillLevel);
        this.SkillIcon.SetSprite(spriteName);
        // Only Normal units get the next-level block, which matches TouchSkillUp refusing other
        // types.
        UpSkillInfoParent.SetActive(_unitData.unitType == UnitType.Normal);
        if (_unitData.unitType == UnitType.Normal)
        {
            // This uses the same skill row as the current level and differs only in the level
            // passed on, so level 3 reads skillInfo(2) here and skillInfo(3) for the next level.
            SkillData _UpskillData = TableDataManager.instance.skillData(_unitData.skillIndex);
            if (_UpskillData != null)
            {
                UiSettingSkillData(_UpskillData, _unitData.skillLevel + 1, UpSkillName, UpSkillInfo);


                UpSkillLv_Text.text = string.Format("Lv.{0:D2}", _unitData.skillLevel + 1);
                UpSkillIcon.SetSprite(spriteName);
                UpSkillIcon.gameObject.SetActive(true);
            }
            else {
                UpSkillLv_Text.text = TextData.GlovalText[61];
                UpSkillIcon.gameObject.SetActive(false);
            }
        }

        
    }

    /// <summary>
    /// skillInfo takes a zero-based index, so the level is reduced by one. A null skill shows
    /// fallback text and an empty name.
    /// </summary>
    void UiSettingSkillData(SkillData _skill, int _SkillLevel,TextLabel _Name, TextLabel _info) {
        if (_skill != null)
        {
            _info.text = _skill.skillInfo(_SkillLevel-1);
        }
        else {
            _info.text = TextData.GlovalText[61];
        }
        _Name.text = _skill != null ? _skill.skillName : string.Empty;
        
        
    }



    public override void Init()
    {
        base.Init();


        Show_SelectIcon(false);
        SkillUpScuccessIcon.SetActive(false);

        ChangeSelectUnit(UnitUiManager.instance.SelectUnitData);
    }

    public override void OutMenu()
    {

        base.OutMenu();
    }

    void TouchSkillUp()
    {
        SkillUpData = UnitUiManager.instance.SelectUnitData;
        if (SkillUpData == null)
        {
            return;
        }
        if (SkillUpData.unitType != UnitType.Normal)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[23]);
            return;
        }
        // When the gold check fails, the method returns here before any popup is opened.
        if (!UserMain.instance.checkPlayerPoint(MoneyType.Game, Price))
        {
            return;
        }
        string _title = TextData.UnitUI[17];
            string _txt = string.Format(TextData.UnitUI[13], SkillUpData.UnitUiLevelName, _title);

        // The combined flags ask for a choice popup that also shows the cost. SkillUpUnitPopResult
        // receives the answer.
        PopupData pData = new PopupData(PopupType.Choise | PopupType.PointShow, _title, _txt, SkillUpUnitPopResult);
        pData.pointType = MoneyType.Game;
        pData.point = Price;
        PopUpManager.instance.addPopDialog(PopUpUI.Normal, pData);
    }

    void SkillUpUnitPopResult(PopResult popResult, object param)
    {
        if (popResult == PopResult.Yes)
        {
            // Only Yes sends the request. Any other result leaves everything unchanged.
            NetManager.instance.SendMonSkLvUp(SkillUpData, ReceiveSkillUp);
        }
    }

    void ReceiveSkillUp(Dictionary<string, object> _data)
    {
        int ResultCode = JsonDecode.toInt("ResultCode", _data);

        // A non-zero code shows an alert with the request and code and changes no local state.
        if (ResultCode != 0)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.MonSkLvUp, ResultCode));
            return;
        }

        long Gold = JsonDecode.toLong("Gold", _data);
        UserMain.instance.updateSeverPoint(MoneyType.Game, Gold);

        SkillUpData.SetSkillUp();
        // This runs after SetSkillUp, so the mission count receives the new level.
        MissionManager.instance.MissionCntCheck(MissionType.SkillUp, SkillUpData.skillLevel);

        StartCoroutine(EnchantEffectFlow());
    }

    IEnumerator EnchantEffectFlow()
    {
        // Input stays off through the 2.5-second effect so that a second tap can't start another
        // request.
        tk2dUIManager.Instance.InputEnabled = false;
        SoundManager.instance.playFxSound(SoundIndex.unit_start);
        GameObject _effect = CreatEnchantEffect("Ganghwa_ing", 500);
        _effect.transform.position = SkillIcon.transform.position + new Vector3(0, 5, -20);
        yield return new WaitForSeconds(2.5f);
        Destroy(_effect);


        _effect = CreatEnchantEffect("Ganghwa_Success", 500);
        _effect.transform.position = UpSkillIcon.transform.position + new Vector3(0, 0, -20);

        SoundManager.instance.playFxSound(SoundIndex.equip_success);

        SkillUpScuccessIcon.SetActive(true);
        SkillUpScuccessIcon.transform.localPosition = new Vector3(0, 380, -520);

        // Moves the success icon up 240 units over one second and hides it in the completion
        // callback.
        TransAni.position(SkillUpScuccessIcon).set(SkillUpScuccessIcon.transform.localPosition + new Vector3(0, 240, 0), 1, (Trans _trnas) =>
        {
            SkillUpScuccessIcon.SetActive(false);
        }

        );

        // Input is turned back on without waiting for the success animation to finish.
        tk2dUIManager.Instance.InputEnabled = true;

        // Redraws the panel with the raised level. If the level has reached 5, ChangeSelectUnit
        // closes the panel instead.
        ChangeSelectUnit(SkillUpData);
        MissionManager.instance.CheckMissionSuccess();
        
        
    }

    GameObject CreatEnchantEffect(string _path, float _size) {
        GameObject effect = CreatEnchantEffect(_path);
        return effect;
    }

    GameObject CreatEnchantEffect(string _path)
    {
        // Resources.Load paths are relative to a Resources folder and omit the extension.
        _path = string.Format("Effect_Kakao/Unit/{0}", _path);

        GameObject Effect = Instantiate(Resources.Load(_path)) as GameObject;
        Transform EffTransform = Effect.transform;
        EffTransform.parent = this.transform;
        // The scale is reset after parenting, so it is relative to this panel.
        EffTransform.localScale = Vector3.one;
        

        // Only the root object's layer is set here. Child objects keep their own layers.
        Effect.layer = LayerMask.NameToLayer(TextData.GUILayer);

        return Effect;
    }
}
