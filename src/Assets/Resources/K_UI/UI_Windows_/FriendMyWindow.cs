/*
 * Friends tab: builds one FriendListItem row per friend from FriendManager, showing ranks, and on
 * the first build with more than four rows it scrolls to the user's own row. When a row reports an
 * event, the row is kept in m_selectItem and a release request is sent. The reply removes the
 * friend from the manager, deletes the row and moves the later rows up. The header shows the
 * current and maximum friend counts.
 */
using System.Collections.Generic;
using UnityEngine;
public class FriendMyWindow : FriendSubUI
{
    public tk2dUIScrollableArea m_scrollList;
    public Transform listParentTrans;

    public TextMesh friendNumText;
    public GameObject basePrefab;

    FriendListItem m_selectItem;
    FriendManager friendMain;

    bool m_bMyRankFocus = false;
    List<FriendListItem> pageList = new List<FriendListItem>();

    float itemPageHei = 160;

    /// <summary>
    /// Each call rebuilds the list, destroying any old rows first, and does not call the base
    /// initUI, so BringIn rebuilds on every call.
    /// </summary>
    public override void initUI()
    {
        if (friendMain == null)
        {
            friendMain = FriendManager.instance;
        }

        if(pageList.Count > 0)
        {
            releaseFriendList();
        }
        makeFriendList();

        
        refreshUI();
    }

    public override void refreshUI()
    {
        friendNumText.text = string.Format(TextData.FriendText[27], friendMain.friendNum, UserMain.instance.MaxFriendNum);
    }


    void makeFriendList()
    {

        List<FriendData> list = friendMain.get_FriendDataList();

        GameObject obj = null;
        int i = 0;

        int myIndex = 0;        

        for (i = 0; i < list.Count; ++i)
        {
            obj = GameObject.Instantiate(basePrefab) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = listParentTrans;

            // Rows are stacked 160 units apart from y 300; for example, row 3 sits at y -180.
            obj.transform.localPosition = new Vector3(300, 300 - (i * itemPageHei), -0.6f);

            FriendListItem item = obj.GetComponent<FriendListItem>();

            item.setFriend(FriendTap.MyFriend, list[i], list[i].friendRank, listItemEventDel);
            pageList.Add(item);

            if (list[i].friendUserID == UserMain.instance.UserID)
                myIndex = (int)i;
        }

        updateListContentLength();

        // The scroll to the user's row happens only once per window. Example: with 10 rows and the
        // user at index 5, the content length is 160 * 9 = 1440 and the value is 800 / 1440, about
        // 0.56.
        if (pageList.Count > 4 && !m_bMyRankFocus)
        {
            float ValueFixNum = (itemPageHei * myIndex) / m_scrollList.ContentLength;
            m_scrollList.Value = ValueFixNum;
            m_bMyRankFocus = true;
        }
    }

    void releaseFriendList()
    {
        foreach(FriendListItem item in pageList)
        {
            Destroy(item.gameObject);
        }
        pageList.Clear();
    }


    void updateListContentLength()
    {
        // The content length counts one row fewer than the list; a single row still gives 160.
        int pageContenCount = pageList.Count -1;
        if(pageContenCount == 0)
        {
            pageContenCount = 1;
        }
        float listContenLength = itemPageHei * (pageContenCount);
        m_scrollList.ContentLength = listContenLength;
        m_scrollList.BackgroundOverUpdate();
    }

    /// <summary>
    /// res is not read; the row only reports after the removal is confirmed, so every event becomes
    /// a release request.
    /// </summary>
    void listItemEventDel(FriendListItem item, PopResult res)
    {
        m_selectItem = item;
        NetManager.instance.ReqReleaseFriend(item.fData.idx, releaseFriendResultDel);
    }
    void releaseFriendResultDel(Dictionary<string,object> data)
    {
        // The reply is not checked; the friend and the row are removed whenever a reply arrives.
        friendMain.RemoveFriend(m_selectItem.fData.idx);            
        removeIistItem(m_selectItem);
        m_selectItem = null;
    }

    void removeIistItem(FriendListItem item)
    {        
        // Later rows each move up one slot; updatePageNum is passed the new index, but friend rows
        // keep showing their rank.
        int nextID = pageList.IndexOf(item) + 1;
        for (int i = nextID; i < pageList.Count; ++i)
        {
            pageList[i].transform.localPosition = new Vector3(300, 300 - ((i - 1) * itemPageHei), -0.6f);
            pageList[i].updatePageNum(i);
        }

        pageList.Remove(item);        
        Destroy(item.gameObject);
        updateListContentLength();        
        refreshUI();
    }
}
