// The game's Kakao wrapper (KR build) over the Kakao SDK: sign-in (Kakao or guest) moving the title on, the player's profile, friends, messages.
using UnityEngine;

public class KakaoManager : MonoBehaviour
{
	public delegate void ResultDel(bool sucess, string param);
	public class MyData
	{
		public string userId, profileImageUrl, nickName;
		public bool messageBlocked;
	}
	// PlayerPrefs key of this device's guest id, kept to move the guest's account to the Kakao id later (TitleManager, NetManager.SendGuestKakaoID)
	public const string ChangeKey = "KakaoChangeKey";
	static KakaoManager _instance;
	public static KakaoManager instance
	{
		get
		{
			if (_instance == false)
			{
				_instance = FindObjectOfType(typeof(KakaoManager)) as KakaoManager;
				if (_instance == false)
					_instance = new GameObject("KakaoManager").AddComponent(typeof(KakaoManager)) as KakaoManager;
			}
			return _instance;
		}
	}
	public KakaoMessageSender m_pMessageSender = new KakaoMessageSender();
	public MyData myData = new MyData();
	public Texture myThumnail;
	public bool GuestUser;
	bool loggedIn;
	public void initKakao(ResultDel del) { KakaoSDK.Init((ok, msg) => Answer(del, ok, msg)); }
	public void initGuest(ResultDel del)
	{
		GuestUser = true;
		Answer(del, true, string.Empty);
	}
	public bool IskakaoValid() { return loggedIn; }
	// signed in (with Kakao, or as a guest without it): the title goes on to the player's profile
	public void KakaoLogin(ResultDel del)
	{
		if (GuestUser) LoginResult(del, true, string.Empty);
		else KakaoSDK.Login((ok, msg) => { loggedIn = ok; LoginResult(del, ok, msg); });
	}
	void LoginResult(ResultDel del, bool ok, string msg)
	{
		Answer(del, ok, msg);
		if (ok) TitleManager.instance.setState(TITLESTATE.KakaoGetProfile);
	}
	public void KakaoLogOut(ResultDel del) { KakaoSDK.Logout((ok, msg) => { if (ok) loggedIn = false; Answer(del, ok, msg); }); }
	public void KakaoUnRegist(ResultDel del) { KakaoSDK.Unlink((ok, msg) => { if (ok) loggedIn = false; Answer(del, ok, msg); }); }
	public void GetMyInfo(ResultDel del)
	{
		if (GuestUser)
		{
			// a guest plays under this device's id
			myData.userId = SystemInfo.deviceUniqueIdentifier;
			myData.nickName = myData.profileImageUrl = string.Empty;
			PlayerPrefs.SetString(ChangeKey, myData.userId);
			Answer(del, true, string.Empty);
			return;
		}
		KakaoSDK.LocalUser((ok, msg) =>
		{
			KakaoFriends.Friend me = KakaoFriends.Instance.me;
			myData.userId = me.userid;
			myData.nickName = me.nickname;
			myData.profileImageUrl = me.profileImageUrl;
			myData.messageBlocked = me.messageBlocked;
			Answer(del, ok, msg);
		});
	}
	public void GetFriendList(ResultDel del)
	{
		if (GuestUser) Answer(del, true, string.Empty);
		else KakaoSDK.Friends((ok, msg) => Answer(del, ok, msg));
	}
	static void Answer(ResultDel del, bool ok, string msg) { if (del != null) del(ok, msg); }
}
