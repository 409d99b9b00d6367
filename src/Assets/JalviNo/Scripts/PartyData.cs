/*
 * Models a five-slot party as two parallel arrays, one of server unit ids and one of the matching
 * table ids, where zero means an empty slot. The leader is a slot index kept 0-based here, while
 * the server sends and expects it 1-based. Adding a unit recomputes the unit set result from the
 * table ids, and removing one clears that result. Unit details and battle power are looked up
 * through UserMain by server id, and friend units through FriendManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyData
{
    public int partyIndex;

    private UnitSetTable m_pUnitSetData = null;

    private int m_LeaderIndex = 0;

    private int m_nTotalBattlePoint = 0;

    private int[] m_nPartyUnitID = new int[5];
    private int[] m_nPartyUnitTableID = new int[5];

    public PartyData(Dictionary<string, object> _data)
    {
        JsonDecode.Decode(ref partyIndex, "MonPtIdx", _data);

        // PtMemIdx is 1-based on the server, so a value of 1 means slot 0.
        m_LeaderIndex = JsonDecode.toInt("PtMemIdx", _data) - 1;

        for (int i = 0; i < (int)MemberIndex.MAX; ++i)
        {
            int nMonID = 0;
            JsonDecode.Decode(ref nMonID, string.Format("Mon{0}Idx", i + 1), _data);
            addPartyUnit(i, nMonID);
        }

        // Recomputes the set result once more after all slots are filled, even though addPartyUnit
        // already did so for each slot.
        m_pUnitSetData = UserMain.instance.SetUnitCheck(m_nPartyUnitTableID);
    }

    public PartyData(int _partyIndex)
    {
        partyIndex = _partyIndex;
    }

    /// <summary>
    /// Reads whatever slot the leader index points at, so the result is 0 when that slot is empty.
    /// </summary>
    public int leaderID { get { return m_nPartyUnitID[m_LeaderIndex]; } }

    public int leaderTableID { get { return m_nPartyUnitTableID[m_LeaderIndex]; } }

	public int LeaderIndex
    {
		set { m_LeaderIndex = value; }
		get { return m_LeaderIndex; }
	}

    public UnitData getUnitData(int nSlot)
    {
		if(m_nPartyUnitID[nSlot] == 0)
			return null;
        return UserMain.instance.get_UnitData(m_nPartyUnitID[nSlot]);
    }

	public bool isPartyUnit(long _unitID)
	{
		if (_unitID == 0)
			return false;

		for (int i = 0; i < (int)MemberIndex.MAX; ++i)
		{
			if (m_nPartyUnitID[i] == _unitID)
				return true;
		}

		return false;
	}

    public void addPartyUnit(int nSlot, int nUnitIndex) // UnitIndex : ServerUnitID
    {
        m_nPartyUnitID[nSlot] = nUnitIndex;
        m_nPartyUnitTableID[nSlot] = getUnitTableID(nUnitIndex);

        m_pUnitSetData = UserMain.instance.SetUnitCheck(m_nPartyUnitTableID);
    }

    public void removePartyUnit(int nSlot)
    {
        // When the leader is removed, leadership moves to the first other occupied slot. If there
        // is no other occupied slot, LeaderIndex stays on the now empty slot.
        if (nSlot == LeaderIndex)
        {
            for (int i = 0; i < m_nPartyUnitID.Length; i++)
            {
                if (m_nPartyUnitID[i] > 0)	//빈칸이 아니면
                {
                    if (i != LeaderIndex)	//최초의 리더가 아니면
                    {
                        LeaderIndex = i;		//리더 변경
                        break;
                    }
                }
            }
        }

        m_nPartyUnitID[nSlot] = 0;
        m_nPartyUnitTableID[nSlot] = 0;
        // The set result is set to null rather than recomputed, so getUnitSetTable returns null
        // until the next addPartyUnit.
        m_pUnitSetData = null;
    }

    // UnitID : server ID
    private int getUnitTableID(int nUnitID)
    {
        // An id of zero or below maps to table id 0 without calling UserMain.
        if (nUnitID > 0)
			return UserMain.instance.get_UnitData(nUnitID).tableID;
        return 0;
    }

    public int getPartyUnitID(int nSlot)
    {
        return m_nPartyUnitID[nSlot];
    }

    public UnitSetTable getUnitSetTable { get { return m_pUnitSetData; } }

    public bool isFullParty()
    {
        for (int i = 0; i < m_nPartyUnitID.Length; ++i)
        {
            if (m_nPartyUnitID[i] == 0)
                return false;
        }

        return true;
    }

	public int GetPartyUnitCount()
    {
		int nCount = 0;
		for (int i = 0; i < m_nPartyUnitID.Length; ++i)
        {
			if (m_nPartyUnitID[i] != 0)
			{
				++nCount;
			}
		}
		return nCount;
	}
	
	/// <summary>
	/// Returns the internal array itself, so any change a caller makes to it changes the party.
	/// </summary>
	public int[] partyList
    {
		get { return m_nPartyUnitID;}
    }
	
	/// <summary>
	/// Returns -1 when the id is absent. Passing 0 finds the first empty slot.
	/// </summary>
	public int getSlot(int nUnitID)
	{
		for(int i = 0; i < m_nPartyUnitID.Length; ++i)
		{
			if(m_nPartyUnitID[i]== nUnitID)
				return i;
		}
		
		return -1;
	}

    public int totalBattlePoint
    {
        get
        {
            // The total is recomputed from the current slots and unit data on every read.
            this.m_nTotalBattlePoint = 0;
            for (int i = 0; i < 5; i++)
            {
                if (m_nPartyUnitID[i] != 0)
                {
                    UnitData Unit = UserMain.instance.get_UnitData(m_nPartyUnitID[i]);
                    // The formula depends on the locale. For a unit with 5 stars, level 40 and
                    // reinforce 3, GALDAVIA gives 5 * (5 + 10 + 1) = 80, and the other formula
                    // gives 300 + 1600 / 50 + 60 = 392.
                    if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
                        this.m_nTotalBattlePoint += Unit.starNum * (Unit.starNum + (Unit.level >> 2) + (Unit.reinforce >> 1));
                    else
                        this.m_nTotalBattlePoint += Unit.starNum * 60 + (int)Mathf.Ceil(Unit.level * Unit.level / 50) + Unit.reinforce * 20;
                }
            }
            return m_nTotalBattlePoint;
        }
    }
	
	/// <summary>
	/// Fills only the first empty id slot and leaves the table id array untouched. When the party
	/// is full, the id is dropped.
	/// </summary>
	public void addFriendPartyUnit(int unitIndex)
	{
		for(int i = 0;i < 5;++i)
		{
			if(m_nPartyUnitID[i] == 0)
			{
				m_nPartyUnitID[i] = unitIndex;
				break;
			}
		}
	}
	
	public UnitData getFriendUnitData(int nSlot)
	{
		if(m_nPartyUnitID[nSlot] == 0)
			return null;
		else
			return FriendManager.instance.get_FriendUnitData(m_nPartyUnitID[nSlot]);
	}

    /// <summary>
    /// Builds the server layout: index 0 holds the 1-based leader slot and indices 1 to 5 hold the
    /// unit ids of slots 0 to 4, so leader index 2 is sent as 3.
    /// </summary>
    public int[] ServerSendPartySetting()
    {
        int[] partySetting = new int[6];

        partySetting[0] = m_LeaderIndex + 1;
        partySetting[1] = m_nPartyUnitID[0];
        partySetting[2] = m_nPartyUnitID[1];
        partySetting[3] = m_nPartyUnitID[2];
        partySetting[4] = m_nPartyUnitID[3];
        partySetting[5] = m_nPartyUnitID[4];

        return partySetting;
    }

}; // end of PartyData

///////////////// End of File //////////////////
