/*
 * Snapshots a raid unit's state (HP, local position, local rotation, animation state and AI state)
 * and writes it to or reads it from a byte buffer. The byte constructor and GetByteData both
 * advance a shared running index, so several records can sit back to back in one buffer. Both must
 * keep the same field order.
 */
using UnityEngine;

public class RaidPacketData
{
	Vector3 m_localPosition;
	Vector3 m_localEulerAngles;
	int m_nCurrentHp;
    AniState m_AniState = AniState.IDLE;
    AIState m_AiState = AIState.IDLE;

	public RaidPacketData(UnitController _unit)
    {
		Transform trans = _unit.get_Obj().transform;
		m_localPosition = trans.localPosition;
		m_localEulerAngles = trans.localEulerAngles;
        m_AniState = _unit.get_AniState();
        m_AiState = _unit.get_AIState();
		m_nCurrentHp = (int)_unit.get_UnitData(UnitDataType.Hp);
	}

	public RaidPacketData(byte[] _data, ref int _dataIndex)
    {
		// The read order here must match GetByteData: HP, position, rotation, then the two states
		// as ints.
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_nCurrentHp);
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_localPosition);
		NETPACKET.OutPutVariable(_data, ref _dataIndex, ref m_localEulerAngles);
        int nAniState = 0;
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref nAniState);
        m_AniState = (AniState)nAniState;
        
        int nAiState = 0;
        NETPACKET.OutPutVariable(_data, ref _dataIndex, ref nAiState);
        m_AiState = (AIState)nAiState;
	}

	public Vector3 localPosition{ get{ return m_localPosition; } }

	public Vector3 localEulerAngles{ get{ return m_localEulerAngles; } }

    public AniState AniState { get { return m_AniState; } }
    public AIState AiState { get { return m_AiState; } }

	public int currentHp{ get{ return m_nCurrentHp; } }

	public void GetByteData(byte[] _data, ref int _dataIndex)
    {
		NETPACKET.InPutByte(_data, ref _dataIndex, m_nCurrentHp);
		NETPACKET.InPutByte(_data, ref _dataIndex, m_localPosition);
		NETPACKET.InPutByte(_data, ref _dataIndex, m_localEulerAngles);
        NETPACKET.InPutByte(_data, ref _dataIndex, (int)m_AniState);
        NETPACKET.InPutByte(_data, ref _dataIndex, (int)m_AiState);
	}

	/// <summary>
	/// Shifts the stored yaw by 360 so that its gap to the object's current yaw is at most 180
	/// degrees. For example, a current yaw of 10 and a stored yaw of 350 give a gap of 340, so the
	/// stored yaw becomes -10.
	/// </summary>
	public void RotationCheck(GameObject _obj)
    {
		Transform trans = _obj.transform;
		Vector3 now = trans.localEulerAngles;

		if (now.y < m_localEulerAngles.y)
        {
			float d = m_localEulerAngles.y - now.y;

			if (d > 180)
				m_localEulerAngles -= new Vector3(0, 360, 0);
		}
        else
        {
			float d = now.y - m_localEulerAngles.y;
			if (d > 180)
				m_localEulerAngles += new Vector3(0, 360, 0);
        }
	}
}
