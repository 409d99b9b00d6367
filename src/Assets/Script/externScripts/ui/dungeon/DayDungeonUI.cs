/*
 * Builds a scrolling list of boss dungeons once when the screen starts, placing each item by
 * creation order and sizing the scroll content to fit. Items come in four passes: open sudden
 * dungeons, then dungeons whose weekday and hour bits match now, then closed sudden dungeons, then
 * dungeons failing either check. Touch handlers track vertical drag, and once a press moves 20
 * units or more, the last touched item has its touch cancelled so a scroll is not taken as a
 * selection. backPopUp releases every created item.
 */
using UnityEngine;
using System.Collections.Generic;

public class DayDungeonUI : UIBase {
	public GameObject list;

	public tk2dUIItem backBtn;

	public tk2dUIItem scrollAreaBtn;
	public tk2dUIScrollableArea scrollArea;
	
	Object listItemObj;
	DayDungeonListItem m_selectDungeonListItem;

	public TipTextScorll TipText;
	/// <summary>
	/// Each item takes a slot of height plus gap (270 units); both values drive item positions and
	/// the scroll content length.
	/// </summary>
	float listItemHei = 260;
	float listItemGap = 10;

	List<DayDungeonListItem> dungeonList = new List<DayDungeonListItem>();

	public override void BringIn ()
	{
		base.BringIn ();

		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Water );
		UIManager.instance.hide_BotBtn(true);
		// DayDungeonUI는 보스맵만 뜨기때문에
		GameData.SelectStageType = StageType.Boss;

		TipText.SetText( TextData.PopUpText[38] );
	}

	void Init(){
		DungeonListCreate();
	}

	public override void backPopUp ()
	{
		base.backPopUp ();

		for( int i = 0; i < dungeonList.Count; ++i ) {
			dungeonList[i].Relase();
		}
	}
	// Use this for initialization
	void Start () {
		backBtn.OnClick += closeUI;
		scrollAreaBtn.OnDown += TouchListDown;
		scrollAreaBtn.OnRelease += TouchListRelease;

		Init ();
	}
	
	void closeUI(){
		UIManager.instance.newUIMenu( UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// An unmatched value logs an error and falls back to Monday. The result is ANDed as a bit mask
	/// with weekDayType in DungeonListCreate.
	/// </summary>
	DayWeek get_DayWeek( System.DayOfWeek dayWeek ) {
		switch( dayWeek ) {
		case System.DayOfWeek.Monday:	return DayWeek.Monday;
		case System.DayOfWeek.Tuesday:	return DayWeek.Tuesday;
		case System.DayOfWeek.Wednesday:return DayWeek.Wednesday;
		case System.DayOfWeek.Thursday:	return DayWeek.Thursday;
		case System.DayOfWeek.Friday:	return DayWeek.Friday;
		case System.DayOfWeek.Saturday:	return DayWeek.Saturday;
		case System.DayOfWeek.Sunday:	return DayWeek.Sunday;
		}
			
		Debug.LogError ("Unknown DayOfWeek:" + dayWeek);

		return DayWeek.Monday;
	}

	void make_DungeonListItem( int listItemCnt, NewStageData stageData, DungeonData dungeonData, TouchDungeonSelectListItemDel del ){
		// The prefab is loaded on first use and kept for later items.
		if( listItemObj == null ) listItemObj = Resources.Load("K_UI/DayDungeonUI/DayDungeonListItem");

		GameObject gameObject = (GameObject)Instantiate(listItemObj);

		DayDungeonListItem listItem = gameObject.GetComponent<DayDungeonListItem>();
		listItem.set_StageListItem( stageData, dungeonData, del );

		// Kept so backPopUp can release the item and the last item's separator line can be hidden.
		dungeonList.Add( listItem );

		gameObject.transform.parent = list.transform;
		gameObject.transform.localPosition = get_ListItemPos( listItemCnt );
	}

	/// <summary>
	/// Example: index 0 gives y -70, and index 2 gives -70 - 2*270 = -610; x and z stay 0.
	/// </summary>
	Vector3 get_ListItemPos( int index ) {
		return new Vector3(0
		                   ,-70f+(index*-(listItemHei+listItemGap))
		                   ,0);
	}

	/// <summary>
	/// Returns a mask with only bit `hour` set, e.g. hour 13 gives 8192. An out-of-range hour is
	/// logged but still shifted.
	/// </summary>
	int get_HourBit( int hour ) {
		if( hour < 0 || hour > 23 ) {
			Debug.LogError("Over Hour:" + hour);
		}

		return (1<<hour);
	}

	void DungeonListCreate(){
		List<int> stageList = TableDataManager.instance.get_DailyDungeonList();
		List<int> sudenlyList = TableDataManager.instance.get_SuddenlyDungeonList();

		int listItemCnt = 0;

		// The weekday comes from the local system clock, while the hour comes from TimeManager.
		DayWeek dayWeek = get_DayWeek( System.DateTime.Now.DayOfWeek );
		Dictionary<int, DungeonData> dayDungeonDic = UserMain.instance.get_DayDungeonDic();
		int nowHour = TimeManager.instance.Now.Hour;
		Debug.LogWarning("nowHour:" + nowHour);
		// Pass 1: open entries whose world UI index and dungeon type match a sudden-dungeon stage
		// get one item per matching pair.
		for( int i = 0; i < sudenlyList.Count; ++i ) {
			NewStageData stageData = TableDataManager.instance.get_StageData( sudenlyList[i] );
			foreach( KeyValuePair<int, DungeonData> dungeonData in dayDungeonDic ) {
				if( dungeonData.Value.worldUIIdx == stageData.worldIndex 
				   && dungeonData.Value.dungeonType == stageData.dungeonType 
				   && dungeonData.Value.bOpen ) {
					make_DungeonListItem( listItemCnt++, stageData, dungeonData.Value , TouchListItem );
				}
			}
		}

		foreach( KeyValuePair<int, DungeonData> dungeonData in dayDungeonDic ) { // 오픈된 던전 우선 정렬
			// Open now means the weekday bit is in weekDayType and the current hour's bit is in
			// timeBit.
			if( ((int)dayWeek & dungeonData.Value.weekDayType) != 0
			   && (dungeonData.Value.timeBit & get_HourBit( nowHour )) != 0
			   ) {
				for( int i = 0; i < stageList.Count; ++i ) {
					NewStageData stageData2 = TableDataManager.instance.get_StageData( stageList[i] );
					// A stage belongs to the dungeon when idx minus stageIndex equals its
					// worldIdx, and every such stage gets its own item.
					if( dungeonData.Value.worldIdx == stageData2.idx - stageData2.stageIndex ) {
						// Before the item is built, the time and week bits are zeroed and the
						// closed flag is cleared.
						stageData2.timeBit = 0;
						stageData2.weekBit = 0;
						stageData2.bCloseDayDungeon = false;
						make_DungeonListItem( listItemCnt++, stageData2, dungeonData.Value , TouchListItem );
					}
				}
			}
		}

		// Pass 3 matches like pass 1 but takes entries that are not open, so these follow the open
		// daily dungeons.
		for( int i = 0; i < sudenlyList.Count; ++i ) {
			NewStageData stageData = TableDataManager.instance.get_StageData( sudenlyList[i] );
			foreach( KeyValuePair<int, DungeonData> dungeonData in dayDungeonDic ) {
				if( dungeonData.Value.worldUIIdx == stageData.worldIndex 
				   && dungeonData.Value.dungeonType == stageData.dungeonType 
				   && !dungeonData.Value.bOpen ) {
					make_DungeonListItem( listItemCnt++, stageData, dungeonData.Value , TouchListItem);
				}
			}
		}
		
		
		foreach( KeyValuePair<int, DungeonData> dungeonData in dayDungeonDic ) { // 닫힌 던전 후순위 정렬
			// This is the exact negation of the pass 2 test, so each entry falls into exactly one
			// of the two daily passes.
			if( ((dungeonData.Value.timeBit & get_HourBit( nowHour )) == 0)
			   || ((int)dayWeek & dungeonData.Value.weekDayType) == 0 
			   ) {
				for( int i = 0; i < stageList.Count; ++i ) {
					NewStageData stageData2 = TableDataManager.instance.get_StageData( stageList[i] );
					if( dungeonData.Value.worldIdx == stageData2.idx - stageData2.stageIndex ) {
						// Closed items carry the dungeon's time and week bits along with the
						// closed flag.
						stageData2.timeBit = dungeonData.Value.timeBit;
						stageData2.weekBit = dungeonData.Value.weekDayType;
						stageData2.bCloseDayDungeon = true;
						make_DungeonListItem( listItemCnt++, stageData2, dungeonData.Value , TouchListItem );
					}
				}
			}
		}

		// Guarded so an empty list does not index -1.
		if( dungeonList.Count > 0 )
			dungeonList[dungeonList.Count - 1].set_ActiveDecoLine(false);//마지막 Item의 구분선 제거.

		// listItemCnt equals the number of created items here; for example, 5 items give 5*270 =
		// 1350.
		scrollArea.ContentLength = (listItemHei + listItemGap)*listItemCnt;
	}

	bool bScrollMove;
	bool bTouchPress;
	Vector3 touchStartPos;
	void TouchListDown(){
		bScrollMove = false;
		
		bTouchPress = true;
		touchStartPos = Input.mousePosition;
		
		// Subscribed on each press and removed on release, so TouchMove runs only while pressed.
		tk2dUIManager.Instance.OnInputUpdate += TouchMove;
	}
	
	void TouchMove(){
		if( bTouchPress ) {
			float distanceGap = Mathf.Abs( touchStartPos.y - Input.mousePosition.y);
			if( distanceGap >= 20.0f ) {
				// bScrollMove is set right after, so the cancel happens once per press when the
				// threshold is first crossed.
				if( m_selectDungeonListItem != null && !bScrollMove ) m_selectDungeonListItem.TouchCancel();
				bScrollMove = true;
			}
		}
	}
	
	void TouchListRelease(){
		bScrollMove = false;
		bTouchPress = false;
		tk2dUIManager.Instance.OnInputUpdate -= TouchMove;
	}

	/// <summary>
	/// Given to every item as its callback; it records the last touched item for TouchMove to
	/// cancel.
	/// </summary>
	void TouchListItem(DayDungeonListItem listItem) {
		m_selectDungeonListItem = listItem;
	}
}
