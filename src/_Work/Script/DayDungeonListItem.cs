/*
 * Drives one row of a dungeon list. set_StageListItem either requests a banner image through
 * ImageManager, hiding the text block, or fills in the name, info and attribute sprites; it then
 * picks a BtnType, and set_Btn draws the matching state sprites. A touch works in two phases:
 * OnDown arms m_bTouch and reports the row to the list's delegate, TouchCancel disarms it, and
 * OnRelease, if still armed, runs DungeonItemClick. That click opens the enter menu, a warning
 * popup or a closed notice. While the row is in OpenRun, Update counts down the minutes left;
 * Relase frees the banner image.
 */
using UnityEngine;

public class DayDungeonListItem : MonoBehaviour 
{

	public tk2dSprite lineDeco;

	public tk2dUIItem itemBtn;
	public tk2dUIItem s_ItemBtn;
	public tk2dSprite attBackImg;
	public tk2dSprite stateBackImg;
	public tk2dSprite stateImgText;
	public TextMesh stateTextMesh;
	public TextMesh stageNameText;
	public TextLabel stageInfoText;
	public tk2dSpriteFromTexture dungeonImg;
	public GameObject dungeonItem;



	/// <summary>
	/// Open and OpenWait draw the ready background, Close and CloseDayDungeon the closed one, and
	/// OpenRun adds a minutes-left text; set_StageListItem itself only picks Open, Close or
	/// CloseDayDungeon.
	/// </summary>
	enum BtnType
	{

		Open, 
		Close, 
		OpenWait,
		OpenRun,
		CloseDayDungeon,
		
	}

	private TouchDungeonSelectListItemDel touchDel;

	private Texture2D tex;

	private DungeonAtt dungeonAtt;
    private BtnType btnType;
	
	private DungeonData dungeonData;
	private NewStageData stageData;

    private bool m_bTouch;
    private int stageIdx;
	/// <summary>
	/// Minutes last shown by the OpenRun countdown, compared against the live remaining time in
	/// Update.
	/// </summary>
	private int leftMinNum;


	/// <summary>
	/// Non-null only while a banner load was requested, so it doubles as the flag telling Relase
	/// there is an image to give back.
	/// </summary>
	private string bannerImgName;
	
	
	/// <summary>
	/// Pairs with the loadImage call in set_StageListItem; clearing the name afterwards makes a
	/// second call a no-op.
	/// </summary>
	public void Relase()
	{
		if(bannerImgName != null)
		{
			dungeonImg.Clear ();
		ImageManager.instance.releaseImage(bannerImgName);
			bannerImgName = null;
		}
	}
	
	/// <summary>
	/// ImageManager callback: builds the banner sprite from the loaded texture, centred and
	/// parented under this row, unless dungeonImg is gone.
	/// </summary>
	void imgLoadComdel(string name)
	{

		if(dungeonImg != null)
		{
			dungeonImg.Create (tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage (name), tk2dBaseSprite.Anchor.MiddleCenter ,transform);
		}




	}


	public void set_ActiveDecoLine(bool bActive)
	{
		lineDeco.gameObject.SetActive (bActive);
	}
	
	
	
    /// <summary>
    /// A world whose dungeonImgUrl is "0" or null gets the text layout instead of a banner.
    /// </summary>
    public void set_StageListItem(NewStageData _stageData,DungeonData _dungeonData, TouchDungeonSelectListItemDel del)
    {

		string txt = "";
        stageData = _stageData;
		dungeonData = _dungeonData;
        stageIdx = stageData.idx;

		bannerImgName = "World_" + dungeonData.worldIdx;


		string imgurl =TableDataManager.instance. get_WorldData(dungeonData.worldIdx).dungeonImgUrl;


		if(imgurl != null && imgurl.Equals("0") == false)
		{
			
			if(TextData.debug)
			{
				Debug.Log ("bannerImgName == "+bannerImgName);
			}

			ImageManager.instance.loadImage(bannerImgName,imgLoadComdel);
			dungeonItem.SetActive(false);
		
		}else
		{
			bannerImgName = null;



			// Type 2 is the free event dungeon: orange name and a fixed background instead of the
			// attribute sprite.
			if(stageData.dungeonType == 2)
			{
				txt = string.Format("<color=ffaa19ff>{0}</color>",stageData.stageName);
			}else
			{
				txt = stageData.stageName;
			}

			stageNameText.text = txt;

			stageInfoText.text = stageData.stageInfo;
			dungeonAtt = (DungeonAtt)stageData.mapAtt;


			if(stageData.dungeonType == 2)
			{
				attBackImg.SetSprite ("EventDungeon_09");
			}else
			{
				attBackImg.SetSprite(get_DungeonAttName (dungeonAtt));
			}


		}
		



		System.TimeSpan leftTime = System.TimeSpan.MinValue;

		// Only types 1 and 2 set btnType; any other type keeps whatever state the row already had.
		if(stageData.dungeonType == 1)
		{
			if(stageData.bCloseDayDungeon)
			{
				btnType = BtnType.CloseDayDungeon;


			}else{
			btnType = BtnType.Open;
			}

		}else if(stageData.dungeonType == 2)
		{
			// The free dungeon stays open only while the user still has free entries left.
			btnType = UserMain.instance.FreeDayDungeonJoin > 0? BtnType.Open :BtnType.Close ;
		}

		set_Btn ((int)leftTime.TotalMinutes);

		
		// Stored last, so TouchDown ignores touches until the row is fully set up.
		touchDel = del;
    }


	void set_Btn(int leftMin)
	{
		leftMinNum = leftMin;
		
		switch (btnType)
		{
		case BtnType.Open :
		case BtnType.OpenWait :
			
			
			stateBackImg.SetSprite("EventDungeon_01");
			
			stateTextMesh.gameObject.SetActive(false);
			stateImgText.gameObject.SetActive(true);
			break;
			
		case BtnType.Close :
			
			
			stateBackImg.SetSprite("EventDungeon_00");
			stateTextMesh.gameObject.SetActive(false);
			stateImgText.gameObject.SetActive(false);
			
			break;
			
		case BtnType.OpenRun :
			
			
			
			stateBackImg.SetSprite("EventDungeon_01");
			stateImgText.gameObject.SetActive(false);
			
			stateTextMesh.gameObject.SetActive(true);
			stateTextMesh.text = leftMinNum + "분남음";
			break;

		case BtnType.CloseDayDungeon :


			stateBackImg.SetSprite("EventDungeon_00");
			stateTextMesh.gameObject.SetActive(false);
			stateImgText.gameObject.SetActive(false);

			break;
			
		}
		
		
		
	}
	
	/// <summary>
	/// Sprite names are offset by one from the enum value: an attribute of 0 gives
	/// "EventDungeon_01", 3 gives "EventDungeon_04".
	/// </summary>
	string get_DungeonAttName(DungeonAtt att)
	{
		int i = (int)att + 1;
		
		return "EventDungeon_0"+i;
	}





	void Start () 
	{

		itemBtn.OnDown += TouchDown;
		itemBtn.OnRelease += TouchRelease;
	}

	void Update()
	{

		switch (btnType)
		{
			case BtnType.OpenRun : 
			System.TimeSpan exTime = dungeonData.runEndTime  - TimeManager.instance.Now;

			// leftMinNum is whole minutes while TotalMinutes is fractional, so the text is
			// rewritten whenever they differ; 90 s left gives 1.5, stored as 1.
			if(leftMinNum != exTime.TotalMinutes)
			{

				// Once the end time passes, the row switches itself to Close.
				if(exTime.TotalSeconds <= 0)
				{
					btnType = BtnType.Close;
					set_Btn (0);
				}else
				{
					leftMinNum = (int)exTime.TotalMinutes;

					stateTextMesh.text = string.Format(TextData.CompleteTimeText[7],leftMinNum);
				}
			}
				break;
		}







	}

	void DungeonItemClick()
	{


		// Both inventory checks must pass (the true and false kinds) before any dungeon action is
		// taken.
		if(UserMain.instance.checkInventoryMax (true, PopupType.Choise) && UserMain.instance.checkInventoryMax (false, PopupType.Choise))
		{
			switch (btnType)
			{
			case BtnType.CloseDayDungeon :
			case BtnType.Close :
				make_ClosePopup ();
				break;
			case BtnType.Open :
				
				make_EnterPopup ();
				
				break;
				
			case BtnType.OpenWait :
				
				make_WarringPopup ();
				break;
			case BtnType.OpenRun :
				
				
				// Re-checks the end time on click, since Update may not have caught the expiry
				// yet.
				if (TimeManager.instance.Now > dungeonData.runEndTime)
				{
					btnType = BtnType.Close;
					
					set_Btn(0);
					
					make_ClosePopup ();
					
				}
				else
				{
					make_EnterPopup ();
				}
				
				break;
			}
		}
	}


    void make_EnterPopup()
	{
        // The selection is stored in GameData before the current UI is dismissed and the enter
        // menu is added.
        GameData.SelectStage = stageIdx;
		GameData.SelectDungeonType = (DungeonType)dungeonData.dungeonType;

        Debug.Log("DungeonType:" + GameData.SelectDungeonType);

		UIManager.instance.Dismiss_UI ();

		UIManager.instance.addUIMenu (UI_InfoType.DungeonEnterUI, SoundIndex.menu_button_1);
		
	}
	
	void make_WarringPopup()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.Normal,new PopupData(PopupType.Choise|PopupType.ImageTitle|PopupType.TopBGShow,"DungeonInfo",string.Format(TextData.PopUpText[31],dungeonData.openTime),warringPopupResult));

	}

	void make_ClosePopup()
	{

		// The closed message differs for the free event dungeon (PopUpText 33) and other types
		// (32).
		if(stageData.dungeonType == 2)
		{
			PopUpManager.instance.addPopDialog(PopUpUI.Normal,new PopupData(PopupType.Notice,TextData.PopUpText[60],TextData.PopUpText[33]));
		}else
		{
		PopUpManager.instance.addPopDialog(PopUpUI.Normal,new PopupData(PopupType.Notice,TextData.PopUpText[60],TextData.PopUpText[32]));
		}
	}


	/// <summary>
	/// Only a Yes answer continues to the enter menu; any other result drops the action.
	/// </summary>
	private void warringPopupResult(PopResult popResult, object param)
	{
		if(popResult == PopResult.Yes)
		{
			make_EnterPopup();
		}
	}

	void TouchDown()
	{
		
		if(touchDel != null)
		{
			m_bTouch = true;
			
			touchDel(this);
		}

	}

    public void TouchCancel()
    {
        if (m_bTouch)
        {
            m_bTouch = false;
		}
    }
	
	void TouchRelease()
	{
		if(m_bTouch)
		{
			DungeonItemClick();
		}

	}


}
