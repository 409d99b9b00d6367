// A hero or monster of the game: its table row, level, exp, skill level, enchant (reinforce), break limit and equipment,
// and the battle stats derived from them. Also the level-up result holder of GameData.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitData
{
	int m_nUnitIndex;
	UnitTableData m_Table;
	int m_nLevel = 1, m_nExp, m_nSkillLevel = 1, m_nReinforce, m_nBreakLimit;
	int m_nPreLevel = 1, m_nPreExp;
	EquipmentData[] m_SlotData = new EquipmentData[6];
	ItemData[] m_DropItemArr;

	int m_nMaxHp, m_nAttack, m_nDefence, m_nCri, m_nResist, m_nSkillDamage;
	int m_nEnchantAttackSpeed, m_nEnchantMinCoolTime, m_nEnchantMaxHp, m_nEnchantCri, m_nEnchantResist;
	float m_fAttackDelay, m_fSkillDelay;
	MemoryCheck memcheck = new MemoryCheck();

	public int hp;
	public bool NewGetFlag = true;
	public int AdMonRefR;

	public UnitData(int _unitIndex, int _tableID, int _level, int _skillLevel)
		: this(_unitIndex, TableDataManager.instance.get_UnitTableData(_tableID), _level, _skillLevel) { }

	public UnitData(int _unitIndex, int _tableID) : this(_unitIndex, _tableID, 1, 1) { }

	public UnitData(int _unitIndex, UnitTableData _table, int _level, int _skillLevel, int _reinforce = 0, int _breakLimit = 0)
	{
		m_nUnitIndex = _unitIndex;
		m_Table = _table;
		m_nLevel = _level;
		m_nSkillLevel = _skillLevel;
		m_nReinforce = _reinforce;
		m_nBreakLimit = _breakLimit;
		reset_UnitData(false);
	}

	public UnitData(int _unitIndex, int _tableID, int _level, int _skillLevel, EquipmentData[] _slotData, int _reinforce)
		: this(_unitIndex, TableDataManager.instance.get_UnitTableData(_tableID), _level, _skillLevel, _reinforce)
	{
		for (int i = 0; i < m_SlotData.Length && i < _slotData.Length; i++)
			m_SlotData[i] = _slotData[i];
		reset_UnitData(false);
	}

	// a copy (copy skill): the same unit under another index
	public UnitData(int _unitIndex, UnitData _src)
		: this(_unitIndex, _src.table, _src.level, _src.skillLevel, _src.reinforce, _src.BreakLimit)
	{
		Array.Copy(_src.slotData, m_SlotData, m_SlotData.Length);
		reset_UnitData(false);
	}

	// server unit: MonSlotIdx, MonIdx, MonLv, MonExp, SkLv, MonRefCnt, BrkLmtCnt, AdMonRefR, ArtLst (its equipment, as GetArtLst rows' keys)
	public UnitData(Dictionary<string, object> _data)
		: this(JsonDecode.toInt("MonSlotIdx", _data), JsonDecode.toInt("MonIdx", _data), JsonDecode.toInt("MonLv", _data), JsonDecode.toInt("SkLv", _data))
	{
		m_nExp = JsonDecode.toInt("MonExp", _data);
		m_nReinforce = JsonDecode.toInt("MonRefCnt", _data);
		m_nBreakLimit = JsonDecode.toInt("BrkLmtCnt", _data);
		AdMonRefR = JsonDecode.toInt("AdMonRefR", _data);
		if (_data.ContainsKey("ArtLst"))
		{
			foreach (object art in (List<object>)_data["ArtLst"])
			{
				EquipmentData equip = new EquipmentData(m_nUnitIndex, (Dictionary<string, object>)art);
				m_SlotData[equip.itemType] = equip;
			}
		}
		reset_UnitData(false);
	}

	// party unit row (friend and arena parties): party number, MonIdx, MonLv, SkLv, MonRefCnt, BrkLmtCnt, ...
	public UnitData(int _unitIndex, List<object> _row)
		: this(_unitIndex, TableDataManager.instance.get_UnitTableData(Convert.ToInt32(_row[1])), Convert.ToInt32(_row[2]),
			Convert.ToInt32(_row[3]), Convert.ToInt32(_row[4]), Convert.ToInt32(_row[5])) { }

	// the block of GetByteInfo (raid room members)
	public UnitData(byte[] _data, ref int _index)
	{
		int tableID = 0;
		NETPACKET.OutPutVariable(_data, ref _index, ref tableID);
		NETPACKET.OutPutVariable(_data, ref _index, ref m_nLevel);
		NETPACKET.OutPutVariable(_data, ref _index, ref m_nSkillLevel);
		NETPACKET.OutPutVariable(_data, ref _index, ref m_nReinforce);
		NETPACKET.OutPutVariable(_data, ref _index, ref m_nBreakLimit);
		for (int i = 0; i < m_SlotData.Length; i++)
		{
			int equipID = 0;
			NETPACKET.OutPutVariable(_data, ref _index, ref equipID);
			m_SlotData[i] = equipID > 0 ? new EquipmentData(equipID) : null;
		}
		m_Table = TableDataManager.instance.get_UnitTableData(tableID);
		reset_UnitData(false);
	}

	// tableID, level, skill level, reinforce, break limit (int32 each), then the 6 slots' equipment table ids (0 = empty)
	public void GetByteInfo(byte[] _data, ref int _index)
	{
		NETPACKET.InPutByte(_data, ref _index, tableID);
		NETPACKET.InPutByte(_data, ref _index, m_nLevel);
		NETPACKET.InPutByte(_data, ref _index, m_nSkillLevel);
		NETPACKET.InPutByte(_data, ref _index, m_nReinforce);
		NETPACKET.InPutByte(_data, ref _index, m_nBreakLimit);
		for (int i = 0; i < m_SlotData.Length; i++)
			NETPACKET.InPutByte(_data, ref _index, m_SlotData[i] != null ? m_SlotData[i].tableID : 0);
	}

	#region table values
	public UnitTableData table { get { return m_Table; } }
	public int tableID { get { return m_Table.tableID; } }
	public int unitIndex { get { return m_nUnitIndex; } }
	public int groubID { get { return m_Table.groubID; } }
	public int starNum { get { return m_Table.starNum; } }
	public Att unitAtt { get { return m_Table.unitAtt; } }
	public UnitType unitType { get { return m_Table.unitType; } }
	public string unitName { get { return m_Table.name; } }
	public string unitUIName { get { return m_Table.name; } }
	public string UnitUiLevelName { get { return string.Format("Lv.{0} {1}", m_nLevel, m_Table.name); } }
	public int skillIndex { get { return m_Table.skillIndex; } }
	public int skillIconID { get { return m_Table.skillIconIndex; } }
	public int moveSpeed { get { return m_Table.moveSpeed; } }
	public int range { get { return m_Table.range; } }
	public HeroAIType heroAIType { get { return m_Table.heroAIType; } }
	public MonAIType monAIType { get { return m_Table.monAIType; } }
	public UnitAttackType unitAttackType { get { return m_Table.unitAttackType; } }
	public SkillCondiTargetType skillCondiTargetType { get { return m_Table.skillCondiTargetType; } }
	public SkillCondiType skillCondiType { get { return m_Table.skillCondiType; } }
	public int skillCondiValue { get { return m_Table.skillCondiValue; } }
	public int rankSkillCondiValue { get { return m_Table.rankSkillCondiValue; } }
	public int sellPrice { get { return TableDataManager.instance.unitGroub(groubID).sellPrice; } }
	public bool isEvolution { get { return m_Table.evolutionIndex > 0; } }
	#endregion

	#region growth
	public int level { get { return m_nLevel; } }
	public int exp { get { return m_nExp; } }
	public int preLevel { get { return m_nPreLevel; } }
	public int preExp { get { return m_nPreExp; } }
	public int skillLevel { get { return m_nSkillLevel; } }
	public int reinforce { get { return m_nReinforce; } set { m_nReinforce = value; } }
	public int BreakLimit { get { return m_nBreakLimit; } }
	public EquipmentData[] slotData { get { return m_SlotData; } }

	// max level of the star (star table), and with the break limit (+10 each)
	public int TableMaxLevel { get { return TableDataManager.instance.get_UnitStarData(starNum).maxLevel; } }
	public int maxLevel { get { return TableMaxLevel + m_nBreakLimit * 10; } }

	// enchant steps the star's enchant table has a success rate for
	public int MaxReinfore
	{
		get
		{
			UnitRefTable refTable = TableDataManager.instance.GetUnitRefData(starNum);
			if (refTable == null)
				return 0;
			int count = 0;
			foreach (int per in refTable.sucessPercent)
				if (per > 0) count++;
			return count;
		}
	}
	public bool CheckMaxReinfore { get { return m_nReinforce >= MaxReinfore; } }

	public void SetBreakLimit(int _breakLimit) { m_nBreakLimit = _breakLimit; reset_UnitData(false); }
	public void SetSkillUp() { m_nSkillLevel++; reset_UnitData(false); }

	public void set_UnitExp(int _level, int _exp)
	{
		m_nPreLevel = m_nLevel;
		m_nPreExp = m_nExp;
		m_nLevel = _level;
		m_nExp = _exp;
		reset_UnitData(false);
	}

	// stage result row: exp, bonus flags, table id (changes on evolution), level
	public void set_UnitExp(int _exp, int _expBonus0, int _tableID, int _level, int _expBonus1, int _expBonus2)
	{
		if (_tableID != tableID)
			m_Table = TableDataManager.instance.get_UnitTableData(_tableID);
		set_UnitExp(_level, _exp);
	}

	// exp gauge 0..1 of a level (exp counts from 0 in each level)
	public float getExpValue(int _exp) { return getExpValue(m_nLevel, _exp); }
	public float getExpValue(int _level, int _exp)
	{
		int max = TableDataManager.instance.get_UnitMaxExpData(_level, starNum);
		return max > 0 ? _exp / (float)max : 1.0f;
	}

	// table ids of the units that evolution uses up (0 = none): the star's evolution rows, for this unit's attribute
	public int[] getEvolutionConsumeUnit()
	{
		int[] evIndex = TableDataManager.instance.get_UnitStarData(starNum).evolutionIndex;
		int[] consume = new int[evIndex.Length];
		for (int i = 0; i < evIndex.Length; i++)
			consume[i] = evIndex[i] > 0 ? TableDataManager.instance.get_UnitEvolutionTable(evIndex[i]).getEvolutionTableID(unitAtt) : 0;
		return consume;
	}
	public int getEvolutionPrice() { return TableDataManager.instance.get_UnitStarData(starNum).evolutionPrice; }

	// MonEv reply: the evolved unit (MonIdx, else the table's evolution target) starts again at MonLv (else 1)
	public void SetEvolution(Dictionary<string, object> _data)
	{
		int nextID = JsonDecode.toInt("MonIdx", _data);
		m_Table = TableDataManager.instance.get_UnitTableData(nextID > 0 ? nextID : m_Table.evolutionIndex);
		m_nLevel = Math.Max(1, JsonDecode.toInt("MonLv", _data));
		m_nExp = JsonDecode.toInt("MonExp", _data);
		reset_UnitData(false);
	}

	// slot = EquipmentType
	public void setEquipmentItem(EquipmentType _type, EquipmentData _data) { m_SlotData[(int)_type] = _data; }

	public void resetEquipmentIDX()
	{
		foreach (EquipmentData equip in m_SlotData)
			if (equip != null) equip.resetIDX(m_nUnitIndex);
	}
	#endregion

	#region stats
	public int maxHp { get { return m_nMaxHp; } }
	public int attack { get { return m_nAttack; } }
	public int defence { get { return m_nDefence; } }
	public int cri { get { return m_nCri; } }
	public int resist { get { return m_nResist; } }
	public int skillDamage { get { return m_nSkillDamage; } }
	public float attackDelay { get { return m_fAttackDelay; } }
	public float skillDelay { get { return m_fSkillDelay; } }
	public int enchantAttackSpeed { get { return m_nEnchantAttackSpeed; } }
	public int enchantMinCoolTime { get { return m_nEnchantMinCoolTime; } }
	public int enchantMaxHp { get { return m_nEnchantMaxHp; } }
	public int enchantCri { get { return m_nEnchantCri; } }
	public int enchantResist { get { return m_nEnchantResist; } }
	public ItemData[] dropItemArr { get { return m_DropItemArr; } }

	public void set_DropItem(ItemData[] _items) { m_DropItemArr = _items; }

	// Stats: attack and hp grow linearly from the table's level-1 value to its max-level value (on past it with the break
	// limit), +10% each enchant step; equipment adds its main value to the stat of its EquipmentAtt (same order as
	// UnitInfoType): flat for hp, attack, defence, critical and resist, in % for attack speed, skill cool time and skill damage.
	// The skill's damage is the skill table's % of attack. hp is full again.
	public void reset_UnitData(bool _bBattle = false)
	{
		int[] equip = new int[8];
		foreach (EquipmentData slot in m_SlotData)
			if (slot != null && (int)slot.enchantType >= 0 && (int)slot.enchantType < equip.Length)
				equip[(int)slot.enchantType] += slot.itemMainValue;

		int tableMax = TableMaxLevel;
		float levelRate = tableMax > 1 ? (m_nLevel - 1) / (float)(tableMax - 1) : 0f;
		float refRate = 1f + m_nReinforce * 0.1f;

		m_nEnchantMaxHp = equip[(int)UnitInfoType.HP];
		m_nEnchantCri = equip[(int)UnitInfoType.Cri];
		m_nEnchantResist = equip[(int)UnitInfoType.Regist];
		m_nEnchantAttackSpeed = equip[(int)UnitInfoType.Atk_Spd];
		m_nEnchantMinCoolTime = equip[(int)UnitInfoType.SkCT];

		m_nAttack = (int)((m_Table.attack + (m_Table.maxLevelAttack - m_Table.attack) * levelRate) * refRate) + equip[(int)UnitInfoType.Attack];
		m_nMaxHp = (int)((m_Table.hp + (m_Table.maxLevelHp - m_Table.hp) * levelRate) * refRate) + m_nEnchantMaxHp;
		m_nDefence = equip[(int)UnitInfoType.Defence];
		m_nCri = m_Table.cri + m_nEnchantCri;
		m_nResist = m_nEnchantResist;
		m_fAttackDelay = m_Table.attackSpeed * (1f + m_nEnchantAttackSpeed * 0.01f);

		SkillCommand cmd = null;
		SkillData skill = m_Table.skillIndex > 0 ? TableDataManager.instance.skillData(m_Table.skillIndex) : null;
		if (skill != null && skill.skillCmd.Length > 0)
			cmd = skill.skillCmd[Mathf.Clamp(m_nSkillLevel - 1, 0, skill.skillCmd.Length - 1)];
		m_fSkillDelay = cmd != null ? cmd.coolTime * (1f - m_nEnchantMinCoolTime * 0.01f) : 0f;
		m_nSkillDamage = cmd != null ? (int)(m_nAttack * cmd.damagePer * 0.01f * (1f + equip[(int)UnitInfoType.SkillDamage] * 0.01f)) : 0;

		hp = m_nMaxHp;
		memcheck.SetCheckSum(CheckData());
	}

	// checksum of the derived stats (UnitManager checks it from time to time)
	string CheckData() { return string.Format("{0},{1},{2},{3},{4}", m_nAttack, m_nMaxHp, m_nDefence, m_nCri, m_nSkillDamage); }
	public void CheckDataValidation() { memcheck.GetCheckSumErrCheck(CheckData()); }

	// arena units of either side
	public void reset_UserBattleUnitData(bool _bMyTeam) { reset_UnitData(true); }

	// raid boss: hp from the room
	public void reset_BossData(int _maxHp)
	{
		reset_UnitData(true);
		m_nMaxHp = _maxHp;
		hp = _maxHp;
		memcheck.SetCheckSum(CheckData());
	}

	public void setVeryHardBossHpUp(int _rate)
	{
		m_nMaxHp *= _rate;
		hp = m_nMaxHp;
		memcheck.SetCheckSum(CheckData());
	}

	public string getUnitAtkSpdUIString() { return m_fAttackDelay.ToString("0.00"); }

	public string getUnitStatUIString(UnitStatType _type)
	{
		return _type == UnitStatType.MoveSpeed ? moveSpeed.ToString() : string.Empty;
	}

	// hp, attack, defence and critical, one a line, titled as the stat window titles them
	public string GetInfoText()
	{
		List<string> title = TextData.unitStatInfoTitle;
		return string.Format("{0} {1}\n{2} {3}\n{4} {5}\n{6} {7}",
			title[(int)UnitInfoType.HP], m_nMaxHp, title[(int)UnitInfoType.Attack], m_nAttack,
			title[(int)UnitInfoType.Defence], m_nDefence, title[(int)UnitInfoType.Cri], m_nCri);
	}
	#endregion
}

public class LvUpResult
{
}
