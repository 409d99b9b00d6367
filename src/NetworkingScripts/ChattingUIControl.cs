// The chat window over NetSockets (channel, guild and whisper lists, server notices) and the debug message log.
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ChattingUIControl : MonoBehaviour
{
	const int ShowLineNum = 10;

	public static ChattingUIControl instance = null;
	public static bool AddDebugFlag = false;

	public GameObject ChattingParent;	// the whole chat; off when the chat server is not used
	public GameObject ChatWindow;		// the message list, opened by OpenButton
	public tk2dUIItem OpenButton;
	public tk2dUIItem CloseButton;
	public tk2dUIItem SendButton;
	public tk2dUIItem[] TabButton;		// index = ChattingKind: 0 channel, 1 whisper (SecretTalk), 2 guild
	public TextLabel ChatText;
	public TextLabel NoticeText;

	int m_nTab = 0;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		OpenButton.OnClick += TouchOpenButton;
		CloseButton.OnClick += TouchCloseButton;
		SendButton.OnClick += TouchSendButton;
		for (int i = 0; i < TabButton.Length; i++)
			TabButton[i].OnClickUIItem += TouchTabButton;
		ChatWindow.SetActive(false);
		NetSockets.instance.SetChattingMessageReturn(ReceiveMessage, ReceiveNotice);
	}

	// shows (true) or hides (false) the chat with its screen: shown in the menus, hidden on the title and result screens
	public void hideAll(bool _bShow)
	{
		gameObject.SetActive(_bShow);
	}

	public void AddDebugMsg(string _msg)
	{
		if (!AddDebugFlag)
			return;
		NetSockets.instance.ChattingListAdd(NetSockets.instance.ChanelData, _msg);
		refreshText();
	}

	void ReceiveMessage(string _msg)
	{
		refreshText();
	}

	void ReceiveNotice(string _msg)
	{
		NoticeText.text = _msg;
	}

	void TouchOpenButton()
	{
		ChatWindow.SetActive(true);
		refreshText();
	}

	void TouchCloseButton()
	{
		ChatWindow.SetActive(false);
	}

	void TouchTabButton(tk2dUIItem _item)
	{
		m_nTab = System.Array.IndexOf(TabButton, _item);
		refreshText();
	}

	// the message is typed in the input popup; a whisper is "nickname message"
	void TouchSendButton()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, new PopupData(PopupType.Choise, string.Empty, string.Empty, SendPopResult));
	}

	void SendPopResult(PopResult _result, object _param)
	{
		string msg = _param as string;
		if (_result != PopResult.Yes || string.IsNullOrEmpty(msg))
			return;
		ChattingKind kind = (ChattingKind)m_nTab;
		if (kind == ChattingKind.SecretTalk)
		{
			int space = msg.IndexOf(' ');
			if (space > 0)
				NetSockets.instance.SendSecretMessage(msg.Substring(0, space), msg.Substring(space + 1));
		}
		else
		{
			NetSockets.instance.ChattingMessageSend((m_nTab == 0) ? NETKIND.CHANEL_MESSAGE : NETKIND.GUILD_MESSAGE, msg);
		}
	}

	void refreshText()
	{
		if (!ChatWindow.activeSelf)
			return;
		List<string> list = NetSockets.instance.GetListData((ChattingKind)m_nTab);
		StringBuilder sb = new StringBuilder();
		for (int i = System.Math.Max(0, list.Count - ShowLineNum); i < list.Count; i++)
			sb.Append(list[i]).Append('\n');
		ChatText.text = sb.ToString();
	}
}
