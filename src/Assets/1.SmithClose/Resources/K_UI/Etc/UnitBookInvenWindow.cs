/*
 * Builds a paged, swipeable grid of unit book icons for one attribute, five across and three rows
 * per page. set_UnitBookList tears down the old icons and page buttons, creates one icon per
 * matching table entry, and sizes the scroll content and the page-number strip. It then sorts by
 * rarity and passes the first icon to the click delegate. While a press is held,
 * UpdateUnitBookList drags listParent sideways; on release, OnUpEvent picks a page and change_Page
 * tweens to it. Update loads one icon image per frame from m_ImgLoadList, which is kept sorted by
 * world position, and imgLoadComDel (handed to each icon) removes finished entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UnitBookInvenWindow : MonoBehaviour 
{
	/// <summary>
	/// Handed to every icon at creation, and called once with the first sorted icon after each list
	/// build.
	/// </summary>
	private UnitBookIconClickDel unitBookItemIconClickDel;
	
	public tk2dSprite			leftArrow;
	public tk2dSprite			rightArrow;
	public tk2dSlicedSprite		sortSelectImg;
	
	private Att					sortAtt;
	private UnitBookSortType	bookSortType;
	public tk2dUIItem 			sortBtnRare;
	public tk2dSprite			sortArrow;
	public tk2dUIScrollableArea partyGroubScroll;
	public Transform			listParent;
	public tk2dUIItem			scrollListItem;
	/// <summary>
	/// Width of one page in local units: page p (0-based) starts at p*590 in get_ListItemPos, and
	/// change_Page scrolls listParent to -p*590.
	/// </summary>
	float ListItemWid = 590.0f;
	public tk2dSlicedSprite 	pageBack;
	public GameObject oriPageNumObj;
	/// <summary>
	/// Horizontal drag, in screen pixels from Input.mousePosition, that a release must exceed to
	/// flip a page.
	/// </summary>
	float MinMoveLen = 100.0f;
	
	/// <summary>
	/// Holds the screen mouse position at press time, not a local position.
	/// </summary>
	Vector3 scrollingPressDownStartLocalPos;
	Vector3 moveDiffVector;
	Vector3 contBasePos;
	
	/// <summary>
	/// True from a press on scrollListItem until release or page change; it keeps
	/// UpdateUnitBookList from being added to OnInputUpdate twice.
	/// </summary>
	bool m_bListPress = false;
	
	/// <summary>
	/// Five columns by three rows gives 15 icons per page.
	/// </summary>
	int maxWidNum = 5;
	int maxLine = 3;
	
	List<UnitBookIconObj> m_UnitBookIconList = new List<UnitBookIconObj>();
	/// <summary>
	/// Icons whose image is still pending; Update only ever works on the head of this list.
	/// </summary>
	List<UnitBookIconObj> m_ImgLoadList = new List<UnitBookIconObj>();
	
	int selectPageIndex = 0;
	int selectPrePageIndex = 0;
	int maxPageNum = 1;
	
	tk2dTextMesh[]	pageNumberObj;
	tk2dUIItem[]	pageNumBtn;
	
	/// <summary>
	/// Cell stride is itemWid+widGap = 118 across and itemHei+heiGap = 117 down.
	/// </summary>
	int widGap = 5;
	int heiGap = 4;
	
	int itemWid = 113;
	int itemHei = 113;
	
	int startX = 10;
	int startY = 173;
	int unitLevel;
	
	/// <summary>
	/// Counts icons with a non-zero unitTableID; updateSort recomputes it on each call.
	/// </summary>
	int m_consumeListItemCount;
	Object oriLinkObj;
	
	#region start, update function
	
	void Start()
	{
		bookSortType = UnitBookSortType.RareUp;
		sortBtnRare.OnClick += sortBtnUI;
	}
	
	void Update()
	{
		// The head stays queued until imgLoadComDel removes it, so it is passed to set_LoadImg on
		// every frame until then.
		if(m_ImgLoadList.Count > 0)
		{
			m_ImgLoadList[0].set_LoadImg();
		}
	}
	
	void sortBtnUI()
	{	
		// Flips the order, animates icons to their new slots, then flips the arrow by scaling y to
		// -1 for RareDown or back to 1 for RareUp.
		bookSortType = bookSortType == UnitBookSortType.RareUp ? UnitBookSortType.RareDown : UnitBookSortType.RareUp;
		updateSort(true);
		if(bookSortType == UnitBookSortType.RareUp)
		{
			AnimateScale.Do(sortArrow.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.linear, 0.3f, 
							0f, null, null);
		}
		else if(bookSortType == UnitBookSortType.RareDown)
		{
			AnimateScale.Do(sortArrow.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1f, -1f, 1f), EZAnimation.linear, 0.3f, 
							0f, null, null);
		}
	}
	#endregion
	
	
	public void set_UnitBookList(Att _sortAtt, UnitBookIconClickDel _del)
	{
		unitBookItemIconClickDel = _del;
		selectPrePageIndex = selectPageIndex = 0;
		
		// Pending loaders are released before their objects are destroyed below.
		for(int i=0; i<m_ImgLoadList.Count; i++)
		{
			m_ImgLoadList[i].Release();
		}
		
		for(int i=m_UnitBookIconList.Count-1; i>=0; i--)
		{
			Destroy(m_UnitBookIconList[i].gameObject);
		}
		
		m_UnitBookIconList.Clear();
		m_ImgLoadList.Clear();
		
		Dictionary<int, UnitTableData> unitTableDic = TableDataManager.instance.GetUnitDataListTable();
		int lineCnt = 0;
		int widCnt = 0;
		int pageCnt = 1;
		m_consumeListItemCount = 0;
		
		// widCnt is the column, lineCnt the row and pageCnt the 1-based page. After 15 matches the
		// counters wrap to 0, 0, 2, so the 16th icon starts page 2.
		foreach(KeyValuePair<int, UnitTableData> pair in unitTableDic)
		{
			if(pair.Value.isUnitBookShow && pair.Value.unitAtt == _sortAtt)
			{
				make_UnitBookItem(pair.Value, pageCnt, lineCnt, widCnt);
				widCnt++;
				if(widCnt >= maxWidNum)
				{
					widCnt = 0;
					lineCnt++;
					if(lineCnt >= maxLine)
					{
						pageCnt++;
						lineCnt = 0;
					}
				}
			}
		}
		
		if(widCnt == 0 && lineCnt == 0)	// 마지막 페이지에 유닛이 하나도 없으면
		{
			// Example: exactly 15 matches leave pageCnt 2 with both counters 0, so maxPageNum
			// becomes 1.
			pageCnt--;	// 마지막 페이지는 생성되지 않도록 --
		}
		maxPageNum = pageCnt;
		float scrollWid = ListItemWid*pageCnt;
		
		partyGroubScroll.ContentLength = scrollWid;
		 
		int pageWid = 30;
		
		// The strip background is 70 units plus 30 per page number.
		pageBack.dimensions = new Vector2(70+pageCnt*pageWid, 40);
		
		if(pageNumBtn != null)
		{
			for(int i=0; i<pageNumBtn.Length; i++)
			{
				// The handler is detached before each button is destroyed, so the old array holds
				// no live subscriptions.
				pageNumBtn[i].OnClickUIItem -= pageBtnUI;
				Destroy(pageNumBtn[i].gameObject);
				pageNumBtn[i] = null;
			}
		}
		pageNumBtn = null;
		
		if(pageNumberObj != null)
		{
			for(int i=0; i<pageNumberObj.Length; i++)
			{
				Destroy(pageNumberObj[i].gameObject);
				pageNumberObj[i] = null;
			}
		}
		pageNumberObj = null;
		pageNumberObj = new tk2dTextMesh[pageCnt];
		pageNumBtn = new tk2dUIItem[pageCnt];
		
		int totalPageWid = pageCnt*pageWid;
		// Centres the numbers on the strip. With 3 pages, totalPageWid is 90 and pageStartX is
		// -45+15 = -30, giving x = -30, 0 and 30.
		int pageStartX = -(totalPageWid)/2 + pageWid/2;
		
		for(int i=0; i<pageCnt; i++)
		{
			GameObject pageObj = Instantiate(oriPageNumObj) as GameObject;
			pageNumberObj[i] = pageObj.GetComponent<tk2dTextMesh>();
			pageNumberObj[i].text = (i+1).ToString();
			pageNumberObj[i].Commit();
			
			pageObj.transform.parent = pageBack.transform;
			pageObj.transform.localPosition = new Vector3(pageStartX + i*pageWid, 0, -1);
			
			pageNumBtn[i] = pageObj.GetComponent<tk2dUIItem>();
			pageNumBtn[i].OnClickUIItem += pageBtnUI;
		}
		
		// Icons were placed in table iteration order; this snaps them into sorted slots before the
		// first icon is reported.
		updateSort(false);
		unitBookItemIconClickDel(m_UnitBookIconList[0]);
		
		UpdateUnitBookPageSprite();
	}
	
	public void imgLoadComDel(UnitBookIconObj obj)
	{
		m_ImgLoadList.Remove(obj);
	}
	
	#region page check function
	
	/// <summary>
	/// Integer division truncates toward zero: a local x of 700 with a visible length of 590 gives
	/// page 1, and any x below 590 gives 0.
	/// </summary>
	public int get_ItemPageNum(ItemIconObj obj)
	{
		if(obj == null)
			return -1;
		
		float xPos = obj.transform.localPosition.x;
		float visibleWid = partyGroubScroll.VisibleAreaLength;
		
		int itemPage = (int)(xPos / visibleWid);
		return itemPage;
	}
	
	void make_UnitBookItem(UnitTableData unitData, int _pageNum, int _lineNum, int _widListCnt)
	{
		// The prefab is loaded on first use and cached for every later icon.
		if(oriLinkObj == null)
			oriLinkObj = Resources.Load("K_UI/ListItem/UnitBookIconObj");
		
		GameObject newObj = Instantiate(oriLinkObj) as GameObject;
		
		Transform newTr = newObj.transform;
		
		newTr.parent = listParent;
		newTr.localScale = Vector3.one;
		
		newTr.localPosition = get_ListItemPos(_pageNum, _lineNum, _widListCnt);
		
		UnitBookIconObj itemObj = newObj.GetComponent<UnitBookIconObj>();
		itemObj.set_UnitBookIconObj(unitData.tableID, unitBookItemIconClickDel, imgLoadComDel);
		
		m_UnitBookIconList.Add(itemObj);
		m_ImgLoadList.Add(itemObj);
	}
	
	Vector3 get_ListItemPos(int _pageNum, int _lineNum, int _widCnt)
	{
		int widPixel = itemWid + widGap;
		int heiPixel = itemHei + heiGap;
		
		// Example: page 2, column 1, row 0 gives x = 10+56+118+590 = 774 and y = 173-58-0 = 115,
		// since 117/2 is 58 in integer math.
		int xPos = startX + itemWid/2 + widPixel*_widCnt + (_pageNum-1)*(int)ListItemWid;
		int yPos = startY - heiPixel/2 - heiPixel * _lineNum;

		return new Vector3(xPos, yPos, -1);
	}
	
	void OnEnable() 
	{
        // Press and release handlers are attached only while the window is enabled, and OnDisable
        // removes them.
        scrollListItem.OnDown += OnDownEvent;
        scrollListItem.OnUp += OnUpEvent;
    }
	
	void OnDisable() 
	{
        scrollListItem.OnDown -= OnDownEvent;
        scrollListItem.OnUp -= OnUpEvent;
		
		// Disabling mid-drag would otherwise leave UpdateUnitBookList on OnInputUpdate.
		if(m_bListPress)
		{
			tk2dUIManager.Instance.OnInputUpdate -= UpdateUnitBookList;
			m_bListPress = false;
		}
    }

    void OnDownEvent() 
	{
		if(m_bListPress == false)
		{
			// Captures the mouse and content positions, so each drag frame offsets from the press
			// point rather than adding up deltas.
			tk2dUIManager.Instance.OnInputUpdate += UpdateUnitBookList;
			scrollingPressDownStartLocalPos = Input.mousePosition;
			contBasePos = listParent.localPosition;
			moveDiffVector = Vector3.zero;
			
			m_bListPress = true;
		}
    }
	
	void pageBtnUI(tk2dUIItem pageItem)
	{
		if(pageNumBtn == null)
		{
			Debug.LogError("pageNumBtn == null");
			return;
		}
		
		// Matches the clicked item to its page by reference; that index is also the page index.
		for(int i=0; i<pageNumBtn.Length; i++)
		{
			if(pageNumBtn[i] == pageItem)
			{
				change_Page(i);			
				break;
			}
		}
	}
	
	public void change_Page(int page)
	{		
		// Tweens the content to -page*590. When the tween ends, pageChangeEndDel re-sorts the load
		// queue, because the icons' world x has changed.
		TransAni.position(listParent.gameObject).set(new Vector3(page*-ListItemWid, 0, 0), 0.3f, 0f,
													TransType.linear, null, null, pageChangeEndDel);
		
		// Clearing the flag stops UpdateUnitBookList from moving listParent during the tween.
		m_bListPress = false;
		
		if(page != selectPageIndex)
		{
			selectPageIndex = page;
			UpdateUnitBookPageSprite();	
		}
	}
	
	void pageChangeEndDel(Trans _trans)
	{
		m_ImgLoadList.Sort(new UnitBookLoadCompare());
	}
    /// <summary>
    /// A drag further left than -100 advances one page, clamped to maxPageNum-1, and a drag past
    /// +100 goes back one, clamped to 0. Anything shorter snaps back to the current page. Example:
    /// -150 on page 0 of 3 goes to page 1.
    /// </summary>
    void OnUpEvent() 
	{
		if(m_bListPress)
		{
			tk2dUIManager.Instance.OnInputUpdate -= UpdateUnitBookList;
			int tPage = selectPageIndex;
			if(moveDiffVector.x < -MinMoveLen)
			{
				if(tPage+1 < maxPageNum)
				{
					tPage++;				
				}
			}
			else if(moveDiffVector.x > MinMoveLen)
			{
				if(tPage-1 >= 0)
				{
					tPage--;
				}
			}
			
			change_Page(tPage);
		}
    }
	#endregion
		
	#region move
	
	void UpdateUnitBookPageSprite()
	{
		selectPrePageIndex = selectPageIndex;
		refresh_PageNum();
	}	
	
	/// <summary>
	/// The selected page number is drawn at full scale at z -0.1, in front of the others; the rest
	/// use scale 0.9 at z 0.1.
	/// </summary>
	void refresh_PageNum()
	{
		Vector3 norScale = new Vector3(0.9f, 0.9f, 1f);
		
		for(int i=0; i<pageNumberObj.Length; i++)
		{
			float zpos = (selectPageIndex == i) ? -0.1f : 0.1f;
			pageNumberObj[i].transform.localScale = (selectPageIndex == i) ? Vector3.one : norScale;
			pageNumberObj[i].transform.localPosition = new Vector3(pageNumberObj[i].transform.localPosition.x, pageNumberObj[i].transform.localPosition.y, zpos);
		}
	}
	
	void UpdateUnitBookList()
	{
		if(m_bListPress)
		{
			// Only the horizontal offset is kept, so the grid never moves vertically while
			// dragged.
			moveDiffVector = Input.mousePosition - scrollingPressDownStartLocalPos;
			moveDiffVector.y = 0;
			moveDiffVector.z = 0;
			
			listParent.localPosition = contBasePos + moveDiffVector;
			
			// Once the drag reaches 50 pixels either way, every icon's bPress is cleared.
			if(Mathf.Abs(moveDiffVector.x) >= 50f)
			{
				foreach(UnitBookIconObj obj in m_UnitBookIconList)
				{
					obj.bPress = false;
				}
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Re-sorts the icons and reassigns grid slots in the same 5×3 page order as set_UnitBookList.
	/// With _itween true, icons with a non-zero ID glide over 0.5 s with easeOutExpo; ID 0 icons
	/// always snap into place.
	/// </summary>
	public void updateSort(bool _itween)
	{
		m_UnitBookIconList.Sort(new UnitBookIconObjCompare(bookSortType));
		int lineCnt = 0;
		int widCnt = 0;
		int pageCnt = 1;
		m_consumeListItemCount = 0;
		
		for(int i=0; i<m_UnitBookIconList.Count; i++)
		{
			if(_itween == false)
			{
				if(m_UnitBookIconList[i].unitTableID != 0)
				{
					m_consumeListItemCount++;
				}
				m_UnitBookIconList[i].transform.localPosition = get_ListItemPos(pageCnt, lineCnt, widCnt);
			}
			else if(m_UnitBookIconList[i].unitTableID == 0)
			{
				m_UnitBookIconList[i].transform.localPosition = get_ListItemPos(pageCnt, lineCnt, widCnt);
			}
			else
			{	
				Hashtable hash = iTween.Hash("position", get_ListItemPos(pageCnt, lineCnt, widCnt) ,
					                         "easetype", iTween.EaseType.easeOutExpo,
					                         "time", 0.5f,
					                         "islocal", true);
				iTween.MoveTo(m_UnitBookIconList[i].gameObject, hash);
				m_consumeListItemCount++;
			}
			
			widCnt++;
			if(widCnt >= maxWidNum)
			{
				widCnt = 0;
				lineCnt++;
				if(lineCnt >= maxLine)
				{
					pageCnt++;
					lineCnt = 0;
				}
			}	
		}
		
		m_ImgLoadList.Sort(new UnitBookLoadCompare());
	}
}

/// <summary>
/// Orders the load queue by distance of world x from -1680, nearest first; ties fall back to higher
/// world y first.
/// </summary>
public class UnitBookLoadCompare : IComparer<UnitBookIconObj>
{
	public int Compare(UnitBookIconObj x, UnitBookIconObj y)
	{
		int result = sortUIXRange(x, y);
		if(result == 0)
		{
			result = sortUIYRange(x, y);
		}
		return result;
	}
	
	int sortUIXRange(UnitBookIconObj x, UnitBookIconObj y)
	{
		float xRange = Mathf.Abs(-1680f - x.transform.position.x);
		float yRange = Mathf.Abs(-1680f - y.transform.position.x);
		
		if(yRange < xRange)
			return 1;
		if(yRange > xRange)
			return -1;
		return 0;
	}
	
	int sortUIYRange(UnitBookIconObj x, UnitBookIconObj y)
	{
		if(y.transform.position.y > x.transform.position.y)
			return 1;
		if(y.transform.position.y < x.transform.position.y)
			return -1;
		return 0;
	}
}

/// <summary>
/// RareUp puts higher starNum first and RareDown puts lower first; equal stars fall back to
/// descending unitTableID.
/// </summary>
public class UnitBookIconObjCompare : IComparer<UnitBookIconObj>
{
	UnitBookSortType sortType;
	
	public UnitBookIconObjCompare(UnitBookSortType type)
	{
		sortType = type;
	}
	
	public int Compare(UnitBookIconObj x, UnitBookIconObj y)
	{
		int result = 0;
		switch(sortType)
		{
		case UnitBookSortType.RareUp:
			result = sortRareUp(x, y);
			break;
		case UnitBookSortType.RareDown:
			result = sortRareDown(x, y);
			break;
		}
		
		if(result == 0)
		{
			result = sortTableID(x, y);
		}
		return result;
	}
	
	int sortTableID(UnitBookIconObj x, UnitBookIconObj y)
	{
		if(y.unitTableID > x.unitTableID)
			return 1;
		if(y.unitTableID < x.unitTableID)
			return -1;
		return 0;
	}
	
	int sortRareUp(UnitBookIconObj x, UnitBookIconObj y)
	{
		if(y.unitTableData.starNum > x.unitTableData.starNum)
			return 1;
		if(y.unitTableData.starNum < x.unitTableData.starNum)
			return -1;
		return 0;
	}
	
	int sortRareDown(UnitBookIconObj x, UnitBookIconObj y)
	{
		if(y.unitTableData.starNum < x.unitTableData.starNum)
			return 1;
		if(y.unitTableData.starNum > x.unitTableData.starNum)
			return -1;
		return 0;
	}
}
