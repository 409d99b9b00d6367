/*
 * Takes a monster into the AI zone with the base behaviour, then walks it down one side of the
 * move zone in three legs. The side is the one nearer its entry point. The targets sit in
 * aizonePos, indexed by SubAIState: two thirds and one third of the zone height, then
 * ATTACK_POSITION_Z. After the last leg the base AI takes over.
 */
using UnityEngine;

/// <summary>
/// 몬스터 유닛 Side 이동 AI
/// 로직을 보고 [My_Document] 참고하세요.
/// Units_MonsterAI_Document_150619
/// </summary>
public class MonsterAISideMoveComponent : MonsterAIComponent
{
    enum AI_Direction
    {
        Left = 0,
        Right,
    }

    enum SubAIState
    {
        MoveTopArea = 0,        
        MoveCenterArea,
        MoveCastle,             // 성 공격하기 
        MAX,
    }
    private AI_Direction aiDirection;
    private SubAIState subAIState;

    private Vector3 moveZoneMinPos;
    private Vector3 moveZoneMaxPos;
    private float aiHei;

    private Vector3[] aizonePos = new Vector3[3];

    //스라이드 AI
    public MonsterAISideMoveComponent( ComponentController _con ) : base( _con ) { }

    private float get_SideX(AI_Direction direction)
    {
        return direction == AI_Direction.Left ? moveZoneMinPos.x : moveZoneMaxPos.x;
    }

    protected override void normalAI()
    {
        if (bAIZone == false)
        {
            base.normalAI();
            if (CastleManager.instance.bAiZone(controller.get_Pos()) == true)
            {
                bAIZone = true;
                // Entering to the right of the bounds' center sends the unit along the maximum-x
                // edge, otherwise along the minimum-x edge.
                aiDirection = CastleManager.instance.get_MoveBounds_CenterPos().x < controller.get_Pos().x ? AI_Direction.Right : AI_Direction.Left;
                subAIState = SubAIState.MoveTopArea;
                moveZoneMinPos = CastleManager.instance.get_MoveZoneMinPos();
                moveZoneMaxPos = CastleManager.instance.get_MoveZoneMaxPos();
                aiHei = moveZoneMaxPos.z - moveZoneMinPos.z;

                float tmpSideX = get_SideX(aiDirection);
                // For example, a zone with z from 0 to 90 gives aiHei 90 and leg points at z 60
                // and z 30.
                aizonePos[0] = new Vector3(tmpSideX, 0 , moveZoneMinPos.z + aiHei * 2/3f );
                aizonePos[1] = new Vector3(tmpSideX, 0 , moveZoneMinPos.z + aiHei/3f );
                aizonePos[2] = new Vector3(tmpSideX, 0 , CastleManager.instance.ATTACK_POSITION_Z() );
                set_TargetPos(aizonePos[(int)subAIState]);
            }
        }
        else if( subAIState == SubAIState.MoveTopArea || subAIState == SubAIState.MoveCenterArea )
        {
            // A leg counts as done once z falls within 5 of its point, such as z 65 or less for
            // the point at 60; the state then advances and its point becomes the target.
            if (controller.get_Pos().z <= aizonePos[(int)subAIState].z + 5)
            {
                subAIState++;

                set_TargetPos(aizonePos[(int)subAIState]);
            }

            moveAI();
        }
        else
        {
            base.normalAI();
        }
    }
}
