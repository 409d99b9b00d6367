/*
 * Builds an equipment row from a list ordered as id, attribute, level, effect value, sell price
 * and cube name. It then derives the type, star count and raid flag from the ID.
 */
using UnityEngine;

public class EquipmentTableData
{
	private int m_nTableID;
	private EquipmentAtt m_baseAtt;
	private int m_nLevel;
	private int 		m_EffectValue;
	private int			m_SellPrice;
	private string		m_CubeName;
	private int m_nType;
	private int m_nStarNum;
	private bool m_bRaidItem;
	
	private MemoryCheck memcheck = new MemoryCheck();

	public EquipmentTableData(System.Collections.Generic.List<object> values)
	{
		int index = 0;
		m_nTableID = System.Convert.ToInt32(values[index++]);
		m_baseAtt = ((EquipmentAtt)System.Convert.ToInt32(values[index++]));
		m_nLevel = System.Convert.ToInt32(values[index++]);
		m_EffectValue = System.Convert.ToInt32(values[index++]);
		m_SellPrice = System.Convert.ToInt32(values[index++]);
		m_CubeName = System.Convert.ToString(values[index++]);

		//테이블 ID가 바뀌면 여기도 수정할것!!!!
		m_nType = m_nTableID >> 5;
		m_nStarNum = m_nTableID%16; 
		m_bRaidItem = m_nTableID%32 > 16? true : false;
		// A checksum of the effect value's string form is stored here, and the effectValue getter
		// re-checks it on every read.
		memcheck.SetCheckSum(CheckData());

	}


	public int idx
	{
		get {return m_nTableID;}
	}

	public string cubeName
	{
		get{return m_CubeName;}
	}

	public EquipmentAtt type
	{
		get{ return m_baseAtt;	}
	}

	public int effectValue
	{
		get{
		
	
			memcheck.GetCheckSumErrCheck(CheckData());

			return m_EffectValue;	
		}
	}

	public int sellPrice
	{
		get{ return m_SellPrice;}
	}

	public int requireLv
	{
		get{return m_nLevel;}
	}

	public int starNum
	{
		get{ return m_nStarNum;}
	}

	public int itemType
	{
		get{return m_nType;}
	}	

	public bool bRaidItem
	{
		get{return m_bRaidItem;}
	}

	string CheckData()
	{
		string ret = System.Convert.ToString(  m_EffectValue);

		return ret;
	}
}
