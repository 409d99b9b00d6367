// One party unit's card in the battle HUD: picture, HP bar, skill cool time, selected/dead/revival marks; a tap runs the unit's skill.
using UnityEngine;

/// <summary>
/// The card does nothing until set_UnitSkill binds a unit; Release drops the image and the unit,
/// after which taps and Update return early because m_pHero is null.
/// </summary>
public class UnitSkillListItem : MonoBehaviour
{
	public tk2dUIItem SkillBtn;
	public tk2dSpriteFromTexture UnitImg;
	public tk2dUIProgressBar HpBar;
	public tk2dUIProgressBar CoolTimeBar;
	public GameObject SkillReadyObj;
	public GameObject SelectObj;
	public GameObject DieObj;
	public GameObject RevivalIcon;

	/// <summary>
	/// While true, TouchSkillBtn ignores every tap.
	/// </summary>
	public bool bLock = false;

	ComponentController m_pHero = null;
	string m_ImgName = null;
	int m_nMaxHp = 0;
	bool m_bDie = false;
	bool m_bCoolTime = false;
	/// <summary>
	/// The largest cool time read since the skill was used; the bar shows the remaining time as a
	/// share of it.
	/// </summary>
	float m_fMaxCoolTime = 0f;

	public ComponentController pHero { get { return m_pHero; } }

	public void set_UnitSkill(UnitController _unit, int _index)
	{
		m_pHero = _unit;
		// The click handler is not removed by Release; TouchSkillBtn still returns at once while
		// no unit is bound.
		SkillBtn.OnClick += TouchSkillBtn;

		// Max HP must be stored before set_Hp, which divides by it.
		m_nMaxHp = (int)_unit.get_UnitData(UnitDataType.MaxHp);
		set_Hp((int)_unit.get_UnitData(UnitDataType.Hp));
		// set_Die runs before reset_UnitSkill, which shows the ready mark only when m_bDie is
		// false.
		set_Die(false);
		selectUnit(null);
		reset_UnitSkill();

		m_ImgName = TextData.SmallUnitCardPath((int)_unit.get_UnitData(UnitDataType.TableID));
		ImageManager.instance.loadImage(m_ImgName, imgLoadComDel);
	}

	/// <summary>
	/// A load that finishes for a name other than the one the card now wants is ignored, so a stale
	/// picture is never drawn.
	/// </summary>
	void imgLoadComDel(string _name)
	{
		if (_name != m_ImgName)
			return;
		UnitImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(_name), tk2dBaseSprite.Anchor.MiddleCenter, transform);
	}

	public void Release()
	{
		if (!string.IsNullOrEmpty(m_ImgName))
			ImageManager.instance.releaseImage(m_ImgName);
		m_ImgName = null;
		UnitImg.Clear();
		m_pHero = null;
	}

	void TouchSkillBtn()
	{
		if (bLock || m_pHero == null || !BattleManager.instance.isBattleState())
			return;
		// in a raid only the player's own unit
		if (BattleManager.instance.bRaidBattle && m_pHero.raidIndex != RaidManager.instance.MyUnitIndex)
			return;
		m_pHero.run_UnitSkill(false);
	}

	void Update()
	{
		if (m_pHero == null || !m_bCoolTime)
			return;
		// Example: after use_UnitSkill the max is 0; the first read of 8 makes the max 8 and the
		// bar 1; a read of 2 gives 0.25; a read of 0 resets. The reset waits until a positive cool
		// time has been seen.
		float cool = m_pHero.unitSkillCoolTime;
		if (cool > m_fMaxCoolTime)
			m_fMaxCoolTime = cool;
		CoolTimeBar.Value = (m_fMaxCoolTime > 0f) ? cool / m_fMaxCoolTime : 1f;
		if (cool <= 0f && m_fMaxCoolTime > 0f)
			reset_UnitSkill();
	}

	public void selectUnit(ComponentController _con)
	{
		SelectObj.SetActive(m_pHero != null && m_pHero == _con);
	}

	public void make_RevivalIcon(bool _bMake)
	{
		// The revival mark can only show on a dead card.
		RevivalIcon.SetActive(_bMake && m_bDie);
	}

	public void set_Revival()
	{
		set_Die(false);
		set_Hp(m_nMaxHp);
	}

	public void set_Die(bool _bDie)
	{
		m_bDie = _bDie;
		DieObj.SetActive(_bDie);
		RevivalIcon.SetActive(false);
		// The ready mark is hidden while the unit is dead or cooling down.
		SkillReadyObj.SetActive(!_bDie && !m_bCoolTime);
		if (_bDie)
			HpBar.Value = 0f;
	}

	// the skill was used: cool time runs until the unit's skill is ready again
	public void use_UnitSkill()
	{
		m_bCoolTime = true;
		m_fMaxCoolTime = 0f;
		CoolTimeBar.Value = 1f;
		SkillReadyObj.SetActive(false);
	}

	public void reset_UnitSkill()
	{
		m_bCoolTime = false;
		CoolTimeBar.Value = 0f;
		SkillReadyObj.SetActive(!m_bDie);
	}

	public void set_Hp(int _nNow)
	{
		// Example: 150 of 600 HP gives 0.25; a max of 0 gives an empty bar.
		HpBar.Value = (m_nMaxHp > 0) ? (float)_nNow / m_nMaxHp : 0f;
	}

	public void set_MaxHp(int _maxHp)
	{
		// The bar is not redrawn here; the next set_Hp uses the new max.
		m_nMaxHp = _maxHp;
	}
}
