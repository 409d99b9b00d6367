// The HTTP request of NetManager: its queued entry (NetData), its fields (PacketForm, posted as one JSON text) and result codes.
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

// Fields become one JSON object, posted as the form field "Data"; a session form (PacketForm(true)) adds UserID and SessionID
// when it is sent. A form without fields is sent as a GET.
public class PacketForm
{
	Dictionary<string, object> m_Data = new Dictionary<string, object>();
	bool m_bSession;
	string m_sJson = string.Empty;

	public PacketForm() { }
	public PacketForm(bool _bSession) { m_bSession = _bSession; }

	public void AddData(NetJsonKey _key, int _value) { m_Data[URLData.getKey(_key)] = _value; }
	public void AddData(NetJsonKey _key, long _value) { m_Data[URLData.getKey(_key)] = _value; }
	public void AddData(NetJsonKey _key, string _value) { m_Data[URLData.getKey(_key)] = _value; }
	public void AddData(NetJsonKey _key, char _value) { m_Data[URLData.getKey(_key)] = _value.ToString(); }
	public void AddData(NetJsonKey _key, int[] _value) { m_Data[URLData.getKey(_key)] = _value; }
	public void AddData(NetJsonKey _key, List<string> _value) { m_Data[URLData.getKey(_key)] = _value; }
	public void AddData(string _key, int _value) { m_Data[_key] = _value; }
	public void AddData(string _key, string _value) { m_Data[_key] = _value; }

	public void MakeJsonData()
	{
		if (m_bSession)
		{
			m_Data[URLData.getKey(NetJsonKey.UserID)] = UserMain.instance.UserID;
			m_Data[URLData.getKey(NetJsonKey.SessionID)] = URLData.SessionID;
		}
		m_sJson = Json.Serialize(m_Data);
	}

	public bool isPostData { get { return m_Data.Count > 0; } }

	public WWWForm form()
	{
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField(URLData.getKey(NetJsonKey.Data), m_sJson);
		return wwwForm;
	}
}

public class NetData
{
	public NetRequest type;
	public PacketForm data;
	public netReciveDataDel del;

	public NetData(NetRequest _type, PacketForm _data, netReciveDataDel _del)
	{
		type = _type;
		data = _data;
		del = _del;
	}

	public void Destroy()
	{
		data = null;
		del = null;
	}
}

public enum NetResult { ConnectFail }

// ResultCode values of the login replies (TitleManager); the reply handler is only called for 0 and the codes NetManager lets through.
public enum NetErr { OK = 0, NotExistGuest = 205, NotExistUser = 106, Fail_Token = 108, OK_Create = 213 }

public enum ProtocolErrorCheck { OK = 0 }

// PostData.msgIndex of the guild posts
public enum RC_POST { GUILD_INVITE = 100, GUILD_OUT = 101 }
