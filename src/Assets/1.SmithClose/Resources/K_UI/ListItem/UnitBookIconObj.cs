/*
 * Fills a unit stat panel with titles and current values. When a piece of equipment is given, it
 * also shows how each stat would change if that piece replaced the one in its slot. set_UnitData
 * stores the unit and runs the title, stat and comparison passes; set_ItemStat can be called alone
 * afterwards to refresh only the comparison. Each array index is cast to UnitInfoType, so the
 * order of the TextMesh arrays must match the enum.
 */
using UnityEngine;

public class UnitInfoTextSetObj : MonoBehaviour 
{
	public TextMesh[] infoTitle;
	public TextMesh[] infoStat;
	public TextMesh[] infoAddStat;
	
	UnitData unitData;
	UnitData compareUnitData;
	
	public void set_UnitData(UnitData _unitData, EquipmentData setItemData)
	{
		unitData = _unitData;
		
		set_TitleName();
		set_UnitStat();
		set_ItemStat(setItemData);
	}
	
	public void set_ItemStat(EquipmentData setItemData)
	{
		if(setItemData == null)
		{
			hide_ItemStat();
			return;
		}
		
		// Copies the six current slots and overwrites the one indexed by itemType, so itemType
		// must fall in 0–5.
		EquipmentData[] _equipData = new EquipmentData[6]{unitData.slotData[0], unitData.slotData[1], 
														  unitData.slotData[2], unitData.slotData[3], unitData.slotData[4], unitData.slotData[5]};
		_equipData[setItemData.itemType] = setItemData;
		
		// Table ID, level, skill level and reinforce are carried over, so the two units differ
		// only in equipment.
		compareUnitData = new UnitData(0, unitData.tableID, unitData.level, unitData.skillLevel, _equipData, unitData.reinforce);
		
		for(int i=0; i<infoAddStat.Length; i++)
		{
			
			// Indices with no matching case are left untouched.
			switch((UnitInfoType)i)
			{
			case UnitInfoType.HP:
				set_CompareText(infoAddStat[i], unitData.maxHp, compareUnitData.maxHp, (UnitInfoType)i);
				break;
			case UnitInfoType.Attack:
				set_CompareText(infoAddStat[i], unitData.attack, compareUnitData.attack, (UnitInfoType)i);
				break;
			case UnitInfoType.Defence:
				set_CompareText(infoAddStat[i], unitData.defence, compareUnitData.defence, (UnitInfoType)i);
				break;
			case UnitInfoType.Atk_Spd:
				set_CompareText(infoAddStat[i], unitData.enchantAttackSpeed, compareUnitData.enchantAttackSpeed, (UnitInfoType)i);
				break;
			case UnitInfoType.Cri:
				set_CompareText(infoAddStat[i], unitData.cri, compareUnitData.cri, (UnitInfoType)i);
				break;
			case UnitInfoType.Regist:
				set_CompareText(infoAddStat[i], unitData.resist, compareUnitData.resist, (UnitInfoType)i);
				break;
			case UnitInfoType.SkillDamage:
				set_CompareText(infoAddStat[i], unitData.skillDamage, compareUnitData.skillDamage, (UnitInfoType)i);
				break;
			case UnitInfoType.SkCT:
				set_CompareText(infoAddStat[i], unitData.enchantMinCoolTime, compareUnitData.enchantMinCoolTime, (UnitInfoType)i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Shows compareStat minus oriStat, e.g. attack 120 → 135 gives 15 in HighStatColor and 135 →
	/// 120 gives -15 in LowStatColor. An equal pair hides the text.
	/// </summary>
	void set_CompareText(TextMesh compareText, int oriStat, int compareStat, UnitInfoType _infoType)
	{
		int _compare = compareStat - oriStat;
		compareText.color = (oriStat > compareStat) ? DefineClass.LowStatColor : DefineClass.HighStatColor;
		compareText.text = DefineClass.get_UnitStatText(_compare, _infoType);
		
		compareText.gameObject.SetActive(!(oriStat == compareStat));
	}
	
	void hide_ItemStat()
	{
		for(int i=0; i<infoAddStat.Length; i++)
		{
			infoAddStat[i].gameObject.SetActive(false);
		}
	}
	
	void set_TitleName()
	{
		for(int i=0; i<infoTitle.Length; i++)
		{
			infoTitle[i].text = TextData.unitStatInfoTitle[i];
		}
	}
	
	void set_UnitStat()
	{
		for(int i=0; i<infoStat.Length; i++)
		{
			switch((UnitInfoType)i)
			{
			case UnitInfoType.HP:
				infoStat[i].text = unitData.maxHp.ToString();
				break;
			case UnitInfoType.Attack:
				infoStat[i].text = unitData.attack.ToString();
				break;
			case UnitInfoType.Defence:
				infoStat[i].text = unitData.defence.ToString();
				break;
			case UnitInfoType.Atk_Spd:
				infoStat[i].text = unitData.getUnitAtkSpdUIString();
				break;
			case UnitInfoType.Cri:
				infoStat[i].text = DefineClass.get_UnitStatText(unitData.cri, (UnitInfoType)i);
				break;
			case UnitInfoType.Regist:
				infoStat[i].text = DefineClass.get_UnitStatText(unitData.resist, (UnitInfoType)i);
				break;
			case UnitInfoType.SkillDamage:
				infoStat[i].text = DefineClass.get_UnitStatText(unitData.skillDamage, (UnitInfoType)i);
				break;
			case UnitInfoType.SkCT:
				// The "##.#" format drops a leading zero, so 2.5 prints as "2.5" and 0.5 as ".5".
				infoStat[i].text = string.Format(TextData.GlovalText[8], unitData.skillDelay.ToString("##.#"));
				break;
			}
		}
	}
	
	void Start () 
	{
	
	}


	void Update () 
	{
	
	}
}
