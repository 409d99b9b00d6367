/*
 * Keeps one scene-surviving object that forwards game events to the TnkAd plugin and receives its
 * callbacks. Awake switches TNK_ON off for some locale and market pairs, and each outgoing call
 * checks that flag first. Opening the offerwall or showing an ad turns off tk2dUIManager input,
 * and onClose or onFailure turns it back on. Interstitials take two steps: ShowInterstitialAd
 * prepares one with AdPopUpKey, then onLoad shows it only while isOkToShow is true.
 */
using UnityEngine;



public class TNKManager : TnkAd.EventHandler
{
	/// <summary>
	/// Makes applicationStarted reach the plugin at most once per instance.
	/// </summary>
	bool m_bAppStartSend = false;

	public bool TNK_ON = true;
	public bool isOkToShow = true;

	public TNKManager()
	{

	}

	static TNKManager tnkMain = null;
	
	/// <summary>
	/// The first access creates a GameObject named "TNKManager", the same name later passed to the
	/// plugin calls, and keeps it across scene loads.
	/// </summary>
	public static TNKManager instance {
		get {
			if(tnkMain == null){
				GameObject obj = new GameObject("TNKManager");
				tnkMain = obj.AddComponent(typeof(TNKManager)) as TNKManager;
				DontDestroyOnLoad(obj);
			}
			
			return tnkMain;
		}
	}

	public void OnApplicationQuit()
	{
		// Clearing the static makes a later access to instance create a new object.
		tnkMain = null;
    }

    void Awake()
    {
		// Awake runs during AddComponent, so TNK_ON is already settled when instance returns.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			TNK_ON = false;
		}
        else if (GameData.LocaleCode == LOCALCODE.KR
            && URLData.getMarketID() == (int)MARKET_TYPE.MARKET_AMAZON)
        {
            TNK_ON = false;
        }
	}

	public void applicationStarted()
	{
		if(TNK_ON && !m_bAppStartSend)
		{
			Debug.Log("applicationStarted ");

			TnkAd.Plugin.Instance.applicationStarted();

			m_bAppStartSend = true;
		}
	}

	public void setUserName(string userID)
	{
		if( TNK_ON )
		{
			TnkAd.Plugin.Instance.setUserName(userID);
			
			if(TextData.debug)Debug.Log("actionCompleted ");

			TnkAd.Plugin.Instance.actionCompleted("kakaoLogin");

			if(TextData.debug)Debug.Log("End setUserName");
		}
	}

	public void InterstitialAD()
	{
		if( TNK_ON )
		{
			if(TextData.debug)
				Debug.Log("interstitial Ad");
		}
	}

	void notice_start()
	{
        Debug.Log("notice_start");
    }

    public void ShowOfferwall()
    {
        if (TNK_ON)
        {
			if(TextData.debug)Debug.Log("Offerwall Ad");

			// Input stays off until onClose or onFailure turns it back on.
			tk2dUIManager.Instance.InputEnabled = false;
			TnkAd.Plugin.Instance.popupAdList("금방울 무료 충전소!", "TNKManager"); 
        }
    }
    
	// TNK AD End
	public override void onReturnQueryPoint(int point)
	{
		if(TextData.debug)
			Debug.Log("##### onReturnQueryPoint " + point);
	}

	public override void onReturnPurchaseItem(long curPoint, long seqId)
	{
		if(TextData.debug)
		{
			Debug.Log("##### onReturnPurchaseItem point = " + curPoint);
			Debug.Log("##### onReturnPurchaseItem seqId = " + seqId);
		}
	}

	public override void onReturnQueryPublishState(int state)
	{
		if(TextData.debug)Debug.Log("##### onReturnQueryPublishState " + state);
	}
    
	public override void onClose(int type)
    {
		if(TextData.debug)
			Debug.Log("##### TnkAd.Listener onClose " + type);
		tk2dUIManager.Instance.InputEnabled = true;
    }

    public override void onFailure(int errCode)
    {
		if(TextData.debug)
			Debug.Log("##### TnkAd.Listener onFailure " + errCode );
		tk2dUIManager.Instance.InputEnabled = true;
    }

    public override void onLoad()
    {
		if(TextData.debug)
			Debug.Log("##### TnkAd.Listener onLoad ");
        // When isOkToShow is false, the loaded ad is dropped and input is left as it was.
        if (isOkToShow)
        {
            TnkAd.Plugin.Instance.showInterstitialAd();
        }
        else
        {
        }

    }

    public override void onShow()
    {
		if(TextData.debug) Debug.Log("##### TnkAd.Listener onShow ");
		 tk2dUIManager.Instance.InputEnabled = false;
    }
    
	public string AdPopUpKey {
		set { tnkSessionKey = value; }
		get { return tnkSessionKey; }
	}

	string tnkSessionKey = "Not";

	public string AdTutoKey {
		set { TutoADKey = value;}
		get {return TutoADKey;}
	}
	
	string TutoADKey = "Not";

	public void ShowInterstitialAd() { 
		if(TextData.debug) Debug.Log("##### ShowInterstitialAd " +AdPopUpKey);
		// A key that is null, empty or still at its initial "Not" skips the request.
		if( TNK_ON && !string.IsNullOrEmpty(AdPopUpKey) && !AdPopUpKey.Equals("Not")){
			if(TextData.debug)Debug.Log("##### ShowInterstitialAd Run" +AdPopUpKey);
			// This only prepares the ad, and onLoad shows it later.
			TnkAd.Plugin.Instance.prepareInterstitialAd(AdPopUpKey, "TNKManager");
		}
	}
	
	public void ShowTutoComInterstitialAd() {
		if(TextData.debug) Debug.Log("##### ShowTutoComInterstitialAd "+AdTutoKey);
		if( TNK_ON && !string.IsNullOrEmpty(AdTutoKey) && !AdTutoKey.Equals("Not")){
			if(TextData.debug) Debug.Log("##### ShowTutoComInterstitialAd Run"+AdTutoKey);
			// The tutorial key is reported as a completed action and does not prepare an ad.
			TnkAd.Plugin.Instance.actionCompleted(AdTutoKey);
		}
	}

}
