/*
 * Options screen. Toggle buttons write straight into SoundManager or UserMain.optionData, and
 * backPopUp saves them, passing ChangeFlag to OptionSave. Other buttons open a coupon input popup,
 * support mail or feedback, a web cafe or announcement, logout and member quit, branching on
 * GameData.LocaleCode between KR and GALDAVIA. After confirmation, logout and quit both clear
 * stored user data and end the application; quit first sends a request to the server.
 */
using UnityEngine;

public class OptionMain : UIBase
{
	public tk2dUIItem btn_Exit;
	public tk2dUIItem btn_Tip;
	public tk2dUIItem btn_Coopon;

    public TextMesh optionInfo;

	/// <summary>
	/// Set only by the push, event push, picture and message toggles. Once true, it stays true for
	/// this screen instance.
	/// </summary>
	private bool ChangeFlag;
	
	#region 사운드 on off
	/// <summary>
	/// The index order must match the handler wiring in Start and the state loading in BringIn.
	/// </summary>
	public tk2dUIToggleButton[] ButtonItem;
	public TextMesh[] ButtonText;

	public tk2dUIItem[] MidButtonItem; //회원 탈퇴
		
	#endregion
	
	public TextMesh gameverText, kakaoIDText;
   
	void Start () 
	{
		btn_Exit.OnClick += TouchExitOption;
		btn_Coopon.OnClick += PopupGetCooponReward;
		
        // The coupon button shows only when the option data enables it.
        btn_Coopon.gameObject.SetActive(UserMain.instance.optionData.CooponBtnOn);
		
		
		//사운드 관련
		ButtonItem[0].OnToggle += TouchbgmOnOff; //BgSoundOn
		ButtonItem[1].OnToggle += TouchEffOnOff; //EffSoundOn
		ButtonItem[2].OnToggle += TouchShakeOnOff; //vibration
		ButtonItem[3].OnToggle += TouchCameraOnOff; //CameraOption
		ButtonItem[4].OnToggle += TouchSystemPushOnOff; //PushOption
		ButtonItem[5].OnToggle += TouchEventPushOnOff; //EventPushOption
		ButtonItem[6].OnToggle += TouchPictureOnOff; //PicOption  
		ButtonItem[7].OnToggle += TouchLowModeOnOff; //LowOn
        ButtonItem[8].OnToggle += TouchKakaoMsgOnOff; //KakaoMsgOn
		ButtonItem[9].OnToggle += TouchOneHandUIOnOff; //OneHandUI
        ButtonItem[10].OnToggle += TouchCameraSkillOff; // SkillCameraOption
		
		
		MidButtonItem[0].OnClick += TouchCafemove; //CAFE 이동
		MidButtonItem[1].OnClick += TouchHelpEmail; //고객 센터
		MidButtonItem[2].OnClick += TouchKakaoLogout; //카카오 로그 아웃!!
		MidButtonItem[3].OnClick += TouchMemberOut; //회원 탈퇴
		
		// On GALDAVIA the logout button moves into the quit button's place and quit is hidden; on
		// other locales, guests lose the logout button.
		if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			MidButtonItem[2].transform.localPosition = MidButtonItem[3].transform.localPosition;
			MidButtonItem[3].gameObject.SetActive(false);
		}
		else if( UserMain.instance.GuestUser)
		{
			MidButtonItem[2].gameObject.SetActive(false);
		}
				
		if(UserMain.instance.GuestUser)
		{
			kakaoIDText.fontSize = 24;
		}

		//버전 표시
		int gameVersion = URLData.GAME_VERSION/10;
		int gameMinorVersion = URLData.GAME_VERSION%10;
		gameverText.text = "Ver 1."+gameVersion+"."+gameMinorVersion;
		
		optionInfo.text = TextData.GlovalText[68];

        // Labels use consecutive text entries, so ButtonText[i] gets entry 44 + i.
        for (int i = 0; i < ButtonText.Length; i++)
            ButtonText[i].text = TextData.GlovalText[44 + i];

        // KR picks entry 56 for platform users and 57 for guests; other locales always use 57.
        int nSum = (int)GameData.LocaleCode == (int)LOCALCODE.KR ? (UserMain.instance.GuestUser ? 57 : 56) : 57;
		
        kakaoIDText.text = string.Format(TextData.GlovalText[nSum], UserMain.instance.PlatformUserID );
	}
	
	
	void Update () 
	{
	
	}
	
	public override void BringIn()
	{
		base.BringIn();
		
		UIManager.instance.hide_BotBtn(true);
		
		// Each time the screen opens, the saved state is pushed back into the toggles.
		ButtonOnOffImgChange(0,SoundManager.instance.BgSoundOn);
		ButtonOnOffImgChange(1,SoundManager.instance.EffSoundOn);
		ButtonOnOffImgChange(2,UserMain.instance.optionData.vibration);
		ButtonOnOffImgChange(3,UserMain.instance.optionData.CameraOption);
		ButtonOnOffImgChange(4,UserMain.instance.optionData.PushOption);
		ButtonOnOffImgChange(5,UserMain.instance.optionData.EventPushOption);
		ButtonOnOffImgChange(6,UserMain.instance.optionData.PicOption);
		ButtonOnOffImgChange(7,UserMain.instance.optionData.LowOption);   
        ButtonOnOffImgChange(8,UserMain.instance.optionData.KakaoMsgOn);
		ButtonOnOffImgChange(9,UserMain.instance.optionData.OneHandUI); //한손 보정
        ButtonOnOffImgChange(10,UserMain.instance.optionData.SkillCameraOption);  //SkillCameraOption
	}
	
	public override void backPopUp ()
	{
        base.backPopUp();
        UIManager.instance.hide_BotBtn(false, false);
		
		// Sound settings are saved separately from the option data.
		SoundManager.instance.saveSoundSetting();
		
		UserMain.instance.optionData.OptionSave(ChangeFlag);
	}
	
	void TouchExitOption()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.BringIn_UI(false);
	}
	
	
	#region 사운드 on off
	
	void TouchbgmOnOff(tk2dUIToggleButton btn)
	{
		// Stores the flag and applies it to playback at once.
		SoundManager.instance.BgSoundOn = btn.IsOn;
		SoundManager.instance.BgmOn(btn.IsOn);
	}
	
	void TouchEffOnOff(tk2dUIToggleButton btn)
	{
		SoundManager.instance.EffSoundOn = btn.IsOn;
		SoundManager.instance.EffectOn(btn.IsOn);
	}
	
	void TouchShakeOnOff(tk2dUIToggleButton btn)
	{
		UserMain.instance.optionData.vibration = btn.IsOn;
	}
	
	void TouchCameraOnOff(tk2dUIToggleButton btn)
	{
        UserMain.instance.optionData.CameraOption = btn.IsOn;
	}
	
	void TouchSystemPushOnOff(tk2dUIToggleButton btn)
	{
		ChangeFlag = true;
        UserMain.instance.optionData.PushOption = btn.IsOn;
	}
	
	void TouchEventPushOnOff(tk2dUIToggleButton btn)
	{
		ChangeFlag = true;
        UserMain.instance.optionData.EventPushOption = btn.IsOn;
	}
	
	void TouchPictureOnOff(tk2dUIToggleButton btn)
	{
		ChangeFlag = true;
        UserMain.instance.optionData.PicOption = btn.IsOn;
	}
	
	void TouchLowModeOnOff(tk2dUIToggleButton btn)
	{
        UserMain.instance.optionData.LowOption = btn.IsOn;
	}


    void TouchKakaoMsgOnOff(tk2dUIToggleButton btn)
    {
		ChangeFlag = true;
		UserMain.instance.optionData.KakaoMsgOn = btn.IsOn;
        // A logged-in user whose platform messages are blocked cannot turn this on. The alert
        // shows, and both the option and the toggle revert to off.
        if(!UserMain.instance.GuestUser && UserMain.instance.PlatformMessageBlocked && UserMain.instance.optionData.KakaoMsgOn)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.GlovalText[58]);
            UserMain.instance.optionData.KakaoMsgOn = false;
            btn.IsOn = false;
        }
    }
	
	void TouchOneHandUIOnOff(tk2dUIToggleButton btn)
	{
		UserMain.instance.optionData.OneHandUI = btn.IsOn;
	}
	
	void TouchCameraSkillOff(tk2dUIToggleButton btn)
	{
		UserMain.instance.optionData.SkillCameraOption = btn.IsOn;
	}
	
	void ButtonOnOffImgChange(int _index, bool _on)
	{
		ButtonItem[_index].IsOn = _on;
	}
	#endregion

	
	// 고객센터 이메일!!
	void TouchHelpEmail()
	{
        // Only KR and GALDAVIA have a support route; other locales do nothing.
        if((int)GameData.LocaleCode == (int)LOCALCODE.KR)
        {
            string url = string.Format("mailto:help@support.example?subject=까불지마 몬스터 문의[UserID:{0}]", UserMain.instance.PlatformUserID);

            Application.OpenURL(url);
        }else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
        {
            PelvoNoManager.instance.PelvoNoFeedBack();
        }
	}
	#region **********홈페이지, 카페 이동.
	void TouchCafemove()
	{
        // As with support, locales other than KR and GALDAVIA do nothing here.
        if((int)GameData.LocaleCode == (int)LOCALCODE.KR)
        {
            NativeBinding.StartWebView(TextData.CafeURL, Screen.width, Screen.height, "btn_close", 80, 80, false);
        }else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
        {
            PelvoNoManager.instance.OpenAnnouncement();
        }
	}	
	void TouchMakePeople()
	{
	}
	#endregion
	#region 회원탈퇴
	public void TouchMemberOut()
	{		
		// Confirmation popup; its answer goes to ResultCheckPopup.
		PopupData data = new PopupData (PopupType.Choise, TextData.GlovalText[39], TextData.GlovalText[38], ResultCheckPopup);		
		PopUpManager.instance.addPopDialog (PopUpUI.Normal, data);
	}
     
	public void ResultCheckPopup( PopResult _result, object _data)
	{
		if( _result == PopResult.Yes)
		{
			//카카오 언링크 한 다음 회원 탈퇴.
            if((int)GameData.LocaleCode == (int)LOCALCODE.KR)
            {
                KakaoManager.instance.KakaoUnRegist(KakaoUnregistCallBack);
            }else
            {
                KakaoUnregistCallBack(true, string.Empty);
            }
		}
	}

	void KakaoUnregistCallBack(bool bSucess, string message)
	{
		Debug.Log ("KakaoUnregistCallBack " + bSucess + " : " + message);
		// The server quit request is sent only after a successful unlink; a failure is just
		// logged.
		if( bSucess)
		{
			NetManager.instance.SendMemeberQuit(ReceiveMemberOut);
		}
	}
					
	public void ReceiveMemberOut( System.Collections.Generic.Dictionary<string, object> _data)
	{
		// Notice popup; closing it runs Resultpopup, which clears local user data and quits.
		PopupData data = new PopupData (PopupType.Notice, string.Empty, TextData.GlovalText[37], Resultpopup);
		PopUpManager.instance.addPopDialog (PopUpUI.Normal, data);
	}
	
	public void Resultpopup( PopResult _result, object _data)
	{
        if((int)GameData.LocaleCode == (int)LOCALCODE.KR)
        {
		    PlayerPrefs.SetInt("GA", 0); //제거
        }else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
        {
            PelvoNoManager.instance.ClearUserData();
        }

		Main.instance.ApplicationQuit();
	}

	#endregion

	#region 보상 받기 관련

    /// <summary>
    /// Held between sending a code and the reply, so the input popup can be told the result;
    /// cleared after use.
    /// </summary>
    PopupTextCheckReturn CooponCheckDel;
	void PopupGetCooponReward()
	{
		PopupData data = new PopupData (PopupType.Choise, TextData.GlovalText[40], TextData.GlovalText[41], PopupResultCoopon);

		data.TextCheckDel = CooponCheck;

        PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, data);
	}

	void CooponCheck(string _text, PopupTextCheckReturn _del)
	{
        //하이픈 제거
        _text = _text.Replace("-", string.Empty);

        _text = _text.ToUpper();

		if(_text.Length != 12 )
		{
			PopUpManager.instance.addAlertPopDialog(TextData.GlovalText[42]);
            _del(false);
        }else
        {
            CooponCheckDel = _del;
            NetManager.instance.SendGetCooponReward(_text, ReceiveNetCoopon);
        }
	}
	/// <summary>
	/// 쿠폰 팝업에서 사용하는거!!
	/// </summary>
	void PopupResultCoopon(PopResult _result, object _obj)
	{
		if(_result != PopResult.Yes)
		{
			return;
		}
	}

	void ReceiveNetCoopon(System.Collections.Generic.Dictionary<string, object> _data)
	{
        if(CooponCheckDel != null)
        {
            // Reports success to the input popup once, then drops the callback.
            CooponCheckDel(true);
            CooponCheckDel = null;
        }
					
		PopUpManager.instance.addAlertPopDialog(TextData.GlovalText[43]);
	}

	#endregion
	# region 카카오 로그아웃
	
	void TouchKakaoLogout()
	{
        // KR logs out through the platform manager, GALDAVIA goes straight to the result, and
        // other locales do nothing.
        PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData (PopupType.Choise, null, TextData.GlovalText[55], PopupResultLogout));
	}
	
	void PopupResultLogout(PopResult _result, object _data)
	{
		if(_result == PopResult.Yes)
		{
            if ((int)GameData.LocaleCode == (int)LOCALCODE.KR)
            {

			KakaoManager.instance.KakaoLogOut(KakaoLogOutResult);
            }else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
            {
                KakaoLogOutResult(true, string.Empty);
            }
		}
	}
	
	void KakaoLogOutResult(bool sucess, string param)
	{
		if(sucess)
		{
            // Same local cleanup as member quit, then the application quits.
            if ((int)GameData.LocaleCode == (int)LOCALCODE.KR)
            {
			    //멤버 정보 초기화
			    PlayerPrefs.SetInt("GA", 0); //제거
            }else if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
            {
                PelvoNoManager.instance.ClearUserData();
            }
			Main.instance.ApplicationQuit();
		}
	}
	#endregion
	
	#region 밴드 메이킹 권유
		void BandMaketMove(PopResult _result, object data)
		{
			if(_result == PopResult.No)
			{
				return;
			}
		}
		#endregion
}
