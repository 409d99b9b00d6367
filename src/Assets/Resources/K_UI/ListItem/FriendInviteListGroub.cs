/*
 * Shows one page of the friend list on a fixed set of list items. The page offset is 15 friends
 * per page number. Every item receives the same TextureDownList, which this component advances
 * each frame from Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Friend = KakaoFriends.Friend;

public class FriendInviteListGroub : MonoBehaviour
{
    public int pageNum = 0;

    public List<InviteFriendListItem> listItemList = new List<InviteFriendListItem>();
    TextureDownList DownList = new TextureDownList();


    /// <summary>
    /// Gives every item, hidden ones included, the same selection callback.
    /// </summary>
    public void setDelegate(TouchListItemSelectDel del) {
        foreach(InviteFriendListItem item in listItemList)
        {
            item.selectDelegate = del;
        }
    }

    public void refreshListItem()
    {       
        for (int i = 0; i < listItemList.Count; ++i)
        {
            if (listItemList[i].gameObject.activeSelf)
                listItemList[i].refeshItem();
        }
    }

    public void UpdateListItem(int _pageNum, List<Friend> data)
    {
        pageNum = _pageNum;
        int FriendNum = 0;
        // Example: page 2 with 40 friends gives an offset of 30, so items 0 to 9 show friends 30
        // to 39 and the rest are hidden.
        if (pageNum > 0)
            FriendNum = pageNum * 15;

        for (int i = 0; i < listItemList.Count; ++i)
        {
            listItemList[i].gameObject.SetActive(i + FriendNum < data.Count);
            if (i + FriendNum < data.Count)
                listItemList[i].setFriend(DownList, data[i + FriendNum]);
        }
    }

    void Update()
    {
        DownList.Update();
    }
}
