/*
 * Shows details for GameData.selectUnitData, the stat and skill windows, and the equipped item the
 * user picks. BringIn recomputes the unit and fills the three windows, logging an error and
 * stopping if no unit is selected. Item icon clicks toggle a single selection, and set_ItemInfo
 * refreshes and positions the item window.
 */
using UnityEngine;

public class UnitInfoPopup : UIBase
{
	
	public UnitInfoWindow	unitInfoWindow;
	public UnitStatInfoWindow unitStatInfoWindow;
	public UnitSkillInfoWindow	unitSkillInfoWindow;
	public ItemInfoWindow		itemInfoWindow;
	public tk2dUIItem			closeBtn;

	ItemIconObj	m_SelectItemObj;

	public TipTextScorll TipText;
	
	public override void BringIn()
	{
		base.BringIn();

        TipText.SetText(TextData.PopUpText[39]);

		if(GameData.selectUnitData == null)
		{
			Debug.LogError("UnitInfoPopup : GameData.selectUnitData is Null");
			return;
		}
		
		GameData.selectUnitData.reset_UnitData(false);
		
		unitInfoWindow.set_UnitData(GameData.selectUnitData, ItemIconClickDel);
		unitStatInfoWindow.set_UnitData(GameData.selectUnitData);
		unitSkillInfoWindow.set_UnitData(GameData.selectUnitData);
	}

	void ItemIconClickDel(ItemIconObj obj)
	{
		if(m_SelectItemObj != null)
		{
			m_SelectItemObj.set_SelectImg(false, CheckImgType.OutLine);
		}

		// Clicking the selected icon again clears the selection, so the item window gets null.
		if(m_SelectItemObj != obj)
		{
			m_SelectItemObj = obj;
			m_SelectItemObj.set_SelectImg(true, CheckImgType.OutLine);
		}
		else
		{
			m_SelectItemObj = null;
		}
		
		set_ItemInfo();
	}

	public void set_ItemInfo()
	{
		itemInfoWindow.setEquipmentData(m_SelectItemObj, null);
		set_ItemInfoPos(m_SelectItemObj);
	}

	void Start()
	{
		closeBtn.OnClick += closeBtnUI;
		
		TutoManager.instance.AddTutoBtn(13, closeBtn.gameObject);
	}

	void closeBtnUI()
	{
		UIManager.instance.release_UI();
	}

	void Update()
	{
	
	}

	void set_ItemInfoPos(ItemIconObj itemObj)
	{
		// Applies only when an icon is selected, the item window is active and the item belongs to
		// the unit.
		if(itemObj != null && itemInfoWindow.bActive && itemObj.bUnitItem)
		{
			itemInfoWindow.transform.position = unitInfoWindow.transform.position;
			
			// Shifts the window left by half its width and up by half its height from the info
			// window's position, then sets z to -300. With wid 400 and hei 300 at local (0,0), it
			// lands at (-200, 150, -300).
			float x = itemInfoWindow.transform.localPosition.x - itemInfoWindow.wid/2;
			float y = itemInfoWindow.transform.localPosition.y + itemInfoWindow.hei/2;
			float z = -300;
			itemInfoWindow.transform.localPosition = new Vector3(x, y, z);
			
			itemInfoWindow.arrowImg.gameObject.SetActive(false);
		}
	}
}
