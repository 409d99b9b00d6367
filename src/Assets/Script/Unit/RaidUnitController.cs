// A raid battle unit: the players' heroes (the own one plays by its AI, the others follow the socket data) and the raid boss.
using UnityEngine;

public class RaidUnitController : UnitController
{
	public void makeRaidBossUnit(UnitData data, Vector3 startPos)
	{
		make_Object(TeamType.Monster, data, startPos).set_UnitData(data, data.table, TeamType.Monster);
		add_Component(ComponentType.AniComponent, new RaidAnimationComponent(this));
		add_Component(ComponentType.AIComponent, new MonsterRaidAIComponent(this, MonRaidAIType.RaidBossAi));
		add_BattleComponent(new RaidBossSkillComponent(this));
		init_Component(UNIT_OWNER.Unit);
		m_bUpdateOn = true;
	}

	public void makeRaidUnit(int index, UnitData data, Vector3 startPos)
	{
		raidIndex = index;
		make_Object(TeamType.Hero, data, startPos).set_UnitData(data, data.table, TeamType.Hero);
		add_Component(ComponentType.AniComponent, new RaidAnimationComponent(this));
		add_Component(ComponentType.AIComponent, new HeroRaidAIComponent(this, (index == RaidManager.instance.MyUnitIndex) ? RaidAIType.My : RaidAIType.View));
		add_BattleComponent(new SkillComponent(this));
		init_Component(UNIT_OWNER.Unit);
		m_bUpdateOn = true;
	}
}
