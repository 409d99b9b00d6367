/*
 * Large information popup that shows either an OK button or a Yes/No pair depending on popup type,
 * a title as sprite or text, and the body text.
 */
using UnityEngine;

public class BigSizeInfoPopControl : PopupControl
{
    public tk2dUIItem btn_OK;
	public tk2dUIItem btn_Yes;
	public tk2dUIItem btn_No;	
	public tk2dSprite titleSprite;
	public TextMesh titleText;
	public TextLabel infoText;


	void Start () 
	{
		btn_OK.OnClick += TouchOkButton;
		btn_Yes.OnClick += TouchYesButton;
		btn_No.OnClick += TouchNoButton;
		
		// Button handlers are wired, and the popup is brought in, when the object starts.
		BringIn ();
	}

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);
		
        btn_OK.gameObject.SetActive(m_popupData.type == PopupType.Notice);
		btn_Yes.gameObject.SetActive(m_popupData.type == PopupType.Choise);
		btn_No.gameObject.SetActive(m_popupData.type == PopupType.Choise);

		// isImageTitle decides whether the title is used as a sprite name or as displayed text.
		titleSprite.gameObject.SetActive (m_popupData.isImageTitle);
		titleText.gameObject.SetActive (!m_popupData.isImageTitle);

		if(m_popupData.isImageTitle){
			titleSprite.SetSprite (m_popupData.title);
		}else{
			titleText.text = m_popupData.title;
		}
		infoText.text = m_popupData.text;
		// The body text wraps at width 460.
		infoText.maxWidth = 460;
    }
}
