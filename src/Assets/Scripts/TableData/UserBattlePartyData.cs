/*
 * Holds up to five UnitData for one battle party. One set_Data fills it from rows of list values
 * filtered by party number, the other from a list of JSON dictionaries by position. Both build
 * each UnitData with a new five-slot equipment array and an optional limit-break count that
 * defaults to 0.
 */
using System;
using System.Collections.Generic;

public class UserBattlePartyData
{
    public UserBattlePartyData()
    { }

    UnitData[] m_UnitPartyData = new UnitData[5];

    public UnitData[] unitPartyData { get { return m_UnitPartyData; } }

    public void reset_UnitData()
    {
        for (int i = 0; i < m_UnitPartyData.Length; i++)
        {
            m_UnitPartyData[i] = null;
        }
    }

    public void set_Data(int _partyNum, List<object> _data)
    {
        // Clears all five slots first so units from an earlier load do not remain.
        reset_UnitData();

        int nCntIndex = 0;

        for (int i = 0; i < _data.Count; i++ )
        {
            List<object> undt = (List<object>)_data[i];
            int nIndex = 0;

            int nPartyNum = Convert.ToInt32(undt[nIndex++]);

            // Rows for other parties are skipped. Matching rows fill slots in order, and a sixth
            // match ends the loop.
            if (_partyNum == nPartyNum)
            {
                if (nCntIndex >= 5)
                    break; 
                
                int nunitTableID = Convert.ToInt32(undt[nIndex++]);

                // A table ID of 0 or less adds no unit and uses no slot, so later units move
                // forward.
                if (nunitTableID > 0)
                {
                    int nLevel = Convert.ToInt32(undt[nIndex++]);
                    int nSkillLevel = Convert.ToInt32(undt[nIndex++]);
                    int naccPower = Convert.ToInt32(undt[nIndex++]);

                    EquipmentData[] equpArr = new EquipmentData[5];

                    for (int j = 0; j < 5; j++)
                    {
                        // All five equipment columns are read so the index reaches the optional
                        // limit-break column after them.
                        int nequipData = Convert.ToInt32(undt[nIndex++]);

                        if (nequipData != 0)
                        {
                        }
                    }

                    int breakLimit = 0;
                    // The limit-break column is optional; a shorter row gives 0.
                    if (undt.Count > nIndex)
                    {
                        breakLimit = Convert.ToInt32(undt[nIndex++]);
                    }
                    m_UnitPartyData[nCntIndex++] = new UnitData(0, nunitTableID, nLevel, nSkillLevel, equpArr, breakLimit);


                    
                }
            }

        }
    }

	/// <summary>
	/// Expects at least five dictionaries, one per slot by position. An ID of 0 skips that slot,
	/// and because this overload does not reset first, the slot keeps whatever it held.
	/// </summary>
	public void set_Data(List<object> data)
	{
		for( int i = 0; i < 5; i++ )
		{
			Dictionary<string, object> u = (Dictionary<string,object>)data[i];
			int nUnitTableID = Convert.ToInt32(JsonDecode.toString("UnitTableID",u));
			if( nUnitTableID == 0 )
				continue;
			int nLevel = Convert.ToInt32(JsonDecode.toString("UnitLevel",u));
			int nSkillLevel = Convert.ToInt32(JsonDecode.toString("UnitSkillLevel",u));
			List<object> equipBase = JsonDecode.toList("UnitCubeLst", u);
			EquipmentData[] equips = new EquipmentData[5];

			for( int j = 0; j < equipBase.Count; j++ )
			{
				int nequipData = Convert.ToInt32(equipBase[j]);

				if (nequipData == 0)
				{
					continue;
				}
			}

			int breakingLimit = 0;
			// BrkLmtCnt is read only when the key is present; otherwise it stays 0.
			if (u.ContainsKey("BrkLmtCnt"))
			{
				JsonDecode.Decode(ref breakingLimit, "BrkLmtCnt", u);
			}
			m_UnitPartyData[i] = new UnitData(0, nUnitTableID, nLevel, nSkillLevel, equips, breakingLimit);
		}
	}
}
