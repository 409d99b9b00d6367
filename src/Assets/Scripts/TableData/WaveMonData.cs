/*
 * Builds one monster placement of a wave from a row: table ID, level, position, delay and drop
 * items. The boss named by GameData.bossMonsterIndex drops every item in GameData.selectItemList.
 * Any other monster takes its drops from the four columns after the delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 몬스터 웨이브 몬스터 배치 정보 (인트로,본전투)
/// </summary>
public class WaveMonData 
{
	private float m_Delay;
	private int m_Position;
	private int m_TableID;
	private int m_Level;
	private ItemData[] m_ItemArr;

	public WaveMonData(List<object> data)
	{
		// The delay column is in tenths, so 15 becomes 1.5f.
		float nDelay = (float)Convert.ToInt32(data[3]) * 0.1f;
		int nTableID = Convert.ToInt32(data[0]);
		int nLevel = Convert.ToInt32(data[1]);
		int nPosition = Convert.ToInt32(data[2]);
		
		m_TableID = nTableID;
		m_Level = nLevel;
		m_Position = nPosition;
		m_Delay = nDelay;

		// 드랍 아이템
		ItemData[] itemArr = null;

		// If the boss item list is empty, only an error is logged and itemArr stays null.
		if(nTableID == GameData.bossMonsterIndex)
		{
			// 보스몬스터는 설정된 아이템 전체 드롭
			if(GameData.selectItemList.Count > 0)
			{
				itemArr = new ItemData[GameData.selectItemList.Count];
				for(int i = 0 ;i < GameData.selectItemList.Count;++i)
				{
					itemArr[i] = GameData.selectItemList[i];
				}
			}
			else
			{
				Debug.LogError("Not Found BossMonster Item:" + GameData.bossMonsterIndex);
			}
		}
		else // 일반 몬스터
		{
			int idx = 4;
			List<ItemData> dropItem = new List<ItemData>();
			// Columns 4 to 7 hold one item index per DropType, in DropType order 0 to 3. An index
			// of 0 or less adds nothing. For example, values 0, 12, 0, 0 give one item with index
			// 12, of the type mapped from DropType 1.
			for (int i = 0; i < 4; ++i )
			{
				int itemIdx = Convert.ToInt32(data[idx++]);
				if (itemIdx > 0)
				{
					dropItem.Add(new ItemData(DefineClass.get_ItemTypeForDropType((DropType)i), itemIdx));
				}
			}

			// With no drops, itemArr stays null rather than becoming an empty array, so callers
			// must check for null.
			if(dropItem.Count > 0)
			{
				itemArr = new ItemData[dropItem.Count];
				for( int i = 0; i < dropItem.Count; i++ )
				{
					itemArr[i] = dropItem[i];
				}
			}
		}
		
		m_ItemArr = itemArr;
	}

	/// <summary>
	/// 딜레이
	/// </summary>
	public float delay{ get {return m_Delay;} }

	/// <summary>
	/// 위치
	/// </summary>
	public int position{ get {return m_Position;} }

	/// <summary>
	/// 몬스터 ID
	/// </summary>
	public int tableID{ get {return m_TableID;} }

	/// <summary>
	/// 레벨
	/// </summary>
	public int level{ get {return m_Level;} }

	/// <summary>
	/// 아이템 배열
	/// </summary>
	public ItemData[] itemArr { get { return m_ItemArr; } }
}
