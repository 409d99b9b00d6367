/*
 * Guild mark picker that shows the user's own guild row and one row per entry in
 * TableDataManager.GuildMarkTable. Picking a mark writes GudURL locally and calls RefeshIcon,
 * which redraws every row and the guild row. OnDisable then sends the guild data to the server
 * each time the window is hidden, and this is how the chosen mark is saved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildMarkChange : GuildSubUI
{
	#region var
	public tk2dUIScrollableArea m_scrollList;
    public Transform listParentTrans;
	public GameObject basePrefab;
	private List<GuildMarkListItem> ListData = new List<GuildMarkListItem>();
    private GuildListItem m_pUserGuildListItem;
	#endregion

	#region System
	void Start()
	{
	
	}

	// Update is called once per frame
	void Update()
	{
	}

    public override void initUI()
    {
		makeMyGuildListItem();
        CreateGuildMarkItem();
	}

    private void OnDisable()
    {
        NetManager.instance.SendSetGud(GuildManager.instance.userGuildData, null);
    }
    #endregion

    #region UserGuildInfo
    private void makeMyGuildListItem()
    {
        if (m_pUserGuildListItem == null)
        {
            GameObject obj = Instantiate(Resources.Load("K_UI/GuildUI/GuildListItem")) as GameObject;
            obj.SetActive(true);

            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(0f, 291f, -30f);
            m_pUserGuildListItem = obj.GetComponent<GuildListItem>();
        }

        //길드 사인 삭제
		m_pUserGuildListItem.setGuildData(GuildUITap.MemberUi, 0, GuildManager.instance.userGuildData, null);
		// The leave button is hidden on this copy of the guild row.
		m_pUserGuildListItem.btnGuildOut.gameObject.SetActive(false);
    }
    #endregion

	private void CreateGuildMarkItem()
	{
		List<GuildMarkData> listData = TableDataManager.instance.GuildMarkTable;
		// Rows are created only the first time, placed from y 210 downward in steps of 155. Later
		// calls re-run Init on the existing rows.
		if (ListData.Count <= 0)
		{
			for (int i = 0; i < listData.Count; i++)
			{
				GameObject obj = Instantiate(basePrefab) as GameObject;

				Transform trans = obj.transform;
				trans.parent = listParentTrans;
				trans.localPosition = new Vector3(320, 210 + (i * (-155)), 0);
				GuildMarkListItem item = obj.GetComponent<GuildMarkListItem>();
				ListData.Add(item);
			}
		}
		for (int i = 0; i < listData.Count; i++)
		{
			ListData[i].Init(listData[i],this);
		}
		m_scrollList.ContentLength = ListData.Count * 155;
	}

    public void RefeshIcon()
    {
        List<GuildMarkData> listData = TableDataManager.instance.GuildMarkTable;
        // ListData is indexed by table size, so a row must already exist for each table entry.
        for (int i = 0; i < listData.Count; i++)
        {
			ListData[i].SetUseBtn();
        }
        
        m_pUserGuildListItem.setGuildData(GuildUITap.MemberUi, 0, GuildManager.instance.userGuildData, null);
		m_pUserGuildListItem.btnGuildOut.gameObject.SetActive(false);
    }
}
