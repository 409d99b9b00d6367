/*
 * Text-input popup that fills the title, message and optional default text, and shows an OK button
 * for Notice or a Yes/No pair for Choise. The typed text is sent along with the result. An
 * optional TextCheckDel can check the text before anything is sent.
 */
using UnityEngine;

public class InputPopControl : PopupControl
{
    public TextLabel TitleText;
    public TextLabel InfoText;
    public tk2dUIItem[] YesNoButton;
    public tk2dSprite[] YesNoButtonImage;
    public TextLabel InputText;
    public TextMesh DefaultText;
    void Start () {}
	void Update () {}

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);
        TitleText.text = _popupData.title;
        InfoText.text = _popupData.text;
        // The default text fills both the input field and its placeholder label.
        if(_popupData.InputBoxDefaultText != string.Empty)
        {
            InputText.text = _popupData.InputBoxDefaultText;
            DefaultText.text = _popupData.InputBoxDefaultText;
        }
        
        PopupType btType = _popupData.type;
        YesNoButton[0].OnClick += TouchOkButton;
        YesNoButton[0].gameObject.SetActive(btType == PopupType.Notice);
        // Button sprites change only when an image name is given; otherwise the prefab sprite
        // stays.
        if(_popupData.OkImgName != string.Empty)
        YesNoButtonImage[0].SetSprite(_popupData.OkImgName);

        YesNoButton[1].OnClick += TouchYesButton;
        YesNoButton[1].gameObject.SetActive(btType == PopupType.Choise);
        if (_popupData.YesImgName != string.Empty)
            YesNoButtonImage[1].SetSprite(_popupData.YesImgName);

        YesNoButton[2].OnClick += TouchNoButton;
        YesNoButton[2].gameObject.SetActive(btType == PopupType.Choise);
        if (_popupData.NoImgName != string.Empty)
        YesNoButtonImage[2].SetSprite(_popupData.NoImgName);
    }

    public override void TouchOkButton()
    {
        // Without a TextCheckDel, the OK result is sent at once. Otherwise the checker gets
        // OkResult as its callback, may answer later, and a false answer sends nothing.
        if (m_popupData.TextCheckDel == null)
        {
            OkResult(true);
            return;
        }
        //TouchYesButton 대신 TouchOkButton
        m_popupData.TextCheckDel(InputText.text, OkResult);
    }

	protected override void TouchNoButton()
	{
		// For popups whose original type includes the InviteNick flag, and only when text was
		// typed, No first asks for confirmation and closes only if that is answered Yes.
		if((m_popupData.oriType & PopupType.InviteNick) != 0 && !string.IsNullOrEmpty(InputText.text))
		{
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, TextData.TitleText[(int)TextValue.EventTitle], TextData.TitleText[(int)TextValue.FriendCallBackFromNo], inviteFriendCheckPopDel));
		}
		else
		{
			base.TouchNoButton();
		}
	}

    void inviteFriendCheckPopDel(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            base.TouchNoButton();
        }
    }

    void OkResult(bool _check)
    {
        if (_check)
        {
            sendPopResult(PopResult.OK, InputText.text);
        }
    }

    public override void TouchYesButton()
    {
        // This follows the same check path as OK but sends a Yes result.
        if (m_popupData.TextCheckDel == null)
        {
            YesResult(true);
            return;
        }
        m_popupData.TextCheckDel(InputText.text, YesResult);
    }

    void YesResult(bool _check)
    {
        if (_check)
        {
            sendPopResult(PopResult.Yes, InputText.text);
        }
    }
}
