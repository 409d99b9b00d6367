/*
 * Builds the shop's scrolling purchase list for one category at a time and rebuilds it when a tab
 * is touched or refreshValue runs. Start settles Kind, with a pending MoveKind taking priority,
 * then highlights the top tab, fills the list through ListInit and creates the bottom menu. Rows
 * are ShopListItem instances kept in ShopList and reused: ListInit fills rows 0..n-1 and hides the
 * rest. OpenFlag and MoveKind are static, so other code can see whether the shop is open and
 * choose the tab the next instance opens on.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShopCashBuyListUI : UIBase {
	//구매목록 리스트UI
	public enum ShopListKind : int
	{
		None		= 0,
		CASH		= 1,
		GOLD		= 2,
		SINGLE		= 3,
		BATTLE		= 4,
		BUF_ITEM	= 5,
	}

	/// <summary>
	/// Set true in BringIn and false in Dismiss and backPopUp.
	/// </summary>
	public static bool OpenFlag = false;
	/// <summary>
	/// One-shot request: Start copies it into Kind and clears it, and backPopUp also clears it.
	/// </summary>
	public static ShopListKind MoveKind = ShopListKind.None;
	////////////////////////////////////////
	// ui 순서설정
	
	public GameObject			ItemPrefab;

	public GameObject			WeekItemPrefab;
	
	public tk2dUIScrollableArea	scrollArea		= null;
	public Transform			ListParent		= null;

	public GameObject[]			TypeList_Btn	= null;
	public tk2dSprite[]			TypeList_BtnText= null;

	public GameObject			BottomMenuPrefab= null;
	public Transform			BottomUiParent	= null;

	// 표시정보 ui
	public List<ShopListItem>	ShopList		= new List<ShopListItem>();

	private ShopUibottom		bottomUi;

	public ShopListKind			Kind			= ShopListKind.CASH;

	private string[]			IponePrice		= new string[]{"2.99$", "4.99$", "9.99$", "25.99$", "49.99$", "99.99$"};


	void Start () {
		int ListButtonIndex = 0;
		
		// Under GALDAVIA the buff tab is hidden, so a BUF_ITEM default falls back to GOLD; a
		// MoveKind request applied next is not re-checked.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA && Kind == ShopListKind.BUF_ITEM)
		{
			Kind = ShopListKind.GOLD;
		}

		if(MoveKind != ShopListKind.None)
		{
			Kind = MoveKind;
			MoveKind = ShopListKind.None;
		}

		// Shop 탭 index 셋팅
		if(Kind == ShopListKind.GOLD)
			ListButtonIndex = 0;
		else if(Kind == ShopListKind.SINGLE)
			ListButtonIndex = 1;
		else if(Kind == ShopListKind.BATTLE)
			ListButtonIndex = 2;
		else if(Kind == ShopListKind.BUF_ITEM)
			ListButtonIndex = 3;

		// CASH matches no branch above and keeps index 0.
		TopIndexSetting(ListButtonIndex);

		ListInit();
		BottomMenuCreate();
		UIManager.instance.TopUiCont.BattlePointShow(true);
		
		if(TypeList_Btn!=null)
		{
			for(byte i=0; i<TypeList_Btn.Length; i++)
				TypeList_Btn[i].GetComponent<tk2dUIItem>().OnClickUIItem += TouchListtypeChange;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void BringIn()
	{
		base.BringIn();
		OpenFlag = true;
		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold_Water_AcPt);
		UIManager.instance.subUI.SetActive(false);
	}
	
	public override void Dismiss()
	{
		base.Dismiss();
		OpenFlag = false;
	}
	
	public override void backPopUp()
	{
		OpenFlag = false;
		MoveKind = ShopListKind.None;
		base.backPopUp();
		UIManager.instance.SetTopUserKind(TopUIType.Default);
		UIManager.instance.hide_BotBtn(false);
	}
	
	public override void refreshValue()
	{
		base.refreshValue();
		ListInit();
		bottomUi.RefreshShopEventIcon();
	}

	void ListInit()
	{
		int index = 0;
		
		// For CASH, the TNK row takes index 0 when enabled and the KR weekly row takes the next
		// index, both before the table rows.
		if(Kind == ShopListKind.CASH && TNKManager.instance.TNK_ON) // 캐쉬 팝업에서 TNK 아이템 추가
			CreateItem(index++);

        if (Kind == ShopListKind.CASH && (GameData.LocaleCode == LOCALCODE.KR))
            WeekCreateItem(index++);
		
		// Shop table IDs are 1-based, so IDs 1 through GetShopDataMax() are read.
		for(int i=0; i<TableDataManager.instance.GetShopDataMax(); i++)
		{
			ShopData shData = TableDataManager.instance.GetShopData(i+1);
			if(ListTypeCheck(shData))
				CreateItem(index++, shData);
		}

		// 아이템 숨김
		for(int i=index; i<ShopList.Count; i++)
			ShopList[i].gameObject.SetActive(false);
		
		// Rows are 140 units apart plus fixed padding: 8 CASH rows give 8*140+118 = 1238.
		if(Kind == ShopListKind.CASH)
			scrollArea.ContentLength = index*140+118;
		else
			scrollArea.ContentLength = index*140+208;
	}

	bool ListTypeCheck(ShopData _data)
	{
		// CASH admits type 1, SINGLE type 2, GOLD type 3, BATTLE type 4 or 5, and BUF_ITEM type 19
		// or 20.
		if(Kind == ShopListKind.CASH && _data.type == 1)
			return true;
		
		if(Kind == ShopListKind.SINGLE && _data.type == 2)
			return true;

		if(Kind == ShopListKind.GOLD && _data.type == 3)
			return true;
		
		if(Kind == ShopListKind.BATTLE && (_data.type == 4 || _data.type == 5))
			return true;
		
		if(Kind == ShopListKind.BUF_ITEM && (_data.type == 19 || _data.type == 20))
			return true;
		
		return false;
	}

	void CreateItem(int _index, ShopData _data=null)
	{
		GameObject obj = null;
		// A row is instantiated only when the pool is too short; otherwise the existing row at
		// that index is reactivated.
		if(_index>=ShopList.Count)
		{
			obj = Instantiate(ItemPrefab) as GameObject;
					
			// 좌표 셋팅
			Transform trans = obj.transform;
			trans.parent = ListParent;
			// TNK and type 1 rows start at y=229 and others at 154, each index 140 lower, so GOLD
			// index 2 sits at -126. A reused row keeps the position it got when it was created.
			if(_data==null || _data.type == 1)
				trans.localPosition = new Vector3(20, _index*-140f+229f, 0);
			else
				trans.localPosition = new Vector3(20, _index*-140f+154f, 0);
			trans.localScale = Vector3.one;
			
			ShopListItem sInfo = obj.GetComponent<ShopListItem>();
			ShopList.Add(sInfo);
		}
		else
		{
			ShopList[_index].gameObject.SetActive(true);
		}
		
		ShopList[_index].SetUI(_data);

		// With locale KR and market ID 5, cash rows get a title numbered by row index and one word
		// replaced in the info text.
		if(GameData.LocaleCode == LOCALCODE.KR && URLData.getMarketID() == 5)
		{
			if(Kind == ShopListKind.CASH)
			{
				ShopListItem item = ShopList[_index];
				item.Title_Text.text = string.Format("금방울{0}호", _index);
				item.InfoText.text = item.InfoText.text.Replace("구매", "지급");
			}
		}
	}

    void WeekCreateItem(int _index)
    {
        GameObject obj = null;
        if (_index >= ShopList.Count)
        {
            obj = Instantiate(WeekItemPrefab) as GameObject;

            // 좌표 셋팅
            Transform trans = obj.transform;
            trans.parent = ListParent;
            trans.localPosition = new Vector3(20, _index * -140f + 229f, 0);
            trans.localScale = Vector3.one;

            ShopListItem sInfo = obj.GetComponent<ShopListItem>() ;
            ShopList.Add(sInfo);
        }
        else
        {
            ShopList[_index].gameObject.SetActive(true);
        }

        ShopList[_index].WeekSetUI();
		if(GameData.LocaleCode == LOCALCODE.KR && URLData.getMarketID() == 5)
		{
			if(Kind == ShopListKind.CASH)
			{
				ShopListItem item = ShopList[_index];
				item.Title_Text.text = "7일 한정 상품";
			}
		}
    }

	void BottomMenuCreate()
	{
		GameObject obj = Instantiate(BottomMenuPrefab) as GameObject;
		bottomUi = obj.GetComponent<ShopUibottom>();
		// Bottom button 2 is selected for CASH and button 3 for all other kinds.
		bottomUi.SetMenuIndex(Kind==ShopListKind.CASH? 2 : 3);
		
		Transform trans = obj.transform;
		trans.parent = BottomUiParent;
		trans.localScale = Vector3.one ;
		trans.localPosition = new Vector3(0,0,-100) ;
	}

	void TopIndexSetting(int _index)
	{
		////////////////////////////////////////
		// 단품골드상품
		for(int i=0 ; i<TypeList_Btn.Length; i++)
		{
			TypeList_Btn[i].GetComponent<tk2dSlicedSprite>().SetSprite(_index == i? "Button_tap_on":"Button_tap_off");
		}
		for(int i=0 ; i<TypeList_BtnText.Length; i++)
		{
			// Label sprites are numbered from 19, so selecting tab 2 shows Shop_Text_21_on.
			int index = 19 + i;
			string spriteName = "Shop_Text_"+index;
			string subName = (i == _index? "_on":"_off");
			TypeList_BtnText[i].SetSprite(spriteName+subName);
		}

		if(GameData.LocaleCode == LOCALCODE.GALDAVIA && Kind != ShopListKind.CASH)
		{
			GameObject go = TypeList_Btn[3].gameObject;
			// The activeSelf check keeps the hide and the 125-unit left shift from repeating on
			// later calls.
			if(go.activeSelf)
			{
				go.SetActive(false);
				for(int i=0; i<TypeList_Btn.Length; i++)
					TypeList_Btn[i].transform.localPosition -= new Vector3(125f,0,0);
			}
		}
	}
	
	void TouchListtypeChange(tk2dUIItem _item)
	{
		for(int i=0; i<TypeList_Btn.Length; i++)
		{
			// Button index 0 to 3 maps to GOLD, SINGLE, BATTLE and BUF_ITEM; CASH is never chosen
			// here.
			if(TypeList_Btn[i].GetComponent<tk2dUIItem>()==_item)
			{
				ShopListKind currentKind = Kind;
				
				// Shop 탭 index 셋팅
				if(i==0)
					currentKind = ShopListKind.GOLD;
				else if(i==1)
					currentKind = ShopListKind.SINGLE;
				else if(i==2)
					currentKind = ShopListKind.BATTLE;
				else if(i==3)
					currentKind = ShopListKind.BUF_ITEM;

				// Touching the selected tab does nothing; otherwise the tabs are redrawn and the
				// list is rebuilt.
				if(currentKind!=Kind)
				{
					Kind = currentKind;
					TopIndexSetting(i);
					ListInit();
				}
			}
		}
	}
}
