/*
 * Runs a unit's per-frame behaviour as a state machine keyed on AIState, on top of a
 * ComponentController that plays animations, moves the unit, and runs attacks and skills. Update
 * polls the current state each frame. Most states wait for the controller's animation to leave
 * that state, then fall back to IDLE or call play_AI again. play_AI may cast a skill; otherwise it
 * runs angryAI or normalAI, which subclasses override to pick targets. The one-argument
 * set_AIState guards every transition and starts the new state's animation. The positional
 * overload sends the unit to a point stored in targetPos, which Update then polls by distance.
 */
using UnityEngine;

public class AIComponent : ComponentBase {

    /// <summary>
    /// Cached in init. LookAtTarget turns this object's transform directly.
    /// </summary>
    GameObject	m_Owner;
    protected AIState aiState;
    protected ComponentController	targetUnitCon;

    ComponentController		assisterUnitCon;
    /// <summary>
    /// Set through set_LastAttackUnit. check_LastAttackLive treats it as alive while its Hp data is
    /// above zero, rather than calling check_UnitLive.
    /// </summary>
    ComponentController		lastAttackUnitCon;	//마지막 어뷰저
    /// <summary>
    /// Only advanced in WAITATTACK. When it reaches 0.5 seconds the unit turns toward its target
    /// and the timer restarts, so it re-faces about twice a second instead of every frame.
    /// </summary>
    protected float lookAtUpdateTime;   
    /// <summary>
    /// Destination used by moveAI and by the VIEWPOS, CONTROLPOS and RETURNPOS arrival checks in
    /// Update. Monsters also use it as their wall-attack point.
    /// </summary>
    public Vector3 targetPos;
    /// <summary>
    /// When true, play_AI runs angryAI instead of normalAI. angryAI clears it once the target is no
    /// longer alive.
    /// </summary>
    bool bAngry;
    protected TeamType myTeamType;
    protected TeamType enemyTeamType;
    protected float unitRadius;
    /// <summary>
    /// Read once in init from UnitDataType.Range. check_TargetAttackRange uses this cached value.
    /// </summary>
    protected float unitAttackRange;

    public AIComponent( ComponentController _con ) : base( _con )
    {
    }

    /// <summary>
    /// Clears targets and the angry flag and caches team and size data from the controller. Update
    /// and play_AI read myTeamType and enemyTeamType, so this must run first.
    /// </summary>
    public override void init()
    {
        aiState = AIState.None;
		
        targetUnitCon = null;

        assisterUnitCon = null;
        lastAttackUnitCon = null;
        
        bAngry = false;

        m_Owner = controller.get_Obj ();
        comType = ComponentType.AIComponent;

        myTeamType = controller.get_TeamType();
        // Hero units fight Monster. Every other team type fights Hero.
        enemyTeamType = myTeamType == TeamType.Hero ? TeamType.Monster : TeamType.Hero;
        unitRadius = controller.get_UnitRadius();
        unitAttackRange = controller.get_UnitData(UnitDataType.Range);
    }

    public override void destroy ()
    {
        // There is nothing to release, because this component owns no resources of its own.
        return;
    }
    
    public override void Update()
    {
        // States without a case here (DIE, DESTROY, STUN, FEAR, GRAB, PUSH, ANGRY, WIN) do nothing
        // in the base class. They only change through outside set_AIState calls or subclass Update
        // code.
        switch (aiState)
        {
            case AIState.None:
                // The first frame after init moves the unit into IDLE, which also starts the idle
                // animation.
                set_AIState(AIState.IDLE);
                break;
            case AIState.REVIVAL:
                // set_AIState(REVIVAL) has already played the revival animation. The next frame
                // applies the controller-side revival and returns to IDLE.
                controller.set_UnitRevival();
                set_AIState(AIState.IDLE);
                break;
            case AIState.SPAWN:
                // The unit stays in SPAWN until the controller reports the spawn animation has
                // ended.
                if (controller.get_AniState() != AniState.SPAWN)
                    set_AIState(AIState.IDLE);
                break;
            case AIState.IDLE:
                play_AI();
                break;
            case AIState.MOVE:
                play_AI();
                break;
            case AIState.ATTACK:
                {
                    // When the attack animation finishes, the attack is reset and play_AI decides
                    // again. While the animation plays, the unit keeps facing the controller's own
                    // target unit.
                    if (controller.get_AniState() != AniState.ATTACK)
                    {
                        controller.reset_Attack();
                        play_AI();
                    }
                    else
                    {
                        if (controller.get_TargetUnit() != null)
                        {
                            controller.set_LookAtTarget(controller.get_TargetUnit().get_Pos());
                        }
                    }
                }
                break;
            case AIState.WAITATTACK:
                lookAtUpdateTime += Time.deltaTime;
                
                // Example: at 60 frames per second, about 30 frames pass between turns.
                if (lookAtUpdateTime >= 0.5f)
                {
                    if (targetUnitCon != null)
                    {
                        LookAtTarget(targetUnitCon.get_Pos());
                    }

                    lookAtUpdateTime = 0;
                }
                // play_AI runs every frame here, so the unit attacks as soon as
                // check_AvailableAttack allows it.
                play_AI();
                break;
            case AIState.HIT:
                // While the hit animation plays, the unit may counterattack through
                // check_HitStateAttackAble. When the animation ends, it returns to IDLE.
                if ( controller.get_AniState() != AniState.HIT )
                    set_AIState( AIState.IDLE );
                else
                    check_HitStateAttackAble();
                break;
            case AIState.SKILL:
                // The skill stays active for as long as its animation plays. Only then is it reset
                // and a new decision made.
                if (controller.get_AniState() != AniState.SKILL)
                {
                    controller.Reset_Skill();
                    play_AI();
                }
                break;
            case AIState.VIEWPOS:
                // Arrival counts as within 5 units of targetPos. On arrival the target unit is
                // cleared, so IDLE starts fresh.
                if (Vector3.Distance(controller.get_Pos(), targetPos) < 5)
                {
                    controller.resetTargetUnit();
                    set_AIState(AIState.IDLE);
                }
                break;
            case AIState.CONTROLPOS:
                // Raid battles use a 5-unit arrival radius and do not stop the move. Other battles
                // use 16 and call set_MoveStop. Example: at distance 12, a non-raid unit stops,
                // while a raid unit keeps moving.
                if ( BattleManager.instance.bRaidBattle == true)
                {
                    if ( Vector3.Distance( controller.get_Pos(), targetPos ) < 5 )
                    { 
                        controller.resetTargetUnit();
                        set_AIState( AIState.IDLE );
                    }
                    break;
                }
                if ( Vector3.Distance( controller.get_Pos(), targetPos ) < 16 )
                {
                    controller.set_MoveStop();
                    controller.resetTargetUnit();
                    set_AIState(AIState.IDLE );
                }
                break;
            case AIState.RETURNPOS:
                float dist = Vector3.Distance(controller.get_Pos(), targetPos );
                // Within 10 units of the return point, the unit stops, plays idle and starts
                // turning in ROTATE.
                if ( dist < 10 )
                {
                    controller.set_MoveStop();
                    controller.play_Ani( AniState.IDLE );
                    set_AIState( AIState.ROTATE ); 
                }
                break;
            case AIState.ROTATE:
                // The unit turns toward a yaw of 180 degrees at up to 300 degrees per second.
                // RotateTowards never overshoots, so the exact equality is eventually reached.
                // Example: from yaw 0 this takes about 0.6 seconds, then the state switches to
                // WIN.
                Quaternion angle = Quaternion.Euler(new Vector3(0, 180, 0 ));
                controller.get_transform.localRotation = Quaternion.RotateTowards( controller.get_transform.localRotation, angle, Time.deltaTime * 300 );
                if ( controller.get_transform.localRotation == angle )
                    set_AIState( AIState.WIN );
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Units that are spawning or not yet initialised (None) count as not alive, the same as dead
    /// or destroyed units.
    /// </summary>
    public bool check_Live()
    {
        switch (aiState)
        {
            case AIState.DIE:
            case AIState.DESTROY:
            case AIState.None:
            case AIState.SPAWN:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Only IDLE and WAITATTACK accept a HIT transition. Because of this, units that are moving,
    /// attacking or casting are not interrupted by hits.
    /// </summary>
    public virtual bool check_HitAbleState()
    {
        switch ( aiState )
        {
            case AIState.WAITATTACK:
            case AIState.IDLE:
                return true;
        }

        return false;
    }
    
    public virtual void set_AIState(AIState state)
    {        
        // Once the unit is dead, the only way out is DESTROY or REVIVAL.
        if (aiState == AIState.DIE && state != AIState.DESTROY && state != AIState.REVIVAL)  // 부활처리
            return;

        // The warning is logged for every request made while destroyed, including the allowed
        // ones. Only None, SPAWN and REVIVAL are then let through.
        if (aiState == AIState.DESTROY)
        {
            Debug.LogWarning(TextData.Blue("aiState == AIState.DESTROY:" + state));

			if (state != AIState.None && state != AIState.SPAWN && state != AIState.REVIVAL)
			{
				return;
			}
        }        

        // A rejected HIT leaves the state and animation unchanged.
        if ( state == AIState.HIT && !check_HitAbleState() )
        {
            return;
        }
        
        //ai가 스킬, 공격 중단될 때 스킬이나 공격의 효과 처리
        if ( aiState == AIState.ATTACK && state != AIState.ATTACK)
        {
            // Leaving ATTACK for any other state resets the attack. A skill is reset here only
            // when the next state is IDLE. STUN, FEAR, ANGRY, GRAB and PUSH reset it in the switch
            // below.
            controller.reset_Attack();
        }
        else if (aiState == AIState.SKILL && state == AIState.IDLE)
        {
            controller.Reset_Skill();                
        }

        // This tests the state being left, not the new one. Leaving MOVE or CONTROLPOS keeps the
        // path line visible.
        if (aiState != AIState.MOVE && aiState != AIState.CONTROLPOS)
        {
            controller.showLineRenderer(false, Color.red);
        }

        aiState = state;
        
        switch ( aiState )
        {
            case AIState.SPAWN:
                controller.play_Ani( AniState.SPAWN );
                break;
            case AIState.REVIVAL:
                EffectManager.instance.addOneShotEffect(TextData.StateEffectPath("Revival_effect"), controller.get_transform, Vector3.zero);
                controller.play_Ani(AniState.REVIVAL);
                break;
            case AIState.IDLE:
                controller.play_Ani( AniState.IDLE );
                break;
            case AIState.MOVE:
                controller.play_Ani(AniState.RUN);
                break;
            case AIState.ATTACK:
                // The attack delay is reset and movement stops before facing. With no target unit,
                // the unit faces 200 units toward negative z from targetPos. Example: targetPos
                // (10,0,50) gives a facing point of (10,0,-150).
                controller.reset_AttackDelay();
                controller.play_Ani(AniState.ATTACK);
                controller.set_MoveStop();
                if (controller.get_TargetUnit() == null)
                {
                    Vector3 pos = get_TargetPos() + new Vector3(0, 0, -200);
                    controller.set_LookAtTarget(pos);
                }
                else
                {
                    controller.set_LookAtTarget(controller.get_TargetUnit().get_Pos());
                }
                break;
            case AIState.WAITATTACK:
                controller.play_Ani(AniState.IDLE);
                controller.set_MoveStop();
                break;
            case AIState.SKILL:
                controller.play_Ani(AniState.SKILL);
                controller.set_MoveStop();
                controller.reset_Attack();
                if ( myTeamType == TeamType.Hero )
                {
                    // Hero skills pulse the skill shadow's scale by 1 on x and y over the
                    // PunchScale call.
                    Vector3 punchScale = controller.skillShadow.transform.localScale + new Vector3( 1, 1, 0 );
                    PunchScale.Do( controller.skillShadow, punchScale, 2, 0 );
                }
                break;
            case AIState.DIE:
                // Death effects are applied by the subclasses after this base call.
                break;
            case AIState.STUN:
                controller.play_Ani( AniState.STUN );
                controller.set_MoveStop();
                controller.reset_Attack();
                controller.Reset_Skill();
                break;
            case AIState.FEAR:
            case AIState.ANGRY:
                controller.play_Ani( AniState.IDLE );
                controller.set_MoveStop();
                controller.reset_Attack();
                controller.Reset_Skill();
                break;
            case AIState.GRAB:
            case AIState.PUSH:
                controller.play_Ani( AniState.IDLE );
                controller.set_MoveStop();
                controller.reset_Attack();
                controller.Reset_Skill();
                break;
            case AIState.WIN:
                // The win animation is followed by idle.
                controller.play_Ani( AniState.WIN, AniState.IDLE );
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Assigns aiState directly, without the DIE, DESTROY and HIT checks or the attack cleanup of
    /// set_AIState(AIState). States other than the three handled here only change aiState, with no
    /// animation.
    /// </summary>
    public void set_AIState( AIState _state, Vector3 _pos )
    {
        aiState = _state;

        switch (aiState)
        {
            case AIState.RETURNPOS:
                set_TargetPos(_pos);
                controller.play_Ani( AniState.RUN, 3 );
                controller.reset_Attack();
                controller.Reset_Skill();
                controller.return_MyPos(_pos);
                controller.showLineRenderer( false, Color.red );
                break;
            case AIState.CONTROLPOS:
            {
			    // Outside raid battles, the current move is stopped before the new one is issued.
			    if (BattleManager.instance.bRaidBattle == false)
			    {
				    controller.set_MoveStop();
			    }
                
                // The value returned by check_OverMap becomes both targetPos and the move
                // destination. This way Update's arrival check measures against the same point the
                // unit walks to.
                _pos = CastleManager.instance.check_OverMap(_pos);
                set_TargetPos(_pos);
                controller.play_Ani(AniState.RUN, 1);
                controller.reset_Attack();
                controller.Reset_Skill();                
                controller.set_Move(_pos);
                controller.showLineRenderer(true, Color.yellow);

                // A marker effect is spawned at the destination. This component keeps no reference
                // to it.
                Object.Instantiate(Resources.Load("Effect_Obnenix/Gita/target_point_effect"), _pos, Quaternion.identity);
            }
                break;
            case AIState.VIEWPOS:
            {
                _pos = CastleManager.instance.check_OverMap(_pos);
                set_TargetPos(_pos);
                controller.play_Ani(AniState.RUN, 1);
                controller.reset_Attack();
                controller.Reset_Skill();
                controller.set_Move(_pos);
                controller.showLineRenderer(true, Color.yellow);

                Object.Instantiate(Resources.Load("Effect_Obnenix/Gita/target_point_effect"), _pos, Quaternion.identity);
            }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Sends the unit after a chosen enemy. targetPos holds the target's position at the time of
	/// this call, and later pursuit comes from play_AI and check_Attack while in MOVE.
	/// set_AIState(MOVE) runs first, so its line-renderer handling happens before the red line is
	/// turned on at the end.
	/// </summary>
	public void set_ControlAtk(ComponentController _target)
	{
		set_AIState(AIState.MOVE);
		controller.reset_Attack();
		controller.Reset_Skill();
		controller.set_MoveStop();
		set_TargetUnit(_target);
		set_TargetPos(_target.get_Pos());
		controller.set_Move(_target.get_Pos());
		controller.showLineRenderer(true, Color.red);
	}

    public override AIState get_AIState()
    {
        return aiState;
    }

    public Vector3 get_TargetPos()
    {
        return targetPos;
    }

	public override ComponentController get_Target()
	{
		return targetUnitCon;
	}

    public ComponentController get_AssisterUnit()
    {
        return assisterUnitCon;
    }

    public ComponentController get_LastAttackUnit()
    {
        return lastAttackUnitCon;
    }

    public void set_TargetUnit( ComponentController targetUnit )
    {
        targetUnitCon = targetUnit;        
    }

    public void set_LastAttackUnit(ComponentController lastUnit)
    {
        lastAttackUnitCon = lastUnit;
    }

    public void set_AssisterUnit( ComponentController assisterUnit )
    {
        assisterUnitCon = assisterUnit;
    }

    public void set_TargetPos( Vector3 pos )
    {
        targetPos = pos;
    }

    /// <summary>
    /// The order of checks matters. check_TargetLive runs first because check_TargetAttackRange
    /// reads targetUnitCon without a null check.
    /// </summary>
    protected void check_HitStateAttackAble()
    {
        if ( check_TargetLive() == false )
            return;
        
        if ( check_TargetAttackRange() == false )
            return;

        if ( check_AvailableAttack() == false )
            return;

        controller.run_UnitAttack();
    }

    protected bool check_TargetAttackRange()
    {
        // Requires a non-null targetUnitCon. It uses the range cached in init.
        return check_AttackRange(controller.get_Pos(), targetUnitCon.get_Pos(), unitAttackRange, unitRadius, targetUnitCon.get_UnitRadius());
    }

    /// <summary>
    /// Measures edge to edge: the distance between centres minus both radii must not exceed
    /// AttackRange. Example: centres 10 apart with radii 1 and 2 gives 7, which is in range for a
    /// range of 7 but out of range for 6.9.
    /// </summary>
    protected bool check_AttackRange(Vector3 currentPos, Vector3 targetPos, float AttackRange, float myUnitRadius, float targetUnitRadius)
	{
        var dist = Mathf.Abs(Vector3.Distance( currentPos, targetPos) );

        if (dist - myUnitRadius - targetUnitRadius > AttackRange)
		{
            return false;
		}
		else
		{
        	return true;
		}
    }

    /// <summary>
    /// Disabled states refuse the attack outright. Otherwise the controller makes the final
    /// decision.
    /// </summary>
    public override bool check_AvailableAttack()
    {
        switch(aiState)
        {
            case AIState.DIE:
            case AIState.DESTROY:
            case AIState.STUN:
            case AIState.FEAR:
            case AIState.GRAB:
                return false;
        }

        return controller.check_AvailableAttack();
    }

    public void set_bAngry( bool _bAngry )
    {
        bAngry = _bAngry;
    }

    public bool get_bAngry()
    {
        return bAngry;
    }

    /// <summary>
    /// 타겟 유무 체크
    /// </summary>
    protected bool check_TargetLive()
    {
        if ( targetUnitCon == null )
            return false;

        if ( targetUnitCon.check_UnitLive() == false )
            return false;

        return true;
    }

    protected bool check_AssisterLive()
    {
        if ( assisterUnitCon == null )
            return false;

        if ( assisterUnitCon.check_UnitLive() == false )
            return false;

        return true;
    }

    /// <summary>
    /// Liveness here comes from Hp data above zero, not from check_UnitLive.
    /// </summary>
    protected bool check_LastAttackLive()
    {
        if (lastAttackUnitCon == null)
            return false;

        if (lastAttackUnitCon.get_UnitData(UnitDataType.Hp) <= 0)
            return false;

        return true;
    }


    /// <summary>
    /// Turns the owner at once, unlike controller.set_LookAtTarget.
    /// </summary>
    public void LookAtTarget(Vector3 pos)
    {
        m_Owner.transform.LookAt(pos);
    }

    /// <summary>
    /// Requires a live targetUnitCon. Out of range, the unit heads to the target's current position
    /// in MOVE. In range but unable to attack, it goes to WAITATTACK. Otherwise it attacks.
    /// </summary>
    protected void check_Attack()
    {
        if ( check_TargetAttackRange() == false )
        {
            controller.set_Move( targetUnitCon.get_Pos() );
            set_AIState( AIState.MOVE );
            return;
        }

        if ( check_AvailableAttack() == false )
        {
            set_AIState( AIState.WAITATTACK );
            return;
        }

        controller.run_UnitAttack();
    }

    /// <summary>
    /// Outside the AI zone the unit keeps walking to targetPos and stays angry. Inside the zone,
    /// anger ends when the target is gone; otherwise the unit attacks it.
    /// </summary>
    protected virtual void angryAI()
    {
        if ( CastleManager.instance.bAiZone( controller.get_Pos() ) == false )
        {
            moveAI();
            return;
        }

        if ( check_TargetLive() == false )
        {
            set_bAngry( false );
            return;
        }

        check_Attack();
    }

    protected virtual void normalAI()
    {
        // The base class has no normal behaviour of its own. Subclasses supply it.
        Debug.LogWarning( "call AIComponent normalAI" );
    }

    protected void moveAI()
    {
        // The move is issued before the state change. set_AIState(MOVE) only switches the
        // animation to run.
        controller.set_Move( targetPos );
        set_AIState( AIState.MOVE );
    }

    /// <summary>
    /// Heroes cast automatically when auto mode is on, or always when they carry a FriendComponent.
    /// Monsters follow DefineClass.bMonAuto. Only the five condition types listed below allow an
    /// automatic cast. Every other type turns casting off.
    /// </summary>
    protected virtual void play_AI()
    {
        bool bSkillOn = false;

        if (myTeamType == TeamType.Hero)
        {
            bSkillOn = BattleManager.instance.bAuto;

            if ( controller.check_Component(ComponentType.FriendComponent) == true )
                bSkillOn = true;
        }
        else
        {
            bSkillOn = DefineClass.bMonAuto;
        }

        //타입별로 특정시 스킬 사용하도록 수정
        if ( bSkillOn == true )
        {
            switch (controller.get_SkillCondiType())
            {
                case SkillCondiType.SkillAreaUnitNum:
                case SkillCondiType.SkillAreaHpLowPer:
                case SkillCondiType.AllAreaSameAttackType:
                case SkillCondiType.AllAreaSameAtt:
                case SkillCondiType.AllAreaUnitNum:
                    break;
                default:
                    bSkillOn = false;
                    break;
            }
        }
     
        // A cast ends this frame's decision, so neither angryAI nor normalAI runs.
        if (bSkillOn == true && controller.check_SkillCondi(controller.get_SkillCondiType()))
        {
            controller.run_UnitSkill(false);
            return;
        }

        if ( bAngry == true )
            angryAI();
        else
            normalAI();
    }

    /// <summary>
    /// Skills are refused in the listed states, IDLE included. Any state not listed allows them.
    /// </summary>
    public override bool check_AvailableSkill()
    {
        switch( get_AIState() )
        {
            case AIState.SPAWN:
            case AIState.REVIVAL:
            case AIState.DIE:
            case AIState.IDLE:
            case AIState.DESTROY:
            case AIState.STUN:
            case AIState.FEAR:
                return false;
        }

        return true;
    }

    /// <summary>
    /// A move speed of zero blocks movement in every case. In raid battles IDLE also allows
    /// movement. Otherwise only the five states below allow it.
    /// </summary>
    public override bool check_AvailableMove()
    {
        if (BattleManager.instance.bRaidBattle == true && get_AIState() == AIState.IDLE)
        {
            if (controller.get_UnitData(UnitDataType.MoveSpeed) == 0)
                return false;
            return true;
        }

        switch ( get_AIState() )
        {
            case AIState.MOVE:
            case AIState.HIT:
            case AIState.ATTACK:
            case AIState.WAITATTACK:
            case AIState.CONTROLPOS:
                if (controller.get_UnitData(UnitDataType.MoveSpeed) == 0)
                    return false;

                return true;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Enters SKILL through the guarded setter. Afterwards, ranged attackers that have a target
    /// turn straight to it.
    /// </summary>
    public void runSkill()
    {
        set_AIState( AIState.SKILL );

        if (controller.get_UnitAttackType() == UnitAttackType.RangeAttack && targetUnitCon != null)
        {
            LookAtTarget(targetUnitCon.get_Obj().transform.position);
        }
    }
}
