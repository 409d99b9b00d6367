/*
 * Guild management window covering the description, public flag, invites, member kicks and a link
 * to mark change. setPanel switches it between a main panel and a member-list panel. Description
 * and public-flag edits change GuildManager.userGuildData locally and set m_bEdit. OnDisable sends
 * the whole guild data only when m_bEdit is set, and both OnEnable and BringIn clear it. Invites
 * and kicks go to the server at once, and a successful kick also updates the manager, the socket
 * server and the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildManageWindow : GuildSubUI
{
    #region var
    //GuildManage
    enum ManageSta { MainView, MemListView }
    
	/// <summary>
	/// Which of the two panels is active; only setPanel writes it.
	/// </summary>
	private ManageSta m_manageSta;

    public GameObject managePanel;

	GuildListItem m_pGuildListItem = null;

    Vector3 myGuildListPos = new Vector3(0f, 290f, 0f);

    public TextMesh guildMent;
    public tk2dUIItem btnEditMent;
    public TextMesh guildPublicTitle;
    public tk2dUIToggleButton btnPublic;
    public tk2dUIItem btnMemCut;
    public tk2dUIItem btnInvite;
    public tk2dUIItem btnMarkChange;
    
    public List<GuildMemberListItem> memListItemList = new List<GuildMemberListItem>();
    public GameObject memListPanel;
    public tk2dUIScrollableArea memberList;
    public Transform memberListParent;

    /// <summary>
    /// Height of one member row, used both for row placement and for the scroll length.
    /// </summary>
    float itemPageHei = 155;

    private bool m_bEdit = false;

    public TextMesh guildMemCntText;

    private string inviteNickName;
    
    #endregion
    
	#region System
    void Start()
    {
        btnEditMent.OnClick += TouchGuildMentEdit;

        guildPublicTitle.text = TextData.GuildText[21];
        btnPublic.OnToggle += TouchPublicBtn;

        btnInvite.OnClick += TouchGuildInvite;
        btnMemCut.OnClick += TouchGuildMemOut;

        btnMarkChange.OnClick += TouchGuildMarkChange;
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        m_bEdit = false;
    }

    private void OnDisable()
	{
		// Edits reach the server only here, when the window is hidden.
		if( m_bEdit )
        	NetManager.instance.SendSetGud(guildMain.userGuildData, null);
	}
	#endregion

	public override void BringIn()
	{
        base.BringIn();

        setPanel(ManageSta.MainView);
        m_bEdit = false;
	}

    private void setPanel(ManageSta sta)
    {
        m_manageSta = sta;
        managePanel.SetActive(m_manageSta == ManageSta.MainView);
        memListPanel.SetActive(m_manageSta == ManageSta.MemListView);

        if (m_manageSta == ManageSta.MainView)
            updateManagePanel();
        else
            updateMemListPanel();
    }
    
	#region manageUI
	private void updateManagePanel()
    {
        // The own-guild row is created once and parented to the main panel. Later calls only
        // refresh the description and the toggle.
        if (m_pGuildListItem == null)
        {
			GameObject obj =  Instantiate(Resources.Load("K_UI/GuildUI/GuildListItem")) as GameObject;
			obj.SetActive(true);

			obj.transform.parent = managePanel.transform;
			obj.transform.localPosition = myGuildListPos;
			m_pGuildListItem = obj.GetComponent<GuildListItem>();
			m_pGuildListItem.setGuildData(GuildUITap.ManageUi, 0, GuildManager.instance.userGuildData, null);
		}
        
		guildMent.text = GuildManager.instance.userGuildData.GudDec;
		// The toggle is on when SctFlg is 0.
		btnPublic.IsOn = GuildManager.instance.userGuildData.SctFlg == 0 ;
	}

    private void updateMemListPanel()
    {
		// Each call destroys and rebuilds all member rows, so the list matches
		// guildMain.GuildMemberList.
		for(int i = 0; i < memListItemList.Count; i++)
			GameObject.Destroy(memListItemList[i].gameObject);
		memListItemList.Clear();

		List<GuildMemberData> listData = guildMain.GuildMemberList;

        int num = 0;
    	// Rows start at y 355 and step down 155, numbered from 1, and each reports clicks to
    	// memOutListClickDel.
    	Vector3 start = new Vector3(320, 355f, -0.6f);

        GameObject obj;
		for (int i = 0; i < listData.Count; i++)
		{
			obj = Instantiate(Resources.Load("K_UI/GuildUI/GuildMemberListItem")) as GameObject;
			obj.transform.parent = memberListParent;
			obj.transform.localPosition = start;
			
			GuildMemberListItem item = obj.GetComponent<GuildMemberListItem>();
			item.setMember(num+1, GuildUITap.ManageUi, listData[i], memOutListClickDel);
			memListItemList.Add(item);
			start.y -= itemPageHei;
			num++;
		}
        updateListInfo();
    }

    private void updateListInfo()
    {
        // Shows GudMemNum together with the constant 50, and sets the scroll length to the row
        // count * 155.
        guildMemCntText.text = string.Format(TextData.GuildText[37], guildMain.userGuildData.GudMemNum, 50);
		memberList.ContentLength = memListItemList.Count * itemPageHei;
    }
    #endregion

	#region Touch
	private void TouchPublicBtn(tk2dUIToggleButton btn)
	{
		//0공개 1 비공개
		GuildManager.instance.userGuildData.SctFlg = btn.IsOn == true ? 0 : 1;
		
		m_bEdit = true;
	}
	
	private void TouchGuildInvite()
    {
        PopupData popupdata = new PopupData(PopupType.Choise, null, TextData.GuildText[30], PopupResultInfoEdit);
        popupdata.TextCheckDel = GuildInviteTextCheck;
        PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, popupdata);
    }

	private void TouchGuildMentEdit()
    {
        PopupData popupdata = new PopupData(PopupType.Choise, null, TextData.GuildText[22], PopupResultInfoEdit);
        popupdata.TextCheckDel = GuildInfoTextCheck;
        PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, popupdata);
    }
    #endregion

    #region TextCheck
    private void GuildInviteTextCheck(string _text, PopupTextCheckReturn _del)
    {
		// Only a nickname passing checkUserNickStr is used, and the player's own nickname gives an
		// alert instead of a request. The name is kept for the reply's message.
		if( _del != null && TextData.checkUserNickStr(_text))
        {
			if( _text.Equals(UserMain.instance.playerNickName) == false )
			{
	            inviteNickName = _text;

	            NetManager.instance.SendInviteGudMem(_text, reciveInviteGudMemResult);
			}
			else
	            PopUpManager.instance.addAlertPopDialog(TextData.FriendText[49]);
        }
    }

    private void GuildInfoTextCheck(string _text, PopupTextCheckReturn _del)
    {
        if (_del != null)
        {
            // Text over 24 bytes by getByteString is refused. Accepted text is written to the
            // guild data and label at once, and the popup callback gets the check result either
            // way.
            bool bCheck = TextData.getByteString(_text) <= 24;
			
			if( bCheck == false )
                PopUpManager.instance.addAlertPopDialog(TextData.GuildText[22]);
			else
			{
				GuildManager.instance.userGuildData.GudDec = System.Convert.ToString(_text);
	            guildMent.text = GuildManager.instance.userGuildData.GudDec;
			}
			                
            _del(bCheck);
        }
    }

    private void reciveInviteGudMemResult(Dictionary<string, object> _data)
    {
		// Codes 107, 801 and 0 each choose their own guild alert. Any other code is logged and
		// shown as a network alert with the request and the code.
		int nResult = JsonDecode.toInt("ResultCode", _data);

        //+수준UP알림
        if (nResult == 107)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[32]);
        }
		else if (nResult == 801)
		{
			// 가입중
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.GuildText[33], inviteNickName));
		}
        //+성공
        else if(nResult == 0)
        {
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.GuildText[31], inviteNickName));
 		}
        else
        {
            Debug.LogError("nResultCode:" + nResult);
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.InviteGudMem, nResult));
        }
	}
	
	private void PopupResultInfoEdit(PopResult _result, object _obj)
    {
        if(_result != PopResult.Yes)
            return;

		// Only Yes marks the edit for saving; GuildInfoTextCheck has already changed the
		// description itself.
		m_bEdit = true;
    }
    #endregion

    #region MemOut
    private void TouchGuildMemOut()
    {
        setPanel(ManageSta.MemListView);
    }

    private void memOutListClickDel(GuildMemberListItem pData)
    {
		// The reply handler finds the member through this field, not through the response.
		m_pKickMemListItem = pData;

		if( m_pKickMemListItem.data != null )
        	NetManager.instance.SendGuildMemOut(m_pKickMemListItem.data.GudMemIdx, kickMemResult);
    }

    private GuildMemberListItem m_pKickMemListItem;

	private void kickMemResult(Dictionary<string, object> _data)
	{
		int nResultCode = 0;
	    JsonDecode.Decode(ref nResultCode, "ResultCode",_data);
	    
		if(nResultCode == 0)
        {
			// On success the socket server is told the nickname. Then the member leaves the
			// manager's list and its row is removed.
			NetSockets.instance.SendGuildforceMemOut (m_pKickMemListItem.data.NkNm);       
			
			GuildManager.instance.removeGuildMember(m_pKickMemListItem.data);
			
			removeIistItem(m_pKickMemListItem);

		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(NetManager.instance.ErrText.getErrMsg(nResultCode));
		}
	}

	private void removeIistItem(GuildMemberListItem item)
	{
		// mindex is the slot after the removed row; each later row moves up one slot and takes its
		// new 1-based number. Removing row 1 of 4 gives mindex 2: row 2 moves to y 200 with number
		// 2, and row 3 to y 45 with number 3.
		int mindex = memListItemList.IndexOf (item) + 1; //1 <- base zero Index

		//줄서게 다시 만든다..
		for (int i = mindex; i	< memListItemList.Count; i++)
		{    
			memListItemList[i].transform.localPosition = new Vector3(320, 355-(((i-1)*itemPageHei)), -0.6f);
			memListItemList[i].updatePageNum(i);
		}

		memListItemList.Remove(item);
		Destroy(item.gameObject);
		// The count label and scroll length are recomputed after the removal.
		updateListInfo();
	}

	#endregion
	
	
	private void TouchGuildMarkChange()
	{
		m_GuildMainUI.ShowGuildMarkChange (true);
	}
}
