/*
 * Builds a world row from table columns, decodes its packed index like the stage and dungeon rows,
 * and fetches the world's stage list. For normal dungeons it records the first and last stage and
 * raises the static MaxStageNum to the largest stage seen so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldData
{
	private int m_nIDX;

	private string m_sWorldName;
	private string m_sDungeonImgURL;

	private int m_nDungeonType;
	private int m_nWorldIndex;

	private int m_nMinStageIndex;
	private int m_nMaxStageIndex;

	private List<int> m_StageList = new List<int>();

	public WorldData(List<object> values)
	{
		int idx = 0;

		m_nIDX						= System.Convert.ToInt32(values[idx++]);
		
		m_sWorldName		= System.Convert.ToString(values[idx++]);
		// The thumbnail column is skipped, and the image URL column is read only if present.
		idx++;	// Thumbnail
		
		if(idx < values.Count)
		{
			m_sDungeonImgURL = System.Convert.ToString(values[idx++]);
		}

		m_nDungeonType = m_nIDX >> 13;
		m_nWorldIndex = (m_nIDX - (m_nDungeonType << 13)) >> 6;

		m_StageList = TableDataManager.instance.getWorldStageList(m_nDungeonType, m_nWorldIndex);
		
		if(m_nDungeonType == (int)DungeonType.Normal)
		{
			// The list ends are taken as minimum and maximum, so the list must be ascending and
			// non-empty; an empty list throws.
			m_nMinStageIndex = m_StageList[0];
			m_nMaxStageIndex = m_StageList[m_StageList.Count-1];

			if(TextData.debug)
			{
				Debug.Log(TextData.White("[WorldIndex:" + m_nWorldIndex + "]" + "[MinStageIndex:" + m_nMinStageIndex + "]" + "[MaxStageIndex:" + m_nMaxStageIndex + "]") );
			}

			TableDataManager.MaxStageNum = (TableDataManager.MaxStageNum < m_nMaxStageIndex) ? m_nMaxStageIndex : TableDataManager.MaxStageNum;
		}
	}

	public int dungeonType
	{
		get { return m_nDungeonType; }
	}

	public int minStageIndex
	{
		get { return m_nMinStageIndex; }
	}

	public int maxStageIndex
	{
		get { return m_nMaxStageIndex; }
	}

	public int worldIndex
	{
		get { return m_nIDX; }
	}

	public int worldUIIndex
	{
		get { return m_nWorldIndex; }
	}

	public string worldName
	{
		get { return m_sWorldName; }
	}

	public List<int> chapterList
	{
		get { return m_StageList; }
	}
	
	public string dungeonImgUrl
	{
		get { return m_sDungeonImgURL; }
	}
}
