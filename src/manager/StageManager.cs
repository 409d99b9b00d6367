/*
 * Holds the selected stage and its wave monster list in a lazily created plain-class singleton.
 * setStage records the stage number and updates the selected world. load_StageData then rebuilds
 * the wave list from raw data and looks up stage data for the stored number, so setStage should
 * run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager
{
    static private StageManager stageManager = null;
    static public StageManager instance
    {
        get {
            if (stageManager == null)
            {
                StageManager stage = new StageManager();
                stageManager = stage;
            }

            return stageManager;
        } 
    }

    private List<WaveMonData> waveMonList = new List<WaveMonData>();

    private NewStageData m_pSelectStageData;

    private int m_nSelectStageNum = 1;

	void init_Stage()
	{
		// Clears the boss item from any previous stage before new stage data is loaded.
		GameData.getBossItem = null;
	}

    /// <summary>
    /// Each element of data must be a List&lt;object&gt;, which is passed to WaveMonData. A null
    /// list leaves the wave list empty, but the stage data is still refreshed.
    /// </summary>
    public void load_StageData(List<object> data)
    {
        waveMonList.Clear();
		init_Stage ();
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                List<object> list = (List<object>)data[i];
                waveMonList.Add(new WaveMonData(list));
            }
        }

        m_pSelectStageData = TableDataManager.instance.get_StageData(stageNum);
    }

	/// <summary>
	/// Returns the live list itself, so the next load_StageData clears what callers hold.
	/// </summary>
	public List<WaveMonData> get_WaveList()
	{
		return waveMonList;
	}

    public int stageNum
    {
        get
        {
            return m_nSelectStageNum;
        }
    }

    /// <summary>
    /// The world is looked up from GameData.SelectStage, not from the stageNum argument.
    /// </summary>
    public void setStage(DungeonType selectDungeonType, int stageNum)
    {
        m_nSelectStageNum = stageNum;

        int worldIndex = TableDataManager.instance.get_WorldIndexForStage(GameData.SelectStage);

        GameData.SelectWorld = TableDataManager.instance.get_WorldData(selectDungeonType, worldIndex).worldIndex;
    }

    public NewStageData stageData
    {
        get {
            return m_pSelectStageData;
        }
    }
}
