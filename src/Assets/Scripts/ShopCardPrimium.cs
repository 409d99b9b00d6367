/*
 * Shows the result of a unit gacha pull and lets the player pull again. BringIn hides the top and
 * bottom UI, loads the effect map if it is not loaded yet, and then starts GetUnitFlow. That
 * coroutine blocks input, plays a star-based effect for aniRunTime seconds and then calls
 * EffectSkip, which reveals the unit and sends a card-buy message. A tap in Update can end the
 * effect early once TouchTimer has run out. Retry checks inventory and currency and sends a new
 * gacha request, and ReciveGatcha stores the new unit and reopens this screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopCardEffect : GetFreshUnitUI {
	public GameObject		UnitParent;
	public tk2dUIItem		TouchEvent;
	public tk2dSprite		BackImage;
	public GameObject		EffectCard;
	public int				state = 0;				// 이펙트 단계 확인

	// 파티클
	public Transform		PaticleParent;
	public GameObject[]		CubePaticle;				// 배경 이펙트.
	public GameObject[]		PaticlePrefab;				// 유닛 카드 나올때 파장.	
	GameObject				BackParticle;

	// 다시 받기 버튼
	public tk2dUIItem		RetryButton;
	public tk2dUIItem		OkBtn;
	public tk2dSprite		PriceTypeSprite;
	public tk2dSprite		KindTypeText;
	public TextMesh			Price_Text;

	// 데이터
	private bool			InitFlag = false;
	private bool			EffectPlayCheck = false;

	const float				touchDelayTime = 1f;
	/// <summary>
	/// Starts at touchDelayTime (1s), so a tap right after opening is ignored. BringIn raises it to
	/// aniRunTime for 5+ star units.
	/// </summary>
	float					TouchTimer = touchDelayTime;
	float					aniRunTime = 5.5f;

	MoneyType				m_CardBuyMoneyType;
	int						m_nMoneyCount;
	bool					m_bTicketGatcha = false;
	bool					m_bFreeGatcha = false;

	BBobEffect				bbobEffect;
	GameObject				CubeObject;
	void Start () {
		RetryButton.OnClick += TouchEventRetry;
		OkBtn.OnClick += TouchOkButton;
	}
	
	/// <summary>
	/// TouchTimer counts down each frame. A press while bbobEffect exists goes to TouchEventExit,
	/// which ignores it until the timer reaches zero.
	/// </summary>
	void Update () {
		if( TouchTimer > 0)
				TouchTimer -= Time.deltaTime;

		if( Input.GetMouseButtonDown(0) && bbobEffect != null )
			TouchEventExit();
	}
	
	/// <summary>
	/// Callback for the effect map load; the name argument is not used.
	/// </summary>
	private void effectMapLoadCom(string name)
	{
		StartCoroutine( GetUnitFlow() );
	}
	public override void BringIn() {
		SoundOn = false;
		// If this instance was shown before, it releases itself and either brings back the
		// previous UI or, when there is none, opens the lobby menu and returns.
		if( InitFlag == true ) {		
			UIManager.instance.release_UI( SoundIndex.NONE );
			if(UIManager.instance.BringIn_Check())
				UIManager.instance.BringIn_UI();
			else{
				UIManager.instance.addUIMenu( UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1 );
				return;
			}
		}
		base.BringIn();
		UIManager.instance.hide_TopUI( true );
		UIManager.instance.hide_BotBtn( true );
		
		// EffectPlayCheck is never reset here, so the effect flow and the setup below run only on
		// the first BringIn of this instance.
		if(EffectPlayCheck == true) return;
		EffectPlayCheck = true;
		if (AssetManager.instance.effectMapAssetData == null) {
			AssetManager.instance.LoadEffectMap(effectMapLoadCom);
		} else {
			effectMapLoadCom (null);
		}

		UnitParent.SetActive( false );
		RemovePangPangEffect();
		BtnSetting();
		getRetryGatchaData();

		// Index 2 means 5 or more stars. The timer is set to 5.5s so a tap cannot cut the longest
		// effect short.
		if(PaticleColorIndex() == 2) {
			TouchTimer = aniRunTime;
		}
		InitFlag = true;
		TutoManager.instance.AddTutoBtn( 31, OkBtn.gameObject );
	}
	/// <summary>
	/// The shown price defaults to 30. For example, a gold bell pull with a unit ticket owned shows
	/// 1 with a ticket icon, a premium bell shows 300, and a black coin pull keeps 30. This label
	/// is separate from m_nMoneyCount, which is the amount the retry actually checks.
	/// </summary>
	public void BtnSetting()
	{
		int m_nPrice = 30;
		switch(GameData.SelectGatchaType)
		{
		case GatchaKIND.MONSTER_BLACK_COIN:
			PriceTypeSprite.SetSprite("CommonIcon_blarkcoin");
			break;
		case GatchaKIND.MONSTER_GOLD_BELL:
		case GatchaKIND.MONSTER_RARE_TICKET: 
			if(UserMain.instance.playerPoint(MoneyType.Unit_Ticket) > 0)
			{
				m_nPrice = 1;
				PriceTypeSprite.SetSprite("Mon6Tk");
			}
			else
			{
				PriceTypeSprite.SetSprite("CommonIcon_05");
			}
			break; 
		case GatchaKIND.MONSTER_PREMIUM_BELL: 
			PriceTypeSprite.SetSprite( "CommonIcon_05" );
			KindTypeText.SetSprite( "Shop_Text_12" );
			m_nPrice = 300;
			break;
		case GatchaKIND.MONSTER_SILVER_BELL: 
			if(UserMain.instance.playerPoint(MoneyType.Silver_Ticket) > 0)
			{
				PriceTypeSprite.SetSprite(TextData.PointIconName[21]);
				m_nPrice = 1;
			}
			else
			{
				PriceTypeSprite.SetSprite("CommonIcon_36");
			}
			break;
		}
		Price_Text.text = m_nPrice.ToString();
	}

	public override void Dismiss () {
		base.Dismiss ();
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.hide_BotBtn(false);
	}
	
	public override void backPopUp () {
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.hide_BotBtn(false);
		base.backPopUp();
		AssetManager.instance.ReleaseEffectMap();
	}
	void getRetryGatchaData()
	{
		// Caches the price type and count that TouchEventRetry checks before a retry. A pull
		// counts as a ticket pull only for Cube_Ticket or Unit_Ticket.
		m_CardBuyMoneyType = UserMain.instance.GetPriceType( GameData.SelectGatchaType );
		m_nMoneyCount = UserMain.instance.getGatchaPriceCnt( GameData.SelectGatchaType );
		m_bTicketGatcha = ( m_CardBuyMoneyType == MoneyType.Cube_Ticket||
		                   m_CardBuyMoneyType == MoneyType.Unit_Ticket );
		m_bFreeGatcha = false;
	}
	
	void AllHide()
	{
		RetryButton.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Input stays off for the whole animation and comes back on in EffectSkip. The effect is sized
	/// by the unit's star count.
	/// </summary>
	IEnumerator GetUnitFlow() {
		tk2dUIManager.Instance.InputEnabled = false;
		AllHide();

		yield return new WaitForSeconds( 0.1f);
		SoundManager.instance.playFxSound( SoundIndex.gacha_success );
		bbobEffect =  EffectManager.instance.make_BbobEffect( GameData.selectUnitData.starNum);
		
		yield return new WaitForSeconds( aniRunTime );
		EffectSkip();
	}

	/// <summary>
	/// Input is turned back on before the null check, so it returns even when no effect is left to
	/// skip.
	/// </summary>
	void EffectSkip()
	{
		tk2dUIManager.Instance.InputEnabled = true;
		if(bbobEffect == null) return;
		
		Destroy( bbobEffect.gameObject );
		SoundManager.instance.playFxSound(SoundIndex.gacha_fail);

		GameObject pang = EffectManager.instance.make_PangPangEffect( transform );
		// The burst is placed at local (320, 512, 0) under this screen's transform.
		pang.transform.localPosition = new Vector3( 320, 512, 0 );
		CubeObject = null;
		BackImage.gameObject.SetActive( false );
		if( BackParticle != null )
			BackParticle.SetActive(false);		

		UnitParent.SetActive( true );
		
		RetryButtonAcitive();

		// Reports the gacha type, star count and unit name once the unit is revealed.
		NetSockets.instance.CardBuyMessageSend( GameData.SelectGatchaType,GetStarCnt(), GameData.selectUnitData.unitName);
	}
	
	void RetryButtonAcitive()
	{
		// Retry is offered for every gacha type except MONSTER_RARE_TICKET.
		RetryButton.gameObject.SetActive( GameData.SelectGatchaType != GatchaKIND.MONSTER_RARE_TICKET);
	}

	int GetStarCnt() {
		return GameData.selectUnitData.starNum;
	}

	/// <summary>
	/// 1–3 stars give 0, 4 stars give 1, and 5 or more give 2.
	/// </summary>
	int PaticleColorIndex()
	{
		if( GameData.selectUnitData.starNum <= 3)
			return 0;
		else if( GameData.selectUnitData.starNum <= 4 )
			return 1;
		else
			return 2;
	}
	
	/// <summary>
	/// Parents the instance and resets its local position and scale so it sits at the parent's
	/// origin.
	/// </summary>
	GameObject PaticleObjectCreate( GameObject _prefab, Transform _parent )
	{
		GameObject obj = Instantiate( _prefab ) as GameObject;		
		Transform tr = obj.transform;
		tr.parent = _parent;
		tr.localPosition = Vector3.zero;
		tr.localScale = Vector3.one;
		return obj;
	}
	#region Touch Events
	void TouchEventExit()
	{
		if( TouchTimer > 0f ) return;
		
		if(bbobEffect == null) {
			Debug.LogError("bbobEffect == null");
		} else {
			Debug.LogError("bbobEffect != null");
		}
		
		if(bbobEffect != null) {
			Destroy( bbobEffect );
			EffectSkip();
		} else {
			if( GameData.selectUnitData != null ) {
				UIManager.instance.release_UI( SoundIndex.NONE );
				UIManager.instance.addUIMenu( UI_InfoType.Unit_InfoPopup ,SoundIndex.NONE );
			}
		}
	}
	void TouchEventRetry()
	{
		// The inventory-full check comes first. The currency check is skipped only for a free
		// pull.
		if ( !UserMain.instance.checkInventoryMax(true, PopupType.Notice) )
			return;

		if(!m_bFreeGatcha)
			if(!UserMain.instance.checkPlayerPoint( m_CardBuyMoneyType, m_nMoneyCount ) )
				return;
				
		// Clears the current selection before the request; ReciveGatcha sets the new unit.
		GameData.selectEquipment = null;
		GameData.selectUnitData = null;
		// The first argument is true only for a free pull that is not paid with tickets.
		NetManager.instance.SendUnitGatcha( !m_bTicketGatcha && m_bFreeGatcha, m_CardBuyMoneyType, false, ReciveGatcha );
		// Unsubscribing stops further taps from sending more requests while this one is pending.
		RetryButton.OnClick -= TouchEventRetry;
	}

	void ReciveGatcha( Dictionary<string,object> data )
	{
		int nCode = 0;
		JsonDecode.Decode( ref nCode, "ResultCode", data );
		// A non-zero ResultCode shows a network alert and stops, leaving selectUnitData null.
		if( nCode != 0 ) {
			PopUpManager.instance.addNetworkAlertPopDialog( string.Format(TextData.PopUpText[14],NetRequest.DrawItem, nCode) );
			return;
		}
		// The reply carries the spent currency's new total, the monster count and the new unit.
		MoneyType pt =  (MoneyType)System.Convert.ToInt32( data["ItTp"] );
		long val = System.Convert.ToInt64( data["ItNum"] );
		UserMain.instance.updateSeverPoint( pt, val );
		UserMain.instance.dwMonCnt = System.Convert.ToInt32( data["DwMonCnt"] );
		UnitData ud = new UnitData( (Dictionary<string,object>)data["GetItem"] );
		GameData.selectUnitData = ud;
		UserMain.instance.AddUnit( ud );
		UIManager.instance.release_UI( SoundIndex.NONE );
		// Reopens this screen type, so the reveal effect plays again for the new unit.
		UIManager.instance.addUIMenu( UI_InfoType.SHOP_CARD_EFFECT, SoundIndex.NONE );
	}
	
	void TouchOkButton()
	{
		UIManager.instance.release_UI( SoundIndex.menu_button_1 );
		UIManager.instance.BringIn_UI();
	}
	#endregion
}
