// Stand-in for the Kakao SDK (sign-in, local user, friends, messages): answers on the next frame with success; the user and friends come from the JSON file the host may give.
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
	static string friendsFile = Environment.GetEnvironmentVariable("KAKAO_FRIENDS_FILE");
	static KakaoFriends instance;
	// another file: its lists are read on the next use
	public static string FriendsFile { get { return friendsFile; } set { friendsFile = value; instance = null; } }
	public List<Friend> friends = new List<Friend>(), appFriends = new List<Friend>();
	public Friend me = new Friend(null);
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

// Sending a message: every message is reported sent.
public class KakaoMessageSender
{
	public void SendImageKakaoMessage(List<KakaoMessageSendData> list, int templateId, KakaoMessageSendResultDel del) { Sent(list, del); }
	public void SendInviteKakaoMessage(List<KakaoMessageSendData> list, KakaoMessageSendResultDel del) { Sent(list, del); }
	public void SendInviteMultiKakaoMessage(List<KakaoMessageSendData> list, KakaoMessageSendResultDel del) { Sent(list, del); }
	static void Sent(List<KakaoMessageSendData> list, KakaoMessageSendResultDel del)
	{
		foreach (KakaoMessageSendData d in list) d.sendSucess = true;
		if (del != null) NativeAnswers.Later(() => del(list));
	}
}

// The SDK's requests: each succeeds (a person who signs in and allows all); the local user is KakaoFriends.Instance.me.
public static class KakaoSDK
{
	public static void Init(Action<bool, string> answer) { Answer(answer); }
	// the answer to Login: success unless a test sets an error (a person who cancels the sign-in)
	public static string LoginError;
	public static void Login(Action<bool, string> answer) { string error = LoginError; NativeAnswers.Later(() => answer(error == null, error ?? string.Empty)); }
	public static void Logout(Action<bool, string> answer) { Answer(answer); }
	public static void Unlink(Action<bool, string> answer) { Answer(answer); }
	public static void LocalUser(Action<bool, string> answer) { Answer(answer); }
	public static void Friends(Action<bool, string> answer) { Answer(answer); }
	static void Answer(Action<bool, string> answer) { NativeAnswers.Later(() => answer(true, string.Empty)); }
}
