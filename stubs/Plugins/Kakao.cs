// Stand-in for the Kakao SDK and its manager (sign-in, profile, friends, messages): answers at once with success; the friend list comes from the JSON file the host may give.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void KakaoMessageSendResultDel(List<KakaoMessageSendData> data);

// Friend file (path in FriendsFile, default from the environment variable KAKAO_FRIENDS_FILE):
// {"me": {"userid": "...", "nickname": "..."}, "friends": [friend, ...], "appFriends": [friend, ...]},
// friend = {"userid", "nickname", "profileImageUrl", "messageBlocked", "supportedDevice"}. No file: empty lists.
public class KakaoFriends
{
	public class Friend
	{
		public string userid, nickname, profileImageUrl;
		public bool messageBlocked, supportedDevice;
		public DateTime inviteTime, msgSendTime;
		public bool m_uiSelect, m_inviteMsgBlock;
		internal Friend(Dictionary<string, object> d)
		{
			userid = Read(d, "userid", "");
			nickname = Read(d, "nickname", "");
			profileImageUrl = Read(d, "profileImageUrl", "");
			messageBlocked = Read(d, "messageBlocked", false);
			supportedDevice = Read(d, "supportedDevice", true);
		}
		static T Read<T>(Dictionary<string, object> d, string key, T def)
		{
			object v;
			return d != null && d.TryGetValue(key, out v) && v is T ? (T)v : def;
		}
	}
	public static string FriendsFile = Environment.GetEnvironmentVariable("KAKAO_FRIENDS_FILE");
	static KakaoFriends instance;
	public List<Friend> friends = new List<Friend>(), appFriends = new List<Friend>();
	internal Friend me = new Friend(null);
	public static KakaoFriends Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new KakaoFriends();
				if (!string.IsNullOrEmpty(FriendsFile) && System.IO.File.Exists(FriendsFile))
				{
					Dictionary<string, object> d = MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(FriendsFile)) as Dictionary<string, object>;
					instance.me = new Friend(d.ContainsKey("me") ? d["me"] as Dictionary<string, object> : null);
					instance.friends = Load(d, "friends");
					instance.appFriends = Load(d, "appFriends");
				}
			}
			return instance;
		}
	}
	static List<Friend> Load(Dictionary<string, object> d, string key)
	{
		List<Friend> l = new List<Friend>();
		if (d.ContainsKey(key))
			foreach (object o in (List<object>)d[key]) l.Add(new Friend(o as Dictionary<string, object>));
		return l;
	}
	public Friend GetGameFriends(string userid) { return appFriends.Find(f => f.userid == userid); }
	public Friend GetKakaoFriends(string userid) { return friends.Find(f => f.userid == userid); }
}

public class KakaoMessageSendData
{
	public string kakaoID, nickName, errorMsg;
	public bool sendSucess;
	public KakaoMessageSendData(KakaoFriends.Friend friend)
	{
		kakaoID = friend.userid;
		nickName = friend.nickname;
	}
}

public class KakaoManager
{
	public delegate void ResultDel(bool sucess, string param);
	public class MyData
	{
		public string userId, profileImageUrl, nickName;
		public bool messageBlocked;
	}
	// Sending a message: every message is reported sent.
	public class MessageSender
	{
		public void SendImageKakaoMessage(List<KakaoMessageSendData> list, int templateId, KakaoMessageSendResultDel del) { Sent(list, del); }
		public void SendInviteKakaoMessage(List<KakaoMessageSendData> list, KakaoMessageSendResultDel del) { Sent(list, del); }
		public void SendInviteMultiKakaoMessage(List<KakaoMessageSendData> list, KakaoMessageSendResultDel del) { Sent(list, del); }
		static void Sent(List<KakaoMessageSendData> list, KakaoMessageSendResultDel del)
		{
			foreach (KakaoMessageSendData d in list) d.sendSucess = true;
			if (del != null) del(list);
		}
	}
	public const string ChangeKey = "KakaoChangeKey";
	public static readonly KakaoManager instance = new KakaoManager();
	public MessageSender m_pMessageSender = new MessageSender();
	public MyData myData = new MyData();
	public Texture myThumnail;
	public bool GuestUser;
	bool loggedIn;
	public void initKakao(ResultDel del) { Answer(del); }
	public void initGuest(ResultDel del) { GuestUser = true; Answer(del); }
	public bool IskakaoValid() { return loggedIn; }
	public void KakaoLogin(ResultDel del) { loggedIn = true; Answer(del); }
	public void KakaoLogOut(ResultDel del) { loggedIn = false; Answer(del); }
	public void KakaoUnRegist(ResultDel del) { loggedIn = false; Answer(del); }
	public void GetMyInfo(ResultDel del)
	{
		KakaoFriends.Friend me = KakaoFriends.Instance.me;
		myData.userId = me.userid;
		myData.nickName = me.nickname;
		myData.profileImageUrl = me.profileImageUrl;
		myData.messageBlocked = me.messageBlocked;
		Answer(del);
	}
	public void GetFriendList(ResultDel del) { Answer(del); }
	static void Answer(ResultDel del) { if (del != null) del(true, ""); }
}
