/*
 * Monster AI that walks to targetPos and attacks once it reaches the castle's attack line or gets
 * in range of that point. It adds death, hit and tombstone handling to the base state machine.
 * set_AIState applies DIE and HIT effects after the base transition, and Update moves DIE to
 * DESTROY after the death animation.
 */
using UnityEngine;

public class MonsterAIComponent : AIComponent {

    protected bool bAIZone = false;

    public MonsterAIComponent(ComponentController _con) : base(_con)
	{
	}

    public override void init()
    {
        base.init();
        bAIZone = false;
    }

    protected override void normalAI()
    {
        //성문 공격 가능하다면 성문 공격
        if ( 5 + CastleManager.instance.ATTACK_POSITION_Z() >= controller.get_Pos().z ||
            check_AttackRange( controller.get_Pos(), targetPos, controller.get_UnitData( UnitDataType.Range ), controller.get_UnitRadius(), 0f ) )
        {
            if (check_AvailableAttack())
            {
                controller.run_UnitAttack();
            }
            else
            {
                // Within reach but unable to attack, the monster waits in WAITATTACK, where the
                // base Update keeps calling play_AI.
                set_AIState(AIState.WAITATTACK);
            }
        }
        else
        {
            moveAI();
        }
    }

    public override void set_AIState(AIState state)
    {
        base.set_AIState(state);

        switch ( aiState )
        {
            case AIState.DIE:
                    controller.play_Ani( AniState.DIE );
                    controller.set_MoveStop();
                    controller.set_HideHpGage( true );
                    controller.set_NavEnabled( false );
                    controller.reset_Attack();
                    // Unlike heroes, monsters call Reset_Skill on death, not init_Skill.
                    controller.Reset_Skill();
                    break;
            case AIState.HIT:
                    controller.play_Ani( AniState.HIT );
                    controller.set_MoveStop();
                    break;
            case AIState.DESTROY:
                break;
        }
    }

    protected virtual void find_Target()
    { 
        // Subclasses that need a target must override this. The base version only logs an error.
        Debug.LogError("Call MonsterAIComponent : find_Target()");
    }

    protected bool check_Focus()
    {
        return UnitManager.instance.check_Focus(TeamType.Hero, controller);
    }

    public override void Update()
    {
        base.Update();

        switch (aiState)
        {
        case AIState.DIE:
                if (controller.get_AniState() != AniState.DIE)
                {
                    set_AIState(AIState.DESTROY);
                }
                break;
        case AIState.HIT:
                if (controller.get_AniState() != AniState.HIT)
                {
                    set_AIState(AIState.IDLE);
                }
                else
                {
                    // The same counterattack check as the base HIT case, so it may run twice in
                    // one frame.
                    check_HitStateAttackAble();
                }
                break;
        case AIState.DESTROY:
                if (controller.tombStone == null)
                {
                    // Creates the tombstone only while none exists.
                    controller.make_Tombstone();
                }
                break;
        default:
                break;
        }
    }
}
