// Opens the game's popups (one prefab per PopUpUI under K_UI/PopupUi/), keeps them stacked and closes them.
using UnityEngine;
using System.Collections.Generic;

public class PopUpManager : MonoBehaviour
{
	const string PopUpPath = "K_UI/PopupUi/";

	static PopUpManager popMain = null;
	public static PopUpManager instance
	{
		get
		{
			if (popMain == null)
				popMain = FindObjectOfType(typeof(PopUpManager)) as PopUpManager;
			return popMain;
		}
	}

	// sound of the next popup that opens
	public SoundIndex openFx = SoundIndex.NONE;

	List<PopupControl> m_popList = new List<PopupControl>();

	public void addPopDialog(PopUpUI _ui, PopupData _data)
	{
		GameObject obj = Instantiate(Resources.Load(PopUpPath + _ui)) as GameObject;
		Transform tr = obj.transform;
		tr.parent = transform;
		tr.localPosition = new Vector3(0, 0, -50f * (m_popList.Count + 1));
		tr.localScale = Vector3.one;

		PopupControl pop = obj.GetComponent<PopupControl>();
		m_popList.Add(pop);
		pop.initPopUp(_data);

		if (openFx != SoundIndex.NONE)
			SoundManager.instance.playFxSound(openFx);
		openFx = SoundIndex.NONE;
	}

	public void addAlertPopDialog(string _msg)
	{
		addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, null, _msg));
	}

	// network failure: OK restarts the game from the title
	public void addNetworkAlertPopDialog(string _msg)
	{
		addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, null, _msg, Main.instance.NetErrorReLogin));
	}

	// server down (emergency notice): OK quits
	public void addServerDiePopDialog(string _msg)
	{
		addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, null, _msg, Main.instance.NetErrorServerDie));
	}

	// not enough points: offers the shop that sells them
	public void addPointBuyPopDialog(MoneyType _type, int _lackPoint)
	{
		string msg = string.Format(TextData.PopUpText[11], TextData.UserPointText[(int)_type], _lackPoint);
		if (_type != MoneyType.Game && _type != MoneyType.Cash && _type != MoneyType.Stamina && _type != MoneyType.ActPw)
		{
			addAlertPopDialog(msg);
			return;
		}
		addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, null, msg, delegate(PopResult _result, object _param)
		{
			if (_result == PopResult.Yes)
				UIManager.instance.MoveCashShopUI(_type);
		}));
	}

	// friend request results: an error status shows its message, success shows FriendText[_textIdx] if given
	public bool ShowFriendResultPop(int _status, int _textIdx = -1)
	{
		if (_status != 0)
		{
			NetManager.instance.ResultCodeErrPopup(_status);
			return false;
		}
		if (_textIdx >= 0)
			addAlertPopDialog(TextData.FriendText[_textIdx]);
		return true;
	}

	public void MenuShopMove(UI_InfoType _infoType)
	{
		releaseAllPopUp();
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(_infoType, SoundIndex.menu_button_1);
	}

	public int get_PopNum()
	{
		return m_popList.Count;
	}

	// closes without an answer
	public void releaseLastPopUp()
	{
		if (m_popList.Count > 0)
			releasePopUp(m_popList[m_popList.Count - 1]);
	}

	public void releaseAllPopUp()
	{
		for (int i = m_popList.Count - 1; i >= 0; i--)
			releasePopUp(m_popList[i]);
	}

	public bool releasePopUp(PopupControl _pop)
	{
		if (!m_popList.Remove(_pop))
			return false;
		_pop.Release();
		Destroy(_pop.gameObject);
		return true;
	}
}
