using UnityEngine;

/// <summary>
/// 몬스터 유닛 Down AI
/// 로직을 보고 [My_Document] 참고하세요.
/// Units_MonsterAI_Document_150619
/// </summary>
public class MonsterAIStraightDownComponent : MonsterAIComponent {

	public MonsterAIStraightDownComponent( ComponentController _con ) : base( _con ) { }
    
    /// <summary>
    /// aiState 설정
    /// 예외 처리
    /// </summary>
    public override void set_AIState( AIState state )
    {
        base.set_AIState( state );

        switch ( state )
        {
            case AIState.HIT:
            if ( get_bAngry() == false && controller.get_UnitHpPer() <= 10 )
            {
                    controller.set_AngryTarget(controller.get_LastAttackUnit(), true);
                }
            break;
        }
	}

    
}
