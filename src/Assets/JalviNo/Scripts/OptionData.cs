/// <summary>
/// Keeps the player's option switches. The device-side switches are loaded from PlayerPrefs as 0 or
/// 1 on construction and written back on save. On load, each missing key is first written with its
/// default: on for vibration and both camera options, off for LowOption and OneHandUI. Later reads
/// therefore always find a value. CameraOption and SkillCameraOption are stored under the keys
/// "CamearaOption" and "CamearaOption2". OptionSave writes the same five keys and, when asked,
/// sends user info to the server. The push, picture, event push and message switches are not stored
/// locally. OptionDecode reads them from the server's PFlg bit mask (0x1, 0x4, 0x8, 0x20), and a
/// set message bit is cleared and sent back when the platform blocks messages.
/// </summary>
public class OptionData {

   
	public bool vibration = true;
	public bool LowOption;
	public bool PushOption = true;
	public bool EventPushOption = true;
	public bool PicOption = true;
	public bool CameraOption = true;
    public bool SkillCameraOption = true;

    public bool KakaoMsgOn = true;

    public bool CooponBtnOn = true;

    public bool OneHandUI = false;
	public OptionData(){
		OptionLoad();
    }

	public void OptionLoad()
    {
        if (!UnityEngine.PlayerPrefs.HasKey("vibration"))
            UnityEngine.PlayerPrefs.SetInt("vibration", 1);
        vibration = UnityEngine.PlayerPrefs.GetInt("vibration") == 1 ? true : false ;

        if (!UnityEngine.PlayerPrefs.HasKey("LowOption"))
            UnityEngine.PlayerPrefs.SetInt("LowOption", 0);
        LowOption = UnityEngine.PlayerPrefs.GetInt("LowOption") == 1 ? true : false ;

        if (!UnityEngine.PlayerPrefs.HasKey("CamearaOption"))
            UnityEngine.PlayerPrefs.SetInt("CamearaOption", 1);
        CameraOption = UnityEngine.PlayerPrefs.GetInt("CamearaOption") == 1 ? true : false ;

        if (!UnityEngine.PlayerPrefs.HasKey("OneHandUI"))
            UnityEngine.PlayerPrefs.SetInt("OneHandUI", 0);
		OneHandUI = UnityEngine.PlayerPrefs.GetInt("OneHandUI") == 1 ? true : false;

        if (!UnityEngine.PlayerPrefs.HasKey("CamearaOption2"))
            UnityEngine.PlayerPrefs.SetInt("CamearaOption2", 1);
        SkillCameraOption = UnityEngine.PlayerPrefs.GetInt("CamearaOption2") == 1 ? true : false;
    }

	public void OptionSave(bool _sendFlag)
    {
        UnityEngine.PlayerPrefs.SetInt("vibration",	  vibration ? 1 : 0);
        UnityEngine.PlayerPrefs.SetInt("LowOption",	  LowOption ? 1 : 0);
        UnityEngine.PlayerPrefs.SetInt("CamearaOption",  CameraOption ? 1 : 0);
        UnityEngine.PlayerPrefs.SetInt("OneHandUI",	  OneHandUI ? 1: 0);
        UnityEngine.PlayerPrefs.SetInt("CamearaOption2", SkillCameraOption ? 1 : 0);


        if (_sendFlag)
		{
			NetManager.instance.SendSetUserInfo(null);
        }
    }

	public void OptionDecode(System.Collections.Generic.Dictionary<string, object> _data)
	{
		int nUserPushFlag = JsonDecode.toInt("PFlg", _data);
		PushOption = ((nUserPushFlag & 0x00000001) == 0) ? false : true; // 푸쉬옵션
		PicOption = ((nUserPushFlag & 0x00000004) == 0) ? false : true; // 그림 옵션
		EventPushOption = ((nUserPushFlag & 0x00000008) == 0) ? false : true; // 이벤트 푸쉬 옵션

		KakaoMsgOn = ((nUserPushFlag & 0x00000020) == 0) ? false : true;
		if (KakaoMsgOn && UserMain.instance.PlatformMessageBlocked)
		{
			KakaoMsgOn = false;
			NetManager.instance.SendSetUserInfo(null);
		}
	}
};
