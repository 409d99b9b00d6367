/*
 * Guild list tab for users without a guild, used to join an existing guild or create a new one.
 * The join list is built from GuildManager.joinGuildList. A row click sends a join request, and a
 * successful reply stores the guild, requests members and notifies the socket server. Creation
 * runs a chain of popups (guild and level check, cost confirm, name input) before the create
 * request. The create reply closes the input popup and, on success, opens the manage window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildMakeJoinWindow : GuildSubUI
{
    #region var
    //가입
    public tk2dUIScrollableArea guildList;
    public Transform listParent;
    public GameObject listPrefab;
    public List<GuildListItem> Itemlist = new List<GuildListItem>();
    
    //길드 만들기
    public tk2dUIItem btnMakeGuild;
    
    private PopupTextCheckReturn MakePopCheckDel;
    #endregion
    
    #region System
    void Start()
    {
		btnMakeGuild.OnClick += TouchMakeGuild;
    }
	#endregion

    public override void initUI()
    {
        base.initUI();
        // The list is built only once; later openings keep the existing rows even if joinGuildList
        // changed.
        if (Itemlist.Count == 0)
            makeJoinList();
    }

    public override void refreshUI()
    {
    }

    #region JoinItem
    private void makeJoinList()
    {
        List<GuildData> datas = GuildManager.instance.joinGuildList;
        
		GameObject obj = null;
        // Rows go down 155 units from y 205 and are numbered from 1. ContentLength adds 30, so
        // three guilds give 3 * 155 + 30 = 495.
        Vector3 start = new Vector3(320f, 205f, 0f);
        foreach (GuildData data in datas)
        {
            obj = Instantiate(listPrefab) as GameObject;
            obj.transform.parent = listParent;
            obj.transform.localPosition = start;
            GuildListItem item = obj.GetComponent<GuildListItem>();
            item.setGuildData(GuildUITap.MakeJoinUi, Itemlist.Count + 1, data, TouchJoinClick);
            Itemlist.Add(item);
            start.y -= 155;
        }
        guildList.ContentLength = Itemlist.Count * 155 + 30;
    }

    private void TouchJoinClick(GuildData pData)
    {
        NetManager.instance.SendGuildJoin(pData.GudIdx, reciveGuildJoinResult);
    }

    private void reciveGuildJoinResult(Dictionary<string, object> _data)
	{
        int nResultCode = 0;
	    JsonDecode.Decode(ref nResultCode, "ResultCode",_data);

        // A zero ResultCode means success; any other code shows the server's error text.
        if (nResultCode == 0)
        {
            guildMain.setGuildData(false, _data);

            //member정보 다시 받기
            GuildManager.instance.requestGuildMemberData();

            //끊어진 소켓에 알려준다.
            PopUpManager.instance.addAlertPopDialog(string.Format(TextData.GuildText[28],guildMain.userGuildData.GudNm));
            // The socket server is told the joined guild's name.
            NetSockets.instance.SendGuildJoin(guildMain.userGuildData.GudNm);
        }
        else
        {
            PopUpManager.instance.addAlertPopDialog(NetManager.instance.ErrText.getErrMsg(nResultCode));
        }
	}
    #endregion

    #region MakeGuild
    private void TouchMakeGuild()
    {
		// A user already in a guild gets one alert and a user below level 20 another. Otherwise a
		// confirm popup leads to GuildMakeGoldAlertPopDel.
		if( GuildManager.instance.userGuildData != null )
        {
            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[23]);
        }
        else if (UserMain.instance.playerLv >= 20)
        {
            PopupData popupdata = new PopupData(PopupType.Choise, null, TextData.GuildText[14], GuildMakeGoldAlertPopDel);
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, popupdata);
        }
        else
        {
            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[17]);
        }
    }

    private void GuildMakeGoldAlertPopDel(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            // The name popup opens only on Yes and when checkPlayerPoint accepts 50000 of the game
            // currency.
            if( UserMain.instance.checkPlayerPoint(MoneyType.Game,50000) )
                PopupMakeGuild();
        }
    }

    private void PopupMakeGuild()
    {
        PopupData popupdata = new PopupData(PopupType.Choise, TextData.GuildText[15], TextData.GuildText[16], PopupResultMake);
        popupdata.TextCheckDel = GuildNameCheck;
        PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, popupdata);
    }

    private void GuildNameCheck(string _text, PopupTextCheckReturn _del)
    {
        // A name failing checkGuildNameStr sends nothing. A passing name keeps the popup callback
        // so the create reply can answer it.
        if (guildMain.checkGuildNameStr(_text))
        {
            MakePopCheckDel = _del;
            NetManager.instance.CreateGud(_text, ReceiveMakeGuildResult);
        }
    }
    private void PopupResultMake(PopResult _result, object _obj)
    {
        if(_result != PopResult.Yes)
            return;
            
    }

    private void ReceiveMakeGuildResult(Dictionary<string, object> _data)
	{
        // The input popup is answered with true before the result code is read, whatever the
        // outcome. The stored callback is then cleared.
        if (MakePopCheckDel != null)
        {
            MakePopCheckDel(true);
            MakePopCheckDel = null;
        }

        int nResultCode = 0;
	    JsonDecode.Decode(ref nResultCode, "ResultCode",_data);

        if(nResultCode == 0)
        {
            guildMain.setGuildData(true, _data);
            // The server's Gold value, when present, replaces the client's game currency.
            if (_data.ContainsKey("Gold"))
            {
                UserMain.instance.updateSeverPoint(MoneyType.Game, Convert.ToInt64(_data["Gold"]));
            }

            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[19]);

            // A newly created guild goes straight to the manage window.
            m_GuildMainUI.showGuildManageWindow(true);
           	
			//guildCreate
			NetSockets.instance.SendGuildJoin(GuildManager.instance.userGuildData.GudNm);
        }
        else
        {
            PopUpManager.instance.addAlertPopDialog(NetManager.instance.ErrText.getErrMsg(nResultCode));
        }
	}
	#endregion
}
