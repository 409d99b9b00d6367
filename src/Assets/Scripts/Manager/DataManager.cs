/*
 * Holds the client-side data records built from server responses: equipment, friends, guilds,
 * guild marks, guild members, help entries and items, plus GameData, a static bag of selection and
 * battle state shared between screens. List-based constructors read fields by position with a
 * running index, so the list order must match the field order exactly; dictionary-based
 * constructors read named keys through JsonDecode. EquipmentData wraps its refine count and extra
 * ability value in a MemoryCheck checksum that every accessor consults and refreshes. ItemData can
 * wrap an EquipmentData, and FriendData, GuildData and GuildMemberData build UnitData objects for
 * the unit each user shows.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using System.Diagnostics;

public class EquipmentData
{
	/// <summary>
	/// Checksum state kept over the string from CheckData; RefCnt, AdAbtVal, MemStart and MemStop
	/// all go through it, so any write to m_nRefCnt or m_nAdAbtVal must be followed by SetCheckSum.
	/// </summary>
	MemoryCheck memcheck = new MemoryCheck();
	
	/// <summary>
	/// Positional row of at least 11 entries: index, table ID, grade, option count, refine count,
	/// extra ability, then five option values; a shorter list throws ArgumentOutOfRangeException.
	/// </summary>
	public EquipmentData(List<object> _data) 
	{
		int idx = 0;
		m_nIdx				= Convert.ToInt32(_data[idx++]);
		m_TableID			= Convert.ToInt32(_data[idx++]);
		m_grade				= (EquipmentGrade)Convert.ToInt32(_data[idx++]);
		m_nOpCnt			= Convert.ToInt32(_data[idx++]);
		// Assigned through the properties, so the checksum is checked and re-stored
		// mid-construction; the final SetCheckSum below records the finished state.
		RefCnt				= Convert.ToInt32(_data[idx++]);
		AdAbtVal			= Convert.ToInt32(_data[idx++]);
		for( int i = 0; i < 5; i++ )
		{
			m_nOpValue[i]	= Convert.ToInt32(_data[idx++]);
		}
		
		// Must follow the m_TableID assignment because tableID reads that field.
		m_EnchantTableData	= TableDataManager.instance.get_EquipmentTableData( tableID );

		// Stores the checksum over the final refine count and ability value so the first property
		// read matches.
		memcheck.SetCheckSum( CheckData() );
	}

	/// <summary>
	/// Builds equipment held in a temporary slot; the index becomes the negated slot, e.g. slot 3
	/// gives idx -3.
	/// </summary>
	public EquipmentData(int _unitSlotIndex, Dictionary<string, object> data)
	{
		// MemStop before the direct writes to m_nAdAbtVal and m_nRefCnt below, which skip the
		// property checks; MemStart at the end stores a checksum for the new values.
		MemStop();

		// 1005 : 임시 장비 슬롯에서 강화를 진행함으로 index가 중복되어 에러가 발생됨으로 음수로 만들어 참조를 피함
		m_nIdx = -_unitSlotIndex;
		JsonDecode.Decode(ref m_TableID, "ArtIdx", data);
		int gradeIdx = 0;
		JsonDecode.Decode(ref gradeIdx, "ArtCls", data);
		m_grade = (EquipmentGrade)gradeIdx;
		JsonDecode.Decode(ref m_nOpCnt, "ArtOptNum", data );
		JsonDecode.Decode(ref m_nAdAbtVal, "AdAbt", data );
		JsonDecode.Decode(ref m_nRefCnt, "ArtRef", data );
		for( int i = 0; i < 5; i++ )
		{
			// Keys run "ArtOpt0Val" through "ArtOpt4Val".
			m_nOpValue[i] = JsonDecode.toInt("ArtOpt"+i+"Val", data );
		}
		
		m_EnchantTableData = TableDataManager.instance.get_EquipmentTableData( tableID );
		
		MemStart();
	}
	//1005 : 드롭 장비   
	public EquipmentData(Dictionary<string, object> dropEquip)
	{
		// Drop equipment reads no option values, so all five opValue slots stay zero; idx is the
		// negated table ID.
		m_TableID = JsonDecode.toInt("ArtIdx", dropEquip);
		m_nIdx = -m_TableID;
		int gradeIdx = JsonDecode.toInt("ArtCls", dropEquip);
		m_grade = (EquipmentGrade)gradeIdx;
		m_nOpCnt = JsonDecode.toInt("ArtOptNum", dropEquip);
		RefCnt = JsonDecode.toInt("ArtRef", dropEquip);
		AdAbtVal = JsonDecode.toInt("AdAbt", dropEquip);

		m_EnchantTableData = TableDataManager.instance.get_EquipmentTableData(tableID);
	}

	/// <summary>
	/// Table-only equipment: Normal grade, refine count, ability value and options all zero.
	/// </summary>
	public EquipmentData(int _tableID) 
	{		
		m_nIdx = -_tableID; // 음수로 만들어 장비 목록에서 선택하지 못하도록 함
		m_TableID = _tableID;
		m_grade	= EquipmentGrade.Normal;
		
		m_EnchantTableData = TableDataManager.instance.get_EquipmentTableData( tableID );
	}

	
	/// <summary>
	/// Both accessors pass the current data to the checksum check first; the setter then stores a
	/// new checksum so later reads see the updated value as valid.
	/// </summary>
	public int RefCnt 
	{ 
		get
		{
			memcheck.GetCheckSumErrCheck(CheckData());
			return m_nRefCnt;
		}
		set
		{
			memcheck.GetCheckSumErrCheck(CheckData());
			m_nRefCnt = value;
			memcheck.SetCheckSum( CheckData() );
		}
	}

	public int AdAbtVal
	{
		get
		{
			memcheck.GetCheckSumErrCheck(CheckData());
			return m_nAdAbtVal;
		}
		set
		{
			memcheck.GetCheckSumErrCheck(CheckData());
			m_nAdAbtVal = value;
			memcheck.SetCheckSum(CheckData());
		}
	}
	public int idx
	{
		get { return m_nIdx; }
	}
	public bool bNew
	{
		get { return m_bNew; }
		set { m_bNew = value; }
	}
	public int tableID
	{
		get { return m_TableID; }
	}
	public EquipmentGrade grade  
	{
		get { return m_grade; }
	}
	public int[] opValue
	{
		get { return m_nOpValue; }
	}
	public int opCnt
	{
		get { return m_nOpCnt; }
	}
	
	/// <summary>
	/// Each refine step adds 10% of the base plus extra value, truncated: effectValue 100, AdAbtVal
	/// 20, RefCnt 3 gives (int)(120 * 0.3) = 36.
	/// </summary>
	public int refAddValue 
	{
		get { return (int)( ( tableData.effectValue + AdAbtVal ) * ( 0.1f * RefCnt ) ); }
	}

	public int itemMainValue 
	{ 
		get
		{
			// Base plus extra plus refine bonus: with the numbers above, 120 + 36 = 156.
			return (tableData.effectValue + AdAbtVal) + refAddValue;
		}
	}
	
	/// <summary>
	/// These forward fields of the table row fetched in the constructor.
	/// </summary>
	public int itemType 
	{ 
		get { return m_EnchantTableData.itemType; }
	}
	
	public EquipmentAtt enchantType 
	{
		get { return m_EnchantTableData.type; }
	}
	
	public int starNum 
	{
		get { return m_EnchantTableData.starNum; }
	}
	
	public int effectValue
	{
		get { return m_EnchantTableData.effectValue; }
	}
	
	public int sellPrice
	{
		get { return m_EnchantTableData.sellPrice;	}
	}

	public EquipmentTableData tableData
	{
		get { return m_EnchantTableData; }
	}
	
	// 1004 강화석을 통해서만 증가가 가능하여 호출하는 함수
	public void upgrade_RefCnt( int _refCnt )
	{
		// Checks only log; the value is assigned either way. When both conditions hold only the
		// first is logged, e.g. RefCnt 2 and _refCnt 12 logs the step error and stores 12.
		if( _refCnt > RefCnt + 1 ) {
			UnityEngine.Debug.LogError("_refCnt > refCnt + 1");
		} else if( _refCnt > 10 ){
			UnityEngine.Debug.LogError("_refCnt > 10");
		}
		RefCnt = _refCnt;
	}
	
	// 1005 강화 장비 리스트 중첩 방지를 위해 수정하였습니다.
	public void resetIDX( int _unitSlotIndex )
	{
		// The stored index is the negated slot number.
		m_nIdx = -_unitSlotIndex;
	}
	public void updateIDX( int _unitSlotIndex )
	{
		// Stores the slot number unchanged, undoing the negation done by resetIDX.
		m_nIdx = _unitSlotIndex;
	}
	public void MissionItemGetCheck()
	{
		// Magic through Legend map to ItemGet_1 through ItemGet_4, one count each; any other
		// grade, Normal included, counts nothing.
		switch (m_grade)
		{
		case EquipmentGrade.Magic:
			MissionManager.instance.AddMissionCntCheck(MissionType.ItemGet_1, 1);
			break;
		case EquipmentGrade.Rare:
			MissionManager.instance.AddMissionCntCheck(MissionType.ItemGet_2, 1);
			break;
		case EquipmentGrade.Unique:
			MissionManager.instance.AddMissionCntCheck(MissionType.ItemGet_3, 1);
			break;
		case EquipmentGrade.Legend:
			MissionManager.instance.AddMissionCntCheck(MissionType.ItemGet_4, 1);
			break;
		}
	}

	string CheckData()
	{
		string strData;
		// Concatenates the two values as decimal text with no separator, e.g. refine 3 and ability
		// 20 give "320".
		strData = Convert.ToString(m_nRefCnt) + Convert.ToString(m_nAdAbtVal);
		return strData;
	}
	/// <summary>
	/// MemStop and MemStart bracket direct field writes: MemStop checks the current data, then
	/// turns checking off; MemStart turns it back on and records the new checksum.
	/// </summary>
	void MemStart() { memcheck.NeMoryCheck(true); memcheck.SetCheckSum(CheckData()); }
	void MemStop() { memcheck.GetCheckSumErrCheck(CheckData()); memcheck.NeMoryCheck(false); }




	int m_nIdx, m_TableID;
	EquipmentGrade m_grade;
	int m_nOpCnt, m_nRefCnt, m_nAdAbtVal;
	/// <summary>
	/// Fixed at five entries, matching the five-iteration option loops in the constructors.
	/// </summary>
	int[] m_nOpValue = new int[5];
	EquipmentTableData m_EnchantTableData;
	bool m_bNew = false;
}

public class FriendData 
{
	/// <summary>
	/// MyFriend rows carry 16 entries: the nine listed below, then gift time, unit call time, clear
	/// stage index, clear stage mode, encrypted thumbnail, message flag and last login. Recive and
	/// Find rows carry seven entries starting at FrnID, so FrnIdx stays 0. Any other tab leaves
	/// every field at its default.
	/// </summary>
	public FriendData(FriendTap type, List<object> values)
	{
		int idx = 0;
		if( type == FriendTap.MyFriend ) {
			// "FrnIdx, FrnID, FrnKaKaoID, NkNm, FrnLv, MonIdx, MonLv, SkLv, MonFP"
			FrnIdx 			= Convert.ToInt32(values[idx++]);
			FrnID 			= Convert.ToInt32(values[idx++]);
			FrnKaKaoID 		= Convert.ToString(values[idx++]);
			// Null when no platform friend matches; isKakaoFriend tests exactly that.
			m_pKakaoFriend	= KakaoFriends.Instance.GetGameFriends(FrnKaKaoID);
			NkNm 			= Convert.ToString(values[idx++]);
			FrnLv 			= Convert.ToInt32(values[idx++]);
			int monIdx 		= Convert.ToInt32(values[idx++]);
			int monLv	 	= Convert.ToInt32(values[idx++]);
			int skLv 		= Convert.ToInt32(values[idx++]);
			FrnUnit 		= new UnitData(FrnIdx, monIdx, monLv, skLv);
			MonFP 			= Convert.ToInt32(values[idx++]);
			
			string sDateTime = Convert.ToString(values[idx++]);
			// A leading '-' is stripped before DateTime.Parse; an empty string throws at the index
			// check.
			if( sDateTime[0] == '-' ) {
				sDateTime = sDateTime.Substring(1);
			}
			GiftTime		= DateTime.Parse(sDateTime);
			MonCallTime		= DateTime.Parse(Convert.ToString(values[idx++]));
			clearStgIdx		= Convert.ToInt32(values[idx++]);
			clearStgMode	= Convert.ToInt32(values[idx++]);
			ThumnailURL		= Convert.ToString(values[idx++]);
			// The thumbnail arrives AES-encrypted and is stored decrypted.
			ThumnailURL 	= AES256Cipher.AES_decrypt(ThumnailURL);
			// Only 1 turns messages on; every other value turns them off.
			KakaoMsgOn		= Convert.ToInt32(values[idx++]) == 1;
			LastLoginTime	= DateTime.Parse(Convert.ToString(values[idx++]));
		} else if( type == FriendTap.Recive || type == FriendTap.Find ) {
			//친구찾기일 경우 1005
			FrnID = Convert.ToInt32( values[idx++] );
			NkNm = Convert.ToString( values[idx++] );
			FrnLv = Convert.ToInt32( values[idx++] );
			int monIdx = Convert.ToInt32( values[idx++] );		// Spawn 될 몬스터와 Level
			int monLv = Convert.ToInt32( values[idx++] );
			int skLv = Convert.ToInt32( values[idx++] );
			// FrnIdx is 0 on this path, so the unit is built with index 0.
			FrnUnit = new UnitData( FrnIdx, monIdx, monLv, skLv );
			MonFP = Convert.ToInt32( values[idx++] );
		}
	
	}
	/// <summary>
	/// Builds the local player's own entry from UserMain; updateMyData later fills level, unit and
	/// battle points.
	/// </summary>
	public FriendData()
	{
		FrnID			= (int)UserMain.instance.UserID;
		FrnKaKaoID		= UserMain.instance.PlatformUserID;
		NkNm			= UserMain.instance.playerNickName;
	}

	// 1005 : Server 값 참조
	public FriendData( FriendTap type, Dictionary<string, object> _data )
	{
		// Only the Find tab is handled; other tabs return an empty object. FrnIdx stays 0 for the
		// unit.
		if( type == FriendTap.Find )
		{
			JsonDecode.Decode(ref FrnID, "FrnID", _data);
			JsonDecode.Decode(ref FrnLv, "FrnLv", _data);
			JsonDecode.Decode(ref NkNm, "FrnNkNm", _data);
			int monIdx = JsonDecode.toInt("MonIdx", _data );
			int monLv = JsonDecode.toInt("MonLv", _data );
			int skLv = JsonDecode.toInt("SkLv", _data );
			FrnUnit = new UnitData( FrnIdx, monIdx, monLv, skLv );
			JsonDecode.Decode(ref MonFP, "MonFP", _data);
		}
	}

	public void updateMyData( UnitData unit, int _nMonFP )
	{
		FrnLv = UserMain.instance.playerLv;
		FrnUnit = unit;
		MonFP = _nMonFP;
	}

	/// <summary>
	/// Fills the index, platform ID, message flag and the three times that the short rows and the
	/// Find dictionary leave unset. The gift time gets the same '-' stripping as the row
	/// constructor.
	/// </summary>
	public void setFriendID(int _idx, string kakaoID, int nKakaoMsgBlock, string giftCallTm, string MonAftCallTm, string lastLoginTime)
	{
		FrnIdx = _idx;
		FrnKaKaoID = kakaoID;
		KakaoMsgOn = nKakaoMsgBlock == 1;
		m_pKakaoFriend = KakaoFriends.Instance.GetGameFriends(FrnKaKaoID);
		string sDateTime = Convert.ToString(giftCallTm);
		if(sDateTime[0] == '-')
		{
			sDateTime = sDateTime.Substring(1);
		}
		GiftTime = DateTime.Parse(sDateTime);
		MonCallTime = DateTime.Parse(MonAftCallTm);
		LastLoginTime = DateTime.Parse(lastLoginTime);
	}
	
	public int idx
	{
		get { return FrnIdx; }
	}	
	
	//친구 아이디
	public int friendUserID
	{
		get { return FrnID; }
		set { FrnID = value; }
	}
	
	//닉네임
	public string nickName
	{
		get { return NkNm; }
		set { NkNm = value; }
	}
	
	//레벨
	public int friendLv
	{
		get { return FrnLv; }
		set { FrnLv = value; }
	}
	
	//친구 대표 유닛
	public UnitData friendUnit
	{
		get { return FrnUnit; }
	}
	
	//친구 MONFP
	public int totalBattlePoint
	{
		get { return MonFP; }
	}
	
	public int ClrStgIDX
	{
		get { return clearStgIdx; }
	}
	
	public int ClrStgMode
	{
		get { return clearStgMode; }
	}
		
	public string thumnail
	{
		get { return ThumnailURL; }
		set { ThumnailURL = value;}
	}

	public bool kakaoMsgOn
	{
		get { return KakaoMsgOn;}
	}

	public bool isKakaoFriend
	{
		get { return m_pKakaoFriend != null; }
	}

	public KakaoFriends.Friend kakaoFriend
	{
		get { return m_pKakaoFriend; }
	}

	public DateTime giftTime
	{
		get { return GiftTime; }
		set { GiftTime = value; }
	}

	public DateTime monCallTime
	{
		get { return MonCallTime;}
	}

	public bool isMonUseEnable
	{
		// True once the stored call time has passed; useFriendUnit and useRandFriendUnit both push
		// it 12 hours past now.
		get { return MonCallTime < TimeManager.instance.Now; }
	}

	public string getMonUseTimeString()
	{
		return TimeManager.instance.getCountDownText( MonCallTime );
	}

	public void useFriendUnit()
	{
		MonCallTime = TimeManager.instance.Now.AddHours( 12 );
	}

	public void useRandFriendUnit()
	{
		MonCallTime = TimeManager.instance.Now.AddHours( 12 );
	}

	public int friendRank
	{
		get { return m_nFriendRanking; }
		set { m_nFriendRanking = value; }
	}

	public bool isGiftEnable
	{
		// True once the stored gift time has passed; the countdown text below counts toward the
		// same time.
		get { return GiftTime < TimeManager.instance.Now; }
	}

	public string getGiftTimeString()
	{
		return TimeManager.instance.getCountDownText( GiftTime );
	}

	public string getLoginTimeString()
	{
		// Formats the elapsed-time text into FriendText entry 69.
		return string.Format( TextData.FriendText[69], TimeManager.instance.getPassTimeText( LastLoginTime ));
	}

	public void setUserPartyData(Dictionary<string, object> _PartyLst)
	{
		int count = 0;
		// Fills slots in dictionary enumeration order; each value must be a Dictionary<string,
		// object>. More than three entries throws IndexOutOfRangeException, and fewer leave the
		// trailing slots null.
		foreach( KeyValuePair<string, object> index in _PartyLst)
		{			
			string key = index.Key.ToString(); 
			Dictionary<string, object> data = (Dictionary<string, object>)_PartyLst[ key ];
			
			m_pUserPartyDataArr[ count++ ] = new PartyData( data );
		}		
	}

	public PartyData[] userPartyDataArr
	{
		get { return m_pUserPartyDataArr; }
	}
		
	int FrnIdx, FrnID;
	string FrnKaKaoID, NkNm;
	int FrnLv;
	int MonFP;
	DateTime GiftTime, MonCallTime, LastLoginTime;
	int clearStgIdx, clearStgMode;
	KakaoFriends.Friend m_pKakaoFriend = null;
	int m_nFriendRanking;
	bool KakaoMsgOn;
	string ThumnailURL;
	/// <summary>
	/// Three party slots, filled by setUserPartyData.
	/// </summary>
	PartyData[] m_pUserPartyDataArr = new PartyData[ 3 ];
	UnitData FrnUnit;
}

/// <summary>
/// Static fields shared across screens; each keeps its value until some code assigns a new one, so
/// a stale selection survives between screens.
/// </summary>
public class GameData
{
	public static bool ProductVersion = true;
	public static LOCALCODE LocaleCode = LOCALCODE.GALDAVIA;
	
	public static SortType InventorySortType	= SortType.Lv;
	public static EquipmentSortType EquipItemSortType = EquipmentSortType.LevelUp;
	
	// enchant
	public static EquipmentType EquipType	= EquipmentType.Sword;
	
	public static int uiPartyIndex = 0, uiPartyUnitIndex = 0;
	public static bool bMoveWorld = false;
	public static bool bTipOpenSilver = false;

	public static int loseCount = 0;
	
	//battle
	public static int SelectWorld = 0;
	public static int SelectStage = 0;
	public static int SelectStageMode = 1;//1레벨이 기본
	
	public static int killGoblinIdx = 0;
	
	public static DungeonType SelectDungeonType;
	public static MoneyType EnterPointType = MoneyType.Stamina;
	
	public static StageType SelectStageType;
	
	public static UnitData selectUnitData;
	public static int selectUnitSlotIndex = 0;

	public static EquipmentData selectEquipment;
	public static int selectEnchantSlotIndex = 0;

	public static bool bFirsClear = false;
	public static bool bAllLive = false;
	
	public static int bossMonsterIndex;
	public static ItemData getBossItem;

	public static int getGoldNum = 0;
	
	public static bool IntroBattle = false;
	
	public static int lastNormalStageIndex = 0;
	
	// for exp 
	public static int battleResultLv;
	public static int battleResultExp	= 0;
	public static int battleResultAdGoBell = 0;

	public static int selectBattlePartyIndex = 0;

	public static ItemData selectItem;
	
	// for lvup result
	public static UnitData[] PrimiumUnitData = new UnitData[11];
	
	public static int VeryHardModeSkillLv 		= 3;
	public static int VeryHardModeReinforceLv 	= 5;
	public static int VeryHardModeBossHP		= 2;

	public static Dictionary<int,int> MaxLevelUnitList = new Dictionary<int, int>();
	
	/// <summary>
	/// Five-slot arrays for units and equipment picked for consumption.
	/// </summary>
	public static UnitData[] LvEvolConsumeUnitList		= new UnitData[5];
	public static EquipmentData[] UpConsumeEnchantList	= new EquipmentData[5];
	public static int[] UpConsumeEnchantListIndex		= new int[5];

	public static List<int> SellUnitIdxList				= new List<int>();
	public static List<EquipmentData> SellEnchantCubeIdxList = new List<EquipmentData>();
	
	public static LvUpResult LvUpResultData = new LvUpResult();

	// for enchant Infomations
	public static List<ItemData> selectItemList			= new List<ItemData>();
	public static List<ItemData> getItemList			= new List<ItemData>();
	
	//recently Sumon
	public static List<int> recentlyCardList			= new List<int>();
	
	// for dice
	public static DiceState bDiceState			= DiceState.None;
	public static bool bDice					= false;
	public static bool bWorldMap				= false;

	// for Gatcha
	public static GatchaKIND SelectGatchaType;
	public static Dictionary<string, string> bannerData = new Dictionary<string, string>();
	
	public static UnitData friendUnitData;
}

public class GuildData
{
	public GuildData(long _GudIdx, string _GudNm)
	{
		GudIdx = _GudIdx;
		GudNm = _GudNm;
	}

	/// <summary>
	/// Six leading entries are required; a seventh sets TopPoint and an eighth sets TopUserCount.
	/// When missing they keep 0 and 1 from the field initializers.
	/// </summary>
	public GuildData(List<object> _data)
	{
		int idx = 0;
		GudAPRk = Convert.ToInt32( _data[idx++] );
		GudIdx = Convert.ToInt32( _data[idx++] );
		GudPoint = Convert.ToInt32( _data[idx++] );
		OldGudAPRk = Convert.ToInt32( _data[idx++] );
		GudNm = Convert.ToString( _data[idx++] );
		GudURL = Convert.ToString( _data[idx++] );
		if( _data.Count > idx )
			TopPoint = Convert.ToInt32( _data[idx++] );
		if( _data.Count > idx )
			TopUserCount = Convert.ToInt32( _data[idx++] );
	}

	public GuildData(Dictionary<string, object> _data)
	{
		JsonDecode.Decode(ref GudIdx, "GudIdx", _data);
		JsonDecode.Decode(ref GudNm, "GudNm", _data);
		if( _data.ContainsKey( "GudDec" )){
			JsonDecode.Decode(ref GudDec, "GudDec", _data);
		}

		// Defaults to empty, and a URL equal to TextData.ZeroText is also turned into empty.
		GudURL = string.Empty;
		if( _data.ContainsKey( "GudURL" )){
			JsonDecode.Decode(ref GudURL, "GudURL", _data);
			if( GudURL == TextData.ZeroText ) {
				GudURL = string.Empty;
			}
		}
		
		if( _data.ContainsKey( "UserID" )){
			JsonDecode.Decode(ref LeaderID, "UserID", _data);
		}
		
		// Defaults to one member when the key is absent.
		GudMemNum = 1;
		if( _data.ContainsKey( "GudMemNum" )){
			JsonDecode.Decode(ref GudMemNum, "GudMemNum", _data);
		}

		if( _data.ContainsKey( "SctFlg" )){
			JsonDecode.Decode(ref SctFlg, "SctFlg", _data);
		}		
		
		if( _data.ContainsKey( "Rn" )){
			// The "Rn" key fills GudPoint.
			JsonDecode.Decode(ref GudPoint, "Rn", _data);
		}

		if( _data.ContainsKey( "GudRk" )){
			JsonDecode.Decode(ref GudRank, "GudRk", _data);
		}

		if( _data.ContainsKey( "GudAPRk" )){
			JsonDecode.Decode(ref GudAPRk, "GudAPRk", _data);
		}

		if( _data.ContainsKey( "OldGudAPRk" )){
			JsonDecode.Decode( ref OldGudAPRk, "OldGudAPRk", _data);
		}

		if( _data.ContainsKey( "MaxMemNum" )){
			// "MaxMemNum" fills TopUserCount and "BtGudAPRk" fills TopPoint, the two values
			// GuildMarkData compares against.
			JsonDecode.Decode( ref TopUserCount, "MaxMemNum", _data);
		}

		if( _data.ContainsKey( "BtGudAPRk" )){
			JsonDecode.Decode( ref TopPoint, "BtGudAPRk", _data);
		}

		// With "MonIdx" present the leader gets an empty nickname, and a unit only when monIdx is
		// above 0. Without it, a leader is made only when LeaderID, decoded above, is the local
		// user. Otherwise LeaderData stays null.
		if( _data.ContainsKey( "MonIdx" )){
			LeaderData = new GuildMemberData( LeaderID, GudIdx, string.Empty );
			int monIdx = JsonDecode.toInt("MonIdx", _data );
			if( monIdx > 0 ) {
				LeaderData.GUnit = new UnitData( (int)LeaderID, monIdx, JsonDecode.toInt("MonLv", _data), 1 );
            }
        } else if( LeaderID == UserMain.instance.UserID ) {   
			LeaderData = new GuildMemberData( LeaderID, GudIdx, UserMain.instance.playerNickName );
		}
	}
	
	public long GudIdx;
	public string GudNm;
	public string GudDec;
	public string GudURL;
	public long LeaderID;
	public int GudMemNum, SctFlg, GudPoint, GudRank, GudAPRk, OldGudAPRk;
	public GuildMemberData LeaderData;
	public int TopPoint;
	public int TopUserCount = 1;
}

public class GuildMarkData
{
	public GuildMarkData(List<object> _data)
	{
		int idx = 0;
		kind 		= Convert.ToInt32( _data[idx ++] );
		SuccessCnt 	= Convert.ToInt32( _data[idx ++] );
		infoText 	= Convert.ToString( _data[idx ++] );
		ImgUrl 		= Convert.ToString( _data[idx ++]);
	}

	public bool myisHave
	{
		// Kind 1 passes when TopUserCount reaches SuccessCnt, e.g. 20 members against 15. Other
		// kinds fail on a TopPoint of 0 and pass when TopPoint is at or below SuccessCnt, e.g. 3
		// against 10. Each read queries GuildManager's current guild data.
		get
		{ if(kind == 1) // 최대 인원수 에 대한 문제
			{
                if ( GuildManager.instance.userGuildData.TopUserCount >= SuccessCnt )
				{
					return true;
				}
			}else{
				if( GuildManager.instance.userGuildData.TopPoint == 0) //0보다 큰 숫자
				{
					return false;
				}
				
				if( GuildManager.instance.userGuildData.TopPoint <= SuccessCnt) // 0보다 큰 숫자
				{
					return true;
				}
			}
			return false;		
		}
	}
	
	public int kind;
    public int SuccessCnt;
    public string ImgUrl = string.Empty;
    public string infoText = string.Empty;
}

public class GuildMemberData
{
	//	AdNm,AP,MemIdx,GudIdx,MemLv, MonIdx,Monlv,MonFp
	public GuildMemberData(long _UserID, long _GudIdx, string nickName) 
	{
		UserID = _UserID;
		GudIdx = _GudIdx;
		NkNm = nickName;
	}

	/// <summary>
	/// The member unit uses GudMemIdx as its index and skill level 1.
	/// </summary>
	public GuildMemberData(Dictionary<string, object> _data)
	{		
		JsonDecode.Decode(ref GudIdx, "GudIdx", _data);
		JsonDecode.Decode(ref GudMemIdx, "GudMemIdx", _data);
		JsonDecode.Decode(ref UserID, "UserID", _data);
		JsonDecode.Decode(ref GuildPoint, "GudAP", _data);
		JsonDecode.Decode(ref NkNm, "NkNm", _data);
		JsonDecode.Decode(ref MonFP, "MonFP", _data);
		JsonDecode.Decode(ref UserLv, "MemLv", _data);
		JsonDecode.Decode(ref MonFP, "MonFP", _data);

		ThumnailURL = JsonDecode.toString( "MemURL", _data );
		int monIdx = JsonDecode.toInt( "MonIdx", _data );
		int monLv = JsonDecode.toInt( "MonLv", _data );
		GUnit = new UnitData( GudMemIdx, monIdx, monLv, 1 );

		
		string sDateTime = JsonDecode.toString("ActPwGiftAftCallTm", _data);
		// A leading '-' is stripped before parsing; an empty string throws at the index check.
		if( sDateTime[0] == '-' ) {
			sDateTime = sDateTime.Substring(1);
		}
		GiftTime = DateTime.Parse(sDateTime);
		// Without "PlayTm" the login time stays DateTime's default, which feeds
		// getLoginTimeString.
		if( _data.ContainsKey( "PlayTm" ) )
		{
			LastLoginTime = DateTime.Parse(JsonDecode.toString("PlayTm", _data));
		}		
		if( _data.ContainsKey( "GudLogin" ))
		{
			GudLogin = JsonDecode.toInt("GudLogin", _data) == 1;
		}
	}
	
	/// <summary>
	/// Refreshes the local member's level, battle points, profile image and leader unit from
	/// UserMain's main party.
	/// </summary>
	public void updateMyData( )
	{
		UserLv = UserMain.instance.playerLv;
		MonFP = UserMain.instance.mainPartyData.totalBattlePoint;
		ThumnailURL = UserMain.instance.PlatformProfileImageURL;
		GUnit = UserMain.instance.get_UnitData( UserMain.instance.mainPartyData.leaderID ); 
	}

	public bool isGiftEnable
	{
		get { return GiftTime < TimeManager.instance.Now; }
	}
	
	public string getGiftTimeString()
	{
		return TimeManager.instance.getCountDownText( GiftTime );
	}

	public string getLoginTimeString()
	{
		return string.Format( TextData.FriendText[69], TimeManager.instance.getPassTimeText( LastLoginTime ));
	}

	public long GudIdx;
	public int GudMemIdx;
	public long UserID;
	public string NkNm;
	public int UserLv;
	public int GuildPoint;	
	public int MonFP;	
	public string ThumnailURL;
	public UnitData GUnit;
	public DateTime GiftTime;
	DateTime LastLoginTime;
	public bool GudLogin;
}

public class HelpData 
{
	public HelpData(Dictionary<string, object> _data)
	{
		// The "Text" key fills info, and "UIType" is cast to HelpType.
		type		= JsonDecode.toInt( "Type", _data );
		idx			= JsonDecode.toInt( "Idx", _data );
		title		= JsonDecode.toString( "Title", _data );
		info		= JsonDecode.toString( "Text", _data );
		helpType	= (HelpType)JsonDecode.toInt( "UIType", _data );
	}
	public int type, idx;
	public string title, info;
	public HelpType helpType;
}
public class ItemData
{
	// normal Item
	// amplification
	// multiplyNum

	public ItemData(ItemType _itemType, int _itemValue)
	{
		itemType = _itemType;
		itemValue = _itemValue;
		itemLevel = 1;
		multiplyNum = 1;
		
		// Only Enchant items build equipment, treating itemValue as the table ID, which gives a
		// negative idx.
		if(_itemType == ItemType.Enchant) { equipData = new EquipmentData(itemValue); }
	}
	
	/// <summary>
	/// Takes itemValue from the equipment's table ID; itemLevel is left at 0 here.
	/// </summary>
	public ItemData(EquipmentData _equipmentData)
	{
		equipData = _equipmentData;
		itemType = ItemType.Enchant;
		itemValue = equipData.tableID;
		multiplyNum = 1;
	}

	/// <summary>
	/// Builds no EquipmentData, even for Enchant items.
	/// </summary>
	public ItemData(ItemType _itemType, int _itemValue, int _itemLevel, int _multiplyNum)
	{
		itemType = _itemType;
		itemValue = _itemValue;
		itemLevel = _itemLevel;
		multiplyNum = _multiplyNum;
	}

	public EquipmentData equipData
	{
		get { return m_EquipData; }
		set { m_EquipData = value; }
	}

	public ItemType itemType
	{
		get { return m_ItemType; }
		set { m_ItemType = value; }
	}
	
	public int itemValue
	{
		get { return m_nItemValue; }
		set { m_nItemValue = value; }
	}
	public int itemLevel
	{
		get { return m_nItemLevel; }
		set { m_nItemLevel = value; }
	}
	
	public int multiplyNum
	{
		get { return m_MultiplyNum; }
		set { m_MultiplyNum = value; }
	}
	
	ItemType m_ItemType;
	int m_nItemValue;
	int m_nItemLevel;
	EquipmentData m_EquipData;
	
	// 갯수 중첩
	int m_MultiplyNum = 1;
}
