/*
 * Gives heroes a way to find targets, chosen by HeroAIType, and adds hero death handling on top of
 * AIComponent. normalAI attacks a live target through check_Attack. Otherwise it calls
 * find_Target, and stops and idles if no target results. set_AIState runs the base transition
 * first and then adds DIE and HIT effects. Update runs the base frame logic, then moves DIE to
 * DESTROY and creates the tombstone. revival_Hero restores position, navigation and hit points
 * before entering REVIVAL.
 */
using UnityEngine;

public class HeroAIComponent : AIComponent {

    AttackerTargetAIType    attackerTargetAIType;
    /// <summary>
    /// Selects the find_Target strategy. change_HeroAI can swap it at runtime.
    /// </summary>
    HeroAIType              heroAIType;
    
    public HeroAIComponent( ComponentController _con, HeroAIType _aiType ) : base( _con )
    {
        heroAIType   = _aiType;
    }

    public override void init()
    {
        base.init();
    }

    protected override void normalAI()
    {
        if (check_TargetLive())
        {
            check_Attack();
        }
        else
        {
            // When the Healer branch only records an assister, the target is not updated on that
            // call. The assister's target is picked up on a later call.
            find_Target();

            if (get_Target() == null)
            {
                controller.set_MoveStop();
                set_AIState(AIState.IDLE);
            }
        }
    }
    
    public override void set_AIState(AIState state)
    {
        // The switch below reads aiState after the base call. It therefore acts on whatever state
        // the base left, which is the old state when the change was rejected.
        base.set_AIState(state);
        
        switch (aiState)
        {
            case AIState.DIE:
                controller.play_Ani(AniState.DIE);
                controller.set_MoveStop();
                controller.set_HideHpGage(true);
                controller.set_NavEnabled(false);
                controller.reset_Attack();
                // Death calls init_Skill here, where the other states call Reset_Skill.
                controller.init_Skill();
                break;
            case AIState.HIT:
                controller.play_Ani(AniState.HIT);
                controller.set_MoveStop();
                break;
            case AIState.DESTROY:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The position is corrected and navigation re-enabled before REVIVAL, which the base setter
    /// accepts from DIE or DESTROY. reset_Unit runs last.
    /// </summary>
    public void revival_Hero()
    {
        controller.get_transform.position = CastleManager.instance.check_OverMap(controller.get_transform.position);
        controller.set_NavEnabled(true);
        // MaxHp is cast to int and passed to set_AddHp.
        controller.set_AddHp((int)controller.get_UnitData(UnitDataType.MaxHp));
        controller.Update_HpGage();
        set_AIState( AIState.REVIVAL );
        controller.reset_Unit();
    }

    public override void Update()
    {
        base.Update();

        switch (aiState)
        {
            // Once the death animation finishes, the hero moves to DESTROY.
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
                break;
            case AIState.DESTROY:
                // The tombstone is made only once, while none exists.
                if (controller.tombStone == null)
                {
                    controller.make_Tombstone();
                }
                break;
            default:
                break;
        }
    }

    public void change_HeroAI( HeroAIType type )
    {
        heroAIType = type;
    }
    
    public override HeroAIType get_HeroAI()
    {
        return heroAIType;
    }

    protected virtual void find_Target()
    {
        switch ( heroAIType )
        {
            case HeroAIType.Attacker:
                {
                    // Attacker: the nearest enemy to the hero's own position.
                    UnitController targetController = UnitManager.instance.get_NearTargetUnit( enemyTeamType, controller.get_Pos() );
                    set_TargetUnit( targetController );
                }
                break;
            case HeroAIType.Guardian:
                {
                    Vector3 targetVector = controller.get_Pos();
                    // Guardian: searches from the hero's x and y, placed on the castle attack
                    // line's z. This favours enemies near that line.
                    Vector3 attackVector = new Vector3(targetVector.x, targetVector.y, CastleManager.instance.ATTACK_POSITION_Z());
                    UnitController targetController = UnitManager.instance.get_NearTargetUnit( enemyTeamType, attackVector );
                    set_TargetUnit( targetController );
                }
                break;
            case HeroAIType.Healer:
                {
                    if (check_AssisterLive() == true)
                    {
                        // Healer: copies the current target of a live assister. Otherwise it only
                        // chooses a new assister of type AttackHighDamageHero.
                        set_TargetUnit(get_AssisterUnit().get_TargetUnit());
                    }
                    else
                    {
                        ComponentController targetController = UnitManager.instance.get_AssistantUnit(AssistUnitType.AttackHighDamageHero, this.controller, myTeamType);
                        set_AssisterUnit(targetController);
                    }
                }
                break;
        }
    }
}
