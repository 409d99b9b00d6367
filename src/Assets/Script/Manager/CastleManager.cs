/*
 * Holds the one shared state of the castle and map during a battle: castle hit points and level,
 * and the loaded map's bounds, which become the movement and AI zones. LoadMap picks a circle or
 * rectangle shape from the map ID and either starts an asset load or, if a MapInfo is already
 * held, moves the game from its loading state to its play state. LoadCompleteMap stores the
 * MapInfo, derives the centre, radius and zone corners from TotalBounds, and makes the same state
 * change. Spawn positions, zone tests and position clamping all read that stored MapInfo, and
 * releaseMap clears it again.
 */
using UnityEngine;

public class CastleManager {



	private int m_nCastleLevel;
	public  int castleLevel {
		get {return m_nCastleLevel;} 
		set { m_nCastleLevel = value;}
	}

	private int m_nCastleHp;
	public  int castleHp {
		get {return m_nCastleHp;} 
		set { m_nCastleHp = value;}
	}


	private int m_nMaxCastleHp;
	public  int maxCastleHp{
		get{return m_nMaxCastleHp;}
		set{m_nMaxCastleHp = value;}
	}
	/// <summary>
	/// The castle counts as alive only while HP is above zero, so after releaseMap sets HP to 0
	/// this reads false.
	/// </summary>
	public bool isLive
	{
		get { return (m_nCastleHp <= 0)? false : true; }
	}

	private MapInfo m_pMapInfo;
	/// <summary>
	/// Lazily created on first access; nothing here ever resets it.
	/// </summary>
	private static CastleManager m_pCastle = null;

	private Vector3 m_CenterPos;
	public Vector3 centerPos
	{
		get { return m_CenterPos; }
	}

	private MapType mapType;

	public static CastleManager instance
	{
		get
		{
			if(m_pCastle == null)
			{
				m_pCastle = new CastleManager();
			}
			return m_pCastle;
		}
	}


	//MapInfo가 존재 하는지 판단 
	public bool isMapInfo()
	{
		if( m_pMapInfo != null )
			return true;
		return false;
	}

	//성에 데미지를 준다.
	public void set_DamageCastle(int damage)
	{
		// HP is clamped at 0 so that overkill damage never leaves a negative value.
		castleHp -= damage;
		if( castleHp <= 0 )
		{
			castleHp = 0;
		}
	}

	public void set_CastleHp(int hp)
	{
		// Resets the level to 1 and sets current HP equal to max HP, so the gauge starts at 1.0.
		castleLevel = 1;
		maxCastleHp = castleHp = hp;
	}


	private Vector3 moveZoneMinPos; //이동 가능 범위 
	private Vector3 moveZoneMaxPos; 

	//---------------------------------------------------------
	public int get_CastleHp()
	{ 
		return castleHp; 
	}
	public float get_CastleHpGauge 
	{ 
		get { return (float)castleHp / maxCastleHp; }
	}
	public int get_CastleHpPer()
	{ 
		// Integer math truncates, e.g. 37 HP of 120 gives 3700 / 120 = 30.
		return castleHp * 100 / maxCastleHp; 
	}


	//---------------------------------------------------------
	public void LoadCompleteMap(MapInfo info)
	{
		m_pMapInfo = info;
		// Circle maps use half the bounds' X width as their radius.
		radius = m_pMapInfo.TotalBounds.extents.x;
		m_CenterPos = m_pMapInfo.TotalBounds.center;

		moveZoneMinPos = m_pMapInfo.TotalBounds.center - m_pMapInfo.TotalBounds.extents;
		moveZoneMaxPos = m_pMapInfo.TotalBounds.center + m_pMapInfo.TotalBounds.extents;
		// Y is zeroed on both corners because check_OverMap clamps only X and Z.
		moveZoneMinPos.y = 0.0f;
		moveZoneMaxPos.y = 0.0f;


		if (m_mapSmoke == null && m_pMapInfo.bMapSmoke && !UserMain.instance.optionData.LowOption)
			m_mapSmoke = EffectManager.instance.getMapSmoke();

		if(Main.instance.mainState == MainState.LoadGame)
			Main.instance.set_State(MainState.Game);
		else if(Main.instance.mainState == MainState.LoadUserBattle)
			Main.instance.set_State(MainState.UserBattle);
		else if(Main.instance.mainState == MainState.LoadRaidBattle)
			Main.instance.set_State(MainState.RaidBattle);

	}

	private MapType get_MapType(int _mapID)
	{
		switch (_mapID)
		{
			case 1000:
			case 1001:
				// Only map IDs 1000 and 1001 are circular; every other ID uses rectangle bounds.
				return MapType.Circle;
			default:
				return MapType.Rect;
		}
	}

	public void LoadMap(int nMapID)
	{
		mapType = get_MapType(nMapID);

		// When a MapInfo is still held from an earlier load, the asset load is skipped and the
		// state change is made here directly.
		if(m_pMapInfo == null)
		{
			AssetManager.instance.LoadMap(nMapID);
		}
		else
		{
			
			if(Main.instance.mainState == MainState.LoadGame)
				Main.instance.set_State(MainState.Game);
			else if(Main.instance.mainState == MainState.LoadUserBattle)
				Main.instance.set_State(MainState.UserBattle);
			else if(Main.instance.mainState == MainState.LoadRaidBattle)
				Main.instance.set_State(MainState.RaidBattle);
		}
	}
	
	public void releaseMap()
	{
		if(m_mapSmoke != null)
		{	
			MonoBehaviour.Destroy(m_mapSmoke);
			m_mapSmoke = null;
		}

		if(m_pMapInfo != null)
		{
			MonoBehaviour.Destroy(m_pMapInfo.gameObject);
		}
		
		AssetManager.instance.ReleaseMap();
		
		// Clears the scene lightmaps along with the map object so the next map starts without
		// them.
		LightmapSettings.lightmaps = null;
		
		castleHp = 0; 
		maxCastleHp = 0;
		m_pMapInfo = null; 
	}
	
	public Vector3 getHeroStartPos(int nIndex,int teamNum)
	{
		if(m_pMapInfo == null)
			Debug.LogError("m_pMapInfo Null Or MapID 0");
		
		Vector3 startPos = m_pMapInfo.HeroZenPos[nIndex].center;
		startPos.x += 7;
		
		// 5 / teamNum is integer division. For 2 heroes, addValue = 14 + 2*5 = 24 and firstValue =
		// 0.5 * -24 = -12, giving x = -12 and 12. For 5 heroes, spacing 15 gives -30, -15, 0, 15,
		// 30.
		float addValue = 14 + (5 / teamNum) * 5 ;
		if(teamNum == 5)
		{
			addValue = 15;
		}
		
		float firstValue = (teamNum-1)/2.0f * -addValue; 
		startPos.x = firstValue + addValue * nIndex;
		
		return startPos;
	}

	public Vector3 getFriendStarPos()
	{
		if(m_pMapInfo == null)
			Debug.LogError("m_pMapInfo Null Or MapID 0");

		return new Vector3(22f,0,-70f);
	}

	//이동 제한 -좌
	public Vector3 get_MoveZoneMinPos()
	{	
		return moveZoneMinPos;
	}
	//이동 제한 -우
	public Vector3 get_MoveZoneMaxPos()
	{
		return moveZoneMaxPos;
	}
	//이동 제한 중심
	public Vector3 get_MoveBounds_CenterPos()
	{
		return m_pMapInfo.TotalBounds.center;
	}
	//AI 스킬 사용지역  
	public Vector3 get_AIlSkillAreaPos()
	{
		return m_pMapInfo.AIBounds.center + new Vector3(0 , 0.1f, 0);
	}

	public Vector3 getMonsterStartPos(int nIndex)
	{
		if(m_pMapInfo == null)
		{
			Debug.LogError("m_pMapInfo Null Or MapID 0");
			return Vector3.zero;
		}

		// Out-of-range indexes are clamped to the first or last spawn box.
		if( nIndex < 0)
		{
			nIndex = 0; 
		}
		else if(  nIndex > m_pMapInfo.MobZenPos.Length-1)
		{
			Debug.LogError("nIndex :" + nIndex);
			nIndex = m_pMapInfo.MobZenPos.Length-1;
		}

		Vector3 minVec = m_pMapInfo.MobZenPos[nIndex].center - (m_pMapInfo.MobZenPos[nIndex].size*0.5f);
		Vector3 maxVec = m_pMapInfo.MobZenPos[nIndex].center + (m_pMapInfo.MobZenPos[nIndex].size*0.5f);

		// Both corners are shifted 30 units toward negative Z, so the spawn area sits behind the
		// configured box.
		minVec.z +=-30;
		maxVec.z +=-30;

		// Picks a random X and Z inside the box; Y is taken from the box's bottom.
		return new Vector3( UnityEngine.Random.Range(minVec.x,maxVec.x),
		                   minVec.y,
		                   UnityEngine.Random.Range(minVec.z,maxVec.z));

	}

	public float ATTACK_POSITION_Z()
	{
		if(m_pMapInfo == null)
			return 0;
		
		return m_pMapInfo.Castle_Position_Z;
	}


	private float radius;
	private GameObject m_mapSmoke;


	//AI가 범위안에 도는 Vector3면 true
	public bool bAiZone(Vector3 pos)
	{
		if(mapType == MapType.Rect)
		{
			return m_pMapInfo.AIBounds.Contains(pos);
		}
		else
		{
			// Circle maps measure full 3D distance from the centre, so height counts as well.
			return (Vector3.Distance(centerPos, pos) <= radius);
		}
	}

	//이동가능 범위안에 있는 pos면 true
	public bool bMoveZone(Vector3 pos)
	{
		if(mapType == MapType.Rect)
		{
			return m_pMapInfo.TotalBounds.Contains(pos);
		}
		else
		{
			return (Vector3.Distance(centerPos, pos) <= radius);
		}
	}

	//이동 가능 범위를 넘었는지 확인한다.
	public Vector3 check_OverMap(Vector3 pos)
	{

		// X and Z are clamped independently and Y is left as it is.
		if(mapType == MapType.Rect)
		{
			//범위를 넘은경우 위치보정 
			if (moveZoneMinPos.x > pos.x )  
			{
				pos.x = moveZoneMinPos.x;
			}
			else if (moveZoneMaxPos.x < pos.x )  
			{
				pos.x = moveZoneMaxPos.x;
			}
			
			if (moveZoneMinPos.z > pos.z )  
			{
				pos.z = moveZoneMinPos.z;
			}
			else if (moveZoneMaxPos.z < pos.z )  
			{
				pos.z = moveZoneMaxPos.z;
			}
			return pos;
		}
		else
		{
			
			if(Vector3.Distance(centerPos,pos) <= radius)
			{
				return pos;
			}
			else
			{
				// Pulls an outside point back onto the circle's edge, e.g. centre (0,0,0) with
				// radius 10 turns (20,0,0) into (10,0,0).
				return ((pos - centerPos).normalized * radius) + centerPos;
			}
		}
	}

	public void TurnLightMapOn()
	{
		m_pMapInfo.TurnLightMapOn();
	}

	public void TurnLightMapsOff()
	{
		m_pMapInfo.TurnLightMapsOff();
	}



	public void draw_AILine()
	{
	}
	
	public void draw_TotalLine()
	{
	}

}
