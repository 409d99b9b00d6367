/*
 * Ranking screen that lists players for one of four rank categories, chosen with tab buttons.
 * BringIn loads the TotalBattle list on first open. send_RankData then either asks the server or,
 * depending on FriendManager's isGetMonFPRkList, redraws from data already cached there. Server
 * replies are stored in FriendManager. set_RankList then restyles the tabs, rebuilds the scroll
 * list and, only for TotalBattle, shows the player's own entry. The rankType field holds the
 * current selection, which all of these steps read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankMainUI : UIBase
{
    /// <summary>
    /// Selected category; its integer value is also the index of its tab in RankBtnList,
    /// RankBtnSliceSp and RankBtnTextSp.
    /// </summary>
    RankType rankType;
    public GameObject RankListItemPrefab;
    public tk2dUIScrollableArea ScrollArea;
    public Transform ListParent;
    public Transform MyRankTrans;
    public tk2dUIItem MenuOut_Btn;
    public tk2dUIItem[] RankBtnList;
    public tk2dSlicedSprite[] RankBtnSliceSp;
    public tk2dSprite[] RankBtnTextSp;

    public TextLabel rankingInfoText;

    /// <summary>
    /// Rows currently in the scroll list, destroyed and rebuilt by every ListCreate.
    /// </summary>
    List<RankingListItem> ItemList = new List<RankingListItem>();
    /// <summary>
    /// Makes the first request happen only on the first BringIn; later openings keep the last
    /// selected tab and list.
    /// </summary>
    bool bInit = false;
    // Use this for initialization
    void Start()
    {
        MenuOut_Btn.OnClick += TouchMenuOut;
        rankingInfoText.text = TextData.RankingText[1];
        for(int i = 0 ; i < RankBtnList.Length; ++i){
            RankBtnList[i].OnClickUIItem += set_RankBtnEvent;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.hide_TopUI(false);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.SetTopUserKind(TopUIType.Blk_Acpt);
        if (!bInit)
        {
            rankType = RankType.TotalBattle;
            send_RankData();
            bInit = true;
        }
    }

    void ReciveRankList(Dictionary<string, object> _data)
    {
        // A reply that contains a "Status" key shows an alert and leaves the cached data and the
        // list unchanged.
        if (_data.ContainsKey("Status"))
        {
            PopUpManager.instance.addAlertPopDialog(TextData.RankingText[0]);
            return;
        }
        FriendManager.instance.setMonFPRkLst(_data);
        set_RankList();
    }

    void ReciveTotalRankList(RankType _type, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey("Status"))
        {
            PopUpManager.instance.addAlertPopDialog(TextData.RankingText[0]);
            return;
        }
        FriendManager.instance.setMonRnRkLst(_type, _data);
        // The reply carries the type it was requested for; if the user has switched tabs since,
        // only the cache is updated.
        if (_type == rankType)
            set_RankList();
    }

    void send_RankData()
    {
        switch (rankType)
        {
            case RankType.TotalBattle:
                // When this returns true a server request is sent; otherwise the cached list is
                // displayed as is.
                if (FriendManager.instance.isGetMonFPRkList(rankType))
                {
                    NetManager.instance.ReqTotalPointRank(ReciveRankList);
                }
                else
                {
                    set_RankList();
                }
                break;
            case RankType.ARank:
            case RankType.BRank:
            case RankType.CRank:
                if (FriendManager.instance.isGetMonFPRkList(rankType))
                {
                    Debug.LogError("send_RankData:"+rankType);
                    // A captured copy, so the callback reports the requested type even if rankType
                    // changes before the reply arrives.
                    RankType reqType = rankType;
                    NetManager.instance.ReqRnRkLst(get_RankInt(), (_data) => ReciveTotalRankList(reqType, _data));
                }
                else
                {
                    set_RankList();
                }
                break;
        }
    }

    /// <summary>
    /// Converts the category to the integer sent with ReqRnRkLst: ARank 6, BRank 5, CRank 4; any
    /// other type logs an error and gives 0.
    /// </summary>
    int get_RankInt()
    {
        switch (rankType)
        {
            case RankType.ARank:
                return 6;
            case RankType.BRank:
                return 5;
            case RankType.CRank:
                return 4;
            default:
                Debug.LogError("Unknown RankType:" + rankType);
                return 0;
        }
    }


    void set_RankList()
    {
        set_RankBtn();
        ListCreate();
        if (rankType == RankType.TotalBattle)
        {
            MyRankTrans.gameObject.SetActive(true);
            MyRankCreate();
        }
        else
        {
            MyRankTrans.gameObject.SetActive(false);
        }
    }

    void set_RankBtn()
    {
        for (int i = 0; i < RankBtnSliceSp.Length; ++i )
        {
            // Tab i uses text sprite Ranking_Text_0 followed by i+2, so tab 1 when selected
            // becomes Ranking_Text_03_on.
            int index = 2+i;     // Ranking_Text_02, Ranking_Text_03, Ranking_Text_04
            string SpPreFix = "Ranking_Text_0";
            string onoff = "_off";
            if (i == (int)rankType)
            {
                RankBtnSliceSp[i].SetSprite("Button_117X87_01_on");
                onoff = "_on";
            }else{
                RankBtnSliceSp[i].SetSprite("Button_117X87_01_off");
            }
            string SpName = SpPreFix + index + onoff;
            RankBtnTextSp[i].SetSprite(SpName);
            // With this locale code only the first tab's sprites are updated.
            if (GameData.LocaleCode == LOCALCODE.GALDAVIA) break;
        }
    }

    void ListCreate()
    {
        if (ItemList.Count > 0)
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                Destroy(ItemList[i].gameObject);
            }
            ItemList.Clear();
        }

        Dictionary<int, MonFPRankData> _data = null;
        switch (rankType)
        {
            case RankType.TotalBattle:
                _data = FriendManager.instance.getMonFPRkDic;
                break;
            case RankType.ARank:
                _data = FriendManager.instance.getAMonRkDic;
                break;
            case RankType.BRank:
                _data = FriendManager.instance.getBMonRkDic;
                break;
            case RankType.CRank:
                _data = FriendManager.instance.getCMonRkDic;
                break;
        }

        int Index = 0;
        // Ranks are looked up as keys 1 through Count in order, and missing keys are skipped; with
        // keys {1,2,5} only ranks 1 and 2 are shown.
        for (int idx = 1; idx <= _data.Count; idx++)
        {
            if (_data.ContainsKey(idx))
            {
                ItemList.Add(CreateObjectUserItem().GetComponent<RankingListItem>());
                ItemList[Index].setRankData(_data[idx], true);
                // Rows step 150 units down from y 295, so the third row (Index 2) sits at y -5.
                Vector3 pos = new Vector3(320f, 295f + (-150f * Index), 0f);
                ItemList[Index].transform.localPosition = pos;
                Index++;
            }
        }
        if (rankType == RankType.TotalBattle) {
            // TotalBattle adds 190 units beyond 150 per row, so 10 rows give 1690 instead of 1500.
            ScrollArea.ContentLength = ItemList.Count * 150f + 190f;
        }
        else {
            ScrollArea.ContentLength = ItemList.Count * 150f;
        }
    }

    private GameObject CreateObjectUserItem()
    {
        // Rows are parented to ListParent at unit scale, so their localPosition values are in list
        // space.
        GameObject obj = Instantiate(RankListItemPrefab) as GameObject;
        Transform trans = obj.transform;
        trans.parent = ListParent;
        trans.localScale = Vector3.one;
        return obj;
    }

    /// <summary>
    /// 내 랭크정보 출력
    /// </summary>
    void MyRankCreate()
    {
        // This entry is not added to ItemList, so ListCreate does not remove it.
        GameObject obj = CreateObjectUserItem();
        // Built from FriendManager's myMonFPRank, passing false where the list rows pass true.
        obj.GetComponent<RankingListItem>().setRankData(new MonFPRankData(FriendManager.instance.myMonFPRank), false);
        obj.transform.parent = MyRankTrans;
        obj.transform.localPosition = new Vector3(0f, -14f, 0.1f);
    }

    void TouchMenuOut()
    {
        // Undoes the state set in BringIn: the bottom buttons are shown again and the top bar is
        // reset before the lobby menu opens.
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.hide_BotBtn(false);
        UIManager.instance.SetTopUserKind(TopUIType.Default);
        UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);

    }

    void set_RankBtnEvent(tk2dUIItem item){
        // The tab index is cast to RankType, so RankBtnList must follow the enum order; tapping
        // the selected tab returns without a request.
        for(int i = 0; i < RankBtnList.Length; ++i){
            if (RankBtnList[i]==item)
            {
                if (rankType == (RankType)i)
                {
                    return;
                }else{
                    rankType = (RankType)i;
                    break;
                }
            }
        }
        send_RankData();
    }
}
