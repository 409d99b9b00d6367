// Skill table rows (TableData.SKILL): one SkillData per skill id, one SkillCommand per skill level.
// Row columns: idx (skill id << 5 | level), name, info text, SkillTarget, effect table id, SkillType, cool time (ms),
// SkillShape, shape range, damage (% of attack), then the skill values (any number). Rows of one skill come in level order.
using System;
using System.Collections.Generic;

/// <summary>
/// Builds one skill from its table rows. The column constructor keeps the skill-wide columns and
/// passes its row to addSkillData. Each addSkillData call appends one level's info text and
/// SkillCommand together, so skillCmd[n] and skillInfo(n) are the same level. The second
/// constructor makes a one-level skill with an empty info text.
/// </summary>
public class SkillData
{
	private int m_nIDX;
	private string m_sName = string.Empty;
	private SkillTarget m_Target;
	private int m_nEffectTableID;
	private List<string> m_InfoList = new List<string>();
	private SkillCommand[] m_SkillCmd = new SkillCommand[0];

	public SkillData(List<object> values)
	{
		int nIndex = 0;
		// drops the 5 level bits: 197 (6 << 5 | 5) gives skill id 6; a level is its row's
		// position, not these bits
		m_nIDX = Convert.ToInt32(values[nIndex++]) >> 5;
		m_sName = Convert.ToString(values[nIndex++]);
		// the info column is skipped; addSkillData reads it at its fixed index 2
		nIndex++;
		m_Target = (SkillTarget)Convert.ToInt32(values[nIndex++]);
		m_nEffectTableID = Convert.ToInt32(values[nIndex++]);
		addSkillData(values);
	}

	public SkillData(int _idx, SkillTarget _target, int _effectTableID, SkillCommand _cmd)
	{
		m_nIDX = _idx;
		m_Target = _target;
		m_nEffectTableID = _effectTableID;
		// keeps the info list as long as the command array, so skillInfo(0) matches the one
		// command
		m_InfoList.Add(string.Empty);
		m_SkillCmd = new SkillCommand[] { _cmd };
	}

	public void addSkillData(List<object> values)
	{
		m_InfoList.Add(Convert.ToString(values[2]));
		// columns 3 and 4 hold skill-wide values, so a later row's own target and effect id are
		// never read
		int nIndex = 5;
		SkillType type = (SkillType)Convert.ToInt32(values[nIndex++]);
		int coolTime = Convert.ToInt32(values[nIndex++]);
		SkillShape shape = (SkillShape)Convert.ToInt32(values[nIndex++]);
		float shapeRange = Convert.ToSingle(values[nIndex++]);
		int damagePer = Convert.ToInt32(values[nIndex++]);
		// every column after damage is a skill value: a 13-column row gives columns 10, 11 and 12;
		// a 10-column row gives none
		int[] skillValues = new int[values.Count - nIndex];
		for (int i = 0; i < skillValues.Length; i++)
			skillValues[i] = Convert.ToInt32(values[nIndex++]);

		Array.Resize(ref m_SkillCmd, m_SkillCmd.Length + 1);
		m_SkillCmd[m_SkillCmd.Length - 1] = new SkillCommand(type, coolTime, shape, shapeRange, damagePer, skillValues);
	}

	public string skillName { get { return m_sName; } }
	public int effectTableID { get { return m_nEffectTableID; } }
	public SkillCommand[] skillCmd { get { return m_SkillCmd; } }

	// _level: 0 = first level
	public string skillInfo(int _level)
	{
		if (_level < 0 || _level >= m_InfoList.Count)
			return string.Empty;
		return m_InfoList[_level];
	}
}

public class SkillCommand
{
	private SkillType m_SkillType;
	private int m_nCoolTime;
	private SkillShape m_Shape;
	private float m_fShapeRange;
	private int m_nDamagePer;
	private int[] m_nSkillValue;

	public SkillCommand(SkillType _type, int _coolTime, SkillShape _shape, float _shapeRange, int _damagePer, int[] _skillValue)
	{
		m_SkillType = _type;
		m_nCoolTime = _coolTime;
		m_Shape = _shape;
		m_fShapeRange = _shapeRange;
		m_nDamagePer = _damagePer;
		m_nSkillValue = _skillValue;
	}

	public SkillType skillType { get { return m_SkillType; } }
	public SkillShape shape { get { return m_Shape; } }
	public float shapeRange { get { return m_fShapeRange; } }
	/// <summary>
	/// table milliseconds to seconds: 1500 gives 1.5
	/// </summary>
	public float coolTime { get { return m_nCoolTime * 0.001f; } }
	public int damagePer { get { return m_nDamagePer; } }

	public int skillValue(int _index)
	{
		// an index past the row's values reads as 0
		if (_index < 0 || _index >= m_nSkillValue.Length)
			return 0;
		return m_nSkillValue[_index];
	}
}
