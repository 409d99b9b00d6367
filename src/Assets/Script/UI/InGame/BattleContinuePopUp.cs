/*
 * Shows the popup that lets the player continue the battle for 10 cash or end the stage. It also
 * lists the non-gold items picked up in the battle and the summed gold. Start must run first: it
 * collects the items, fills the texts and lays out one list entry per item in the scroll area. The
 * OK button sends a continue request only when the player has enough cash. The No button sends a
 * stage-end request and stays detached until the reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleContinuePopUp : UIBase 
{
	// 돌 쓰기
	public tk2dUIItem okBtn;
	// 취소
	public tk2dUIItem noBtn;
	// 텍스트 정보 
	public TextLabel infoText;
	// 돌 몇개?
	public TextMesh continueGoldBellNum;	// continue can Use Num
	public TextMesh getGoldNumText;
	public TextMesh getGoldTitle;
	public tk2dSprite nothingImg;
	
	// 스크롤 관련
	// 스크롤 
	public tk2dUIScrollableArea scroll;
	// 왼쪽화살표
	public tk2dSprite leftArrow;
	// 오른쪽 화살표
	public tk2dSprite rightArrow;

	// 돌
	int continueGoldBell;
	/// <summary>
	/// Prefab for a list entry, loaded once in Start and instantiated once for each collected item.
	/// </summary>
	Object oriLinkObj;

	// 얻은 아이템 갯수
	int getUnitNum;
	// 이벤트 생성된 아이템
	List<ItemData> inGameGetItemList = new List<ItemData>();
	/// <summary>
	/// Sum of itemValue over gold-type items; gold items are counted here and never appear in the
	/// list.
	/// </summary>
	int getGold;
	
	// 아이템 1개당 스크롤의 길이
    float itemWid = 120f;


	// Use this for initialization
	void Start () 
	{
		okBtn.OnClick += OkUI;
		noBtn.OnClick += NoUI;
		getGoldTitle.text = TextData.GlovalText[18];

		// This has to run before getUnitNum and the gold text are set, because it fills both
		// getGold and inGameGetItemList.
		getItemGoldData();
		continueGoldBell = 10;

		getGoldNumText.text = string.Format(TextData.GlovalText[10], getGold);
		continueGoldBellNum.text = string.Format(TextData.GlovalText[23], continueGoldBell);
		infoText.text = string.Format(TextData.GlovalText[24], continueGoldBell);

		getUnitNum = inGameGetItemList.Count;
		setNothingActive(getUnitNum <= 0);
		
		if(oriLinkObj == null)
		{
			oriLinkObj = Resources.Load ("K_UI/ListItem/StageRewardListItem");
		}
		
		for(int i = 0; i < getUnitNum; i++)
		{
			GameObject createObj = Instantiate(oriLinkObj) as GameObject; 
			StageRewardListItem itemListItem = createObj.GetComponent<StageRewardListItem>();
			itemListItem.set_Item(inGameGetItemList[i]);
			createObj.transform.parent = scroll.contentContainer.transform;
			createObj.transform.localScale = Vector3.one;
			// Entries are centred at itemWid/2 plus i times itemWid, so i=2 sits at x=60+240=300;
			// z=-1 places them in front of the container.
			createObj.transform.localPosition = new Vector3(itemWid/2+i*itemWid, 0 , -1);
		}
		
		// Content length is the item span plus half an item, e.g. 3 items give 360+60=420.
		scroll.ContentLength = (itemWid * getUnitNum)+itemWid/2;
		
		// With five or fewer items the arrows are hidden here and stay hidden, since Update only
		// toggles them above five.
		if( getUnitNum <= 5 )
		{
			leftArrow.gameObject.SetActive(false);
			rightArrow.gameObject.SetActive(false);	
		}
		

		UIManager.instance.hide_TopUI_InGame(false);
		UIManager.instance.hide_BotBtn(true);
		
		UIManager.instance.set_BackImg(this);
	}

	void getItemGoldData()
	{
		List<InGameItemControl> itemList = InGameItemManager.instance.itemList;
		foreach(InGameItemControl itemControl in itemList)
		{
			if(itemControl.itemData.itemType == ItemType.Gold)
			{
				getGold += itemControl.itemData.itemValue;
				continue;
			}
			inGameGetItemList.Add(itemControl.itemData);
			
		}
	}
	
	// 보여지는 아이템이 없을 경우 "없음" 이미지를 표시해줌.
	void setNothingActive(bool bActive)
	{
		nothingImg.gameObject.SetActive(bActive);
	}
	
	void OkUI()
	{
		// No request is sent if checkPlayerPoint returns false.
		if(UserMain.instance.checkPlayerPoint(MoneyType.Cash, continueGoldBell))
		{
			NetManager.instance.SendContinueGame(ReciveContinueGame);
		}
	}
	
	void ReciveContinueGame(Dictionary<string, object> data)
	{
		int Result =0;
		Result = JsonDecode.toInt("ResultCode", data);
		// On a non-zero ResultCode an alert is shown and the popup stays open.
		if(Result != 0)
		{
			// 액션 서버와 통신 관련에서 문제 발생시 
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.DrawItem, Result));
			return;
		}
		
		int gobell = JsonDecode.toInt("GoBell", data );
		Debug.Log(TextData.Blue("goldBell:" + gobell));
		// The GoBell value from the reply is passed to updateSeverPoint as the Cash amount.
		UserMain.instance.updateSeverPoint(MoneyType.Cash, gobell);
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		BattleManager.instance.set_BattleState(BattleState.ContinueBattle);
		UIManager.instance.hide_TopUI_InGame(true);
	}
	
	void NoUI()
	{
		// 서버에 스테이지 종료를 보냄.
		NetManager.instance.SendStageEnd(GameData.SelectStage, 0, GameData.killGoblinIdx, 0, 0, GameData.selectBattlePartyIndex+1,  ReciveStageEnd);
		// The handler is detached so repeated taps send no further stage-end requests;
		// ReciveStageEnd reattaches it only on failure.
		noBtn.OnClick -= NoUI;

	}
	
	void ReciveStageEnd(Dictionary<string, object> data)
	{
		int Result =0;
		Result = JsonDecode.toInt("ResultCode", data);
		if(Result != 0)
		{
			// 액션 서버와 통신 관련에서 문제 발생시 
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.StgEnd, Result));
			noBtn.OnClick += NoUI;
			return;
		}
		UIManager.instance.hide_TopUI_InGame(true);
		return_WorldMap();
		
		// hStage is zero only when SelectStage is below 8192 (e.g. 5000 >> 13 = 0), and only then
		// is loseCount incremented.
		int hStage = GameData.SelectStage >> 13;
		if(hStage == 0)
		{
			GameData.loseCount++;
			BattleManager.instance.set_TipPopup(TipPopupType.None);
		}
	}
	
	void return_WorldMap()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.Menu);
		UIManager.instance.end_Battle();
	}

	// Update is called once per frame
	void Update () 
	{
		if( getUnitNum > 5 )
		{
			if(scroll.Value >= 1)
			{
				rightArrow.gameObject.SetActive(false);
			}
			else if(scroll.Value <= 0)
			{
				leftArrow.gameObject.SetActive(false);
			}
			else
			{
				leftArrow.gameObject.SetActive(true);
				rightArrow.gameObject.SetActive(true);	
			}
		}
	}
}
