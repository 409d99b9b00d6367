/*
 * Shows a newly obtained equipment item. BringIn instantiates an ItemIconObj for
 * GameData.selectEquipment under itemObjTr, passes it to the info window, places the window above
 * infoWindowCenterTr and collapses the panel to zero scale. Start springs the panel from zero to
 * full size over 0.5 s, and the OK button releases the UI.
 */
using UnityEngine;

public class GetItemResultUI : UIBase
{
	public Transform mainObjTr;
	public tk2dUIItem okBtn;
	public Transform itemObjTr;
	public ItemInfoWindow itemInfoWindow;
	public Transform infoWindowCenterTr;

	ItemIconObj itemIconObj;

	EquipmentData getItem;

	public override void BringIn()
	{
		base.BringIn();
		getItem = GameData.selectEquipment;
		GameObject getObj = Instantiate(Resources.Load("K_UI/ListItem/ItemIconObj")) as GameObject;
		getObj.transform.parent = itemObjTr;
		getObj.transform.localPosition = Vector3.zero;
		itemIconObj = getObj.GetComponent<ItemIconObj>();
		itemIconObj.set_EquipmentData(getItem);
		itemInfoWindow.setEquipmentData(itemIconObj, null);

		set_InfoWindowPos();

		mainObjTr.transform.localScale = Vector3.zero;
	}

	void set_InfoWindowPos()
	{
		// Sets the window half its height above the anchor and puts its arrow at the bottom edge;
		// with a hei of 200, the window sits 100 above the anchor and the arrow at -100 in window
		// space.
		itemInfoWindow.transform.localPosition = new Vector3(infoWindowCenterTr.transform.localPosition.x
			, infoWindowCenterTr.transform.localPosition.y + itemInfoWindow.hei / 2
			, infoWindowCenterTr.transform.localPosition.z);
		itemInfoWindow.arrowImg.transform.localPosition = new Vector3(0, -itemInfoWindow.hei / 2, -1);
	}

	void Start()
	{
		AnimateScale.Do(mainObjTr.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 0.5f);
		okBtn.OnClick += okBtnUI;
	}

	void okBtnUI()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
	}

	void Update()
	{

	}
}
