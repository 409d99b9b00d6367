/*
 * Fills a text panel for one equipment item. It shows an icon created once under itemIconTr, a
 * sprite for the equipment slot, the grade-coloured name, the main stat and up to five option
 * rows. When compare data is given, stats are tinted with the high or low colour against it.
 */
using UnityEngine;

public class ItemTextSetObj : MonoBehaviour {
	public TextMesh itemName;
	public TextMesh mainTitleText;
	public TextMesh mainStatText;
	public TextMesh classNameText;
	
	public TextMesh[] optionTitleText;
	public TextMesh[] optionStatText;

	private ItemIconObj itemIconObj;
	public Transform itemIconTr;

	public tk2dSprite itemTypeImg;

	private EquipmentData itemData;
	private EquipmentData compareData;
	
	public void set_Data (ItemInfoType _infoType, EquipmentData _itemData) {
		// Passing EquipmentType.Max skips the slot sprite, and there is no compare data, so every
		// stat stays white.
		set_Data(_infoType, _itemData, null, EquipmentType.Max);
	}

	public void set_Data (ItemInfoType _infoType, EquipmentData _itemData, EquipmentData _compareData, EquipmentType equipType, int unitLevel = 0) {
		itemData = _itemData;
		compareData = _compareData;

		// The icon is instantiated only on the first call with a parent set, and later calls reuse
		// it.
		if (itemIconTr != null && itemIconObj == null) {
			GameObject iconObj = Instantiate(Resources.Load("K_UI/ListItem/ItemIconObj")) as GameObject;
			iconObj.transform.parent = itemIconTr;
			iconObj.transform.localPosition = Vector3.zero;
			itemIconObj = iconObj.GetComponentInChildren<ItemIconObj>();
		}
		if (itemIconObj != null) {
			itemIconObj.set_EquipmentData(itemData);
			
			// A unitLevel of 0 leaves the icon's unit level untouched.
			if (unitLevel != 0) {
				itemIconObj.set_UnitLevel(unitLevel);
			}
		}
		
		if (itemTypeImg != null && equipType != EquipmentType.Max) {
			// Slot types outside the listed cases keep this default sprite.
			string equipPartName = "Hero_15";
			switch(equipType) {
			case EquipmentType.Sword:
				equipPartName = "Hero_15";
				break;
			case EquipmentType.Ring:
				equipPartName = "Hero_17";
				break;
			case EquipmentType.Amulet:
				equipPartName = "Hero_16";
				break;
			case EquipmentType.Armor:
				equipPartName = "Hero_18";
				break;
			case EquipmentType.Glove:
				equipPartName = "Hero_19";
				break;
			case EquipmentType.Shoes:
				equipPartName = "Hero_20";
				break;
			}
			itemTypeImg.SetSprite(equipPartName);
		}
		
		// The icon and slot sprite are already updated at this point, so a null item still clears
		// the icon before all text is hidden.
		if (itemData == null) {
			hide_All(true);
			return;
		}
		hide_All(false);
			
		itemName.text = get_ItemName();
		itemName.color = DefineClass.get_GradeColor(itemData.grade);

		mainTitleText.text = get_MainAttName(itemData.tableData.type);
		mainStatText.text = get_MainStatStr();
	
		
		Color c = Color.white;
		if (compareData != null) {
			// Equal values, or no compare data, keep white.
			if (itemData.itemMainValue < compareData.itemMainValue) {
				c = DefineClass.LowStatColor;
			} else if (itemData.itemMainValue > compareData.itemMainValue) {
				c = DefineClass.HighStatColor;
			}
		}
		mainStatText.color = c;

		if (classNameText != null) {
			classNameText.text = TextData.itemClassName[(int)itemData.grade];
		}
		
		for (int i = 0; i < optionTitleText.Length; i ++) {
			bool bshow = false;
			// The first opCnt rows are shown and the rest are hidden.
			if (i < itemData.opCnt) {
				bshow = true;
			}
			optionTitleText[i].gameObject.SetActive(bshow);
			optionStatText[i].gameObject.SetActive(bshow);
		}
		
		if (itemData.opCnt > 0) {
			int rowCnt = 0;
			// 옵션들
			for (int i = 0; i < 5; i ++) {
				int opValue = itemData.opValue[i];
				if (opValue != 0) {
					optionTitleText[rowCnt].text = get_OptionName((EquipmentOption)i);
					optionStatText[rowCnt].text = DefineClass.get_ItemOptionStatText(opValue, (EquipmentOption)i);

	
					Color col = Color.white;
					if (compareData != null) {
						if (opValue > compareData.opValue[i]) {
							col = DefineClass.HighStatColor;
						} else if (opValue < compareData.opValue[i]) {
							col = DefineClass.LowStatColor;
						}
					}
					optionStatText[rowCnt].color = col;
					rowCnt++;
				}
			}
		}
	}
	
	private void hide_All (bool bHide) {
		bool bShow = !bHide;
		itemName.gameObject.SetActive(bShow);
		mainTitleText.gameObject.SetActive(bShow);
		mainStatText.gameObject.SetActive(bShow);
		if (classNameText != null) {
			classNameText.gameObject.SetActive(bShow);
		}
		for (int i = 0; i < optionTitleText.Length; i ++) {
			optionTitleText[i].gameObject.SetActive(bShow);
			optionStatText[i].gameObject.SetActive(bShow);
		}
	}
	
	private string get_ItemName () {
		return get_GradeName(itemData.grade) + itemData.tableData.cubeName;
	}
	
	private string get_GradeName (EquipmentGrade grade) {
		// A grade past the end of the name table logs an error and yields an empty prefix rather
		// than throwing.
		if ((int)grade >= TextData.itemGradeName.Count) {
			Debug.LogError("Unknown EquipmentGrade:" + grade);
			return string.Empty;
		}
		return TextData.itemGradeName[(int)grade];
	}

	private string get_OptionName (EquipmentOption option) {
		if ((int)option >= TextData.itemOptionName.Count) {
			Debug.LogError("Unknown EquipmentOption:" + option);
			return string.Empty;
		}
		return TextData.itemOptionName[(int)option];
	}

	private string get_MainStatStr () {
		bool bSpecialAb = false;
		if (itemData.enchantType == global::EquipmentAtt.SkillDamage) {
			bSpecialAb = true;
		}
		
		// A positive RefCnt uses a two-value format with refAddValue, and SkillDamage items get
		// their own format. A plain item with no RefCnt shows only the number.
		if (itemData.RefCnt > 0) {
			if (bSpecialAb) {
				return string.Format(TextData.ItemInfoText[1], itemData.itemMainValue.ToString(), itemData.refAddValue.ToString());
			} else {
				return string.Format(TextData.ItemInfoText[0], itemData.itemMainValue.ToString(), itemData.refAddValue.ToString());
			}
		} else {
			if (bSpecialAb) {
				return string.Format(TextData.ItemInfoText[2], itemData.itemMainValue.ToString());
			} else {
				return itemData.itemMainValue.ToString();
			}
		}
	}

	private string get_MainAttName (EquipmentAtt att) {
		if ((int)att >= TextData.itemMainAttName.Count) {
			Debug.LogError("Unknown EquipmentAtt:" + att);
			return string.Empty;
		}
		return TextData.itemMainAttName[(int)att];
	}
}
