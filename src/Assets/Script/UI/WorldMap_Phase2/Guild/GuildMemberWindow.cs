/*
 * Shows the player's guild header and a scrollable list of guild members. initUI destroys any
 * earlier rows, builds the header item once and reuses it, then creates one GuildMemberListItem
 * per entry of the guild manager's member list and sizes the scroll area to match. Update checks
 * the guild's GudPoint each frame and refreshes the header when it changes, such as after a member
 * row's attendance login adds 50 points.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMemberWindow : GuildSubUI
{
	// 길드 멤버 리스트
	public tk2dUIScrollableArea m_scrollList;
	// 길드 멤버 리스트 붙어있는곳
	public Transform listParentTrans;
	// 길드 멤버 리스트 생산 기본 형태
	public GameObject basePrefab;
	private GuildListItem m_pUserGuildListItem;

	// UI  상단
	public TextMesh GuildMemCountText;
	
	public tk2dUIItem GuildInfoTextBtn;

	/// <summary>
	/// Cached so Update can spot a change; makeMyGuildListItem also stores it, so each change
	/// refreshes the header only once.
	/// </summary>
	int GuildPoint;	// 길드포인트    (팝업이 이미 떠있을시 업데이을 막기 위해서
	
	List<GuildMemberListItem> pageList = new List<GuildMemberListItem>();
	
	// 아이템간의 높이값
	float itemPageHei = 160f;
	

	// Use this for initialization
	void Start () 
	{
		GuildInfoTextBtn.OnClick += TouchOpenInfoPopup;
	}

	/// <summary>
	/// Guild탭의 UI를 초기화 해 줌
	/// 1. 내 길드 항목 생성
	/// 2. 길드멤버 리스트의 생성
	/// </summary>
	public override void initUI()
	{
		// Earlier rows are destroyed first, so repeated calls don't stack duplicate rows.
		if(pageList.Count > 0)
		{
			releaseList();
		}

		makeMyGuildListItem();
		makeGuildMemberList();
		refreshUI();
		GuildMemCountText.text = string.Format(TextData.GuildText[44], guildMain.GuildMemberList.Count);
	}

	public override void refreshUI()
	{
		base.refreshUI();
	}


	// Update is called once per frame
	void Update () 
	{
		if( null != GuildManager.instance.userGuildData)
		{
			if( GuildPoint != GuildManager.instance.userGuildData.GudPoint )
			{
        		GuildPoint = GuildManager.instance.userGuildData.GudPoint;
        		makeMyGuildListItem();
			}
		}	
	}
	
	void makeMyGuildListItem()
	{
		if(m_pUserGuildListItem == null)
		{
			GameObject go = Instantiate(Resources.Load("K_UI/GuildUI/GuildListItem")) as GameObject;
			go.SetActive(true);
			go.transform.parent = this.transform;
			// The header sits at local y 291 (167 + 124), above the member list.
			go.transform.localPosition = new Vector3(0, 167+124, -30);
			m_pUserGuildListItem = go.GetComponent<GuildListItem>();		
		}
		
		GuildPoint = GuildManager.instance.userGuildData.GudPoint;
		m_pUserGuildListItem.setGuildData(GuildUITap.MemberUi, 0, GuildManager.instance.userGuildData, TouchGuildOut);
		
	}

	/// <summary>
	/// Guilds the member list.
	/// </summary>
	void makeGuildMemberList()
	{
		List<GuildMemberData> _list = guildMain.GuildMemberList;
		int i=0;
		GameObject _loadObj = null;
		for(i= 0; i< _list.Count; ++i)
		{
			_loadObj = Instantiate(basePrefab) as GameObject;
        	_loadObj.SetActive(true);
        	_loadObj.transform.parent = listParentTrans;
        	// Rows step down 160 units from y 270, so the third row (i = 2) lands at y -50 and
        	// shows the number 3.
        	_loadObj.transform.localPosition = new Vector3(320, 270-(i*itemPageHei), -0.6f);
			GuildMemberListItem _listItem = _loadObj.GetComponent<GuildMemberListItem>();
        	// The row keeps this callback only for the player's own row, where the manage button
        	// appears for the guild leader.
        	_listItem.setMember(i+1, GuildUITap.MemberUi, _list[i], TouchManagerGuildBtn);
        	pageList.Add(_listItem);
		}
		updateListContentLength();
	}

	void releaseList()
	{
        foreach (GuildMemberListItem temp in pageList)
        {
			Destroy(temp.gameObject);
		}
		pageList.Clear();
	}

	void updateListContentLength()
	{
		// Guild 멤버 리스트 스크롤 영역
		float listLength = itemPageHei * pageList.Count;
		// The scroll length is 160 per row, so 5 members give 800.
		m_scrollList.ContentLength = listLength;
		m_scrollList.BackgroundOverUpdate();
	}

	void TouchGuildOut(GuildData pData)
	{
		NetManager.instance.SendGuildOut(reciveGuildOutDel);
	}
    
    void reciveGuildOutDel(Dictionary<string,object> _data)
    {
        GuildManager.instance.setGuildData(false, null);
        m_GuildMainUI.reciveGuildOutDel();
        PopUpManager.instance.addAlertPopDialog(TextData.GuildText[29]);
        NetSockets.instance.SendGuildOut();
    }
    
	void TouchManagerGuildBtn(GuildMemberListItem pData)
	{
			// The row's manage button passes null, and the argument is not used.
			m_GuildMainUI.showGuildManageWindow(true);
	}

	void TouchOpenInfoPopup()
	{
		// The popup reads these static fields, so they must be set before addUIMenu opens it.
		GuildRankInfoPopControl.LoadTextFile = "GuildPointInfo_"; 
        GuildRankInfoPopControl.TitleName = "Guild_Text_25";
        UIManager.instance.addUIMenu(UI_InfoType.GuildRankInfoPopup,SoundIndex.menu_button_1);
    }	


}
