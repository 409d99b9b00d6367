/*
 * Carries one hit's amount, attribute, critical flag and source controller. It is built either
 * from direct values or from a skill command.
 */
using UnityEngine;

public class DamageData 
{
	private ComponentController m_Con;
	private int 	m_nDamage;
	private Att		m_DamageAtt;

	private bool	m_bCri;
	private bool	m_bKnockback;


	private Vector3	m_damagePos;


	public DamageData(int _damage, Att _att, bool _bCri,ComponentController _con)
	{

		set_DamageData(_damage, _att, _bCri, _con);
	}


	public DamageData(UnitSkillCmdData skillCmd)
	{
		set_DamageData(skillCmd.damage, skillCmd.skillAtt, skillCmd.bCri, skillCmd.con);

		// Knockback and hit position are set only for damage-type skills, and knockback only when
		// the skill ID is below 999. Other skill types keep knockback false and the position at
		// the zero vector. For example, a Damage2 skill with ID 1200 sets the position but not
		// knockback.
		m_bKnockback = false;
		switch(skillCmd.skillType)
		{
		case SkillType.Damage:
		case SkillType.Damage2:
		case SkillType.Damage3:
		case SkillType.Destroy:
		case SkillType.AllDmgSelfBuff:

			m_bKnockback = (skillCmd.skillID < 999);
			m_damagePos = skillCmd.skillPos;

			break;
		}


	}


	private void set_DamageData(int _damage, Att _att, bool _bCri,ComponentController _con)
	{
	
		m_nDamage = _damage;
		m_bCri = _bCri;
		m_Con = _con;
		m_DamageAtt = _att;
	}

	public ComponentController con
	{
		get{ return m_Con;  }
		set{ m_Con = value;}
	}

	public bool bCri
	{
		get
		{ 
			return m_bCri;
		}
	}

	public int damage
	{
		get
		{
			return m_nDamage;
		}
	}

	public bool isKnockBack
	{
		get{ return m_bKnockback;}
		set{ m_bKnockback = value;}
	}

	public Vector3 dmgPos
	{
		get{ return m_damagePos;}
		set{ m_damagePos = value;}
	}


	public Att damageAtt
	{
		get{ return m_DamageAtt; }
	}
}
