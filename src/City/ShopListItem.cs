/*
 * Draws one shop row and runs its purchase flow. SetUI fills the row from a ShopData record, or
 * draws the TNK entry when given null, and WeekSetUI draws the seven-day product and sets
 * weekCashFlag. A buy touch with no data opens either the TNK offerwall or the weekly purchase
 * popup. Otherwise a confirmation popup leads to BuyItem, which sends type 1 items through an
 * in-app payment whose receipt goes to the server and sends other types straight to the server.
 * WebResultBuyItem then copies the returned balances into UserMain and shows the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopListItem : MonoBehaviour {

	public TextMesh			Title_Text			= null;
	public TextMesh			Price_Text			= null;
	
	public tk2dSprite		IconSprite			= null;
	public tk2dTextMesh		BuyCountText		= null;
	
	public TextLabel		InfoText			= null;

	public tk2dUIItem		BuyButton			= null;
	
	public GameObject		CashIcon			= null; // 캐시 아이콘

	public GameObject		FullImage			= null;
	
	public tk2dSprite		FirstEvent			= null;
	public GameObject		DayIconImage		= null;

	// TNK_Image
	public tk2dSprite		buyTextImage		= null;
	public tk2dSlicedSprite	BuyBackImage		= null;

	// Black Coin 보너스 이미지
	public GameObject		blkCoinBonusObj		= null;
	public TextMesh			blkCoinBonusNumText	= null;

	/// <summary>
	/// Stays null for a row drawn by SetUI(null); TouchBuyButton then takes the TNK or weekly path.
	/// </summary>
	ShopData data;

	/// <summary>
	/// Set by WeekSetUI and cleared by SetUI for table rows; when data is null it chooses between
	/// the offerwall and the weekly popup.
	/// </summary>
	bool       weekCashFlag     = false;
	public TextMesh WeekDatText = null;

	// Use this for initialization
	void Start () {
		// The handler is added once per row, so a reused row that is redrawn many times still
		// fires it once.
		BuyButton.OnClick += TouchBuyButton;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetUI(ShopData _shop)
	{
		// Tapjoy
		data = _shop;
		if(data == null)
		{
			TnkUiSetting();
			return;
		}

		weekCashFlag = false;
		
		// Cash items show a formatted cash price; other items show the raw GoldBell amount.
		if(data.Cash > 0)
			Price_Text.text = string.Format(TextData.ShopText[0], data.Cash);
		else
			Price_Text.text = Convert.ToString(data.GoldBell);

		// A zero count shows the full image instead of the count text.
		FullImage.SetActive(data.Count==0);
		BuyCountText.gameObject.SetActive(data.Count>0);
		BuyCountText.text = Convert.ToString(data.Count);
	
		CashIcon.SetActive(data.type != 1);

		// Black Coin 아이템 처리
		blkCoinBonusObj.SetActive(data.type == 1);

		// 아이템 정보 타입에 따른 셋팅 처리 GetItemName
		switch(data.type)
		{
		case 1: // 캐시구매
			IconSprite.SetSprite("CommonIcon_37");
			InfoText.text = string.Format(TextData.ShopText[1], UtilMain.NumAddComma(data.BaseCount), TextData.UserPointText[1]); 
			// Bonus black coins are half the base count, rounded down, so 101 gives +50.
			blkCoinBonusNumText.text = string.Format("+{0}",(data.BaseCount >> 1));
			break;
			
		case 2: // 캐시구매 Stamina
			IconSprite.SetSprite("CommonIcon_40");
			InfoText.text = string.Format(TextData.ShopText[1], UtilMain.NumAddComma(data.BaseCount), TextData.UserPointText[2]); 
			break;
			
		case 3: // 캐시구매 Gold
			IconSprite.SetSprite("CommonIcon_38");
			InfoText.text = string.Format(TextData.ShopText[1], UtilMain.NumAddComma(data.BaseCount), TextData.UserPointText[3]); 
			break;
			
		case 4: // 캐시구매 허리띠
			IconSprite.SetSprite("CommonIcon_39");
			InfoText.text = string.Format(TextData.ShopText[1], UtilMain.NumAddComma(data.BaseCount), TextData.UserPointText[4]); 
			break;
			
		case 5: // 배틀슬롯 해금
			IconSprite.SetSprite("CommonIcon_40");
			InfoText.text = string.Format(TextData.ShopText[3]); 
			break;

		    ////////////////////////////////////////
		    // 이벤트 상품
			case 19: // 버프기를 12시간 동안 사용
				IconSprite.SetSprite("CommonIcon_58");
				InfoText.text = string.Format(TextData.ShopText2[5], data.BaseCount);
				break;
			
			case 20: // 버프기를 24시간 동안 사용
				IconSprite.SetSprite("CommonIcon_59");
				InfoText.text = string.Format(TextData.ShopText2[6], data.BaseCount);
				break;
		}
		
		// Buff items place the count text at x=-26 instead of -9, next to the day icon shown
		// below.
		if(data.type == 19 || data.type == 20)
		{
			BuyCountText.transform.localPosition = new Vector3(-26f,-27f,-0.2f);
		}
		else
		{
			BuyCountText.transform.localPosition = new Vector3(-9f,-27f,-0.2f);
		}

		bool isBufItm = data.type == 19 || data.type == 20;
		DayIconImage.SetActive(isBufItm);
		if(isBufItm)
		{
			// Counts below 10 put the day icon at x=6, and larger counts put it at x=15.
			if(data.Count < 10)
			{
				DayIconImage.transform.localPosition = new Vector3(6f, -27f, -0.2f);
			}
			else
			{
				DayIconImage.transform.localPosition = new Vector3(15f, -27f, -0.2f);
			}

			DayIconImage.GetComponent<tk2dSprite>().SetSprite(data.type == 20? "Shop_Text_27":"Shop_Text_28");
		}

		// The first-purchase badge applies only to type 1 rows while UserMain's first-buy flag is
		// set.
		bool eventFlag = data.type==1 && UserMain.instance.FirstBuyFlg;

		// 첫 구매 이벤트 아이콘 처리
		int spriteIdx = 12;
		if(eventFlag)
		{
			// Base counts 30 and 50 keep the badge only under GALDAVIA, and 100 to 1000 map to
			// sprites 14 to 17, so 250 gives Shop_15; any other count drops the badge.
			switch(data.BaseCount)
			{
			case 30: eventFlag = (GameData.LocaleCode == LOCALCODE.GALDAVIA); spriteIdx = 12; break; // 30캐쉬
			case 50: eventFlag = (GameData.LocaleCode == LOCALCODE.GALDAVIA); spriteIdx = 13; break; // 50캐쉬
			case 100: spriteIdx = 14; break; // 100캐쉬
			case 250: spriteIdx = 15; break; // 250캐쉬
			case 500: spriteIdx = 16; break; // 500캐쉬
			case 1000: spriteIdx = 17; break; // 1000캐쉬
			default: eventFlag = false; break;
			}
		}

		if(eventFlag)
		{
			FirstEvent.SetSprite("Shop_"+spriteIdx);
		}
		FirstEvent.gameObject.SetActive(eventFlag);

		// Zero Coin 셋팅
		if(data.Count == 0)
		{
			// A zero count replaces the info text built above, and the bonus text is still
			// appended after it.
			InfoText.text = TextData.ShopText[25];
		}

		if(data.BonusCount > 0)
		{
			InfoText.text += string.Format(TextData.ShopText[27], data.BonusCount); 
		}
	}

	// 팝업 viewer | 탭조인
	void TnkUiSetting()
	{
		// 팝업 viewer
		Price_Text.text = TextData.ShopText[35];
		IconSprite.SetSprite("CommonIcon_37");
		InfoText.text = TextData.ShopText[34];
		FirstEvent.gameObject.SetActive(false);
		CashIcon.SetActive(false);
		BuyCountText.gameObject.SetActive(false);
		FullImage.SetActive(false);

		// 탭조인
		IconSprite.SetSprite("CommonIcon_57");
		// The TNK row uses its own buy-button text and background sprites.
		buyTextImage.SetSprite("Shop_Text_25");
		BuyBackImage.SetSprite("Button_117X87_03");

		// Black Coin
		blkCoinBonusObj.SetActive(false);
	}
	
	void TouchBuyButton()
	{
		PopupData popData = null;

		if(data == null) // TNK 버튼 처리
		{
		    if (!weekCashFlag)
            {
                TNKManager.instance.ShowOfferwall();
            }
            else
            {
	        	WeekBuyPopup();
            }
            return;
		}

		// Stops when checkPlayerPoint finds the user has less cash than the GoldBell amount.
		if(!UserMain.instance.checkPlayerPoint(MoneyType.Cash, data.GoldBell))
			return;

		// 수량이 0일때는 다른 상품으로 변경처리
		if(data.Count == 0)
		{
			// A zero count diverts the touch to the stamina purchase offer instead.
			EventDDanmBangWoolBuy();
			return;
		}

		string msg = string.Empty ;
		msg = string.Format(TextData.ShopText[5], UtilMain.NumAddComma(data.Count) + " " + data.GetItemName());

		
		// 다이아로 구매할때와 캐시로 구매 처리 구분
		if(data.GoldBell > 0)
		{
			// Items with a GoldBell cost show that cost in the popup; others use a plain yes/no
			// popup.
			popData = new PopupData(PopupType.Choise|PopupType.PointShow, null, msg, BuyItem);
			popData.point = data.GoldBell;
			popData.pointType = MoneyType.Cash;
		}
		else
		{
			popData = new PopupData(PopupType.Choise, null, msg, BuyItem);
		}

		PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);
	}

	void BuyItem(PopResult result, object param)
	{
		if(result == PopResult.Yes)
		{
			if(data.type == 1)
			{
				// Shop num is 1-based while the in-app product index is 0-based, so num 1 maps to
				// product 0.
				InAppManager.instance.CallInAppPayment(data.num-1, CashBuyItemResult);
			}
			else
			{
				SendWabItemBuy();
			}
		}
	}

	/// <summary>
	/// 캐시 아이템 구매 결과 처리
	/// </summary>
	/// <param name="_result">결과 코드</param>
	/// <param name="_msg">전송및 결과 메세지</param>
	/// <param name="_signature">결과 서명값</param>
	void CashBuyItemResult(InAppResult _result, string _msg, string _signature)
	{
		if(_result == InAppResult.SUCCESS)
		{
			// The payment message and signature go to the server with the item index, and the
			// server's reply is handled by WebResultBuyItem like other purchases.
			NetManager.instance.SendBuyItem(data.Index, _msg, _signature, WebResultBuyItem);
		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(_msg);
		}
	}
		
	void SendWabItemBuy()
	{
		NetManager.instance.SendBuyItem(data, WebResultBuyItem);
	}


	/// <summary>
	/// 음드링 구매 결과에 대한 처리
	/// </summary>
	void WebResultBuyItem(Dictionary<string, object> _data)
	{
		int resultCode = 0;
		// ResultCode 0 means success; any other code shows a network alert with the request name
		// and code.
		JsonDecode.Decode(ref resultCode,"ResultCode", _data);
		
		if(resultCode == 0)
		{
			int		itemType	= JsonDecode.toInt("ItTp",_data);	// type iv 아이템종류(1.캐쉬 2.스테미나 3.Gold 4.Exp 5.이벤트 번호)
			int		charge		= JsonDecode.toInt("Charge",_data);	// 보유량
			
			int		goBell		= JsonDecode.toInt("GoBell",_data);	// 유저 캐쉬량
			int		swBell		= JsonDecode.toInt("SwBell",_data);	// 유저 스대미나량
			long	gold		= JsonDecode.toLong("Gold",_data);	// 유저골드량
			int		actPow		= JsonDecode.toInt("ActPw",_data);	// 유저 면장량
			
			int		monTicket	= JsonDecode.toInt("MonTk",_data);	// 유저 유닛뽑기 티켓량
			int		artTicket	= JsonDecode.toInt("ArtTk",_data);	// 유저 오파츠뽑기 티켓량
			// The black coin balance keeps its current value unless the response carries BlkCo.
			int		blkCoin		= (int)UserMain.instance.playerPoint(MoneyType.BlkCo); // 유저 블랙 코인량
			if(_data.ContainsKey("BlkCo"))		blkCoin		= JsonDecode.toInt("BlkCo",_data);	// 유저 블랙 코인량
			
			// 버프아이템 구매에 대한 처리가 추가됨
			UserMain.instance.Set_BufData(_data);
			    
			// 유저 보유량 업데이트
			UserMain.instance.updateSeverPoint(MoneyType.Cash, goBell);
			// Each balance is overwritten with the server's value rather than adjusted by the
			// purchase amount.
			UserMain.instance.updateSeverPoint(MoneyType.Stamina, swBell);
			UserMain.instance.updateSeverPoint(MoneyType.Game, gold);
			UserMain.instance.updateSeverPoint(MoneyType.ActPw, actPow);
			UserMain.instance.updateSeverPoint(MoneyType.Unit_Ticket, monTicket);
			UserMain.instance.updateSeverPoint(MoneyType.Cube_Ticket, artTicket);
			UserMain.instance.updateSeverPoint(MoneyType.BlkCo, blkCoin);

			// 구매성공시 사운드 재생처리
			PopUpManager.instance.openFx = SoundIndex.menu_buy;
			
			string msg = string.Empty ;

			// 이벤트 아이템에 대한 구매 결과 처리
			if(data.type == 19)
			{
				// Buff items use fixed messages; other types format the granted amount with the
				// name for itemType.
				msg = TextData.ShopText2[7];
			}
			else if(data.type == 20)
			{
				msg = TextData.ShopText2[8];
			}
			else
			{
                msg = string.Format(TextData.ShopText[13], TextData.UserPointText[itemType], charge);
                if (data.type == 1 && data == null) // 캐시 구매시 보너스 블랙 코인지급 메세지
                    msg += Environment.NewLine + Environment.NewLine + string.Format(TextData.ShopText[13], TextData.UserPointText[14], (data.BaseCount >> 1));
			}
			
			PopUpManager.instance.addAlertPopDialog(msg);
			
			// A successful type 1 purchase while the first-buy flag is set clears the flag and
			// refreshes the menu controls.
			bool firstEvent = data.type == 1 && UserMain.instance.FirstBuyFlg; 
			if(firstEvent)
			{
				UserMain.instance.FirstBuyFlg = false;
				UIManager.instance.refreshMenuControl();
			}
		}
		else
		{
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.BuyItem, resultCode) );
		}
	}

	/// <summary>
	/// 땐땐방울 행동력 구매시에 수량이 0일때 선처리 팝업 주가 처리
	/// </summary>
	void EventDDanmBangWoolBuy()
	{
		// 행동력 가득일때 처리
		if(UserMain.instance.playerPoint(MoneyType.Stamina) >= UserMain.instance.NowLevelTableData.maxStamina) // 행동력 가득
		{
			// When stamina is at or above the level's maximum, the method stops here with an
			// alert.
			PopUpManager.instance.addAlertPopDialog(TextData.ShopText[19]);
			return;
		}

		PopupData popData = null;
		string msg = string.Format(TextData.PopUpText[10],UserMain.instance.playerPoint(MoneyType.Cash));
		
		popData = new PopupData(PopupType.Choise|PopupType.PointShow,null,msg, DDanmBangWoolPopResult);
		popData.pointType = MoneyType.Cash;
		// The stamina offer costs a fixed 10 cash points, which the popup displays.
		popData.point = 10;
		
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);
	}

	/// <summary>
	/// Rechecks the 10-point cash requirement after Yes, then leaves the server reply to
	/// UserMain.WebResultBuyItem.
	/// </summary>
	void DDanmBangWoolPopResult(PopResult res, object o)
	{
		// 구매처리
		if(res == PopResult.Yes)
		{
			// 수량 체크 후 행동력 구매 처리
			if(UserMain.instance.checkPlayerPoint(MoneyType.Cash, 10))
			{
				// 서버로 구매 처리 요청
				NetManager.instance.SendBuyStamina(UserMain.instance.WebResultBuyItem);
			}
		}
	}
	
    //-----------------------------------------------------------------------------------
    // 7일 한정 token 처리 부분

    public void WeekSetUI()
    {
        // The price 9900 and count 230 are fixed here rather than read from table data.
        Price_Text.text = string.Format(TextData.ShopText[0], 9900);
        BuyCountText.gameObject.SetActive(true);
        BuyCountText.text = Convert.ToString(230);

        CashIcon.SetActive(false);
        blkCoinBonusObj.SetActive(false);

        IconSprite.SetSprite("CommonIcon_61");
        InfoText.text = TextData.ShopText2[0];
        FirstEvent.gameObject.SetActive(false);


        weekCashFlag = true;
        WeekDatText.gameObject.SetActive(UserMain.instance.WeekCashBuyFlag);
        // Once bought, the button background changes, its text image hides and WeekDatText shows
        // the remaining days.
        if (UserMain.instance.WeekCashBuyFlag)
        {
            BuyBackImage.SetSprite("Button_117X87_03");
            buyTextImage.gameObject.SetActive(false);
            WeekDatText.text = string.Format(TextData.ShopText2[3], UserMain.instance.WeekCashDay);
        }
    }

    void WeekBuyPopup()
    {
        // When the weekly purchase is already active, this only shows a notice.
        if (UserMain.instance.WeekCashBuyFlag)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.ShopText2[1]);
            return;
        }

        PopupData popData = new PopupData(PopupType.Choise, null, TextData.ShopText2[1] + TextData.ShopText2[2], WeekBuyItem);

        PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);
    }

    void WeekBuyItem(PopResult result, object param)
    {
        if (result == PopResult.Yes)
        {
            // Uses the fixed in-app product index 15 rather than a table row.
            InAppManager.instance.CallInAppPayment(15,WeekCashBuyItemResult);
        }
    }

    /// <summary>
    /// 캐시 아이템 구매 결과 처리
    /// </summary>
    /// <param name="_result">결과 코드</param>
    /// <param name="_msg">전송및 결과 메세지</param>
    /// <param name="_signature">결과 서명값</param>
    void WeekCashBuyItemResult(InAppResult _result, string _msg, string _signature)
    {
        if (_result == InAppResult.SUCCESS)
        {
            // Item index 37121 is sent in place of a table row's Index.
            NetManager.instance.SendBuyItem(37121, _msg, _signature, WeekWebResultBuyItem);
        }
        else
        {
            PopUpManager.instance.addAlertPopDialog(_msg);
        }
    }

    void WeekWebResultBuyItem(Dictionary<string, object> _data)
    {
        int resultCode = 0;
        JsonDecode.Decode(ref resultCode, "ResultCode", _data);

        if (resultCode == 0)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.ShopText2[4]);
            // On success the remaining days are set to six, the post count goes up by two and the
            // row is redrawn as bought.
            UserMain.instance.WeekCashDay = 6;
            UserMain.instance.PostCnt += 2;
            UIManager.instance.PostCountRefresh();
            WeekSetUI();
        }
    }
}
