/*
 * Drives a raid monster or raid boss each frame and keeps it in step with the shared raid state.
 * Update first checks whether BattleManager's boss skill counters have moved past the counters
 * held here, unless the unit is busy or dead. If they have, it starts that boss skill through
 * set_RaidBossSkill, then runs the handling for the current aiState. Clients that are not the room
 * master also take position, rotation and state from ReceiveRaidBossData. Every state change goes
 * through set_AIState, which refuses some transitions and plays the entry animation and side
 * effects of the new state.
 */
using UnityEngine;

/// <summary>
/// Raid role given at construction; the component stores it and exposes it through monRaidAIType.
/// </summary>
public enum MonRaidAIType
{
    NonAi,
    RaidBossAi,
    RaidMonsterAi,
}

public class MonsterRaidAIComponent : MonsterAIComponent
{
    /// <summary>
    /// Set by the last ReceiveRaidBossData call and stays false until the first packet arrives.
    /// </summary>
    private bool m_bRoomMaster;
    
    private int m_nSkillCntIndex;
    /// <summary>
    /// Last boss skill counter seen for each slot. Update compares it with
    /// BattleManager.instance.bossSkillCntArr at the same index, and its length bounds that loop,
    /// so the battle array must have at least as many entries.
    /// </summary>
    private int[] m_nSkillCntArr = new int[5];
    
    /// <summary>
    /// Casting duration in seconds, taken from the skill command's first value in milliseconds;
    /// Update compares the animation play count against it.
    /// </summary>
    float m_fSkillCastingTime;

    int m_nUseSkillIndex;

    private MonRaidAIType m_MonRaidAIType;

    public MonsterRaidAIComponent( ComponentController _con ,MonRaidAIType _monRaidAIType ) : base( _con ) 
    {
        m_MonRaidAIType = _monRaidAIType;
    }

    public int useSkillIndex
    {
        get { return m_nUseSkillIndex; }
        set { m_nUseSkillIndex = value; }
    }

    public int skillCntIndex
    {
        get { return m_nSkillCntIndex; }
        set { m_nSkillCntIndex = value; }
    }

    public int[] skillCntArr
    {
        get { return m_nSkillCntArr; }
        set { m_nSkillCntArr = value; }
    }

    public float skillCastingTime
    {
        get { return m_fSkillCastingTime; }
        set { m_fSkillCastingTime = value; }
    }
    
    public bool bRoomMaster
    {
        get { return m_bRoomMaster; }
    }
    
    public MonRaidAIType monRaidAIType
    {
        get { return m_MonRaidAIType; }
    }


    /// <summary>
    /// Attacks while the current target is alive, otherwise looks for a new target to use on the
    /// next call.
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
        }
    }

    /// <summary>
    /// 타겟 찾기
    /// </summary>
    protected override void find_Target()
    {
        // Nearest unit of the Hero team to this unit's position; whatever this returns becomes the
        // target.
        UnitController targetCon = UnitManager.instance.get_NearTargetUnit(TeamType.Hero, controller.get_Pos());

        set_TargetUnit(targetCon);
    }

    public override void Update()
    {
        // Skill, death, destroy, boss casting, boss skill and revival states suppress new boss
        // skills, so one already in progress is not restarted or cut off.
        switch (aiState)
        {
            case AIState.SKILL:
            case AIState.DIE:
            case AIState.DESTROY:
            case AIState.BOSSCASTING:
            case AIState.BOSSSKILL:
            case AIState.REVIVAL:
                break;
            default:
                for (int i = 0; i < skillCntArr.Length; i++)
                {
                    // A larger counter in BattleManager means a new use was posted for that slot.
                    // For example, local {0,2,0,0,0} against {0,3,0,0,0} triggers slot 1 and
                    // copies the 3, so it fires only once.
                    if (skillCntArr[i] < BattleManager.instance.bossSkillCntArr[i])
                    {
                        controller.Reset_Skill();
                        skillCntArr[i] = BattleManager.instance.bossSkillCntArr[i];
                        skillCntIndex = i;

                        int skillIndex = BattleManager.instance.bossSkillIdxArr[skillCntIndex];
                        // The raid test flag replaces the table choice with a fixed skill index.
                        if(TestSetting.bRaidTest)
                        {
                            skillIndex = 802;
                        }
                        
                        set_RaidBossSkill(skillIndex);
                        // Only the first advanced slot is handled in a frame. A later advanced
                        // slot waits until the unit is back in a state that allows skills.
                        break;
                    }
                }
                break;
        }

        // Second pass runs the behaviour of the current state, including a boss state just set by
        // the pass above.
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
                {
                    set_AIState(AIState.IDLE);
                }
                break;
            case AIState.IDLE:
                play_AI();
                break;
            case AIState.MOVE:
                play_AI();
                break;
            // While the attack animation plays, the unit keeps turning toward its target; once it
            // ends, the attack is reset and the AI chooses again.
            case AIState.ATTACK:
                if (controller.get_AniState() != AniState.ATTACK)
                {
                    controller.reset_Attack();
                    play_AI();
                }
                else
                {
                    if (controller.get_TargetUnit() != null)
                        controller.set_LookAtTarget(controller.get_TargetUnit().get_Pos());
                }
                break;
            case AIState.WAITATTACK:

                // Re-aims at the target at most once every 0.5 seconds while waiting, and resets
                // the timer even when there is no target.
                lookAtUpdateTime += Time.deltaTime;
                if (lookAtUpdateTime >= 0.5f)
                {                    
                    if(targetUnitCon != null )
                    {
                        LookAtTarget(targetUnitCon.get_Pos());
                    }
                    lookAtUpdateTime = 0;
                }

                play_AI();
                break;
            case AIState.HIT:
                if (controller.get_AniState() != AniState.HIT)
                {
                    set_AIState(AIState.IDLE);
                }
                else
                {
                    check_HitStateAttackAble();
                }
                break;
            case AIState.SKILL:
                if (controller.get_AniState() != AniState.SKILL)
                {
                    controller.Reset_Skill();
                    play_AI();
                }
                break;
            case AIState.VIEWPOS:
                // VIEWPOS and CONTROLPOS stop within 16 units of targetPos, drop the target and go
                // back to IDLE.
                if (Vector3.Distance(controller.get_Pos(), targetPos) < 16)
                {
                    controller.set_MoveStop();
                    controller.resetTargetUnit();
                    set_AIState(AIState.IDLE);
                }
                break;
            case AIState.CONTROLPOS:
                if (Vector3.Distance(controller.get_Pos(), targetPos) < 16)
                {
                    controller.set_MoveStop();
                    controller.resetTargetUnit();
                    set_AIState(AIState.IDLE);
                }
                break;
            case AIState.RETURNPOS:
                float dist = Vector3.Distance(controller.get_Pos(), targetPos);
                // Return uses a tighter tolerance of 10 units, then the unit turns in ROTATE.
                if (dist < 10 )
                {
                    controller.set_MoveStop();
                    controller.play_Ani(AniState.IDLE);
                    set_AIState(AIState.ROTATE);
                }
                break;
            case AIState.ROTATE:
                // Turns toward a yaw of 180 degrees at up to 300 degrees per second, so a half
                // turn from 0 takes about 0.6 seconds, then enters WIN.
                Quaternion rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                controller.get_transform.localRotation = Quaternion.RotateTowards(controller.get_transform.localRotation, rotation, Time.deltaTime * 300);
                if (controller.get_transform.localRotation == rotation)
                {
                    set_AIState(AIState.WIN);
                }
                break;

            case AIState.BOSSCASTING:
                // Casting lasts until the animation play count reaches skillCastingTime. Meanwhile
                // the area indicator gets the ratio: a play count of 0.5 against a 2.0 cast gives
                // 0.5 / 2.0 = 0.25.
                if (controller.get_AniPlayCnt() >= skillCastingTime)
                {
                    controller.run_BossSkill();
                    set_AIState(AIState.BOSSSKILL);
                }
                else
                {
                    controller.update_CastingSkillArea(controller.get_AniPlayCnt() / skillCastingTime);
                }
                break;

            case AIState.BOSSSKILL:
                // Once the skill animation stops, the skill is reset and the AI goes back to
                // normal targeting.
                if (controller.get_AniState() != AniState.SKILL)
                {
                    controller.Reset_Skill();
                    play_AI();
                }
                break;
        }
    }

    /// <summary>
    /// 레이드 보스 AI 동기화용 패킷 수신
    /// </summary>
    public override void ReceiveRaidBossData( bool bRoomMaster, RaidBossPacket data)
    {
        // Every packet records whether this client is the room master.
        m_bRoomMaster = bRoomMaster;
        
        // The room master only refreshes its target from raidTargetIndex and keeps its own
        // position and state; an attack in progress keeps its current target.
        if (bRoomMaster)
        {
            if (get_AniState() != AniState.ATTACK)
            {
                set_TargetUnit(UnitManager.instance.get_RaidHero(BattleManager.instance.raidTargetIndex));
            }
        }
        else
        {
            // Other clients follow the packet: rotation is applied at once and position is tweened
            // over 0.35 seconds.
            float moveDuraton = 0.35f;
            if (get_AniState() != AniState.ATTACK)
            {
                set_TargetUnit(UnitManager.instance.get_RaidHero(BattleManager.instance.raidTargetIndex));
            }

            GameObject unitObject = controller.get_Obj();
            data.RotationCheck(unitObject);
            unitObject.transform.localEulerAngles = data.localEulerAngles;
            TransAni.position(unitObject).set(data.localPosition, moveDuraton);
            if (data.AiState == AIState.None)
            {
                Debug.LogError("data.AiState:" + data.AiState);
            }

            if (data.AiState != aiState)
            {
                // 보스일땐 마음대로 못들어오게 예외처리
                if (data.AiState == AIState.BOSSSKILL || data.AiState == AIState.BOSSCASTING)
                {
                    return;
                }
                
                // Likewise, a local boss casting or boss skill is left to finish, so the boss flow
                // started from the skill counters is not cut short by a packet.
                if (aiState == AIState.BOSSSKILL || aiState == AIState.BOSSCASTING)
                {
                    return;
                }

                if (data.AiState == AIState.BOSSSKILL)
                {
                    controller.run_BossSkill();
                    set_AIState(AIState.BOSSSKILL);
                }

                set_AIState(data.AiState);
            }
        }
    }

    protected override void play_AI()
    {
        normalAI();
    }

    /// <summary>
    /// Starts the boss skill at the given table index: looks up its command for the current raid
    /// boss skill level, then either opens a casting phase or runs the skill at once.
    /// </summary>
    private void set_RaidBossSkill(int _skillIndex)
    {
        //게이지가 올라가지 않게 미리 처리
        controller.remove_ComponentInGame(ComponentType.MadgeComponent);
        controller.remove_ComponentInGame(ComponentType.InterruptComponent);

        useSkillIndex = _skillIndex;
        SkillData skillData = TableDataManager.instance.skillData(useSkillIndex);
        // The level from RaidManager indexes skillCmd, so each skill must define commands up to
        // that level.
        SkillCommand skillCmd = skillData.skillCmd[RaidManager.instance.bossSkillLevel];
        if (check_CastingSkill(skillCmd.skillType))
        {
            controller.castSkillCmd = skillCmd;
            // The first skill value is in milliseconds; for example, 2500 becomes 2.5 seconds of
            // casting.
            skillCastingTime = skillCmd.skillValue(0) * 0.001f;
            controller.set_AIState(AIState.BOSSCASTING);
        }
        else
        {
            controller.run_BossSkill();
            set_AIState(AIState.BOSSSKILL);
        }
    }

    /// <summary>
    /// Only BossMeteor has a casting phase; every other skill type runs immediately.
    /// </summary>
    private bool check_CastingSkill(SkillType _skillType)
    {
        switch (_skillType)
        {
            case SkillType.BossMeteor:
                return true;
        }

        return false;
    }

    public override void set_AIState(AIState state)
    {
        // A dead unit only moves on to DESTROY or REVIVAL; every other request is dropped.
        if (aiState == AIState.DIE && state != AIState.DESTROY && state != AIState.REVIVAL)
        {
            return;
        }
        
        // A destroyed unit logs each request and accepts only None, SPAWN or REVIVAL.
        if (aiState == AIState.DESTROY)
        {
            Debug.LogWarning(TextData.Blue("aiState == AIState.DESTROY:" + state));
            if (state != AIState.None && state != AIState.SPAWN && state != AIState.REVIVAL)
            {
                return;
            }
        }

        // HIT is ignored when check_HitAbleState reports that the unit cannot be hit now.
        if (state == AIState.HIT)
        {
            if (check_HitAbleState() == false)
            {
                return;
            }
        }

        // Leaving ATTACK for any other state resets the attack; leaving SKILL resets the skill
        // only when going to IDLE.
        if (aiState == AIState.ATTACK && state != AIState.ATTACK)
        {
            controller.reset_Attack();
        }
        else  if (aiState == AIState.SKILL && state == AIState.IDLE)
        {
        	controller.Reset_Skill();
        }

        // The red line renderer is hidden whenever the state being left is neither MOVE nor
        // CONTROLPOS.
        if (aiState != AIState.MOVE && aiState != AIState.CONTROLPOS)
        {
            controller.showLineRenderer(false, Color.red);
        }

        aiState = state;

        // From here aiState already holds the new state, so each case runs that state's entry
        // actions.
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
            case AIState.MoveTarget:
            case AIState.MoveCastle:
            case AIState.MovePoint:
            case AIState.VIEWPOS:
                controller.play_Ani(AniState.RUN);
                break;
            case AIState.ATTACK:
                controller.reset_AttackDelay();
                controller.play_Ani(AniState.ATTACK);
                controller.set_MoveStop();
                controller.set_Attack();
                break;
            case AIState.WAITATTACK:
                controller.play_Ani(AniState.IDLE);
                controller.set_MoveStop();
                break;
            case AIState.SKILL:
                controller.play_Ani(AniState.SKILL);
                controller.reset_Attack();
                controller.run_RaidUnitSkill();
                // Hero-team units also punch the skill shadow's scale, one unit larger in x and y.
                if (myTeamType == TeamType.Hero)
                {
                    Vector3 vScale = controller.skillShadow.transform.localScale + new Vector3(1, 1, 0);
                    PunchScale.Do(controller.skillShadow, vScale, 2);
                }
                break;
            case AIState.DIE:
                Debug.Log("Viewer Raid Unit Die");
                controller.play_Ani(AniState.DIE);
                controller.set_HideHpGage(true);
                controller.reset_Attack();
                controller.init_Skill(); // 스킬 쿨타임 초기화.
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

            case AIState.BOSSCASTING:
                // Casting stops movement and shows the casting area that Update then fills by
                // progress.
                controller.set_MoveStop();
                controller.play_Ani(AniState.BOSS_CASTING);
                controller.set_CastingArea();
                break;

            case AIState.BOSSSKILL:
                // Skill areas left from casting are cleared as the skill animation starts.
                controller.remove_AllSkillArea();
                controller.play_Ani(AniState.SKILL);
                break;
        }
    }
}
