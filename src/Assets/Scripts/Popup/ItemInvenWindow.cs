/*
 * Builds and runs a paged grid of equipment icons that the user swipes sideways. Each page holds
 * maxWidNum columns by maxLine rows. The grid is filled first with the user's equipment, then with
 * empty icons up to UserMain.instance.maxEnchantCubeNum. set_EnchantLIst must run first: it stores
 * the delegates, creates the icons, sizes the scroll content and builds the page-number buttons.
 * refreshValue later adds icons and pages when capacity grows and syncs icons with the equipment
 * list. Sorting lays each icon out by its list index; drags, page buttons and arrows all end in
 * change_Page, and Update loads one queued icon image at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemInvenWindow : MonoBehaviour {
    /// <summary>
    /// All after updateSort, Raid or Normal after EquipmentKindSort; it is pushed to each icon, and
    /// the sort buttons read it to repeat the last raid/normal layout.
    /// </summary>
    SortKind sortKind = SortKind.All;
    ItemInvenType invenType;

    /// <summary>
    /// Called with (previous page, new page) from UpdateGroubSprite without a null check, so
    /// set_EnchantLIst must set it before any page change.
    /// </summary>
    ItemInvenPageChangeDel pageChangeDel;
    /// <summary>
    /// Optional; called with null on each input update while dragging, and passed to TransAni when
    /// a page slide runs.
    /// </summary>
    TransDel moveScrollDel;

    public TextMesh itemSlotNumText;
    public tk2dSlicedSprite sortSelectImg;
    /// <summary>
    /// Width of one page in content units: item x adds (page - 1) * 590 for 1-based pages, and
    /// change_Page moves the container to page * -590 for zero-based pages.
    /// </summary>
    float ListItemWid = 590;
    /// <summary>
    /// Horizontal drag, in Input.mousePosition pixels, that a release must pass to turn the page;
    /// shorter drags snap back to the current page.
    /// </summary>
    float MinMoveLen = 100;

    // sort type
    EquipmentSortType levelSortType = EquipmentSortType.None;
    /// <summary>
    /// Each button remembers its last direction, so switching back to it restores that direction
    /// rather than a default.
    /// </summary>
    EquipmentSortType rareSortType = EquipmentSortType.None;

    public tk2dUIItem sortBtnLevel;
    public tk2dUIItem sortBtnRare;
    public tk2dSprite sortArrow;
    public TextMesh sortBtnLevelText;
    public TextMesh sortBtnRareText;
    public tk2dUIItem addInvenBtn;

    public tk2dUIScrollableArea partyGroubScroll;
    public Transform partyGroubCont;

    public tk2dUIItem scrollListItem;
    public tk2dSlicedSprite pageBack;
    public GameObject oriPageNumObj;
    public tk2dSprite leftArrow;
    public tk2dSprite rightArrow;

    /// <summary>
    /// Drag state: mouse position at press, the container position at press, and the horizontal
    /// offset since then.
    /// </summary>
    Vector3 scrollingPressDownStartLocalPos = new Vector3(0, 0, 0);
    Vector3 moveDiffVector;
    Vector3 contBasePos;

    bool m_bListPress = false;
    int m_SelectPartyIndex = 0;
    
    /// <summary>
    /// Zero-based current page; the setter refreshes the arrows, so every assignment keeps them
    /// matched to maxPageNum.
    /// </summary>
    public int selectPartyIndex {
        get { return m_SelectPartyIndex; }
        set {
            m_SelectPartyIndex = value;
            set_PageArrow();
        }
    }
    /// <summary>
    /// Page reported as the previous one the next time pageChangeDel is called.
    /// </summary>
    int preSelectPartyIndex = 0;

    // enchant item
    ItemIconClickDel itemIconClickDel;
    /// <summary>
    /// Every slot icon, filled or empty; after a sort, list order is also grid order.
    /// </summary>
    List<ItemIconObj> m_EnchantList = new List<ItemIconObj>();
    /// <summary>
    /// Icons with data whose image is still to load; Update works on the head, and
    /// ItemIconImgLoadComDel removes an icon when it reports completion.
    /// </summary>
    List<ItemIconObj> m_ImgLoadList = new List<ItemIconObj>();
    /// <summary>
    /// Parallel arrays: index i holds the text and button of page i, both on the same instantiated
    /// object.
    /// </summary>
    tk2dTextMesh[] pageNumberObj;
    tk2dUIItem[] pageNumBtn;

    /// <summary>
    /// Grid geometry in content units; x and y are the top-left start of a page.
    /// </summary>
    int widGap = 5;
    int heiGap = 5;
    public int itemWid = 92;
    public int itemHei = 92;
    int startX = 14;
    int startY = 135;

    int unitLevel = 0;

    /// <summary>
    /// 6 columns by 3 rows gives 18 slots per page.
    /// </summary>
    int maxWidNum = 6;
    int maxLine = 3;
    int maxPageNum = 1;
    /// <summary>
    /// Number of icons holding data; shown against capacity by set_ItemSlotNum.
    /// </summary>
    int m_consumeListItemCount;

    /// <summary>
    /// Icon prefab, loaded from Resources when the first icon is made and reused afterwards.
    /// </summary>
    Object oriLinkObj = null;

    /// <summary>
    /// Cash price set in TouchBuyInventory and kept so the confirm check and the server result use
    /// the same amount.
    /// </summary>
    int m_nCash = 0;

    void Start() {
        sortBtnLevel.OnClick += TouchLevelSortBtn;
        sortBtnRare.OnClick += TouchRareSortBtn;

        addInvenBtn.OnClick += TouchBuyInventory;
    }

    public void set_InvenType(ItemInvenType _invenType) {
        invenType = _invenType;
    }

    /// <summary>
    /// Releases the icons still waiting for images and then every slot, and empties both lists; the
    /// GameObjects are not destroyed here.
    /// </summary>
    public void Release() {
        for (int i = 0; i < m_ImgLoadList.Count; i++) {
            m_ImgLoadList[i].Release();
        }
        m_ImgLoadList.Clear();
        
        for (int i = 0; i < m_EnchantList.Count; i++) {
            m_EnchantList[i].Release();
        }
        m_EnchantList.Clear();
    }

    /// <summary>
    /// Stored as well as pushed, so refreshValue can apply it again to icons created later.
    /// </summary>
    public void reset_ItemLevelData(int _unitLevel) {
        unitLevel = _unitLevel;

        for (int i = 0; i < m_EnchantList.Count; i++) {
            m_EnchantList[i].set_UnitLevel(unitLevel);
        }
    }

    /// <summary>
    /// Truncates x / VisibleAreaLength to a zero-based page; with a visible length of 590, an icon
    /// at x 1240 (first column of the third page) gives 1240 / 590 = 2.1, so 2. Returns -1 for
    /// null.
    /// </summary>
    public int get_ItemPageNum(ItemIconObj obj) {
        if (obj == null){ return -1; }
        float x = obj.transform.localPosition.x;
        float r = partyGroubScroll.VisibleAreaLength;
        int pageNum = (int)((x) / (r));

        return pageNum;
    }

    /// <summary>
    /// Compares data by reference and returns the first matching icon, or null.
    /// </summary>
    public ItemIconObj get_ItemIcon(EquipmentData data) {        
        if (data == null) { return null; }
        for (int i = 0; i < m_EnchantList.Count; i++) {
            if (m_EnchantList[i].itemData == data) {
                return m_EnchantList[i];
            }
        }
        return null;
    }

    public void refreshValue() {
        if (m_EnchantList.Count != UserMain.instance.maxEnchantCubeNum) {
            int lineNum = m_EnchantList.Count / maxWidNum;
            lineNum = lineNum % maxLine;
            int widUnitCnt = m_EnchantList.Count % maxWidNum;
            int pageNum = maxPageNum;

            if (TextData.debug) {
                Debug.Log("lineNum:" + lineNum);
                Debug.Log("widUnitCnt:" + widUnitCnt);
                Debug.Log("pageNum:" + pageNum);
            }

            // Both zero means the existing slots fill their last page exactly, so new slots start
            // on the next page.
            if (widUnitCnt == 0 && lineNum == 0) {
                pageNum++;
                Debug.Log("widUnitCnt == 0 && lineNum == 0 Add PageNum:" + pageNum);
            }

            for (int i = m_EnchantList.Count; i < UserMain.instance.maxEnchantCubeNum; i++) {
                make_EnchantListItem(null, pageNum, lineNum, widUnitCnt, itemIconClickDel);

                widUnitCnt++;
                if (widUnitCnt >= maxWidNum) {
                    widUnitCnt = 0;
                    lineNum++;
                    if (lineNum >= maxLine) {
                        pageNum++;
                        lineNum = 0;
                    }
                }
            }

            if (TextData.debug) {
                Debug.Log("lineNum:" + lineNum);
                Debug.Log("widUnitCnt:" + widUnitCnt);
                Debug.Log("pageNum:" + pageNum);
                Debug.Log("maxPage:" + maxPageNum);
            }

            if (widUnitCnt == 0 && lineNum == 0) {
                Debug.Log("Buy Inven Min Page (widListCnt == 0 && lineNum == 0)");
                pageNum--;
            }

            // Page controls are rebuilt only when the page count grew.
            if (pageNum > maxPageNum) {
                maxPageNum = pageNum;

                // 페이지버튼 갱신
                int jumpWid = 30;
                // Background is 70 wide plus 30 per page, so 3 pages gives 160.
                pageBack.dimensions = new Vector2(70 + (pageNum * jumpWid), 40);

                // 페이지 버튼 삭제
                if (pageNumBtn != null) {
                    // Handlers are removed before destroying, so the old buttons no longer call
                    // pageBtnUI.
                    for (int i = 0; i < pageNumBtn.Length; i++) {
                        pageNumBtn[i].OnClickUIItem -= pageBtnUI;
                        Destroy(pageNumBtn[i].gameObject);
                        pageNumBtn[i] = null;
                    }
                }
                pageNumBtn = null;

                if (pageNumberObj != null) {
                    for (int i = 0; i < pageNumberObj.Length; i++) {
                        Destroy(pageNumberObj[i].gameObject);
                        pageNumberObj[i] = null;
                    }
                }
                pageNumberObj = null;

                pageNumberObj = new tk2dTextMesh[pageNum];
                pageNumBtn = new tk2dUIItem[pageNum];
                int widPageFullCnt = pageNum * jumpWid;
                // Centers the row of numbers: 3 pages give -90 / 2 + 15 = -30, so buttons sit at
                // -30, 0 and 30.
                int startPageX = -widPageFullCnt / 2 + (30 / 2);
                for (int i = 0; i < pageNum; i++) {
                    GameObject temObj = Instantiate(oriPageNumObj) as GameObject;
                    pageNumberObj[i] = temObj.GetComponent<tk2dTextMesh>();
                    pageNumberObj[i].text = (i + 1).ToString();
                    pageNumberObj[i].Commit();
                    temObj.transform.parent = pageBack.transform;
                    // z -1 keeps the numbers in front of the background.
                    temObj.transform.localPosition = new Vector3(startPageX + (i * jumpWid), 0, -1);
                    pageNumBtn[i] = temObj.GetComponent<tk2dUIItem>();
                    pageNumBtn[i].OnClickUIItem += pageBtnUI;
                }

                refresh_PageNum();
            }

        }


        // In every case: new equipment gets icons, surplus empties are dropped, the grid is
        // re-laid without tweens, the count text is updated and the unit level is applied again.
        AllUpdateListItem();
        listUpdate();
        updateSort(false);
        set_ItemSlotNum(m_consumeListItemCount, UserMain.instance.maxEnchantCubeNum);
        reset_ItemLevelData(unitLevel);
    }

    public void reset_Select() {
        for (int i = 0; i < m_EnchantList.Count; i++) {
            m_EnchantList[i].set_SelectImg(false, CheckImgType.OutLine);
        }
    }

    /// <summary>
    /// Equipment is matched to icons by idx; each unmatched item gets a new icon placed in the cell
    /// after the last slot on page maxPageNum. refreshValue re-lays them right after through
    /// updateSort.
    /// </summary>
    public void AllUpdateListItem() {
        List<EquipmentData> eData = UserMain.instance.get_EquipmentDataList();
        for (int i = 0; i < eData.Count; i++) {
            bool bEss = false;
            for (int j = 0; j < m_EnchantList.Count; j++) {
                if (m_EnchantList[j].itemData != null && eData[i].idx == m_EnchantList[j].itemData.idx) {
                    bEss = true;
                    break;
                }
            }

            if(!bEss) { 
                int lineNum = m_EnchantList.Count / maxWidNum;
                lineNum = lineNum % maxLine;
                int widUnitCnt = m_EnchantList.Count % maxWidNum;
                int pageNum = maxPageNum;
                make_EnchantListItem(eData[i], pageNum, lineNum, widUnitCnt, itemIconClickDel);
                m_consumeListItemCount++;
            }
        }

        // Icons whose data is no longer in the list (checked with Contains) become empty slots and
        // are not destroyed, and the filled count drops by one for each.
        for (int i = 0; i < m_EnchantList.Count; i++) {
            ItemIconObj temObj = m_EnchantList[i];
            if (temObj.itemData != null && !eData.Contains(temObj.itemData)) {
                temObj.set_SelectImg(false, CheckImgType.OutLine);
                temObj.itemData = null;
                m_consumeListItemCount--;
            }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not skip entries. An icon whose updateListItem returns
    /// false is destroyed only while the list is larger than capacity, so removal stops once
    /// capacity is reached.
    /// </summary>
    public void listUpdate() {
        for (int i = m_EnchantList.Count - 1; i >= 0; i--) {
            if (!m_EnchantList[i].updateListItem()) {
                if (m_EnchantList.Count > UserMain.instance.maxEnchantCubeNum) {
                    m_EnchantList[i].Release();
                    Destroy(m_EnchantList[i].gameObject);
                    m_EnchantList.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Level sorts go to the level button; any other global value, None included, is stored as the
    /// rare direction. The other button gets an ascending default only if it has nothing yet.
    /// </summary>
    void init_SortBtn() {
        if (GameData.EquipItemSortType == EquipmentSortType.LevelUp || GameData.EquipItemSortType == EquipmentSortType.LevelDown) {
            levelSortType = GameData.EquipItemSortType;
            if (rareSortType == EquipmentSortType.None) {
                rareSortType = EquipmentSortType.RareUp;
            }
        }
        else {
            if (levelSortType == EquipmentSortType.None) {
                levelSortType = EquipmentSortType.LevelUp;
            }
            rareSortType = GameData.EquipItemSortType;
        }
    }

    public ItemIconObj get_ItemIconForData(EquipmentData data) {
        if (data == null) { return null; }
        for (int i = 0; i < m_EnchantList.Count; i++) {
            if (m_EnchantList[i] != null && m_EnchantList[i].itemData == data) {
                return m_EnchantList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Lays out every equipment item, then empties up to capacity. The counters wrap from column to
    /// row at 6 and from row to page at 3. This method sets up the delegates that later code calls
    /// without null checks.
    /// </summary>
    public void set_EnchantLIst(ItemIconClickDel _del, ItemInvenPageChangeDel _pageChangeDel, TransDel _moveScrollDel = null) {
        itemIconClickDel = _del;
        moveScrollDel = _moveScrollDel;
        init_SortBtn();

        int lineNum = 0;
        int widCnt = 0;
        int pageNum = 1;
        m_consumeListItemCount = 0;
        pageChangeDel = _pageChangeDel;

        List<EquipmentData> eData = UserMain.instance.get_EquipmentDataList();
        int i = 0;
        for (i = 0; i < eData.Count; i++) {
            make_EnchantListItem(eData[i], pageNum, lineNum, widCnt, _del);
            m_consumeListItemCount++;

            widCnt++;
            if (widCnt >= maxWidNum) {
                widCnt = 0;
                lineNum++;
                if (lineNum >= maxLine) {
                    pageNum++;
                    lineNum = 0;
                }
            }
        }

        // Registers the first icon's button with TutoManager.
        if (m_EnchantList.Count > 0) {
            TutoManager.instance.AddTutoBtn(20, m_EnchantList[0].m_ListItemBtn.gameObject);
        }

        // i continues from the equipment count, so empties fill only the remaining capacity; when
        // equipment already exceeds capacity, no empties are made.
        for (; i < UserMain.instance.maxEnchantCubeNum; i++) {
            make_EnchantListItem(null, pageNum, lineNum, widCnt, _del);

            widCnt++;
            if (widCnt >= maxWidNum) {
                widCnt = 0;
                lineNum++;
                if (lineNum >= maxLine) {
                    pageNum++;
                    lineNum = 0;
                }
            }
        }

        if (widCnt == 0 && lineNum == 0) {
            pageNum--;
        }

        maxPageNum = pageNum;   // 페이지 수
        float pageLen = ListItemWid * pageNum;
        partyGroubScroll.ContentLength = pageLen;

        // 페이지버튼 갱신
        int jumpWid = 30;
        pageBack.dimensions = new Vector2(70 + (pageNum * jumpWid), 40);

        // 페이지 버튼 삭제
        if (pageNumBtn != null) {
            for (i = 0; i < pageNumBtn.Length; i++) {
                pageNumBtn[i].OnClickUIItem -= pageBtnUI;
                Destroy(pageNumBtn[i].gameObject);
                pageNumBtn[i] = null;
            }
        }
        pageNumBtn = null;

        if (pageNumberObj != null) {
            for (i = 0; i < pageNumberObj.Length; i++) {
                Destroy(pageNumberObj[i].gameObject);
                pageNumberObj[i] = null;
            }
        }
        pageNumberObj = null;

        pageNumberObj = new tk2dTextMesh[pageNum];
        pageNumBtn = new tk2dUIItem[pageNum];
        int widPageFullCnt = pageNum * jumpWid;
        int startPageX = -widPageFullCnt / 2 + (30 / 2);
        for (i = 0; i < pageNum; i++) {
            GameObject temObj = Instantiate(oriPageNumObj) as GameObject;
            pageNumberObj[i] = temObj.GetComponent<tk2dTextMesh>();
            pageNumberObj[i].text = (i + 1).ToString();
            pageNumberObj[i].Commit();
            temObj.transform.parent = pageBack.transform;
            temObj.transform.localPosition = new Vector3(startPageX + (i * jumpWid), 0, -1);
            pageNumBtn[i] = temObj.GetComponent<tk2dUIItem>();
            pageNumBtn[i].OnClickUIItem += pageBtnUI;
        }

        // The count is read before updateSort, which recounts filled icons from the list and
        // writes the same text again.
        int maxCnt = UserMain.instance.maxEnchantCubeNum;
        int itemCnt = m_consumeListItemCount;

        updateSort(false);

        set_ItemSlotNum(itemCnt, maxCnt);
        // pageChangeDel receives the current indices here, before they are reset to page 0 below.
        UpdateGroubSprite();
        set_SortImg(GameData.EquipItemSortType, GameData.EquipItemSortType);

        selectPartyIndex = 0;
        preSelectPartyIndex = 0;
    }

    /// <summary>
    /// With maxPageNum 1 (or 0), both arrows are hidden.
    /// </summary>
    void set_PageArrow() {
        leftArrow.gameObject.SetActive(true);
        rightArrow.gameObject.SetActive(true);
        if (selectPartyIndex <= 0) {
            leftArrow.gameObject.SetActive(false);
        }
        if (selectPartyIndex + 1 >= maxPageNum) {
            rightArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The text turns red when the filled count exceeds capacity, and the font shrinks to 16 when
    /// either number reaches three digits.
    /// </summary>
    void set_ItemSlotNum(int _itemNum, int _maxNum) {
        Color textColor = Color.white;
        if (_itemNum > _maxNum) {
            textColor = Color.red;
        }

        itemSlotNumText.fontSize = (_maxNum >= 100 || _itemNum >= 100) ? 16 : 18;
        itemSlotNumText.text = string.Format(TextData.GlovalText[0], _itemNum, _maxNum);
        itemSlotNumText.color = textColor;
    }

    /// <summary>
    /// Only icons with data join the image load queue; ItemIconImgLoadComDel is passed as the
    /// icon's completion callback.
    /// </summary>
    void make_EnchantListItem(EquipmentData _data, int _pageNum, int _lineNum, int _widNum, ItemIconClickDel _del) {

        if (oriLinkObj == null) {
            oriLinkObj = Resources.Load("K_UI/ListItem/ItemIconObj");
        }
        GameObject tem = Instantiate(oriLinkObj) as GameObject;
        ItemIconObj sc = tem.GetComponentInChildren<ItemIconObj>();
        sc.set_EquipmentData(_data, false, _del, ItemIconImgLoadComDel);
        m_EnchantList.Add(sc);

        if (_data != null) {
            m_ImgLoadList.Add(sc);
        }

        tem.transform.parent = partyGroubCont.transform;
        tem.transform.localPosition = get_ListItemPos(_pageNum, _lineNum, _widNum);
    }

    Vector3 get_ListItemPos(int _pageNum, int _lineNum, int _widCnt) {
        int widPlus = itemWid + widGap;
        int heightPlus = itemHei + heiGap;
        float posX = startX + itemWid / 2 + (widPlus * _widCnt) + ((_pageNum - 1) * ListItemWid);
        float posY = startY + (-heightPlus / 2) + (-heightPlus * _lineNum);

        return new Vector3((int)posX, (int)posY, -1);
    }

    /// <summary>
    /// The arrow keeps y scale 1 for ascending sorts and flips to -1 for descending. The highlight
    /// sits at x -50 for level sorts and 50 for rare sorts: the same sort snaps it in place, the
    /// same side with another direction punches its scale, and another side slides it over 0.3 s.
    /// </summary>
    void set_SortImg(EquipmentSortType currentSort, EquipmentSortType nextSort) {
        if (nextSort == EquipmentSortType.LevelUp ||
            nextSort == EquipmentSortType.RareUp) {
            AnimateScale.Do(sortArrow.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0, null, null);
        }
        else {
            AnimateScale.Do(sortArrow.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1, -1, 1), new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0, null, null);
        }

        sortBtnLevelText.text = TextData.GlovalText[65];
        sortBtnRareText.text = TextData.GlovalText[66];

        Vector3 orgPos = sortSelectImg.transform.localPosition;
        Vector3 leftPos = new Vector3(-50,0,-0.1f);
        Vector3 rightPos = new Vector3(50,0 , -0.1f);
        float currentX = (currentSort == EquipmentSortType.LevelUp || currentSort == EquipmentSortType.LevelDown ) ? leftPos.x : rightPos.x;
        float nextX = (nextSort == EquipmentSortType.LevelUp || nextSort == EquipmentSortType.LevelDown) ? leftPos.x : rightPos.x;

        if (currentSort == nextSort) {
            sortSelectImg.transform.localPosition = new Vector3(currentX, orgPos.y, orgPos.z); ;
        }
        else {
            if (currentX == nextX) {
                PunchScale.Do(sortSelectImg.gameObject, Vector3.one, 0.3f);
            }
            else {
                Vector3 currentPos = new Vector3(currentX, orgPos.y, orgPos.z);
                Vector3 nextPos = new Vector3(nextX, orgPos.y, orgPos.z);


                AnimatePosition.Do(sortSelectImg.gameObject, EZAnimation.ANIM_MODE.FromTo, currentPos, nextPos, new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0, null, null);
            }

        }

    }

    /// <summary>
    /// Sorts with the RaidLv or Level comparer, then lays out by index. When bAnotherMove is false,
    /// icons whose bRaidItem does not match the kind are counted but not moved, and their cell
    /// index is still used up, so that grid cell stays free.
    /// </summary>
    public void EquipmentKindSort(bool bRaid, bool _itween, bool bAnotherMove = true) {
        sortKind = bRaid ? SortKind.Raid : SortKind.Normal;
        EquipmentSortType aa = bRaid ? EquipmentSortType.RaidLv : EquipmentSortType.Level;
        m_EnchantList.Sort(new ItemIconCompare(aa));

        int lineNum = 0;
        int widNum = 0;
        int pageNum = 1;

        m_consumeListItemCount = 0;
        for (int i = 0; i < m_EnchantList.Count; i++) {
            if (m_EnchantList[i] != null) {
                m_EnchantList[i].set_SortKind(sortKind);
            }
            bool bEss = true;
            if (!bAnotherMove && m_EnchantList[i] != null && m_EnchantList[i].itemData != null) {
                if(sortKind == SortKind.Raid && m_EnchantList[i].itemData.tableData.bRaidItem == false) {
                    m_consumeListItemCount++;
                    bEss = false;
                }
                else if (sortKind == SortKind.Normal && m_EnchantList[i].itemData.tableData.bRaidItem == true) {
                    m_consumeListItemCount++;
                    bEss = false;
                }
            }

            if (bEss) {
                // Without a tween, every icon snaps into place. With a tween, only icons with data
                // move, over 0.5 s; empty icons snap.
                if (!_itween) {
                    if (m_EnchantList[i].itemData != null) {
                        m_consumeListItemCount++;
                    }
                        m_EnchantList[i].gameObject.transform.localPosition = get_ListItemPos(pageNum, lineNum, widNum);
                        m_EnchantList[i].pageNum = pageNum;
                } else {
                    if (m_EnchantList[i].itemData == null) {
                        m_EnchantList[i].gameObject.transform.localPosition = get_ListItemPos(pageNum, lineNum, widNum);
                        m_EnchantList[i].pageNum = pageNum;
                    }
                    else {
                        m_EnchantList[i].pageNum = pageNum;
                        Hashtable TweenArgs = iTween.Hash("position", get_ListItemPos(pageNum, lineNum, widNum), "easetype", iTween.EaseType.easeOutExpo, "time", 0.5f, "islocal", true);
                        iTween.MoveTo(m_EnchantList[i].gameObject, TweenArgs);
                        m_consumeListItemCount++;
                    }
                }
            }

            widNum++;
            if (widNum >= maxWidNum) {
                widNum = 0;
                lineNum++;
                if (lineNum >= maxLine) {
                    pageNum++;
                    lineNum = 0;
                }
            }
        }

        // The tween path re-sorts the load queue in EndImgLoadSortDel, at the end of a 0.5 s
        // scale-to-one animation on the container, the same length as the moves.
        if (!_itween) {
            m_ImgLoadList.Sort(new ItemIconImgLoadCompare());
        } else {
            TransAni.Scale(partyGroubCont.gameObject).set(Vector3.one, 0.5f, 0.0f, TransType.linear,null ,null, EndImgLoadSortDel);
        }
        set_ItemSlotNum(m_consumeListItemCount, UserMain.instance.maxEnchantCubeNum);
    }
    
    /// <summary>
    /// If a level sort is active, flips its direction and remembers it; otherwise switches to the
    /// remembered level direction. Upgrade and Composite inventories re-lay through
    /// EquipmentKindSort, keeping the current raid/normal kind.
    /// </summary>
    void TouchLevelSortBtn() {
        SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
        
        EquipmentSortType orgType = GameData.EquipItemSortType;
        if (GameData.EquipItemSortType == EquipmentSortType.LevelUp ||
        GameData.EquipItemSortType == EquipmentSortType.LevelDown) {
            GameData.EquipItemSortType = (GameData.EquipItemSortType == EquipmentSortType.LevelUp) ? EquipmentSortType.LevelDown : EquipmentSortType.LevelUp;
            levelSortType = GameData.EquipItemSortType;
        }
        else {
            GameData.EquipItemSortType = levelSortType;
        }
        
        if (invenType == ItemInvenType.Upgrade || invenType == ItemInvenType.Composite) {
            EquipmentKindSort(sortKind == SortKind.Raid, true, false);
        } else {
            updateSort(true);
        }
        set_SortImg(orgType, GameData.EquipItemSortType);

        // Calls the click delegate with null, so it must have been set by set_EnchantLIst.
        itemIconClickDel(null);
    }

    /// <summary>
    /// Same flow as TouchLevelSortBtn, applied to the rare sort.
    /// </summary>
    void TouchRareSortBtn() {
        SoundManager.instance.playFxSound(SoundIndex.menu_button_1);

        EquipmentSortType orgType = GameData.EquipItemSortType;
        if (GameData.EquipItemSortType == EquipmentSortType.RareUp ||
GameData.EquipItemSortType == EquipmentSortType.RareDown) {
            GameData.EquipItemSortType = (GameData.EquipItemSortType == EquipmentSortType.RareUp) ? EquipmentSortType.RareDown : EquipmentSortType.RareUp;
            rareSortType = GameData.EquipItemSortType;
        }
        else {
            GameData.EquipItemSortType = rareSortType;
        }
        

        if (invenType == ItemInvenType.Upgrade || invenType == ItemInvenType.Composite) {
            EquipmentKindSort(sortKind == SortKind.Raid, true, false);
        } else {
            updateSort(true);
        }
        set_SortImg(orgType, GameData.EquipItemSortType);

        itemIconClickDel(null);
    }

    /// <summary>
    /// Price is (CashBuyEquipNum / 5 + 1) * 3, capped at 99: 0 gives 3, 7 gives 6, 200 gives 123,
    /// which becomes 99.
    /// </summary>
    void TouchBuyInventory() {
        if (UserMain.instance.checkAddEquipItemMax()) {
            PopupData _pData = new PopupData(PopupType.Choise | PopupType.PointShow,
                null, TextData.PopUpText[4], buyInventoryResult);
            _pData.pointType = MoneyType.Cash;
            m_nCash = UserMain.instance.CashBuyEquipNum / 5 + 1;
            m_nCash *= 3;
            if (m_nCash > 99) m_nCash = 99;
            _pData.point = m_nCash;
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, _pData);
        }
    }

    /// <summary>
    /// Checks the cash again with the stored price before the request is sent.
    /// </summary>
    void buyInventoryResult(PopResult res, object param) {
        if (res == PopResult.Yes) {
            if (UserMain.instance.checkPlayerPoint(MoneyType.Cash, m_nCash)) {
                NetManager.instance.SendInventoryBuy(false, NetResultBuyInventory);
            }
        }
    }

    /// <summary>
    /// On result code 0, deducts the price locally, expands the inventory, refreshes the menu, then
    /// applies the point type and amount the server sent back in ItTp and ItNum. Any other code
    /// shows a network alert with that code.
    /// </summary>
    void NetResultBuyInventory(Dictionary<string, object> _data) {
        int nResultCode = JsonDecode.toInt("ResultCode", _data);
        if (nResultCode == 0) {
            SoundManager.instance.playFxSound(SoundIndex.menu_over);
            UserMain.instance.addPlayerPoint(MoneyType.Cash, -m_nCash);
            UserMain.instance.buyUnitInventory(false);
            UIManager.instance.refreshMenuControl();

            MoneyType type = (MoneyType)JsonDecode.toInt("ItTp", _data);
            int value = JsonDecode.toInt("ItNum", _data);
            UserMain.instance.updateSeverPoint(type, value);
        }
        else {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.ExtBag, nResultCode));
        }
    }

    void OnEnable() {
        scrollListItem.OnDown += OnDownEvent;
        scrollListItem.OnUp += OnUpEvent;
    }

    /// <summary>
    /// Also removes the per-frame drag handler if a press was active, so a drag cut off by
    /// disabling does not leave it subscribed.
    /// </summary>
    void OnDisable() {
        scrollListItem.OnDown -= OnDownEvent;
        scrollListItem.OnUp -= OnUpEvent;

        if (m_bListPress == true) {
            tk2dUIManager.Instance.OnInputUpdate -= UpdatePartyList;
            m_bListPress = false;
        }
    }

    /// <summary>
    /// The flag stops a second press from subscribing twice; the start mouse position and container
    /// position become the base for UpdatePartyList.
    /// </summary>
    void OnDownEvent() {
        if (!m_bListPress) {
            tk2dUIManager.Instance.OnInputUpdate += UpdatePartyList;
            scrollingPressDownStartLocalPos = Input.mousePosition;
            contBasePos = partyGroubCont.localPosition;
            moveDiffVector = Vector3.zero;
            m_bListPress = true;
        }
    }

    /// <summary>
    /// Finds the clicked button's index by reference, which is also its zero-based page.
    /// </summary>
    void pageBtnUI(tk2dUIItem pageItem) {
        if (pageNumBtn == null) { Debug.LogError("pageNumBtn == null"); return; }

        for (int i = 0; i < pageNumBtn.Length; i++) {
            if (pageNumBtn[i] == pageItem) {
                change_Page(i);
                break;
            }
        }
    }

    /// <summary>
    /// Page is zero-based here: page 0 slides to x 0 and page 2 to -1180, over 0.3 s. The load
    /// queue is re-sorted when the slide ends, and pageChangeDel fires only when the page actually
    /// changed.
    /// </summary>
    public void change_Page(int page) {
        TransAni.position(partyGroubCont.gameObject).set(new Vector3(page * -ListItemWid, 0, 0), 0.3f, 0, TransType.linear,null ,moveScrollDel , EndImgLoadSortDel);

        m_bListPress = false;
        if (page != selectPartyIndex) {
            selectPartyIndex = page;
            UpdateGroubSprite();
        }
    }
    /// <summary>
    /// A drag left past 100 goes to the next page and a drag right past 100 goes to the previous
    /// one, clamped to the valid range. Anything shorter calls change_Page with the same page,
    /// which slides the container back.
    /// </summary>
    void OnUpEvent() {
        if (m_bListPress) {
            tk2dUIManager.Instance.OnInputUpdate -= UpdatePartyList; ;

            int page = selectPartyIndex;

            if (moveDiffVector.x < -MinMoveLen) {
                if ((page + 1) < maxPageNum) {
                    page = page + 1;
                }
            }
            else if (moveDiffVector.x > MinMoveLen) {
                if ((page - 1) >= 0) {
                    page = page - 1;
                }
            }

            change_Page(page);
        }
    }

    /// <summary>
    /// Reports before recording, so the delegate sees the old and new index.
    /// </summary>
    void UpdateGroubSprite() {
        pageChangeDel(preSelectPartyIndex, selectPartyIndex);
        preSelectPartyIndex = selectPartyIndex;

        refresh_PageNum();
    }

    /// <summary>
    /// The current page number is drawn at full scale with z -0.1, the others at 0.9 scale with z
    /// 0.1. pageNumberObj must already be built.
    /// </summary>
    void refresh_PageNum() {
        Vector3 smallScale = new Vector3(0.9f, 0.9f, 1);
        for (int i = 0; i < pageNumberObj.Length; i++) {
            float z = (selectPartyIndex == i) ? -0.1f : 0.1f;
            pageNumberObj[i].transform.localScale = (selectPartyIndex == i) ? Vector3.one : smallScale;
            pageNumberObj[i].transform.localPosition = new Vector3(pageNumberObj[i].transform.localPosition.x, pageNumberObj[i].transform.localPosition.y, z);
        }
        set_PageArrow();
    }

    /// <summary>
    /// The container follows only the horizontal mouse offset, because y and z are zeroed. Once the
    /// drag reaches 50 px either way, bPress is cleared on every icon.
    /// </summary>
    void UpdatePartyList() {
        if (m_bListPress) {
            if (moveScrollDel != null) {
                moveScrollDel(null);
            }

            moveDiffVector = Input.mousePosition - scrollingPressDownStartLocalPos;
            moveDiffVector.y = moveDiffVector.z = 0;
            partyGroubCont.localPosition = contBasePos + moveDiffVector;


            if (Mathf.Abs(moveDiffVector.x) >= 50) {
                foreach (var itemObj in m_EnchantList) {
                    itemObj.bPress = false;
                }
            }
        }
    }

    /// <summary>
    /// Same layout and count as EquipmentKindSort without the kind filter, but the sort uses the
    /// global GameData.EquipItemSortType, and the kind is reset to All.
    /// </summary>
    public void updateSort(bool _itween) {
        sortKind = SortKind.All;
        Debug.Log(TextData.Blue("updateSort:" + GameData.EquipItemSortType));
        m_EnchantList.Sort(new ItemIconCompare(GameData.EquipItemSortType));

        int lineNum = 0;
        int widNum = 0;
        int pageNum = 1;

        m_consumeListItemCount = 0;
        for (int i = 0; i < m_EnchantList.Count; i++) {
            if (m_EnchantList[i] != null) {
                m_EnchantList[i].set_SortKind(sortKind);
            }
            if (!_itween) {
                if (m_EnchantList[i].itemData != null) {
                    m_consumeListItemCount++;
                }
                m_EnchantList[i].gameObject.transform.localPosition = get_ListItemPos(pageNum, lineNum, widNum);
                m_EnchantList[i].pageNum = pageNum;
            } else {
                if (m_EnchantList[i].itemData == null) {
                    m_EnchantList[i].gameObject.transform.localPosition = get_ListItemPos(pageNum, lineNum, widNum);
                    m_EnchantList[i].pageNum = pageNum;
                }
                else {
                    m_EnchantList[i].pageNum = pageNum;
                    Hashtable TweenArgs = iTween.Hash("position", get_ListItemPos(pageNum, lineNum, widNum), "easetype", iTween.EaseType.easeOutExpo, "time", 0.5f, "islocal", true);
                    iTween.MoveTo(m_EnchantList[i].gameObject, TweenArgs);
                    m_consumeListItemCount++;
                }
            }

            widNum++;
            if (widNum >= maxWidNum) {
                widNum = 0;
                lineNum++;
                if (lineNum >= maxLine) {
                    pageNum++;
                    lineNum = 0;
                }
            }
        }

        if (!_itween) {
            m_ImgLoadList.Sort(new ItemIconImgLoadCompare());
        } else {
            TransAni.Scale(partyGroubCont.gameObject).set(Vector3.one, 0.5f, 0.0f, TransType.linear,null ,null, EndImgLoadSortDel);
        }
        set_ItemSlotNum(m_consumeListItemCount, UserMain.instance.maxEnchantCubeNum);
    }

    void EndImgLoadSortDel(Trans tr) {
        m_ImgLoadList.Sort(new ItemIconImgLoadCompare());
    }

    /// <summary>
    /// F10 logs the queue size. Each frame calls set_LoadImg on the queue head until that icon
    /// reports completion through ItemIconImgLoadComDel. A destroyed head compares equal to null in
    /// Unity and is dropped, one per frame.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.F10)) {
            Debug.LogError("ImgLoadListCount:" + m_ImgLoadList.Count);
        }
        
        if (m_ImgLoadList.Count > 0) {

            if (m_ImgLoadList[0] == null) {
                Debug.LogError("m_ImgLoadList[0] == null");
                m_ImgLoadList.RemoveAt(0);
                return;
            }
            m_ImgLoadList[0].set_LoadImg();
        }
    }

    /// <summary>
    /// Called by an icon when its image has loaded; removing it lets Update move on to the next
    /// icon.
    /// </summary>
    void ItemIconImgLoadComDel(ItemIconObj obj) {
        if (m_ImgLoadList.Contains(obj)) {
            m_ImgLoadList.Remove(obj);
        }
    }
}
