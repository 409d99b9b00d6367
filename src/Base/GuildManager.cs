using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 길드 매니져
/// </summary>
public class GuildManager
{
	// 길드 생성 비용
	public const int GuildMakeGold = 50000;
	// 길드 선물쿨타임
	public const int GuildGiftCoolHour = 24;
	// 길드원 수
	public const int MaxGuildMember = 50;
	
	#region private 변수
	GuildMemberData userGuildMemberData; // 유저자신의 멤버 데이타
	GuildData m_userGuildData; // 유저가 가입된 길드 정보.. null일수있다.
    PopupData m_pGuildJoinPopData; // 길드 가입으로 유도하는 팝업
	List<GuildData> JoinGuildDataList = new List<GuildData>(); // 가입된 길드 리스트
	List<GuildMemberData> GuildMemberDataList = new List<GuildMemberData>(); // 가입된 길드 멤버리스트
	public List<GuildData> GuildRankingList = new List<GuildData>(); // 길드 랭킹

	public int GudLoginCnt =0;
	public int RwdMsnIdx = 0;
	public bool LoginFlg = false;
	public System.DateTime RwdTm = System.DateTime.Now;

	public int NextRwdSwBell = 0;
	public int NextRwdGlCnt = 0;
    public System.DateTime NetRankTimer = System.DateTime.Now;
	#endregion

	#region init
	/// <summary>
	/// Initializes a new instance of the <see cref="GuildManager"/> class.
	/// </summary>
	private GuildManager ()
	{
	}

	private static GuildManager guildMain = null;
	public static GuildManager instance {
		get {
			if (guildMain == null) {
				GuildManager main = new GuildManager ();	
				guildMain = main;
			}
			return guildMain;
		}
	}
	
	/// <summary>
	/// 길드 매니져 닫히는 이벤트
	/// </summary>
	public void OnApplicationQuit ()
	{
		GuildMemberDataList.Clear ();
		guildMain = null;
	}
	#endregion

	/// <summary>
	/// 길드 생성/유저 정보 갱신
	/// </summary>
	/// <param name="_data">_data.</param>
	public void setGuildData (bool bCreate, Dictionary<string, object> _data)
	{
		if (_data == null || _data ["GudInfo"] == null) { 
			// 탈퇴 한것이다..
			m_userGuildData = null;
			GuildMemberDataList.Clear ();
            return;
		}
		
		Dictionary<string, object> gud = (Dictionary<string, object>)_data ["GudInfo"];
		m_userGuildData = new GuildData (gud);
		if (bCreate) {
			// 길드를 만든 것이다!! ///
			// 길드장 데이타 삽입...
			GuildMemberDataList.Add (m_userGuildData.LeaderData);
			updateMyData ();
		}
	}
	
	/// <summary>
	/// 가입 가능한 길드리스트 설정
	/// </summary>
	/// <param name="_data">_data.</param>
	public void set_JoinGuildData (Dictionary<string, object> _data)
	{
		JoinGuildDataList.Clear ();

		if ((Dictionary<string, object>)_data != null) 
		{
			List<object> GudLstData = (List<object>)_data ["GudLst"];
			GuildData data = null;
            for (int i = 0; i < GudLstData.Count; i++)
            {
                data = new GuildData((Dictionary<string, object>)GudLstData[i]);
                if (data.GudMemNum < MaxGuildMember)
                {
                    JoinGuildDataList.Add(data);
                }
            }
		}
	}
	
	/// <summary>
	/// 유저가 가입된 길드 정보.. null일수있다.
	/// </summary>
	/// <value>The user guild data.</value>
	public GuildData userGuildData {
		get {
			return m_userGuildData;
		}
	}

	/// <summary>
	/// 가입 가능한 길드리스트
	/// </summary>
	/// <value>The join guild list.</value>
	public List<GuildData> joinGuildList {
		get {
			return JoinGuildDataList;
		}
	}

	/// <summary>
	/// 길드 랭킹 설정.
	/// </summary>
	/// <param name="_data">_data.</param>
	public void set_GuildRankingData (Dictionary<string, object> _data) 
	{		
		GuildRankingList.Clear ();

		if (_data.ContainsKey ("GudRkLst"))
		{
			Dictionary<string, object> rankLstData = (Dictionary<string, object>)_data ["GudRkLst"];
			List<object> DataObjList = (List<object>)rankLstData ["Data"];

			for (int i=0; i<DataObjList.Count; i++) {
				GuildRankingList.Add (new GuildData ((List<object>)DataObjList [i]));
			}
			
			// 점수로 내림차순 정렬...
			GuildRankingList.Sort (delegate(GuildData _a, GuildData _b) {
				return _b.GudPoint.CompareTo (_a.GudPoint);
			});

			if (_data.ContainsKey ("GudRkInfo"))
			{
				rankLstData = (Dictionary<string, object>)_data ["GudRkInfo"];
				List<object> MyDataObjList = (List<object>)rankLstData ["Data"];
				if (MyDataObjList.Count > 0) {
					List<object> MyList = (List<object>)MyDataObjList [0];
					userGuildData.GudAPRk = System.Convert.ToInt32 (MyList [1]);
					userGuildData.GudPoint = System.Convert.ToInt32 (MyList [2]);
					userGuildData.OldGudAPRk = System.Convert.ToInt32(MyList[3]);
				}
			}
            JsonDecode.Decode(ref RwdTm, "RwdTm", _data);
        }
		else {
			PopUpManager.instance.addAlertPopDialog(TextData.GuildText[45]);
		}
		
	}
	#region 길드 멤버 정보 가져오기
	/// <summary>
	/// 길드 멤버 데이타 요청...
	/// </summary>
	public void requestGuildMemberData ()
	{
		if (userGuildData != null) {
			NetManager.instance.getGuildMemberData (reciveGuildMemberData);
		}
	}
	
	public void reciveGuildMemberData (Dictionary<string, object> _data) 
	{
		GuildMemberDataList.Clear ();
		
		if (_data.ContainsKey ("GudMemLst")) {
			List<object> GudMemLst = JsonDecode.toList ("GudMemLst", _data);
			
			int GuildTotalPoint = 0;
			foreach (object CrtObj in GudMemLst) {
				GuildMemberData m_data = new GuildMemberData ((Dictionary<string, object>)CrtObj);
				GuildMemberDataList.Add (m_data);
				GuildTotalPoint += m_data.GuildPoint;
			}
			
			// 점수로 내림차순 정렬...
			GuildMemberDataList.Sort (delegate(GuildMemberData _a, GuildMemberData _b) {
				return _b.GuildPoint.CompareTo (_a.GuildPoint);
			});

			if (userGuildData != null)
			{
				userGuildData.GudPoint = GuildTotalPoint;			
			}
		}
	}
	
	/// <summary>
	/// 길드 멤버 정보 갱신.
	/// </summary>
	public void updateMyData ()
	{
		foreach (GuildMemberData data in GuildMemberDataList) {
			if (data.UserID == UserMain.instance.UserID) {
				data.updateMyData ();	
				break;
			}
		}
	}

	public void removeGuildMember (GuildMemberData pdata)
	{
		if (GuildMemberDataList.Contains (pdata)) {
			GuildMemberDataList.Remove (pdata);
		}
		
		userGuildData.GudMemNum = GuildMemberDataList.Count;
	}
	
	/// <summary>
	/// 길드원 정보.
	/// </summary>
	/// <value>The guild data.</value>
	public List<GuildMemberData> GuildMemberList {
		get {
			return GuildMemberDataList;
		}
	}
	
	/// <summary>
	/// 로컬 유저가 길드장인가..
	/// </summary>
	/// <value><c>true</c> if this instance is guild leader; otherwise, <c>false</c>.</value>
	public bool isGuildLeader {
		get {
			if (userGuildData == null) {
				return false;
			}
			
			return userGuildData.LeaderID == UserMain.instance.UserID;		
		}
	}

	#endregion

	// 길드 가입 팝업
	public void showGuildJoinPop ()
	{
		if (m_pGuildJoinPopData == null) { 
            m_pGuildJoinPopData = new PopupData (PopupType.Choise, null, TextData.GuildText[5] + System.Environment.NewLine
                + TextData.GuildText[6], guildJoinPopResult);
        }

        PopUpManager.instance.addPopDialog(PopUpUI.Normal, m_pGuildJoinPopData);
    }
    
    private void guildJoinPopResult (PopResult res, object o)     
    {
        if (res == PopResult.Yes) {
            UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.GuildMainUI, SoundIndex.menu_button_1);
		}
    }
	
	public bool checkGuildNameStr(string _text)
	{
		int len = 0;
		int byteCount = 0;
		// 최소, 최대 갯수 허용 체크
		if(!string.IsNullOrEmpty(_text)==true)
		{
			byteCount = TextData.getByteString(_text);			
			len = _text.Length;
		}

		string msg = string.Empty;
		if(len < 2 || byteCount < 3)
		{			
			msg = TextData.GuildText[10] + TextData.GuildText[11];
		}
		else if(byteCount > 12)
		{
			msg = TextData.GuildText[12] + TextData.GuildText[11];
		}
		else if(TextData.CheckingSpecialText(_text) == true)
		{
			// 특수문자 체크..
			msg = TextData.GuildText[13];
		}
		
		if(msg != string.Empty)
		{
			PopUpManager.instance.addAlertPopDialog(msg);
		}
		return (msg == string.Empty );
	}

	public void Set_ChkGudLogin(Dictionary<string, object> _data)
	{
		JsonDecode.Decode (ref GudLoginCnt, "GudLoginCnt", _data);
		JsonDecode.Decode (ref RwdMsnIdx, "RwdMsnIdx", _data);
		JsonDecode.Decode (ref NextRwdSwBell, "NextRwdSwBell", _data);
		if(_data.ContainsKey("LoginFlg"))
			LoginFlg = (JsonDecode.toInt("LoginFlg",_data) == 1)? true : false;
		if(_data.ContainsKey("NextRwdGlCnt"))
			JsonDecode.Decode (ref NextRwdGlCnt, "NextRwdGlCnt", _data);
	}
}
