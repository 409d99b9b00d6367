// One use of a skill or attack: who casts it, where, and the skill table's values at the cast level; SkillManager's effects carry it to the units hit.
using UnityEngine;

public class UnitSkillCmdData
{
	public ComponentController con;
	public Att m_att;
	public bool m_bHeroSkill;
	public Vector3 m_pos;
	public Quaternion m_rot;
	public GameObject m_target;
	public bool m_bUnitSkillTr;
	public bool m_bNormalAttack;
	public int normalDamage;
	public int m_nSpecialDamage;
	public bool bCri;
	public int regiValue;

	int m_nSkillID;
	SkillCommand m_Cmd;

	/// <summary>
	/// Runs the table lookup constructor first, then sets the caster.
	/// </summary>
	public UnitSkillCmdData(ComponentController _con, int _skillID, int _skillLevel, bool bTripleSkill) : this(_skillID, _skillLevel, bTripleSkill)
	{
		con = _con;
	}

	public UnitSkillCmdData(int _skillID, int _skillLevel, bool bTripleSkill)
	{
		m_nSkillID = _skillID;
		SkillData skill = TableDataManager.instance.skillData(_skillID);
		// The level is 1-based: level 1 reads skillCmd[0]. An unknown skill id leaves m_Cmd null,
		// so every table value below reads 0 or None.
		if (skill != null)
			m_Cmd = skill.skillCmd[_skillLevel - 1];
	}

	int skillValue(int index)
	{
		return m_Cmd == null ? 0 : m_Cmd.skillValue(index);
	}

	public int skillID { get { return m_nSkillID; } }
	/// <summary>
	/// With no command this gives 0, the "no skill" value.
	/// </summary>
	public SkillType skillType { get { return m_Cmd == null ? 0 : m_Cmd.skillType; } }
	public SkillShape shape { get { return m_Cmd == null ? SkillShape.None : m_Cmd.shape; } }
	public int shapeRange { get { return m_Cmd == null ? 0 : (int)m_Cmd.shapeRange; } }
	public Att skillAtt { get { return m_att; } }
	public Vector3 skillPos { get { return m_pos; } }

	/// <summary>
	/// The damage source is picked in order: a normal attack's normalDamage, then a positive
	/// special damage, then the caster's SkillDamage stat, else 0.
	/// </summary>
	public int damage
	{
		get
		{
			if (m_bNormalAttack)
				return normalDamage;
			if (m_nSpecialDamage > 0)
				return m_nSpecialDamage;
			if (con != null)
				return (int)con.get_UnitData(UnitDataType.SkillDamage);
			return 0;
		}
	}

	// skill values: [0] a time in ms, [1] the amount, [2] a second amount or time
	public float nRunTime { get { return skillValue(0) * 0.001f; } }
	public float value { get { return skillValue(1); } }
	/// <summary>
	/// The same index is read under different names depending on the skill type. For example, 1500
	/// at [0] gives nRunTime 1.5, DotEndTime 1500 and delayTime 1500.
	/// </summary>
	public int DotEndTime { get { return skillValue(0); } }
	public int DotCheckTime { get { return skillValue(1); } }
	public int DamagePerMaxHp { get { return skillValue(2); } }
	public int DamagePerHeal { get { return skillValue(1); } }
	public int CopyNum { get { return skillValue(1); } }
	public int delayTime { get { return skillValue(0); } }
	public int maxAtkCnt { get { return skillValue(1); } }
	/// <summary>
	/// Converts [2] from milliseconds to seconds: 2000 gives 2.0.
	/// </summary>
	public float boomTime { get { return skillValue(2) * 0.001f; } }
}
