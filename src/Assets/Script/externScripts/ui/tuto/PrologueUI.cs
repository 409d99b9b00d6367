/*
 * Runs the prologue tutorial as a state machine. Start fills the localized dialogue arrays from
 * JSON, then begins either at the opening or at the closing talk, depending on whether a session
 * ID already exists. setPrologeState runs each state's entry action and then records the state in
 * m_sta. The talk helpers show one line per callback from TutoUi and switch state when their array
 * runs out, while server replies arrive through NetManager callbacks that drive signup, referral,
 * login and unit selection. The End state hands control to TitleManager and destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrologueUI : MonoBehaviour {
	public enum PrologeState {
		PrologeStart = 0,
		PrologeBattle,
		PrologeBattleEndTalk,
		TalkStart,
		MemberJoin,
		INVITE_USERNICK,
		TalkEnd,
		SelectUnit,
		TalkFinish,
		End
	}
	/// <summary>
	/// Current state, written at the end of setPrologeState after the entry action has run.
	/// </summary>
	PrologeState m_sta;
	/// <summary>
	/// Index of the next line to show in whichever talk array is active; it is reset to 0 on
	/// entering TalkStart, TalkEnd and TalkFinish.
	/// </summary>
	int m_nTalkIdx;

	public CharSelectUI SelectUnitUI;
	public GameObject TutoUi_Prefab;
	/// <summary>
	/// Created lazily by showTalkUI from TutoUi_Prefab and destroyed in the End state.
	/// </summary>
	TutoUi tutoui;

	/// <summary>
	/// Filled by initTextData; all of these stay null when the localized text loads empty.
	/// </summary>
	string[] PrologueOpeningTxt;
	string[] PrologueOpeningTxt2;
	string[] prologueStartTxt;
	string userName;
	string[] prologueEndTxt;
	string[] prologueFinishTxt;

	public tk2dUIItem selectButton;
	// Use this for initialization
	void Start () {
		// Kept hidden until the SelectUnit state or a successful login shows it.
		SelectUnitUI.gameObject.SetActive(false);
		initTextData();

		// Without a session the full prologue plays from the opening; with one it jumps to the
		// closing talk, which leads into unit selection.
		if (string.IsNullOrEmpty (URLData.SessionID)) {
			setPrologeState(PrologeState.PrologeStart);
		}else{
			setPrologeState(PrologeState.TalkEnd);	
		}

		// This handler is removed again in reciveSelectUnitDel once the server accepts a choice.
		if( selectButton != null ) selectButton.OnClick += TouchSelUnit;
	}

	void initTextData( ){
		// The resource name carries the locale code, and each section is read from
		// Defence.PrologueText.<section>.Text.
		string jsonStr = ResourceManager.instance.LoadLocalText("Prologue_Json_" + GameData.LocaleCode);
		if( !string.IsNullOrEmpty( jsonStr )) {
			Dictionary<string, object> data = (Dictionary<string, object>)MiniJSON.Json.Deserialize( jsonStr );
			Dictionary<string, object> defenceData = (Dictionary<string, object>)data["Defence"];
			Dictionary<string, object> prologData = (Dictionary<string, object>)defenceData["PrologueText"];
			int i = 0;
			List<object> txtArr = (List<object>) ((Dictionary<string, object>)prologData["Opening"])["Text"];
			// Each array takes Count-1 entries, so the last JSON element is left out; a Text list
			// of 5 items yields 4 talk lines.
			PrologueOpeningTxt = new string[txtArr.Count-1];
			for( i = 0; i < txtArr.Count-1; ++i ) {
				PrologueOpeningTxt[i] = txtArr[i].ToString();
			}
			
			txtArr = (List<object>) ((Dictionary<string, object>)prologData["Opening2"])["Text"];
			PrologueOpeningTxt2 = new string[txtArr.Count-1];
			for( i = 0; i < txtArr.Count-1; ++i ) {
				PrologueOpeningTxt2[i] = txtArr[i].ToString();
			}
			
			txtArr = (List<object>) ((Dictionary<string, object>)prologData["Start"])["Text"];
			prologueStartTxt = new string[txtArr.Count-1];
			for( i = 0; i < txtArr.Count-1; ++i ) {
				prologueStartTxt[i] = txtArr[i].ToString();
			}
			
			txtArr = (List<object>) ((Dictionary<string, object>)prologData["End"])["Text"];
			prologueEndTxt = new string[txtArr.Count-1];
			for( i = 0; i < txtArr.Count-1; ++i ) {
				prologueEndTxt[i] = txtArr[i].ToString();
			}
			
			txtArr = (List<object>) ((Dictionary<string, object>)prologData["Finish"])["Text"];
			prologueFinishTxt = new string[txtArr.Count-1];
			for( i = 0; i < txtArr.Count-1; ++i ) {
				prologueFinishTxt[i] = txtArr[i].ToString();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only PrologeBattle is polled: once Main's state becomes Title, the second opening talk
		// starts.
		switch (m_sta) {
			case PrologeState.PrologeBattle:
				if (Main.instance.mainState == MainState.Title) {
					setPrologeState (PrologeState.PrologeBattleEndTalk);
				}
				break;
		}
	}

	/// <summary>
	/// Reply delegate from the nickname popup, held while registerReq is pending and cleared after
	/// its single use in NickNameUseTrue.
	/// </summary>
	PopupTextCheckReturn NickCheckResult;
	void setPrologeState( PrologeState sta ){
		switch (sta) {
			case PrologeState.PrologeStart:
				// PrologeStart and PrologeBattleEndTalk share endSceneTalkDel, which picks the
				// next state from m_sta.
				TutoManager.instance.CreateTextView(PrologueOpeningTxt, endSceneTalkDel);
				// The intro battle data is loaded right after the opening text view is created.
				loadIntroBattleData();
				break;
			case PrologeState.PrologeBattle:
				introBattleStart();
				break;
			case PrologeState.PrologeBattleEndTalk:
				TutoManager.instance.CreateTextView(PrologueOpeningTxt2, endSceneTalkDel);
				break;
			case PrologeState.TalkStart:
				m_nTalkIdx = 0;
				EffectManager.instance.deleteAllEffect();
				setStartTalk();
				break;

			case PrologeState.MemberJoin:
				CreateMemberJoinPopup();
				break;

			case PrologeState.INVITE_USERNICK:
				InviteUserNickInput();
				break;

			case PrologeState.TalkEnd:
				// When no nickname was entered, for example on the session path from Start,
				// GlovalText[72] is used as the name; for the KR locale an entered name gets
				// GlovalText[73] appended.
				if( string.IsNullOrEmpty(userName)) {
					userName = TextData.GlovalText[72];
				} else if( GameData.LocaleCode == LOCALCODE.KR ) { 
					userName += TextData.GlovalText[73];
				}
					
				// The [NAME] placeholder is replaced in the stored array itself, so a later visit
				// to TalkEnd finds no placeholder left.
				for( int i = 0; i < prologueEndTxt.Length; ++i ) {
					prologueEndTxt[i] = prologueEndTxt[i].Replace("[NAME]", userName);
				}
				m_nTalkIdx = 0;
				setEndTalk();
				break;

			case PrologeState.SelectUnit:
                    // Without a session the code logs in first, and ResultgameLogin opens the
                    // selection UI on success.
                    if (string.IsNullOrEmpty(URLData.SessionID))
                    {
                        NetManager.instance.login(ResultgameLogin);
                    }
                    else
                    {
					    SelectUnitUI.gameObject.SetActive(true);
					    SelectUnitUI.InitUI();
                    }
                    break;

			case PrologeState.TalkFinish:
				m_nTalkIdx = 0;
				setFinishTalk();
				break;

			case PrologeState.End:
				TitleManager.instance.setState( TITLESTATE.UserInfo_CubeList );
				AssetManager.instance.releaseAllFxSound();

				// The talk UI was instantiated separately, so it is destroyed on its own before
				// this object.
				if( tutoui != null ) Destroy( tutoui.gameObject);
				Destroy( gameObject );
				break;
		}
		m_sta = sta;
	}
	/// <summary>
	/// Creates the talk UI on the first show and then only toggles its active flag when it differs
	/// from the request.
	/// </summary>
	void showTalkUI( bool bShow ){
		if( bShow && tutoui == null ) {
			GameObject go = (GameObject)Instantiate( TutoUi_Prefab );
			Transform tf = go.transform;
			// The new talk UI is placed at x -2000 with unit scale.
			tf.localPosition = new Vector3(-2000,0,-1000);
			tf.localScale = Vector3.one;
			tutoui = go.GetComponent<TutoUi>();
		}

		if( tutoui.gameObject.activeSelf != bShow ) {
			tutoui.gameObject.SetActive( bShow );
		}
	}

	void endSceneTalkDel(){
		if( m_sta == PrologeState.PrologeStart) setPrologeState( PrologeState.PrologeBattle);			
		else if( m_sta == PrologeState.PrologeBattleEndTalk ) setPrologeState( PrologeState.TalkStart );
	}

	/// <summary>
	/// Passes itself as the DataSetting callback, so each callback shows the next line. With 3
	/// lines, calls at index 0, 1 and 2 show text, and the fourth call hides the UI and enters
	/// MemberJoin.
	/// </summary>
	void setStartTalk(){
		showTalkUI( m_nTalkIdx < prologueStartTxt.Length );

		if( m_nTalkIdx < prologueStartTxt.Length ) {
			tutoui.DataSetting(prologueStartTxt[m_nTalkIdx], setStartTalk );
			++m_nTalkIdx;
		}else{
			setPrologeState(PrologeState.MemberJoin);
		}
	}

	/// <summary>
	/// Same loop over prologueEndTxt, ending in SelectUnit.
	/// </summary>
	void setEndTalk(){
		showTalkUI( m_nTalkIdx < prologueEndTxt.Length );
		if( m_nTalkIdx < prologueEndTxt.Length ) {
			tutoui.DataSetting(prologueEndTxt[m_nTalkIdx], setEndTalk);
			++m_nTalkIdx;
		}else{
			setPrologeState(PrologeState.SelectUnit);
		}
	}
	
	/// <summary>
	/// Same loop over prologueFinishTxt, ending in End.
	/// </summary>
	void setFinishTalk(){
		showTalkUI( m_nTalkIdx < prologueFinishTxt.Length );

		if( m_nTalkIdx < prologueFinishTxt.Length ) {
			tutoui.DataSetting(prologueFinishTxt[m_nTalkIdx], setFinishTalk);
			++m_nTalkIdx;
		}else{
			setPrologeState(PrologeState.End);
		}
	}

	/// <summary>
	/// IdTextCheck validates the typed nickname. MemberJoinResult moves on to the referral step
	/// whatever the popup result is.
	/// </summary>
	void CreateMemberJoinPopup(){
		PopupData popdata = new PopupData( PopupType.Notice, TextData.TitleText[0], TextData.TitleText[1], MemberJoinResult);
		popdata.TextCheckDel = IdTextCheck;
		popdata.OkImgName = "T_45";
		PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, popdata );	
	}
	void MemberJoinResult( PopResult result, object param ){
		setPrologeState(PrologeState.INVITE_USERNICK);
	}

	/// <summary>
	/// A name failing the local check is answered false at once; otherwise the reply delegate and
	/// name are kept until the server answers in ResultregisterReq.
	/// </summary>
	void IdTextCheck(string _text , PopupTextCheckReturn _del) {
		if( TextData.checkUserNickStr( _text )) {
			NickCheckResult = _del;
			// Stored before the server confirms, and this is the name later inserted into the
			// closing talk.
			userName = _text;
			NetManager.instance.registerReq( _text, ResultregisterReq );
		} else {
			_del(false);
		}
	}

	/// <summary>
	/// Answers the held popup delegate at most once, then clears it.
	/// </summary>
	void NickNameUseTrue(bool _check) {
		if( NickCheckResult != null ) {
			NickCheckResult(_check);
			NickCheckResult = null;
		}
	}
	
	/// <summary>
	/// Only code 0 stores the UserID, shows the bottom UI and confirms to the popup; every other
	/// code shows an alert and leaves NickCheckResult held.
	/// </summary>
	void ResultregisterReq (Dictionary<string, object> _data)	{
		int resultCode = 0;
		JsonDecode.Decode(ref resultCode, "ResultCode", _data );
		if( resultCode == 0 ) {
			UserMain.instance.UserID = JsonDecode.toLong("UserID", _data);
			TitleUIControl.instance.botUI.SetActive(true);
			NickNameUseTrue(true);
		} else if( resultCode == 101 ) { // 닉네임 중복
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[2] );
		} else if( resultCode == 102 ) { // 닉네임 API 통신 실패
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[1] );
		} else if( resultCode == 105 ) { // 잘못된 유저
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[0] );
		} else {
			PopUpManager.instance.addAlertPopDialog( string.Format("회원가입 실패\n\n(ERROR CODE : {0})", resultCode));
		}
	}

	/// <summary>
	/// Referral popup with yes and no buttons; InviteIdTextCheck handles the entered name.
	/// </summary>
	void InviteUserNickInput() {
		PopupData popdata = new PopupData(PopupType.Choise | PopupType.InviteNick, TextData.TitleText[8], TextData.TitleText[9], ResultInviteUserNickInput); // 추천인 입력 팝업
		popdata.TextCheckDel = InviteIdTextCheck;
		popdata.InputBoxDefaultText = string.Empty;
		popdata.YesImgName = "T_46";
		popdata.NoImgName = "T_47";
		PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, popdata );	
	}

	/// <summary>
	/// Any result, yes or no, continues to TalkEnd.
	/// </summary>
	void ResultInviteUserNickInput( PopResult result, object param ) {
		setPrologeState(PrologeState.TalkEnd);
	}

	PopupTextCheckReturn NickInviteInputBox;
	void InviteIdTextCheck(string _text, PopupTextCheckReturn _del) {
		// Entering one's own nickname is refused locally without a server call, and the popup
		// delegate is not answered.
		if( userName == _text ) {
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[7] );
			return;
		}
		NickInviteInputBox = _del;
		NetManager.instance.SendrecommendNick( _text, ReceiveInviteUserCheck );
	}
	
	/// <summary>
	/// Only code 0 answers the popup delegate; codes 107, 205 and 206 show alerts, and other codes
	/// do nothing.
	/// </summary>
	void ReceiveInviteUserCheck(Dictionary<string, object> _data) {
		int resultCode = 0;
		JsonDecode.Decode(ref resultCode, "ResultCode", _data );
		if( resultCode == 0 ) { // 성공
			if (NickInviteInputBox != null) {
				NickInviteInputBox(true);
				NickInviteInputBox = null;
			}
		} else if( resultCode == 107 ) { // 자기자신 추천
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[3] );
		} else if( resultCode == 205 ) { // 없는 유저
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[4] );
		} else if( resultCode == 206 ) { // 이벤트 미참여 유저
			PopUpManager.instance.addAlertPopDialog( TextData.NetErrText[5] );
		}
	}
	
	/// <summary>
	/// Codes 0 and 213 both count as success. UserID and SessionID are stored, and the Day20Rwd
	/// flag is updated only when the key is present, being true when it equals 1.
	/// </summary>
	void ResultgameLogin(Dictionary<string, object> data) {
		int resultCode = 0;
		JsonDecode.Decode(ref resultCode, "ResultCode", data );
        if (resultCode == 0 || resultCode == 213)
        {
            UserMain.instance.UserID = JsonDecode.toLong("UserID", data);
            Debug.Log(TextData.Red(UserMain.instance.UserID.ToString()));
            JsonDecode.Decode(ref URLData.SessionID, "SessionID", data);
            if (data.ContainsKey("Day20Rwd"))
            {
                UserMain.instance.isDay20RwdUser = (JsonDecode.toInt("Day20Rwd", data) == 1);
            }
        
            SelectUnitUI.gameObject.SetActive(true);
            SelectUnitUI.InitUI();
        }
        else if (resultCode == 108)
        { 
   	        PopUpManager.instance.addAlertPopDialog("Token Create Fail !! (108)");
        }
        else
        {
            PopUpManager.instance.addAlertPopDialog( "UnKnowError" );
        }
	}

	void TouchSelUnit(){
		// The confirmation text inserts the currently selected unit's name into PopUpText[23].
		PopUpManager.instance.addPopDialog( PopUpUI.Normal, new PopupData( PopupType.Choise, TextData.GlovalText[74], string.Format( TextData.PopUpText[23], SelectUnitUI.selectUnitName), unitSelectDel ));
	}
	public void unitSelectDel( PopResult result, object data ) {
		// Only Yes sends the selection; other results close without effect.
		if( result == PopResult.Yes ) {
			NetManager.instance.sendSelectUnit( SelectUnitUI.selectUnitTableID, reciveSelectUnitDel );
		}
	}
	void reciveSelectUnitDel( Dictionary<string, object> data ){
		int resultCode = 0;
		JsonDecode.Decode(ref resultCode, "ResultCode", data );
		if( resultCode != 0 ) {
			PopUpManager.instance.addAlertPopDialog( "UnKnowError" );
			return;
		}
		// After success the button is unhooked and the selection UI locked, so later touches
		// cannot send a second choice.
		selectButton.OnClick -= TouchSelUnit;
		SelectUnitUI.touchLock = true;
		SoundManager.instance.PlayBgm( SoundIndex.BGM_Main );
		setPrologeState(PrologeState.TalkFinish);
	}
	/// <summary>
	/// Sets global GameData for the intro battle, then builds three units with IDs 1 to 3 from
	/// IntroUnitTableID and puts them in party slots 0 to 2.
	/// </summary>
	void loadIntroBattleData(){
		GameData.IntroBattle 		= true;
		GameData.SelectStage 		= 0;
		GameData.SelectDungeonType 	= DungeonType.Normal;
		GameData.SelectStageType 	= StageType.Normal;

		UserMain.instance.set_IntroUserData();

		UserMain.instance.AddUnit( new UnitData( 1, DefineClass.IntroUnitTableID[0], 70, 5 ), false );
		UserMain.instance.AddUnit( new UnitData( 2, DefineClass.IntroUnitTableID[1], 70, 5 ), false );
		UserMain.instance.AddUnit( new UnitData( 3, DefineClass.IntroUnitTableID[2], 70, 5 ), false );
		
		UserMain.instance.addCurrentPartyUnit( 0, 1 );
		UserMain.instance.addCurrentPartyUnit( 1, 2 );
		UserMain.instance.addCurrentPartyUnit( 2, 3 );

		// Wave data is read from TutoWave under WvLst.Data and handed to StageManager before the
		// main state switches to LoadIntroBattle.
		string jsonStr = ResourceManager.instance.LoadLocalText("TutoWave");
		Dictionary<string, object> data = (Dictionary<string, object>)MiniJSON.Json.Deserialize( jsonStr );
		Dictionary<string, object> jsonData = (Dictionary<string, object>)data["WvLst"];
		List<object> stageData = JsonDecode.toList( "Data", jsonData);
		StageManager.instance.load_StageData( stageData );
		Main.instance.set_State(MainState.LoadIntroBattle);

		// Loads one effect per intro unit: unit i+1's skill gives an effect table, whose resource
		// name depends on the unit's attribute.
		for( int i = 0; i < 3; ++i ) {
			SkillEffectTable effectT = TableDataManager.instance.skillEffectTable(TableDataManager.instance.skillData( UserMain.instance.get_UnitData(i+1).skillIndex ).effectTableID);
			EffectManager.instance.getEffect( "Effect_Kakao/" + effectT.resName( UserMain.instance.get_UnitData(i+1).unitAtt ));			
		}
	}

	/// <summary>
	/// The battle state was already set in loadIntroBattleData; here only the current UI is
	/// dismissed.
	/// </summary>
	void introBattleStart(){
		UIManager.instance.Dismiss_UI();
	}
}
