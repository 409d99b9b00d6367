/*
 * Monster AI that hunts the nearest hero inside the AI zone. When no hero is found, it switches to
 * attacking the wall. Being hit switches it back to hunting.
 */
using UnityEngine;

public class MonsterAIHeroKillerComponent : MonsterAIComponent {

	enum SubAIState : int
	{
		HeroKiller = 0,
		WallAttack = 1,
	}

	/// <summary>
	/// Starts as HeroKiller. find_Target sets WallAttack, and each HIT request sets HeroKiller
	/// again.
	/// </summary>
	SubAIState m_SubAIState;

	SubAIState subAIState
	{
		get { return m_SubAIState; }
		set { m_SubAIState = value; }
	}

	public MonsterAIHeroKillerComponent(ComponentController _con) : base(_con)
	{
		subAIState = SubAIState.HeroKiller;
	}

	protected override void normalAI()
	{
		//게이트 보다 높은 포지션에 있으면 타겟 지정
		if (!CastleManager.instance.bAiZone(controller.get_Pos()))
		{
			moveAI();
		}
		else if (subAIState == SubAIState.HeroKiller)
		{
			if (check_TargetLive())
			{
				check_Attack();
			}
			else
			{
				find_Target();
			}
		}
		else if (subAIState == SubAIState.WallAttack)
		{
			base.normalAI();
		}
	}

    protected override void find_Target()
	{
		//타겟을 찾는다
        UnitController targetController = UnitManager.instance.get_NearTargetUnit(TeamType.Hero, controller.get_Pos());

		//타겟이 없다 성문 공격으로 바꾼다
		if (targetController == null)
		{
			Vector3 monPos = controller.get_Pos();
			// The wall point keeps the monster's x and y at the attack line's z. base.normalAI
			// then drives the wall attack.
			set_TargetPos(new Vector3(monPos.x, monPos.y, CastleManager.instance.ATTACK_POSITION_Z()));
			subAIState = SubAIState.WallAttack;
		}

		set_TargetUnit(targetController);
	}

	public override void Update ()
	{
        base.Update();
	}

    public override void set_AIState(AIState state)
    {
        base.set_AIState(state);

        // Switches on the requested state, so this runs even when the base rejected the HIT. At 30
        // percent hit points or below, a monster that is not angry turns on its last attacker.
        switch (state)
        {
            case AIState.HIT:
                subAIState = SubAIState.HeroKiller;

                if ( get_bAngry() == false && controller.get_UnitHpPer() <= 30 )
                {
                    controller.set_AngryTarget(get_LastAttackUnit(), true);
                }
                break;
        }
    }
}
