/*
 * Drives three shop and equipment UI panels. UnitBuyListUI fills its inherited unit list from the
 * table buy list. Each time the selected unit changes, it shows that unit's price, skill icon and
 * final evolution form. A purchase runs through a confirmation popup, a server request and a reply
 * handler that credits points, adds the unit and opens the new-unit screen. ItemCompositeSubWindow
 * keeps up to three distinct equipment materials and totals their sell prices, while
 * ItemInfoWindow shows one item's text on a background that grows with its option count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shop list of buyable units; the list, selection and positioning come from UnitListBase, and this
/// class adds price, evolution, skill and purchase handling.
/// </summary>
public class UnitBuyListUI : UnitListBase
{
	public GameObject UnitItemPrefab;				//유닛 아이템 이미지 
	private UnitIconObj UnitUi;

	//스킬아이템 이미지 
	public GameObject SkillItemPrefab;
	private SkillIcon SkillUi;
	
	//공통 하단 메뉴 
	public GameObject BottomMenuPrefab;
	public Transform BottomUiParent;
	//고유 텍스트 
	public TextMesh PriceText;					//가격 텍스트 
	public tk2dUIItem BuyBtn;					//구매버튼 

	//남은 시간 
	public TextMesh DateLeft_Text;

	//구매타입 아이콘 
	public tk2dSprite moneyType_Sprite;

	//상단 디스크립션 
	public TextLabel TipText;
	public TextMesh[] IconName;
	public Transform[] IconParent;

	/// <summary>
	/// Makes sure the bottom menu is instantiated once, however often BringIn runs.
	/// </summary>
	bool BottomCreateFlag = false;

	/// <summary>
	/// Last selection handled by SetUnitSelect, so the price and icons are only rebuilt when the
	/// selected UnitData reference actually changes.
	/// </summary>
	UnitData ChangeData = null;

	/// <summary>
	/// Filled in TouchUnitBuy and read later by ItemBuyCheck, so the chosen entry survives until
	/// the confirmation popup answers.
	/// </summary>
	UnitBuyData BuyData = null;
	
	void Start () 
	{
		BuyBtn.OnClick += TouchUnitBuy;
	}

	void Update ()
	{
		// The timer text is refreshed every frame so the countdown follows UnitBuyTimeSpan.
		ListCenterUnitCheck();
		DateTimerUpdate();
	}
	//초기 렌더링 
	override public void BringIn()
	{
		base.BringIn();
		//아이콘 네임 셋팅 
		IconName[0].text = TextData.ShopText[29];
		IconName[1].text = TextData.ShopText[30];
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold_Blk_Silver);
		UIManager.instance.hide_BotBtn(true);
		
		TipText.text = TextData.ShopText[28];
		DateTimerUpdate();
		BottomMenuCreate();
	}

	override public void DrawCharList()
	{
		base.DrawCharList();
		// The list is built once; later calls keep the objects already created.
		if(UnitListObj.Count > 0) return;
		UnitListObj.Clear();
		List<UnitBuyData> BuyList = TableDataManager.instance.GetUnitBuyList();
		for(int i=0;i<BuyList.Count;i++)
		{
			// One list entry per buy entry, in table order, wrapping the same UnitData objects
			// that FindUnitBuyData later compares against.
			AddUnitObject(BuyList[i].unitData);
		}
		setListPosition();
	}
	void DateTimerUpdate()
	{
		DateLeft_Text.text = string.Format("{0} {1}", TextData.ShopText[26],TextData.TimeLeftString(TableDataManager.instance.UnitBuyTimeSpan));
	}
	//유닛 대형 이미지 세팅 
	void SetUnitData()
	{
		if(UnitUi == null)
		{
			GameObject ResultObj = Instantiate(UnitItemPrefab) as GameObject;
			Transform MyTrans = ResultObj.transform;
			MyTrans.parent = IconParent[1];
			MyTrans.localScale = Vector3.one;
			MyTrans.localPosition = new Vector3(0,69,2);
			UnitUi = ResultObj.GetComponent<UnitIconObj>();
			UnitUi.AddColider().OnClick += TouchFinalUnitData;
		}
		// Follows the evolutionIndex chain to the last form, at most ten lookups. Example: the
		// selected unit points to 5, and table 5 points to 8, which points to 0, so EvoIndex ends
		// at 8 and tUnitData is table 8.
		int EvoIndex = SelectUnitData.table.evolutionIndex;
		UnitTableData tUnitData = null;
		if(EvoIndex>0)
		{
			for(int i=0;i<10;i++)
			{
				tUnitData = TableDataManager.instance.get_UnitTableData(EvoIndex);
				if(tUnitData.evolutionIndex <= 0)
					break;
				else
					EvoIndex = tUnitData.evolutionIndex;
			}
		}
		// Units that do not evolve hide the final-form slot and stop here.
		IconParent[1].gameObject.SetActive(EvoIndex > 0);
		if(EvoIndex <= 0) return;
		// A new UnitData for the final form's table ID is built only to feed the icon; it is not
		// added to the user.
		UnitData EvoUnitData = new UnitData(0,tUnitData.tableID,1,1);
		UnitUi.SetUnit(EvoUnitData);
	}
	void TouchSkillIcon()
	{
		// The info popup reads the unit to show from GameData.selectUnitData, so it must be set
		// first.
		GameData.selectUnitData = SelectUnitData;
		UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup,SoundIndex.menu_button_1);
	}
	/// <summary>
	/// Repeats the chain walk from SetUnitData, but opens the info popup for the final form instead
	/// of showing it.
	/// </summary>
	void TouchFinalUnitData()
	{
		int EvoIndex = SelectUnitData.table.evolutionIndex;
		UnitTableData tUnitData = null;
		if(EvoIndex>0)
		{
			for(int i=0;i<10;i++)
			{
				tUnitData = TableDataManager.instance.get_UnitTableData(EvoIndex);
				if(tUnitData.evolutionIndex <= 0)
					break;
				else
					EvoIndex = tUnitData.evolutionIndex;
			}
		}
		if(EvoIndex <= 0) return;
		UnitData EvoUnitData = new UnitData(0,tUnitData.tableID,1,1);
		GameData.selectUnitData = EvoUnitData;
		UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup,SoundIndex.menu_button_1);
	}
	void SetSkillData()
	{
		if(SkillUi == null)
		{
			GameObject ResultObj = Instantiate(SkillItemPrefab) as GameObject;
			Transform MyTrans = ResultObj.transform;
			MyTrans.parent = IconParent[0];
			MyTrans.localScale = Vector3.one;
			MyTrans.localPosition = new Vector3(0,69,0);
			SkillUi = ResultObj.GetComponent<SkillIcon>();
			SkillUi.AddColider().OnClick += TouchSkillIcon;
		}				
		// The skill icon is hidden when nothing is selected.
		SkillUi.gameObject.SetActive(SelectUnitData != null);

		if(SelectUnitData != null)
			SkillUi.SetData(SelectUnitData);

		// When an evolution icon is shown, the skill slot moves to x -60 to sit beside it;
		// otherwise it sits at x 9.
		IconParent[0].localPosition = SelectUnitData.table.evolutionIndex > 0 ? new Vector3(-60f,26.9f,-251) : new Vector3(9f,26.9f,-251);
	}
	void AddUnitObject(UnitData _unit)
	{
		// Clears the flag on the table's own UnitData object before wrapping it.
		_unit.NewGetFlag = false;
		UnitUiObjData ResultObj = new UnitUiObjData(UnitItemType.TableUnit,UnitListItemPrefab,ListParent);
		ResultObj.data = _unit;
		ResultObj.SetIconType(UnitListType.ModelList);
		UnitListObj.Add(ResultObj);
	}
	void BottomMenuCreate()
	{
		if(BottomCreateFlag == true) return;
		BottomCreateFlag = true;
		GameObject MyItem = Instantiate(BottomMenuPrefab) as GameObject;
		MyItem.GetComponent<ShopUibottom>().SetMenuIndex(1);
		Transform MyTrans = MyItem.transform;
		MyTrans.parent = BottomUiParent;
		MyTrans.localScale = Vector3.one;
		MyTrans.localPosition = Vector3.zero;
	}
	public override void SetUnitSelect(int _selectindex)
	{
		base.SetUnitSelect(_selectindex);
		// Reference comparison, so reselecting the same unit each frame does no work.
		if(ChangeData != SelectUnitData)
		{
			ChangeData = SelectUnitData;
			UnitBuyData BuyData = FindUnitBuyData(SelectUnitData);
			// Without a buy entry, the previous price and currency icon stay on screen.
			if(BuyData!=null)
			{
				moneyType_Sprite.SetSprite(TextData.SmallPointIconName[(int)BuyData.moneyType]);
				PriceText.text = BuyData.Price.ToString();
			}
			SetUnitData();
			SetSkillData();
			SelectItemUi.ModelUiData.InfoParent.gameObject.SetActive(false);
		}
	}
	UnitBuyData FindUnitBuyData(UnitData _unitdata)
	{
		List<UnitBuyData> BuyList =TableDataManager.instance.GetUnitBuyList();
		for(int i=0;i<BuyList.Count;i++)
		{
			// Matches by reference, not by table ID.
			if(BuyList[i].unitData == _unitdata)
			{
				return BuyList[i];
			}
		}
		return null;
	}
	void TouchUnitBuy()
	{
		BuyData = FindUnitBuyData(SelectUnitData);
		// Stops before any popup when the player lacks enough of the required currency.
		if(UserMain.instance.checkPlayerPoint(BuyData.moneyType,BuyData.Price)==false) return;
		string TipContent = string.Format(TextData.ShopText[5],SelectUnitData.unitName);
		// A yes/no popup that also shows the cost; the answer comes back through ItemBuyCheck.
		PopupData popData = new PopupData(PopupType.Choise|PopupType.PointShow,null,TipContent,ItemBuyCheck);
		popData.point = BuyData.Price;
		popData.pointType = BuyData.moneyType;
		PopUpManager.instance.addPopDialog(PopUpUI.Normal,popData);
	}
	void ItemBuyCheck(PopResult _result,object _param)
	{
		if(_result!=PopResult.Yes) return;
		// Only a Yes answer sends the purchase; the reply arrives in ReceiveMonBuy.
		NetManager.instance.SendMonBuy(BuyData,ReceiveMonBuy);
	}
	void ReceiveMonBuy(Dictionary<string,object> _data)
    {
		//지출타입 , 갯수 
		int SpendType = JsonDecode.toInt("ItTp",_data);
		int SpendNum = JsonDecode.toInt("ItNum",_data);
		//유닛 획득 
		UserMain.instance.updateSeverPoint((MoneyType)SpendType,SpendNum);
		
		// The purchased unit arrives as a nested dictionary under "GetItem".
		Dictionary<string,object> UnitBuyData = (Dictionary<string,object>)_data["GetItem"];
		UnitData MyUnit = new UnitData(UnitBuyData);
		UserMain.instance.AddUnit(MyUnit);
		// Mission progress is updated after the unit is added, so the checks see it.
		MissionManager.instance.bookClearCount();
		MissionManager.instance.CheckMissionSuccess();
		//유닛획득 연출 
		GameData.selectUnitData = MyUnit;
		GetFreshUnitUI.TitleSpriteName = "Hero_36";		//신규 획득 영웅
		// The current menu is dismissed before the new-unit screen opens; that screen reads
		// GameData.selectUnitData set above.
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoFresh,SoundIndex.menu_button_1);
    }
}
/// <summary>
/// Material panel for item compositing: holds up to three distinct EquipmentData and shows their
/// icons and total gold.
/// </summary>
public class ItemCompositeSubWindow : MonoBehaviour
{
	public tk2dUIItem compositeBtn;
	public CurrsorSizeMove BtnAni;

	//전체 인포 
	public GameObject textInfoObj;
	public TextLabel textTip;
	private Transform TipTextTrans;
	
	//프리팹 루트들
	public Transform[] iconTr;
	// 정보 인덱스만큼 아이콘 생성후 셋팅
	public ItemIconObj[] compositeItemIcon;

	public TextMesh compositeGoldText;

	/// <summary>
	/// Sum of the materials' sellPrice, rebuilt from zero on every refresh.
	/// </summary>
	private int m_nCompositeGold;

	//아이콘을 클릭했을때 호출
	private ItemIconClickDel subWindowClickDel;

	/// <summary>
	/// The icon prefab is loaded from Resources on first need and reused.
	/// </summary>
	private UnityEngine.Object oriLinkObj;

	private List<EquipmentData> m_CompositeItemList = new List<EquipmentData>();
	public List<EquipmentData>	compositeItemList
	{
		get	{ return m_CompositeItemList; }
	}

	public tk2dSprite[] PlusSprite;

	public void Start()
	{
		// In this locale the tip is hidden, and Update returns early, so TipTextTrans is only set
		// and used in the other branch.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			textInfoObj.SetActive(false);
		}
		else
		{
			if(textTip.text == null)
			{
				textTip.text = TextData.EquipmentText[3];
			}
			TipTextTrans = textTip.transform;
		}
	}
	public void Update()
	{
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA) return;

		// The left limit is computed on the first frame as minus the text width minus 40. For
		// example, a width of 200 gives -240. The text scrolls left at 50 units per second and
		// jumps back to x 300 once it passes that limit.
		if(TextMoveMaxX==0f)
			TextMoveMaxX -= (textTip.GetWidthSize() + 40f);
		TipTextTrans.localPosition -= new Vector3(50f,0f,0f) * Time.deltaTime;
		if(TextMoveMaxX >= TipTextTrans.localPosition.x)
			TipTextTrans.localPosition = new Vector3(300f,0,0);

	}
	public int compositeGold
	{
		get { return m_nCompositeGold; }
	}

	public void set_SubwindowClickDel(ItemIconClickDel del)
	{
		subWindowClickDel = del;
	}
	
	float TextMoveMaxX = 0f;
	
	public void refresh_CompositeItem()
	{
		m_nCompositeGold = 0;

		//아이콘 오브젝트 생성
		if (compositeItemIcon.Length == 0)
		{
			// Icons are only created when the inspector array is empty, one per root in iconTr.
			compositeItemIcon = new ItemIconObj[iconTr.Length];
			if(oriLinkObj == null)
				oriLinkObj = Resources.Load("K_UI/ListItem/ItemIconObj");
			for(int i=0;i<iconTr.Length;i++)
			{
				GameObject linkObj = Instantiate(oriLinkObj) as GameObject;
				linkObj.transform.parent = iconTr[i];
				linkObj.transform.localPosition = Vector3.zero;
				compositeItemIcon[i] = linkObj.GetComponentInChildren<ItemIconObj>();
			}
		}

		//아이콘 타입,등급 세팅
		for(int i=0;i<compositeItemIcon.Length;i++)
		{
			// Slots beyond the material count are cleared by passing null.
			if(i<m_CompositeItemList.Count)
				compositeItemIcon[i].set_EquipmentData(m_CompositeItemList[i],false,subWindowClickDel,null);
			else
				compositeItemIcon[i].set_EquipmentData(null);
		}

		for(int i=0;i<m_CompositeItemList.Count;i++)
		{
			m_nCompositeGold += m_CompositeItemList[i].tableData.sellPrice;
		}

		compositeGoldText.text = m_nCompositeGold.ToString();
		// The button animation stays stopped until all three materials are present.
		BtnAni.SetStop(compositeItemList.Count < 3);
		SetPlustSpriteImage();
	}

	public int matCount
	{
		get{return m_CompositeItemList.Count;}
	}
	public bool check_AlreadyCompositeList(EquipmentData checkData)
	{
		if(checkData == null) return false;
		return compositeItemList.Contains(checkData);
	}
	public void add_CompositeItem(EquipmentData addItem)
	{
		if(addItem == null) return;

		if(compositeItemList.Contains(addItem))
		{
			Debug.LogError("same Item add_CompositeItem");
			return;
		}

		// The cap of three matches the two plus sprites and the animation check in
		// refresh_CompositeItem.
		if(compositeItemList.Count>= 3)
		{
			Debug.LogError("Over mat Num");
			return;
		}
		compositeItemList.Add(addItem);
		refresh_CompositeItem();
		SetPlustSpriteImage();
	}
	public void remove_CompositeItem(EquipmentData removeItem)
	{
		if(removeItem == null) return;

		if(!compositeItemList.Contains(removeItem) )
		{
			Debug.LogError("not found removeItem");
			return;
		}
		compositeItemList.Remove(removeItem);
		refresh_CompositeItem();
		SetPlustSpriteImage();
	}
	private void SetPlustSpriteImage()
	{
		// The first plus sprite switches at two materials and the second at three.
		PlusSprite[0].SetSprite( compositeItemList.Count >= 2 ? "CommonIcon_52" : "Hero_22");
		PlusSprite[1].SetSprite( compositeItemList.Count >= 3 ? "CommonIcon_52" : "Hero_22");
	}
}
public class ItemInfoWindow : MonoBehaviour
{
	/// <summary>
	/// Mirrors the GameObject's active state; only hide_All changes either one.
	/// </summary>
	private bool m_bActive = false;
	public bool bActive
	{
		get {return m_bActive;}
	}
	public tk2dSlicedSprite backImg;
	public tk2dSprite arrowImg;
	
	//아이템 정보 표시해주는 클래스.
	public ItemTextSetObj itemTextSetObj;

	private float defaultWid = 240f;
	private float defaultHei = 100f;
	private float addHei	=25f;

	public float wid
	{
		get	{return backImg.dimensions.x;}
	}
	public float hei
	{
		get	{return backImg.dimensions.y;}
	}
	private void hide_All(bool bHide)
	{
		m_bActive = !bHide;
		this.gameObject.SetActive(!bHide);
	}

	public void setEquipmentData(ItemIconObj _itemData,ItemIconObj _compareItem)
	{
		// A missing icon or an icon without item data hides the window.
		if(_itemData == null || _itemData.itemData == null)
		{
			hide_All(true);
			return;
		}
		hide_All(false);
		
		itemTextSetObj.set_Data(ItemInfoType.ItemInventoryUI,_itemData.itemData);
		//백이미지와 옵션텍스트 갯수에 따라 세로길이 조절. 
		backImg.dimensions = new Vector2(defaultWid,(defaultHei + (_itemData.itemData.opCnt * addHei)));
		// The arrow goes at x 120, half the default width, and at minus the current height, so
		// with three options y is -175.
		arrowImg.transform.localPosition = new Vector3(120f,-backImg.dimensions.y,0);
	}
}
