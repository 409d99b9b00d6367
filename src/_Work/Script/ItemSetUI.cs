/*
 * Equipment screen for one unit. BringIn reads the unit, slot and item choice from GameData and
 * fills in the unit window, the inventory list and the compare panels. The action button equips,
 * unequips or swaps only in local UnitData and the UserMain inventory. SaveDefaultSlotData
 * snapshots the slots on load and on each unit change. Leaving the screen or switching units with
 * the arrows first compares the slots with that snapshot: if they differ, the slots go to the
 * server, and ReceiveCubeSetting resumes the pending close or switch, recorded in bChangeUnit and
 * btnDir.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSetUI : UIBase 
{

	public UnitInfoWindow unitInfoWindow;
	public UnitInfoTextSetObj unitInfoTextObj;
	public ItemTextSetObj setItemInfo;
	public ItemTextSetObj compareItemInfo;
	public tk2dUIItem actionBtn;
	public tk2dUIItem outBtn;
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;
	public tk2dSprite actionBtnTextImg;

	public ItemSetInvenWindow itemSetInvenWindow;

	private UnitData selectUnitData;
	/// <summary>
	/// Inventory icon currently picked; null means nothing is selected.
	/// </summary>
	public ItemIconObj selectItem{
		get{ 
			return m_SelectItem;
		}
	}
	private ItemIconObj m_SelectItem;

	/// <summary>
	/// Position 0 to 4 of the shown unit within party selectPartyIndex; used only in Item_Set mode.
	/// </summary>
	private int  selectPartyUnitIndex;
	private int selectPartyIndex;


	/// <summary>
	/// Records whether a server reply should finish a unit switch (true) or a close (false).
	/// </summary>
	private bool bChangeUnit = false;

	private enum BtnDir
	{
		Left,
		Right
	}

	private BtnDir btnDir;

	/// <summary>
	/// Set only by the out button, which also releases the UI in closeUI; the plain back path does
	/// not.
	/// </summary>
	private bool bOutBtn = false;

	/// <summary>
	/// Slot entries as they were when the unit was loaded; check_ChangeSlotData compares against
	/// them.
	/// </summary>
	private EquipmentData[] SaveDefaultSlotData;

	void Start () 
	{
		outBtn.OnClick += outBtnUI;
		actionBtn.OnClick += TouchActionBtn;

		// Registers the two buttons with the tutorial system under ids 22 and 23.
		TutoManager.instance.AddTutoBtn(22, actionBtn.gameObject);
		TutoManager.instance.AddTutoBtn(23, outBtn.gameObject);
		// Party arrows work only in Item_Set mode; other modes hide them.
		if(uiInfoType == UI_InfoType.Item_Set)
		{
			leftBtn.OnClick += leftBtnUI;
			rightBtn.OnClick += rightBtnUI;
		}else
		{

			leftBtn.gameObject.SetActive(false);
			rightBtn.gameObject.SetActive(false);

		}
	}

	public override void BringIn()
	{
		base.BringIn ();

		UIManager.instance.hide_TopUI (false);
		UIManager.instance.SetTopUserKind (TopUIType.Cash_Gold);
		UIManager.instance.hide_BotBtn (true);


		equipType = GameData.EquipType;

		// Max counts as no slot chosen, so the screen opens on Sword.
		if(equipType == EquipmentType.Max)
		{

			equipType = EquipmentType.Sword;
		}

		selectUnitData = GameData.selectUnitData;

		// 0 means no inventory item is preselected; otherwise it holds the idx of the equipment to
		// select.
		selectItemIndex = 0;

		if(GameData.selectEquipment != null)
		{

			selectItemIndex = GameData.selectEquipment.idx;
		}

		unitInfoWindow.set_UnitData (selectUnitData, unitItemClickDel);
		unitInfoTextObj.set_UnitData (selectUnitData,GameData.selectEquipment);
		unitInfoWindow.itemIconObjArr [(int)equipType].set_SelectImg (true, CheckImgType.OutLine);



		itemSetInvenWindow.set_EnchantLIst (equipType, listItemClickDel,selectItemIndex);
		itemSetInvenWindow.reset_ItemLevelData (selectUnitData.level);
		set_FirstItemSelect ();
		InitSaveCubeData ();


		if(uiInfoType == UI_InfoType.Item_Set)
		{
		selectPartyIndex = GameData.uiPartyIndex;
		selectPartyUnitIndex = GameData.uiPartyUnitIndex;
		set_UnitChangeArrow ();
		}
	}

	void rightBtnUI()
	{

		bChangeUnit = true;
		btnDir = BtnDir.Right;

		// When the slots changed, the switch is deferred until ReceiveCubeSetting calls
		// rightBtnResult.
		if(check_ChangeSlotData() == false)
		{

			rightBtnResult ();
		}


	}

	void rightBtnResult()
	{

		// Takes the first later party position with a non-zero unit id; from position 1 with 2
		// empty and 3 holding id 57, it moves to 3. If none is found, the same unit is reloaded.
		for(int i = (selectPartyUnitIndex + 1) ; i < 5 ; i ++)
		{

			int id = UserMain.instance.userPartyDataArr [selectPartyIndex].getPartyUnitID (i);

			if(id != 0)
			{

				GameData.selectUnitData = UserMain.instance.get_UnitData (id);

				 selectPartyUnitIndex= i;

				break;
			}

		}


		change_Unit ();
	}

	void leftBtnUI()
	{

		bChangeUnit = true;
		btnDir = BtnDir.Left;

		if(check_ChangeSlotData() == false)
		{

			leftBtnResult ();
		}


	}

	void leftBtnResult()
	{


		// Same search as rightBtnResult, walking toward position 0.
		for(int i = (selectPartyUnitIndex - 1) ; i >= 0  ; i --)
		{

			int id = UserMain.instance.userPartyDataArr [selectPartyIndex].getPartyUnitID (i);

			if(id != 0)
			{

				GameData.selectUnitData = UserMain.instance.get_UnitData (id);

				selectPartyUnitIndex = i;

				break;
			}

		}

		change_Unit ();
	}

	void change_Unit()
	{

		selectUnitData = GameData.selectUnitData;
		unitInfoWindow.set_UnitData (selectUnitData, unitItemClickDel);
		unitInfoTextObj.set_UnitData (selectUnitData,GameData.selectEquipment);
		unitInfoWindow.itemIconObjArr [(int)equipType].set_SelectImg (true, CheckImgType.OutLine);

		itemSetInvenWindow.set_EnchantLIst (equipType, listItemClickDel,selectItemIndex);
		itemSetInvenWindow.reset_ItemLevelData (selectUnitData.level);
		set_FirstItemSelect ();
		// Retakes the snapshot so later comparisons use the new unit's slots.
		InitSaveCubeData ();

		set_UnitChangeArrow ();

	}

	int selectItemIndex;

	void set_UnitChangeArrow()
	{

		bool bRight = false;

		// Each arrow is shown only if at least one occupied position lies on that side.
		for(int i = (selectPartyUnitIndex + 1) ; i < 5 ; i ++)
		{

			int id = UserMain.instance.userPartyDataArr [selectPartyIndex].getPartyUnitID (i);

			if(id == 0)
			{

				continue;
			}
				bRight = true;

		}

		bool bLeft = false;

		for(int i = (selectPartyUnitIndex - 1) ; i >= 0 ; i --)
		{

			int id = UserMain.instance.userPartyDataArr [selectPartyIndex].getPartyUnitID (i);

			if(id == 0)
			{

				continue;
			}
			bLeft = true;

		}

		leftBtn.gameObject.SetActive (bLeft);
		rightBtn.gameObject.SetActive (bRight);
	}

	void TouchActionBtn()
	{

		// An item above the unit's level cannot be equipped; set_ActionBtnImg tints the button to
		// signal this.
		if (get_SelectItemData() != null && get_SelectItemData().tableData.requireLv > selectUnitData.level) {

			return;
		}

		// Three cases: unequip into the inventory (needs free space), equip into an empty slot, or
		// swap, where the old item returns to the inventory first.
		if((get_UnitItem (equipType) != null) && (get_SelectItemData () == null))
		{

			Debug.LogWarning ("get_SelectItemData() == null");

			if(UserMain.instance.checkInventoryMax (false, PopupType.Choise))
			{
				SoundManager.instance.playFxSound (SoundIndex.equip);
			UserMain.instance.addEquipment (selectUnitData.slotData [(int)equipType],false);
			selectUnitData.setEquipmentItem (equipType, null);
			}else
			{
				return;
			}

		}else
		if((get_UnitItem (equipType) == null) && (get_SelectItemData () != null))
		{
			// Units whose unitType is not the default value get PopUpText 57 instead of equipping;
			// the unequip path has no such check.
			if(selectUnitData != null && selectUnitData.unitType != default(UnitType))
			{
				PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[57]);
				return;
			}
			SoundManager.instance.playFxSound (SoundIndex.equip);
			selectUnitData.setEquipmentItem (equipType, get_SelectItemData ());
			UserMain.instance.removeEquipment (get_SelectItemData ());

		}else
		if((get_UnitItem (equipType) != null) && (get_SelectItemData () != null))
		{
			if(selectUnitData != null && selectUnitData.unitType != default(UnitType))
			{
				PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[57]);
				return;
			}
			SoundManager.instance.playFxSound (SoundIndex.equip);
			UserMain.instance.addEquipment (selectUnitData.slotData [(int)equipType],false);
			selectUnitData.setEquipmentItem (equipType, get_SelectItemData ());
			UserMain.instance.removeEquipment (get_SelectItemData ());

		}else
		{
			return;
		}


		// The changes stay local; the server only hears of them when check_ChangeSlotData runs on
		// leave or unit switch.
		selectUnitData.reset_UnitData(false);
		update_Data ();

	}



	void update_Data()
	{

		unitInfoWindow.set_UnitData (selectUnitData, unitItemClickDel);
		unitInfoTextObj.set_UnitData (selectUnitData,null);
		unitInfoWindow.itemIconObjArr [(int)equipType].set_SelectImg (true, CheckImgType.OutLine);

		// The list is refreshed because the inventory just gained or lost items;
		// set_FirstItemSelect then reselects by selectItemIndex.
		itemSetInvenWindow.AllUpdateListItem ();
		itemSetInvenWindow.listUpdate ();
		set_FirstItemSelect ();

	}



	void InitSaveCubeData()
	{
		SaveDefaultSlotData = null;
		// Six entries, matching the six real slots sent by SendCubeUnitSetting.
		SaveDefaultSlotData = new EquipmentData[6];

		for(int i = 0 ; i < selectUnitData.slotData.Length ; i ++)
		{
			SaveDefaultSlotData [i] = selectUnitData.slotData [i];
		}


	}


	void set_FirstItemSelect()
	{
		
		if(selectItemIndex == 0)
		{
		set_SelectInvenItem (null);
		}else
		{
		
		set_SelectInvenItem (itemSetInvenWindow.get_EnchantIcon (selectItemIndex));
		
		}
	}


	void set_SelectInvenItem(ItemIconObj _selObj)
	{

		// An icon without item data is rejected so the panels never show an empty selection.
		if((_selObj != null) && (_selObj.itemData == null))
		{
			Debug.LogError ("Empty ItemData Select Event");
			return;
		}

		// Tapping the selected icon again clears the selection through a recursive call with null.
		if((selectItem == _selObj) && (selectItem != null))
		{

			set_SelectInvenItem (null);

			return;
		}


		if(selectItem != null)
		{

		selectItem.set_SelectImg (false, CheckImgType.OutLine);
		}
		m_SelectItem = _selObj;


		if(selectItem != null)
		{
		selectItem.set_SelectImg (true, CheckImgType.OutLine);

		}

		// The two panels get the same pair in opposite order, so each shows one item against the
		// other.
		setItemInfo.set_Data (ItemInfoType.SetItemUI, get_UnitItem (equipType), get_SelectItemData (), equipType, selectUnitData.level);

		compareItemInfo.set_Data (ItemInfoType.SetItemUI, get_SelectItemData (), get_UnitItem (equipType), equipType, selectUnitData.level);

        unitInfoTextObj.set_ItemStat(get_SelectItemData());

		set_ActionBtnImg ();

	}

	public GameObject ItemActionEffect;
	private EquipmentData get_SelectItemData()
	{
		if(selectItem == null)
		{
			return null;
		}
		return selectItem.itemData;
	}

	private void set_ActionBtnImg()
	{
		// The four combinations of equipped item and selected item each pick a label: equip,
		// unequip, swap or none.
		if((get_UnitItem (equipType) == null) && (get_SelectItemData () != null))
		{
			actionBtnTextImg.SetSprite ("ButtonText_24");
			ItemActionEffect.SetActive(true);
		}else if((get_UnitItem (equipType) != null) && (get_SelectItemData () == null))
		{
			actionBtnTextImg.SetSprite ("ButtonText_57");
			ItemActionEffect.SetActive(false);
		}else if((get_UnitItem (equipType) != null) && (get_SelectItemData () != null))
		{
			actionBtnTextImg.SetSprite ("ButtonText_23");

			ItemActionEffect.SetActive(true);
		}else if((get_UnitItem (equipType) == null) && (get_SelectItemData () == null))
		{
			actionBtnTextImg.SetSprite ("ButtonText_25");
			ItemActionEffect.SetActive(false);
		}else
		{
			Debug.LogError ("Unkown Case ??");
			ItemActionEffect.SetActive(false);
		}

		if (get_SelectItemData () != null && get_SelectItemData ().tableData.requireLv > selectUnitData.level) {

			actionBtnTextImg.color = DefineClass.OverLevelColor;
		}else
		{
			actionBtnTextImg.color = Color.white;

		}
	}

	/// <summary>
	/// Returns null, with a logged error, when the unit or its slots are missing, so callers treat
	/// that as an empty slot.
	/// </summary>
	EquipmentData get_UnitItem (EquipmentType type)
	{

		if(selectUnitData == null)
		{
			Debug.LogError ("selectUnitData == null");
			return null;
		}

		if(selectUnitData.slotData == null)
		{
			Debug.LogError ("selectUnitData.slotData == null");
			return null;

		}
		return selectUnitData.slotData [(int)type];
	}


	EquipmentType equipType;
	void unitItemClickDel(ItemIconObj obj)
	{

		// Clicking the slot already shown does nothing; choosing another slot clears the item
		// selection and its GameData entry.
		if(obj.equipType == equipType)
		{
			return;
		}else
		{

		unitInfoWindow.itemIconObjArr [(int)equipType].set_SelectImg (false, CheckImgType.OutLine);

		selectItemIndex = 0;

		equipType = obj.equipType;
			GameData.selectEquipment = null;
		unitInfoWindow.itemIconObjArr [(int)equipType].set_SelectImg (true, CheckImgType.OutLine);



		itemSetInvenWindow.set_EnchantLIst (equipType, listItemClickDel,selectItemIndex);
			itemSetInvenWindow.reset_ItemLevelData (selectUnitData.level);
		set_FirstItemSelect ();

		}
	}

	void listItemClickDel(ItemIconObj obj)
	{

		set_SelectInvenItem (obj);

	}




    bool bClose = false;

	public override void  backPopUp()
	{
        // Once the out button has released the UI, further back events are ignored.
        if (bClose) return;

        // Marks the pending action as a close, so a server reply calls closeUI.
        bChangeUnit = false;
			if(check_ChangeSlotData() == false)
			{
				closeUI ();
			}

	}



	void outBtnUI()
	{
		bOutBtn = true;
		backPopUp ();
	}



	void closeUI()
	{

		// The base handler runs first; only the out path then releases the UI before BringIn_UI.
		base.backPopUp ();
		if(bOutBtn)
		{
            bClose = true;
			UIManager.instance.release_UI (SoundIndex.menu_button_1);
		}

		UIManager.instance.BringIn_UI ();


	}

	bool check_ChangeSlotData()
	{

		// Stops at the first differing slot, sends the update, and returns true so the caller
		// waits for the reply instead of acting.
		for(int i = 0 ; i < SaveDefaultSlotData.Length ; i ++)
		{

			if(SaveDefaultSlotData [i] != selectUnitData.slotData [i])
			{

				SendCubeUnitSetting ();
				return true;
			}

		}

		return false;

	}



	void SendCubeUnitSetting()
	{



		// Eight entries: the first six hold each slot's equipment idx, or 0 for an empty slot or
		// idx not above 0, and the last two are always 0; a sword-only unit sends its sword idx
		// followed by seven zeros.
		int[] unitArtIdxArr = new int[8];

		for(int i = 0 ; i < unitArtIdxArr.Length ; i ++)
		{

			if(i < 6)
			{
				if(selectUnitData.slotData [i] != null && selectUnitData.slotData [i].idx > 0)
				{
					unitArtIdxArr [i] = selectUnitData.slotData [i].idx;

				}else
				{
					unitArtIdxArr [i] = 0;
				}
			}else
			{
				unitArtIdxArr [i] = 0;
			}

		}

		NetManager.instance.SendChgMonArtLst(selectUnitData,unitArtIdxArr , ReceiveCubeSetting);


	}

	void ReceiveCubeSetting(Dictionary<string, object> _data)
	{


		// A non-zero ResultCode shows an alert with the request name and code, and neither the
		// close nor the unit switch is resumed.
		if(JsonDecode.toInt("ResultCode",_data) != 0)
		{
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14],NetRequest.ChgMonArtLst,JsonDecode.toInt("ResultCode",_data) ));

		}else
		{

			selectUnitData.resetEquipmentIDX();

			Dictionary<string, object> ArtLst = (Dictionary<string, object>)JsonDecode.toDic("ArtLst",_data);


			List<object> artLstData = JsonDecode.toList ("Data", ArtLst);

			// Each entry is a list of [artIdx, equipIdx]; for a positive artIdx, the matching
			// owned equipment gets that idx.
			for (int i = 0; i < artLstData.Count; i++) 
			{
				List<object> artData = (List<object>)artLstData[i];

				int artIdx   = System.Convert.ToInt32(artData[0]);

				if(artIdx > 0)
				{
					int equipIdx = System.Convert.ToInt32(artData[1]);

					EquipmentData newEquipData = UserMain.instance.find_EquipmentData(equipIdx);

					if(newEquipData != null)
					{
						newEquipData.updateIDX(artIdx);
					}else
					{
						Debug.LogError("ArtList Error");
					}
				}
			}

			// Finishes the action that triggered the sync: close, or a move in the direction
			// stored in btnDir.
			if(bChangeUnit == false)
			{
				closeUI ();

			}else
			{
				if(btnDir == BtnDir.Left)
				{
					leftBtnResult ();
				}else
				{

					rightBtnResult ();
				}
			}
		}


	}
}
