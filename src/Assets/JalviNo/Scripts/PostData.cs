/*
 * Represents one mailbox entry, built either from a server record or locally from a reward type
 * and amount. The server path reads the sender, message type, reward and arrival time, and fills
 * the message text from a table template. Receiving goes through GetItemAndDelete, which applies
 * the totals returned by the server, shows a popup for plain rewards and removes the entry from
 * the player's post list. The check methods group entries by reward or message kind, which decides
 * both whether that popup is shown and whether the entry joins receive-all.
 */
using System.Collections.Generic;
using System;

public class PostData
{
    private int              m_index = 0; // 우편함 ID
    private int              m_ItemCnt = 0; // 보상 아이템 숫자(항상 1개) 빈 EX) 포인트 우편함 돌 100개 
    private int              msgIndex = 0;
    private string           m_InfoText = string.Empty; // 메세지 인덱스 ID
    private DateTime         m_TimeLeft = DateTime.Now; // 우편 도착시간
    private MoneyType        m_Itemtype = MoneyType.Game; // 보상 아이템 종류 ( 돌, 하트, 몬스터 등등 )
    private string           m_UserName = string.Empty; // 보낸사람 닉네임
    private string           m_GuildName = string.Empty; // 보낸사람 공대명

    public string GuildName { get { return m_GuildName; } }
    public string UserName { get { return m_UserName; } }
    public int index { get { return m_index; } }
    public string InfoText { get { return m_InfoText; } set { m_InfoText = value; } }
    public DateTime TimeLeft { get { return m_TimeLeft; } set { m_TimeLeft = value; } }
    public MoneyType Itemtype { get { return m_Itemtype; } set { m_Itemtype = value; } }
    public int ItemCnt { get { return m_ItemCnt; } set { m_ItemCnt = value; } }

    public PostData(System.Object _netData)
    {
        Dictionary<string, object> data = (Dictionary<string, object>)_netData;

        JsonDecode.Decode(ref m_index, "GbPstIdx", data);
        JsonDecode.Decode(ref m_UserName, "SndNkNm", data);
        JsonDecode.Decode(ref m_GuildName, "GudNm", data);
        int nType = 0;
        JsonDecode.Decode(ref nType, "PstPasIdx", data);
        // The template gets the sender nickname as {0} and the guild name as {1}. msgIndex keeps
        // the message type for the guild message checks.
        m_InfoText = string.Format(TableDataManager.instance.GetPostMessage(nType), m_UserName, m_GuildName);
        msgIndex = nType;
        int itemType = 0;
        JsonDecode.Decode(ref itemType, "ItTp", data);
        m_Itemtype = (MoneyType)itemType;
        JsonDecode.Decode(ref m_ItemCnt, "ItNum", data);
        string temp = string.Empty;
        JsonDecode.Decode(ref temp, "ctime", data);
        // DateTime.Parse uses the current culture and throws FormatException if the text cannot be
        // parsed.
        m_TimeLeft = DateTime.Parse(temp);
    }

    /// <summary>
    /// Builds a local entry whose sender is a fixed text and whose message names the reward type.
    /// Its index stays 0 and TimeLeft is the creation time.
    /// </summary>
    public PostData(MoneyType _type, int _cnt)
    {
        Itemtype = _type;
        ItemCnt = _cnt;
        m_UserName = TextData.GlovalText[62];
        InfoText = string.Format(TextData.PostText[0], m_UserName, TextData.UserPointText[(int)Itemtype]);
    }

    public void GetItemAndDelete(List<object> data)
    {
        // The post count drops and the entry is removed from PostList whatever its kind; only
        // plain rewards get the popup.
        UserMain.instance.PostCnt--;
 
        if (!BufItemCheck() && !RareTicketCheck() && !GuildInviteMsgCheck() && !GuildOutMsgCheck())
        {
            PopUpManager.instance.openFx = SoundIndex.menu_buy;

            string saveMsg = string.Empty;

            int nCount = 0;
            foreach (object obj in data)
            {
                // Each element is a list holding an item type and the player's new total for that
                // item, not the amount gained.
                List<object> itemArray = (List<object>)obj;
                int itemType = System.Convert.ToInt32(itemArray[(int)MoneyIndex.ITEM_TYPE]);
                long itemCount = System.Convert.ToInt32(itemArray[(int)MoneyIndex.ITEM_COUNT]);
                // The gain is the returned total minus the amount held before updateSeverPoint
                // runs; for example, 150 returned with 100 held shows 50.
                long addCount = itemCount - UserMain.instance.playerPoint((MoneyType)itemType);
                UserMain.instance.updateSeverPoint((MoneyType)itemType, itemCount);
                saveMsg += string.Format(TextData.ShopText[13], TextData.UserPointText[itemType], addCount);
                // Adds a line break between entries but not after the last one.
                if (++nCount < data.Count)
                    saveMsg += Environment.NewLine;
            }            

            PopUpManager.instance.addAlertPopDialog(saveMsg);
        }
        UserMain.instance.PostList.Remove(this);
    }

    /// <summary>
    /// Adds the stored amount through UserMain and lowers the post count. Unlike GetItemAndDelete,
    /// it shows no popup and does not remove the entry from PostList.
    /// </summary>
    public void GetItem()
    {
        UserMain.instance.addPlayerPoint(Itemtype, ItemCnt);
        UserMain.instance.PostCnt--;
    }

    public string GetSpriteName()
    {
        if (msgIndex == (int)RC_POST.GUILD_INVITE)
            return "Button_lobby_07";
        else if(msgIndex == (int)RC_POST.GUILD_OUT)
            return "Button_lobby_07";

        return UserMain.instance.GetSpriteName(Itemtype);
    }

    public bool GuildInviteMsgCheck()
    {
        if (msgIndex == (int)RC_POST.GUILD_INVITE)
            return true;

        return false;
    }

    public bool GuildOutMsgCheck()
    {
        if (msgIndex == (int)RC_POST.GUILD_OUT)
            return true;

        return false;
    }

    public bool AllReceivePostMsgCheck()
    {
        // Entries holding buffs, rare tickets, treasure boxes or guild messages are left out of
        // receive-all.
        if (!BufItemCheck() && !RareTicketCheck() && Itemtype != MoneyType.TrsBox && !GuildInviteMsgCheck() && !GuildOutMsgCheck())
            return true;

        return false;
    }

    public bool RareTicketCheck()
    {
        switch (Itemtype)
        {
            case MoneyType.Mon4Tk:
            case MoneyType.Mon5Tk:
            case MoneyType.Mon3NmTk:
            case MoneyType.Mon4NmTk:
            case MoneyType.Mon5NmTk:
            case MoneyType.Mon3Tk:
                return true;
        }

        return false;
    }

    public bool BufItemCheck()
    {
        switch (Itemtype)
        {
            case MoneyType.DbExpBuf:
            case MoneyType.DbGoldBuf:
                return true;
        }

        return false;
    }

    public string TimeLeftString()
    {
        string timeStr = string.Empty;

        // TimeLeft holds the arrival time, so this gap is the time elapsed since the post arrived.
        TimeSpan timeGap = TimeManager.instance.Now - TimeLeft;

        int step = 0;

        // At most two units are shown. Days and hours are shown whenever they are nonzero; minutes
        // and seconds are added only while fewer than two units came before. So 1 day 3 h 20 min
        // shows days and hours, and 2 h 0 min 5 s shows hours and seconds.
        if (timeGap.Days > 0)
        {
            timeStr += timeGap.Days + TextData.CompleteTimeText[8] + " ";
            step++;
        }

        if (timeGap.Hours > 0)
        {
            timeStr += timeGap.Hours + TextData.CompleteTimeText[9] + " ";
            step++;
        }

        if (step < 2 && timeGap.Minutes > 0)
        {
            timeStr += timeGap.Minutes + TextData.CompleteTimeText[10] + " ";
            step++;
        }

        if (step < 2 && timeGap.Seconds > 0)
            timeStr += timeGap.Seconds + TextData.CompleteTimeText[11] + " ";

        // If the gap is under one second, no unit is added and the template receives an empty
        // string.
        return string.Format(TextData.PostText[1], timeStr);
    }
}
