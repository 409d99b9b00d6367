/*
 * Runs the friend screen: four bottom tab buttons, each tied to a sub-panel whose index equals a
 * FriendTap value. Choosing a tab stores it in selectTap and, for three of the tabs, first asks
 * NetManager for data. The response handler stores that data in FriendManager and then switches
 * the visible panel. Init must run before the first tab is selected. BringIn calls it, so the
 * order holds even if BringIn runs before Start. Leaving the screen clears FriendManager's invite
 * and recommendation lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class FriendUI : UIBase {
	public tk2dUIItem outBtn;
	public tk2dUIItem[] FriendBtn = new tk2dUIItem[4];
	public tk2dSprite[] BtnBackGround = new tk2dSprite[4];
	
	public FriendSubUI[] m_subUI = new FriendSubUI[4];
	
	string selectOnSprite = "Button_117X87_01_on";
	string selectOffSprite = "Button_117X87_01_off";
	
	private FriendTap selectTap;
	
	public TextMesh FriendInviteCntText;
	
	void Start () {
		Init();
	}
	
	void Init(){
		if(!m_bInit){
			
			// In the GALDAVIA locale the first button gets no click handler, so only buttons 1 to
			// 3 can be chosen there.
			for(int i = GameData.LocaleCode == LOCALCODE.GALDAVIA ? 1 : 0; i < FriendBtn.Length; i++){
				FriendBtn[i].OnClickUIItem += TouchBotBtn;
			}
			for(int i = 0; i < m_subUI.Length; i++){
				// The array index is cast straight to FriendTap, so the sub-panels must be placed
				// in the inspector in enum order.
				m_subUI[i].subType = (FriendTap)i;
				m_subUI[i].gameObject.SetActive(false);
			}
			
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA){
				selectTap = FriendTap.MyFriend;
				
				FriendBtn[0].gameObject.SetActive(GameData.LocaleCode == LOCALCODE.KR);
				
				// The loop walks from the last button down and reads FriendBtn[i-1] before that
				// button is moved. Each button therefore takes the original spot of the one before
				// it, shifting the row one slot toward the hidden first button.
				for(int i = FriendBtn.Length-1; i > 0; i--){
					FriendBtn[i].transform.localPosition = FriendBtn[i-1].transform.localPosition;
				}					
			}
			
			outBtn.OnClick += TouchExitBtn;	
			m_bInit = true;
		}
	}
	
	public override void BringIn (){
		base.BringIn();
		Init();
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold);
		UIManager.instance.hide_BotBtn(true);
		// The previous tab is kept across visits, so reopening the screen reloads the tab that was
		// last open.
		SetBotBtnSelectedIndex(selectTap);
		
		UpdateFriendInviteCnt(FriendManager.instance.get_ReciveFriendList().Count);
	}

	public override void backPopUp (){
		base.backPopUp ();
		FriendManager.instance.resetKakaoInviteList();
		FriendManager.instance.resetRecmFriendList();
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Default);
	}
	
	public override void refreshValue ()
	{
		base.refreshValue ();
		
		// Only the current tab's panel is refreshed; the hidden panels are left alone.
		m_subUI[(int)selectTap].refreshUI();
		UpdateFriendInviteCnt(FriendManager.instance.get_ReciveFriendList().Count);
	}
	
	void TouchBotBtn(tk2dUIItem item){
		for(int i = 0; i < FriendBtn.Length; i++){
			// A button's array position is the tab it selects, so this lookup depends on FriendBtn
			// and the FriendTap enum having the same order.
			if(FriendBtn[i] == item){
				SetBotBtnSelectedIndex((FriendTap)i);
				break;
			}
		}
	}
	
	void SetBotBtnSelectedIndex(FriendTap selTap){
		selectTap = selTap;
		// These three tabs need fresh server data, so the panel switch is left to the response
		// callback. Any other tab switches at once.
		switch(selectTap){
		case FriendTap.Find :
			NetManager.instance.ReqRecmFriendnList(ResRecmFriendList);
			break;
		case FriendTap.Recive :
			NetManager.instance.ReqFriendInviteList(resFriendInviteList);
			break;
		case FriendTap.MyFriend :
			NetManager.instance.GetFriendListInfo(ResFriendLlist);
			break;
		default:
			SetSubUI(selectTap);
			break;
		}
	}

	#region Request
	void ResFriendLlist (Dictionary<string, object> _data)	{
		// レスポンス
		FriendManager.instance.set_FriendData(_data);
		// The friend list is shown and then refreshed as well, so the panel reflects the data that
		// was just stored.
		SetSubUI(selectTap);
		m_subUI[(int)selectTap].refreshUI();
	}
	
	void ResRecmFriendList(Dictionary<string, object> _data){
		FriendManager.instance.setRecmFriendList(_data);
		SetSubUI(selectTap);
	}
	
	void resFriendInviteList(Dictionary<string, object> _data){
		FriendManager.instance.setIvtFriendList(_data);
		SetSubUI(selectTap);
	}
	#endregion
	
	
	
	void SetSubUI(FriendTap selTap){
		selectTap = selTap;
		int arrayNum = (int)selectTap;
		
		for(int i = 0; i < BtnBackGround.Length; i++){
			// Exactly one background uses the "on" sprite: the one whose index equals the selected
			// tab.
			BtnBackGround[i].SetSprite(arrayNum == i ? selectOnSprite : selectOffSprite);
		}
		
		for(int i = 0; i < m_subUI.Length; i++){
			m_subUI[i].gameObject.SetActive(arrayNum == i);
		}
		
		// The panel is activated before its BringIn is called.
		m_subUI[arrayNum].BringIn();
	}
	
	void TouchExitBtn(){
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		// If there is a previous UI to return to, the screen goes back to it; otherwise it opens
		// the lobby menu.
		if(UIManager.instance.BringIn_Check()){
			UIManager.instance.BringIn_UI(false);
		}else{
			UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
		}
	}
	
	public void UpdateFriendInviteCnt(int _cnt){
		// The badge's parent object is hidden at zero. The text is only rewritten for positive
		// counts, so a hidden badge keeps its last number.
		FriendInviteCntText.transform.parent.gameObject.SetActive(_cnt > 0);
		if(_cnt > 0){
			FriendInviteCntText.text = _cnt.ToString();
		}
	}
}
