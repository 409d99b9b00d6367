// Set on each unit prefab: its HP gauge, shadow and hit points, and the door through which skills reach the unit.
using UnityEngine;

public class UnitEventHandler : MonoBehaviour
{
	public Transform damageTrnas;
	public Transform damageEffTrans;
	public Transform hpBarTransform;
	public HpGaugeCon hpGauge;
	public Transform shadowTrans;

	/// <summary>
	/// Set by setEventDel; until it is set, addSkillEvent drops incoming skills.
	/// </summary>
	System.Action<bool, UnitSkillCmdData> m_EventDel;
	int m_nMaxHp;

	public Vector3 getShadowScale { get { return shadowTrans.localScale; } }
	public float getShadowScaleY { get { return shadowTrans.localScale.y; } }

	public void setEventDel(System.Action<bool, UnitSkillCmdData> del)
	{
		m_EventDel = del;
	}

	public void addSkillEvent(bool bHeroSkill, UnitSkillCmdData cmd)
	{
		if (m_EventDel != null)
			m_EventDel(bHeroSkill, cmd);
	}

	public void initHp(Att att, bool bHero, bool bBoss, int maxHp)
	{
		// maxHp is stored before upDateHp, so the gauge starts full (maxHp/maxHp = 1) and is
		// shown.
		m_nMaxHp = maxHp;
		hpGauge.setUnit(att, bHero);
		upDateHp(maxHp);
		hpHide(false);
	}

	public void upDateHp(int hp)
	{
		// The gauge takes a 0..1 fraction: hp 250 of 1000 gives 0.25; a maxHp of 0 shows an empty
		// gauge instead of dividing by zero.
		hpGauge.set_Value(m_nMaxHp > 0 ? (float)hp / m_nMaxHp : 0f);
	}

	public void set_RaidName(string name)
	{
		hpGauge.raidIdText.text = name;
	}

	public void hpHide(bool bHide)
	{
		hpBarTransform.gameObject.SetActive(!bHide);
	}

	public void ShadowHide(bool bHide)
	{
		shadowTrans.gameObject.SetActive(!bHide);
	}
}
