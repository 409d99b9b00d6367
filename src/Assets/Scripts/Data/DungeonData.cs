/*
 * Holds one dungeon schedule row. Two constructors read differently ordered columns, decode a
 * packed index into a dungeon type and a world number, and parse the time columns through
 * TimeManager. set_RunDungeon later recomputes the run end time from the current time. bOpen reads
 * a user counter rather than anything in this row.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonData
{
	private int m_nIDX;
	
	private int m_nDungeonType;
	private int m_nWorldIdx;

	private int m_nWeekDayType;
	
	private int m_nOpenTime;
	private int m_nTimeBit;

	private System.DateTime m_StartTime;
	private System.DateTime m_EndTime;
	private System.DateTime m_RunEndTime;

	private float m_svBellR = 0.0f;

	public DungeonData(List<object> values)
	{		
		int idx = 0;

		m_nIDX						= System.Convert.ToInt32(values[idx++]);

		// The packed index keeps the dungeon type above bit 13 and the world number in bits 6 to
		// 12. For 16449 (2*8192 + 1*64 + 1) the type is 2 and the world is 1.
		m_nDungeonType = m_nIDX >> 13;
		m_nWorldIdx = (m_nIDX - (m_nDungeonType << 13)) >> 6;

		m_nOpenTime					= System.Convert.ToInt32(values[idx++]);

		m_nWeekDayType				= System.Convert.ToInt32(values[idx++]);
		m_nTimeBit					= System.Convert.ToInt32(values[idx++]);
		m_StartTime					= TimeManager.instance.ParseExact(System.Convert.ToString(values[idx++]));
		m_EndTime					= TimeManager.instance.ParseExact(System.Convert.ToString(values[idx++]));
		m_RunEndTime				= TimeManager.instance.ParseExact(System.Convert.ToString(values[idx++]));
		m_svBellR					= System.Convert.ToSingle(values[idx++]);
	}

	/// <summary>
	/// This constructor reads index, week-day type, three time strings and then open time. timeBit
	/// and svBellR stay 0 here.
	/// </summary>
	public DungeonData(string[] values)
	{
		int idx = 0;
		m_nIDX						= System.Convert.ToInt32(values[idx++]);

		m_nDungeonType = m_nIDX >> 13;
		m_nWorldIdx = (m_nIDX - (m_nDungeonType << 13)) >> 6;
		m_nWeekDayType				= System.Convert.ToInt32(values[idx++]);

		string _starttime				= values[idx++];
		string _endtime				= values[idx++];
		string _runendtime			= values[idx++];
		m_nOpenTime					= System.Convert.ToInt32(values[idx++]);

		m_StartTime = System.DateTime.MinValue;
		m_EndTime = System.DateTime.MinValue;
		m_RunEndTime = System.DateTime.MinValue;

		// A time column of "0" leaves its field at DateTime.MinValue instead of parsing it.
		if(!_starttime.Equals("0"))
		{
			m_StartTime = TimeManager.instance.ParseExact(_starttime);
		}
		if(!_endtime.Equals("0"))
		{
			m_EndTime = TimeManager.instance.ParseExact(_endtime);
		}
		if(!_runendtime.Equals("0"))
		{
			m_RunEndTime = TimeManager.instance.ParseExact(_runendtime);
		}
	}

	/// <summary>
	/// Returns the whole packed index; worldUIIdx gives the decoded world number.
	/// </summary>
	public int worldIdx
	{
		get { return m_nIDX; }
	}

	public int worldUIIdx
	{
		get { return m_nWorldIdx; }
	}

	public int dungeonType
	{
		get { return m_nDungeonType; }
	}

	public int weekDayType
	{
		get { return m_nWeekDayType; }
	}

	public int timeBit
	{
		get { return m_nTimeBit; }
	}

	public System.DateTime startTime
	{
		get { return m_StartTime; }
	}

	public System.DateTime endTime
	{
		get { return m_EndTime; }
	}

	public System.DateTime runEndTime
	{
		get { return m_RunEndTime; }
	}
	
	public float svBellR
	{
		get { return m_svBellR; }
	}

	public void set_RunDungeon()
	{
		// Run end becomes now plus openTime minutes, capped at endTime. If endTime was left at
		// MinValue, the cap also sets run end to MinValue.
		m_RunEndTime = TimeManager.instance.Now.AddMinutes((double)m_nOpenTime);
		if(m_RunEndTime > m_EndTime)
		{
			m_RunEndTime = m_EndTime;
		}
	}

	public int openTime
	{
		get { return m_nOpenTime; }
	}

	public bool bOpen
	{
		get 
		{ 
			return UserMain.instance.FreeDayDungeonJoin > 0;
		}
	}
}
