using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitManager
{
	#region [ Variable ]
	/// <summary>
	/// Monster-side units, both enemies and monster-team copies; cleared by release_Unit and pruned
	/// by Update_Monster when a unit reaches AIState.DESTROY.
	/// </summary>
	private List<UnitController> m_MonUnitList;
	public List<UnitController> monUnitList
	{
		get { return m_MonUnitList; }
	}

	/// <summary>
	/// Hero-side units: heroes, friend, raid and hero-team copy units.
	/// </summary>
	private List<UnitController> m_HeroUnitList;
	public List<UnitController> heroUnitList
	{
		get { return m_HeroUnitList; }
	}

	/// <summary>
	/// Lazily created singleton backing field; the constructor is private, so instance is the only
	/// way to obtain the manager.
	/// </summary>
	private static UnitManager unitManager	= null;

	private GameObject heroObj;
	private GameObject monsterObj;

	/// <summary>
	/// The four edge units (left, right, top, bottom) are filled by search_AITargetUnit and nulled
	/// by reset_AITargetMonster.
	/// </summary>
	private ComponentController m_LeftUnit;
	public ComponentController leftUnit
	{
		set { m_LeftUnit = value; }
		get { return m_LeftUnit; }
	}

	private ComponentController m_RightUnit;
	public ComponentController rightUnit
	{
		set { m_RightUnit = value; }
		get { return m_RightUnit; }
	}

	private ComponentController m_TopUnit;
	public ComponentController topUnit
	{
		set { m_TopUnit = value; }
		get { return m_TopUnit; }
	}

	private ComponentController m_BottomUnit;
	public ComponentController bottomUnit
	{
		set { m_BottomUnit = value; }
		get { return m_BottomUnit; }
	}

	/// <summary>
	/// Guards search_AITargetUnit so the edge search runs at most once until reset_AITargetMonster
	/// clears it.
	/// </summary>
	private bool m_bSearchAITargetMon;
	public bool bSearchAITargetMon
	{
		set { m_bSearchAITargetMon = value; }
		get { return m_bSearchAITargetMon; }
	}

	/// <summary>
	/// Seconds accumulated by Update_Hero since the last data validation pass.
	/// </summary>
	private float m_nValidationTime;
	/// <summary>
	/// Validation period: once more than 3 seconds have accumulated, the next Update_Hero pass
	/// validates the heroes.
	/// </summary>
	private float m_nResetValidationTime = 3.0f;




	private UnitManager()
	{
		m_MonUnitList	= new List<UnitController>();
		m_HeroUnitList	= new List<UnitController>();
	}

	/// <summary>
	/// The first access creates the manager; later accesses return the same object.
	/// </summary>
	public static UnitManager instance
	{
		get 
		{
			if( UnitManager.unitManager == null )
			{
				UnitManager obj				= new UnitManager();
				UnitManager.unitManager		= obj;
			}
			return UnitManager.unitManager;
		}
	}
	#endregion

	#region [ Init Unit ]
	/// <summary>
	/// Resets the unit data of the five slots in the selected battle party, then destroys every
	/// spawned unit and empties both lists.
	/// </summary>
	public void release_Unit()
	{
		// Slot indices 0 to 4 are fixed; empty slots return null and are skipped.
		for( int i=0; i<5; i++ )
		{
			if( UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].getUnitData(i) != null )
			{
				UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].getUnitData(i).reset_UnitData(false);
			}
		}
		
		foreach( UnitController obj in m_MonUnitList )
		{
			obj.destroy_Unit();
		}
		foreach( UnitController obj in m_HeroUnitList )
		{
			obj.destroy_Unit();
		}

		// Clear runs after the destroy loops, so destroyed controllers are no longer reachable
		// through the lists.
		m_MonUnitList.Clear();
		m_HeroUnitList.Clear();
	}

	/// <summary>
	/// Tears down any previous battle units before creating fresh hero and monster container
	/// objects.
	/// </summary>
	public void init_UnitManager()
	{
		release_Unit();

		// These containers back heroParent and monsterParent, so those properties need
		// init_UnitManager to have run first.
		heroObj		= UIManager.instance.m_pGameUI.addInGameObj(TextData.HERO);
		monsterObj	= UIManager.instance.m_pGameUI.addInGameObj(TextData.MONSTER);
	}

	public Transform heroParent
	{
		get { return heroObj.transform; }
	}

	public Transform monsterParent
	{
		get { return monsterObj.transform; }
	}
	#endregion

	#region [ make Unit ]
	/// <summary>
	/// The spawn methods all construct a controller, let it build itself, then register it in the
	/// team list matching its side.
	/// </summary>
	public UnitController make_MonUnit(UnitData data, Vector3 startPos, Vector3 targetPos)
	{
		UnitController con = new UnitController();
		con.makeUnit(false, data, startPos, targetPos);
		monUnitList.Add(con);
		return con;
	}

	/// <summary>
	/// The raid boss counts as a monster and is what get_RaidMon returns when it is the first
	/// monster entry.
	/// </summary>
	public UnitController make_RaidBossUnit(UnitData data, Vector3 startPos)
	{
		RaidUnitController con = new RaidUnitController();
		con.makeRaidBossUnit(data, startPos);
		monUnitList.Add(con);
		return con;
	}

	/// <summary>
	/// The raid index is what get_RaidHero and ReceiveRaidData later use to find this unit.
	/// </summary>
	public UnitController make_RaidUnit(int raidIndex, UnitData data, Vector3 startPos)
	{
		RaidUnitController con = new RaidUnitController();
		con.makeRaidUnit(raidIndex, data, startPos);
		heroUnitList.Add(con);
		return con;
	}

	public UnitController make_HeroUnit(UnitData data, Vector3 startPos, bool _bLeader)
	{
		UnitController con = new UnitController();
		con.makeUnit(true, data, startPos);
		con.bLeader = _bLeader;
		heroUnitList.Add(con);
		return con;
	}

	public void make_FriendUnit(UnitData data, Vector3 startPos)
	{
		UnitController con = new UnitController();
		con.makeFriendUnit(data, startPos);
		heroUnitList.Add(con);
	}

	/// <summary>
	/// A copy goes to heroUnitList for TeamType.Hero and to monUnitList for any other team value.
	/// </summary>
	public void make_CopyUnit(TeamType team, UnitData data, Vector3 startPos, float time)
	{
		UnitController con = new UnitController();
		con.makeCopyUnit(team, data, startPos, time);
		if(team == TeamType.Hero)
		{
			heroUnitList.Add(con);
		}
		else
		{
			monUnitList.Add(con);
		}
	}
	#endregion

	#region [ Unit function ]
	/// <summary>
	/// Dead units are skipped; every live unit on both sides is set to IDLE and its movement is
	/// stopped.
	/// </summary>
	public void set_AllUnitIdle()
	{
		for( int i=0; i<monUnitList.Count; i++ )
		{
			if(monUnitList[i].check_UnitLive())
			{
				monUnitList[i].set_AIState(AIState.IDLE);
				monUnitList[i].set_MoveStop();
			}
		}
		for( int i=0; i<heroUnitList.Count; i++ )
		{
			if(heroUnitList[i].check_UnitLive())
			{
				heroUnitList[i].set_AIState(AIState.IDLE);
				heroUnitList[i].set_MoveStop();
			}
		}
	}

	/// <summary>
	/// 몬스터 전멸 시키기
	/// </summary>
	public void set_AllKill()
	{
		// Only monsters are killed; heroes are untouched.
		foreach( ComponentController con in monUnitList )
		{
			if(con.check_UnitLive())
			{
				con.set_UnitDie();
			}
		}
	}

	/// <summary>
	/// Call this before search_AITargetUnit when a fresh edge search is wanted, since the search is
	/// skipped while the flag is set.
	/// </summary>
	public void reset_AITargetMonster()
	{
		bSearchAITargetMon	= false;
		leftUnit			= null;
		rightUnit			= null;
		topUnit				= null;
		bottomUnit			= null;
	}
	#endregion

	#region [ Skill ]
	/// <summary>
	/// 스킬 범위 안에 적, 아군의 숫자
	/// </summary>
	public int get_InSkillAreaMonCount(TeamType _teamType, SkillAreatype areaType, float wid, float hei, Vector3 skillPos)
	{
		// Only the Circle and All shapes delegate to a helper; Rect and Triangle leave the count
		// at 0, and unknown types are logged and also give 0.
		int nCnt = 0;
		switch(areaType)
		{
		case SkillAreatype.Rect:
		{
			break;
		}
		case SkillAreatype.Circle:
		{
			nCnt = get_InSkillAreaMonCountCircle(_teamType, areaType, wid, hei, skillPos);
			break;
		}
		case SkillAreatype.Triangle:
		{
			break;
		}
		case SkillAreatype.All:
		{
			nCnt = get_InSkillAreaMonCountAll(_teamType, areaType, wid, hei, skillPos);
			break;
		}
		default:
		{
			Debug.LogError("get_InSkillAreaMonCount Unknown SkillAreaType:" + areaType);
			break;
		}
		}
		return nCnt;
	}
	/// <summary>
	/// The team argument picks the list that is counted, and liveness is not checked here.
	/// </summary>
	private int get_InSkillAreaMonCountCircle(TeamType _teamType, SkillAreatype areaType, float wid, float hei, Vector3 skillPos)
	{
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;
		// wid is treated as a diameter, e.g. wid 4 gives radius 2, and a unit exactly 2 away still
		// counts because the test is <=.
		float rad = wid / 2;
		int nCnt = 0;

		foreach( ComponentController obj in list )
		{
			if( Vector3.Distance(obj.get_Pos(), skillPos) <= rad )
			{
				nCnt++;
			}
		}
		return nCnt;
	}
	private int get_InSkillAreaMonCountTriangle(TeamType _teamType, SkillAreatype areaType, float wid, float hei, Vector3 skillPos, Vector3[] pos)
	{
		return 0;
	}
	private int get_InSkillAreaMonCountAll(TeamType _teamType, SkillAreatype areaType, float wid, float hei, Vector3 skillPos)
	{
		return 0;
	}
	#endregion

	#region [ etc ]
	/// <summary>
	/// Picks the live Attacker unit with the highest attack damage other than myCon, and hands the
	/// Attacker role to someone else when none is found.
	/// </summary>
	public ComponentController get_AssistantUnit(AssistUnitType assiType, ComponentController myCon, TeamType team)
	{
		List<UnitController> list = (team == TeamType.Hero) ? heroUnitList : monUnitList;

		ComponentController retUnit = null;

		// Starts at 0, so a unit must have damage strictly above 0 to be chosen.
		float maxDamage = 0;
		switch(assiType)
		{
		case AssistUnitType.AttackHighDamageHero:
		{
			maxDamage = 0;
			break;
		}
		}

		foreach( ComponentController con in list )
		{
			// The caller itself is excluded, so a lone Attacker finds no assistant.
			if(con.check_UnitLive() && con != myCon && con.get_HeroAI() == HeroAIType.Attacker)
			{
				switch(assiType)
				{
				case AssistUnitType.AttackHighDamageHero:
				{
					float dmg = con.get_UnitData(UnitDataType.AttackDamage);
					if( maxDamage < dmg )
					{
						maxDamage				= dmg;
						retUnit					= con;
					}
					break;
				}
				default:
				{
					Debug.LogError("Unknown AssistUnitType:" + assiType);
					break;
				}
				}
			}
		}

		// When no Attacker qualifies, the strongest live unit on that team is promoted to
		// Attacker; null is still returned for this call.
		if(retUnit == null)
		{
			if(TextData.debug) Debug.Log("change_AIAttacker");
			change_AIAttacker(team);
		}
		
		return retUnit;
	}
	
	/// <summary>
	/// Scans all live units of the team, myCon included, and gives the Attacker AI type to the one
	/// with the highest attack damage.
	/// </summary>
	private void change_AIAttacker(TeamType _teamType)
	{
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;

		ComponentController retUnit = null;
		
		float maxDamage = 0;
		foreach( ComponentController con in list )
		{
			if(con.check_UnitLive())
			{
				float dmg = con.get_UnitData(UnitDataType.AttackDamage);
				if( maxDamage < dmg )
				{
					maxDamage				= dmg;
					retUnit					= con;
				}
			}
		}

		if( retUnit == null )
		{
			Debug.LogError("----------------- What???? -----------------");
			return;
		}

		if(TextData.debug) Debug.Log("Change HeroAI:HeroAIType.Attacker");
		retUnit.change_HeroAI(HeroAIType.Attacker);
	}

	/// <summary>
	/// 어떤 부대가 범위 내에 있는지 확인
	/// </summary>
	public int check_PolyAreaUnit(Vector3[] polyPos, TeamType _teamType, Att att, UnitAttackType attackType, int checkNum, SkillCondiType skillCondiType, float skillCondiValue, ComponentController myCon)
	{
		// Counts live units of the chosen team inside the polygon, filtered by attribute (unless
		// ALL) and attack type (unless None), stopping early at checkNum.
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;

		int cnt = 0;
		foreach( ComponentController con in list ) 
		{
			if(!con.check_UnitLive())
				continue;
			
			if(att != Att.ALL)
				if(con.get_UnitAtt() != att)
				continue;
			
			if(attackType != UnitAttackType.None)
				if(con.get_UnitAttackType() != attackType)
				continue;

			// The polygon test is delegated to DefineClass.PointIn over all vertices of polyPos.
			if( DefineClass.PointIn(polyPos, polyPos.Length, con.get_Pos()) )
			{
				switch(skillCondiType)
				{
				case SkillCondiType.SkillAreaHpLowPer:
				{
					// With the HP condition, the first unit in the area at or under
					// skillCondiValue makes the method report checkNum at once, i.e. the threshold
					// is met.
					if(con.get_UnitHpPer() <= skillCondiValue)
						return checkNum;
					break;
				}
				}

				cnt++;
				// Early exit: with checkNum 3, the third matching unit returns 3 without scanning
				// the rest.
				if( cnt >= checkNum )
					return cnt;
			}
		}
		return cnt;
	}

	/// <summary>
	/// 원형 범위 안에 있는 부대 확인.
	/// </summary>
	public int check_CircleAreaUnit(Vector3 centerPos, float radius, TeamType _teamType, Att att, UnitAttackType attackType, int checkNum, SkillCondiType skillCondiType, float skillCondiValue, ComponentController myCon)
	{
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;

		int cnt = 0;
		foreach( ComponentController con in list )
		{
			if(!con.check_UnitLive())
				continue;
			
			if(att != Att.ALL)
				if(con.get_UnitAtt() != att)
				continue;
			
			if(attackType != UnitAttackType.None)
				if(con.get_UnitAttackType() != attackType)
				continue;

			// Inclusive distance test; the filtering, HP condition and early exit match
			// check_PolyAreaUnit.
			if( Vector3.Distance(centerPos, con.get_Pos()) <= radius )
			{
				switch(skillCondiType)
				{
				case SkillCondiType.SkillAreaHpLowPer:
				{
					if(con.get_UnitHpPer() <= skillCondiValue)
						return checkNum;
					break;
				}
				}
				
				cnt++;
				if( cnt >= checkNum )
					return cnt;
			}
		}
		return cnt;
	}

	/// <summary>
	/// A unit still in SPAWN counts as alive, and an empty list reports that all heroes are dead.
	/// </summary>
	public bool check_AllHeroDie()
	{
		for( int i=0; i<heroUnitList.Count; i++ )
		{
			// SPAWN is checked before liveness, so a spawning unit blocks the result whatever
			// check_UnitLive says.
			if(heroUnitList[i].get_AniState() == AniState.SPAWN)
				return false;
			if(heroUnitList[i].check_UnitLive())
				return false;
		}
		return true;
	}

	public bool check_AllMonDie()
	{
		for( int i=0; i<monUnitList.Count; i++ )
		{
			if(monUnitList[i].get_AniState() == AniState.SPAWN)
				return false;
			if(monUnitList[i].check_UnitLive())
				return false;
		}
		return true;
	}

	/// <summary>
	/// checkNum 이상이면 확인 
	/// </summary>
	public int check_AllAreaUnit(TeamType _teamType, Att att, UnitAttackType attackType, int checkNum, SkillCondiType skillCondiType, float skillCondiValue, ComponentController myCon)
	{
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;
		int cnt = 0;
		foreach( ComponentController con in list )
		{
			if(!con.check_UnitLive())
				continue;
			
			if(att != Att.ALL)
				if(con.get_UnitAtt() != att)
					continue;
			
			if(attackType != UnitAttackType.None)
				if(con.get_UnitAttackType() != attackType)
					continue;

			// No area test here: every live unit that passes the filters counts toward checkNum.
			switch(skillCondiType)
			{
			case SkillCondiType.SkillAreaHpLowPer:
			{
				if(con.get_UnitHpPer() <= skillCondiValue)
					return checkNum;
				break;
			}
			}
			
			cnt++;
			if( cnt >= checkNum )
				return cnt;
		}
		return cnt;
	}

	/// <summary>
	/// 자신을 타겟으로 설정한 유닛이 있는지
	/// </summary>
	public bool check_Focus(TeamType _teamType, ComponentController myCon)
	{
		// The list scanned is the team passed in, so pass the opposing team to learn whether
		// enemies target myCon.
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;

		foreach( ComponentController con in list )
		{
			if(!con.check_UnitLive())
				continue;
			if( con.get_TargetUnit() == myCon )
				return true;
		}
		return false;
	}

	/// <summary>
	/// 헤이트 대상 초기화
	/// </summary>
	public void resetAggro(ComponentController unitCont)
	{
		// Picks the opposite side of unitCont, so only enemies aiming at this unit have their
		// target reset, whether they are alive or dead.
		List<UnitController> list = (unitCont.get_TeamType() == TeamType.Hero) ? monUnitList : heroUnitList;

		foreach( ComponentController con in list )
		{
			if(con.get_TargetUnit() == unitCont)
			{
				con.resetTargetUnit();
			}
		}
	}

	/// <summary>
	/// 가장 가까운 적 찾기
	/// </summary>
	public UnitController get_NearTargetUnit(TeamType _teamType, Vector3 pos)
	{
		// Sentinel distance: the nearest live unit strictly closer than 9999 wins, and null comes
		// back when none qualifies.
		float dist = 9999;
		List<UnitController> list = (_teamType == TeamType.Hero) ? heroUnitList : monUnitList;
		
		UnitController retCon	= null;
		foreach( UnitController con in list )
		{
			if(con.check_UnitLive())
			{
				float ensureDist = Vector3.Distance(pos, con.get_Pos());
				if( ensureDist < dist )
				{
					retCon = con;
					dist = ensureDist;
				}
			}
		}
		return retCon;
	}
	#endregion


	/// <summary>
	/// AI 컨트롤을 위해 4방향 유닛 확보
	/// </summary>
	public void search_AITargetUnit()
	{
		// Skips the scan once a search has completed, so the edge units stay fixed until
		// reset_AITargetMonster runs.
		if(bSearchAITargetMon)
			return;

		// The extremes start at ±9999, so any in-zone monster sets them; with one monster it
		// becomes all four edge units.
		float top		= -9999;
		float bottom	= 9999;
		float left		= 9999;
		float right		= -9999;
		
		foreach( ComponentController con in monUnitList )
		{
			if(con.check_UnitLive())
			{
				// Only monsters for which CastleManager reports an AI zone position take part; if
				// none do, the edge fields keep their previous values.
				if(CastleManager.instance.bAiZone(con.get_Pos()))
				{
					// Top and bottom use world z, left and right use x; e.g. monsters at x -3 and
					// 5 make leftUnit the -3 one and rightUnit the 5 one.
					if(con.get_Pos().z > top)
					{
						top				= con.get_Pos().z;
						topUnit			= con;
					}
					if(con.get_Pos().z < bottom)
					{
						bottom			= con.get_Pos().z;
						bottomUnit		= con;
					}
					if(con.get_Pos().x > right)
					{
						right			= con.get_Pos().x;
						rightUnit		= con;
					}
					if(con.get_Pos().x < left)
					{
						left			= con.get_Pos().x;
						leftUnit		= con;
					}
				}
			}
		}

		// Set even when no monster qualified, so later calls still skip the scan.
		bSearchAITargetMon		= true;
	}

	/// <summary>
	/// Counts every entry, including dead units not yet removed.
	/// </summary>
	public int get_MonsterNum()
	{
		return monUnitList.Count;
	}
	
	/// <summary>
	/// Only monsters with m_bUpdateOn are ticked; any that reach DESTROY during the tick are
	/// destroyed, dropped from the effect manager's selection, and removed.
	/// </summary>
	public void Update_Monster()
	{
		// Iterating backwards keeps the indices of unvisited entries valid after RemoveAt.
		for( int i=monUnitList.Count-1; i>=0; i-- )
		{
			if(monUnitList[i].m_bUpdateOn)
			{
				monUnitList[i].Update();

				if(monUnitList[i].get_AIState() == AIState.DESTROY)
				{
					monUnitList[i].destroy_Unit();
					// Runs before RemoveAt, while index i still refers to the destroyed monster.
					EffectManager.instance.checkRemoveSelMon(monUnitList[i]);
					monUnitList.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Every monster is ticked, but only copy units are removed on reaching DESTROY.
	/// </summary>
	public void Update_MonsterUserBattle()
	{
		for( int i=0; i<monUnitList.Count; i++ )
		{
			monUnitList[i].Update();

			if(monUnitList[i].unitOwnerType == UNIT_OWNER.UnitCopy)
			{
				if(monUnitList[i].m_bUpdateOn)
				{
					if(monUnitList[i].get_AIState() == AIState.DESTROY)
					{
						monUnitList[i].destroy_Unit();
						monUnitList.RemoveAt(i);
						// Stepping back after RemoveAt makes the loop revisit slot i, which now
						// holds the next monster.
						i--;
					}
				}
			}
		}
	}

	/// <summary>
	/// Ticks every hero, removes copy units that reached DESTROY, and periodically validates the
	/// data of the rest.
	/// </summary>
	public void Update_Hero()
	{
		m_nValidationTime += Time.deltaTime;
		// Computed once per call: when true, every remaining updatable hero is validated in this
		// pass, not only the first one.
		bool bValidate = m_nValidationTime > m_nResetValidationTime;

		for( int i=heroUnitList.Count-1; i>=0; i-- )
		{
			heroUnitList[i].Update();

			if(heroUnitList[i].m_bUpdateOn)
			{
				// Only copy units are removed here; other heroes stay in the list even when
				// destroyed.
				if(heroUnitList[i].unitOwnerType == UNIT_OWNER.UnitCopy && heroUnitList[i].get_AIState() == AIState.DESTROY)
				{
					heroUnitList[i].destroy_Unit();
					heroUnitList.RemoveAt(i);
				}
				else
				{
					if( bValidate )
					{
						heroUnitList[i].get_UnitData().CheckDataValidation();
						heroUnitList[i].Check_DataComponent();
						// Resetting inside the loop does not affect bValidate, which was captured
						// before the loop.
						m_nValidationTime = 0.0f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Linear search by GameObject identity; returns null when the object does not belong to any
	/// hero.
	/// </summary>
	public UnitController getHero(GameObject obj)
	{
		foreach(UnitController con in heroUnitList)
		{
			if(con.get_Obj() == obj)
				return con;
		}
		return null;
	}

	public UnitController getMonster(GameObject obj)
	{
		foreach(UnitController con in monUnitList)
		{
			if(con.get_Obj() == obj)
				return con;
		}
		return null;
	}

	#region [ Monobehaviour ]

	private void Start()
	{

	}

	private void Update()
	{
	}
	#endregion

	public void debug_UnitState()
	{
		Debug.Log(TextData.White("BattleManager.instance.battleState:" + BattleManager.instance.battleState));
		Debug.Log(TextData.White("BattleManager.instance.battleResult:" + BattleManager.instance.battleResult));
		Debug.Log(TextData.White("RaidManager.instance.MyUnitIndex:" + RaidManager.instance.MyUnitIndex));
		Debug.Log(TextData.White("============================================================================="));
		foreach( UnitController obj in heroUnitList )
		{
			Debug.Log("Hero[" + obj.get_UnitTable().tableID + "]:" + obj.get_AIState() + " get_AniState:" + obj.get_AniState());
			Debug.Log("con.get_RaidAIType() :" + obj.get_RaidAIType() + " con.raidIndex:" + obj.raidIndex);
		}

		foreach( UnitController obj in monUnitList )
		{
			Debug.Log("Mon[" + obj.get_UnitTable().tableID + "]:" + obj.get_AIState() + " get_AniState:" + obj.get_AniState());
		}
	}

	/// <summary>
	/// Dead heroes are skipped, but every monster receives the pause flag, live or not.
	/// </summary>
	public void stopAllUnit(bool bStop)
	{
		foreach( UnitController obj in heroUnitList )
		{
			if(obj.check_UnitLive())
				obj.pauseUnit(bStop);
		}
		foreach( UnitController obj in monUnitList )
		{
			obj.pauseUnit(bStop);
		}
	}

	/// <summary>
	/// Applies a raid packet to the matching remote hero; packets for the local unit index are
	/// ignored.
	/// </summary>
	public void ReceiveRaidData(int index, RaidPacketData data)
	{
		if(index != RaidManager.instance.MyUnitIndex)
		{
			// Looks the unit up by raid index, not by list position.
			UnitController pUnit		= get_RaidHero(index);
			if( pUnit != null )
			{
				pUnit.ReceiveRaidData(data);
			}	
			else
			{
				Debug.LogError("ReceiveRaidData heroUnit is Null [RaidIndex]:" + index);
			}
		}
	}
	
	/// <summary>
	/// The boss HP display is updated before the lookup, so it changes even when no monster is
	/// found.
	/// </summary>
	public void ReceiveRaidBossData(bool bRoomMaster, RaidBossPacket data)
	{
		UIManager.instance.m_pGameUI.update_BossHp(data.Hp);
		UnitController monUnit	= get_RaidMon();
		if( monUnit != null )
		{
			monUnit.ReceiveRaidBossData(bRoomMaster, data);
		}	
		else
		{
			Debug.LogError("ReceiveRaidBossData is Null [MonCount]:" + UnitManager.instance.monUnitList.Count);
		}
	}

	/// <summary>
	/// Returns the first hero whose raidIndex matches, or null.
	/// </summary>
	public UnitController get_RaidHero(int _raidIndex)
	{
		foreach( UnitController obj in heroUnitList )
		{
			if(obj.raidIndex == _raidIndex)
				return obj;
		}
		return null;
	}

	/// <summary>
	/// Returns the first monster entry, or null when the list is empty; raid fights rely on the
	/// boss being that entry.
	/// </summary>
	public UnitController get_RaidMon()
	{
		foreach( UnitController obj in monUnitList )
		{
			return obj;
		}
		return null;
	}
}
