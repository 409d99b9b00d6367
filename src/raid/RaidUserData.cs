// A raid room member (as the socket's MATCH_SET_USER lists it), the boss sync packet, and the raid result.
using UnityEngine;

public enum RaidResult { LOSE, WIN }

public class RaidUserData
{
	public int UserID;
	public string NickName = string.Empty;
	public UnitData unit;
	public int ResultDmg;
	public byte ItemOpenUIIndex;
	public ItemData GetItem;

	// nick name, then the leader unit block as NetSockets sent it (int32 length + UnitData.GetByteInfo)
	public void SetData(byte[] _data, ref int _index)
	{
		NETPACKET.OutPutVariable(_data, ref _index, ref NickName);
		int length = 0;
		NETPACKET.OutPutVariable(_data, ref _index, ref length);
		int end = _index + length;
		unit = length > 0 ? new UnitData(_data, ref _index) : null;
		_index = end;
	}
}

// Boss state sent by each player and relayed by the socket server: position, rotation, AI state. Hp comes from the server's own count.
public class RaidBossPacket
{
	Vector3 m_localPosition;
	Vector3 m_localEulerAngles;
	AIState m_AiState = AIState.IDLE;
	int m_nHp;

	public RaidBossPacket(UnitController _unit)
	{
		Transform trans = _unit.get_Obj().transform;
		m_localPosition = trans.localPosition;
		m_localEulerAngles = trans.localEulerAngles;
		m_AiState = _unit.get_AIState();
		m_nHp = (int)_unit.get_UnitData(UnitDataType.Hp);
	}

	public RaidBossPacket(byte[] _data, ref int _dataIndex)
	{
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_localPosition);
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_localEulerAngles);
		int nAiState = 0;
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref nAiState);
		m_AiState = (AIState)nAiState;
	}

	public Vector3 localPosition { get { return m_localPosition; } }
	public Vector3 localEulerAngles { get { return m_localEulerAngles; } }
	public AIState AiState { get { return m_AiState; } }
	public int Hp { get { return m_nHp; } }

	public void set_HpData(int _hp, int _maxHp) { m_nHp = Mathf.Clamp(_hp, 0, _maxHp); }

	public void GetByteData(byte[] _data, ref int _dataIndex)
	{
		NETPACKET.InPutByte(_data, ref _dataIndex, m_localPosition);
		NETPACKET.InPutByte(_data, ref _dataIndex, m_localEulerAngles);
		NETPACKET.InPutByte(_data, ref _dataIndex, (int)m_AiState);
	}

	public void RotationCheck(GameObject _obj)
	{
		Vector3 now = _obj.transform.localEulerAngles;
		if (now.y < m_localEulerAngles.y && m_localEulerAngles.y - now.y > 180)
			m_localEulerAngles -= new Vector3(0, 360, 0);
		else if (now.y >= m_localEulerAngles.y && now.y - m_localEulerAngles.y > 180)
			m_localEulerAngles += new Vector3(0, 360, 0);
	}
}
