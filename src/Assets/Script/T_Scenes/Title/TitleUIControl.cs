// The title screen (UI_InfoType.TitleUI): login buttons for TitleManager, the bottom part, and the prologue for new players.
using UnityEngine;

public class TitleUIControl : UIBase
{
	public static TitleUIControl instance = null;

	public tk2dUIItem LoginButton;
	public tk2dUIItem GuestButton;
	public GameObject botUI;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
			LoginButton.OnClick += TitleManager.instance.TouchISSDKLoginButton;
		else
			LoginButton.OnClick += TitleManager.instance.TouchLoginButton;
		GuestButton.OnClick += TitleManager.instance.TouchGuestLoginButton;
	}

	// new player: the prologue (talk, intro battle, nickname, first hero)
	public void setIntroUI()
	{
		botUI.SetActive(false);
		GameObject obj = Instantiate(Resources.Load("K_UI/TitleUI/PrologueUI")) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
	}
}
