/*
 * Holds the signed-in player's state in one lazily built singleton. That state covers profile,
 * currencies, stamina and action-point regeneration, parties, owned monsters, collection flags,
 * stage stars, day dungeons, equipment, mail, event shop and buff timers. Server payloads arrive
 * as string-keyed dictionaries and lists, are decoded into private fields by the set_/Set methods,
 * and are then read and changed through properties and helpers used by UI, mission and network
 * code. A subset of fields feeds CheckData, and every guarded property or bulk update hands that
 * string to memcheck before and after a change, so writers must use those properties or wrap
 * direct field writes in MemStop/MemStart. Stamina and action points regenerate lazily: nothing
 * ticks in the background, and the next read through checkPlayerPoint or the timer methods adds
 * whole elapsed intervals.
 */
using System.Collections.Generic;

public class UserMain
{
	/// <summary>
	/// Backing field of the instance property; null until first access, and reset to null by
	/// releasePlayerData so the next access builds a fresh object with every field at its
	/// initializer value.
	/// </summary>
	private static UserMain m_pUser = null;
	private UserMain()
	{
	}

	// ------------- 던젼 -------------
	// 스테이지 던젼
	public Dictionary<int, DungeonData> get_DayDungeonDic(){return m_DayDungeonDic;}
	/// <summary>
	/// Gets the day dungeon.
	/// </summary>
	/// <returns>The day dungeon.</returns>
	/// <param name="_stageData">원하는 상세 던젼Data</param>
	public DungeonData get_DayDungeon(NewStageData _stageData)
	{
		// Linear scan in dictionary order that returns the first dungeon whose world UI index and
		// dungeon type both match the stage; a stage that matches nothing gives null.
		foreach(KeyValuePair<int, DungeonData> item in m_DayDungeonDic)
		{
			if(item.Value.worldUIIdx == _stageData.worldIndex &&
				item.Value.dungeonType == _stageData.dungeonType)
			{
				return item.Value;
			}			
		}
		return null;
	}

	/// <summary>
	/// Days of weekly cash product left, rounded up from the TermTm expiry in set_UserData; it
	/// stays 0 when TermTm is absent, zero-dated or already past, which makes WeekCashBuyFlag
	/// false.
	/// </summary>
	public int WeekCashDay;
	public bool WeekCashBuyFlag { get { return WeekCashDay > 0; } }

	/// <summary>
	/// Receives the CheckData string before and after every guarded write; the same instance lives
	/// as long as this UserMain.
	/// </summary>
	private MemoryCheck 			memcheck = new MemoryCheck();

	// ------------- User Data -------------
	public long		UserID	
	{
		get {return m_UserID;}
		set {m_UserID = value;}
	}
	private long	m_UserID;
	private string 	m_UserNickName;
	private int 	m_UserLevel;
	private int 	m_UserExp;
	private int		m_SelectWorld; 	// 선택된 스테이지의 월드 번호
	private int 	m_CurrentStage; // 플레이어가 플레이할수 있는 Stage
	private int		m_UserInventoryNum; 	// 유저 인벤토리 크기
	private int		m_EnchantIneventoyNum; 	// 인챈트 큐브 소유 크기

	/// <summary>
	/// Start of the stamina interval still being counted. SwBellatimeCheck advances it by whole
	/// 10-minute steps, and stamina spending resets it to now when the balance drops from full to
	/// below the maximum.
	/// </summary>
	private System.DateTime	SwBellatime = System.DateTime.Now;	// 소울주사위 마지막 충전 시간
	private int		m_Stamina;
	/// <summary>
	/// Same role as SwBellatime, but for action points on 30-minute steps with a fixed cap of 10.
	/// </summary>
	private System.DateTime	ActPwatime = System.DateTime.Now; // 전투력(행동력) 마지막 충전시간
	private int		m_ActPoint;
	private int		m_SelectPartyIndex;

	/// <summary>
	/// Expiry times of the double-experience and double-gold buffs; Set_BufData overwrites both on
	/// every full user load.
	/// </summary>
	private System.DateTime DbExpBufTm=System.DateTime.Now;
	private System.DateTime DbGoldBufTm=System.DateTime.Now;

	// 스테이지 별 별 수
	private Dictionary<int, int> m_StageStarDic = new Dictionary<int, int>();
	// 스테이지 던젼
	private Dictionary<int, DungeonData> m_DayDungeonDic = new Dictionary<int, DungeonData>();

	// ------------- Monster Data -------------
	// 도감 데이터
	private Dictionary<int,int>		m_CollectionUnit = new Dictionary<int, int>();
	// 도감에 완료한 데이터 리스트 
	private Dictionary<int,bool> 	m_monListComplete = new Dictionary<int, bool>();
	// 소유하고 있는 Monster Data
	private Dictionary<int, UnitData>	Dic_UnitData = new Dictionary<int, UnitData>();

	// ------------- Equip Data -------------
	private List <EquipmentData> EquipmentDataList = new List<EquipmentData>();
		
	// ------------- Imabllity Data -------------
	private long	m_GoldPoint;/// 껌
	/// <summary>
	/// Every currency field below is read and written through playerPoint, checkPlayerPoint,
	/// updateSeverPoint and addPlayerPoint keyed by MoneyType; only some of them are part of
	/// CheckData.
	/// </summary>
	private int		m_CashPoint; /// 금방울 
	private int		m_FriendPoint; /// 은방울
	private int		m_nMainCharactorIDX;
	private int		m_Unit_Ticket; // 몬스터 기왓장
	private int		m_Cube_Ticket; // 큐브 기왓장
	private int 	m_BlackCoin;//블랙코인
	private int		m_SvBellTk;//은방울 G박스
	private int		m_FreeDayDungeonJoin;//일일 보스 도전권
	
	// ------------- Gatcha Data -------------
	private int		m_DwMonCnt; //드워프 몬스터 카운트
	
	// ------------- Party Data -------------
	private PartyData[]		m_UserPartyDataArr = new PartyData[3];
	/// <summary>
	/// Asset names currently loaded for the five main-party slots, kept so mainPartyChange can
	/// release exactly what it loaded; a null or empty entry means nothing is held for that slot.
	/// </summary>
	private string[]		m_sMainPartyAssetName = new string[5];

	// ------------- Play Option Data -------------
	private OptionData		m_optionData = new OptionData();
	
	// ------------- Notice -------------
	public List<int>		missionLwdLst = new List<int>();
	/// <summary>
	/// Party-related methods below index m_UserPartyDataArr directly and assume all three entries
	/// were filled by set_UserData or set_IntroUserData first.
	/// </summary>
	private NoticeData m_noticedata = new NoticeData();
	private int m_MaxFriendNum;
	private int m_CashBuyEquipNum;
	public int maxInventoryNum{
		get{
			return m_UserInventoryNum;
		}}
	public int MaxFriendNum
	{
		get{
			return m_MaxFriendNum;
		}
	}
	public int CashBuyEquipNum
	{
		get{
			return m_CashBuyEquipNum;
		}
	}
	// 인챈트 큐브 보유 갯수
	public int maxEnchantCubeNum{get{return m_EnchantIneventoyNum + m_CashBuyEquipNum;}}
	// 선택된 파티번호
	public int selectPartyIndex{
		set{	
			m_SelectPartyIndex = value;
		}
		get{return m_SelectPartyIndex;}
	}

	public int FreeDayDungeonJoin
	{
		set
		{	
			m_FreeDayDungeonJoin = value;
		}
		get{return m_FreeDayDungeonJoin;}
	}
	
	// 옵션관련 Data
	public OptionData optionData{get{return m_optionData;}}
	// 공지사항 Data
	public NoticeData noticeData{get{return m_noticedata;}}
	
	private int m_KakaoInviteCount;
	
	public int kakaoInviteCount { 
		get { 
			return m_KakaoInviteCount;
		}
		set {
			m_KakaoInviteCount = value;
		}
	}
	private bool m_FirstBuyFlg;
	public bool FirstBuyFlg
	{
		get{
			return m_FirstBuyFlg;
		}
		set{
			m_FirstBuyFlg = value;
		}
	}

	// 드워프 몬스터의 카운트
	public int		dwMonCnt {
		get {
			// Guarded property: the getter and setter pass CheckData to memcheck before touching
			// the field, and the setter stores a new checksum after writing.
			memcheck.GetCheckSumErrCheck(CheckData()); 
			return m_DwMonCnt; 
		} 
		set {
			memcheck.GetCheckSumErrCheck(CheckData()); 
			m_DwMonCnt = value; 
			memcheck.SetCheckSum(CheckData()); 
		}
	}

	public bool checkFreeMonGatcha()
	{
		int nDwMonCnt = dwMonCnt;
		// True once the count reaches 5 or more; for example 4 gives false and 5 gives true.
		if(nDwMonCnt > 0 && nDwMonCnt >= 5)
			return true;
		return false;
	}

	public int setUnitBuffIndex
	{
		get
		{
			return m_nSetUnitBuffIndex; 
		}
		set
		{
			m_nSetUnitBuffIndex = value;
		}
	}
	public int m_nSetUnitBuffIndex;

	// 선택된 월드 번호
	public int selectWorld
	{
		get
		{
			// Same checksum bracket as dwMonCnt; set_UserData writes the field directly inside
			// MemStop/MemStart instead.
			memcheck.GetCheckSumErrCheck(CheckData()); 
			return m_SelectWorld;
		}
		set
		{
			memcheck.GetCheckSumErrCheck(CheckData()); 
			m_SelectWorld = value;
			memcheck.SetCheckSum(CheckData()); 
		}
	}

	// 플레이 가능한 스테이지
	public int currentStage
	{
		get
		{
			memcheck.GetCheckSumErrCheck(CheckData()); 
			return m_CurrentStage;
		}
		set
		{
			memcheck.GetCheckSumErrCheck(CheckData()); 
			m_CurrentStage = value;
			memcheck.SetCheckSum(CheckData()); 
		}
	}

	// 주메인 파티 Data
	public PartyData[]	userPartyDataArr
	{
		get
		{
			return m_UserPartyDataArr;
		}
	}
	// 선택된 메인 파티
	public PartyData	mainPartyData
	{
	    get
	    {
			// Throws IndexOutOfRangeException unless selectPartyIndex is 0, 1 or 2, and returns
			// null if the parties have not been built yet.
			return m_UserPartyDataArr[selectPartyIndex];
	    }
	}
	
	// 싱글톤
	public static UserMain instance
	{
	    get
	    {
			// Lazily creates the single instance on first access; every caller shares it until
			// releasePlayerData clears it.
			if (m_pUser == null)
			{
				m_pUser = new UserMain();				
			}
			return m_pUser;
	    }
	}
	
	public void releasePlayerData()
	{
		// Drops the reference only, so holders of the old object keep seeing its data while new
		// accesses through instance start from defaults.
		m_pUser = null;
	}
		
	//=========================================
	// 유저전체 Data 
	//=========================================
	public void set_UserData(Dictionary<string, object> _data)
	{
		// MemStop is needed first because the following block writes checksummed fields directly;
		// MemStart near the end stores the checksum for the new values.
		MemStop();
		Dictionary<string, object> UserInfo = (Dictionary<string, object>)_data["UserInfo"];		
		JsonDecode.Decode(ref m_UserNickName	,"NkNm"		,UserInfo);	
		JsonDecode.Decode(ref m_UserLevel		,"UserLv"	,UserInfo);
		JsonDecode.Decode(ref m_UserExp			,"UserExp"	,UserInfo);
		JsonDecode.Decode(ref m_SelectWorld		,"KdmIdx"	,UserInfo);
		JsonDecode.Decode(ref m_CurrentStage	,"StgIdx"	,UserInfo);
		JsonDecode.Decode(ref m_UserInventoryNum,"MonMaxNum",UserInfo);
		JsonDecode.Decode(ref m_EnchantIneventoyNum,"ArtMaxNum",UserInfo);

		JsonDecode.Decode(ref m_ActPoint		,"ActPw"	,UserInfo);
		JsonDecode.Decode(ref m_SelectPartyIndex	,"MonPtIdx"	,UserInfo);
		// The server sends a 1-based party number, while the party array is 0-based: 1 becomes 0,
		// 3 becomes 2, and a missing or 0 value would give -1 and is clamped to 0.
		m_SelectPartyIndex -= 1;
		if(m_SelectPartyIndex < 0)
			m_SelectPartyIndex = 0;

		JsonDecode.Decode(ref m_GoldPoint		,"Gold"		,UserInfo);
		JsonDecode.Decode(ref m_CashPoint		,"GoBell"	,UserInfo);
		JsonDecode.Decode(ref m_Stamina			,"SwBell"	,UserInfo);
		JsonDecode.Decode(ref m_FriendPoint		,"SvBell"	,UserInfo);
		JsonDecode.Decode(ref m_nMainCharactorIDX	,"POGIdx"	,UserInfo);
		
		JsonDecode.Decode(ref m_Unit_Ticket		,"MonTk"	,UserInfo);
		JsonDecode.Decode(ref m_Cube_Ticket		,"ArtTk"	,UserInfo);
		JsonDecode.Decode(ref m_DwMonCnt		,"DwMonCnt"	,UserInfo);
		JsonDecode.Decode(ref m_BlackCoin		,"BlkCo"	,UserInfo);
		if(UserInfo.ContainsKey("BoDgnTk"))
			JsonDecode.Decode(ref m_FreeDayDungeonJoin,"BoDgnTk",UserInfo);
		
		JsonDecode.Decode(ref m_MaxFriendNum		,"FrnMaxNum",UserInfo);
		JsonDecode.Decode(ref m_CashBuyEquipNum		,"ArtAdNum",UserInfo);
		JsonDecode.Decode(ref m_KakaoInviteCount	,"IvtGame",UserInfo);
		if(UserInfo.ContainsKey("MonBkIdx"))
			JsonDecode.Decode(ref m_nSetUnitBuffIndex	,"MonBkIdx",UserInfo);
		if( UserInfo.ContainsKey("SvBellTk") )
		{
			JsonDecode.Decode(ref m_SvBellTk		,"SvBellTk"	,UserInfo);
			UnityEngine.Debug.Log("m_SvBellTk == " + m_SvBellTk);
		}
		// Reads the event shop index from the top-level payload and starts the banner URL request
		// before the rest of the user data is decoded.
		setEventShop(_data);
		
		string SwBellatime_date = string.Empty;
		JsonDecode.Decode(ref SwBellatime_date		,"SwBellatime"	,UserInfo);
		// DateTime.Parse throws FormatException when the decoded string is empty or not a date, so
		// both regeneration timestamps must be present in UserInfo.
		this.SwBellatime = System.DateTime.Parse(SwBellatime_date);
		
		string ActPwatime_date = string.Empty;
		JsonDecode.Decode(ref ActPwatime_date		,"ActPwatime"	,UserInfo);
		this.ActPwatime = System.DateTime.Parse(ActPwatime_date);
		
		//---- 파티 ---
		Dictionary<string,object> PartyLstMain = (Dictionary<string,object>)_data["PartyLst"];
		// Parties are placed in the order the PartyLst dictionary enumerates, so slot 0 is the
		// first entry; more than three entries would overrun the three-element array.
		int nPartyIndex = 0;
		foreach(KeyValuePair<string, object> item in PartyLstMain)
		{
			string key = item.Key.ToString();
			Dictionary<string,object> PartyLst = (Dictionary<string,object>)PartyLstMain[key];
			m_UserPartyDataArr[nPartyIndex++] = new PartyData(PartyLst);
		}

		// Caches the level table row that supplies maxStamina and maxEquipNum; it has to be
		// refreshed whenever the level changes, as addPlayerExp does.
		playerNowLvData = TableDataManager.instance.getNowUserLevel(m_UserLevel);	
		
		//---- 몬스터 도감 ---
		List<object> MonLst = (List<object>)_data["MonLst"];
		// MonLst marks each table ID as owned (1), then RwdMonLst raises the listed IDs to max
		// level (2); the order matters because SetMaxLevelUnit overwrites and SetUnitCollection
		// never lowers a value.
		for (int i = 0; i < MonLst.Count; i++)
		{
			SetUnitCollection(System.Convert.ToInt32(MonLst[i]));
		}
		
		List<object> RwdMonLst = (List<object>)_data["RwdMonLst"];
		for (int i = 0; i < RwdMonLst.Count; i++)
		{
			SetMaxLevelUnit(System.Convert.ToInt32(RwdMonLst[i]));
		}
		// Checksum protection resumes here; every later step writes only fields that CheckData
		// does not read.
		MemStart();
		
		//---- 옵션 ---
		optionData.OptionDecode(UserInfo);
		
		// The stored stage mode is restored only when the preference exists, and any user with
		// less than 100 experience is forced back to mode 1.
		if(UnityEngine.PlayerPrefs.HasKey("StgLvMode"))
		{
			GameData.SelectStageMode = UnityEngine.PlayerPrefs.GetInt("StgLvMode");

			if(m_UserExp < 100)
				GameData.SelectStageMode = 1;
		}
		
		if(UserInfo.ContainsKey("FirstBuyFlg"))
		{
			// FirstBuyFlg is set only when the key is present, and only the value 1 counts as
			// true.
			FirstBuyFlg = System.Convert.ToInt32(UserInfo["FirstBuyFlg"]) == 1;
		}

		if(_data.ContainsKey("GudInfo"))
		{
			// Guild data is loaded and the member request is sent only when the login payload
			// contains GudInfo.
			GuildManager.instance.setGuildData(false,_data);
			GuildManager.instance.requestGuildMemberData();
		}
		
		if(_data.ContainsKey("TermTm"))
		{
			string strTermTm = _data["TermTm"].ToString();
		
			// The all-zero date string means no term product, and it is skipped before
			// DateTime.Parse, which would reject it.
			if(!strTermTm.Equals("0000-00-00 00:00:00"))
			{
				System.DateTime ExpireTime = System.DateTime.Parse(strTermTm);

				if(ExpireTime >= TimeManager.instance.Now)
				{
					float ExpireTimeFrmNow = (float)(ExpireTime - TimeManager.instance.Now).TotalHours;
					// Remaining hours are turned into whole days rounded up: 50 hours gives 50/24
					// = 2.08, which becomes 3, and 24 hours gives exactly 1.
					WeekCashDay = UnityEngine.Mathf.CeilToInt(ExpireTimeFrmNow/24);
				}
			}
		}
		if(_data.ContainsKey("NewUserRwd"))
			JsonDecode.Decode(ref newUserRwd, "NewUserRwd", _data);
		
		if(_data.ContainsKey("RwdMsnLst"))
		{
			List<object> RwdMsnLst = (List<object>)_data["RwdMsnLst"];
			for (int i = 0; i < RwdMsnLst.Count; i++)
			{
				missionLwdLst.Add(System.Convert.ToInt32(RwdMsnLst[i]));
			}
		}

		// This block runs only for market ID 5; elsewhere NstorePayFlag stays false and
		// NstoreBuyItemIndex stays 0.
		if(URLData.getMarketID() == 5)
		{
			if(_data.ContainsKey("Payment_Nstore"))
				NstorePayFlag = JsonDecode.toInt("Payment_Nstore",_data) == 20;
			
			if(_data.ContainsKey("EventShopLst"))
			{
				List<object> EventShopLst = (List<object>)_data["EventShopLst"];
				
				if(EventShopLst != null && EventShopLst.Count > 0)
				{
					NstoreBuyItemIndex = System.Convert.ToInt32(EventShopLst[0]);
				}
			}
				
		}
		// The buff timers are decoded from the top-level payload, not from UserInfo.
		Set_BufData(_data);
	}
	
	public bool isDay20RwdUser;
	
	public int newUserRwd;
	public bool NstorePayFlag;
	public int NstoreBuyItemIndex;

	public void Set_BufData(Dictionary<string, object> _data)
	{		
		// Defaulting to a day in the past makes GetDbExpBufTmCheck false unless the server
		// supplies a real future time; the zero-date string keeps that default.
		DbExpBufTm = TimeManager.instance.Now.AddDays(-1);	// 하루전으로 초기화 -> 만료되은 상태
		if(_data.ContainsKey("DbExpBufTm"))
		{
			string strDbExpBufTm = _data["DbExpBufTm"].ToString();
			
			if(!strDbExpBufTm.Equals("0000-00-00 00:00:00"))
			{
				DbExpBufTm = System.DateTime.Parse(strDbExpBufTm);
			}
		}
		DbGoldBufTm = TimeManager.instance.Now.AddDays(-1);// 하루전으로 초기화 -> 만료되은 상태
		if(_data.ContainsKey("DbGoldBufTm"))
		{
			string strDbGoldBufTm = _data["DbGoldBufTm"].ToString();
			if(!strDbGoldBufTm.Equals("0000-00-00 00:00:00"))
			{
				DbGoldBufTm = System.DateTime.Parse(strDbGoldBufTm);
			}
		}
	}
	
	/// <summary>
	/// 인트로 씬에서 유저 기본 Data set
	/// </summary>
	public void set_IntroUserData()
	{
		// 임시 비영구 데이터 초기화
		m_UserLevel = 90;
		m_UserExp = 0;
		m_UserInventoryNum = 20;
		m_EnchantIneventoyNum = 20;

		m_SelectPartyIndex = 0;
		// 파티 생성
		for(int i=0; i<m_UserPartyDataArr.Length; ++i)
		{
			m_UserPartyDataArr[i] = new PartyData(i);
		}
		
		playerNowLvData = TableDataManager.instance.getNowUserLevel(m_UserLevel);
	}

	// 스테미나 시간 체크
	public void SwBellatimeCheck()
	{
		// Does nothing while stamina is at or above the level table maximum, so time spent full is
		// not banked.
		if(playerPoint(MoneyType.Stamina) >= instance.NowLevelTableData.maxStamina)
			return;
		
		var tmpStminaT_Span = (TimeManager.instance.Now - SwBellatime).TotalMinutes;
		// Whole 10-minute steps elapsed. Example: 25 minutes with stamina 3 and max 5 gives 2
		// steps and 3+2 = 5. With stamina 4 the 2 steps are clamped to 1.
		int plustminuites = (int)(tmpStminaT_Span / 10);
		
		if(plustminuites < 1)
			return;
		
		int oldStamina = (int)playerPoint(MoneyType.Stamina);
		if(oldStamina+plustminuites>instance.NowLevelTableData.maxStamina)
			plustminuites = 
			 ( instance.NowLevelTableData.maxStamina -oldStamina);
		
		addPlayerPoint(MoneyType.Stamina,plustminuites);
		// The timestamp moves forward only by the minutes actually credited, so in the unclamped
		// 25-minute case the leftover 5 minutes count toward the next point.
		SwBellatime = SwBellatime.AddMinutes(plustminuites*10);
	}
	
	public string SwBellTimer()
	{
		SwBellatimeCheck();
		
		if(playerPoint(MoneyType.Stamina) >= instance.NowLevelTableData.maxStamina)
			return "MAX";
		
		// Regeneration is applied first, so fewer than 10 minutes have passed since SwBellatime
		// and this span is the time left until the next point, shown as mm:ss.
		System.TimeSpan ts = SwBellatime.AddMinutes(10)-TimeManager.instance.Now;
		return string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds); 
	}

	// 액션 포인트 시간 체크
	public void ActPointtimeCheck()
	{
		// Action points use a fixed cap of 10 and 30-minute steps rather than a level table value.
		// Example: 65 minutes at 8 points gives 2 steps and 10 points, and the timestamp moves
		// forward 60 minutes.
		if(playerPoint(MoneyType.ActPw) >= 10)
			return;

		var ActPointT_Span = (TimeManager.instance.Now - ActPwatime).TotalMinutes;
		int plusActminuites = (int)(ActPointT_Span / 30);
		
		if(plusActminuites < 1)
			return;
		
		int oldActPw = (int)playerPoint(MoneyType.ActPw);
		if(oldActPw+plusActminuites>10)
			plusActminuites = (10 -oldActPw);
		
		addPlayerPoint(MoneyType.ActPw,plusActminuites);
		// As with stamina, only the credited steps move the timestamp, keeping any leftover
		// minutes.
		ActPwatime = ActPwatime.AddMinutes(plusActminuites*30);
	}
	
	public string ActPointTimer()
	{
		ActPointtimeCheck();
		
		if(playerPoint(MoneyType.ActPw) >= 10)
			return "MAX";
		
		// Shows the time to the next action point as mm:ss after regeneration has run.
		System.TimeSpan ts = ActPwatime.AddMinutes(30)-TimeManager.instance.Now;
		return string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds); 
	}
	
	// 해당 인덱스의 스테이지 클리어
	public void set_ClearStage(int index)
	{
		if(TextData.debug)
		{
			UnityEngine.Debug.Log("set_ClearStage:" + index + "    currentStage:" + currentStage);
		}

		// Only normal stages (type 0) move progress; both dungeon types return right after this
		// lookup.
		NewStageData tempStageData = TableDataManager.instance.get_StageData(index);
		
		if(tempStageData.dungeonType != 0)	// 0 : 일반 스테이지 , 1 : 일간던젼 , 2 : 보스 던젼
			return;
		
		if(index > currentStage) // 현재 클리어한 스테이지가 지금 유저의 플레이 가능한 스테이지보다 크면 현재 플레이 가능한 스테이지 값을 수정
		{
			currentStage = index;
			
			NewStageData tempStageData2 = TableDataManager.instance.get_StageData(currentStage);
			if(tempStageData2 ==null)
			{
				UnityEngine.Debug.LogError("tempStageData == null");
				return ;
			}
			WorldData tempWorldData = TableDataManager.instance.get_WorldDataForUIIndex(tempStageData2.worldIndex);
			if(tempWorldData == null)
			{
				UnityEngine.Debug.LogError("tempWorldData == null");
				return ;
			}
			// Reaching the last stage index of a world reports a world-clear mission for that
			// world, and for worlds with UI index below 3 also sets bMoveWorld.
			if(tempWorldData.maxStageIndex == currentStage){
				if(tempWorldData.worldUIIndex< 3)
				{
					GameData.bMoveWorld = true;
				}
					
				MissionManager.instance.MissionCntCheck(MissionType.WorldClear, tempStageData2.worldIndex);
			}
		}
	}

	//==========================================
	public void set_UnitData(Dictionary<string, object> _data)
	{
		// Units loaded from the server are added without mission counting. AddUnit throws
		// ArgumentException if two entries share a unitIndex.
		List<object> MonLst = (List<object>)_data["MonLst"];		
		foreach(object item in MonLst)
			AddUnit(new UnitData((Dictionary<string, object>)item), false);

		// Clears NewGetFlag on every owned unit after a bulk load, so isNewUnitExist reports only
		// units added later with the flag set.
		foreach(KeyValuePair<int, UnitData> item in Dic_UnitData)
		{
			item.Value.NewGetFlag = false;
		}
	}
	
	public bool isNewUnitExist()
	{
		foreach(KeyValuePair<int, UnitData> item in Dic_UnitData)
		{
			if(item.Value.NewGetFlag)
				return true;
		}
		return false;
	}

	//==========================================
	// 현재 액티브된 파티에 유닛 추가
	public void addCurrentPartyUnit(int nSlot,int nUnitIndex)
	{
		// A positive unit index means placing a real unit; 0 or less skips the duplicate search
		// and just writes the slot.
		if(nUnitIndex > 0)
		{
			int nCurPartySlot = -1;
			// 현 파티에 이미 있는 유닛들이
			for(int i = 0 ; i < 3 ; i++)
			{
				nCurPartySlot = userPartyDataArr[i].getSlot(nUnitIndex);
				
				if(nCurPartySlot >= 0)
				{
					// If the unit already sits in any party, that slot receives what the selected
					// party's target slot held. Example: unit 7 in party 1 slot 2 and unit 4 in
					// selected slot 0 gives party 1 slot 2 unit 4. Only the first party found is
					// handled.
					userPartyDataArr[i].addPartyUnit(nCurPartySlot , userPartyDataArr[selectPartyIndex].getPartyUnitID(nSlot));
					break;
				}
			}
		}
		// Written last, so the swap above reads the selected slot's previous occupant before it is
		// overwritten.
		userPartyDataArr[selectPartyIndex].addPartyUnit(nSlot , nUnitIndex);
	}	
	
	// 파티에서 유닛을 뺏다.
	public void removePartyUnit(int nSlot)
	{
		userPartyDataArr[selectPartyIndex].removePartyUnit(nSlot);		
	}
	
	// 해당 아이디가 메인파티에 있는지 체크.
	public bool isMainPartyUnit(long _unitID)
	{
		return userPartyDataArr[selectPartyIndex].isPartyUnit(_unitID);
	}
	
	public UnitData GetLeaderData()//리더데이터 리턴
	{
		// Goes through the singleton rather than this, which only matters if the method is called
		// on an instance released by releasePlayerData.
		return instance.mainPartyData.getUnitData(instance.mainPartyData.LeaderIndex);
	}
	
	// 해당 아이디가 주어진 파티의 리더인지 체크.
	public bool isPartyIndexLeader(int nPartyIndex , long _unitID)
	{
		return (userPartyDataArr[nPartyIndex].leaderID == _unitID);
	}
	
	// 해당 아이디가 파티들중 하나라도 리더인지 체크
	public bool isPartyLeader(long _unitID)
	{
		for(int i = 0 ; i < 3 ; i++)
		{
			if(userPartyDataArr[i].leaderID == _unitID)
				return true;
		}
		return false;
	}
	
	// 해당 아이디가 파티들중 하나라도 존재하면 체크
	public bool isPartyUnit(long _unitID)
	{
		for(int i = 0 ; i < 3 ; i++)
		{
			if(userPartyDataArr[i].isPartyUnit(_unitID))
				return true;
		}
		
		return false;
	}
	// 해당 아이디가 지정된 파티중에 존재하면 체크
	public bool isPartyIndexUnit(int nPartyIndex , int _unitID)
	{
		return (userPartyDataArr[nPartyIndex].isPartyUnit(_unitID));
	}
	
	// 파티 이미지 세팅
	public void SetPartyImage(UnitData _unit , tk2dSprite _PartyImg, int _partyIndex)
	{
		if(_PartyImg == null)
			return;
		
		// 리더이면 On
		bool isLeader = false;
		
		// A negative party index checks leadership in all three parties; otherwise only the given
		// party is checked.
		if(_partyIndex < 0)
			isLeader = instance.isPartyLeader(_unit.unitIndex);
		else
			isLeader = instance.isPartyIndexLeader(_partyIndex,_unit.unitIndex);
		
		// 파티중이면 On //(! 리더아니고 파티에 있다면)
		bool isParty = false;
		// Membership is checked across all parties whatever _partyIndex is, and only when the unit
		// is not a leader, so the leader icon wins over the member icon.
		if(isLeader == false)
			isParty = instance.isPartyUnit(_unit.unitIndex);
			
		_PartyImg.gameObject.SetActive(isLeader || isParty);
		if(isLeader || isParty)
		{
			if(isLeader)
				_PartyImg.SetSprite("CommonIcon_28");
			else
				_PartyImg.SetSprite("CommonIcon_27");
		}
	}
	
	// 해당 파티의 평균으로 날리는 일반 공격 damage
	public int getPartyAvAtkDamage(int _selectPartyIndex)
	{
		int atkRes = 0;
		int count = 0;
		UnitData tempUnit = null;
		
		// Integer average of attack over the occupied slots among the five; an empty party returns
		// 0 instead of dividing by zero.
		for(int i = 0 ; i < 5 ; i++)
		{
			tempUnit = userPartyDataArr[_selectPartyIndex].getUnitData(i);
			if(tempUnit != null)
			{
				++count;
				atkRes += tempUnit.attack;
			}
		}
		if(count > 0)
			atkRes /= count;
		return atkRes;
	}
	
	// 메인 파티를 교체해서 서버측에 전송
	public void userPartyChange()
	{
		// Sends all three parties and the selected index; this class does not wait for or handle
		// the reply.
		NetManager.instance.SendUnitPartyData(userPartyDataArr , selectPartyIndex);
	}
	
	// 메인 파티 변경 - 스킬 파일 교체를 위해서 이미지가 아직도 메모리에 남아 있는 이슈 해결하기 위해
	public void mainPartyChange()
	{
		if(userPartyDataArr[selectPartyIndex] == null)
		{
			UnityEngine.Debug.Log("userPartyDataArr[selectPartyIndex] == null");
			return;
		}
		// For each of the five slots the previously loaded asset is released before the new one
		// loads, so a slot that keeps the same unit is reloaded as well.
		for(int i = 0 ; i < 5 ; i++)
		{
			unLoadUnitAsset(i);
			loadUnitAsset(i,userPartyDataArr[selectPartyIndex].getPartyUnitID(i));
		}
	}
	
	void loadUnitAsset(int nSlot , int nUnitIndex)
	{
		// Unit index 0 marks an empty slot, and a unit missing from Dic_UnitData also loads
		// nothing, leaving the slot name null after unLoadUnitAsset.
		if(nUnitIndex == 0)
			return;
		
		UnitData tempData = instance.get_UnitData(nUnitIndex);
		if(tempData != null)
		{
			m_sMainPartyAssetName[nSlot] = tempData.table.assetID.ToString();

			AssetManager.instance.LoadUnit(m_sMainPartyAssetName[nSlot] , null);
		}
	}
	
	void unLoadUnitAsset(int nSlot)
	{
		// Nulling the name after release keeps a second unload of the same slot from releasing the
		// asset twice.
		if(!string.IsNullOrEmpty(m_sMainPartyAssetName[nSlot]))
		{
			AssetManager.instance.ReleaseAsset(m_sMainPartyAssetName[nSlot]);	
			m_sMainPartyAssetName[nSlot] = null;
		}
	}
	//===============================================
	// 유저 기본 정보
	//===============================================
	public string playerNickName{get{return m_UserNickName;}}
	
	public int playerLv
	{
		get 
		{
			memcheck.GetCheckSumErrCheck(CheckData()); 
			return m_UserLevel;
		}
		set 
		{
			memcheck.GetCheckSumErrCheck(CheckData()); 
			// The review prompt fires only on the exact step from level 4 to 5; a jump straight
			// from 4 to 6 shows nothing.
			if(m_UserLevel == 4 && value == 5)
			{
				MarketReviewPopup();
			}
			m_UserLevel = value; 
			memcheck.SetCheckSum(CheckData()); 
		}
	}	
	public int	playerExp
	{
		get 
		{ 
			memcheck.GetCheckSumErrCheck(CheckData()); 
			return m_UserExp; 
		} 
		set 
		{
			memcheck.GetCheckSumErrCheck(CheckData()); 
			m_UserExp = value;
			memcheck.SetCheckSum(CheckData()); 
		}
	}	
	public UserLevelTable		NowLevelTableData{get{return playerNowLvData;}}
	
	/// <summary>
	/// 유저 경험치 (플러스 해줄 값만 넣으면 한방에 레벨 체크 됩니다.)
	/// </summary>
	/// <param name="nExp">N exp.</param>
	public void addPlayerExp(int nExp)
	{
		// Goes through the guarded playerExp property, so the checksum is checked and stored again
		// around the addition.
		playerExp += nExp;
		
		// The new level is computed from the updated raw fields; playerLv is set only when it
		// differs, so one call can cover several levels at once.
		int nLv = TableDataManager.instance.getUserLevel(m_UserLevel , m_UserExp);
		if(playerLv != nLv)
		{
			playerLv = nLv;
			
			playerNowLvData = TableDataManager.instance.getNowUserLevel(m_UserLevel);
			UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Lv);
			MissionManager.instance.MissionCntCheck(MissionType.PlayeLv, 0);
			// The enchant cube base capacity is overwritten from the new level's table row; slots
			// bought through buyUnitInventory are kept separately in m_CashBuyEquipNum.
			m_EnchantIneventoyNum = playerNowLvData.maxEquipNum;
		}		
		
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.Exp);
	}
	
	//-------------------------------
	/// <summary>
	//	m_GoldPoint;/// 껌
	//	m_CashPoint; /// 금방울 
	//	m_FriendPoint; /// 은방울
	//	m_Stamina; /// 소울 주사위	
	//	m_Unit_Ticket; // 몬스터 기왓장
	//	m_Cube_Ticket; // 큐브 기왓장
	/// </summary>
	/// <returns>The point.</returns>
	public long playerPoint(MoneyType _type)
	{
		// Unknown MoneyType values return 0. Stamina and action points are returned as stored,
		// without running regeneration.
		memcheck.GetCheckSumErrCheck(CheckData()); 
		
		switch(_type)
		{
			case MoneyType.Game:
				return m_GoldPoint;
			case MoneyType.Cash:
				return m_CashPoint;
			case MoneyType.Friend:
				return m_FriendPoint;
			case MoneyType.Stamina:
				return m_Stamina;
			case MoneyType.ActPw:
				return m_ActPoint;
			case MoneyType.Unit_Ticket:
				return m_Unit_Ticket;
			case MoneyType.Cube_Ticket:
				return m_Cube_Ticket;
			case MoneyType.BlkCo:
				return m_BlackCoin;
			case MoneyType.BOSS_TK:
				return m_FreeDayDungeonJoin;	
			case MoneyType.Silver_Ticket:
				return m_SvBellTk;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// 유저의 포인트를 소모시키고자 할때 체크, 감소 처리 (서버통신은 되지 않습니다.)
	/// </summary>
	/// <returns><c>true</c> if this instance is check player point the specified _type nUsePoint; otherwise, <c>false</c>.</returns>
	/// <param name="_type">_type.</param> <param name="nUsePoint">N use point.</param>
	public bool checkPlayerPoint(MoneyType _type , int nUsePoint)
	{
		// MemStop is needed because the regeneration calls below write stamina or action points
		// directly.
		MemStop();
		long moneyCnt = 0;
		switch(_type)
		{
			case MoneyType.Game:
				moneyCnt = m_GoldPoint;
				break;
			case MoneyType.Cash:
				moneyCnt = m_CashPoint;
				break;
			case MoneyType.Friend:
				moneyCnt = m_FriendPoint;
				break;
			case MoneyType.Stamina:
				// Regeneration runs before the count is read, so a balance that has refilled since
				// the last check counts toward the cost.
				SwBellatimeCheck();
				moneyCnt = m_Stamina;
				break;
			case MoneyType.ActPw:
				ActPointtimeCheck();
				moneyCnt = m_ActPoint;
				break;
			case MoneyType.Unit_Ticket:
				moneyCnt =m_Unit_Ticket;
				break;
			case MoneyType.Cube_Ticket:
				moneyCnt = m_Cube_Ticket;
				break;
			case MoneyType.BlkCo:
				moneyCnt = m_BlackCoin;
				break;
			case MoneyType.BOSS_TK:
				moneyCnt = m_FreeDayDungeonJoin;
				break;
			case MoneyType.Silver_Ticket:
				moneyCnt = m_SvBellTk;
				break;

		}	

		MemStart();
		// No balance is deducted here. When the balance is short, a stamina cost larger than the
		// level maximum offers the stamina shop, since regeneration can never reach it; any other
		// shortfall opens the buy dialog.
		if(moneyCnt < nUsePoint)
		{
			if(_type == MoneyType.Stamina && NowLevelTableData.maxStamina < nUsePoint)
				PopUpManager.instance.addPopDialog(PopUpUI.Normal, 
					new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[42], PopupStaminaStoreOpen));
			else
				PopUpManager.instance.addPointBuyPopDialog(_type , nUsePoint - (int)moneyCnt);
		}
		// Example: 3 of a currency against a cost of 10 returns false after the buy dialog was
		// opened for the missing 7.
		return (moneyCnt >= nUsePoint);
	}

	void PopupStaminaStoreOpen(PopResult _result, object _param)
	{
		if(_result == PopResult.Yes)
			UIManager.instance.MoveCashShopUI(MoneyType.Stamina);
	}
	
	/// <summary>
	/// 서버측에서 지급되어 히는 포인트를 제외한 포인트들
	/// </summary>
	/// <param name="_type">_type.</param>
	/// <param name="nPoint">N point.</param>
	public void updateSeverPoint(MoneyType _type , long nPoint)
	{
		// Replaces local balances with server totals; values are cast from long to int for every
		// type except gold.
		MemStop();
		switch(_type)
		{
			case MoneyType.Game:
				m_GoldPoint = nPoint;
				break;
			case MoneyType.Cash:
				m_CashPoint = (int)nPoint;
				break;
			case MoneyType.Friend:
				m_FriendPoint = (int)nPoint;
				break;
			case MoneyType.Stamina:
				// When stamina falls from full to below the maximum, the timer restarts now, so no
				// regeneration is credited for the time spent full.
				if(nPoint < m_Stamina && m_Stamina >= instance.NowLevelTableData.maxStamina 
					&& nPoint < instance.NowLevelTableData.maxStamina)
				{
					SwBellatime = TimeManager.instance.Now;
				}
				m_Stamina = (int)nPoint;
				break;
			case MoneyType.Unit_Ticket:
				m_Unit_Ticket = (int)nPoint;
				break;
			case MoneyType.Cube_Ticket:
				m_Cube_Ticket = (int)nPoint;
				break;
			case MoneyType.ActPw:
				// Same restart rule for action points with the fixed cap of 10.
				if(nPoint < m_ActPoint && m_ActPoint >= 10 && nPoint < 10)
				{
					ActPwatime = TimeManager.instance.Now;
				}
				m_ActPoint = (int)nPoint;
				break;
			case MoneyType.BlkCo:
				m_BlackCoin = (int)nPoint;
				break;
			case MoneyType.BOSS_TK:
				m_FreeDayDungeonJoin = (int)nPoint;
				break;
			case MoneyType.Silver_Ticket:
				m_SvBellTk = (int)nPoint;
				break;
		}

		MemStart();

		// Picks the top bar section to refresh; action points fall under Money here, unlike in
		// addPlayerPoint.
		TopUIControl.UpdateUserInfo type = TopUIControl.UpdateUserInfo.Money;
		if(_type == MoneyType.Stamina)
			type = TopUIControl.UpdateUserInfo.ActionCnt;
		else if(_type == MoneyType.BlkCo)
			type = TopUIControl.UpdateUserInfo.BlackCoin;	
		UIManager.instance.updatePlayerInfo(type);
	}
	
	public void addPlayerPoint(MoneyType _type , int nAddPoint)
	{
		// Adds a signed delta; negative amounts spend. No lower bound is applied, so a balance can
		// go below zero if the caller has not checked it first.
		MemStop();
		switch(_type)
		{
			case MoneyType.Game:
				m_GoldPoint += nAddPoint;
				break;
			case MoneyType.Cash:
				m_CashPoint += nAddPoint;
				break;
			case MoneyType.Friend:
				m_FriendPoint += nAddPoint;
				break;
			case MoneyType.Stamina:
				// Example: stamina 5 with max 5 and a delta of -2 gives 3, and the timer restarts
				// now; spending from 4 to 2 leaves the running timer as it is.
				if(nAddPoint < 0 && m_Stamina >= instance.NowLevelTableData.maxStamina && m_Stamina + nAddPoint < instance.NowLevelTableData.maxStamina)
				{
					SwBellatime = TimeManager.instance.Now;
				}
				m_Stamina += nAddPoint;
				break;
			case MoneyType.ActPw:
				if(nAddPoint < 0 && m_ActPoint >= 10 && m_ActPoint + nAddPoint < 10)
				{
					ActPwatime = TimeManager.instance.Now;
				}
				m_ActPoint += nAddPoint;
				break;
			case MoneyType.Unit_Ticket:
				m_Unit_Ticket += nAddPoint;
				break;
			case MoneyType.Cube_Ticket:
				m_Cube_Ticket += nAddPoint;
				break;
			case MoneyType.BlkCo:
				m_BlackCoin += nAddPoint;
				break;
			case MoneyType.BOSS_TK:
				m_FreeDayDungeonJoin += nAddPoint;
				break;
			case MoneyType.Silver_Ticket:
				m_SvBellTk += nAddPoint;
				break;
		}
		MemStart();
		
		// Friend points refresh the whole top bar, action points their own section, and any other
		// currency the money section.
		TopUIControl.UpdateUserInfo type = TopUIControl.UpdateUserInfo.Money;
		if(_type == MoneyType.Stamina)
			type = TopUIControl.UpdateUserInfo.ActionCnt;
		else if(_type == MoneyType.ActPw)
			type = TopUIControl.UpdateUserInfo.BattlePoint;
		else if(_type == MoneyType.BlkCo)
			type = TopUIControl.UpdateUserInfo.BlackCoin;
		else if(_type == MoneyType.Friend)//받았을때도 최대값 제한은 생각
			type = TopUIControl.UpdateUserInfo.All;
		UIManager.instance.updatePlayerInfo(type);
	}
	
	//==============================================
	// Test용
	public void ReceiveTestGetUsergoods(Dictionary<string,object> _data)
	{
		Dictionary<string,object> _userInfo = (Dictionary<string,object>)_data["UserInfo"];

		// Debug cross-check only: it logs the local and server stamina and action-point values and
		// timestamps when they differ and changes no state.
		int tmod = JsonDecode.toInt("SwBell",_userInfo); 
		if(m_Stamina != tmod)
		{
			UnityEngine.Debug.LogError("ERROR m_Stamina == " + m_Stamina + " , " + tmod);
			UnityEngine.Debug.LogError("ERROR m_Stamina TIME == " + SwBellatime + " , " + _userInfo["SwBellatime"]);
			UnityEngine.Debug.LogError("EMUL DEBUG BREAK");
		}
		// 액션포인트가 전투력 수치 test
		int ActPw = JsonDecode.toInt("ActPw",_userInfo); 
		if(m_ActPoint != ActPw)
		{
			UnityEngine.Debug.LogError("ERROR m_ActPoint == " + m_ActPoint + " , " + ActPw);
			UnityEngine.Debug.LogError("ERROR m_ActPoint TIME == " + ActPwatime + " , " + _userInfo["ActPwatime"]);
			UnityEngine.Debug.LogError("EMUL DEBUG BREAK");
		}
	}
	
	public string GetSpriteName(MoneyType _type)
	{
		string sprName = string.Empty;
		if(_type == MoneyType.Game)
			sprName = "CommonIcon_38";
		else if(_type == MoneyType.Stamina)
			sprName = "CommonIcon_40";	
		else if(_type == MoneyType.Cash)
			sprName = "CommonIcon_37";		
		else if(_type == MoneyType.Unit_Ticket)
			sprName = "Mon6Tk";
		else if(_type == MoneyType.Friend)
			sprName = "CommonIcon_46";
		else if(_type == MoneyType.ActPw)
			sprName = "CommonIcon_39";
		else if(_type == MoneyType.Mon4Tk)
			sprName ="Mon4Tk";
		else if(_type == MoneyType.Mon5Tk)
			sprName ="Mon5Tk";
		else if(_type == MoneyType.Mon3NmTk)
			sprName ="Mon3NmTk";
		else if(_type == MoneyType.Mon4NmTk)
			sprName ="Mon4NmTk";
		else if(_type == MoneyType.Mon5NmTk)
			sprName ="Mon5NmTk";
		else if(_type == MoneyType.Mon3Tk)
			sprName ="CommonIcon_22";
		else if(_type == MoneyType.BlkCo)
			sprName ="CommonIcon_blarkcoin_2";
		else if(_type == MoneyType.TrsBox)
			sprName = "CommonIcon_TrsBox";	
		else if(_type == MoneyType.BOSS_TK)
			sprName = "CommonIcon_Tickets";
		else if(_type == MoneyType.DbExpBuf)
			sprName = "CommonIcon_58";
		else if(_type == MoneyType.DbGoldBuf)
			sprName = "CommonIcon_59";
		else if(_type == MoneyType.Silver_Ticket)
			sprName = "CommonIcon_63";
		else
		{
			UnityEngine.Debug.Log("_type == " + _type);
			// Any type not listed falls back to the same icon as Mon3Tk after logging the type.
			sprName = "CommonIcon_22";
		}
		
		return sprName;
	}
	
	public int mainCharactorID { get { return m_nMainCharactorIDX;}}
	public int MainSkillStarUp(int _selectPartyIndex)
	{
		// Starts at 6 so the smallest star count among the occupied slots wins; an empty party
		// keeps 6.
		int minStarNum = 6; 
		UnitData tempUnit = null;
		
		for(int i = 0 ; i < 5 ; i++)
		{
			tempUnit = userPartyDataArr[_selectPartyIndex].getUnitData(i);
			if(tempUnit != null && minStarNum > tempUnit.starNum)
				minStarNum = (int)tempUnit.starNum;
		}
		
		// The lowest star count is scaled by the main character's star-up percent, giving a
		// percent value rather than a count.
		minStarNum *= TableDataManager.instance.getMainCharctor(m_nMainCharactorIDX).m_nStartUpPercent;
		return minStarNum;
	}
	
	public int MainSkillAttUp(int _selectPartyIndex)
	{
		int tmpAtt = 0;
		UnitData tempUnit = null;
		
		// Counts the occupied slots per attribute, indexed by the attribute's integer value, into
		// six buckets.
		int[] attAry = new int[6];
		for(int i = 0 ; i < 5 ; i++)
		{
			tempUnit = userPartyDataArr[_selectPartyIndex].getUnitData(i);
			if(tempUnit != null)
				attAry[(int)tempUnit.unitAtt] += 1;
		}
		
		for(Att i = Att.NONE ; (int)i < attAry.Length ; ++i )
		{
			if(tmpAtt < attAry[(int)i])
				tmpAtt = attAry[(int)i];
		}
		
		// Only the largest attribute count above the threshold contributes. Example: with a
		// threshold of 3, four units of one attribute give (4-3) times the attribute-up percent,
		// and three or fewer give 0.
		if(tmpAtt >= DefineClass.MainCharSkillAddAttNum)
			tmpAtt = (tmpAtt-DefineClass.MainCharSkillAddAttNum) * TableDataManager.instance.getMainCharctor(m_nMainCharactorIDX).m_nAttUpPercent;
		else
			tmpAtt = 0;
		
		return tmpAtt;
	}
	
	public int MainSkillLvUp(int _selectPartyIndex)
	{
		// Starts at 99 so the lowest level among the occupied slots is used.
		int minLv = 99; 
		UnitData tempUnit = null;
		for(int i = 0 ; i < 5 ; i++)
		{
			tempUnit = userPartyDataArr[_selectPartyIndex].getUnitData(i);
			if(tempUnit != null && minLv >= tempUnit.level)
				minLv = (int)tempUnit.level; 
		}
		
		int lvUpPer = 0; 
		// lvUpPer ends as the last threshold index the lowest level exceeds. Example: thresholds
		// 0, 10, 20 and a lowest level of 15 give 1.
		for(int i = 0 ; i < DefineClass.MainCharSkillAddLvNum.Length ; i++)
		{
			if(minLv > DefineClass.MainCharSkillAddLvNum[i])
				lvUpPer = i;
		}
		
		return lvUpPer * TableDataManager.instance.getMainCharctor(m_nMainCharactorIDX).m_nLvUpPercent;
	}
	
	public int MainSkillPercentValue(int _selectPartyIndex)
	{
		// Total bonus percent: the sum of the star, attribute and level parts for the given party.
		int perValue = 0;
		perValue += MainSkillStarUp(_selectPartyIndex);
		perValue += MainSkillAttUp(_selectPartyIndex);
		perValue += MainSkillLvUp(_selectPartyIndex);

		return perValue;
	}
	
	public int MainSkillValue(int _selectPartyIndex)
	{
		m_nMainSkillValue = 0;
		
		// 유저 파티 들의 공격력 평균
		int tempAtkAv = getPartyAvAtkDamage(_selectPartyIndex);
		
		// 최소 별여부
		int mminStarNum = 0; 
		mminStarNum += MainSkillStarUp(_selectPartyIndex);
		mminStarNum += MainSkillAttUp(_selectPartyIndex);
		mminStarNum += MainSkillLvUp(_selectPartyIndex);
		
		// Average attack times the summed percent, divided by 100 with integer truncation.
		// Example: average 205 and 30 percent give 6150/100 = 61.
		m_nMainSkillValue = (tempAtkAv * mminStarNum) / 100;
		return m_nMainSkillValue;
	}
	
	private int m_nMainSkillValue;
	// 유저레벨의 정보를 담고 있는 TableData
	UserLevelTable playerNowLvData;
	
	////////////////////////////////////////////////////////////////////////////////////////////
	// Monster
	/// <summary>
	/// Gets the unit data dic.
	/// </summary>
	/// <returns>The unit data dic.</returns>
	public Dictionary<int, UnitData> get_UnitDataDic(){return Dic_UnitData;}
	public UnitData get_UnitData(int index)
	{
		// Returns null when the unit index is not owned, instead of throwing KeyNotFoundException.
		if(Dic_UnitData.ContainsKey(index)==false)
			return null;
		
		return Dic_UnitData[index];
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////
	// Monster
	public void	AddUnit(UnitData _unit)
	{
		// Convenience overload that counts the new unit toward the star-based acquisition
		// missions.
		AddUnit( _unit,  true);
		
	}
	public void	AddUnit(UnitData _unit , bool _missionCheck)
	{
		// The collection is marked before the unit is stored, so the table ID counts as owned even
		// if the Add below throws on a duplicate index.
		SetUnitCollection(_unit.tableID);
		Dic_UnitData.Add(_unit.unitIndex,_unit);

		if(_missionCheck)
		{
			// Only star counts 1 through 6 report a mission; any other value adds the unit without
			// a count.
			switch(_unit.starNum)
			{
			case 1:
				MissionManager.instance.AddMissionCntCheck(MissionType.GetUnit_1, 1);
				break;
			case 2:
				MissionManager.instance.AddMissionCntCheck(MissionType.GetUnit_2, 1);
				break;
			case 3:
				MissionManager.instance.AddMissionCntCheck(MissionType.GetUnit_3, 1);
				break;
			case 4:
				MissionManager.instance.AddMissionCntCheck(MissionType.GetUnit_4, 1);
				break;
			case 5:
				MissionManager.instance.AddMissionCntCheck(MissionType.GetUnit_5, 1);
				break;
			case 6:
				MissionManager.instance.AddMissionCntCheck(MissionType.GetUnit_6, 1);
				break;
			}
		}
	}
	
	public void	RemoveUnit(int index)
	{
		if(Dic_UnitData.ContainsKey(index))
		{
			// Nulling before Remove has no effect on the dictionary itself; the entry is gone
			// afterwards either way.
			Dic_UnitData[index] = null;
			Dic_UnitData.Remove(index);
		}
	}

	public void set_DayDungeonData(List<object> values)
	{
		
		// Replaces all dungeon entries. A repeated index is logged, and Dictionary.Add then throws
		// for that entry, so entries after it are not loaded.
		m_DayDungeonDic.Clear();
		for(int i=0; i<values.Count; ++i)
		{
			List<object> _dataList = (List<object>)values[i];
			int nDungeonIndex = System.Convert.ToInt32(_dataList[0]);
			if(m_DayDungeonDic.ContainsKey(nDungeonIndex))
			{
				UnityEngine.Debug.LogError("Already DungeonIndex:" + nDungeonIndex);
			}
			m_DayDungeonDic.Add(nDungeonIndex, new DungeonData(_dataList));
		}
	}

	// 게임 처음 하는지 체크
	public bool check_FirstWorldEnter()
	{
		// True when no stage has any star record yet.
		return ( m_StageStarDic.Count <= 0 );
	}
	// ------------------------
	// 스테이지 별정보 데이터
	// ------------------------
	public void set_StageStarData(List<object> values)
	{
		// Each row is [stageIndex, starNum]. The table is cleared first, and a repeated stage
		// index throws in Add.
		m_StageStarDic.Clear();
		for(int i=0; i<values.Count; ++i)
		{
			List<object> _dataList = (List<object>)values[i];
			int _stageIndex = System.Convert.ToInt32(_dataList[0]);
			int _starNum = System.Convert.ToInt32(_dataList[1]);			
			m_StageStarDic.Add(_stageIndex, _starNum);
		}
	}
	public void set_StageStar(int stageIndex, int starNum)
	{
		// Stage indexes with any bit at position 13 or above are not recorded: 8191 >> 13 is 0 and
		// is stored, 8192 >> 13 is 1 and is ignored.
		int ruleType = stageIndex>>13;
		if( ruleType != 0 )
			return;
		
		if( m_StageStarDic.ContainsKey( stageIndex ) )
		{
			// Keeps the best result: 2 stars after 3 stays 3, and 3 after 2 becomes 3.
			if( starNum > m_StageStarDic[stageIndex] )
				m_StageStarDic[stageIndex] = starNum;
		}
		else
		{
			// A stage with no previous record is a first clear, which sets the global flag for
			// other code to read.
			GameData.bFirsClear = true;
			m_StageStarDic.Add(stageIndex, starNum);
		}
	}
	public int get_StageStarNum(int stageIndex)
	{
		if( m_StageStarDic.ContainsKey( stageIndex ) )
		{
			return m_StageStarDic[stageIndex];
		}
		else
		{
			return 0;
		}
	}

	public EquipmentData get_EquipmentData(int _idx)
	{
		// Linear search by unique idx; a miss logs an error and returns null.
		for(int i = 0 ; i < EquipmentDataList.Count ; i++)
		{
			if(EquipmentDataList[i].idx == _idx)
				return EquipmentDataList[i];
		}
		UnityEngine.Debug.LogError(_idx + " get_EquipmentData Idx Not Found");
		return null;
	}
	

	/////////////////////////////////////////////
	/// <summary>
	/// Checks the unit have.
	/// </summary>
	/// <returns><c>true</c> if this instance is check unit have the specified _tableID; otherwise, <c>false</c>.</returns>
	/// <param name="_tableID">_table ID.</param>
	public bool UnitHaveCheck(int _tableID)
	{
		if(!m_CollectionUnit.ContainsKey(_tableID))
			return false;
			
		// Collection values are 0 or absent for not owned, 1 for owned and 2 for max level, so any
		// positive value counts as owned.
		return m_CollectionUnit[_tableID] > 0;
	}
	
	/// <summary>
	/// Gets the unit have flag.
	/// </summary>
	/// <returns>0 없음 1 만렙 전 2 만랩</returns>
	/// <param name="_tableID">_table ID.</param>
	public int GetUnitHaveFlag(int _tableID)
	{
		if(UnitHaveCheck(_tableID))
			return m_CollectionUnit[_tableID];
		
		return 0;
	}

	/// <summary>
	/// Sets the unit collection.
	/// </summary>
	/// <param name="_tableID">_table ID.</param>
	public void SetUnitCollection(int _tableID)
	{
		// Never lowers an entry: an ID already at 1 or 2 keeps its value.
		if(UnitHaveCheck(_tableID))
			return;
		
		m_CollectionUnit[_tableID] = 1;
	}
		/// <summary>
	/// Sets the max level unit.
	/// </summary>
	/// <param name="_tableID">_table ID.</param>
	public void SetMaxLevelUnit(int _tableID)
	{
			// Overwrites unconditionally, so an ID not seen before goes straight to 2.
			m_CollectionUnit[_tableID] = 2;
	}
	
	public UnitSetTable SetUnitCheck(int[] _unitList)
	{
		int setMax = TableDataManager.instance.GetUnitSetTableMax();
		// Set tables are numbered from 1 up to and including the maximum, and the first one whose
		// UnitSetCheck accepts the list is returned, or null.
		for(int i = 1 ; i <= setMax; ++i)
		{
			if( TableDataManager.instance.getUnitSetTable(i).UnitSetCheck(_unitList) )
				return TableDataManager.instance.getUnitSetTable(i);
		}
		
		return null;
	}

	// 몬스터도감 리스트 달성여부
	public bool CheckMonBookComplete(int _index)
	{
		if(!m_monListComplete.ContainsKey(_index))
			return false;
			
		return m_monListComplete[_index];
	}
	
	public void SetMonBookComplete(int _index)
	{
		// Marks a book entry complete once; repeated indexes leave the value unchanged.
		if(CheckMonBookComplete(_index))
			return;
		
		m_monListComplete[_index] = true;
	}
	
	public void MonBookListDataSet(Dictionary<string, object> _data)
	{
		List<object> MonBkLst = (List<object>)_data["MonBkLst"];
		
		for(int i = 0 ; i < MonBkLst.Count ; i++)
		{
			int bookIndex = System.Convert.ToInt32(MonBkLst[i]);
			SetMonBookComplete(bookIndex);
		}
	}

	// 아이템장비 -------
	public void set_EquipmentData(Dictionary<string, object> _data)
	{
		Dictionary<string, object> Art = (Dictionary<string, object>)_data["ArtLst"];		
		List<object> dataList = (List<object>)Art["Data"];		
		
		EquipmentData data = null;
		// Appends to the existing list without clearing it, so calling this twice keeps the
		// earlier items as well.
		for(int i = 0 ; i < dataList.Count ; i++)
		{
			data = new EquipmentData((List<object>)dataList[i]);
			EquipmentDataList.Add(data);
		}
	}

	public List<EquipmentData> get_EquipmentDataList()
	{
		return EquipmentDataList;
	}
	
	public int haveEnchantCubeTotalNum(){ return EquipmentDataList.Count; }
	
	public EquipmentData find_EquipmentData(int nEquipTableID)
	{
		foreach(EquipmentData _data in EquipmentDataList)
		{
			// Only entries with a negative idx are considered, and the first one with the matching
			// table ID is returned.
			if(_data.idx < 0 && _data.tableID == nEquipTableID)
				return _data;
		}
		return null;
	}
	 
	public void reset_EquipmentData()
	{
		for(int i=0; i<EquipmentDataList.Count; ++i)
		{
			EquipmentDataList[i].bNew = false;
		}
	}

	public EquipmentData addEquipment(EquipmentData data , bool bNew = false )
	{
		// The bNew flag set here makes isNewEquipment true until reset_EquipmentData clears every
		// flag.
		data.bNew = bNew;
		EquipmentDataList.Add(data);
		
		return data;
	}
	
	public bool isNewEquipment(){
		for(int i = 0 ; i < EquipmentDataList.Count ; i++){
			if(EquipmentDataList[i].bNew)
				return true;
		}
		return false;
	}
	
	public void removeEquipment(int idx)
	{
		// Removes the first entry with the idx; the loop stops right after Remove, so the
		// enumerator is not advanced over the changed list.
		foreach(EquipmentData data in EquipmentDataList)
		{
			if(data.idx == idx)
			{
				EquipmentDataList.Remove(data);
				break;
			}
		}
	}
	
	public void removeEquipment(EquipmentData data)
	{
		if( data != null)
			EquipmentDataList.Remove(data);
	}
	
	/// <summary>
	/// Buies the unit inventory.
	/// 구매에 따른 최대 정원 증가
	/// </summary>
	/// <param name="bUnitInven">패스 북정보 , true면 유닛 증가 , false면 장비 증가</param>
	public void buyUnitInventory(bool bUnitInven)
	{
		// Each purchase adds 5 slots, either to the unit inventory or to the bought part of the
		// enchant cube capacity.
		if(bUnitInven)
			m_UserInventoryNum +=5;
		else
			m_CashBuyEquipNum +=5;
	}
	
	public bool checkAddEquipItemMax()
	{
		UnityEngine.Debug.Log("UserMain.instance.CashBuyEquipNum:" + UserMain.instance.CashBuyEquipNum);
		UnityEngine.Debug.Log("UserMain.instance.maxEnchantCubeNum:" + UserMain.instance.maxEnchantCubeNum);
		// Bought cube slots stop at 100, which is 20 purchases of 5; at the cap an alert is shown
		// and false is returned.
		if(CashBuyEquipNum >= 100)
		{
			PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[56]);
			return false;
		}
		
		return true;
	}
	
	public bool checkInventoryMax(bool bUnitInventory, PopupType _popType = PopupType.Choise)
	{
		// Full means the capacity is at or below the owned count. Choice popups use text 15 or 16
		// and other popup types text 19 or 20.
		if(bUnitInventory && maxInventoryNum <= Dic_UnitData.Count)
		{
			addInvenBuyPopDialog(bUnitInventory, _popType ==  PopupType.Choise ? 15 : 19, _popType);
			return false;
		}
		else if( !bUnitInventory && maxEnchantCubeNum <= haveEnchantCubeTotalNum())
		{
			addInvenBuyPopDialog(bUnitInventory, _popType ==  PopupType.Choise ? 16 : 20, _popType);
			return false;
		}
		return true;
	}
	
	void addInvenBuyPopDialog(bool bUnitInven, int popTextIndex, PopupType _popType)
	{
		// Picks the callback that leads to the matching management screen when the player answers
		// yes.
		PopupResultDelegate popres = new PopupResultDelegate(enchantCubeInvenPopResult);
		if(bUnitInven)
			popres = new PopupResultDelegate(unitInvenPopResult);
		PopUpManager.instance.addPopDialog(PopUpUI.Normal , 
			new PopupData(_popType, null, TextData.PopUpText[popTextIndex], popres));
	}
	
	void unitInvenPopResult(PopResult _res ,object _obj)
	{
		if(_res == PopResult.Yes)
		{
			// From the lobby a new menu UI opens on the unit screen; from anywhere else the
			// current UI is dismissed first.
			if(UIManager.instance.NowUiBase().uiType == UI_Type.LobbyUI)
				UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Unit_Main,SoundIndex.menu_button_1);
			else
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.Unit_Main,SoundIndex.menu_button_1);
			}
		}
	}
	
	void enchantCubeInvenPopResult(PopResult _res ,object _obj)
	{
		if(_res == PopResult.Yes)
		{
			UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(UI_InfoType.Item_Main,SoundIndex.menu_button_1);
		}
	}	
	
	public int getGatchaPriceCnt(GatchaKIND kind)
	{
		int tempCnt=0;
		switch( kind )
		{
		// A held ticket makes the gacha cost 1 of that ticket; without one it costs 30 of the
		// matching currency, and GetPriceType returns the same choice.
		case GatchaKIND.MONSTER_SILVER_BELL :
			if( instance.playerPoint(MoneyType.Silver_Ticket)>0)
				tempCnt = 1;
			else
				tempCnt = 30;
			break;
		case GatchaKIND.MONSTER_GOLD_BELL :
			if(playerPoint(MoneyType.Unit_Ticket)>0)
				tempCnt = 1;
			else
				tempCnt = 30;
			break;
		case GatchaKIND.MONSTER_BLACK_COIN:
			tempCnt = 30; // 시티예외
			break;
			default : break;
		}
		return tempCnt;
	}
	
	public MoneyType GetPriceType(GatchaKIND Type)
	{		
		MoneyType priceType=MoneyType.Game;
		// Kinds not listed keep the Game currency default, while getGatchaPriceCnt returns 0 for
		// them.
		switch( Type )
		{
		case GatchaKIND.MONSTER_SILVER_BELL :
			if(instance.playerPoint(MoneyType.Silver_Ticket)>0)
				priceType = MoneyType.Silver_Ticket;
			else
				priceType = MoneyType.Friend;
			break;
		case GatchaKIND.MONSTER_GOLD_BELL:			
			if(playerPoint(MoneyType.Unit_Ticket)>0)
				priceType = MoneyType.Unit_Ticket;
			else
				priceType = MoneyType.Cash;
			break;	
		case GatchaKIND.MONSTER_BLACK_COIN:			
				priceType = MoneyType.BlkCo;
			break;	
		}
		return priceType;
	}
	
	// 우편함 게시글
	List<PostData> m_PostList = new List<PostData>();
	public List<PostData> PostList{get{return m_PostList;}}
	
	int m_PostCnt;
	/// <summary>
	/// Every assignment also refreshes the UI mail count.
	/// </summary>
	public int  PostCnt{get{return m_PostCnt;}set{m_PostCnt=value;UIManager.instance.PostCountRefresh();}}
	public void SetPostData(List<object> _data)
	{
		m_PostList.Clear();
		foreach(object Item in _data)
		{
			m_PostList.Add(new PostData(Item));
		}
		// The count is reset to the new list size after the list has been rebuilt.
		PostCnt = PostList.Count;
	}

	int m_EventShopIndex;
	public int EventShopIndex{get{return m_EventShopIndex;} set{m_EventShopIndex = value;}}
	public void setEventShop(Dictionary<string,object> _data)
	{
		// The decoded index is kept only when the event shop table has an entry for it; otherwise
		// it is reset to 0 so callers see no event shop.
		JsonDecode.Decode(ref m_EventShopIndex,"EventShop",_data);
		// Asynchronous: the callback fills texture URLs into table entries whenever the response
		// arrives, independent of the rest of set_UserData.
		NetManager.instance.GetEvtShopBannerURL(0,EvtShopBannerDel);
		if(m_EventShopIndex > 0 && TableDataManager.instance.GetEventShopData(m_EventShopIndex) == null)
		{
			UnityEngine.Debug.LogError("Event Shop Data Not Found");
			m_EventShopIndex = 0;
		}
	}
	
	void EvtShopBannerDel(Dictionary<string,object> _data)//이벤트샵 이미지만 받기
	{
		if(_data.ContainsKey("EvtShopImgLst"))
		{
			List<object> dataList = (List<object>)((Dictionary<string,object>)_data["EvtShopImgLst"])["Data"];		
			ShopData ShopItem = null;
			foreach(object Item in dataList)
			{
				List<object> ItemList = (List<object>)Item;
				ShopItem = TableDataManager.instance.GetEventShopData(System.Convert.ToInt32(ItemList[0]));
				if(ShopItem != null)
				{
					// Appending the current tick count makes each assigned URL different from the
					// previous one for the same image.
					ShopItem.productTextureURL = ItemList[1].ToString()+"?"+System.DateTime.Now.Ticks;
				}
			}
		}
	}

	void MarketReviewPopup()
	{
		string strMsg = string.Empty;
		// The Korean locale uses the inline message, and every other locale uses the popup text
		// table entry.
		if(GameData.LocaleCode == LOCALCODE.KR)
		{
			strMsg = "까몬이는 재밌게 즐기고 계신가요?\n좋은 칭찬 한마디는\n개발진을 춤추게 합니다.\n이동하시겠습니까?\n(댓글 작성시 10금방울 선물 지급)";
		}
		else
		{
			strMsg = TextData.PopUpText[26];
		}
		PopupData popupdata = new PopupData(PopupType.Choise, string.Empty, strMsg, PopupResultReview);
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, popupdata);
	}
	
	void PopupResultReview(PopResult _result, object _obj)
	{
		if(_result != PopResult.Yes)
			return;
		
		// A yes answer first sends the reward request, and the store page opens only in the reply
		// callback.
		NetManager.instance.SendSetReplyReward(NetReceiveReview);
	}

	public bool ReviewOpenFlag;
	void NetReceiveReview(Dictionary<string, object> _data)
	{
		ReviewOpenFlag = true;
		// One locale on market 6 opens a fixed page; every other combination opens the configured
		// market URL.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA && URLData.getMarketID() == 6)
			UnityEngine.Application.OpenURL("https://www.facebook.com/exampleapp");
		else
			UnityEngine.Application.OpenURL(URLData.MarketURL);
	}

	public void WebResultBuyItem(System.Collections.Generic.Dictionary<string,object> _data)
	{
		int result = 0;
		JsonDecode.Decode(ref result, "ResultCode", _data);
		
		// Result code 0 is success. On success both gold bells and stamina are replaced with the
		// server totals rather than added.
		if( result == 0 )	//성공
		{
			int GoBellCount = JsonDecode.toInt( "GoBell" , _data );
			int SwBellCount = JsonDecode.toInt( "SwBell" , _data ); 
			updateSeverPoint(MoneyType.Cash , GoBellCount);
			updateSeverPoint(MoneyType.Stamina , SwBellCount);
			
			PopUpManager.instance.openFx = SoundIndex.menu_buy;
			PopUpManager.instance.addAlertPopDialog(TextData.ShopText[18]);				
			UIManager.instance.refreshMenuControl();
		}
		else
		{
			string errorMsg = string.Format(TextData.PopUpText[14], NetRequest.BuySwBell, result);			
			PopUpManager.instance.addNetworkAlertPopDialog(errorMsg);
		}
				
	}
	
	/// <summary>
	/// Return true when DbGoldBufTm > TimeManager.instance.Now
	/// </summary>
	public bool GetDbGoldBufTmCheck()
	{
		// Strictly later than now means active; an expiry equal to now counts as inactive.
		return DbGoldBufTm > TimeManager.instance.Now; // true 사용중, false 미사용중
	}
	
	/// <summary>
	/// return text when DbGoldBufTimeLeft -> "xx일 xx시 xx분 남았습니다." 
	/// </summary>
	public string GetGoldBufTimeLeft()
	{
		// Formats the remaining time of the gold buff through the shared text helper.
		return TextData.TimeLeftString(DbGoldBufTm);
	}
	
	
	/// <summary>
	/// Return true when DbExpBufTm > TimeManager.instance.Now
	/// </summary>
	public bool GetDbExpBufTmCheck()
	{
		return DbExpBufTm > TimeManager.instance.Now; // true 사용중, false 미사용중
	}	
	/// <summary>
	///  Return text when DbExpBufTimeLeft -> "xx일 xx시 xx분 남았습니다." 
	/// </summary>
	public string GetExpBufTimeLeft()
	{
		return TextData.TimeLeftString(DbExpBufTm);
	}
	#region platform properties
	public string PlatformUserID{
		get{
			// One locale takes identity from its own platform manager and every other locale from
			// the default social manager; the properties below follow the same split.
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
				return PelvoNoManager.instance.ISUserID;
			else
				return KakaoManager.instance.myData.userId;
		}
	}
	public string PlatformProfileImageURL{
		get{
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
				return string.Empty;
			else
				return KakaoManager.instance.myData.profileImageUrl;
		}
	}
	public bool PlatformMessageBlocked{
		get{
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
				return false;
			else
				return KakaoManager.instance.myData.messageBlocked;
		}
	}
	public string PlatformNickName{
		get{
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
				return m_UserNickName;
			else
				return KakaoManager.instance.myData.nickName;
		}
	}
	/// <summary>
	/// For the special locale, a guest is a platform user type of 2.
	/// </summary>
	public bool GuestUser{
		get{
			if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
				return PelvoNoManager.instance.ISUserType == 2;
			else
				return KakaoManager.instance.GuestUser;
		}
	}
	#endregion

	/// <summary>
	/// Check the data.
	/// </summary>
	/// <returns>The data.</returns>
	private string CheckData()
	{
		//userData
		string str0=System.Convert.ToString(m_UserLevel)+System.Convert.ToString(m_UserExp)+System.Convert.ToString(m_SelectWorld)+System.Convert.ToString(m_CurrentStage)+
			System.Convert.ToString(m_Stamina)+System.Convert.ToString(m_GoldPoint)+System.Convert.ToString(m_CashPoint);
		string str1=System.Convert.ToString(m_FriendPoint)+System.Convert.ToString(m_Unit_Ticket)+System.Convert.ToString(m_Cube_Ticket)+System.Convert.ToString(m_DwMonCnt);

		// The fields are joined as plain digit strings with no separator; any field not listed,
		// such as action points, black coins or silver tickets, is outside the checksum.
		string strTotal = str0+str1;
		
		return strTotal;
	}
	private void MemStart()
	{
		// Re-enables memcheck and stores the checksum for the values just written; this must close
		// any block opened by MemStop.
		memcheck.NeMoryCheck( true );
		memcheck.SetCheckSum( CheckData() );
	}
	private void MemStop() { 
		// Checks the current state before disabling memcheck, so direct field writes that follow
		// are covered by the checksum MemStart stores afterwards.
		memcheck.GetCheckSumErrCheck( CheckData() );
		memcheck.NeMoryCheck( false );
	}
}
