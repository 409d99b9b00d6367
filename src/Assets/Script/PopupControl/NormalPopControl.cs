// The common popup (PopUpUI.Normal): title text or title image, text, cost or reward points, OK or Yes/No.
using UnityEngine;

/// <summary>
/// PopUpManager calls initPopUp right after instantiating, so the contents are set before Start
/// hooks the buttons and plays the grow.
/// </summary>
public class NormalPopControl : PopupControl
{
	public tk2dUIItem btn_OK;
	public tk2dUIItem btn_Yes;
	public tk2dUIItem btn_No;
	public tk2dTextMesh titleText;
	public tk2dSprite titleSprite;
	public TextLabel infoText;
	public GameObject pointObj;
	public tk2dSprite pointIcon;
	public tk2dTextMesh pointText;
	public GameObject topBG;

	void Start()
	{
		btn_OK.OnClick += TouchOkButton;
		btn_Yes.OnClick += TouchYesButton;
		btn_No.OnClick += TouchNoButton;
		// Hands the Yes button to TutoManager under the number 28.
		TutoManager.instance.AddTutoBtn(28, btn_Yes.gameObject);
		BringIn();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		// type keeps only the Notice and Choise bits; exactly Choise shows Yes/No, and any other
		// value shows OK.
		bool bChoise = m_popupData.type == PopupType.Choise;
		btn_OK.gameObject.SetActive(!bChoise);
		btn_Yes.gameObject.SetActive(bChoise);
		btn_No.gameObject.SetActive(bChoise);

		titleSprite.gameObject.SetActive(m_popupData.isImageTitle);
		titleText.gameObject.SetActive(!m_popupData.isImageTitle);
		if (m_popupData.isImageTitle)
			titleSprite.SetSprite(m_popupData.title);
		else
			titleText.text = m_popupData.title;
		infoText.text = m_popupData.text;

		// Reads oriType, because type has dropped these bits. Example: Choise|PointShow (10) gives
		// type 2, and 10 & 24 = 8, so the points show.
		bool bPoint = (m_popupData.oriType & (PopupType.PointShow | PopupType.GetPointShow)) != 0;
		pointObj.SetActive(bPoint);
		if (bPoint)
		{
			pointIcon.SetSprite(UserMain.instance.GetSpriteName(m_popupData.pointType));
			pointText.text = UtilMain.NumAddComma(m_popupData.point);
		}
		// The top background shows only when TopBGShow was passed.
		topBG.SetActive((m_popupData.oriType & PopupType.TopBGShow) != 0);
	}
}
