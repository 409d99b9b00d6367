/*
 * Shows one of three unit draw offers on a shop card and runs the purchase for it. SetCard picks
 * the sprites, currency and price and hooks up the buy buttons. Each button handler goes through
 * CardBuy, which checks inventory and balance and then opens a confirm popup. On Yes, the popup
 * callback sends the draw request, and the reply handler updates balances, adds the units and
 * opens an effect menu. The price fields and flags carry the chosen cost from SetCard through
 * CardBuy to the request.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandUnitCardUI : MonoBehaviour {
	public tk2dSprite		TitleSprite;
	public tk2dSprite		CardSprite;
	public tk2dSprite		PriceTypeSprite;
	public TextMesh			PriceText;
	public TextMesh			PriceText_2;
	public tk2dUIItem		BuyButton;
	public tk2dUIItem		BuyButton2;
	public GameObject		NewImgSprite;

	MoneyType				m_CardBuyMoneyType;
	int						m_nMoneyCount;
	bool					m_bTicketGatcha = false;
	bool					m_bFreeGatcha = false;

	/// <summary>
	/// Set after the first SetCard so later calls don't add the click handlers again; repeated
	/// handlers would run CardBuy several times per click.
	/// </summary>
	private bool InitFlag = false;
	void Start() {
	}
	
	void Update() {
	}

	/// <summary>
	/// Kind 0 is the silver card, 1 the cash card with a second premium button, and 2 the black
	/// coin card. Any other value changes no sprites but still sets InitFlag and the price text.
	/// </summary>
	public void SetCard( int _kind ) {		
		switch( _kind ) {
			case 0:
			{
				TitleSprite.SetSprite( "Shop_Text_08" );
				CardSprite.SetSprite( "Shop_06" );
				PriceTypeSprite.SetSprite( "CommonIcon_36" );
				m_CardBuyMoneyType = MoneyType.Friend;
				if(InitFlag == false)	BuyButton.OnClick+= TouchSilver;

				// A silver ticket makes the price 1; otherwise it is 30. The money type stays
				// Friend here, and CardBuy switches it to Silver_Ticket when a ticket is held.
				if(UserMain.instance.playerPoint(MoneyType.Silver_Ticket) > 0)
				{
					m_nMoneyCount = 1;
					PriceTypeSprite.SetSprite(TextData.PointIconName[21]);
				}
				else
				{
					m_nMoneyCount = 30;
					PriceTypeSprite.SetSprite( "CommonIcon_36" );
				}

				if(NewImgSprite != null) NewImgSprite.SetActive(UserMain.instance.playerPoint(MoneyType.Silver_Ticket) > 0);
			}
			break;
			case 1:
			{
				TitleSprite.SetSprite( "Shop_Text_07" );
				CardSprite.SetSprite( "Shop_05" );
				if(UserMain.instance.playerPoint(MoneyType.Unit_Ticket) > 0)
				{
					// The price becomes the number of tickets held, so 3 tickets show as "x3". A
					// ticket draw later resets the count to 1.
					m_nMoneyCount = (int)UserMain.instance.playerPoint(MoneyType.Unit_Ticket);
					PriceTypeSprite.SetSprite("Mon6Tk_1");
				}
				else
				{
					m_nMoneyCount = 30;
					PriceTypeSprite.SetSprite("CommonIcon_05");
				}
				m_CardBuyMoneyType = MoneyType.Cash;
				if(InitFlag == false)
				{
					BuyButton.OnClick+= TouchCash;
					TutoManager.instance.AddTutoBtn(27, BuyButton.gameObject);
					BuyButton2.OnClick+= TouchCash_2; 
				}

				// Fixed text for the premium button; it matches the 300 that TouchCash_2 charges.
				PriceText_2.text = "300";
			}
			break;
			case 2:
			{
				TitleSprite.SetSprite( "Shop_Text_09" );
				CardSprite.SetSprite( "Shop_07" );
				PriceTypeSprite.SetSprite( "CommonIcon_blarkcoin" );
				m_CardBuyMoneyType = MoneyType.BlkCo;
				if(InitFlag == false)	BuyButton.OnClick+= TouchBlackCoin;
				m_nMoneyCount = 30;
			}
			break;
		}
		
		InitFlag = true;
		// The plain number is the default text; the ticket branches below replace it with "xN".
		PriceText.text = m_nMoneyCount.ToString();
		if(_kind == 1)
		{
			if(UserMain.instance.playerPoint(MoneyType.Unit_Ticket)>0 )
				PriceText.text = string.Format( "x{0}",UserMain.instance.playerPoint(MoneyType.Unit_Ticket));
		}
		else if(_kind == 0 )
		{
			if(UserMain.instance.playerPoint(MoneyType.Silver_Ticket) > 0)
				PriceText.text = string.Format( "x{0}",UserMain.instance.playerPoint(MoneyType.Silver_Ticket));
		}
		// 0.7 is the unselected size in SelectCard, so the card starts out unselected.
		transform.localScale = Vector3.one * 0.7f;
	}

	public void SelectCard( bool _select )
	{
		float nSize = 0;
		if( _select == true ) nSize = 0.9f;
		else				  nSize = 0.7f;

		// Eases to 0.9 when selected or 0.7 when not, over 0.4 seconds.
		EasingFunction checkFunc = new EasingFunction( TransType.easeOutQuint );
		TransAni.Scale( gameObject ).set( ( Vector3.one * nSize ), 0.4f, checkFunc );
	}

	void TouchSilver()
	{
		CardBuy( GatchaKIND.MONSTER_SILVER_BELL );
	}
	
	void TouchCash()
	{
		if(UserMain.instance.playerPoint(MoneyType.Unit_Ticket) > 0)
			CardBuy( GatchaKIND.MONSTER_RARE_TICKET);
		else
			CardBuy( GatchaKIND.MONSTER_GOLD_BELL );
	}
	void TouchCash_2()
	{
		// Set here because SetCard only prices the main button.
		m_nMoneyCount = 300;
		CardBuy( GatchaKIND.MONSTER_PREMIUM_BELL );
	}

	void TouchBlackCoin()
	{
		CardBuy( GatchaKIND.MONSTER_BLACK_COIN );
	}

	void CardBuy( GatchaKIND Type )
	{
		// A full inventory stops the purchase before any field changes.
		if ( !UserMain.instance.checkInventoryMax(true, PopupType.Choise) )
			return;
		
		GameData.SelectGatchaType = Type;
		string ContentsText = null;
		PopupType popType = PopupType.Choise|PopupType.PointShow;
		PopupResultDelegate popDel = CardBuyNormal;
		if  (Type == GatchaKIND.MONSTER_GOLD_BELL )
		{
			// Gold bell type and price come from UserMain and replace the 30 Cash that SetCard
			// set.
			updateNormalCashGatcha();
			if(!m_bFreeGatcha)
				if(!UserMain.instance.checkPlayerPoint( m_CardBuyMoneyType, m_nMoneyCount ) )	return;
			
			ContentsText = string.Format( TextData.ShopText[8],TextData.UserPointText[(int)m_CardBuyMoneyType] ,m_nMoneyCount );
		}
		else if( Type == GatchaKIND.MONSTER_SILVER_BELL )
		{
			if(UserMain.instance.playerPoint(MoneyType.Silver_Ticket) > 0)
			{
				m_CardBuyMoneyType = MoneyType.Silver_Ticket;
			}
			else
			{
				m_CardBuyMoneyType = MoneyType.Friend;
			}

			// Uses the count from SetCard: 1 with a ticket or 30 otherwise.
			if(!UserMain.instance.checkPlayerPoint( m_CardBuyMoneyType, m_nMoneyCount ) )
				return;
			
			ContentsText = string.Format( TextData.ShopText[8],TextData.UserPointText[(int)m_CardBuyMoneyType] ,m_nMoneyCount );
		}
		else if (Type == GatchaKIND.MONSTER_PREMIUM_BELL) {
			m_CardBuyMoneyType = MoneyType.Cash;
			if(!UserMain.instance.checkPlayerPoint( m_CardBuyMoneyType, m_nMoneyCount ) )	return;
			popDel = CardBuyPrimium;
			ContentsText = string.Format( TextData.ShopText[8],TextData.UserPointText[(int)m_CardBuyMoneyType] ,m_nMoneyCount );
		}
		else if( Type == GatchaKIND.MONSTER_BLACK_COIN )
		{
			m_CardBuyMoneyType = MoneyType.BlkCo;
			if(!UserMain.instance.checkPlayerPoint( m_CardBuyMoneyType, m_nMoneyCount ) )	return;
			ContentsText = string.Format( TextData.ShopText[8],TextData.UserPointText[(int)m_CardBuyMoneyType] ,m_nMoneyCount );
		}
		else if( Type == GatchaKIND.MONSTER_RARE_TICKET )
		{
			m_CardBuyMoneyType = MoneyType.Unit_Ticket ;
			// A ticket draw always costs one ticket, whatever count the card showed.
			m_nMoneyCount = 1;
			if(!UserMain.instance.checkPlayerPoint( m_CardBuyMoneyType, m_nMoneyCount ) )
				return;
			
			ContentsText = string.Format( TextData.ShopText[8],TextData.UserPointText[(int)m_CardBuyMoneyType] ,m_nMoneyCount );
		}
		else
			return;
		// Worked out again here, so it overrides the value that updateNormalCashGatcha set.
		m_bTicketGatcha = (Type == GatchaKIND.MONSTER_RARE_TICKET);

		// The popup gets the cost and currency to show. Choosing Yes calls popDel, which is
		// CardBuyPrimium for premium and CardBuyNormal otherwise.
		PopupData data = new PopupData(popType,null ,ContentsText, popDel );
		data.pointType = m_CardBuyMoneyType;
		data.point = m_nMoneyCount;
		PopUpManager.instance.addPopDialog( PopUpUI.Normal, data );
	}

	void updateNormalCashGatcha()
	{
		m_CardBuyMoneyType = UserMain.instance.GetPriceType( GatchaKIND.MONSTER_GOLD_BELL );
		m_nMoneyCount = UserMain.instance.getGatchaPriceCnt( GatchaKIND.MONSTER_GOLD_BELL );
		m_bTicketGatcha = m_CardBuyMoneyType == MoneyType.Unit_Ticket;
	}

	void CardBuyNormal( PopResult result, object param )
	{
		if( result != PopResult.Yes ) return;
		SoundManager.instance.playFxSound( SoundIndex.gacha_start );
		
		GameData.selectEquipment = null;
		GameData.selectUnitData = null;
		// A draw is sent as free only when it is not a ticket draw and m_bFreeGatcha is set.
		NetManager.instance.SendUnitGatcha( !m_bTicketGatcha && m_bFreeGatcha, m_CardBuyMoneyType, false, ReciveGatcha );
	}

	void ReciveGatcha( Dictionary<string,object> data )
	{
		int code = JsonDecode.toInt( "ResultCode", data );
		// A nonzero ResultCode shows a network alert and changes no balances or units.
		if(code != 0)
		{
			PopUpManager.instance.addNetworkAlertPopDialog( string.Format(TextData.PopUpText[14],NetRequest.DrawItem, code ));
			return;
		}
		// The reply carries a currency type and an amount, which are passed to updateSeverPoint
		// for that type.
		MoneyType pt =  (MoneyType)System.Convert.ToInt32( data["ItTp"] );
		long val = System.Convert.ToInt64( data["ItNum"] );
		UserMain.instance.updateSeverPoint( pt, val );
		UserMain.instance.dwMonCnt = System.Convert.ToInt32( data["DwMonCnt"] );
		// The drawn unit goes into GameData.selectUnitData before the card effect menu opens.
		UnitData ud = new UnitData( (Dictionary<string,object>)data["GetItem"] );
		GameData.selectUnitData = ud;
		UserMain.instance.AddUnit( ud );
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu( UI_InfoType.SHOP_CARD_EFFECT, SoundIndex.NONE );
	}
	
	void CardBuyPrimium( PopResult result, object param )
	{
		if( result != PopResult.Yes ) return;
		SoundManager.instance.playFxSound( SoundIndex.gacha_start );
		
		GameData.selectEquipment = null;
		GameData.selectUnitData = null;
		NetManager.instance.SendUnitPrimiumGatcha( RecivePrimiumGatcha );
	}
	
	void RecivePrimiumGatcha( Dictionary<string,object> data )
	{
		int code = JsonDecode.toInt( "ResultCode", data );
		if(code != 0)
		{
			PopUpManager.instance.addNetworkAlertPopDialog( string.Format(TextData.PopUpText[14],NetRequest.Draw10Mon, code ));
			return;
		}
		// A premium reply always updates the cash balance, taken from the "GoBell" value.
		MoneyType pt =MoneyType.Cash;
		int val = System.Convert.ToInt32( data["GoBell"] );
		UserMain.instance.dwMonCnt = System.Convert.ToInt32( data["DwMonCnt"] );
		UserMain.instance.updateSeverPoint( pt, val );
		// Without "MonLst", no units are added, but the effect menu still opens.
		if( data.ContainsKey("MonLst") ) {
			Dictionary<string,object> monList = (Dictionary<string,object>)data["MonLst"];
			set_UnitList( JsonDecode.toList( "Data", monList ) );
		}		
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu( UI_InfoType.SHOP_PRIMIUM_EFFECT, SoundIndex.NONE );
	}

	/// <summary>
	/// Each entry is a list whose first two values are the unique ID and the table ID; the next two
	/// values are skipped. An entry with a zero ID is logged and skipped, and its PrimiumUnitData
	/// slot is left unchanged.
	/// </summary>
	void set_UnitList( List<object> _monList ) {
		for (int i = 0; i < _monList.Count; ++i) {
			List<object> unit = (List<object>)_monList[i];
			int index = 0;
			int uniqueID = System.Convert.ToInt32(unit[index++]);
			int dataID = System.Convert.ToInt32(unit[index++]);
			index++;
			index++;

			if (uniqueID == 0 || dataID == 0)
			{
				Debug.LogError("[monUniqueID]:" + uniqueID + "  [monTableID]:" + dataID);
				continue;
			}

			UnitData newUnit = new UnitData(uniqueID,dataID);
			UserMain.instance.AddUnit(newUnit);
			// The slot index follows the position in the list, so PrimiumUnitData needs at least
			// as many slots as there are entries.
			GameData.PrimiumUnitData[i] = newUnit;
		}
	}
}
