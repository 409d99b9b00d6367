/*
 * Takes a monster into the AI zone with the base behaviour, then zigzags it through random x
 * positions: two thirds of the zone height, one third, and finally ATTACK_POSITION_Z. SubAIState
 * alternates move and wait steps. On arriving within 10 units of a point the unit stops, idles and
 * shows a question mark effect. After waitTime seconds the effect is removed and the next point
 * becomes the target. Once in MoveCastle the base AI takes over.
 */
using UnityEngine;

/// <summary>
/// 몬스터 유닛 Zigzag 이동 AI
/// 로직을 보고 [My_Document] 참고하세요.
/// Units_MonsterAI_Document_150619
/// </summary>
public class MonsterAIZigzagComponent : MonsterAIComponent {

    enum SubAIState
    {
        MoveTopArea = 0,        // 마운드 상단
        WaitTopArea,            // 마운드 상단 대기
        MoveCenterArea,         // 마운드 가운데
        WaitCenterArea,         // 마운드 가운데 대기
        MoveCastle,             // 성 공격하기 
        MAX,
    }
    private SubAIState subAIState;

    Vector3 aizoneMinPos;
    Vector3 aizoneMaxPos;
    float aiHei;

    /// <summary>
    /// Pause in seconds at each of the two intermediate points.
    /// </summary>
    private float waitTime = 2f;
    private float waitTimeCnt;

    private GameObject m_QuestionmarkEffect;

    /// <summary>
    /// 마운드 입구까지 이동한 이후에 You AI 처리.
    /// </summary>
    private Vector3[] aiZonePos = new Vector3[5];

    //지그재그 AI
	public MonsterAIZigzagComponent( ComponentController _con ) : base( _con ) { }

    protected override void normalAI()
    {
        if ( bAIZone == false )
        {
            base.normalAI();

            if ( CastleManager.instance.bAiZone( controller.get_Pos() ) == true )
            {
                bAIZone = true;
                subAIState = SubAIState.MoveTopArea;
                aizoneMinPos = CastleManager.instance.get_MoveZoneMinPos();
                aizoneMaxPos = CastleManager.instance.get_MoveZoneMaxPos();
                aiHei = aizoneMaxPos.z - aizoneMinPos.z;

                float tmpX = Random.Range(aizoneMinPos.x, aizoneMaxPos.x);
                // Points are stored at the indices of the move states 0, 2 and 4, so after a wait
                // state increments the state, its value indexes the next point directly. Indices 1
                // and 3 are never read.
                aiZonePos[0] = new Vector3(tmpX, 0, aizoneMinPos.z + aiHei * 2/3f );
                tmpX = Random.Range(aizoneMinPos.x, aizoneMaxPos.x);
                aiZonePos[2] = new Vector3(tmpX, 0, aizoneMinPos.z + aiHei/3f );
                tmpX = Random.Range(aizoneMinPos.x, aizoneMaxPos.x);
                aiZonePos[4] = new Vector3(tmpX, 0, CastleManager.instance.ATTACK_POSITION_Z() );
                set_TargetPos(aiZonePos[(int)subAIState]);
            }
        }
        else if (subAIState == SubAIState.MoveTopArea || subAIState == SubAIState.MoveCenterArea)
        {
            moveAI();

            // Arrival moves the state from a move step to its wait step and restarts the wait
            // counter.
            if (Vector3.Distance(controller.get_Pos(), aiZonePos[(int)subAIState]) <= 10)
            {
                subAIState++;

                waitTimeCnt = 0;
                // The previous effect is destroyed before a new one is made, so each unit holds at
                // most one.
                destroy_QuestionmarkEffect();
                make_QuestionmarkEffect();
                controller.play_Ani(AniState.IDLE);
                controller.set_MoveStop();
            }
        }
        else if (subAIState == SubAIState.WaitCenterArea || subAIState == SubAIState.WaitTopArea)
        {
            waitTimeCnt += Time.deltaTime;
            if (waitTimeCnt >= waitTime)
            {
                destroy_QuestionmarkEffect();
                subAIState++;

                set_TargetPos(aiZonePos[(int)subAIState]);
            }
        }
        else
        {
            base.normalAI();
        }
    }

    /// <summary>
    /// 물음표 이펙트
    /// </summary>
    private void make_QuestionmarkEffect()
    {
        // Instantiates a copy of the effect from EffectManager; no parent or position is set here.
        m_QuestionmarkEffect = Object.Instantiate(EffectManager.instance.getEffect("State/Questionmark")) as GameObject;
    }

    private void destroy_QuestionmarkEffect()
    {
        if (m_QuestionmarkEffect != null)
        {
            Object.Destroy(m_QuestionmarkEffect);
        }
    }
}
