// Skill effect table rows (TableData.SKILLEFFECT). Columns: idx, one resource per attribute (0/1), created (link) effect id,
// run time (s), check start (s), check end (s), SkillCheckType, resource name (under Effect_Kakao/).
using System;
using System.Collections.Generic;

public class SkillEffectTable
{
	private int m_nIDX;
	private bool m_bAttRes;
	private int m_nCreateEffectID;
	private float m_fRunTime;
	private float m_fCheckTime;
	private float m_fCheckEndTime;
	private SkillCheckType m_CheckType;
	private string m_sResName;

	public SkillEffectTable(List<object> values)
	{
		int nIndex = 0;
		m_nIDX = Convert.ToInt32(values[nIndex++]);
		m_bAttRes = Convert.ToInt32(values[nIndex++]) == 1;
		m_nCreateEffectID = Convert.ToInt32(values[nIndex++]);
		m_fRunTime = Convert.ToSingle(values[nIndex++]);
		m_fCheckTime = Convert.ToSingle(values[nIndex++]);
		m_fCheckEndTime = Convert.ToSingle(values[nIndex++]);
		m_CheckType = (SkillCheckType)Convert.ToInt32(values[nIndex++]);
		m_sResName = Convert.ToString(values[nIndex++]);
	}

	// checks from _checkTime to the end of the run
	public SkillEffectTable(int _idx, bool _bAttRes, int _createEffectID, float _runTime, float _checkTime, int _checkType, string _resName)
	{
		m_nIDX = _idx;
		m_bAttRes = _bAttRes;
		m_nCreateEffectID = _createEffectID;
		m_fRunTime = _runTime;
		m_fCheckTime = _checkTime;
		m_fCheckEndTime = _runTime;
		m_CheckType = (SkillCheckType)_checkType;
		m_sResName = _resName;
	}

	public int idx { get { return m_nIDX; } }
	public int createEffectID { get { return m_nCreateEffectID; } }
	public float runTime { get { return m_fRunTime; } }
	public float checkTime { get { return m_fCheckTime; } }
	public float checkEndTime { get { return m_fCheckEndTime; } }
	public SkillCheckType checkType { get { return m_CheckType; } }

	// with one resource per attribute the name gets "_" + the attribute
	public string resName(Att _att)
	{
		return m_bAttRes ? m_sResName + "_" + _att : m_sResName;
	}
}
