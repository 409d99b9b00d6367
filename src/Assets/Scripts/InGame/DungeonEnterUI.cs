/*
 * Runs the stage entry popup. It shows the stage's name, description, entry cost and unit rewards,
 * then checks the chosen currency before proceeding. BringIn and init choose between a single
 * centered enter button (dungeon type 2 or the GALDAVIA locale) and a stamina button paired with a
 * silver button. Each button sets GameData.EnterPointType and enterPoint. StageEnter then checks
 * the balance, records the party and opens the helper selection UI, fetching recommended friends
 * first when the friend list is short.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonEnterUI : UIBase
{
	public GameObject totalStamina;
	public tk2dUIItem backBtn;
	public tk2dUIItem enterBtn;
	public tk2dTextMesh enterStaminaText;
	public tk2dTextMesh totalStaminaText;
	public TextMesh stageName;
	public TextLabel stageInfoText;
	public  PartyInfoWindow   partyWindow;

	public tk2dUIScrollableArea getUnitScrollList;

	public tk2dSprite leftArrow;
	public tk2dSprite rightArrow;
	
	public Transform m_StageLvListParentTrans;
	public GameObject m_pStageLvListItem;
	
	int getUnitNum;

	float itemWid = 120.0f;

	List<UnitIconObj> getList = new List<UnitIconObj>();

	int enterPoint;

	Object oriLinkObj;

	
	//Silver 던전도 Enter를 넣어줌
	public tk2dSprite LeftPointImage;
	public tk2dSprite LeftPointTextImage;
	public tk2dSprite PointImage;
	public tk2dUIItem SilverEnterBtn;
	public tk2dTextMesh SilverPoint;

	public override void BringIn ()
	{
		base.BringIn ();

		UIManager.instance.hide_BotBtn(true);
		
		NewStageData curData = TableDataManager.instance.get_StageData(GameData.SelectStage);
        
        // 보스 스테이지에서만 보스 입장권
		GameData.EnterPointType = MoneyType.Stamina;
		
		// Stamina is the default payment, and dungeon type 2 switches it to boss tickets. The top
		// bar is hidden except in the default case, where it shows the Water_Silver layout.
		if( curData.dungeonType == 2 )
		{
			UIManager.instance.hide_TopUI(true);
			GameData.EnterPointType = MoneyType.BOSS_TK;
		}
	    else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			UIManager.instance.hide_TopUI(true);
		}
		else
		{

			UIManager.instance.hide_TopUI(false);
			UIManager.instance.SetTopUserKind(TopUIType.Water_Silver);
		}

		StaminaText();
		partyWindow.initStageEnterMode(PartyUnitClickEvent);
	}



	public override void refreshValue (){
		base.refreshValue ();
		StaminaText();
	}
	void StaminaText()
	{
		NewStageData curData = TableDataManager.instance.get_StageData(GameData.SelectStage);
		// The displayed balance follows GameData.EnterPointType, so that must be set before this
		// runs, as BringIn does.
		totalStaminaText.text = UserMain.instance.playerPoint(GameData.EnterPointType).ToString() ;
	}

	void init(){
		NewStageData ud = TableDataManager.instance.get_StageData (GameData.SelectStage);
		stageName.text = string.Format (TextData.GlovalText [27], ud.worldIndex, ud.stageIndex, ud.stageName);
		stageInfoText.text = ud.stageInfo;
		
		enterPoint = ud.useStamina;
		enterStaminaText.text = enterPoint.ToString();
		bool isSpBotttonOnly =  false;
		
		if(ud.dungeonType == 2)
		{
			PointImage.SetSprite("CommonIcon_Tickets");
			LeftPointTextImage.SetSprite("Storymode_17"); 
			LeftPointImage.SetSprite("CommonIcon_Tickets");
			
			
			
			isSpBotttonOnly = true;
		}
		
	    if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{	
		 	 isSpBotttonOnly =  true;
		}
		

		
		// The single-button layout centers the enter button at x 0 and shows the balance;
		// otherwise the button sits at x -193 beside the silver button.
		enterBtn.transform.localPosition =  isSpBotttonOnly ?  new Vector3(0.0f,116.0f,0.0f) : new Vector3(-193.0f,116.0f,0.0f);
		SilverEnterBtn.gameObject.SetActive(!isSpBotttonOnly);
		
		if(isSpBotttonOnly == false)
		{
		 	// enterPoint is overwritten here with the silver cost, but each enter button reloads
		 	// its own cost before calling StageEnter.
		 	enterPoint  =  ud.GetSilverPointEnter();
		 	SilverPoint.text =  enterPoint.ToString();
		}
		
		totalStamina.SetActive(isSpBotttonOnly);
		
		set_GetUnitList(ud.getUnitArr);
	}
	
	public override void backPopUp ()
	{
		base.backPopUp ();
		
		// Closing restores the main party and releases the party window and reward icons before
		// the bottom buttons are shown again.
		UserMain.instance.mainPartyChange();
		partyWindow.Release();


		for(int i=0;i<getList.Count;i++){
			getList[i].Release();
		}

		UIManager.instance.hide_BotBtn(false);
		Main.instance.chattingUI.hideAll(true);

	}

	void set_GetUnitList(int[] getUnitArr){
		getUnitNum = getUnitArr.Length;

		getList.Clear();

		// The prefab is loaded once and cached in oriLinkObj. Icons start at x 60 and step by
		// itemWid, so 7 units sit at 60, 180 and so on up to 780, and ContentLength becomes 840.
		for(int i=0;i<getUnitNum;i++){
			
			if(oriLinkObj==null){
				oriLinkObj = Resources.Load("K_UI/ListItem/UnitIconObj");
			}
			
			GameObject obj = Instantiate(oriLinkObj) as GameObject;
			UnitIconObj uiObj = obj.GetComponent<UnitIconObj>();
			getList.Add(uiObj);

			int tableIndex = getUnitArr[i];
			uiObj.SetUnitTable(UnitItemType.TableUnit, tableIndex);

			obj.transform.parent = getUnitScrollList.contentContainer.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(1.0f*60.0f + i*itemWid, 0.0f, -1.0f);
			
		}

		getUnitScrollList.ContentLength = itemWid * getUnitNum;

		// Five icons fit without scrolling, so the arrows are hidden; with more than five, Update
		// takes over arrow visibility.
		if(getUnitNum <= 5){
			leftArrow.gameObject.SetActive(false);
			rightArrow.gameObject.SetActive(false);
		}
	}

	void Update () {
		// At either scroll end only that side's arrow is hidden; both reappear once the value is
		// strictly between 0 and 1.
		if(getUnitNum > 5){
			if(getUnitScrollList.Value >= 1.0f)
			{
				rightArrow.gameObject.SetActive(false);
			}else if(getUnitScrollList.Value <= 0.0f){
				leftArrow.gameObject.SetActive(false);
			}else{
				leftArrow.gameObject.SetActive(true);
				rightArrow.gameObject.SetActive(true);
			}
		}

	}
	
	int get_ClearStarNum ( int stageIndex ) {
		return	UserMain.instance.get_StageStarNum(stageIndex);
	}

	// Use this for initialization

		void Start () {
		backBtn.OnClick += backBtnUI;
		enterBtn.OnClick += enterBtnUI;
		SilverEnterBtn.OnClick += enterBtnUISilver;

		init();
	}

	void backBtnUI () {
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.BringIn_UI();
	}

	//Silver 던전 Eenter 버튼 넣어줌
		void enterBtnUISilver ()
	{
		GameData.EnterPointType = MoneyType.Friend;

		NewStageData ud = TableDataManager.instance.get_StageData(GameData.SelectStage);
		enterPoint  =  ud.GetSilverPointEnter ();
		StageEnter ();
			
		
			
	}
	void enterBtnUI () {

		GameData.EnterPointType = MoneyType.Stamina;

		NewStageData ud = TableDataManager.instance.get_StageData(GameData.SelectStage);
		enterPoint = ud.useStamina;
		StageEnter ();

	}

		void StageEnter ()
	{
		bool enterable = false;


		
		NewStageData curData = TableDataManager.instance.get_StageData(GameData.SelectStage);
		// Boss stages always pay in tickets. This overrides the button's currency type but keeps
		// its enterPoint, which for the only shown button is useStamina.
		if(curData.dungeonType == 2)
		{
			GameData.EnterPointType = MoneyType.BOSS_TK;
		}
		
		
		enterable = UserMain.instance.checkPlayerPoint (GameData.EnterPointType, enterPoint);
			
		// If the balance is short, nothing happens here. With fewer than 10 friends, recommended
		// friends are requested and the help UI opens in ResRecmFriendList; otherwise it opens
		// immediately.
		if (enterable == true) {
			
			GameData.selectBattlePartyIndex = partyWindow.selectUIPartyIndex;
			if (FriendManager.instance.get_FriendDataList ().Count < 10) {
				NetManager.instance.ReqRecmFriendnList (
							new netReciveDataDel (ResRecmFriendList));
			} else {
				HelpUiOpen ();	
			}
			
			
		}
	}
		
	void ResRecmFriendList(Dictionary<string, object> _data){
		FriendManager.instance.setRecmFriendList(_data);
		HelpUiOpen ();
	}
		
	void HelpUiOpen(){
		
		UIManager.instance.Dismiss_UI ();
		//UI전체 Dismiss하고 도움이 메뉴만 열기
		UIManager.instance.addUIMenu(UI_InfoType.SelectHelpUnitUI, SoundIndex.menu_button_1);
		
	}

	void PartyUnitClickEvent(int _selectIndex,int index){
		// The first argument is ignored, and the popup opens only when index resolves to unit
		// data.
		GameData.selectUnitData = UserMain.instance.get_UnitData(index);

		if(GameData.selectUnitData!=null){
			UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup,SoundIndex.menu_button_1);
		}
	}

	
}
