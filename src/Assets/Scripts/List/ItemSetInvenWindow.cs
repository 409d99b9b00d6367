/*
 * Shows a horizontal, scrollable row of the user's equipment icons of one type. The row is rebuilt
 * by set_EnchantLIst and sorted with ItemIconCompare under a level or grade mode picked with two
 * buttons. Icon images load lazily, one icon per frame in Update, from m_ImgLoadList. That queue
 * is re-sorted by on-screen position after each layout change, and an icon leaves it through
 * ItemIconImgLoadComDel. A horizontal drag clears the pressed state of every icon, and page arrows
 * follow the scroll value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ItemSetInvenWindow : MonoBehaviour {
	public tk2dUIItem sortBtnLevel;
	public tk2dUIItem sortBtnRare;

	public tk2dSprite sortArrow; // SORT ARROW
	/// <summary>
	/// The active sort mode. levelSortType and rareSortType remember each button's last direction,
	/// so switching back to a button restores it.
	/// </summary>
	private EquipmentSortType selectSortType;
	private EquipmentSortType levelSortType;
	private EquipmentSortType rareSortType;

	public tk2dUIScrollableArea scrollArea;
	public tk2dUIItem scrollAreaBtn;

	public tk2dSlicedSprite sortSelectImg;
	public Transform scrollContent;

	public tk2dSprite leftArrow;
	public tk2dSprite rightArrow;

	private List<ItemIconObj> m_EnchantList = new List<ItemIconObj>();
	private List<ItemIconObj> m_ImgLoadList = new List<ItemIconObj>();
	private ItemIconObj	m_selectListItem;
	private ItemIconClickDel itemIconClickDel;

	private int widGap = 5;
	public int itemWid = 92;
	private int startX = 14;
	private int startY;
	
	private EquipmentType equipType;

	private bool bTouchPress;
	private Vector3 touchStartPos;
	
	private int m_consumeListItemCount;
	private int unitLevel;

	// # Localize
	public TextMesh classTitleText;
	public TextMesh lvTitleText;


	public List<ItemIconObj> enchantList {
		get{ return m_EnchantList; }
	}


	/// <summary>
	/// index:item idx
	/// </summary>
	public ItemIconObj get_EnchantIcon(int index)
	{

		// A linear search matching itemData.idx. Returns null when no icon holds that item.
		for (int i =0; i < m_EnchantList.Count; i++)
		{
			if(m_EnchantList[i]!=null && m_EnchantList[i].itemData !=null && m_EnchantList[i].itemData.idx == index)
			{
				return m_EnchantList[i];
			}
		}
		return  null;
	}


	// Use this for initialization
	void Start () {
		
		sortBtnLevel.OnClick += TouchLevelSortBtn;
		sortBtnRare.OnClick += TouchRareSortBtn;
		scrollAreaBtn.OnDown += scrollListDown;
		scrollAreaBtn.OnRelease += TouchRelease;
		// # Localize ========
		classTitleText.text = TextData.GlovalText[66];
		lvTitleText.text = TextData.GlovalText[65];
	}
	
	private void remove_List () {
		// Empties the load queue before destroying icons. Iterating backwards lets RemoveAt
		// proceed without skipping entries.
		for (int i = 0; i < m_ImgLoadList.Count; i++) {
			m_ImgLoadList[i].Release();
		}
		m_ImgLoadList.Clear();
		
		for (int i = m_EnchantList.Count-1; i >=0; i--) {
			m_EnchantList[i].Release();
			Destroy(m_EnchantList[i].gameObject);
			
			m_EnchantList.RemoveAt(i);
		}
		
		m_EnchantList.Clear();
	}
	/// <summary>
	/// The icon prefab, loaded from Resources on first use and reused for every later icon.
	/// </summary>
	Object oriLinkObj;
	
	public void set_EnchantLIst (EquipmentType _equipType, ItemIconClickDel _del, int itemIndex) {
		init_SortBtn();
		remove_List();
		
		equipType = _equipType;
		itemIconClickDel = _del;
		
		// Icons are first placed by their source-list index, which can leave gaps.
		// updateSort(false) below repacks them by sorted order.
		m_consumeListItemCount = 0;
		
		List<EquipmentData> equipList = UserMain.instance.get_EquipmentDataList();
		for (int i = 0; i < equipList.Count; i++) {
			if(equipList[i] == null)
				continue;
			if (equipList[i].itemType == (int)equipType) {			
				make_EnchantListItem(equipList[i], i, itemIconClickDel, "Item_"+i);
				m_consumeListItemCount++;
			}
		}
		
		int oneWidth = itemWid + widGap;
		// For example, 10 icons give (92 + 5) * 10 = 970. The length is then raised to at least
		// the visible area so the scroll range is never negative.
		float contentLength = oneWidth * m_consumeListItemCount;
		
		
		if (contentLength < scrollArea.VisibleAreaLength) {
			contentLength = scrollArea.VisibleAreaLength; 
		}
		scrollArea.ContentLength = contentLength;
		updateSort(false);

		// An itemIndex of 0 means no target, and the list stays where it is.
		if (itemIndex != 0)
		{

			float maxLength = -(scrollArea.ContentLength - scrollArea.VisibleAreaLength);
			for (int i =0; i <m_EnchantList.Count; ++i)
			{
				if (m_EnchantList[i].itemData.idx == itemIndex)
				{

					// Scrolls so the target icon is at the left edge, clamped to the end of the
					// content. With content 970 and visible 600, the clamp is -370, so an icon at
					// index 5 (-485) ends at -370.
					float newX = -(i * (itemWid + widGap));
					if (newX < maxLength)
						newX = maxLength;

					scrollContent.localPosition = new Vector3(newX, scrollContent.localPosition.y, scrollContent.localPosition.z);
				

					break;
				}

			}
		}

		// ItemIcon Load Sort List
		EndImgLoadSortDel(null);

		set_SortImg(selectSortType, selectSortType);
		set_PageArrow();
	}
	
	
	private void make_EnchantListItem (EquipmentData _data, int _index, ItemIconClickDel _del, string testName) {
		
		if(oriLinkObj == null)
		{
			oriLinkObj = Resources.Load("K_UI/ListItem/ItemIconObj");
		}
		
		GameObject itemObj = Instantiate(oriLinkObj) as GameObject;
	
		itemObj.name = testName;
		// The callback passed as the last argument removes the icon from the load queue.
		ItemIconObj iObj = itemObj.GetComponentInChildren<ItemIconObj>();
		iObj.set_EquipmentData(_data, false, _del, ItemIconImgLoadComDel);

		m_EnchantList.Add(iObj);
		if (_data != null) {
			m_ImgLoadList.Add(iObj);
		}
		itemObj.transform.parent = scrollContent;
		itemObj.transform.localPosition = get_ListItemPos(_index);
		
	}
	
	private Vector3 get_ListItemPos (int index) {
		int totalWid = itemWid + widGap;
		// Icon centres step by itemWid plus widGap. Index 0 gives 14 + 46 = 60, and index 2 gives
		// 60 + 194 = 254.
		int xPos = startX + itemWid / 2 + totalWid * index;
		return new Vector3(xPos, startY, -1.0f);
	}
	
	
	
	// 리스트 스크롤 드래그
	private void scrollListDown () {
		bTouchPress = true;
		touchStartPos = Input.mousePosition;
		// TouchMove runs on every input update only between a press on the scroll area and its
		// release, where it is unsubscribed.
		tk2dUIManager.Instance.OnInputUpdate += TouchMove;
	}
	
	private void TouchRelease () {
		bTouchPress = false;
		m_selectListItem = null;
		tk2dUIManager.Instance.OnInputUpdate -= TouchMove;
	}


	private void TouchMove () {
		if (bTouchPress) {
	
			float dist = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
			// Once the pointer has moved 50 pixels or more horizontally from where the press
			// began, bPress is cleared on every icon.
			if (dist >= 50f) {
				
				
				if (m_selectListItem != null) {
					m_selectListItem.bPress = false;
				}
				for (int i = 0; i < m_EnchantList.Count; i++) {
					m_EnchantList[i].bPress = false;
				}
			}

			// Re-evaluated on each input update while pressed, so the arrows follow the scroll.
			set_PageArrow();
		}
	}

	
	public void reset_ItemLevelData (int _unitLevel) {
		unitLevel = _unitLevel;
		
		for (int i = 0; i < m_EnchantList.Count; i ++) {
			m_EnchantList[i].set_UnitLevel(unitLevel);
		}
	}
	
	
	public void AllUpdateListItem () {
		List<EquipmentData> equipList = UserMain.instance.get_EquipmentDataList();
		
		// Appends icons for items of this type that have no icon yet. Icons whose data is no
		// longer in the user list keep their slot but lose their itemData. This method neither
		// re-sorts nor resizes the scroll content.
		for (int i = 0; i < equipList.Count; i++) {
			if (equipList[i] == null)
				continue;
			bool isExistence = false;
			for (int j = 0; j < m_EnchantList.Count; j++) {
				if (m_EnchantList[j].itemData != null && equipList[i].idx == m_EnchantList[j].itemData.idx) {
					isExistence = true;
					break;
				}
			}
			if (!isExistence && (int)equipType == equipList[i].itemType) {
				make_EnchantListItem(equipList[i], m_EnchantList.Count, itemIconClickDel, "Item_"+m_EnchantList.Count);
				m_consumeListItemCount++;
			}
		}
		
		for (int i = 0; i < m_EnchantList.Count; i++) {
			ItemIconObj listObj = m_EnchantList[i];
			if (listObj.itemData != null && !equipList.Contains(listObj.itemData)) {
				listObj.itemData = null;
			}
		}
	}
	

	public void listUpdate () {
		// Walks backwards so that removing an icon does not shift the ones still to be checked. An
		// icon is dropped when updateListItem returns false.
		for (int i = m_EnchantList.Count - 1; i >= 0; i--) {
			if (!m_EnchantList[i].updateListItem()) {

				m_EnchantList[i].Release();
				Destroy(m_EnchantList[i].gameObject);
				m_EnchantList.RemoveAt(i);
				m_consumeListItemCount--;
			}
		}

		updateSort(false);
	}
	
	public void updateSort (bool _itween) {
		// The comparer is built from the current selectSortType, so this must run after any mode
		// change.
		m_EnchantList.Sort(new ItemIconCompare(selectSortType));
		
		for (int i = 0; i < m_EnchantList.Count; i++) {
			if (!_itween) {
				m_EnchantList[i].transform.localPosition = get_ListItemPos(i);
			} else {
				// In the animated path, icons without data are left where they are.
				if (m_EnchantList[i].itemData == null) {
					continue;
				}
				Hashtable ht = iTween.Hash("position", get_ListItemPos(i), "easetype", iTween.EaseType.easeOutExpo,
					"time", 0.5f, "islocal", true);
				iTween.MoveTo(m_EnchantList[i].gameObject, ht);
				
			}
		}

		if (!_itween) {
			EndImgLoadSortDel(null);
		} else {
			// The 0.5 s scale tween matches the move time, so its end callback re-sorts the load
			// queue once icons reach their new positions.
			TransAni.Scale(scrollContent.gameObject).set(Vector3.one, 0.5f, 0f, new EasingFunction(TransType.linear), null, null, EndImgLoadSortDel);
		}
	}
	
	private void EndImgLoadSortDel (Trans tr) {
		m_ImgLoadList.Sort(new ItemIconImgLoadCompare());
	}
	

	private void init_SortBtn () {
		// On first use the mode comes from the global setting. The button that is not selected
		// defaults to its "Up" direction.
		if (selectSortType == EquipmentSortType.None) {
			selectSortType = GameData.EquipItemSortType;
		}
		if (selectSortType == EquipmentSortType.LevelUp || selectSortType == EquipmentSortType.LevelDown) {
			levelSortType = selectSortType;
			if (rareSortType == EquipmentSortType.None) {
				rareSortType = EquipmentSortType.RareUp;
			}
		} else {
			if (levelSortType == EquipmentSortType.None) {
				levelSortType = EquipmentSortType.LevelUp;
			}
			rareSortType = selectSortType;
		}
	}
	
	private void set_SortImg (EquipmentSortType currentSort, EquipmentSortType nextSort) {
		// 정렬화살표		  down 		  up
		if (nextSort == EquipmentSortType.LevelUp || nextSort == EquipmentSortType.RareUp) {
			AnimateScale.Do(sortArrow.gameObject,
				EZAnimation.ANIM_MODE.To,
				Vector3.one,
				EZAnimation.linear,
				0.3f, 0, null, null);
		} else {
			AnimateScale.Do(sortArrow.gameObject,
				EZAnimation.ANIM_MODE.To,
				new Vector3(1f, -1f, 1f),
				EZAnimation.linear,
				0.3f, 0, null, null);
		}
		
		// 정렬 선택 이미지
		// up, down
	
		Vector3 orilv = sortSelectImg.transform.localPosition;
		Vector3 LVpos = new Vector3(-50f, 0f, -0.1f);
		Vector3 RAREpos = new Vector3(50f, 0f, -0.1f);
		float curPosx = (currentSort == EquipmentSortType.LevelUp || currentSort == EquipmentSortType.LevelDown) ? 
			LVpos.x : RAREpos.x;
		float nextPosx = (nextSort == EquipmentSortType.LevelUp || nextSort == EquipmentSortType.LevelDown) ? 
			LVpos.x : RAREpos.x;
		
		// The highlight sits at x -50 under the level button and +50 under the grade button. If
		// the mode is unchanged it snaps into place, a direction flip on the same button gives a
		// punch, and a change of button slides it across.
		if (currentSort == nextSort) {
			sortSelectImg.transform.localPosition = new Vector3(curPosx, orilv.y, orilv.z);
			return;
		}
		if (curPosx == nextPosx) {
			PunchScale.Do(sortSelectImg.gameObject, Vector3.one, 0.3f, 0f, null, null);
		} else {
			Vector3 before = new Vector3(curPosx, orilv.y, orilv.z);
			Vector3 after = new Vector3(nextPosx, orilv.y, orilv.z);
			
			AnimatePosition.Do(sortSelectImg.gameObject,
				EZAnimation.ANIM_MODE.FromTo,
				before, after,
				EZAnimation.linear,
				0.3f, 0f, null, null);
		}
	}
	
	private void TouchLevelSortBtn () {
		SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
		EquipmentSortType currentSort = selectSortType;
		// Pressing the active button flips its direction. Pressing the other button switches to
		// that button's remembered direction, so with RareDown active and levelSortType LevelUp a
		// level press selects LevelUp.
		if (selectSortType == EquipmentSortType.LevelUp || selectSortType == EquipmentSortType.LevelDown) {
			selectSortType = (selectSortType == EquipmentSortType.LevelUp) ? 
				EquipmentSortType.LevelDown : EquipmentSortType.LevelUp;
			levelSortType = selectSortType;
		} else {
			selectSortType = levelSortType;
		}
		updateSort(true);
		set_SortImg(currentSort, selectSortType);
	}
	
	private void TouchRareSortBtn () {
		SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
		EquipmentSortType currentSort = selectSortType;
		if (selectSortType == EquipmentSortType.RareUp || selectSortType == EquipmentSortType.RareDown) {
			selectSortType = (selectSortType == EquipmentSortType.RareUp) ?
				EquipmentSortType.RareDown : EquipmentSortType.RareUp;
			rareSortType = selectSortType;
		} else {
			selectSortType = rareSortType;
		}
		
		updateSort(true);
		set_SortImg(currentSort, selectSortType);
	}
	
	private void set_PageArrow () {
		// The right arrow needs more than 6 icons and a scroll value below the end. The left arrow
		// shows whenever the list is scrolled away from the start.
		rightArrow.gameObject.SetActive(m_EnchantList.Count > 6 && scrollArea.Value < 1f);
		leftArrow.gameObject.SetActive((scrollArea.Value > 0));

	}

	void Update() {
		if (m_ImgLoadList.Count > 0) {
			// The head of the queue is asked to load every frame until ItemIconImgLoadComDel
			// removes it, which lets the next icon through.
			m_ImgLoadList[0].set_LoadImg();
		}
	}

	private void ItemIconImgLoadComDel (ItemIconObj obj) {
		if (m_ImgLoadList.Contains(obj)) {
			m_ImgLoadList.Remove(obj);
		}
	}
	
}
