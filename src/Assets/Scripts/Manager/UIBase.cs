// Base of every screen that UIManager stacks: its type, shown by BringIn, hidden by Dismiss, released by backPopUp.
using UnityEngine;

public class UIBase : MonoBehaviour
{
	UI_Type m_uiType;
	UI_InfoType m_uiInfoType;

	protected bool m_bInit = false;
	protected bool m_bRun = false;

	public UI_Type uiType { get { return m_uiType; } }
	public UI_InfoType uiInfoType { get { return m_uiInfoType; } }

	public void set_BaseData(UI_Type _type, UI_InfoType _infoType)
	{
		m_uiType = _type;
		m_uiInfoType = _infoType;
	}

	public virtual void BringIn()
	{
		gameObject.SetActive(true);
	}

	public virtual void Dismiss()
	{
		gameObject.SetActive(false);
	}

	// the screen leaves the stack (it is destroyed next)
	public virtual void backPopUp()
	{
	}

	public virtual void refreshValue()
	{
	}
}
