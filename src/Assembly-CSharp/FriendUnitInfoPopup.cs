/*
 * Shows a friend's unit from FriendManager.selectUnitData in two info windows and a comparison
 * panel. Picking an equipment slot in the unit window calls EquipmentItemSelectDel, which shows
 * that item in the comparison panel and in a selected-item icon. The icon is created from a prefab
 * on the first BringIn and reused after that.
 */
using UnityEngine;

public class FriendUnitInfoPopup : UIBase {

	public UnitInfoWindow unitInfoWindow;
	public UnitStatInfoWindow unitStatInfoWindow;
	public ItemTextSetObj compareItemInfo;

	public Transform m_selectItemTrans;
	private ItemIconObj m_SelectItem;
	public ItemIconObj selectItem{ get { return m_SelectItem; } }

	public override void BringIn () {
		base.BringIn ();
		
		// With no selected unit, the popup opens without filling any window.
		if(FriendManager.instance.selectUnitData == null){
			Debug.LogError("UnitInfoPopup : GameData.selectUnitData is Null");
			return;
		}
		
		GameObject tempObj;
		
		unitInfoWindow.set_UnitData(FriendManager.instance.selectUnitData, EquipmentItemSelectDel);
		unitStatInfoWindow.set_UnitData(FriendManager.instance.selectUnitData);
		// On the very first BringIn the selected-item icon does not exist yet, so
		// get_SelectItemData returns null here.
		compareItemInfo.set_Data(ItemInfoType.FriendViewUI, get_SelectItemData(), get_UnitItem(equipType), equipType);
		
		if(m_SelectItem == null){
			tempObj = MonoBehaviour.Instantiate(Resources.Load("K_UI/ListItem/ItemIconObj")) as GameObject;
			tempObj.transform.parent = m_selectItemTrans;
			tempObj.transform.localPosition = new Vector3(0, 0, -1);
			tempObj.transform.localScale = Vector3.one;
			
			m_SelectItem = tempObj.GetComponent<ItemIconObj>();
			// The new icon starts empty until an equipment slot is picked.
			m_SelectItem.set_EquipmentData(null);
		}
	}
	
	public tk2dUIItem closeBtn;
	private EquipmentType equipType;
	
	void Start () {
		closeBtn.OnClick += closeBtnUI;
	}
	
	void closeBtnUI (){
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		
		// Called without an argument, in contrast to the friend screen's exit, which passes false.
		UIManager.instance.BringIn_UI();
	}
	
	void EquipmentItemSelectDel(ItemIconObj obj){
		// The picked item is passed as both arguments, so the panel compares the item with itself
		// rather than with another slot.
		compareItemInfo.set_Data(ItemInfoType.FriendViewUI, obj.itemData, obj.itemData, equipType);
		m_SelectItem.set_EquipmentData(obj.itemData);
		
	}
	
	
	EquipmentData get_SelectItemData(){
		if(selectItem == null)
			return null;
		return selectItem.itemData;
	}
	EquipmentData get_UnitItem(EquipmentType type){
		if(FriendManager.instance.selectUnitData == null){
			Debug.LogError("selectUnitData == null");
			return null;
		}
		
		if(FriendManager.instance.selectUnitData.slotData == null){
			Debug.LogError("selectUnitData.slotData == null");
			return null;
		}
		// The equipment type's numeric value is used directly as the slot index.
		return FriendManager.instance.selectUnitData.slotData[(int)type];
	}
}
