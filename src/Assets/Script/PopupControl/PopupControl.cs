// Base of every popup: keeps its PopupData and hands the player's answer to the PopupData's callback after closing.
using UnityEngine;

public class PopupControl : MonoBehaviour
{
	protected PopupData m_popupData;

	public virtual void initPopUp(PopupData _popupData)
	{
		m_popupData = _popupData;
	}

	// opens with a short grow from 80% size
	public void BringIn()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.one * 0.8f;
		TransAni.Scale(gameObject).set(Vector3.one, 0.15f);
	}

	public virtual void TouchOkButton()
	{
		sendPopResult(PopResult.OK, null);
	}

	public virtual void TouchYesButton()
	{
		sendPopResult(PopResult.Yes, null);
	}

	protected virtual void TouchNoButton()
	{
		sendPopResult(PopResult.No, null);
	}

	protected void sendPopResult(PopResult _result, object _param)
	{
		if (!PopUpManager.instance.releasePopUp(this))
			return;
		if (m_popupData != null && m_popupData.resultDel != null)
			m_popupData.resultDel(_result, _param);
	}

	public virtual void Release()
	{
	}
}
