/*
 * Runs the title scene's startup as a chain of steps. setState stores a TITLESTATE and runs that
 * state's handler. Most handlers send a request through NetManager, a login SDK manager or a
 * popup, and the reply's callback calls setState with the next state. In the shown handlers the
 * chain goes from Init through version check, game agreement, resource load and platform login,
 * then table data, server time, member login, user, friend, attendance, mailbox, invite, mission
 * and notice data, and ends in LoadingEnd. titleState holds the current step so ErrorPopup can
 * name it, and closing that popup quits the app.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain class rather than a MonoBehaviour, so Unity does not call OnApplicationQuit on it by
/// itself.
/// </summary>
public class TitleManager {
	
	/// <summary>
	/// Highest table id that loadTableData requests; loadTableRecive moves on when it handles the
	/// reply carrying this id.
	/// </summary>
	private const int GetReferenceCount = 21;
	
	/// <summary>
	/// Read from NetManager.instance once, in the constructor; a later NetManager instance is not
	/// seen until a new TitleManager is built.
	/// </summary>
	private NetManager netMain;
	/// <summary>
	/// PlayerPrefs key for the agreement flag; a stored 1 means agreed, and a missing key or 0
	/// means the agreement is still needed.
	/// </summary>
	private string GameAgreeKey = "GA";
	
#region Singleton Method
	private static TitleManager titleMain = null;
	/// <summary>
	/// The private constructor registers itself as the singleton, so instances come only through
	/// the instance property.
	/// </summary>
	private TitleManager() {
		titleMain = this;
		netMain = NetManager.instance;
	}
	public static TitleManager instance
	{
		get
		{
			// Built on first access, and again after OnApplicationQuit has cleared the reference.
			if (titleMain == null)
				new TitleManager();
			
			return titleMain;
		}
	}

	public void OnApplicationQuit(){
		// Clearing the reference makes the next instance access build a fresh manager with default
		// state.
		titleMain = null;
	}
#endregion

#region ISDK
	/// <summary>
	/// ISDK初始化开始
	/// </summary>
	private void ISDKInit() {
		PelvoNoManager.instance.initPelvoNo();
	}

	/// <summary>
	/// ISDK登陆
	/// </summary>
	private void ISSDKLogin() {
		// With a session the SDK already reports as valid, the result callback is called directly
		// with success and no button is shown.
		if (PelvoNoManager.instance.IsLoginValid()) { // 自动登陆成功则可以就显示菜单画面
			ISSDKLoginResultDel(true, string.Empty);
		} else {	// 创建登陆画面
			// Otherwise only the login button is shown and guest login is hidden; pressing it goes
			// through TouchISSDKLoginButton.
			TitleUIControl.instance.LoginButton.gameObject.SetActive(true);
			TitleUIControl.instance.GuestButton.gameObject.SetActive(false);
		}
	}
	
	public void TouchISSDKLoginButton(){
		// A press while a session is already valid does nothing, so no second login request
		// starts.
		if (!PelvoNoManager.instance.IsLoginValid()){
			PelvoNoManager.instance.PelvoNoLogin(ISSDKLoginResultDel);
		}
	}
	
	private void ISSDKLoginResultDel(bool _result,string _msg){
		Debug.Log("ISSDKLoginResultDel " + _result + " : " + _msg);
		
		if (_result){
			TitleUIControl.instance.LoginButton.gameObject.SetActive(false);
			TitleUIControl.instance.GuestButton.gameObject.SetActive(false);
			
			// A successful SDK login goes straight to LoadTableData; the profile and friend-list
			// steps of the KR path are not run here.
			setState(TITLESTATE.LoadTableData);
		} else {
			// On failure the flow returns to ISSDKLogin, which shows the login button again unless
			// a session became valid meanwhile.
			ISSDKLogin();
		}
	}
	
#endregion // ISDK

#region kakaoRegion
	/// <summary>
	/// kakao初始化开始
	/// </summary>
	private void kakaoInit() {
		KakaoManager.instance.initKakao(kakaoInitResultDel);
	}
	/// <summary>
	/// kako初始化结果返回
	/// </summary>
	/// <param name='bSucess'>
	/// b sucess.
	/// </param>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void kakaoInitResultDel(bool bSucess, string param) {
		// Moves on to the version check whatever the init result was.
		setState(TITLESTATE.VersionCheck);
	}

	/// <summary>
	/// 开始使用kakao登陆
	/// </summary>
	private void kakaoLogin() {
		if (KakaoManager.instance.IskakaoValid()) {
			TouchLoginButton();
		}
	}
	
	/// <summary>
	/// Starts the SDK login only when no valid session exists, with kakaoLoginResultDel handling
	/// the reply.
	/// </summary>
	public void TouchLoginButton(){
		if (!KakaoManager.instance.IskakaoValid()){
			KakaoManager.instance.KakaoLogin(kakaoLoginResultDel);
		}
	}
	
	private void kakaoLoginResultDel(bool _result,string _msg){
		// Only failure is handled here, by going back through kakaoLogin.
		if(!_result){
			kakaoLogin();
		}
	}
	
	public void TouchGuestLoginButton(){
		TitleUIControl.instance.LoginButton.gameObject.SetActive(false);
		TitleUIControl.instance.GuestButton.gameObject.SetActive(false);
		
		// Switches the SDK to guest mode before the normal login call, so guest and account login
		// share kakaoLoginResultDel.
		KakaoManager.instance.initGuest(null);
		KakaoManager.instance.KakaoLogin(kakaoLoginResultDel);
	}
	
	/// <summary>
	/// 获得kakaoProfile
	/// </summary>
	private void GetKakaoProfile() {
		if(TitleUIControl.instance != null){
			TitleUIControl.instance.GuestButton.gameObject.SetActive(false);
			TitleUIControl.instance.LoginButton.gameObject.SetActive(false);
		}
		
		// Non-guest accounts get the agreement flag set here, so checkGameAgree skips the
		// agreement popup on later runs.
		if(!KakaoManager.instance.GuestUser){
			PlayerPrefs.SetInt(GameAgreeKey, 1);
		}
		KakaoManager.instance.GetMyInfo(GetKakaoProfileResult);
		
	}
	
	private void GetKakaoProfileResult(bool _bSucess, string _msg) {
		if (_bSucess) {
			string userID = UserMain.instance.PlatformUserID;
			
			// The platform user ID is compared with a fixed list of sixteen IDs. A match turns
			// debug logging on for this session, and any other ID turns it off.
			if (userID.Equals("10000000000000001") ||
			    userID.Equals("10000000000000002") ||
			    userID.Equals("10000000000000003") ||
			    userID.Equals("10000000000000004") ||
			    userID.Equals("10000000000000005") ||
			    userID.Equals("10000000000000006") ||
			    userID.Equals("10000000000000007") ||
			    userID.Equals("10000000000000008") ||
			    userID.Equals("10000000000000009") ||
			    userID.Equals("10000000000000010") ||
			    userID.Equals("10000000000000011") ||
			    userID.Equals("10000000000000012") ||
			    userID.Equals("10000000000000013") ||
			    userID.Equals("10000000000000014") ||
			    userID.Equals("10000000000000015") ||
				userID.Equals("10000000000000016")
			    ){
				TextData.debug = true;
			}else{
				TextData.debug = false;
			}
			
			// The chat debug flag copies TextData.debug, so both follow the ID check above.
			ChattingUIControl.AddDebugFlag = TextData.debug;
			
			setState(TITLESTATE.KakaoFriendList);
		} else {
			// A failed profile request only shows an alert with the SDK message, and the state
			// does not advance.
			PopUpManager.instance.addAlertPopDialog(string.Format("유저 정보를 가져오는데\n\n실패하였습니다.\n({0})", _msg));
		}
	}
	
	/// <summary>
	/// 获得kakao好友列表
	/// </summary>
	private void GetKakaoFriendList() {
		KakaoManager.instance.GetFriendList(ResultGetFriendList);
	}
	
	private void ResultGetFriendList(bool _bSucess, string _msg) {
		if (_bSucess) {
			// With the friend list loaded, the flow goes to table data, the same step the GALDAVIA
			// locale reaches from its SDK login.
			setState(TITLESTATE.LoadTableData);
		} else {
			// ErrorPopup reports this as a KakaoFriendList error, and closing the popup quits the
			// app.
			ErrorPopup(_msg);
		}
	}
#endregion
	
	private TITLESTATE titleState;
	public TITLESTATE state
	{
		get { return titleState; }
	}


	private void init() {
		// KR init waits for the SDK init callback, which then sets VersionCheck.
		if (GameData.LocaleCode == LOCALCODE.KR) {
			kakaoInit();
		} else if (GameData.LocaleCode == LOCALCODE.GALDAVIA) {
			// Non-product builds in this locale always turn debug output on.
			if(!GameData.ProductVersion){
				TextData.debug = true;
			}
			
			ISDKInit();
		
			// The version check is called directly instead of through setState, so titleState
			// stays Init. Any error popup from the version reply therefore shows Init as the step.
			getVersionCheck();
		}
	}
	
	private void setloginState() {
		if (GameData.LocaleCode == LOCALCODE.KR) {
			kakaoLogin();
		} else if (GameData.LocaleCode == LOCALCODE.GALDAVIA) {
			ISSDKLogin();
		}
	}

	/// <summary>
	/// Each handler runs synchronously inside this call, and its reply's callback calls setState
	/// again, so the chain advances one step per reply.
	/// </summary>
	public void setState(TITLESTATE _sta) {
		if(TextData.debug){
			Debug.Log("titleState : ========== " + _sta);
		}
		
		// Stored before dispatch so that ErrorPopup, called from the handler or its callback,
		// reports this state.
		titleState = _sta;
		
		switch (titleState) {
		case TITLESTATE.Init:
			init();
			break;
		case TITLESTATE.VersionCheck:
			getVersionCheck();
			break;
		case TITLESTATE.GameAgree:
			checkGameAgree();
			break;
		//  Login
		case TITLESTATE.Login:
			setloginState();
			break;
		case TITLESTATE.KakaoGetProfile:
			GetKakaoProfile();
			break;
		case TITLESTATE.KakaoFriendList:
			GetKakaoFriendList();
			break;
		// 로그인, 유저 키 발급
		case TITLESTATE.MemberLogin:
			gameLogin();
			break;
		case TITLESTATE.ResourceLoad:
			resourceLoad();
			break;
		case TITLESTATE.LoadTableData:
			// When the ad manager is on, the user name is set and an interstitial ad is started
			// before the table requests go out.
			if(TNKManager.instance.TNK_ON){
				TNKManager.instance.setUserName(UserMain.instance.PlatformUserID);
				TNKManager.instance.InterstitialAD();
			}
			
			loadTableData();
			break;
		// MemberQuit has no handler; the state is only recorded.
		case TITLESTATE.MemberQuit:
			break;
		case TITLESTATE.GetServerTime:
			SendGetServerTime();
			break;
		case TITLESTATE.UserInfo_CubeList:
			// The loading indicator goes on at the first user-data request, and LoadingEnd removes
			// the loading UI through Main.
			UIManager.instance.showLoading(true);
			GetUserInfoEquipmentList();		// 큐브 조각 및 큐브 정보
			break;
		case TITLESTATE.UserInfo_MonList:
			GetUserInfoMonList();			// 유닛 리스트 정보
			break;
		// 유저 정보 가져오기
		case TITLESTATE.UserInfoResult:
			userInfoRequest();
			break;
		// 친구 리스트 가져오기
		case TITLESTATE.GetFriendList:
			friendListRequest();
			break;
		// 연속 출석 데이터 확인
		case TITLESTATE.DeteConCheck:
			DateConCheck();
			break;
		// 우편함 데이터 확인
		case TITLESTATE.GetPostData:
			NetGetPostData();
			break;
		// 친구 요청 대기
		case TITLESTATE.GetInviteReciveFriendList:
			friendReciveRequest();
			break;
		// 임무 데이터 정보
		case TITLESTATE.GetMissionData:
			GetNetMissionData();
			break;
		case TITLESTATE.GetNotice:
			GetNotice();
			break;
		case TITLESTATE.End:
			LoadingEnd();
			break;
		}
	}

#region Server Time
	private void SendGetServerTime(){
		// Server time is requested, and the flow moves to member login at once without waiting for
		// the time reply.
		TimeManager.instance.GetServerTime();
		
		setState(TITLESTATE.MemberLogin);
	}
#endregion

	private void ErrorPopup(string _Msg){
		
		// For example the message reads "(VersionCheck :details)": the state name, then the error
		// text.
		string strMsg = string.Format("({0} :{1})", titleState, _Msg);
		
		PopUpManager.instance.addPopDialog(
			PopUpUI.Normal,
			new PopupData(
				PopupType.Notice,
				"ERROR",
				strMsg,
				ErrorPopupResut
			)
		);
		
		Debug.Log(strMsg);
	}
	
	private void ErrorPopupResut( PopResult res , object data){
		// Any button on the error popup quits the application, so every error routed here ends the
		// run.
		Main.instance.ApplicationQuit();
	}

#region Version Region
	private void getVersionCheck() {
		netMain.getServerVersion(getVersionRecive);
	}
	private void getVersionRecive(Dictionary<string, object> data) {
		try{
			// A missing Version or MktUrl key throws KeyNotFoundException, which the catch turns
			// into the error popup.
			int version = Convert.ToInt32(data[NetJsonKey.Version.ToString()]);
			URLData.MarketURL = data[NetJsonKey.MktUrl.ToString()].ToString();
			
			// A negative version shows a notice filled with the server's stime and etime values,
			// and closing it quits the app.
			if (version < 0) {
				string stime = Convert.ToString(data["stime"]);
				string etime = Convert.ToString (data["etime"]);
				PopUpManager.instance.addPopDialog(
					PopUpUI.Normal,
					new PopupData(
						PopupType.Notice,
						null,
						string.Format(TextData.GlovalText[25], stime, etime),
						noticeGameQuitPopResult
					)
				);
			} else if (version > URLData.GAME_VERSION) {
				// Reached when the server version is newer than the built-in one, for example 5
				// against GAME_VERSION 4. Either answer to the choice popup ends by quitting,
				// after opening the market URL on Yes.
				URLData.MarketURL = data[NetJsonKey.MktUrl.ToString()].ToString();
				
				// "현재 게임버전이 구버전입니다. 마켓으로 이동하시겠습니까?"
				PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, null, TextData.PopUpText[21], noticeUpdatePopResult));
			}else {
				
				// Only product builds take the CDN address, stored per locale; in other builds the
				// file server URLs are not changed here.
				if (GameData.ProductVersion) {
					if (data.ContainsKey(NetJsonKey.CDN.ToString())) {
						if (GameData.LocaleCode == LOCALCODE.KR) {
							AddFileManager.FileServerUrlLive = data[NetJsonKey.CDN.ToString()].ToString();
						} else if (GameData.LocaleCode == LOCALCODE.GALDAVIA) {
							AddFileManager.FileServerUrlLiveGALDAVIA = data[NetJsonKey.CDN.ToString()].ToString();
						}
					}
				}
				// Ad keys are optional, and a missing key leaves the TNKManager value as it was.
				if (data.ContainsKey(NetJsonKey.AD_Key.ToString())) {
					TNKManager.instance.AdPopUpKey = data[NetJsonKey.AD_Key.ToString()].ToString();
				}
				if (data.ContainsKey(NetJsonKey.Tuto_AdKey.ToString())) {
					TNKManager.instance.AdTutoKey = data[NetJsonKey.Tuto_AdKey.ToString()].ToString();
				}

				// A version from 0 up to GAME_VERSION continues; for example 4 against 4 goes on
				// to the agreement step.
				setState(TITLESTATE.GameAgree);
			}
		} catch(Exception e){
			ErrorPopup(e.ToString());
		}
	}
	
	/// <summary>
	/// 서버버전 체크 결과 앱종료
	/// </summary>
	/// <param name='res'>
	/// Res.
	/// </param>
	/// <param name='o'>
	/// O.
	/// </param>
	private void noticeGameQuitPopResult(PopResult res, object o) {
		Main.instance.ApplicationQuit();
	}

	/// <summary>
	/// 버전체크 결과에 따른 마켓URL 이동
	/// </summary>
	/// <param name='res'>
	/// Res.
	/// </param>
	/// <param name='o'>
	/// O.
	/// </param>
	private void noticeUpdatePopResult(PopResult res, object o) {
		// MarketURL was set from the version reply, and quitting follows whichever button was
		// pressed.
		if (res == PopResult.Yes) {
			Application.OpenURL(URLData.MarketURL);
		}
		Main.instance.ApplicationQuit();
	}
#endregion
	
#region Game Agree

	private void checkGameAgree() {
		// On a first run the key is missing, so the agreement path is taken; a stored 1 goes
		// straight to the result handler.
		if (PlayerPrefs.HasKey(GameAgreeKey) == false || PlayerPrefs.GetInt(GameAgreeKey) == 0) {
			
			// A KR user with a valid SDK session is marked as agreed without any popup.
			if((GameData.LocaleCode == LOCALCODE.KR) && KakaoManager.instance.IskakaoValid()){
				PlayerPrefs.SetInt(GameAgreeKey, 1);
				
				GameAgreePopResult(PopResult.Yes, null);
			}else{
				// The agreement popup calls GameAgreePopResult when it closes.
				PopupData tmpPopData = new PopupData(PopupType.Notice, string.Empty, string.Empty,GameAgreePopResult);
				PopUpManager.instance.addPopDialog(PopUpUI.AgreePopup, tmpPopData);
			}
			
		} else {
			GameAgreePopResult(PopResult.Yes, null);
		}
	}
	/// <summary>
	/// Goes on to ResourceLoad for any popup result. Only GALDAVIA stores the flag here; KR stores
	/// it in checkGameAgree or GetKakaoProfile.
	/// </summary>
	public void GameAgreePopResult(PopResult res, object _obj) {
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA){
			PlayerPrefs.SetInt(GameAgreeKey, 1);
		}
		
		setState(TITLESTATE.ResourceLoad);
	}
#endregion
	
#region GameLogin / kakao Login
	private void gameLogin() {
		NetManager.instance.login(ResultgameLogin);
	}
	private void ResultgameLogin(Dictionary<string, object> data) {
		// If the ResultCode key is absent, this default of 0 is what gets compared with the NetErr
		// codes below.
		int resultCode = 0;
		
		JsonDecode.Decode(ref resultCode, NetJsonKey.ResultCode.ToString(), data);
		
		if (resultCode == (int)NetErr.OK) {
			UserMain.instance.UserID = JsonDecode.toLong(NetJsonKey.UserID.ToString(), data);
			
			if(TextData.debug){
				Debug.Log(TextData.Red(UserMain.instance.UserID.ToString()));
			}
			
			// The session ID is written into the static URLData.SessionID field.
			JsonDecode.Decode(ref URLData.SessionID, NetJsonKey.SessionID.ToString(), data);
			
			// Day20Rwd is optional: the flag is true only for the value 1, and a missing key
			// leaves it unchanged.
			if(data.ContainsKey(NetJsonKey.Day20Rwd.ToString())){
				UserMain.instance.isDay20RwdUser = JsonDecode.toInt(NetJsonKey.Day20Rwd.ToString(), data) == 1;
			}
			
			setState(TITLESTATE.UserInfo_CubeList);
		} else if (resultCode == (int)NetErr.NotExistUser) {
			// With a stored guest-change key in the KR locale, the server is asked about the
			// current platform ID. Otherwise the intro UI is shown and this state chain does not
			// advance from here.
			if(PlayerPrefs.HasKey(KakaoManager.ChangeKey) && (GameData.LocaleCode == LOCALCODE.KR)){
				NetManager.instance.SendChkGuestID(UserMain.instance.PlatformUserID,ReceiveChkGuestIDMyKakaoID);
			}else{
				TitleUIControl.instance.setIntroUI();
			}
		}else if(resultCode == (int)NetErr.OK_Create){
			// A newly created account stores its ID and session but goes to the intro UI instead
			// of the user-data steps.
			UserMain.instance.UserID = JsonDecode.toLong(NetJsonKey.UserID.ToString(), data);
			
			Debug.Log(TextData.Red(UserMain.instance.UserID.ToString()));
			
			JsonDecode.Decode(ref URLData.SessionID, NetJsonKey.SessionID.ToString(), data);
			
			TitleUIControl.instance.setIntroUI();
			
		}else if (resultCode == (int)NetErr.Fail_Token) {
			// A token failure only shows an alert, and a result code not matched above changes
			// nothing.
			PopUpManager.instance.addAlertPopDialog("Token Create Fail !! (108)");
		}
	}
#endregion
	
#region Notice
	private void GetNotice(){
		NetManager.instance.getNotice(ReceiveNoticeData);
	}
	
	private void ReceiveNoticeData(Dictionary<string,object> _data){
		// The notice list is parsed only when the count is positive.
		if(JsonDecode.toInt(NetJsonKey.NoticeCnt.ToString(), _data) > 0){
			List<object> tmpLst = JsonDecode.toList(NetJsonKey.NoticeLst.ToString(), _data);
			UserMain.instance.noticeData.setData(tmpLst);
		}
		// A CP_ON value of 1 sets the flag, any other value clears it, and a missing key keeps the
		// old value. ConnectServer later reads this flag to decide whether chat connects.
		if(_data.ContainsKey("CP_ON")){
			UserMain.instance.optionData.CooponBtnOn = (JsonDecode.toInt("CP_ON", _data) == 1) ?true :false;
		}
		
		setState(TITLESTATE.End);
	}

#endregion
	
#region Guest To kakao ID Change

	/// <summary>
	/// First of two checks when moving a guest account: the current platform ID is checked, and on
	/// OK the guest ID stored under KakaoManager.ChangeKey is checked next.
	/// </summary>
	private void ReceiveChkGuestIDMyKakaoID(Dictionary<string,object> _data){
		int tmpResult = 0;
		
		JsonDecode.Decode(ref tmpResult,NetJsonKey.ResultCode.ToString(),_data);
		
		if(tmpResult == (int)NetErr.OK){
			NetManager.instance.SendChkGuestID(PlayerPrefs.GetString(KakaoManager.ChangeKey),ReceiveChkGuestID);
		} else if (tmpResult == (int)NetErr.NotExistGuest) {
			TitleUIControl.instance.setIntroUI();
		}else{
			NetManager.instance.ResultCodeErrPopup(tmpResult);
		}
	}
	
	private void ReceiveChkGuestID(Dictionary<string,object> _data){
		int tmpResult = 0;
		
		JsonDecode.Decode(ref tmpResult,NetJsonKey.ResultCode.ToString(),_data);
		
		// OK shows the intro UI, NotExistGuest asks the user with a choice popup, and other codes
		// go to NetManager's shared result-code popup.
		if(tmpResult == (int)NetErr.OK){
			TitleUIControl.instance.setIntroUI();
		} else if (tmpResult == (int)NetErr.NotExistGuest) {
			
			PopupData tmpData = new PopupData(PopupType.Choise, string.Empty, TextData.GuestText[1],PopupResultGuestChange);
			PopUpManager.instance.addPopDialog(PopUpUI.Normal, tmpData);
			
		}else{
			NetManager.instance.ResultCodeErrPopup(tmpResult);
		}
	}
	
	private void PopupResultGuestChange(PopResult _resut,object _obj){
		
		if(_resut == PopResult.Yes){
			// Yes sends the change request, whose reply shows a notice before member login is
			// retried; No shows the intro UI.
			NetManager.instance.SendGuestKakaoID(ReceiveGuestChangeSuccess);
		}else{
			TitleUIControl.instance.setIntroUI();
		}
	}
	
	private void ReceiveGuestChangeSuccess(Dictionary<string,object> _data){
		PopupData tmpData = new PopupData(PopupType.Notice, string.Empty, TextData.GuestText[2],ResultSuccessChange);
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, tmpData);
	}
	
	private void ResultSuccessChange(PopResult _resut,object _obj){
		// After the change, the member login step runs again with the same platform user.
		setState(TITLESTATE.MemberLogin);
	}

#endregion	
	
#region async Data Load

private void LoadingEnd(){
	try{
		#region Use BBS_Server
	    // The temporary user data loads and the main state switches to Menu before chat connects
	    // and the loading UI is removed. An exception in any of these calls goes to the error
	    // popup.
	    Main.instance.load_TmpUserData();
	    Main.instance.set_State(MainState.Menu);
		
		ConnectServer();
		 
		#endregion
		
		// 로딩 끝
		InAppManager.instance.Init();
		Main.instance.CoroutineLoadingUiDelCall();
		
		MissionManager.instance.MissionSuccessCount();
		
		Main.instance.memoryGC();
	}catch(Exception e){
		ErrorPopup(e.ToString());
	}
}

private void ConnectServer(){
	
	// With the CP_ON flag off, the chat panel is hidden and no socket connection is made.
	if(!UserMain.instance.optionData.CooponBtnOn){
		ChattingUIControl.instance.ChattingParent.SetActive(false);
		return;
	}
	
    string PlayID = UserMain.instance.PlatformUserID;
    string NickName = UserMain.instance.playerNickName;
	// The guild name is cleared before connecting, so the connection starts without guild
	// information.
	NetSockets.instance.GuildName = string.Empty;
	
	NetSockets.instance.ConnectServer(PlayID, NickName);
}

	/// <summary>
	///   유저가 가지고 있는 장비 == 큐브 조각 리스트 가져오기
	/// </summary>
	private void GetUserInfoEquipmentList() {
		NetManager.instance.GetUserInfoEquipmentList(ReceiveEquipmentList);
	}
	private void ReceiveEquipmentList(Dictionary<string, object> _data) {
		try{
			// The equipment data is stored before the unit list is requested, and an exception
			// here stops the chain at the error popup.
			UserMain.instance.set_EquipmentData(_data);

			setState(TITLESTATE.UserInfo_MonList);
		} catch(Exception e){
			ErrorPopup(e.ToString());
		}
	}

	/// <summary>
	///   유저가 가지고 있는 유닛 리스트 가져오기
	/// </summary>
	private void GetUserInfoMonList() {
		NetManager.instance.GetUserInfoMonList(ReceiveMonsterList);
	}
	private void ReceiveMonsterList(Dictionary<string, object> _data) {
		try{
			UserMain.instance.set_UnitData(_data);

			setState(TITLESTATE.UserInfoResult);
		} catch(Exception e){
			ErrorPopup(e.ToString());
		}
	}

	/// <summary>
	/// 유저정보 가져오기
	/// </summary>
	private void userInfoRequest() {
		NetManager.instance.GetUserInfo(ReceiveUserinfoData);
	}
	private void ReceiveUserinfoData(Dictionary<string, object> _data) {
		try{
			UserMain.instance.set_UserData(_data);
			setState(TITLESTATE.GetFriendList);
		} catch(Exception e){
			ErrorPopup(e.ToString());
		}
	}

	/// <summary>
	/// 유저 친구정보 가져오기
	/// </summary>
	private void friendListRequest() {
		NetManager.instance.GetFriendListInfo(ReceiveUserFriendData);
	}
	private void ReceiveUserFriendData(Dictionary<string, object> _data) {
		FriendManager.instance.set_FriendData(_data);
		
		setState(TITLESTATE.DeteConCheck);
	}

	/// <summary>
	/// 이벤트 연속 출석 확인
	/// </summary>
	private void DateConCheck() {
		NetManager.instance.SendMissionList((int)EventCodeType.AllDateCon, ReceiveDateConCheck);
	}
	private void ReceiveDateConCheck(Dictionary<string, object> _data) {
		try{
			MissionManager.instance.DecodeDateConCheck(_data);
			
			// Only a positive attendance count fetches the item list before the mailbox step; with
			// 0 the mailbox step follows directly.
			if(MissionManager.instance.DateConCount > 0){
				NetManager.instance.SendGetItLst(ReceiveDateConData);
			}else{
				setState(TITLESTATE.GetPostData);
			}
		} catch(Exception e){
			ErrorPopup(e.ToString());
		}
	}
	
	private void ReceiveDateConData(Dictionary<string,object> _data){
		try{
			// A missing ItLst key throws and ends in the error popup.
			TableDataManager.instance.LoadDateConData(_data[NetJsonKey.ItLst.ToString()]);
			
			setState(TITLESTATE.GetPostData);
		} catch(Exception e){
			ErrorPopup(e.ToString());
		}
	}
	
	private void NetGetPostData(){
		NetManager.instance.SendGetPostList(ReceivePostList);
	}

	private void ReceivePostList(Dictionary<string, object> _data) {
		
		UserMain.instance.SetPostData((List<object>)_data [NetJsonKey.PostLst.ToString()]);
		
		setState(TITLESTATE.GetInviteReciveFriendList);
	}
	
	/// <summary>
	/// 받은 친구요청 리스트 확인
	/// </summary>
	private void friendReciveRequest() {
		NetManager.instance.ReqFriendInviteList(resFriendInviteList);
	}
	private void resFriendInviteList(Dictionary<string, object> _data) {
		FriendManager.instance.setIvtFriendList(_data);
		
		setState(TITLESTATE.GetMissionData);
	}

	/// <summary>
	/// 유저 임무정보 가져오기
	/// </summary>
	private void GetNetMissionData() {
		// Reset before the three requests go out, because each of their callbacks increments it.
		MissionDataReciveCount = 0;
		
		// Three requests are sent together, and their replies may arrive in any order.
		NetManager.instance.SendMissionList((int)EventCodeType.TotalMission, ReceiveTotalMissionData);
		NetManager.instance.SendMissionList((int)EventCodeType.AppearDateMission, ReceiveDateMissionData);
		NetManager.instance.SendMonBookList(ReceiveBookData);
	}
	
	private int MissionDataReciveCount = 0;
	private void ReceiveTotalMissionData(Dictionary<string, object> _data) {
		
		MissionManager.instance.SettingMissionAllData((int)EventCodeType.TotalMission, _data);
		
		// For example, if book data, date missions and then total missions arrive, the counter
		// goes 1, 2, 3. Only the third callback calls SetMoveNoticeState, once.
		if((++MissionDataReciveCount) == 3){
			SetMoveNoticeState();
		}
	}
	private void ReceiveDateMissionData(Dictionary<string, object> _data) {
		
		MissionManager.instance.SettingMissionAllData((int)EventCodeType.AppearDateMission, _data);
		
		if((++MissionDataReciveCount) == 3){
			SetMoveNoticeState();
		}
	}
	
	private void ReceiveBookData(Dictionary<string,object> _data){
		
		UserMain.instance.MonBookListDataSet(_data);
		
		if((++MissionDataReciveCount) == 3){
			SetMoveNoticeState();
		}
	}
	
	private void SetMoveNoticeState(){
		// Both MissionManager calls run only after all three data sets have been stored.
		MissionManager.instance.bookClearCount();
		MissionManager.instance.CheckMissionSuccess();
		
		setState(TITLESTATE.GetNotice);
	}

#endregion
	
#region resource & table data load

	private void resourceLoad() {
		// Map images load through a callback, and resourceLoadCom shows the bottom UI before
		// starting the login step.
		ResourceManager.instance.loadMapImageResource(resourceLoadCom);
	}
	
	private void resourceLoadCom(string name) {
		
		TitleUIControl.instance.botUI.SetActive(true);
		ResourceManager.instance.loadComplete();
		
		setState(TITLESTATE.Login);
	}
	
	/// <summary>
	/// Set by the first failing table reply, so later replies are skipped and only that one error
	/// popup comes from table loading.
	/// </summary>
	private bool LoadDataTableErr = false;
	
	private void loadTableData() {
	
		LoadDataTableErr = false;
		
		// Requests ids 1 to 21, one call per id; GALDAVIA skips id 20, so it sends 20 requests.
		for ( int i = 1; i <= GetReferenceCount ; i++ ) {
			
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA && i == 20){
				continue;
			}
			
			netMain.getTableData(i, loadTableRecive);
		}
	}
	
	private void loadTableRecive(Dictionary<string,object> data) {
		try{
			if(LoadDataTableErr){
				return;
			}
			
			// Each reply carries its own table id and is loaded under that id, so replies can
			// arrive in any order.
			int tableType = Convert.ToInt32(data[NetJsonKey.TableId.ToString()]);
		
			TableDataManager.instance.loadData(tableType, data);

			// Moving on depends on handling the reply for id 21, not on a count of replies
			// received.
			if (tableType == GetReferenceCount) {
				if(TextData.debug){
					Debug.Log(("end Load Table : " + tableType));
				}
				
				loadUnitSoundData();
			}
		} catch(Exception e){
			LoadDataTableErr = true;
			ErrorPopup(e.ToString());
		}
	}
	
	private void loadUnitSoundData(){
		if(LoadDataTableErr){
			return;
		}
		
		// Unit sound data comes from a local text resource rather than the server, and a null
		// parse result is skipped.
		List<object> unitSoundJ = TextData.parsingJsonToList(ResourceManager.instance.LoadText("UnitSound_Json"),"UnitSound");
		
		if(unitSoundJ != null){
			foreach(object value in unitSoundJ){
				TableDataManager.instance.loadUnitSound((Dictionary<string, object>)value);
			}
		}
		
		if(LoadDataTableErr){
			return;
		}
		
		// The state change runs first, and the new-unit and chat text loading happen after
		// setState returns.
		setState(TITLESTATE.GetServerTime);
		
		loadNewUnitData();
	}
	
	private void loadNewUnitData(){
		string newUnitString = ResourceManager.instance.LoadText("NewUnit_Json");
		
		if(!string.IsNullOrEmpty(newUnitString)){
			// The text is a comma-separated list; for example "a,b,c" gives three loadNewUnitList
			// calls, and empty or null text gives none.
			string[] shuffleStr = newUnitString.Split(',');
			for(int i = 0 ; i < shuffleStr.Length ; i++){
				TableDataManager.instance.loadNewUnitList(shuffleStr[i]);
			}
		}
		
		// Chat text loads whether or not the new-unit text was present.
		ChattingData.loadChatText();
	}	
#endregion
}
