/*
 * Fills two columns of unit stats, one TextMesh per enum slot: base values in the order of
 * StatText, and enchant bonuses in the order of AddStatText, each bonus coloured by its sign.
 */
using UnityEngine;

public class UnitStatInfoWindow : MonoBehaviour
{
	enum StatText
	{
		UnitType,
		HP,
		Attack,
		AttackSpeed,
		MoveSpeed,
		Cri,
	}

	public TextMesh[] unitInfoStatTextArr;
	public TextMesh[] unitInfoTitleTextArr;
	/// <summary>
	/// Maps bonus row i to an index in unitStatInfoTitle; for example row 0, attack speed, uses
	/// title 3.
	/// </summary>
	private int[] unitInfoTitleTextIdx = { 3 , 7 , 0 ,5 , 6 , 4};

	public TextMesh[] addStatTextArr;
	public TextMesh[] addStatTitleTextArr;

	enum AddStatText
	{
		AttackSpeed,
		SkillCoolTime,
		Hp, 
		Resist,
		SkillDamage,
		Cri,
	}

	public void set_UnitData(UnitData unitData)
	{
		set_StatText(unitData);
		set_AddStatText(unitData);
	}

	private void set_StatText(UnitData unitData)
	{
		string value = null;

		// Row i takes both its title and its value by position, so the title array must be at
		// least as long as the stat array.
		for (int i = 0; i < unitInfoStatTextArr.Length; i++)
		{
			unitInfoTitleTextArr[i].text = TextData.UnitBaseStaText[i];
			switch ((StatText)i)
			{
				case StatText.UnitType:
					value = TextData.AITypeText[(int)unitData.heroAIType];
					break;
				case StatText.HP:
					value = unitData.maxHp.ToString();
					break;
				case StatText.Attack:
				{
					value = unitData.attack.ToString();
					break;
				}
				case StatText.AttackSpeed:
					value = unitData.getUnitAtkSpdUIString();
					break;
				case StatText.MoveSpeed:
					value = unitData.getUnitStatUIString(UnitStatType.MoveSpeed);
					break;
				case StatText.Cri:
					value = unitData.cri.ToString();
					break;
			}

			unitInfoStatTextArr[i].text = value;
		}
	}

	void set_AddStatText(UnitData unitData)
	{
		string value = null;
		int addStat = 0;

		// This row count also indexes addStatTextArr and addStatTitleTextArr whenever they are not
		// empty.
		for (int i = 0; i < unitInfoStatTextArr.Length; i++)
		{
			Color resultColor = Color.white;

			switch ((AddStatText)i)
			{
				case AddStatText.AttackSpeed:
					// Only the skill cool time row uses format 36; every other bonus uses format
					// 35.
					value = string.Format(TextData.GlovalText[35], unitData.enchantAttackSpeed.ToString());
					addStat = unitData.enchantAttackSpeed;
					break;
				case AddStatText.SkillCoolTime:
					value = string.Format(TextData.GlovalText[36], unitData.enchantMinCoolTime.ToString());
					addStat = unitData.enchantMinCoolTime;
					break;
				case AddStatText.Hp:
					value = string.Format(TextData.GlovalText[35], unitData.enchantMaxHp.ToString());
					addStat = unitData.enchantMaxHp;
					break;
				case AddStatText.Resist:
					value = string.Format(TextData.GlovalText[35], unitData.enchantResist.ToString());
					addStat = unitData.enchantResist;
					break;
				case AddStatText.SkillDamage:
					value = string.Format(TextData.GlovalText[35], unitData.skillDamage.ToString());
					addStat = unitData.skillDamage;
					break;
				case AddStatText.Cri:
					value = string.Format(TextData.GlovalText[35], unitData.enchantCri.ToString());
					addStat = unitData.enchantCri;
					break;
			}

			// A bonus above zero turns blue and one below zero turns red, so an enchantCri of -5
			// shows red, while zero stays white.
			if (addStat > 0)
			{
				resultColor = Color.blue;
			}
			else if (addStat < 0)
			{
				resultColor = Color.red;
			}

			// An empty array lets a prefab leave out this column, and null entries are skipped.
			if (addStatTextArr.Length > 0 && addStatTextArr[i] != null)
			{
				
				addStatTextArr[i].text = value;
				addStatTextArr[i].color = resultColor;
			}

			if (addStatTitleTextArr.Length > 0 && addStatTitleTextArr[i] != null)
			{
				addStatTitleTextArr[i].text = TextData.unitStatInfoTitle[unitInfoTitleTextIdx[i]];
				addStatTitleTextArr[i].color = resultColor;
			}
		}
	}
}
