/*
 * One row of the help list. setHelpData fills in a tip number, title and body text, and sizes a
 * collapsible info panel. Tapping the info button toggles that panel, resizes the row background
 * and calls back the owner with the row index so it can restack rows using listHei. The go button
 * picks a game screen from the data's helpType. Some of those routes first ask the server for data
 * and open the screen only in static receive callbacks, which show an alert on a nonzero result
 * code.
 */
using UnityEngine;

/// <summary>
/// Called with the row's index after its info panel has been toggled.
/// </summary>
public delegate void SelectItemClickDel(int selectIndex);

public class HelpListItem : MonoBehaviour {

	/// <summary>
	/// Height of a collapsed row, and the height baseBack gets when the info panel is closed.
	/// </summary>
	private const int BaseHei = 105;
	/// <summary>
	/// Minimum info panel height; shorter text is padded up to this.
	/// </summary>
	private const int InfoBaseHei = 85;


	public TextMesh tipNumText;
	public TextLabel tipTitleText;
	public tk2dUIItem btnTipInfo;
	public TextLabel tipInfoText;
	public tk2dUIItem btnGoUI;
	
	public tk2dSlicedSprite baseBack;
	public float m_listHei;
	
	public GameObject infoObj;
	public tk2dSlicedSprite infoBack;
	
	public float infoHei;

	private HelpData m_pData;

	private SelectItemClickDel selectDel;
	
	private int m_nListNum;

	private Vector2 baseBackDimension;

	/// <summary>
	/// An expanded row adds the panel height and one gap, e.g. 105 + 85 + 10 = 200 for a short tip.
	/// This matches the baseBack height that TouchInfo sets.
	/// </summary>
	public float listHei
	{
		get
		{
			if(infoObj.activeSelf)
			{
				return m_listHei + infoHei + addGab;
			}
			else
			{
				return m_listHei;
			}
		}
	}

	/// <summary>
	/// Used both as padding under the info text and as the gap between the row and its panel.
	/// </summary>
	private float addGab = 10f;


	// Use this for initialization
	void Start () {

		btnGoUI.OnClick += TouchGoUI;
		btnTipInfo.OnClick += TouchInfo;
	
	}

	void Update () {
	
	}

	/// <summary>
	/// Must run before the row is laid out. It resets m_listHei to BaseHei and leaves the panel
	/// closed, so listHei starts at the collapsed height.
	/// </summary>
	public void setHelpData(int listNum, HelpData pData, SelectItemClickDel del)
	{
		m_pData = pData;

		selectDel = del;

		m_nListNum = listNum;
		
		m_listHei = BaseHei;
		
		
		// listNum is zero-based, so the number shown is listNum + 1.
		tipNumText.text = string.Format(TextData.GlovalText[60], listNum + 1);
		
		tipTitleText.text = pData.title;
		
		// The go button shows only for help types that have a destination; None and Empty hide it.
		this.btnGoUI.gameObject.SetActive( (m_pData.helpType != HelpType.None && m_pData.helpType != HelpType.Empty));

		if(!btnGoUI.gameObject.activeSelf)
		{
			//이동 버튼이 없을때는 설명 넓이를 늘린다.
			tipInfoText.maxWidth += 100;
		}

		tipInfoText.text = pData.info;


		// Height is measured after the text is set, so wrapping at the current maxWidth is
		// counted.
		infoHei = tipInfoText.GetHeightSize() + addGab;
		
		
		// Clamp to the minimum: a text height of 40 gives 50 with the gap and is raised to 85,
		// while 120 gives 130 and is kept.
		infoHei = infoHei > InfoBaseHei ? infoHei : InfoBaseHei;
		
		
		baseBackDimension = infoBack.dimensions;
		
		baseBackDimension.y = infoHei;
		
		infoBack.dimensions = baseBackDimension;
		
		// The panel starts closed; TouchInfo opens it.
		infoObj.SetActive(false);


	}


	private void TouchGoUI()
	{
		// Help types without a case here, including None and Empty, do nothing.
		switch(m_pData.helpType)
		{
		case HelpType.Unit:
		{
			//유닛 강화 창으로 이동			
			
			UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Unit_Main, SoundIndex.menu_button_1);
			
			break;
		}
		case HelpType.Item:
		{	
			//인벤토리로 이동
			UIManager.instance.newUIMenu(UI_Type.ItemUI, UI_InfoType.Item_Main, SoundIndex.menu_button_1);
						
			break;
		}
		case HelpType.Mission:
		{
			UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.MissionList_Mission, SoundIndex.menu_button_1);
			
			break;
		}
		case HelpType.Shop:
		{
			//상점으로 이동 (가능하면 뽑기 창으로)
			UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.RandUnit_Shop, SoundIndex.menu_button_1);
			
			break;
		}
		case HelpType.RankBattle:
		{
			//투기장으로
			
			TouchEventBattle();
			
			break;
		}
		case HelpType.EventDungeon:
		{
			DayDungeonUI();
			break;
		}
		case HelpType.Friend:
		{
			//친구 관리로 이동
			
			UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Friend_Main, SoundIndex.menu_button_1);
			
			break;
		}
		case HelpType.StoryMode:
		{
			//스토리 모드로 이동..
			worldMapUI();
			break;
		}
		case HelpType.EtcShop:
		{
			//보석 구입창으로
			UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.GoldBuy_Shop, SoundIndex.menu_button_1);
			break;
		}
		}
	}
	
	private void TouchInfo()
	{
		// Toggle first, so the branch below reads the new state.
		infoObj.SetActive(!infoObj.activeSelf);
		
		baseBackDimension = baseBack.dimensions;
		
		if(infoObj.activeSelf)
		{
			baseBackDimension.y = BaseHei + infoHei + addGab;
			
			baseBack.dimensions = baseBackDimension;
		}
		else
		{
			baseBackDimension.y = BaseHei;
			
			baseBack.dimensions = baseBackDimension;
		}
		
		
		// Notify the owner after resizing, so it reads the updated listHei when it relays out the
		// rows.
		if(selectDel != null)
		{
			selectDel(m_nListNum);
		}
		
	}
	
	/// <summary>
	/// On the first world entry, star data is fetched and the map opens only in ReciveGetStageStar;
	/// otherwise the map opens at once. Both paths set bWorldMap before opening the map.
	/// </summary>
	public static void worldMapUI()
	{
		//첫 방문 체크
		bool bFirstEnter = UserMain.instance.check_FirstWorldEnter();
		if(bFirstEnter)
		{
			//전체 세계의 별 체크를 해서 가져옴
			NetManager.instance.SendGetStageStar(ReciveGetStageStar);
		}
		else
		{
			GameData.bWorldMap = true;
			UIManager.instance.newUIMenu(UI_Type.MapUI, UI_InfoType.Map_WorldMapUI, SoundIndex.NONE);
		}
	}


	static void ReciveGetStageStar(System.Collections.Generic.Dictionary<string, object> data)
	{
		// A nonzero result code stops here with an alert, leaving bWorldMap and the star data
		// unchanged.
		int nResult = JsonDecode.toInt(JsonKey.ResultCode, data);

		if(nResult != 0)
		{
			if(nResult != 0)
			{
				// 자동으로 팝업으로 알리기
				PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.Adv, nResult));
				return;
			}
		}

		// The star list is read from the Data entry nested under the ComStgLst object.
		System.Collections.Generic.Dictionary<string, object> dicData = (System.Collections.Generic.Dictionary<string, object>)JsonDecode.toDic(JsonKey.ComStgLst, data);
				
		UserMain.instance.set_StageStarData(JsonDecode.toList("Data", dicData));

		GameData.bWorldMap = true;
        UIManager.instance.newUIMenu(UI_Type.MapUI, UI_InfoType.Map_WorldMapUI, SoundIndex.NONE);
	}
	
	
	public static void DayDungeonUI()
	{		
		// The dungeon screen opens only in ReciveDungeonList, once the reply arrives.
		NetManager.instance.SendDayDungeonList(ReciveDungeonList);
		
		
	}

	
	static void ReciveDungeonList(System.Collections.Generic.Dictionary<string, object> data)
	{	
		int nResult = JsonDecode.toInt(JsonKey.ResultCode, data);
	
		if(nResult != 0)
		{
			// 자동으로 팝업으로 알리기
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetDgnLst, nResult));
			return;
		}
		else
		{
			// The free entry count is stored only when the result code is zero.
			int boDgnTk = JsonDecode.toInt(JsonKey.BoDgnTk, data);
                    
			UserMain.instance.FreeDayDungeonJoin = boDgnTk;
						
		}
		
		
        System.Collections.Generic.Dictionary<string, object> dicData = (System.Collections.Generic.Dictionary<string, object>)JsonDecode.toDic(JsonKey.ComStgLst, data);               

        UserMain.instance.set_DayDungeonData(JsonDecode.toList("Data", dicData));

        UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.DAY_DUNGEON, SoundIndex.menu_button_1);		
	}
	
	
	public static void TouchEventBattle()
	{
		
		// Level gate: below level 10 only an alert is shown, with 10 passed into the message.
		if(UserMain.instance.playerLv < 10)
		{
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.BattleText[3], 10));
		}
		else
		{
			//입장 데이터 가져오기
			NetManager.instance.SendBattleEnter(BattleUiEnter);
		}
	}
	
	static void BattleUiEnter(System.Collections.Generic.Dictionary<string, object> _dicData)
	{

        int nResult = JsonDecode.toInt(JsonKey.ResultCode, _dicData);

        if(nResult != 0)
        {
            // This path uses the network alert variant instead of the plain alert.
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14],NetRequest.Enter, nResult)); 
            return;
        }
		
		//랭킹 리스트 및 배틀 관련 데이터 저장
    
        BattleManager.instance.SetRankUserListDecode(_dicData);
        UIManager.instance.newUIMenu(UI_Type.MenuUI,UI_InfoType.Battle_UserList, SoundIndex.menu_button_1);
    }
}
