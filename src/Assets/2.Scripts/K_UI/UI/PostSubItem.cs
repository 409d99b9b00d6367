/*
 * Shows one mailbox post row and handles claiming it. Init fills the icon, count, info and
 * time-left text from a PostData and hooks the receive button. A click either opens a yes/no
 * guild-invite popup or sends a claim request. Each server callback handles result code 0 by
 * removing this row and re-sorting PostMain's list. Other codes show alerts and leave the row in
 * place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PostSubItem : MonoBehaviour
{
    public tk2dSprite ItemSprite;
    public tk2dTextMesh ItemCount;

    public TextLabel infoText;

    public TextMesh TimeLeftText;
    public tk2dUIItem ReciveButton;

    /// <summary>
    /// The post this row stands for. It is set by Init and read by every click and reply handler.
    /// </summary>
    private PostData data;

    /// <summary>
    /// Stores the popup answer so NetReceiveInviteAccept can tell an accept from a decline, since
    /// both send the same request and use the same callback.
    /// </summary>
    private bool GuildInviteChoice = false;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(PostData _data)
    {
        data = _data;
        ReciveButton.OnClick += EventRecivePost;

        infoText.maxWidth = 250;
        infoText.text = data.InfoText;
        
        ItemSprite.spriteId = ItemSprite.GetSpriteIdByName(data.GetSpriteName());

        // Guild-out notices, rare tickets and guild invites have no count to show, so their count
        // label is hidden and its text is left unchanged.
        bool noItemCnt = (data.GuildOutMsgCheck() || data.RareTicketCheck() || data.GuildInviteMsgCheck());

        ItemCount.gameObject.SetActive(!noItemCnt);
        if (noItemCnt == false)
            ItemCount.text = Convert.ToString(data.ItemCnt);

        TimeLeftText.text = data.TimeLeftString();
    }

    private void  EventRecivePost()
    {
        if (data.GuildInviteMsgCheck())
        {
            GuildInvitePopup();
        }
        else
        {
            // For a rare ticket the claim stops here, with no request sent, when checkInventoryMax
            // returns false.
            if (data.RareTicketCheck() && !UserMain.instance.checkInventoryMax(true, PopupType.Choise))
                return;

            NetManager.instance.SendGetPostItem(data, NetReceiveGetPost);
        }
    }

    private void GuildInvitePopup()
    {
        // The message is formatted with the post's UserName and GuildName, in that order.
        string text = string.Format(TextData.GuildText[35], data.UserName, data.GuildName);
        PopupData desertPop = new PopupData(PopupType.Choise, TextData.GuildText[36], text, PopupResult);

        PopUpManager.instance.addPopDialog(PopUpUI.Normal, desertPop);
    }

    private void PopupResult(PopResult _result, object _obj)
    {
        // Only the bool sent to the server differs between the two answers.
        if (_result == PopResult.Yes)
        {   // 길드 가입 신청 ok
            GuildInviteChoice = true;
            NetManager.instance.SendInviteAccept(data, true, NetReceiveInviteAccept);
        }
        else
        {   // 길드 가입 신청 cancel
            GuildInviteChoice = false;
            NetManager.instance.SendInviteAccept(data, false, NetReceiveInviteAccept);
        }
    }

    private void NetReceiveInviteAccept(Dictionary<string, object> _data)
    {
        int result = JsonDecode.toInt("ResultCode", _data);

        // 길드 가입 신청 응답
        if (result == 0)
        {   // 승인인경우
            // DestroyImmediate removes the row at once rather than at the end of the frame, so the
            // row is already gone when ListReSort runs.
            UserMain.instance.PostCnt--;
            UserMain.instance.PostList.Remove(data);
            GameObject.DestroyImmediate(gameObject);

            PostMain.instance.ListReSort();

            // Only an accepted invite loads guild data from the reply, requests the member list
            // and joins the guild socket channel by the stored GudNm.
            if (GuildInviteChoice)
            {
                GuildManager.instance.setGuildData(false, _data);
                GuildManager.instance.requestGuildMemberData();
                NetSockets.instance.SendGuildJoin(GuildManager.instance.userGuildData.GudNm);
            }
        }
        else if (result == 801 || result == 805)
        {
            // 801 and 805 consume the post the same way as 0, then show GuildText 23 or 39. The
            // switch replaces the default of 23.
            int msgIndex = 23;
            switch (result)
            {
                case 801: msgIndex = 23; break; // 2020.09.02 길드가입성공
                case 805: msgIndex = 39; break; // 2020.09.03 길드가입신청완료
            }

            UserMain.instance.PostCnt--;
            UserMain.instance.PostList.Remove(data);
            GameObject.DestroyImmediate(gameObject);

            PostMain.instance.ListReSort();

            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[msgIndex]);
        }
        else
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetPostRecv, result));
        }
    }

    private void NetReceiveGetPost(Dictionary<string, object> _data)
    {
        int result = JsonDecode.toInt("ResultCode", _data);

        if (result == 0)
        {
            // A successful reply must carry GoodLst holding a Data list. That list is handed to
            // GetItemAndDelete.
            Dictionary<string, object> dicGood = _data["GoodLst"] as Dictionary<string, object>;
            data.GetItemAndDelete(dicGood["Data"] as List<object>);
            GameObject.DestroyImmediate(gameObject);

            PostMain.instance.ListReSort();

            // data is still read after the row is destroyed. Only the Unity object is gone, and
            // the managed field stays readable for the rest of this method.
            if (data.RareTicketCheck())
            {   // 레어 티켓인경우 가챠 화면으로
                ReciveGatcha(_data);
            }
            else if (data.GuildOutMsgCheck())
            {   // 2020.09.02 길드추방 알림
                PopUpManager.instance.addAlertPopDialog(TextData.GuildText[38]);
            }

            // Every successful claim passes the whole reply to Set_BufData, whatever the post
            // type.
            UserMain.instance.Set_BufData(_data);
        }
        else
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetPostRecv, result));
        }
    }

    private void ReciveGatcha(Dictionary<string, object> data) //통합
    {
        // The reply's GetItem dictionary becomes the selected unit and is added to the user. The
        // gacha type is set before all UI is dismissed and the card effect screen opens.
        UnitData unitData = new UnitData((Dictionary<string, object>)data["GetItem"]);
        GameData.selectUnitData = unitData;
        UserMain.instance.AddUnit(unitData);
        GameData.SelectGatchaType = GatchaKIND.MONSTER_RARE_TICKET;
        UIManager.instance.Dismiss_AllUI();

        UIManager.instance.addUIMenu(UI_InfoType.SHOP_CARD_EFFECT);
    }
}
