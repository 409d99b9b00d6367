// The item screen (UI_InfoType.Item_Main, view K_UI/ItemUI/ItemUI): the bag (ItemInvenWindow) in four modes - the list with
// the item info, upgrade (ArtRef), composite (ArtSnts) and sell (SaleItem) - and the equip button to the equip screen (Item_Set).
using UnityEngine;
using System.Collections.Generic;

public class ItemUI : UIBase
{
	public ItemInvenWindow itemInvenWindow;
	public ItemInfoWindow itemInfoWindow;
	public ItemUpgradeSubWindow upgradeWindow;
	public ItemCompositeSubWindow compositeWindow;
	public ItemSellSubWindow sellWindow;

	// the mode buttons, in ItemInvenType's order: upgrade, composite, inventory, sell
	public tk2dUIItem[] modeBtn;
	public tk2dUIItem equipBtn;
	public tk2dUIItem outBtn;

	private ItemInvenType invenType = ItemInvenType.Inventory;
	private ItemIconObj selectIcon;

	void Start()
	{
		outBtn.OnClick += TouchOut;
		equipBtn.OnClick += TouchEquip;
		upgradeWindow.upgradeBtn.OnClick += TouchUpgrade;
		compositeWindow.compositeBtn.OnClick += TouchComposite;
		sellWindow.sellBtn.OnClick += TouchSell;
		for(int i = 0; i < modeBtn.Length; i++)
		{
			modeBtn[i].OnClickUIItem += TouchModeBtn;
		}

		TutoManager.instance.AddTutoBtn(21, equipBtn.gameObject);
	}

	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold);
		UIManager.instance.hide_BotBtn(true);

		if(!m_bInit)
		{
			m_bInit = true;
			compositeWindow.set_SubwindowClickDel(TouchCompositeIcon);
			itemInvenWindow.set_EnchantLIst(TouchItemIcon, ChangeItemPage);
		}else{
			// back from the equip screen: the items it moved
			itemInvenWindow.refreshValue();
		}
		set_Mode(invenType);
	}

	// a bag slot bought (UIManager.refreshMenuControl)
	public override void refreshValue()
	{
		itemInvenWindow.refreshValue();
	}

	public override void backPopUp()
	{
		itemInvenWindow.Release();
		UserMain.instance.reset_EquipmentData();
		GameData.SellEnchantCubeIdxList.Clear();
		UIManager.instance.SetTopUserKind(TopUIType.Default);
		UIManager.instance.hide_BotBtn(false);

		base.backPopUp();
	}

	void TouchOut()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);

		if(UIManager.instance.BringIn_Check())
			UIManager.instance.BringIn_UI();
		else
			UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
	}

	void TouchModeBtn(tk2dUIItem _btn)
	{
		for(int i = 0; i < modeBtn.Length; i++)
		{
			if(modeBtn[i] == _btn && (ItemInvenType)i != invenType)
			{
				SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
				set_Mode((ItemInvenType)i);
			}
		}
	}

	// a mode starts with nothing chosen, all the bag shown, and only its own window
	void set_Mode(ItemInvenType _type)
	{
		invenType = _type;
		itemInvenWindow.set_InvenType(invenType);
		itemInvenWindow.reset_Select();
		itemInvenWindow.updateSort(false);
		select_Item(null);
		GameData.SellEnchantCubeIdxList.Clear();

		upgradeWindow.gameObject.SetActive(invenType == ItemInvenType.Upgrade);
		compositeWindow.gameObject.SetActive(invenType == ItemInvenType.Composite);
		sellWindow.gameObject.SetActive(invenType == ItemInvenType.Sell);
		equipBtn.gameObject.SetActive(invenType == ItemInvenType.Inventory);

		// a window makes its item icons when shown
		switch(invenType)
		{
		case ItemInvenType.Upgrade:
			upgradeWindow.failImgTr.gameObject.SetActive(false);
			upgradeWindow.set_MainItem(null);
			upgradeWindow.set_UpgradeMatSelect(null);
			break;
		case ItemInvenType.Composite:
			compositeWindow.compositeItemList.Clear();
			compositeWindow.refresh_CompositeItem();
			break;
		case ItemInvenType.Sell:
			sellWindow.setSell();
			break;
		}
	}

	// the bag's page turned: the item info of the page left closes
	void ChangeItemPage(int _prevIndex, int _index)
	{
		select_Item(null);
	}

	// a bag item tapped; null from the sort buttons, no item in an empty slot
	void TouchItemIcon(ItemIconObj _obj)
	{
		if(_obj == null || _obj.itemData == null)
		{
			select_Item(null);
			return;
		}

		switch(invenType)
		{
		case ItemInvenType.Inventory:
			select_Item(_obj);
			break;
		case ItemInvenType.Upgrade:
			select_UpgradeItem(_obj);
			break;
		case ItemInvenType.Composite:
			select_CompositeItem(_obj.itemData);
			break;
		case ItemInvenType.Sell:
			_obj.updateSellMark();
			sellWindow.setSell();
			break;
		}
	}

	// the list: the item chosen and its info, over it
	void select_Item(ItemIconObj _obj)
	{
		if(selectIcon != null)
			selectIcon.set_SelectImg(false, CheckImgType.OutLine);

		selectIcon = _obj;
		itemInfoWindow.setEquipmentData(_obj, null);
		if(_obj == null)
			return;

		_obj.set_SelectImg(true, CheckImgType.OutLine);
		// the window hangs from its top left; its arrow (bottom middle) points at the item
		Vector3 pos = _obj.transform.position;
		itemInfoWindow.transform.position = new Vector3(pos.x - itemInfoWindow.wid / 2, pos.y + itemInvenWindow.itemHei / 2 + itemInfoWindow.hei, itemInfoWindow.transform.position.z);
	}

	// upgrade: the first item chosen is upgraded, the next one of its kind (raid or not) is the material; one chosen again leaves
	void select_UpgradeItem(ItemIconObj _obj)
	{
		EquipmentData mainItem = upgradeWindow.mainTargetItemData;
		EquipmentData matItem = upgradeWindow.selectMatItemData;

		if(mainItem == null)
		{
			_obj.set_SelectImg(true, CheckImgType.OutLine);
			upgradeWindow.set_MainItem(_obj.itemData);
			itemInvenWindow.EquipmentKindSort(_obj.itemData.tableData.bRaidItem, true, false);
		}
		else if(_obj.itemData == mainItem)
		{
			itemInvenWindow.reset_Select();
			upgradeWindow.set_MainItem(null);
			upgradeWindow.set_UpgradeMatSelect(null);
			itemInvenWindow.updateSort(true);
		}
		else if(_obj.itemData.tableData.bRaidItem == mainItem.tableData.bRaidItem)
		{
			if(matItem != null)
				itemInvenWindow.get_ItemIcon(matItem).set_SelectImg(false, CheckImgType.Check);
			upgradeWindow.set_UpgradeMatSelect(_obj.itemData == matItem ? null : _obj.itemData);
			_obj.set_SelectImg(_obj.itemData != matItem, CheckImgType.Check);
		}
		upgradeWindow.failImgTr.gameObject.SetActive(false);
	}

	// composite: up to three items of one kind (raid or not); one chosen again, in the bag or in the window, leaves
	void select_CompositeItem(EquipmentData _data)
	{
		List<EquipmentData> matList = compositeWindow.compositeItemList;
		bool bSelect = !compositeWindow.check_AlreadyCompositeList(_data);
		if(bSelect && (matList.Count >= 3 || (matList.Count > 0 && matList[0].tableData.bRaidItem != _data.tableData.bRaidItem)))
			return;

		if(bSelect)
			compositeWindow.add_CompositeItem(_data);
		else
			compositeWindow.remove_CompositeItem(_data);
		itemInvenWindow.get_ItemIcon(_data).set_SelectImg(bSelect, CheckImgType.Check);

		if(matList.Count == 0)
			itemInvenWindow.updateSort(true);
		else if(bSelect && matList.Count == 1)
			itemInvenWindow.EquipmentKindSort(_data.tableData.bRaidItem, true, false);
	}

	void TouchCompositeIcon(ItemIconObj _obj)
	{
		if(_obj.itemData != null)
			select_CompositeItem(_obj.itemData);
	}

	// the equip screen, on the item chosen (its slot) and the party's unit
	void TouchEquip()
	{
		EquipmentData item = (selectIcon == null) ? null : selectIcon.itemData;
		GameData.selectEquipment = item;
		GameData.EquipType = (item == null) ? EquipmentType.Max : (EquipmentType)item.itemType;

		PartyData party = UserMain.instance.userPartyDataArr[GameData.uiPartyIndex];
		int unitID = party.getPartyUnitID(GameData.uiPartyUnitIndex);
		for(int i = 0; unitID == 0 && i < (int)MemberIndex.MAX; i++)
		{
			unitID = party.getPartyUnitID(i);
			GameData.uiPartyUnitIndex = i;
		}
		GameData.selectUnitData = UserMain.instance.get_UnitData(unitID);

		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.Item_Set, SoundIndex.menu_button_1);
	}

	void TouchUpgrade()
	{
		if(upgradeWindow.mainTargetItemData == null || upgradeWindow.selectMatItemData == null)
		{
			PopUpManager.instance.addAlertPopDialog(TextData.EquipmentText[0]);
			return;
		}
		if(!UserMain.instance.checkPlayerPoint(MoneyType.Game, upgradeWindow.upgradeGold))
			return;

		// 0: an item of the bag, worn by no unit
		NetManager.instance.SendUpgradeEquipment(0, upgradeWindow.mainTargetItemData.idx, upgradeWindow.selectMatItemData.idx, ReceiveUpgrade);
	}

	void ReceiveUpgrade(Dictionary<string, object> _data)
	{
		if(!check_Reply(_data, NetRequest.ArtRef))
			return;

		EquipmentData mainItem = upgradeWindow.mainTargetItemData;
		UserMain.instance.removeEquipment(upgradeWindow.selectMatItemData);

		bool bSuccess = JsonDecode.toInt("ArtRefFlg", _data) == 1;
		if(bSuccess)
		{
			mainItem.upgrade_RefCnt(JsonDecode.toInt("ArtRef", _data));
			MissionManager.instance.MissionCntCheck(MissionType.ArtRef, mainItem.RefCnt);
		}
		MissionManager.instance.AddMissionCntCheck(MissionType.ArtRefCnt, 1);
		MissionManager.instance.AddDateMissionCntCheck(DateMissionType.ArtRefCnt, 1);
		SoundManager.instance.playFxSound(bSuccess ? SoundIndex.equip_success : SoundIndex.equip_fail);

		itemInvenWindow.refreshValue();
		itemInvenWindow.EquipmentKindSort(mainItem.tableData.bRaidItem, true, false);
		upgradeWindow.set_MainItem(mainItem);
		upgradeWindow.set_UpgradeMatSelect(null);
		upgradeWindow.failImgTr.gameObject.SetActive(!bSuccess);
	}

	void TouchComposite()
	{
		if(compositeWindow.matCount < 3)
		{
			PopUpManager.instance.addAlertPopDialog(TextData.EquipmentText[1]);
			return;
		}
		if(!UserMain.instance.checkPlayerPoint(MoneyType.Game, compositeWindow.compositeGold))
			return;

		List<EquipmentData> matList = compositeWindow.compositeItemList;
		NetManager.instance.SendCompositeEquipment(matList[0].idx, matList[1].idx, matList[2].idx, ReceiveComposite);
	}

	void ReceiveComposite(Dictionary<string, object> _data)
	{
		if(!check_Reply(_data, NetRequest.ArtSnts))
			return;

		List<EquipmentData> matList = compositeWindow.compositeItemList;
		for(int i = 0; i < matList.Count; i++)
		{
			UserMain.instance.removeEquipment(matList[i]);
		}
		matList.Clear();
		compositeWindow.refresh_CompositeItem();

		// the new item, a row of the bag's list
		List<object> artList = JsonDecode.toList("Data", (Dictionary<string, object>)JsonDecode.toDic("ArtLst", _data));
		EquipmentData newItem = new EquipmentData((List<object>)artList[0]);
		newItem.MissionItemGetCheck();
		UserMain.instance.addEquipment(newItem, true);
		itemInvenWindow.refreshValue();

		GameData.selectEquipment = newItem;
		UIManager.instance.addUIMenu(UI_InfoType.Item_GetResultUI, SoundIndex.equip_success);
	}

	void TouchSell()
	{
		if(GameData.SellEnchantCubeIdxList.Count == 0)
			return;

		PopupData popData = new PopupData(PopupType.Choise | PopupType.PointShow, TextData.ShopText[36], TextData.ShopText[37], SellCheck);
		popData.pointType = MoneyType.Game;
		popData.point = sellWindow.sellGold;
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);
	}

	void SellCheck(PopResult _result, object _param)
	{
		if(_result == PopResult.Yes)
			NetManager.instance.SendSellEnchantCube(GameData.SellEnchantCubeIdxList, ReceiveSell);
	}

	void ReceiveSell(Dictionary<string, object> _data)
	{
		if(!check_Reply(_data, NetRequest.SaleItem))
			return;

		for(int i = 0; i < GameData.SellEnchantCubeIdxList.Count; i++)
		{
			UserMain.instance.removeEquipment(GameData.SellEnchantCubeIdxList[i]);
		}
		GameData.SellEnchantCubeIdxList.Clear();
		itemInvenWindow.refreshValue();
		sellWindow.setSell();
		SoundManager.instance.playFxSound(SoundIndex.menu_sell);
	}

	// a reply: its error's alert, else the gold it leaves the player (ItTp, ItNum)
	bool check_Reply(Dictionary<string, object> _data, NetRequest _request)
	{
		int resultCode = JsonDecode.toInt("ResultCode", _data);
		if(resultCode != 0)
		{
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], _request, resultCode));
			return false;
		}
		UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt("ItTp", _data), JsonDecode.toLong("ItNum", _data));
		return true;
	}
}
