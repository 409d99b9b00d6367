// Arena rank change popup (PopUpUI.RankingChangePopup): rank up or rank down art from PopupData.UpFlag.
using UnityEngine;

public class RankingChangePopControl : PopupControl
{
	public tk2dUIItem btn_OK;
	public GameObject upObj;
	public GameObject downObj;

	void Start()
	{
		btn_OK.OnClick += TouchOkButton;
		BringIn();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		upObj.SetActive(m_popupData.UpFlag);
		downObj.SetActive(!m_popupData.UpFlag);
	}
}
