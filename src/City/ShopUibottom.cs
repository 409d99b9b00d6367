/*
 * Bottom shop menu with four section buttons and an exit button. SetMenuIndex marks the current
 * section, and touching that section's button does nothing. The other buttons release the current
 * UI and open their shop screen; the unit shop first fetches its list from the server when
 * TableDataManager asks for it. RefreshShopEventIcon mirrors UserMain's first-purchase flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUibottom : MonoBehaviour {

	public tk2dUIItem		RandUnit_Btn		= null;
	public tk2dUIItem		UnitBuy_Btn			= null;
	public tk2dUIItem		CashBuy_Btn			= null;
	public tk2dUIItem		GoldBuy_Btn			= null;
	public tk2dUIItem		MenuOut_Btn			= null;

	public tk2dSlicedSprite[]	BtnBackImage	= null;
	public tk2dSprite[]			BtnTextImage	= null;

	public GameObject			ShopEventIcon	= null;

	/// <summary>
	/// Stays -1 until SetMenuIndex runs, so no button is ignored before then.
	/// </summary>
	int SelectIndex = -1;
	// Use this for initialization
	void Start () {

		RandUnit_Btn.OnClick += TouchRandUnitBtn;
		UnitBuy_Btn.OnClick += TouchUnitBuyBtn;
		CashBuy_Btn.OnClick += TouchCashBuyBtn;
		GoldBuy_Btn.OnClick += TouchGoldBuyBtn;
		MenuOut_Btn.OnClick += TouchMenuOut;
		
		// 튜토리얼 버튼 등록
		TutoManager.instance.AddTutoBtn(32, MenuOut_Btn.gameObject);
		
		// Sets the badge when the menu is created; ShopCashBuyListUI.refreshValue updates it
		// later.
		RefreshShopEventIcon();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetMenuIndex(int _index)
	{
		SelectIndex = _index;
		BtnBackImage[_index].SetSprite("Button_117X87_01_on");
		// Text sprites are numbered from 3, so index 2 shows Shop_Text_05_on.
		BtnTextImage[_index].SetSprite(string.Format("Shop_Text_0{0}_on",3+_index));
	}

	void TouchRandUnitBtn()
	{
		if(SelectIndex == 0) return;
		
		UIManager.instance.release_UI(SoundIndex.NONE);
		UIManager.instance.addUIMenu(UI_InfoType.RandUnit_Shop, SoundIndex.menu_button_1);
	}

	void TouchUnitBuyBtn()
	{
		if(SelectIndex == 1) return;

		// When SendDateCheck is true, the list is fetched and loaded before the screen opens;
		// otherwise the already loaded table is used.
		if(TableDataManager.instance.SendDateCheck())
			NetManager.instance.SendMonBuyLst(ReceiveMonBuyLst) ;
		else
			MoveUnitBuyList();
	}
	
	void ReceiveMonBuyLst(Dictionary<string, object> _data)
	{
		int resultCode = JsonDecode.toInt("ResultCode", _data);
		if(resultCode != 0)
		{
			PopUpManager.instance.addNetworkAlertPopDialog( string.Format(TextData.PopUpText[14], NetRequest.MonBuyLst, resultCode) );
		}
		else
		{
			// Stores the event end time, then loads the Data list inside MonBuyLst as the unit buy
			// table.
			TableDataManager.instance.SetBuyUnitTimer(JsonDecode.toString("Event_Etime",_data));
			Dictionary<string, object> revData = (Dictionary<string,object>)_data["MonBuyLst"] ;
			List<object> list = JsonDecode.toList("Data", revData) ;
			TableDataManager.instance.loadUnitBuyListTable(list) ;

			MoveUnitBuyList();
		}
	}
	void MoveUnitBuyList()
	{
		UIManager.instance.release_UI(SoundIndex.NONE);
		UIManager.instance.addUIMenu(UI_InfoType.UnitBuy_Shop, SoundIndex.menu_button_1);
	}
	
	void TouchCashBuyBtn()
	{
		if(SelectIndex == 2) 
			return;

		UIManager.instance.release_UI(SoundIndex.NONE);
		UIManager.instance.addUIMenu(UI_InfoType.CashBuy_Shop, SoundIndex.menu_button_1);
	}
	
	void TouchGoldBuyBtn()
	{
		if(SelectIndex == 3) 
			return;

		UIManager.instance.release_UI(SoundIndex.NONE);
		UIManager.instance.addUIMenu(UI_InfoType.GoldBuy_Shop, SoundIndex.menu_button_1);
	}

	void TouchMenuOut()
	{
		UIManager.instance.release_UI(SoundIndex.NONE);

		// When BringIn_Check reports true, BringIn_UI(false) is called; otherwise the lobby menu
		// opens.
		if(UIManager.instance.BringIn_Check())
		{
			UIManager.instance.BringIn_UI(false);
		}
		else
		{
			UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
		}
	}

	/// <summary>
	/// 첫쏙 이벤트 아이콘 갱신
	/// </summary>
	public void RefreshShopEventIcon()
	{
		ShopEventIcon.SetActive(UserMain.instance.FirstBuyFlg);
	}
}
