// A battle unit (hero, monster, friend or copy): takes its body from UnitPoolManager, puts together its components and gives the body back when destroyed.
using UnityEngine;

public class UnitController : ComponentController
{
	/// <summary>
	/// Set true only as the last step of each make method, after init_Component, and cleared by
	/// destroy_Unit and by pauseUnit(true).
	/// </summary>
	public bool m_bUpdateOn;

	public void makeUnit(bool bHero, UnitData data, Vector3 startPos, Vector3 targetPos = default(Vector3))
	{
		TeamType team = bHero ? TeamType.Hero : TeamType.Monster;
		// make_Object takes the pooled body and registers the DataComponent, and set_UnitData
		// fills it, before any other component is added.
		make_Object(team, data, startPos).set_UnitData(data, data.table, team);
		add_Component(ComponentType.AniComponent, new AnimationComponent(this));
		add_Component(ComponentType.AIComponent, make_AIComponent(team, data));
		add_BattleComponent(new SkillComponent(this));
		// Only Goblin-type units get the extra GoblinComponent, added before init_Component like
		// the rest.
		if (data.table.unitType == UnitType.Goblin)
			add_Component(ComponentType.GoblinComponent, new GoblinComponent(this));
		// init_Component runs after every add_Component call, so every component added above is
		// already in componentDic when it runs.
		init_Component(UNIT_OWNER.Unit);

		// Only monsters get a target position; for heroes targetPos is ignored, and its default is
		// Vector3.zero.
		if (!bHero)
			((AIComponent)componentDic[ComponentType.AIComponent]).set_TargetPos(targetPos);
		m_bUpdateOn = true;
	}

	public void makeFriendUnit(UnitData data, Vector3 startPos)
	{
		make_Object(TeamType.Hero, data, startPos).set_UnitData(data, data.table, TeamType.Hero, true, false);
		add_Component(ComponentType.AniComponent, new AnimationComponent(this));
		add_Component(ComponentType.AIComponent, make_AIComponent(TeamType.Hero, data));
		add_BattleComponent(new SkillComponent(this));
		add_Component(ComponentType.FriendComponent, new FriendComponent(this));
		init_Component(UNIT_OWNER.Friend);

		// The AI state is set after init_Component, so friend units start in SPAWN.
		set_AIState(AIState.SPAWN);
		m_bUpdateOn = true;
	}

	public void makeCopyUnit(TeamType team, UnitData data, Vector3 startPos, float time)
	{
		make_Object(team, data, startPos).set_UnitData(data, data.table, team);
		add_Component(ComponentType.AniComponent, new AnimationComponent(this));
		add_Component(ComponentType.AIComponent, make_AIComponent(team, data));
		add_BattleComponent(new SkillComponent(this));
		CopyComponent copy = new CopyComponent(this);
		// runTime is set before the component is added, so the copy lasts time seconds from its
		// start.
		copy.runTime = time;
		add_Component(ComponentType.CopyComponent, copy);
		init_Component(UNIT_OWNER.UnitCopy);

		set_AIState(AIState.SPAWN);
		m_bUpdateOn = true;
	}

	protected DataComponent make_Object(TeamType team, UnitData data, Vector3 startPos)
	{
		// init() resets this controller before a pooled body is taken, since the same controller
		// can be rebuilt many times.
		init();

		GameObject unitObj = UnitPoolManager.instance.getUnit(data.tableID);
		unitObj.tag = (team == TeamType.Hero) ? TextData.HERO : TextData.MONSTER;
		unitObj.transform.parent = (team == TeamType.Hero) ? UnitManager.instance.heroParent : UnitManager.instance.monsterParent;
		// Heroes face 0° and monsters 180° around Y, so the two sides face each other.
		unitObj.transform.rotation = Quaternion.Euler(0f, (team == TeamType.Hero) ? 0f : 180f, 0f);
		init_GameObject(unitObj, startPos);

		DataComponent dataCom = new DataComponent(this);
		add_Component(ComponentType.DataComponent, dataCom);
		return dataCom;
	}

	// arena enemies are heroes: they fight with the heroes' AI
	ComponentBase make_AIComponent(TeamType team, UnitData data)
	{
		// In an arena battle (bUserBattle) the monster side also uses heroAIType, so both teams
		// use hero AI.
		if (team == TeamType.Hero || BattleManager.instance.bUserBattle)
			return make_HeroAIComponent(data.heroAIType);
		return make_MonAIComponent(data.monAIType);
	}

	/// <summary>
	/// The skill component is a parameter so raid units can pass RaidBossSkillComponent while
	/// everything else stays the same.
	/// </summary>
	protected void add_BattleComponent(SkillComponent skill)
	{
		add_Component(ComponentType.MoveComponent, new MoveComponent(this));
		add_Component(ComponentType.AttackComponent, new AttackComponent(this));
		add_Component(ComponentType.SkillComponent, skill);
		add_Component(ComponentType.DamageComponent, new DamageComponent(this));
		add_Component(ComponentType.KnockBackComponent, new KnockBackComponent(this));
		add_Component(ComponentType.BuffControllerComponent, new BuffController(this));
	}

	public void destroy_Unit()
	{
		// Updates stop first; then the effects owned by the unit are destroyed, components
		// released and componentDic cleared before the body goes back to the pool.
		m_bUpdateOn = false;
		showLineRenderer(false, Color.red);
		if (skillShadow != null)
		{
			Object.Destroy(skillShadow);
			skillShadow = null;
		}
		if (tombStone != null)
		{
			Object.Destroy(tombStone);
			tombStone = null;
		}
		release_Component();
		// After this, calls that read componentDic (pauseUnit, Check_DataComponent, the Receive
		// methods) must not be made until a make method runs again.
		componentDic = null;
		UnitPoolManager.instance.releaseUnit(obj);
	}

	public void Check_DataComponent()
	{
		// Every make path adds a DataComponent, so this lookup finds one on any unit that was
		// built.
		componentDic[ComponentType.DataComponent].CheckDataValidation();
	}

	public void pauseUnit(bool bPause)
	{
		m_bUpdateOn = !bPause;
		((AnimationComponent)componentDic[ComponentType.AniComponent]).pauseAni(bPause);

		// The unit may have no NavMeshAgent; then only the update flag and the animation are
		// paused.
		NavMeshAgent nav = get_NavMeshAgent();
		if (nav != null)
		{
			if (bPause)
				nav.Stop();
			else
				nav.Resume();
		}
	}

	public void ReceiveRaidData(RaidPacketData data)
	{
		// Raid packets go to every component, and each one takes what it needs.
		foreach (ComponentBase com in componentDic.Values)
		{
			com.ReceiveRaidData(data);
		}
	}

	public void ReceiveRaidBossData(bool bRoomMaster, RaidBossPacket data)
	{
		foreach (ComponentBase com in componentDic.Values)
		{
			com.ReceiveRaidBossData(bRoomMaster, data);
		}
	}
}
