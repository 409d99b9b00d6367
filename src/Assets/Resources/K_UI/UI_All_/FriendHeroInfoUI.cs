/*
 * Shows a selected friend's profile and units. On the first BringIn it caches the friend from
 * FriendManager, builds one party icon and six equipment icons once, and fills the level, nickname
 * and battle point labels. DrawCharList fills the inherited unit list once from the friend's unit
 * dictionary, skipping units whose stats repeat an earlier one. Update runs the base list's center
 * check every frame, and SetUnitSelect, only on a new index, refreshes the unit name and equipment
 * icons. The menu-out button calls release_UI and then BringIn_UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendHeroInfoUI : UnitListBase
{
    /// <summary>
    /// Read from FriendManager only on the first BringIn, while m_bInit is false; SetUserInfo reads
    /// it right after.
    /// </summary>
    private FriendData m_pFriend;

    public FriendPartyView m_pBotPartyView;
    public GameObject ItemPrefab;
    public GameObject UnitPrefab;
    public GameObject PartyUnitPrefab;

    List<ItemIconObj> ItemObjList;
    public Transform ItemListParent;

    private PartyUnitIconObj unitIconObj;
    public Transform unitIconParent;


    public TextMesh userTotalBattlePointTitle;
    public TextMesh userlvText;
    public TextMesh userNickName;
    public TextMesh userTotalBattlePoint;
    public TextMesh totalBattlePointTitle;



    public GameObject ListSelectIcon;


    public tk2dUIItem ListDragEvent;


    public TextMesh selectUnitName;

    public tk2dSprite selectUnitAtt;


    public tk2dUIItem MenuOutBtn;
    /// <summary>
    /// Starts at -1 so the first selection with a real index always differs and runs the refresh.
    /// </summary>
    int m_nSelectUnitIndex = -1;

    private void Start()
    {
        MenuOutBtn.OnClick += () => TouchMenuOut();
        totalBattlePointTitle.text = TextData.FriendText[44];
    }

    void TouchMenuOut()
    {
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.BringIn_UI();
    }


    void Update()
    {
        ListCenterUnitCheck();
    }

    public override void BringIn()
    {
        // Runs once per instance; later BringIn calls skip to base.BringIn and keep the cached
        // friend and labels.
        if (!m_bInit)
        {
            m_pFriend = FriendManager.instance.m_pSelectFriend;

            if (unitIconObj == null)
            {
                GameObject PartyUnitSelectObj = Instantiate(PartyUnitPrefab) as GameObject;
                PartyUnitSelectObj.transform.parent = unitIconParent;
                PartyUnitSelectObj.transform.localPosition = new Vector3(-187, 0, -0.1f);
                unitIconObj = PartyUnitSelectObj.GetComponent<PartyUnitIconObj>();
            }

            UIManager.instance.hide_TopUI(true);
            UIManager.instance.hide_BotBtn(true);

            if (ItemObjList == null)
            {
                ItemObjList = new List<ItemIconObj>();
                // One icon per equipment type, 98 units apart: i = 0 sits at x = -244.7 and i = 5
                // at x = 245.3.
                for (int i = 0; i < 6; i++)
                {
                    GameObject PartyUnitObj = Instantiate(ItemPrefab) as GameObject;
                    PartyUnitObj.SetActive(false);
                    Transform Mytransform = PartyUnitObj.transform;
                    Mytransform.parent = ItemListParent;
                    Mytransform.localScale = Vector3.one;
                    Mytransform.localPosition = new Vector3((i * 98) - 244.7f, -24.7f, -2);
                    ItemObjList.Add(PartyUnitObj.GetComponent<ItemIconObj>());
                }

                // Only runs together with the first build of the item icons.
                m_pBotPartyView.Init(this);

            }
            SetUserInfo();
            m_bInit = true;
        }
        base.BringIn();
    }

    void UiExit()
    {
        UIManager.instance.SetTopUserKind(TopUIType.Default);
    }

    void SetUserInfo()
    {
        // 인포 이미지

        if (m_pFriend.friendUnit != null)   //친구의 출전유닛 정보가 있으면
            unitIconObj.set_PartyUnit(m_pFriend.friendUnit);                //친구 출전유닛 표시
        else
            unitIconObj.set_PartyUnit(FriendManager.instance.MainFriendUnit);   //Main_Sforce로 강제 지정


		userlvText.text =  string.Format(TextData.GlovalText[11],m_pFriend.friendLv);
        userNickName.text = m_pFriend.nickName;
        // Falls back to the manager's FriendUnitScore when the friend has no positive total, and
        // shows nothing when both are zero or below.
        if (m_pFriend.totalBattlePoint > 0)
            userTotalBattlePoint.text = m_pFriend.totalBattlePoint.ToString();
        else if (FriendManager.instance.FriendUnitScore > 0)
            userTotalBattlePoint.text = FriendManager.instance.FriendUnitScore.ToString();
        else
            userTotalBattlePoint.text = string.Empty;
    }


    public override void SetUnitSelect(int _selectindex)
    {
        // Reselecting the same index does nothing, so the equipment icons aren't rebuilt every
        // time.
        if (m_nSelectUnitIndex != _selectindex)
        {
            base.SetUnitSelect(_selectindex);
            SelectUnitName.text = SelectUnitData.unitName;
            SetItemInit();
            m_nSelectUnitIndex = _selectindex;
        }
    }

    public override void DrawCharList()
    {
        base.DrawCharList();
        // The list is built once; when objects already exist nothing is rebuilt.
        if (UnitListObj.Count > 0)
            return;
        UnitListObj.Clear();

        Dictionary<int, UnitData> dic = FriendManager.instance.get_FriendUnitDataDic();
        List<UnitData> dupList = new List<UnitData>();
        foreach (var VARIABLE in dic)
        {
            UnitData temp = VARIABLE.Value;
            // True means "keep": it turns false when an already kept, different unit has the same
            // tableID, level, reinforce and BreakLimit. Two identical level 10 copies of one
            // tableID produce a single list entry.
            bool dup = true;
            for (int i = 0; i < dupList.Count; i++)
            {
                UnitData item = dupList[i];
                if (temp != item && temp.tableID == item.tableID
                    && temp.level == item.level && temp.reinforce == item.reinforce
                    && temp.BreakLimit == item.BreakLimit)
                {
                    dup = false;
                    break;
                }
            }
            if (dup)
            {
                dupList.Add(temp);
                AddUnitObject(temp);
            }
        }
        setListPosition();
    }

    void AddUnitObject(UnitData _unit)
    {
        UnitUiObjData obj = new UnitUiObjData(UnitItemType.FriendUnit, UnitListItemPrefab, ListParent);
        obj.data = _unit;
        obj.SetIconType(UnitListType.ModelList);
        UnitListObj.Add(obj);
    }

    void SetItemInit()
    {
        if (SelectUnitData == null)
        {
            SelectUnitName.text = string.Empty;
            AllItemHide();
        }
        else
        {
            SelectUnitName.text = SelectUnitData.unitName;
            SetItemDraw();
        }
    }

    void AllItemHide()
    {
        for (int i = 0; i < ItemObjList.Count; i++)
            ItemObjList[i].gameObject.SetActive(false);
    }

    void SetItemDraw()
    {
        // Hiding first clears icons left from the previous unit for slots the new unit leaves
        // empty.
        AllItemHide();
        for (int i = 0; i < SelectUnitData.slotData.Length; i++)
        {
            EquipmentData CheckItem = SelectUnitData.slotData[i];
            // Empty slots stay hidden.
            if (CheckItem == null)
                continue;
            // The item type is used directly as the index, so it must fall in 0 to 5, matching the
            // six icons built in BringIn.
            ItemIconObj item = ItemObjList[CheckItem.itemType];
            item.gameObject.SetActive(true);
            item.set_EquipmentData(CheckItem);
        }

    }
}
