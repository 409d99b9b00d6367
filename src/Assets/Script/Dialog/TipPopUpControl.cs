/*
 * Shows a tip image chosen from flags in the popup's original type, and reports PopResult.OK with
 * that tip type when confirmed. The OK button appears for Notice popups, and Yes and No appear for
 * Choise popups.
 */
using UnityEngine;

//팁관련 팝업.
public class TipPopUpControl : PopupControl
{

    public tk2dUIItem btn_OK;
    public tk2dUIItem btn_Yes;
    public tk2dUIItem btn_No;
    public tk2dSpriteFromTexture texture;

    public TipPopupType tipType;

    void Start()
    {
        // OK is wired to TouchYesButton and Yes to TouchOkButton. Both overrides send PopResult.OK
        // with tipType, so either button reports the same result.
        btn_OK.OnClick += this.TouchYesButton;
        btn_Yes.OnClick += this.TouchOkButton;
        btn_No.OnClick += this.TouchNoButton;
        BringIn();
    }

    public override void TouchYesButton()
    {
        sendPopResult(PopResult.OK, tipType);
    }

    public override void TouchOkButton()
    {
        sendPopResult(PopResult.OK, tipType);
    }

    //팝업 정보 셋팅.
    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);

        btn_OK.gameObject.SetActive(m_popupData.type == PopupType.Notice);
        btn_Yes.gameObject.SetActive(m_popupData.type == PopupType.Choise);
        btn_No.gameObject.SetActive(m_popupData.type == PopupType.Choise);

        Texture texResource = null;

        // Flags are checked in a fixed order and the first match wins. For example, with both
        // Tip_Summon and Tip_Party set the tip is Summon, and no matching flag falls back to
        // LevelUp.
        if ((m_popupData.oriType & PopupType.Tip_Cube) > 0)
        {
            //큐브 했을때.
            tipType = TipPopupType.Cube;
        }
        else if ((m_popupData.oriType & PopupType.Tip_Summon) > 0)
        {
            //소환했을때.
            tipType = TipPopupType.Summon;
        }
        else if ((m_popupData.oriType & PopupType.Tip_Evolution) > 0)
        {
            //진화.
            tipType = TipPopupType.Evolution;
        }
        else if ((m_popupData.oriType & PopupType.Tip_Party) > 0)
        {
            //파티 설정 했을때
            tipType = TipPopupType.Party;
        }
        else if ((m_popupData.oriType & PopupType.Tip_SummonSilver) > 0)
        {
            tipType = TipPopupType.SummonSilver;
        }
        else if((m_popupData.oriType & PopupType.Tip_SkillLevel) > 0)
        {
            tipType = TipPopupType.SkillLevel;
        }
        else
        {
            //레벨업.
            tipType = TipPopupType.LevelUp;
        }

        // The texture name uses the enum's integer value, so reordering TipPopupType changes which
        // image loads. A texture that fails to load leaves the sprite as it was.
        string loadPath="TipTexture/Tip_" + (int)tipType;
        texResource = Resources.Load(loadPath) as Texture;

        if (texResource != null)
        {
            texture.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), texResource, tk2dBaseSprite.Anchor.MiddleCenter, transform);
        }
    }

    // 화면에서 나갈때 모든 자원들을 릴리즈 한다
    public override void Release()
    {
        base.Release();
        // Clears the runtime sprite built from the tip texture after the base release.
        texture.Clear();
    }
}
