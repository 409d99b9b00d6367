/*
 * Raid-battle hero AI in two modes set by RaidAIType. My units run the normal AIComponent logic,
 * with death effects added in set_AIState. For any other mode, set_AIState repeats the base guards
 * without stopping movement, and Update only follows animation-driven transitions. For View units
 * play_AI does nothing. ReceiveRaidData tweens the unit to each packet's position and rotation and
 * applies the packet's AIState through set_AIState.
 */
using UnityEngine;

public class HeroRaidAIComponent : AIComponent {

    AttackerTargetAIType    attackerTargetAIType;
    /// <summary>
    /// Fixed in the constructor. It is exposed by raidAIType and get_RaidAIType.
    /// </summary>
    RaidAIType              m_RaidAIType;


    public RaidAIType   raidAIType  { get { return m_RaidAIType; } }
    
    public HeroRaidAIComponent(ComponentController _con, RaidAIType _raidAiType) : base( _con )
    {
        m_RaidAIType = _raidAiType;
    }

    public override void init()
    {
        base.init();
    }

    /// <summary>
    /// Same flow as the hero version, but find_Target here always picks the nearest enemy.
    /// </summary>
    protected override void normalAI()
    {
        if (check_TargetLive())
        {
            check_Attack();
        }
        else
        {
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
        // My units take the ordinary base transition, plus death effects.
        if (raidAIType == RaidAIType.My)
        {
            base.set_AIState(state);

            switch (aiState)
            {
                case AIState.DIE:
                    controller.play_Ani(AniState.DIE);
                    controller.set_MoveStop();
                    controller.set_HideHpGage(true);
                    controller.set_NavEnabled(false);
                    controller.reset_Attack();
                    controller.init_Skill();
                    break;
            }
            return;
        }

        // The guards below match the base setter. None of the cases after them call set_MoveStop,
        // leaving position to the tweens started in ReceiveRaidData.
        if (aiState == AIState.DIE && state != AIState.DESTROY && state != AIState.REVIVAL)  // 부활처리
            return;

        if (aiState == AIState.DESTROY)
        {
            Debug.LogWarning(TextData.Blue("aiState == AIState.DESTROY:" + state));

            if (state != AIState.None && state != AIState.SPAWN && state != AIState.REVIVAL)
            {
                return;
            }
        }

        if (state == AIState.HIT && !check_HitAbleState())
        {
            return;
        }

        //ai가 스킬, 공격 중단될 때 스킬이나 공격의 효과 처리
        if (aiState == AIState.ATTACK && state != AIState.ATTACK)
        {
            controller.reset_Attack();
        }
        else if (aiState == AIState.SKILL && state == AIState.IDLE)
        {
            controller.Reset_Skill();
        }

        if (aiState != AIState.MOVE && aiState != AIState.CONTROLPOS)
        {
            controller.showLineRenderer(false, Color.red);
        }

        aiState = state;

        switch (aiState)
        {
            case AIState.SPAWN:
                controller.play_Ani(AniState.SPAWN);
                break;
            case AIState.REVIVAL:
                EffectManager.instance.addOneShotEffect(TextData.StateEffectPath("Revival_effect"), controller.get_transform, Vector3.zero);
                controller.play_Ani(AniState.REVIVAL);
                break;
            case AIState.IDLE:
                controller.play_Ani(AniState.IDLE);
                break;
            case AIState.MOVE:
            case AIState.CONTROLPOS:
            // Every movement-type state plays the run animation.
            case AIState.MoveTarget:
            case AIState.MoveCastle:
            case AIState.MovePoint:
            case AIState.VIEWPOS:
                controller.play_Ani(AniState.RUN);
                break;
            case AIState.ATTACK:
                // Unlike the base setter, ATTACK also calls controller.set_Attack before resetting
                // the attack delay.
                controller.set_Attack();
                controller.reset_AttackDelay();
                controller.play_Ani(AniState.ATTACK);
                break;
            case AIState.WAITATTACK:
                controller.play_Ani(AniState.IDLE);
                break;
            case AIState.SKILL:
                controller.play_Ani(AniState.SKILL);
                controller.reset_Attack();
                // The raid skill is started here, on entering SKILL.
                controller.run_RaidUnitSkill();
                if (myTeamType == TeamType.Hero)
                {
                    Vector3 punchScale = controller.skillShadow.transform.localScale + new Vector3(1, 1, 0);
                    PunchScale.Do(controller.skillShadow, punchScale, 2, 0);
                }
                break;
            case AIState.DIE:
                Debug.Log("Viewer Raid Unit Die");
                // Death plays the animation and hides the gauge. This Update has no DIE case, so a
                // later DESTROY has to be requested from outside.
                controller.play_Ani(AniState.DIE);
                controller.set_HideHpGage(true);
                controller.reset_Attack();
                controller.init_Skill();
                break;
            case AIState.STUN:
                controller.play_Ani(AniState.STUN);
                controller.reset_Attack();
                controller.Reset_Skill();
                break;
            case AIState.FEAR:
            case AIState.ANGRY:
                controller.play_Ani(AniState.IDLE);
                controller.reset_Attack();
                controller.Reset_Skill();
                break;
            case AIState.GRAB:
            case AIState.PUSH:
                controller.play_Ani(AniState.IDLE);
                controller.reset_Attack();
                controller.Reset_Skill();
                break;
            case AIState.WIN:
                controller.play_Ani(AniState.WIN, AniState.IDLE);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same revival order as HeroAIComponent: position and navigation first, then hit points,
    /// REVIVAL and reset_Unit.
    /// </summary>
    public void revival_Hero()
    {
        controller.get_transform.position = CastleManager.instance.check_OverMap(controller.get_transform.position);
        controller.set_NavEnabled(true);
        controller.set_AddHp((int)controller.get_UnitData(UnitDataType.MaxHp));
        controller.Update_HpGage();
        set_AIState( AIState.REVIVAL );
        controller.reset_Unit();
    }

    public override void Update()
    {
        // My units use only the base frame logic.
        if ( m_RaidAIType == RaidAIType.My)
        {
            base.Update();
            return;
        }

        switch (aiState)
        {
            case AIState.None:
                set_AIState(AIState.IDLE);
                break;
            case AIState.REVIVAL:
                controller.set_UnitRevival();
                set_AIState(AIState.IDLE);
                break;
            case AIState.SPAWN:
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
                    if (controller.get_AniState() != AniState.ATTACK)
                    {
                        controller.reset_Attack();
                        play_AI();
                    }
                }
                break;
            case AIState.WAITATTACK:
                play_AI();
                break;
            case AIState.HIT:
                if (controller.get_AniState() != AniState.HIT)
                    set_AIState(AIState.IDLE);
                break;
            case AIState.SKILL:
                if (controller.get_AniState() != AniState.SKILL)
                {
                    controller.Reset_Skill();
                    play_AI();
                }
                break;
            // Remote units get their movement from packets, so the move-to-point states do nothing
            // locally.
            case AIState.VIEWPOS:
                break;
            case AIState.CONTROLPOS:
                break;
            case AIState.RETURNPOS:
                break;
            case AIState.ROTATE:
                Quaternion angle = Quaternion.Euler(new Vector3(0, 180, 0));
                controller.get_transform.localRotation = Quaternion.RotateTowards(controller.get_transform.localRotation, angle, Time.deltaTime * 300);
                if (controller.get_transform.localRotation == angle)
                    set_AIState(AIState.WIN);
                break;
            default:
                break;
        }
    }

    protected override void play_AI()
    {
        // View units never decide anything themselves. Their state arrives through
        // ReceiveRaidData.
        if (raidAIType == RaidAIType.View)
            return;

        base.play_AI();
    }

    protected virtual void find_Target()
    {
        UnitController targetController = UnitManager.instance.get_NearTargetUnit(enemyTeamType, controller.get_Pos());
        set_TargetUnit(targetController);
    }

    public override RaidAIType  get_RaidAIType()
    {
        return raidAIType;
    }

    public override void ReceiveRaidData(RaidPacketData data)
    {
        // Each packet blends position and rotation over 0.35 seconds rather than snapping to them.
        float timeDis = 0.35f;

        //ap move and rotate
        GameObject target = controller.get_Obj();
        data.RotationCheck(target);

        TransAni.Rotate(target).set(data.localEulerAngles, timeDis);
        TransAni.position(target).set(data.localPosition, timeDis);

        //base m_AIState
        if (data.AiState != this.aiState)
        {
            if ( data.AiState == AIState.ATTACK || data.AiState == AIState.SKILL )
            {
                // ATTACK and SKILL take the first monster in monUnitList as target. If the list is
                // empty, the previous target is kept.
                if ( UnitManager.instance.monUnitList.Count > 0 )
                    set_TargetUnit( UnitManager.instance.monUnitList[0] );
            }
            if ( data.AiState == AIState.DIE || data.AiState == AIState.DESTROY )
            {
                // The game UI is told about the death for DIE and DESTROY.
                UIManager.instance.m_pGameUI.set_Die( true, controller );
            }
                

            // The guards in set_AIState still apply. Example: a HIT packet that arrives while the
            // local state is ATTACK is dropped.
            this.set_AIState(data.AiState);
        }
    }
}
