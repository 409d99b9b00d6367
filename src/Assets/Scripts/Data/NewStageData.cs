/*
 * Builds one stage row from table columns. The packed index is split into dungeon type, world and
 * stage, normal stages take the next number from a static counter, and the reward unit list is
 * parsed and sorted by star count. Stamina cost and silver entry cost are computed on each read
 * from global state.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewStageData
{
	private int m_nStgIDX;
	private int m_nDungeonType;
	private int m_nWorldIndex;
	private int m_nStageIndex;
	private int m_nMapID;
	private string m_sStageName;
	private string m_sStageInfo;
	private Att m_MapAtt;
	
	private int[] m_GetUnitArr;
	
	private int m_nGetExp;
	private int m_nUseStamina;
	
	private int m_nTargetDamage;

	private int m_nUIMapNum;

	private int m_nTimeBit;
	private int m_nWeekBit;

	private bool m_bCloseDayDungeon;

	public NewStageData(List<object> values)
	{
		int idx = 0;

		m_nStgIDX					= System.Convert.ToInt32(values[idx++]);

		// Index 8386 is 1*8192 + 3*64 + 2, giving dungeon type 1, world 3 and stage 2. The stage
		// part is the low 6 bits, 0 to 63.
		m_nDungeonType = m_nStgIDX >> 13;
		m_nWorldIndex = (m_nStgIDX - (m_nDungeonType << 13)) >> 6;
		m_nStageIndex = (m_nStgIDX - ((m_nDungeonType << 13) + (m_nWorldIndex << 6)));
		if(m_nDungeonType == (int)DungeonType.Normal)
		{
			// The counter is read and then increased, so normal stages are numbered in the order
			// their rows are built. Other types keep 0.
			m_nUIMapNum = TableDataManager.StageUINum++;
		}

		m_nMapID				= System.Convert.ToInt32(values[idx++]);
		m_nUseStamina			= System.Convert.ToInt32(values[idx++]);
		m_nTargetDamage			= System.Convert.ToInt32(values[idx++]);
		m_MapAtt				= (Att)System.Convert.ToInt32(values[idx++]);
		m_nGetExp				= System.Convert.ToInt32(values[idx++]);
		
		m_sStageName			= System.Convert.ToString(values[idx++]);
		m_sStageInfo			= System.Convert.ToString(values[idx++]);
		string _arrStr			= System.Convert.ToString(values[idx++]);
		
		// Each piece split on TextData.UnderLine must be a number, because Convert.ToInt32 throws
		// on any other text, including an empty piece.
		string[] _tempStrArr = _arrStr.Split(TextData.UnderLine);

		m_GetUnitArr = new int[_tempStrArr.Length];
		for(int i = 0; i < _tempStrArr.Length; ++i)
		{
			m_GetUnitArr[i] = System.Convert.ToInt32(_tempStrArr[i]);
		}

		// The loop swaps whenever a later unit has more stars, leaving the array in descending
		// star order. Units with equal stars may change order, and the unit table must already be
		// loaded.
		if(m_GetUnitArr.Length > 1)
		{
			int _intTempData = 0;
			for(int i = 0; i < m_GetUnitArr.Length-1; ++i)
			{
				for(int j = i+1; j < m_GetUnitArr.Length; j++)
				{
					if(TableDataManager.instance.get_UnitTableData(m_GetUnitArr[i]).starNum < TableDataManager.instance.get_UnitTableData(m_GetUnitArr[j]).starNum)
					{
						_intTempData = m_GetUnitArr[i];
						m_GetUnitArr[i] = m_GetUnitArr[j];
						m_GetUnitArr[j] = _intTempData;
					}
				}
			}
		}
	}

	public int timeBit
	{
		get { return m_nTimeBit; }
		set { m_nTimeBit = value; }
	}

	public int weekBit
	{
		get { return m_nWeekBit; }
		set { m_nWeekBit = value; }
	}

	public bool bCloseDayDungeon
	{
		get { return m_bCloseDayDungeon; }
		set { m_bCloseDayDungeon = value; }
	}

	public override string ToString ()
	{
		return m_nStgIDX + " : " + m_nDungeonType + " : " + m_MapAtt + " : " + m_nMapID;
	}

	public int idx
	{
		get { return m_nStgIDX; }
	}

	public int dungeonType
	{
		get { return m_nDungeonType; }
	}

	public int worldIndex
	{
		get { return m_nWorldIndex; }
	}

	public int stageIndex
	{
		get { return m_nStageIndex; }
	}
	
	public int stageUINum
	{
		get { return m_nUIMapNum; }
	}
	
	public int mapID
	{
		get { return m_nMapID; }
	}
	
	public string stageName
	{
		get { return m_sStageName; }
	}
	
	public string stageInfo
	{
		get { return m_sStageInfo; }
	}
	
	public Att mapAtt
	{
		get { return m_MapAtt; }
	}
	
	public int[] getUnitArr
	{
		get { return m_GetUnitArr; }
	}

	public int getExp
	{
		get { return m_nGetExp; }
	}

	public int useStamina
	{
		get 
		{
			if(m_nDungeonType == (int)DungeonType.Normal)
			{
				// Normal stages add the selected mode minus 1, so base 5 costs 5 in mode 1 and 7
				// in mode 3. Raid stages add the raid level.
				return m_nUseStamina + GameData.SelectStageMode - 1;
			}
			else if(m_nDungeonType == (int)DungeonType.Raid)
			{
				return m_nUseStamina + (int)RaidManager.instance.level;
			}
			
			return m_nUseStamina; 
		}
	}
	
	public int targetDamage
	{
		get { return m_nTargetDamage; }
	}

	public int GetSilverPointEnter()
	{
		DungeonData _dungeon = UserMain.instance.get_DayDungeon(this);
		if(_dungeon == null)
		{
			Debug.LogError("_dungeon == NULL");
			return 0;
		}

		// svBellR is in ten-thousandths: with 2500 and useStamina 7 the cost is ceil(7 * 0.25) =
		// 2.
		float _temp = _dungeon.svBellR / 10000f;
		return (int)Mathf.Ceil(useStamina * _temp);
	}
}
