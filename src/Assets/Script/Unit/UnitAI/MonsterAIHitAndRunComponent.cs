/*
 * Hit-and-run monster AI: the monster marches until it reaches the castle AI zone, then attacks
 * the nearest Hero unit, and turns on the castle wall when no Hero is found. When the monster is
 * hit by a unit that is targeting it, set_AIState picks a point away from the attacker and
 * switches to HItAndRun. normalAI then moves the monster there until time runs out or it arrives.
 * bRun, runTimeCnt and runPos are shared between Update, set_AIState and normalAI. Below 30% HP
 * the monster stops retreating and goes angry at its last attacker.
 */
using UnityEngine;

/// <summary>
/// 몬스터 유닛 Hit AI
/// 이동 타겟이 있는 경우 : 타겟을 기준으로 이동한다.
/// 이동 타겟이 없는 경우 : 벽을 보고 이동한다.
/// </summary>
public class MonsterAIHitAndRunComponent : MonsterAIComponent
{
    enum SubAIState
    {
        HeroAttack = 0,         // 공격
        HItAndRun,              // 후퇴
        WallAttack,             // 벽 공격
    }
    
    /// <summary>
    /// While true in HItAndRun, normalAI keeps moving toward runPos. When false, it attacks
    /// instead.
    /// </summary>
    private bool bRun;
    private SubAIState m_SubAIState;
    /// <summary>
    /// Seconds a retreat may last; runTimeCnt accumulates Time.deltaTime against it.
    /// </summary>
    private float runTime;
    private float runTimeCnt;
    private Vector3 runPos;

    public MonsterAIHitAndRunComponent( ComponentController _con ) : base( _con ) 
    {
        subAIState = SubAIState.HeroAttack;

        runTime = 3;
        runTimeCnt = 0;
    }

    private SubAIState subAIState
    {
        get { return m_SubAIState; }
        set
        {
            m_SubAIState = value;
        }
    }

    /// <summary>
    /// After an ATTACK-state frame whose animation is no longer ATTACK, bRun is set again, so in
    /// HItAndRun the monster retreats between attacks.
    /// </summary>
    public override void Update()
    {
        switch (aiState)
        {
            case AIState.ATTACK:
                if(controller.get_AniState() != AniState.ATTACK)
                {
                    if( bRun == false) {
                        bRun = true;
                    }
                }
                break;
        }
        base.Update();
    }

    protected override void normalAI()
    {
        // 영역에 들어오지 않았을 때
        if ( CastleManager.instance.bAiZone( controller.get_Pos() ) == false )
        {
            moveAI();
        }
        // 영역에 들어온 이후 AI 처리
        else
        {
            switch (subAIState)
            {
                case SubAIState.HeroAttack:
                    if (check_TargetLive())
                    {
                        check_Attack();
                    }
                    else
                    {
                        find_Target();
                    }
                    break;
                
                case SubAIState.WallAttack:
                    base.normalAI();
                    break;

                // A retreat ends on whichever comes first: more than 3 seconds of accumulated
                // frame time, or coming within 15 units of runPos.
                case SubAIState.HItAndRun :
                    if(bRun)
                    {
                        moveAI();

                        runTimeCnt += Time.deltaTime;
                        if (runTimeCnt > runTime)
                        {
                            runTimeCnt = 0;
                            bRun = false;
                        }
                        else if(Vector3.Distance(runPos, controller.get_Pos()) <= 15 )
                        {
                            bRun = false;
                        }
                    }
                    else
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
                    break;
            }
            
        }
    }

    /// <summary>
    /// 타겟 찾기.
    /// </summary>
    protected override void find_Target()
    {
        // With no Hero found, the target position keeps the current x and y and takes the castle
        // attack z, and the state becomes WallAttack.
        UnitController targetUnitCon = UnitManager.instance.get_NearTargetUnit(TeamType.Hero, controller.get_Pos());
        if (targetUnitCon == null)
        {
            Vector3 pos = controller.get_Pos();
            set_TargetPos(new Vector3(pos.x, pos.y, CastleManager.instance.ATTACK_POSITION_Z()));
            subAIState = SubAIState.WallAttack;
        }
        // This runs in both cases, so a null result is passed to set_TargetUnit as well.
        set_TargetUnit(targetUnitCon);
    }

    /// <summary>
    /// aiState 설정
    /// 예외 처리
    /// </summary>
    public override void set_AIState(AIState state)
    {
        base.set_AIState(state);

        switch (state)
        {
            case AIState.HIT:
                if (get_LastAttackUnit() != null)
                {
                    // Only a hit from a unit whose own target is this monster starts a retreat.
                    // runTimeCnt and bRun are reset only when entering HItAndRun, not on repeat
                    // hits.
                    if (get_LastAttackUnit().get_TargetUnit() == controller)
                    {
                        set_TargetUnit(controller.get_LastAttackUnit());
                        
                        set_RunawayPos();

                        if (subAIState != SubAIState.HItAndRun)
                        {
                            subAIState = SubAIState.HItAndRun;
                            runTimeCnt = 0;
                            bRun = true;
                        }
                    }
                }

                // Checked after the retreat logic, so at or below 30% HP it overrides a retreat
                // just started by the same hit.
                if (get_bAngry() == false )
                {
                    if(controller.get_UnitHpPer() <= 30)
                    {
                        subAIState = SubAIState.HeroAttack;
                        controller.set_AngryTarget(controller.get_LastAttackUnit(), true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 도망갈 방향을 Target Pos로 설정하기
    /// </summary>
    private void set_RunawayPos()
    {
        runPos = get_RunawayPos(get_Target());

        set_TargetPos(runPos);
    }

    /// <summary>
    /// Aims 100 units along the target's forward vector, then clamps it with check_OverMap.
    /// </summary>
    private Vector3 get_RunawayPos(ComponentController targetUnit)
    {
        runPos = controller.get_Pos() + targetUnit.get_transform.forward * 100;
        runPos = CastleManager.instance.check_OverMap(runPos);
        // A clamped point under 5 units away means no room to move that way, so a sideways point
        // is tried.
        if (Vector3.Distance(controller.get_Pos(), runPos) < 5)
        {
            // The integer Random.Range(1, 100) yields 1 to 99, so values 1 to 50 pick +right: 50
            // of 99 outcomes.
            runPos = controller.get_Pos() + (Random.Range(1, 100) <= 50 ? targetUnit.get_transform.right * 100 : targetUnit.get_transform.right * -100);
            runPos = CastleManager.instance.check_OverMap(runPos);
            Debug.Log("RandPos:" + runPos);
        }
           
        return runPos;
    }
}
