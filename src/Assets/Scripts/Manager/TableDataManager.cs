/*
 * Holds the game's static table data in one lazily created shared instance. loadData takes a
 * parsed JSON table whose "Value" entry is a list of rows and sends those rows, by table ID, to a
 * private loader. Each loader builds row objects and stores them in dictionaries or lists, most of
 * them keyed by a column of the row. Some loaders also build derived state while loading, such as
 * shop event money types, dungeon lists by type, mission dictionaries by kind and the user level
 * range. The getters read these collections afterwards. Server data for unit purchases, new units,
 * daily connection data and unit sounds arrives through separate public methods, and help text is
 * loaded the first time it is read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MiniJSON;

public class TableDataManager
{
	/// <summary>
	/// The single shared instance, created by the instance getter and dropped by releaseTableData.
	/// </summary>
	static private TableDataManager m_pData;

	/// <summary>
	/// Keyed by grubIdx. The loader uses Add, so a repeated key in the table throws
	/// ArgumentException.
	/// </summary>
	private Dictionary<int, UnitGroubTable> Dic_UnitGroub = new Dictionary<int, UnitGroubTable>();
	/// <summary>
	/// Keyed by tableID. After each load, getMaxStar is run on every entry.
	/// </summary>
	private Dictionary<int, UnitTableData> Dic_UnitTable = new Dictionary<int, UnitTableData>();
	/// <summary>
	/// Keyed by level. Rows flagged bRareHi are merged into the entry already stored for their
	/// level.
	/// </summary>
	private Dictionary<int, UnitMaxExpData> Dic_UnitExpTable = new Dictionary<int, UnitMaxExpData>();
	private Dictionary<int, UnitStarData> Dic_UnitStarTable = new Dictionary<int, UnitStarData>();
	/// <summary>
	/// Keyed by the first column. Later rows with the same key are merged into the existing entry
	/// through set_RefData.
	/// </summary>
	private Dictionary<int, UnitRefTable> Dic_UnitRefTable = new Dictionary<int, UnitRefTable>();	
	
	private Dictionary<int, UnitEvolutionTable> Dic_UnitEvolutionTable = new Dictionary<int, UnitEvolutionTable>();
	
	private Dictionary<int, UnitSetTable> Dic_UnitSetTable = new Dictionary<int, UnitSetTable>();
	
	/// <summary>
	/// Replaced as a whole by each LoadDateConData call.
	/// </summary>
	private List<DateConnectData> DateConData = new List<DateConnectData>();
	
	/// <summary>
	/// Keyed by the skill row index shifted right by five bits, so up to 32 consecutive row indexes
	/// share one SkillData.
	/// </summary>
	private Dictionary<int, SkillData> Dic_SkillData = new Dictionary<int, SkillData>();
	private Dictionary<int, SkillEffectTable> Dic_SkillEffectTable = new Dictionary<int, SkillEffectTable>();
	/// <summary>
	/// Five rows by ten columns, filled by LoadSkillPriceData and read by GetSkillPrice as
	/// [skillLevel, starNum - 1].
	/// </summary>
	private int[,] m_SkillPrice;
	
	private Dictionary<int, UserLevelTable> Dic_UserLevelTable = new Dictionary<int, UserLevelTable>();
	/// <summary>
	/// Highest userLevel seen in the level table. It starts at zero, so the first loaded row sets
	/// it.
	/// </summary>
	private int MaxUserLevel;
	/// <summary>
	/// Lowest userLevel seen. It starts at 100, so any loaded level below 100 replaces it.
	/// getUserLevel returns it as its last fallback.
	/// </summary>
	private int MinUserLevel = 100;
	
	/// <summary>
	/// Keyed by one-based row position, not by any column, so GetShopData(1) is the first row of
	/// the table.
	/// </summary>
	private Dictionary<int, ShopData> Dic_ShopTable = new Dictionary<int, ShopData>();
	
	/// <summary>
	/// Each money type that has at least one shop row with EventPer above zero, listed once. When
	/// the list is empty, isShopEventOn is false.
	/// </summary>
	private List<MoneyType> eventShopType = new List<MoneyType>();
	/// <summary>
	/// Time after which the unit purchase list counts as expired. It is set from server text by
	/// SetBuyUnitTimer.
	/// </summary>
	private DateTime m_UnitBuyTimer = DateTime.Now;
	private List<UnitBuyData> UnitBuyList = new List<UnitBuyData>();
	
	/// <summary>
	/// Set to true by loadNewUnitList when a matching unit is found. Nothing in this class sets it
	/// back to false.
	/// </summary>
	public bool isNewUnit;
	
	// Stage
	private Dictionary<int, NewStageData> Dic_NewStageTable = new Dictionary<int, NewStageData>();
	private Dictionary<int, WorldData> Dic_WorldTable = new Dictionary<int, WorldData>();
	/// <summary>
	/// Stage indexes of daily dungeons. This list and the next two are filled by loadStageTable
	/// according to each stage's dungeonType.
	/// </summary>
	private List<int>	m_DailyDungeonList = new List<int>();
	private List<int>	m_SuddenlyDungeonList = new List<int>();
	private List<int>	m_RaidDungeonList = new List<int>();
	/// <summary>
	/// Static, so it is shared by every instance. It is reset to 1 at each stage table load and
	/// returned by get_MaxStageUIIndex.
	/// </summary>
	public static int	StageUINum = 1;
	
	// Mission
	private Dictionary<int, MissionTable> Dic_DateMission = new Dictionary<int, MissionTable>();
	/// <summary>
	/// Total missions (kind 0). Date missions above are kind 1 and login missions below are kind 2.
	/// </summary>
	private Dictionary<int, MissionTable> Dic_TotalMission = new Dictionary<int, MissionTable>();
	private Dictionary<int, MissionTable> Dic_LoginMission = new Dictionary<int, MissionTable>();
	
	// equipmentUpgradeTable
	private List<EquipmentUpgradeTableData> m_EquipmentUpgradeTableList = new List<EquipmentUpgradeTableData>();
	
	// MainCharacter Setting
	private Dictionary<int, MainCharactorTable> Dic_MainCharTable = new Dictionary<int, MainCharactorTable>();
	
	// postMessage
	private Dictionary<int, string> Dic_PostMessage = new Dictionary<int, string>();
	
	// equipmentTableData
	private Dictionary<int, EquipmentTableData> Dic_EquipmentTableData = new Dictionary<int, EquipmentTableData>();
			
	
	/// <summary>
	/// Help entries of type 1. ExpertHelpDataList holds the entries of every other type. Both are
	/// filled lazily by loadHelpData.
	/// </summary>
	private List<HelpData>  NorHelpDataList = new List<HelpData>();
	private List<HelpData>  ExpertHelpDataList = new List<HelpData>();
	
	/// <summary>
	/// Static and returned by get_MaxStageIndex. This class never assigns it.
	/// </summary>
	public static int MaxStageNum;
	
	/// <summary>
	/// Guild marks of any kind other than 3.
	/// </summary>
	public List<GuildMarkData> GuildMarkTable = new List<GuildMarkData>();
	/// <summary>
	/// Guild marks of kind 3. SetGuildMarkRound picks from these by success count.
	/// </summary>
	public List<GuildMarkData> GuildRoundMarkTable = new List<GuildMarkData>();
	/// <summary>
	/// Non-round marks keyed by ImgUrl. A later row with the same URL replaces the earlier one.
	/// </summary>
	public Dictionary<string,GuildMarkData> GuildMarkTableCheck = new Dictionary<string, GuildMarkData>();
	
	
	/// <summary>
	/// The private constructor makes the instance property the only way to get a manager.
	/// </summary>
	private TableDataManager() {}
	static public TableDataManager instance
	{
		get
		{
			if(m_pData == null)
			{
				m_pData = new TableDataManager();
			}	
			return m_pData;		
		}
	}
	/// <summary>
	/// Clearing the static reference makes the next instance access build a new, empty manager.
	/// Every table has to be loaded again after that.
	/// </summary>
	public void releaseTableData()
	{
		m_pData = null;
	}
	
	
	// MaxLevel
	public int maxUserLevel
	{
		get{return MaxUserLevel;}
	}
	
	// json Parsing
	public void loadData( int tableID, Dictionary<string, object> data)
	{
		// Every table payload needs a "Value" list of rows. A missing key throws
		// KeyNotFoundException. Table IDs not handled by the switch are ignored.
		List<object> colValue = (List<object>)data["Value"];
		switch(tableID)
		{
			case TableData.UNITGROUP:
				loadUnitGroubData(colValue);
			break;
			case TableData.UNIT:
				loadUnitTableData(colValue);
				
			break;
			case TableData.UNITREF:
				loadUnitRefTable(colValue);			
			break;
			
			case TableData.UNITEXP:
				loadUnitExpTable(colValue);
			break;			
			
			case TableData.STAR:
				loadUnitStarTable(colValue);				
			break;
			
			case TableData.SKILL:
				loadSkillTable(colValue);			
			break;
			
			case TableData.SKILLEFFECT:
				loadSkillEffectTable(colValue);
			break;
			
			case TableData.SKILLPRICE:
				LoadSkillPriceData(colValue);
			break;
			
			case TableData.USERLV:
				loadUserLvTable(colValue);
			break;
			
			case TableData.SHOP:
				loadShopTable(colValue);
			break;
			
			case TableData.STAGE:
				loadStageTable(colValue);
			break;	
			
			case TableData.MISSION :
				loadMissiontable(colValue);
			break;
			case TableData.SET :
				loadUnitSetTable(colValue);
			break;
			
			case TableData.STAGEWORLD:
				loadWorldTable(colValue);
			break;
			
			case TableData.UNITEVOLUTION:
				loadUnitEvolutionTable(colValue);
			break;
			
			case TableData.MAINCHARACTOR:
				loadMainCharTable(colValue);
			break;
			
			case TableData.EQUIPMENT:
				loadEquipmentTable(colValue);
			break;
			
			case TableData.EQUIPMENT_UPGRADE:
				loadEquipmentUpgradeTable(colValue);
			break;
			case TableData.GUILD_MARK:
				loadGuildMarkTable(colValue);
			break;
			case TableData.POST_MESSAGE:
				loadPostTextTable(colValue);
			break;
		}
	}
	
	/// <summary>
	/// Clears the main mark list and the URL lookup before reading rows. Each row goes either to
	/// the round list (kind 3) or to the main list plus the URL lookup.
	/// </summary>
	private void loadGuildMarkTable( List<object> colValue ){
		GuildMarkTable.Clear();
		GuildMarkTableCheck.Clear();
		for (int i = 0; i < colValue.Count; i++) {
			GuildMarkData data = new GuildMarkData( (List< object >)colValue[i] );
			if(data.kind != 3){
				GuildMarkTable.Add(data);
				GuildMarkTableCheck[ data.ImgUrl ] = data;	
			}else{
				GuildRoundMarkTable.Add(data);
			}
		}
	}
	/// <summary>
	/// Picks the first round mark whose SuccessCnt is at least the point value, so the rows must be
	/// in ascending threshold order for the smallest fitting mark to win. With thresholds 10, 50
	/// and 100, a value of 30 gives index 1. A value of zero or less, or one above every threshold,
	/// hides the sprite.
	/// </summary>
	public void SetGuildMarkRound( tk2dSprite _sprite, int _point ){	
		int _value = -1;
		if(_point > 0){
			for (int i = 0; i < GuildRoundMarkTable.Count; i++) {
				if( _point <= GuildRoundMarkTable[i].SuccessCnt ){
					_value = i;
					break;
				}					
			}
		}
		
		_sprite.gameObject.SetActive(_value != -1);
		
		if(_value != -1)
		{
			_sprite.SetSprite(GuildRoundMarkTable[ _value ].ImgUrl);	
		}
	}
	
	/// <summary>
	/// Each row needs at least four columns. Columns 1 to 3 are joined with single spaces, and a
	/// repeated key replaces the earlier text.
	/// </summary>
	private void loadPostTextTable( List<object> colValue )
	{
		Dic_PostMessage.Clear();
		for( int i =0; i < colValue.Count; i++ )
		{
			List<object> data = colValue[i] as List<object>;
			
			int key = Convert.ToInt32(data[0]);
			string str = string.Format("{0} {1} {2}", data[1].ToString(), data[2].ToString(), data[3].ToString());
			
			Dic_PostMessage[key] = str;
		}	
	}
	
	/// <summary>
	/// For an unknown index, returns the general text GlovalText[12]. The missing key is logged
	/// only when TextData.debug is set.
	/// </summary>
	public string GetPostMessage( int _index ){
		if(!Dic_PostMessage.ContainsKey(_index)){	
			if(TextData.debug){
				Debug.LogError("Dic_PostMessage Not Contain Key "+_index);
			}
			return TextData.GlovalText[12];
		}else{
			return Dic_PostMessage[_index];	
		}
	}
	
	
	// 그룹화 
	private void loadUnitGroubData( List<object> colValue )
	{
		UnitGroubTable udata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			udata = new UnitGroubTable( (List<object>)colValue[i] );
			
			Dic_UnitGroub.Add(udata.grubIdx, udata);
		}
	}
	
	// unitTable
	private void loadUnitTableData( List<object> colValue )
	{
		UnitTableData udata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			udata = new UnitTableData( (List<object>)colValue[i] );
			
			Dic_UnitTable.Add(udata.tableID, udata);
			
		}
		
		// When the raid test setting is on, a fixed boss row with key 10258 is added after the
		// table rows. Add throws if the table already holds that key.
		if(TestSetting.bRaidTest){
			Dic_UnitTable.Add(10258,new UnitTableData(10258, 17, 1028, 802, MonAIType.HeroKiller, 3, Att.FIRE, 66, 507, 100, 500, 20000, 40000, 0, 0, 60, 10258, 0, "테스트 보스"));	
		}
		
		// Runs after every row, including the test row, so each unit's maximum star is computed
		// only once the whole table is loaded.
		foreach(KeyValuePair<int, UnitTableData> p in Dic_UnitTable)
		{
			p.Value.getMaxStar();	
		}
	}
	
	private void loadUnitRefTable( List<object> colValue )
	{
		for( int i =0; i < colValue.Count; i++ )
		{
			List<object> header =  colValue[i] as List<object>;
			int key = Convert.ToInt32(header[0]);
			
			if(Dic_UnitRefTable.ContainsKey(key))
			{
				Dic_UnitRefTable[key].set_RefData(header);
				continue;	
			}
			else
				Dic_UnitRefTable.Add(key, new UnitRefTable( (List<object>)colValue[i] ));
		}	
	}
	
	// unitExpTable
	private void loadUnitExpTable( List<object> colValue )
	{
		UnitMaxExpData udata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			udata = new UnitMaxExpData( (List<object>)colValue[i] );
			
			// A bRareHi row is merged into the entry already stored at its level. If no entry
			// exists yet, the row itself becomes the entry. Any other row is added with Add, which
			// throws if its level is already present.
			if(udata.bRareHi)
			{
				if(get_UnitExpTable(udata.level) != null)
				{
					get_UnitExpTable(udata.level).addRareHiData( (List<object>)colValue[i]);
				}
				else
					Dic_UnitExpTable.Add(udata.level, udata);
			}
			else
				Dic_UnitExpTable.Add(udata.level, udata);
			
		}
	}	
	
	// unitStarTable
	private void loadUnitStarTable( List<object> colValue )
	{
		UnitStarData sdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new UnitStarData( (List<object>)colValue[i] );
			
			Dic_UnitStarTable.Add(sdata.starNum, sdata);			
		}	
	}
	
	private void loadUnitEvolutionTable( List<object> colValue )
	{
		UnitEvolutionTable eudata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			eudata = new UnitEvolutionTable( (List<object>)colValue[i] );			
			Dic_UnitEvolutionTable.Add(eudata.idx, eudata);			
		}
	}
	
	private void loadUnitSetTable( List<object> colValue )
	{
		UnitSetTable sdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new UnitSetTable( (List<object>)colValue[i] );
			
			Dic_UnitSetTable.Add(sdata.id, sdata);			
		}	
	}
	
	private void loadSkillTable( List<object> colValue )
	{
		for( int i =0; i < colValue.Count; i++ )
		{
			List<object> data = (List<object>)colValue[i];
			int idx = Convert.ToInt32(data[0]);
			
			// Groups rows by index / 32. For example, index 100 gives key 3, and indexes 96 to 127
			// all share that key. The first row of a group creates the SkillData, and later rows
			// are appended to it.
			int level = (idx >> 5);
			
			if(Dic_SkillData.ContainsKey(level))
			{
				Dic_SkillData[level].addSkillData((List<object>)colValue[i]);
			}
			else
			{
				SkillData sdata = new SkillData((List<object>)colValue[i]);
				Dic_SkillData.Add(level, sdata);
			}
		}
		
		// Test skill 802 is added only under the raid test setting. Add throws if key 802 already
		// exists.
		if(TestSetting.bRaidTest){
			Dic_SkillData.Add(802, new SkillData(802,SkillTarget.None,802,new SkillCommand(SkillType.GrabAndBoom, 10000, SkillShape.None, 1000.0f, 100, new int[]{200,100,5000})));
		}
	}
	
	private void loadSkillEffectTable( List<object> colValue )
	{
		SkillEffectTable sdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new SkillEffectTable( (List<object>)colValue[i] );
			
			Dic_SkillEffectTable.Add(sdata.idx, sdata);
		}	
		
		if(TestSetting.bRaidTest){
			Dic_SkillEffectTable.Add( 802 ,new SkillEffectTable(802, false, 803, 1.0f, 0.0f,  100, "Skill/DS_Rage_M/RageWorldTargetGrab"));
			Dic_SkillEffectTable.Add( 803 ,new SkillEffectTable(803, false, 0, 5.0f, 0.0f,  4, "Skill/DS_Rage_M/chain_line"));
		}
	}
	private void LoadSkillPriceData( List<object> colValue )
	{
		// Each call allocates a new grid. Row i of the table fills grid row i, and its first
		// column is skipped. The table must have at most five rows and eleven columns to fit.
		m_SkillPrice = new int[5, 10];
		for( int i =0; i < colValue.Count; i++ )
		{
			List<object> data = colValue[i] as List<object>;
			for(int j = 1; j < data.Count; j++)
			{
				m_SkillPrice[i, j-1] = Convert.ToInt32(data[j]);
			}
		}
	}
	
	// userLvTable
	private void loadUserLvTable( List<object> colValue )
	{
		UserLevelTable udata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			udata = new UserLevelTable( (List<object>)colValue[i] );
			
			// These two checks keep the range of loaded levels, which later bounds getNowUserLevel
			// and getUserLevel.
			if(MaxUserLevel < udata.userLevel)
				MaxUserLevel = udata.userLevel;
			
			if(MinUserLevel > udata.userLevel)
				MinUserLevel = udata.userLevel;
			
			Dic_UserLevelTable.Add(udata.userLevel, udata);			
		}	
	}
	
	// Shop
	private void loadShopTable( List<object> colValue )
	{
		eventShopType.Clear();
		for( int i =0; i < colValue.Count; i++ )
		{			
			// Adds each row under its position plus one, then checks that row for an active event.
			Dic_ShopTable.Add(i+1,  new ShopData( (List<object>)colValue[i] ));
			if(Dic_ShopTable[i+1].EventPer > 0)
			{
				// The row's numeric type is cast to MoneyType. The Contains check keeps each type
				// listed only once.
				MoneyType type = (MoneyType)(Dic_ShopTable[i+1].type);
				
				if(!eventShopType.Contains(type))
					eventShopType.Add(type);
			}
		}
	}
	
	/// <summary>
	/// Scans for a row of type 1 with the given num. It returns the first match in dictionary
	/// enumeration order, or null if none matches.
	/// </summary>
	public ShopData GetCashShopData( int _num) {
		foreach(KeyValuePair<int,ShopData> _data in Dic_ShopTable){
			if(_data.Value.type == 1 && _data.Value.num == _num){
				return _data.Value;
			}
		}
		return null;
	}	

	// Stage
	private void loadStageTable( List<object> colValue )
	{
		NewStageData sdata = null;
		// Reset here so get_MaxStageUIIndex reads 1 after each reload.
		StageUINum = 1;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new NewStageData( (List<object>)colValue[i] );
			
			Dic_NewStageTable.Add(sdata.idx, sdata);
			
			// Stages of any other dungeon type go only into Dic_NewStageTable.
			if(sdata.dungeonType == (int)DungeonType.Daily)
				m_DailyDungeonList.Add(sdata.idx);
			else if(sdata.dungeonType == (int)DungeonType.Suddenly)
				m_SuddenlyDungeonList.Add(sdata.idx);
			else if(sdata.dungeonType == (int)DungeonType.Raid)
				m_RaidDungeonList.Add(sdata.idx);
		}		
	}
	
	
	// World
	private void loadWorldTable( List<object> colValue )
	{
		WorldData sdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new WorldData( (List<object>)colValue[i] );
			Dic_WorldTable.Add(sdata.worldIndex, sdata);
		}		
	}
		
	
	// db & server Clear Stage
	public int get_MaxStageUIIndex()
	{
		Debug.Log(TextData.Blue("get_MaxStageUIIndex : "+StageUINum));
		return StageUINum;
	}
	// db & server Clear Stage
	public int get_MaxStageIndex()
	{
		// Returns the static MaxStageNum, which this class never assigns.
		Debug.Log(TextData.Blue("get_MaxStageIndex:"+MaxStageNum));
		return MaxStageNum;
	}	
	
	// MissionTable
	private void loadMissiontable( List<object> colValue )
	{
		MissionTable mdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			mdata = new MissionTable( (List<object>)colValue[i] );
			
			// Rows of any kind other than 0, 1 or 2 are dropped.
			if(mdata.kind == 0)
				Dic_TotalMission.Add(mdata.idx, mdata);
			else if(mdata.kind == 1)
				Dic_DateMission.Add(mdata.idx, mdata);
			else if(mdata.kind == 2)
				Dic_LoginMission.Add(mdata.idx, mdata);
		}
		
		if(TextData.debug)
		{
			Debug.Log("TotalMission Cnt: "+Dic_TotalMission.Count);
			Debug.Log("DateMission Cnt: "+Dic_DateMission.Count);
			Debug.Log("LoginMission Cnt: "+Dic_LoginMission.Count);
		}
	}
	
	//MainCharacter
	private void loadMainCharTable( List<object> colValue )
	{
		MainCharactorTable mdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			mdata = new MainCharactorTable( (List<object>)colValue[i] );
			Dic_MainCharTable.Add(mdata.m_nIDX, mdata);
		}
	}
	
	// EquipmentUpgradeTable
	private void loadEquipmentUpgradeTable( List<object> colValue )
	{
		EquipmentUpgradeTableData sdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new EquipmentUpgradeTableData( (List<object>)colValue[i] );
			m_EquipmentUpgradeTableList.Add(sdata);			
		}	
	}
	
	// EquipmentTable
	private void loadEquipmentTable( List<object> colValue )
	{
		EquipmentTableData sdata = null;
		for( int i =0; i < colValue.Count; i++ )
		{
			sdata = new EquipmentTableData( (List<object>)colValue[i] );
			Dic_EquipmentTableData.Add(sdata.idx, sdata);			
		}	
	}
	
	// 유닛 사운드 
	public void loadUnitSound( Dictionary<string, object> _sndData)
	{
		// The sound row's IDX is matched against each unit's assetID, not its table key, so every
		// unit sharing that asset receives the sound data.
		int unitIDX = JsonDecode.toInt("IDX", _sndData);
		
		foreach(KeyValuePair<int, UnitTableData> d in Dic_UnitTable)
		{
			if(d.Value.assetID == unitIDX)
			{
				d.Value.addSoundData(_sndData);
			}
		}	
	}
	
	
	//Server
	// 신유닛
	public void loadNewUnitList( string tableID)
	{			
		// Convert.ToInt32 throws FormatException for non-numeric text. Only the unit whose key
		// equals the parsed ID is marked, and isNewUnit is set only when that unit exists.
		int id = Convert.ToInt32(tableID);
		foreach(KeyValuePair<int, UnitTableData> d in Dic_UnitTable)
		{
			if(d.Key == id)
			{
				
				d.Value.setNewUnit();
				isNewUnit = true;
				break;
			}
		}	
	}
	
	// 유닛구입
	public TimeSpan UnitBuyTimeSpan
	{
		get{
			// Stays positive while the buy timer lies ahead of TimeManager's current time.
			return ( m_UnitBuyTimer - TimeManager.instance.Now);
		}
	}
	
	
	/// <summary>
	/// Returns true when the purchase list is empty or the timer has passed by the local clock. It
	/// returns false only while a non-empty list is still within its time.
	/// </summary>
	public bool SendDateCheck()
	{
		if(UnitBuyList.Count <= 0)
			return true;
		
		if(m_UnitBuyTimer <= DateTime.Now)
			return true;
		
		return false;
	}
	
	// 유닛구입 시간 Utc로 정확한 시간임...
	public void SetBuyUnitTimer( string _time )
	{
		// DateTime.Parse reads the text with the current culture and throws FormatException for
		// text it cannot read.
		m_UnitBuyTimer = DateTime.Parse(_time);
	}	
	
	// 구입 유닛 데이터 만들기
	public void loadUnitBuyListTable( List<object> _data )
	{
		// Replaces the whole list, one UnitBuyData per server entry.
		UnitBuyList.Clear();
		for( int i = 0; i < _data.Count; i++)
		{
			UnitBuyList.Add(new UnitBuyData(_data[i]));	
		}
	}
	
	public List<UnitBuyData> GetUnitBuyList()
	{
		return UnitBuyList;
	}
		
	// Get Function(
	//UnitGroup
	public UnitGroubTable unitGroub( int idx )
	{
		// For a missing key, logs an error and returns null.
		if(!Dic_UnitGroub.ContainsKey(idx))
		{
			Debug.LogError("Dic_UnitGroub key "+idx+" Not");
			return null;
		}
		return Dic_UnitGroub[idx];		
	}
	
	// unitTable
	public UnitTableData get_UnitTableData( int index )
	{
		// For a missing key, logs an error and returns the entry at key 42 instead of null. If key
		// 42 is also absent, the lookup throws KeyNotFoundException.
		if(!Dic_UnitTable.ContainsKey(index))
		{
			Debug.LogError("Dic_UnitTable key "+ index +" Not");
			return Dic_UnitTable[42];
		}
		return Dic_UnitTable[index];
	}
	
	// unitTable
	public int get_UnitTableDataMax()
	{
		return Dic_UnitTable.Count;
	}
	
	/// <summary>
	/// Returns the live dictionary, so changes made by a caller are seen by every lookup.
	/// </summary>
	public Dictionary<int, UnitTableData> GetUnitDataListTable()
	{
		return Dic_UnitTable;
	}
	
	// UnitExpTable
	public UnitMaxExpData get_UnitExpTable( int level )
	{		
		if(Dic_UnitExpTable.ContainsKey(level))
		{
			return Dic_UnitExpTable[level];
		}
		
		return null;
	}
	
	//에디터지원 현재 exp 와 maxExp를 뽑아냄.
	public int get_UnitMaxExpData( int level, int starNum )
	{
		// The level is raised by one first, so the caller passes the current level and gets the
		// next level's entry. Level 0 becomes 1 and returns 0. Level 4 with star 2 reads entry 5
		// at maxExp[1]. A missing level, or a star outside 1 to 6, returns -1.
		++level;
		if(level == 1)
			return 0;
		
		if(!Dic_UnitExpTable.ContainsKey(level))
		{
			Debug.LogError("get_UnitMaxExpData Over Level :"+level +" UnitStarNum : "+starNum);
			return -1;
		}
		
		if(starNum < 1 || starNum > 6)
		{
			Debug.LogError("get_UnitMaxExpData starNum is Over : "+starNum);
			return -1;
		}
		
		starNum -= 1;
		return Dic_UnitExpTable[level].maxExp[starNum];
	}
	
	// UnitStarTable
	public UnitStarData get_UnitStarData( int starNum)
	{
		// Unlike most getters here, this indexes directly and throws KeyNotFoundException for a
		// missing star number.
		return Dic_UnitStarTable[starNum];
	}
	
	public UnitEvolutionTable get_UnitEvolutionTable(int idx)
	{
		// Indexes directly, so a missing idx throws KeyNotFoundException.
		return Dic_UnitEvolutionTable[idx];
	}
	
	public UnitSetTable getUnitSetTable(int idx)
	{
		if(Dic_UnitSetTable.ContainsKey(idx))
			return Dic_UnitSetTable[idx];
		
		return null;
	}
	
	public int GetUnitSetTableMax()
	{
		return Dic_UnitSetTable.Count;
	}

	public SkillData skillData( int idx )
	{
		if(!Dic_SkillData.ContainsKey(idx))
		{
			Debug.LogError("SkillData key "+idx +" Not");
			return null;	
		}
		return Dic_SkillData[idx];
	}
	
	public SkillEffectTable skillEffectTable( int idx )
	{
		if(!Dic_SkillEffectTable.ContainsKey(idx))
		{
			Debug.LogError("Dic_SkillEffectTable key "+idx +" Not");
			return null;
		}
		return Dic_SkillEffectTable[idx];
	}
	public int GetSkillPrice(UnitData _unit)
	{
		// skillLevel picks the row and starNum picks the column. skillLevel must be 0 to 4 and
		// starNum 1 to 10 to stay inside the grid.
		return m_SkillPrice[_unit.skillLevel, _unit.starNum-1];
	}
	
	public UserLevelTable getNowUserLevel(int nUserLv)
	{
		// Levels above the maximum are clamped to it. Levels missing from the table, including
		// those below the minimum, return null.
		if(nUserLv > MaxUserLevel)
			nUserLv = MaxUserLevel;
			
		if(Dic_UserLevelTable.ContainsKey(nUserLv))
		{
			return Dic_UserLevelTable[nUserLv];
		}
		return null;
	}
	
	/// <summary>
	/// Each level's maxExp is read as the total exp needed to reach that level. Starting from the
	/// current level, it returns the first level whose next level needs more exp than nExp. With L2
	/// = 100 and L3 = 250, level 1 with 120 exp returns 2. Every level in between must exist,
	/// because a null entry throws.
	/// </summary>
	public int getUserLevel(int nNowLevel, int nExp)
	{
		if(nNowLevel >= MaxUserLevel)
			return nNowLevel;
		
		for(; nNowLevel < MaxUserLevel; ++nNowLevel)
		{
			if(nExp < getNowUserLevel(nNowLevel+1).maxExp)
				return nNowLevel;
		}
		
		if(nExp >= getNowUserLevel(MaxUserLevel).maxExp)
			return MaxUserLevel;
			
		return MinUserLevel;
	}
	
	// userExpSlider
	public float getUserExpValue(int nNowLevel, int nExp)
	{
		// Gives the fraction of the way from the current level's maxExp to the next level's. With
		// L2 = 100 and L3 = 250, level 2 with 175 exp gives 75 / 150 = 0.5. Zero exp returns 0,
		// and the maximum level returns 1.
		if(nNowLevel >= MaxUserLevel)
			return 1.0f;
		
		if(nExp == 0)
			return 0.0f;
		
		float tempExp = nExp - getNowUserLevel(nNowLevel).maxExp;
		float tempMaxExp = getNowUserLevel(nNowLevel+1).maxExp - getNowUserLevel(nNowLevel).maxExp;
		
		return tempExp/tempMaxExp;
	}
	
	////////////////
	/// Dungeon
	////////////////
	
	public NewStageData get_NormalStageData(int worldIndex, int index)
	{
		return get_StageData((int)DungeonType.Normal, worldIndex, index);
	}
	// 0003_000_00_00
	public NewStageData get_StageData(int dungeonType, int worldIndex, int index)
	{
		// Packs the dungeon type into bits 13 and up, the world into bits 6 to 12, and the index
		// into bits 0 to 5. Type 1, world 2, index 3 gives 8192 + 128 + 3 = 8323. The world must
		// stay below 128 and the index below 64 so the fields don't overlap.
		int newIndex = (dungeonType<<13)+(worldIndex<<6)+(index);
		
		return get_StageData(newIndex);		
	}
	public NewStageData get_StageData(int index)
	{
		if(!Dic_NewStageTable.ContainsKey(index))
		{
			Debug.LogWarning("StageData key "+index +" Not");
			return null;
		}
		return Dic_NewStageTable[index];
	}
	/// <summary>
	/// For a missing stage, logs an error and returns 0.
	/// </summary>
	public int get_WorldIndexForStage( int nStageTableID  )
	{
		if(!Dic_NewStageTable.ContainsKey(nStageTableID))
		{
			Debug.LogError("StageData key "+nStageTableID +" Not");
			return 0;
		}
		return get_StageData(nStageTableID).worldIndex;
	}
	
	public WorldData get_WorldData(int index)
	{
		if(Dic_WorldTable.ContainsKey(index))
			return Dic_WorldTable[index];

		Debug.LogError("WorldData Not Found:"+index);
		return null;
	}
	/// <summary>
	/// Matches only worlds with dungeonType 0 by their UI index, and returns the first in
	/// enumeration order.
	/// </summary>
	public WorldData get_WorldDataForUIIndex(int index)
	{
		foreach(KeyValuePair<int, WorldData> p in Dic_WorldTable)
		{
			if(p.Value.worldUIIndex == index && p.Value.dungeonType == 0)
				return p.Value;
		}
		Debug.LogError("get_WorldDataForUIIndex WorldData Not Found:"+index);
		return null;
	}
	
	public WorldData get_WorldData(DungeonType type, int index)
	{
		foreach(KeyValuePair<int, WorldData> p in Dic_WorldTable)
		{
			if(p.Value.dungeonType == (int)type && p.Value.worldUIIndex == index)
				return p.Value;
		}
		Debug.LogError("Not Found World:DungeonType:"+type+"WorldIndex:"+index);
		return null;
	}
	
	public List<int> get_DailyDungeonList()
	{
		return m_DailyDungeonList;
	}
	
	public List<int> get_SuddenlyDungeonList()
	{
		return m_SuddenlyDungeonList;
	}
	public List<int> get_RaidDungeonList()
	{
		return m_RaidDungeonList;
	}
	public Dictionary<int, NewStageData> get_StageDic()
	{
		return Dic_NewStageTable;
	}
	// dungeonType과 worldIndex에 맞는 stageIDX값의 리스트를 뽑습니다.
	public List<int> getWorldStageList( int _nDungeonType, int _nWorldIndex)
	{
		// A linear scan over every stage. Indexes come out in dictionary enumeration order.
		List<int> temp = new List<int>();
		foreach(KeyValuePair<int, NewStageData> stage in Dic_NewStageTable)
		{
			if(stage.Value.dungeonType == _nDungeonType
				&& stage.Value.worldIndex == _nWorldIndex)
			{
				temp.Add(stage.Value.idx);
			}
		}
		
		return temp;
	}
	
	public Dictionary<int, MissionTable> getDateMissionList()
	{
		return Dic_DateMission;
	}
	public Dictionary<int, MissionTable> getTotalMission()
	{
		return Dic_TotalMission;
	}
	public Dictionary<int, MissionTable> getLogInMission()
	{
		return Dic_LoginMission;
	}
	
	public int get_EquipmentUpgradeDefaultNum(EquipmentData data)
	{
		// Finds the upgrade row for the item's star number and the next refine step (RefCnt + 1).
		// It returns that row's ArtRefR, or logs and returns 0 when no row matches.
		int artCls = data.starNum;
		int artRef = data.RefCnt + 1;
			
		for(int i =0; i < m_EquipmentUpgradeTableList.Count; i++)
		{
			if(m_EquipmentUpgradeTableList[i].ArtCls == artCls && m_EquipmentUpgradeTableList[i].ArtRef == artRef)
				return m_EquipmentUpgradeTableList[i].ArtRefR;
		}
		
		Debug.LogError("Not Found EquipmentUpgradeTable:[artCls]:"+artCls+"[artRef]:"+ artRef);
		return 0;
	}

	public MissionTable getMissionTable(int idx)
	{
		// The mission kind is read from bits 14 and up of idx. TOTAL and DATE pick their own
		// dictionary, and any other value goes to the login missions. A missing idx throws
		// KeyNotFoundException.
		if(idx >> 14 == (int)MissionKind.TOTAL)
			return Dic_TotalMission[idx];
		else if (idx >> 14 == (int)MissionKind.DATE)
			return Dic_DateMission[idx];

		return Dic_LoginMission[idx];		
	}
	
	public MainCharactorTable getMainCharctor(int _nIDX)
	{
		if( Dic_MainCharTable.ContainsKey( _nIDX ))
		{
			return Dic_MainCharTable[_nIDX];
		}
		
		return null;
	}
	
	public List<DateConnectData> GetDateConData() {
		return DateConData;
	}	
	
	public void LoadDateConData(object _data)
	{
		// The payload must be a dictionary holding a "Data" list, otherwise the cast or the lookup
		// throws.
		List<object> colValue = (List<object>)((Dictionary<string, object>)_data)["Data"];
		
		DateConData.Clear();
		for(int i = 0; i < colValue.Count; i++)
		{
			DateConData.Add(new DateConnectData(colValue[i]));	
		}
	}
	

	public Dictionary<int, EquipmentTableData> get_EquipmentTableData()
	{
		return Dic_EquipmentTableData;
	}
	public EquipmentTableData get_EquipmentTableData( int tableID )
	{
		if(Dic_EquipmentTableData.ContainsKey(tableID))
			return Dic_EquipmentTableData[tableID];

		Debug.LogError("EnchantTable Not Found:"+tableID);
		return null;
	}
	
	// 상점 데이터를 뽑아집니다.
	public ShopData GetShopData( int _index )
	{
		if(Dic_ShopTable.ContainsKey(_index))
			return Dic_ShopTable[_index];
		
		return null;
	}
	
	// 이벤트 전용
	public ShopData GetEventShopData(int shopIDX)
	{
		// Matches on the row's own Index field rather than on the dictionary key.
		foreach(KeyValuePair<int, ShopData> p in Dic_ShopTable)
		{
			if(p.Value.Index == shopIDX)
				return p.Value;
		}
		return null;
	}
	
	// 상점 데이터 수
	public int GetShopDataMax() {
		return Dic_ShopTable.Count;
	}
	
	// 이벤트 유무
	public bool  isShopEventOn
	{
		// True when at least one shop row has an active event.
		get{return (eventShopType.Count > 0);}		
	}
	
	public bool isShopEvent(MoneyType type)
	{	
		return eventShopType.Contains(type);
	}
	
	///shop Data를 넘겨 줍니다.
	public Dictionary<int, ShopData> GetDicShopData()
	{
		return Dic_ShopTable;	
	}
	

	public UnitRefTable GetUnitRefData(int _ref)
	{
		if(Dic_UnitRefTable.ContainsKey(_ref))
			return Dic_UnitRefTable[_ref];
			
		return null;	
	}

	private void loadHelpData(){
		NorHelpDataList.Clear();
		ExpertHelpDataList.Clear();
		
		// Text from ResourceManager is used first. Otherwise the locale's built-in Help_Json text
		// asset is loaded.
		string _string = ResourceManager.instance.LoadText ("Help_Json");
		if(string.IsNullOrEmpty(_string))
		{
			_string = (Resources.Load( "TextData/Help_Json_" + GameData.LocaleCode ) as TextAsset).text;
		}
		
		if(!string.IsNullOrEmpty(_string)) {
			Dictionary<string, object> responseObject = Json.Deserialize(_string) as Dictionary<string, object>;
			List<object> Data= null;
			// Accepts two layouts: rows nested under "TIPData" and then "Data", or a top-level
			// "Data" list.
			if(responseObject.ContainsKey("TIPData")){
				Dictionary<string, object> list = (Dictionary<string, object>)responseObject ["TIPData"];
				Data = (List<object>)list ["Data"];
			}else{
				Data=  (List<object>)responseObject ["Data"];
			}       
			HelpData _tempValue = null;	
			foreach(object d in Data){		
				_tempValue = new HelpData((Dictionary<string, object>)d);
					// Type 1 entries are normal help, and every other type counts as expert help.
					if(_tempValue.type == 1){
						NorHelpDataList.Add(_tempValue);
					}else{
						ExpertHelpDataList.Add(_tempValue);
				}
			}			
		}
	}
	
	public List<HelpData> getNorHelpList{
		get{
			// Loads lazily on first read. loadHelpData clears and refills both lists, so reading
			// either getter loads both. If the source has no rows of this kind, every read reloads
			// the text.
			if(NorHelpDataList.Count == 0){
				loadHelpData();		
			}
			return NorHelpDataList;
		}
	}
	public List<HelpData> getExpertHelpList{
		get{
			if(ExpertHelpDataList.Count == 0){
				loadHelpData();		
			}
			return ExpertHelpDataList;
		}
	}
}
