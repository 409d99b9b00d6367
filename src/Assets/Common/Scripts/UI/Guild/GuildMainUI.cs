/*
 * Hosts the guild screen: four tab panels plus the manage and mark-change windows. A tab press or
 * BringIn goes through SetBotBtnSelectedIndex. It checks the tab, stores it in selectTap and, for
 * the member, join and (when stale) ranking tabs, sends a network request. Each reply callback
 * stores its data in GuildManager and only then calls SetSubUI, which highlights the button, shows
 * just that panel, sets the title and closes the manage and mark windows. selectTap is also the
 * index into m_subUI, BtnBackGround and titleSpIndex, so any tab value used must fit those arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuildMainUI : UIBase
{
	#region var
    //bottom
	public tk2dUIItem [] GuildBtn = new tk2dUIItem[4];
	public tk2dSprite[] BtnBackGround = new tk2dSprite[4];
    /// <summary>
    /// Title sprite suffix per tab index: index 0 gives "Guild_Text_02" and index 3 gives
    /// "Guild_Text_06".
    /// </summary>
    private int[] titleSpIndex = new int[]{2,3,5,6}; 
    
    //sub UI
    public GuildSubUI [] m_subUI = new GuildSubUI[4];
    private string selectOnSprite = "Button_117X87_01_on";
    private string selectOffSprite = "Button_117X87_01_off";
    private GuildUITap selectTap;
    
    [HideInInspector]
    public tk2dSprite TitleSprite;
    
    public tk2dUIItem outBtn;
    
    //길드 관리
    public GuildManageWindow m_GuildManageWindow;
    public GuildMarkChange m_GuildMarkChange;
    #endregion

    #region System
	void Start()
	{
		Init();
	}
    #endregion

    #region init
    /// <summary>
    /// Called from both Start and BringIn; the m_bInit guard keeps handlers from being attached
    /// twice. Each sub panel learns its owner, gets the tab value of its array slot and starts
    /// hidden.
    /// </summary>
    private void Init()
    {
		if( m_bInit == false )
        {
			for (int i=0;i<GuildBtn.Length ;i++)
			{
				GuildBtn[i].OnClickUIItem += TouchBotBtn;
			}
            for (int i=0;i<m_subUI.Length ;i++)
            {
				m_subUI[i].setGuildMainUI(this);
				m_subUI[i].subType = (GuildUITap)i;
				
                m_subUI[i].gameObject.SetActive(false);
            }
			
            outBtn.OnClick += TouchExitBtn;
			m_bInit = true;
		}
 	}

    public override void BringIn()
    {
        base.BringIn();
        
		Init();
		
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold);
		UIManager.instance.hide_BotBtn(true);
		
		// A member tab with an empty member list falls back to the join tab before the tab is
		// reopened.
		if( selectTap == GuildUITap.MemberUi && GuildManager.instance.GuildMemberList.Count == 0 )
		{
			// 길드없는데 멤버 리스트 나오는건 투기장의 영향
			selectTap = GuildUITap.MakeJoinUi;
		}
		
		// While the manage window is open, the current view is kept instead of reopening a tab.
		if( m_GuildManageWindow.gameObject.activeSelf == false )
			SetBotBtnSelectedIndex(selectTap);
    }
    public override void backPopUp()
	{
		base.backPopUp();
	
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Default);
	}
    #endregion

    public override void refreshValue()
    {
		base.refreshValue();
        m_subUI[(int)selectTap].refreshUI();
    }

    /// <summary>
    /// The pressed button's array index becomes the tab value, so GuildBtn order must match
    /// GuildUITap order.
    /// </summary>
    private void TouchBotBtn(tk2dUIItem item)
	{
		for (int i=0;i<GuildBtn.Length;i++)
		{
			if(GuildBtn[i] == item)
            {
                SetBotBtnSelectedIndex((GuildUITap)i);
				break;
            }
		}
	}

    //1차로 넘어오는 버튼 선택들
    private void SetBotBtnSelectedIndex(GuildUITap selTap)
    {
		//guildFight
        if (selTap == GuildUITap.GuildBattle)
        {
            // This tab only shows an alert and leaves selectTap on the previous tab.
            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[9]);
			return;
        }

        //길드가 없음
        if (selTap == GuildUITap.MemberUi && GuildManager.instance.userGuildData == null)
        {
            // Without guild data the member tab is refused, and selectTap stays unchanged.
            PopUpManager.instance.addAlertPopDialog(TextData.GuildText[5]);
            return;
        }

		selectTap = selTap;
		switch(selectTap)
		{
            //길드만 받음
            case GuildUITap.MemberUi:
                if (GuildManager.instance.userGuildData != null)
                    NetManager.instance.getGuildMemberData(reciveGuildMemberData);
                else
                    SetSubUI(selectTap);
                break;
            //전체받음
            case GuildUITap.RankingUi:
				//timer Check
				if( 
					GuildManager.instance.GuildRankingList.Count == 0 || 
					GuildManager.instance.NetRankTimer < DateTime.Now )
	                NetManager.instance.SendGetGudRkLst(new netReciveDataDel(ReceiveGuildRanking));
				else
                	SetSubUI(selectTap);
                break;

            //전체만 받음
            case GuildUITap.GuildBattle:
                break;        
            //아직 길드 없음
            case GuildUITap.MakeJoinUi:
                NetManager.instance.getGuildJoinList(reciveGuildJoinData);
                break;
		}
    }
	//길드만 받음
    private void reciveGuildMemberData(Dictionary<string, object> _data)
    {
        // Member data is stored first. The guild login check is sent only after that, and the
        // panel appears in reciveChkGudLogin.
        GuildManager.instance.reciveGuildMemberData(_data);

        //맴버까지 받고서 보낸다
        NetManager.instance.SendChkGudLogin(new netReciveDataDel(reciveChkGudLogin));
    }

    //전체받음
    private void ReceiveGuildRanking(Dictionary<string, object> _data)
    {
		if( _data != null )
		{
			// Rankings are fetched again only when the cached list is empty or this time has
			// passed. Because the time is set only on a non-null reply, a failed request leaves
			// the next tab press free to retry. The panel is shown either way.
			GuildManager.instance.NetRankTimer = DateTime.Now.AddMinutes(30);
	        GuildManager.instance.set_GuildRankingData(_data);
		}
        SetSubUI(selectTap);
    }
	//전체받음
    private void reciveChkGudLogin(Dictionary<string, object> _data)
    {
        // A null reply skips storing but still shows the tab.
        if (_data != null)
        {
            GuildManager.instance.Set_ChkGudLogin(_data);
        }

        SetSubUI(selectTap);
    }
	//전체받음
    private void reciveGuildJoinData(Dictionary<string, object> _data)
    {
        GuildManager.instance.set_JoinGuildData(_data);

        SetSubUI(selectTap);
    }

    //2차로 넘어감
    private void SetSubUI(GuildUITap selTap)
    {
		selectTap = selTap;
		
		// Example: index 1 turns BtnBackGround[1] on and the rest off, activates only m_subUI[1],
		// and calls BringIn on it.
		int selectIndex = (int)selectTap;
        for (int i = 0; i < BtnBackGround.Length; i++)
            BtnBackGround[i].SetSprite(selectIndex == i ? selectOnSprite : selectOffSprite);

        for (int i = 0; i < m_subUI.Length; i++)
            m_subUI[i].gameObject.SetActive(selectIndex == i);
        
        m_subUI[selectIndex].BringIn();
        //Title이미지 바꾸면서 건드림.. 길드 목록에서의 이미지와 맞추려고 이렇게 한곳이 여러번 늖어진것...
        TitleSprite.SetSprite("Guild_Text_0"+titleSpIndex[(int)selectTap]);
        
        // Switching tabs always closes the manage and mark-change windows.
        m_GuildManageWindow.gameObject.SetActive(false);
        m_GuildMarkChange.gameObject.SetActive(false);
    }

	private void TouchExitBtn()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		
		// Goes back to the previous screen when UIManager has one to bring in; otherwise it opens
		// the lobby menu.
		if (UIManager.instance.BringIn_Check() == true)
			UIManager.instance.BringIn_UI(false);
		else
            UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
	}

    //길드 관리창을 보여준다.
    public void showGuildManageWindow(bool bShow)
    {
        // Swaps the manage window with the current tab panel. Opening sets the title
        // "Guild_Text_05"; closing restores the tab title and also hides mark change.
        m_GuildManageWindow.gameObject.SetActive(bShow);

        if (bShow)
        {
			m_GuildManageWindow.setGuildMainUI(this);
            m_GuildManageWindow.BringIn();
			TitleSprite.SetSprite("Guild_Text_05");
        }
        else
        {
			TitleSprite.SetSprite("Guild_Text_0"+titleSpIndex[(int)selectTap]);
            m_GuildMarkChange.gameObject.SetActive(false);
        }

		m_subUI[(int)selectTap].gameObject.SetActive(!bShow);
    }

    public void ShowGuildMarkChange(bool _show)
    {
        // Opening mark change hides the manage window and the tab panel; closing it sets both
        // active again.
        m_GuildManageWindow.gameObject.SetActive(!_show);
        m_GuildMarkChange.gameObject.SetActive(_show);
        if (_show == true)
        {
            m_GuildMarkChange.BringIn();
        }
        m_subUI[(int)selectTap].gameObject.SetActive(!_show);    
    }

    public void reciveGuildOutDel(){
		//길드창에서 나가면 가입목록으로 보낸다.
		SetBotBtnSelectedIndex(GuildUITap.MakeJoinUi);
	}
}
