/*
 * Help screen that builds a vertical list of HelpListItem rows from one of two table lists, basic
 * (type 1) or expert (type 2). Rows are stacked downward from baselistPos, and the scroll area
 * length is set to their summed heights. Each row gets SelectItemClickDel, which restacks every
 * row from its current listHei whenever one expands or collapses.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpMain : UIBase {
	
	public tk2dUIItem btn_Exit;
	public tk2dUIItem btn_Tip;
	public tk2dUIItem btn_TipExpert;


	public TextMesh helpInfo;

	public int m_type;
	
	//tip 아이템
	//info 친구 서비스 환경 보상 소울젬 뽑기 티켓 전투 포인트 스태미나 도전 횟수 
	
	public GameObject helpListItemPrefab;

	public tk2dUIScrollableArea scrollList;
	
	public Transform listParent;
	
	
	List<HelpData> dataList = new List<HelpData>();
	
	List<HelpListItem> listItemList = new List<HelpListItem>();
	
	/// <summary>
	/// Local position of the top row; later rows go to more negative y.
	/// </summary>
	Vector3 baselistPos = new Vector3(0f, -63f, 0f);
	float listAddY = 10f; //list간 간격

	// Use this for initialization
	void Start () 
	{
		btn_Exit.OnClick += TouchExitHelp;
		btn_Tip.OnClick += TouchBaseHelp;
		btn_TipExpert.OnClick += TouchExHelp;
		
		helpInfo.text = TextData.GlovalText[59];
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}


	public override void BringIn()
	{
		base.BringIn();
		
		UIManager.instance.hide_BotBtn(true);
		
		
		makeTipList(1); //기초
		
	}

	#region //exit

	
	void deleteListItem()
	{
		for(int i=0;i<listItemList.Count; i++)
		{
			GameObject.Destroy(listItemList[i].gameObject);
		}
			
		listItemList.Clear();
		
	}


	void makeTipList(int nType)
	{
		// The rebuild is skipped when the requested type is already shown, so reopening the screen
		// or tapping the same tab keeps the list as it is.
		if(m_type == nType) return;
		
		deleteListItem();
		
		if(nType == 1) //1:기초 2:상세
		{
			dataList = TableDataManager.instance.getNorHelpList;
		}
		else
		{
			dataList = TableDataManager.instance.getExpertHelpList;
		}
		
		m_type = nType;
		
		
		GameObject tempObj = null;
		
		Vector3 createPos = baselistPos;
		
		float totalHei = 0f;
		
		HelpListItem compItem;
						
		for( int i = 0; i < dataList.Count; i ++)		   			 
		{
			tempObj = Instantiate(helpListItemPrefab) as GameObject;
						
			tempObj.transform.parent = listParent;
			
			compItem = tempObj.GetComponent<HelpListItem>();
			compItem.setHelpData(i, dataList[i], SelectItemClickDel);
			
			tempObj.transform.localPosition = createPos;
			
			listItemList.Add(compItem);
			
			// Each row takes its height plus listAddY. For example, two collapsed rows of 105 sit
			// at y -63 and -178, giving a length of 230.
			createPos.y -= (compItem.listHei + listAddY);
			
			totalHei += (compItem.listHei + listAddY);
		}
		
		
		scrollList.ContentLength = totalHei; //list 전체 높이
		// Scroll back to the top after a rebuild.
		scrollList.Value = 0f;
	}
	
	#endregion
	
	
	void TouchBaseHelp()
	{
		//기초 상세 팁   기초 : 1
		makeTipList(1);
	}
	void TouchExHelp()
	{
		makeTipList(2);
	}
	
	public override void backPopUp()
	{
        base.backPopUp();
        UIManager.instance.hide_BotBtn(false, false);
	}
	
	void TouchExitHelp()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
	}
	

	public void SelectItemClickDel(int selectIndex)
	{
		//리스트 위치 보정해 줘야 한다..
		
		Vector3 createPos = baselistPos;

		float totalHei = 0f;
		// Every row is repositioned from the top, because one row's height change shifts all rows
		// below it. The scroll value is left unchanged.
		for(int i = 0; i < listItemList.Count; i++)
		{
			listItemList[i].transform.localPosition = createPos;
			createPos.y -= (listItemList[i].listHei + listAddY);
			totalHei += (listItemList[i].listHei + listAddY);
		}
		
		scrollList.ContentLength = totalHei; //list 전체 높이
	}


}
