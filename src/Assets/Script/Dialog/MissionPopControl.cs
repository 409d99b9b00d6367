// Reward popup of missions and unit sets (PopUpUI.MissionSuccessPopup): grows open, shows its contents with a sound, shrinks away on OK.
using UnityEngine;

/// <summary>
/// Scales itself in Update instead of using BringIn, going Grow, Show, Shrink, End; the answer is
/// sent only once the shrink has finished.
/// </summary>
public class MissionPopControl : PopupControl
{
	const float SizeSpeed = 5f;

	public GameObject HideParent;	// contents, shown once fully open
	public tk2dUIItem btn_OK;
	public tk2dSprite titleSprite;
	public TextLabel infoText;
	public tk2dSprite pointIcon;
	public tk2dTextMesh pointText;

	public SoundIndex PopupSound = SoundIndex.menu_buy;
	/// <summary>
	/// initPopUp sets OPEN; nothing else in this class changes it.
	/// </summary>
	public MissionPopupState state;		// OPEN when (re)opened
	enum Step { Grow, Show, Shrink, End }
	Step m_step = Step.Grow;
	/// <summary>
	/// The scale factor, from 0 (hidden) to 1 (full size).
	/// </summary>
	float m_fSize = 0f;

	void Update()
	{
		SizeUpdate();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		HideParent.SetActive(false);
		state = MissionPopupState.OPEN;
		m_step = Step.Grow;
		transform.localScale = Vector3.zero;

		titleSprite.SetSprite(m_popupData.title);
		infoText.text = m_popupData.text;
		if (m_popupData.UnitSetData != null)
			infoText.text += "\n" + m_popupData.UnitSetData.info;
		pointIcon.SetSprite(UserMain.instance.GetSpriteName(m_popupData.pointType));
		pointText.text = UtilMain.NumAddComma(m_popupData.point);
	}

	protected void SizeUpdate()
	{
		switch (m_step)
		{
		case Step.Grow:
			// With SizeSpeed 5, a full grow takes 0.2 s; at 60 fps each frame adds about 0.083.
			m_fSize = System.Math.Min(1f, m_fSize + Time.deltaTime * SizeSpeed);
			transform.localScale = Vector3.one * m_fSize;
			if (m_fSize >= 1f)
			{
				m_step = Step.Show;
				HideParent.SetActive(true);
				// OK is hooked only once the popup is fully open, so taps while it grows do
				// nothing.
				btn_OK.OnClick += TouchOkButton;
				SoundManager.instance.playFxSound(PopupSound);
			}
			break;
		case Step.Shrink:
			m_fSize = System.Math.Max(0f, m_fSize - Time.deltaTime * SizeSpeed);
			transform.localScale = Vector3.one * m_fSize;
			if (m_fSize <= 0f)
			{
				m_step = Step.End;
				// sendPopResult removes and destroys the popup, then passes OK to the PopupData
				// callback.
				sendPopResult(PopResult.OK, null);
			}
			break;
		}
	}

	public override void TouchOkButton()
	{
		// Taps outside the Show step are ignored, so a second tap cannot restart the shrink.
		if (m_step != Step.Show)
			return;
		HideParent.SetActive(false);
		m_step = Step.Shrink;
	}
}
