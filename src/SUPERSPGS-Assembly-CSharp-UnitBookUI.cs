/*
 * Runs the unit catalogue screen, which browses units by attribute and previews any of them at an
 * adjustable reinforce level. Start hooks up the buttons. The first BringIn builds the catalogue
 * list for FIRE and registers UnitBookIconClickDel as the icon callback. A click builds a fresh
 * UnitData, and set_SelectUnit pushes it into the show, stat and skill windows. The up and down
 * buttons then change unitUpgradeNum and write it into that same UnitData through reset_UnitInfo.
 * They expect an icon to have been clicked first.
 */
using UnityEngine;

public class UnitBookUI : UIBase
{
	public tk2dSprite	attBackImg;
	public tk2dSprite	unitStarImg;
	public TextMesh		unitNameText;
	public UnitStarEffUI	starEffectUI;

	public TextMesh		unitUpgradeNumText;
	public tk2dUIItem	upgradeDownBtn;
	public tk2dUIItem	upgradeUpBtn;

	public tk2dUIItem	attFireBtn;
	public tk2dUIItem	attWaterBtn;
	public tk2dUIItem	attWoodBtn;
	public tk2dUIItem	attDarkBtn;
	public tk2dUIItem	attLightBtn;

	public tk2dSprite	attFireSp;
	public tk2dSprite	attWaterSp;
	public tk2dSprite	attWoodSp;
	public tk2dSprite	attDarkSp;
	public tk2dSprite	attLightSp;

	public tk2dUIItem	outBtn;

	public UnitShowWindow	unitShowWindow;
	public UnitStatInfoWindow	unitStatInfoWindow;
	public UnitSkillInfoWindow	unitSkillInfoWindow;
	public UnitBookInvenWindow	unitBookInvenWindow;

	UnitBookIconObj	selectUnitBookObj;
	UnitData	selectUnitData;
	int			unitUpgradeNum = 0;

	Att			sortAtt = Att.FIRE;

	/// <summary>
	/// Makes BringIn's setup run only once, so later BringIn calls keep the chosen attribute filter
	/// and list.
	/// </summary>
	bool	bInit;

	public TextMesh	sortText;
	
	void Start ()
	{
		outBtn.OnClick += outBtnUI;

		attFireBtn.OnClickUIItem += sortAttBtnUI;
		attWaterBtn.OnClickUIItem += sortAttBtnUI;
		attWoodBtn.OnClickUIItem += sortAttBtnUI;
		attDarkBtn.OnClickUIItem += sortAttBtnUI;
		attLightBtn.OnClickUIItem += sortAttBtnUI;

		upgradeUpBtn.OnClick += upgradeUpBtnUI;
		upgradeDownBtn.OnClick += upgradeDownBtnUI;

		sortText.text = TextData.GlovalText[66];
	}
	
	public override void BringIn ()
	{
		base.BringIn();
		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold);
		if(!bInit)
		{
			sortAtt = Att.FIRE;
			set_AttBtnImage();
			unitBookInvenWindow.set_UnitBookList(sortAtt, UnitBookIconClickDel);

			// When the locale code is 0 the count is shown with a table suffix. Any other locale
			// shows a "+" prefix and also hides the LIGHT filter button.
			if((int)(GameData.LocaleCode) == 0)
			{
				unitUpgradeNumText.text = unitUpgradeNum + TextData.GlovalText[75];
			}
			else
			{
				unitUpgradeNumText.text = "+" + unitUpgradeNum;
				attLightBtn.gameObject.SetActive(false);
			}

			bInit = true;
		}
	}

	/// <summary>
	/// Copies the chosen count into the previewed unit's reinforce value and recomputes its data
	/// before the label and stat window read it. A "(MAX)" suffix is appended when the unit reports
	/// it is at its reinforce cap.
	/// </summary>
	void reset_UnitInfo()
	{
		selectUnitData.reinforce = unitUpgradeNum;
		selectUnitData.reset_UnitData(false);
		
		if((int)(GameData.LocaleCode) == 0)
		{
			unitUpgradeNumText.text = unitUpgradeNum + TextData.GlovalText[75];
		}
		else
		{
			unitUpgradeNumText.text = "+" + unitUpgradeNum;
		}
		
		if(selectUnitData.CheckMaxReinfore)
		{
			unitUpgradeNumText.text += "(MAX)";
		}
		
		unitStatInfoWindow.set_UnitData(selectUnitData);
	}
	void upgradeUpBtnUI()
	{
		// CheckMaxReinfore is read before reset_UnitInfo stores the new count, so it reflects the
		// previous reinforce value. Once that is at the cap, further presses are clamped back to
		// MaxReinfore.
		unitUpgradeNum++;
		if(selectUnitData.CheckMaxReinfore)
		{
			unitUpgradeNum = selectUnitData.MaxReinfore;
		}
		reset_UnitInfo();
		
		// Both buttons replay the show window's reinforce effect and move it into the "GUI" layer
		// so it renders with the interface.
		unitShowWindow.set_GanhwaEffect();
		DefineClass.ChangeLayersRecursively(unitShowWindow.m_GanghwaEffect.transform, "GUI" );		
	}
	void upgradeDownBtnUI()
	{
		// Lower bound is 0; pressing down at 0 leaves the count at 0.
		unitUpgradeNum--;
		if(unitUpgradeNum < 0)
		{
			unitUpgradeNum = 0;
		}
		reset_UnitInfo();
		
		unitShowWindow.set_GanhwaEffect();
		DefineClass.ChangeLayersRecursively(unitShowWindow.m_GanghwaEffect.transform, "GUI" );		
	}

	//uniticoniobj에서 클릭이 일어났으때 일어나는 callback
	void UnitBookIconClickDel(UnitBookIconObj obj)
	{
		// Clicking the icon already selected does nothing, so the chosen reinforce count is kept.
		if(selectUnitBookObj != obj)
		{
			unitUpgradeNum = 0;

			if(selectUnitData != null)
				selectUnitBookObj.set_SelectImg(false);

			selectUnitBookObj = obj;
			selectUnitBookObj.set_SelectImg(true);

			// The preview unit is built at the maximum level allowed for its star count, taken
			// from the star table.
			UnitStarData starData = TableDataManager.instance.get_UnitStarData(selectUnitBookObj.unitTableData.starNum);
			selectUnitData = new UnitData(selectUnitBookObj.unitTableID, selectUnitBookObj.unitTableData, starData.maxLevel, 1, 0, 0);
			set_SelectUnit(selectUnitData);
		}
	
	}
	void set_SelectUnit(UnitData _selectUnit)
	{
		unitShowWindow.set_UnitData(_selectUnit);
		unitStatInfoWindow.set_UnitData(_selectUnit);
		unitSkillInfoWindow.set_UnitData(_selectUnit);
		
		// The background sprite name is the attribute's enum value appended to "CharacterSelect_",
		// and each attribute group gets its own vertical offset.
		attBackImg.SetSprite(get_UnitAttTitleBackImgName(_selectUnit.unitAtt));
		
		switch(_selectUnit.unitAtt)
		{
		case Att.FIRE:
			attBackImg.transform.localPosition = new Vector3(0.0f, 5f, -0.1f);
			break;
		case Att.WATER:
		case Att.WOOD:
			attBackImg.transform.localPosition = new Vector3(0.0f, 0, -0.1f);
			break;
		case Att.LIGHT:
		case Att.DARK:
			attBackImg.transform.localPosition = new Vector3(0.0f, -2f, -0.1f);
			break;
		}
		
		unitNameText.text = _selectUnit.unitName;

		// Star sprite index is starNum plus 15, so a 3-star unit uses "CommonIcon_18".
		int starType = _selectUnit.starNum + 15;

		string starSpriteName = "CommonIcon_" + starType;
		
		unitStarImg.SetSprite(starSpriteName);

		starEffectUI.SetStar(_selectUnit);

		// Every newly selected unit starts at reinforce 0.
		unitUpgradeNum = 0;

		if((int)(GameData.LocaleCode) == 0)
		{
			unitUpgradeNumText.text = unitUpgradeNum + "강";
		}
		else
		{
			unitUpgradeNumText.text = "+" + unitUpgradeNum;
		}

		// Reads the selectUnitData field rather than the parameter; both are the same object when
		// called from an icon click. Reinforce buttons only show for units of type Normal.
		upgradeDownBtn.gameObject.SetActive( selectUnitData.unitType == UnitType.Normal);
		upgradeUpBtn.gameObject.SetActive( selectUnitData.unitType == UnitType.Normal);
	}

	string get_UnitAttTitleBackImgName(Att unitAtt)
	{
		string backSpName = "CharacterSelect_" + (int)unitAtt;
		return backSpName;
	}

	void sortAttBtnUI(tk2dUIItem btnItem)
	{
		Att att = Att.FIRE;
		if(btnItem == attFireBtn)
		{
			att = Att.FIRE;
		}
		else if(btnItem == attWaterBtn)
		{
			att = Att.WATER;
		}
		else if(btnItem == attWoodBtn)
		{
			att = Att.WOOD;
		}
		else if(btnItem == attDarkBtn)
		{
			att = Att.DARK;
		}
		else if(btnItem == attLightBtn)
		{
			att = Att.LIGHT;
		}

		// Pressing the filter that is already active returns without rebuilding the list.
		if(att == sortAtt)
			return;

		sortAtt = att;
		set_AttBtnImage();
		unitBookInvenWindow.set_UnitBookList(sortAtt, UnitBookIconClickDel);
	}

	/// <summary>
	/// Turns every filter button's sprite off, then turns on only the one matching sortAtt. Sprites
	/// 00 to 04 map to FIRE, WATER, WOOD, DARK and LIGHT.
	/// </summary>
	void set_AttBtnImage()
	{
		attFireSp.SetSprite("Hero_Button_00_off");
		attWaterSp.SetSprite("Hero_Button_01_off");
		attWoodSp.SetSprite("Hero_Button_02_off");
		attDarkSp.SetSprite("Hero_Button_03_off");
		attLightSp.SetSprite("Hero_Button_04_off");

		switch(sortAtt)
		{
		case Att.FIRE:
			attFireSp.SetSprite("Hero_Button_00_on");
			break;
		case Att.WATER:
			attWaterSp.SetSprite("Hero_Button_01_on");
			break;
		case Att.WOOD:
			attWoodSp.SetSprite("Hero_Button_02_on");
			break;
		case Att.DARK:
			attDarkSp.SetSprite("Hero_Button_03_on");
			break;
		case Att.LIGHT:
			attLightSp.SetSprite("Hero_Button_04_on");
			break;
		}
	}

	void outBtnUI()
	{
		UIManager.instance.release_UI();
		
		UIManager.instance.BringIn_UI();
	}

	void Update()
	{
	
	}
}
