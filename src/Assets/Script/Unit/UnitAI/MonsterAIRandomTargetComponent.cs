/*
 * Lets the base monster AI drive the unit throughout. When the unit first enters the castle's AI
 * zone, it sets one new target: a random x within the move zone, the unit's current y, and z at
 * ATTACK_POSITION_Z.
 */
using UnityEngine;

/// <summary>
/// 몬스터 유닛 Down AI
/// 로직을 보고 [My_Document] 참고하세요.
/// Units_MonsterAI_Document_150619
/// </summary>
public class MonsterAIRandomTargetComponent : MonsterAIComponent {

    enum SubAIState
    {
        Down = 0,           // 하늘에서 하강해서 적을찾아 공격
        Random,             // 랜덤한 위치를 보고 이동.
    }
    private SubAIState m_SubAIState;

    public MonsterAIRandomTargetComponent( ComponentController _con ) : base( _con ) 
    {
        subAIState = SubAIState.Down;
    }

    private SubAIState subAIState
    {
        get { return m_SubAIState; }
        set
        {
            m_SubAIState = value;
        }
    }

    private void Start()
    {
    }

    protected override void normalAI()
    {
        if ( bAIZone == false )
        {
            base.normalAI();
            
            // bAIZone is set in the same step, so the random target is chosen only once per unit.
            if ( CastleManager.instance.bAiZone( controller.get_Pos() ) == true )
            {
                bAIZone = true;
                float tmpX = Random.Range(CastleManager.instance.get_MoveZoneMinPos().x, CastleManager.instance.get_MoveZoneMaxPos().x);
                set_TargetPos(new Vector3(tmpX, controller.get_Pos().y, CastleManager.instance.ATTACK_POSITION_Z()));
            }
        }
        else
        {
            base.normalAI();
        }
    }
}
