/*
 * Received-invites tab: builds one numbered FriendListItem row per pending invite and shows a
 * placeholder when there are none. Accept or reject taps are kept in m_selectItem and m_resOk, and
 * the choice is sent to the server. The reply decides whether the invite becomes a friend and
 * whether its row is removed.
 */
using System.Collections.Generic;
using UnityEngine;
public class FriendReciveWindow : FriendSubUI
{
    public tk2dUIScrollableArea m_scroll;
    public Transform listParentTrans;
    public GameObject basePrefab;
    public GameObject notFriendInvite;


    FriendListItem m_selectItem;

    bool m_resOk;

    List<FriendListItem> pageList = new List<FriendListItem>();
    float itemPageHei = 160;

    /// <summary>
    /// Every call destroys the existing rows and rebuilds them from the manager's received list.
    /// </summary>
    public override void initUI()
    {
        removeList();
        makeFriendList();
    }

    public override void refreshUI()
    {
        
    }

    void removeList()
    {
        for (int i = 0; i < pageList.Count; ++i)
        {
            Destroy(pageList[i].gameObject);
        }
        pageList.Clear();
    }

    void makeFriendList()
    {
        List<FriendData> list = FriendManager.instance.get_ReciveFriendList();

        GameObject obj = null;
        int i = 0;

        for (i = 0; i < list.Count; ++i)
        {
            obj = GameObject.Instantiate(basePrefab) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = listParentTrans;

            obj.transform.localPosition = new Vector3(300, 300 - (i * itemPageHei), -0.6f);

            FriendListItem item = obj.GetComponent<FriendListItem>();
            
            // Invites are numbered from 1 in list order.
            item.setFriend(FriendTap.Recive, list[i], i+1, listItemEventDel);

            pageList.Add(item);
        }

        updateListContentLength();
        notFriendInvite.SetActive( pageList.Count == 0);
    }

    void updateListContentLength()
    {
        // The content length is 160 per row, with room for one row even when the list is empty.
        int pageContenCount = pageList.Count;
        if (pageContenCount == 0)
        {
            pageContenCount = 1;
        }
        float listContenLength = itemPageHei * (pageContenCount);
        m_scroll.ContentLength = listContenLength;
        m_scroll.BackgroundOverUpdate();
    }

    void listItemEventDel(FriendListItem item, PopResult res)
    {
        m_selectItem = item;
        // The choice is kept so the reply handler knows whether the invite was accepted.
        m_resOk = (res == PopResult.Yes);
        NetManager.instance.FriendInviteResponse(item.fData.friendUserID, m_resOk, inviteResResultDel);
    }

    void inviteResResultDel(Dictionary<string, object> data)
    {
        bool isSucess = true;
        // A reply without Status counts as success; otherwise the result popup decides.
        if (data.ContainsKey("Status"))
        {
            int retNum = JsonDecode.toInt("Status", data);
            isSucess = PopUpManager.instance.ShowFriendResultPop(retNum, -1);
        }

        // Only a successful accept fills the friend's IDs, Kakao data and times from the reply and
        // adds it to the friend list.
        if (m_resOk && isSucess)
        {
            m_selectItem.fData.setFriendID(JsonDecode.toInt("FrnIdx", data), 
                JsonDecode.toString("KakaoID", data), JsonDecode.toInt("KaKaoMsgFlg", data),
                JsonDecode.toString("GiftAftCallTm", data), JsonDecode.toString("MonAftCallTm", data), JsonDecode.toString("LastTm", data));

            FriendManager.instance.AddFriend(m_selectItem.fData);
        }

        // A successful accept or reject removes the invite from the manager and deletes its row;
        // on failure both stay.
        if (isSucess)
        {
            FriendManager.instance.removeReciveInviteList(m_selectItem.fData);
            removeIistItem(m_selectItem);
        }

        m_selectItem = null;
    }

    void removeIistItem(FriendListItem item)
    {
        int nextID = pageList.IndexOf(item) + 1;
        // Example: removing row 1 of 4 moves rows 2 and 3 to y 140 and -20. Passing i keeps the
        // numbering 1-based, so they show 2 and 3.
        for (int i = nextID; i < pageList.Count; ++i)
        {
            pageList[i].transform.localPosition = new Vector3(300, 300 - ((i - 1) * itemPageHei), -0.6f);
            pageList[i].updatePageNum(i);
        }

        pageList.Remove(item);
        Destroy(item.gameObject);

        updateListContentLength();
        notFriendInvite.SetActive(pageList.Count == 0);

        // The menu control is refreshed after every removal.
        UIManager.instance.refreshMenuControl();
    }
}
