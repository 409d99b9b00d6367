/*
 * Moves a monster to the AI zone with the base behaviour, then makes it flee while check_Focus
 * reports focus. On the first focused frame it runs toward a random x on the move zone's maximum-z
 * edge. Each time it gets within 30 units of its flee point, it switches to a random point on the
 * opposite z edge. When focus is lost, it heads toward ATTACK_POSITION_Z at its current x, moving
 * with moveAI.
 */
using UnityEngine;

public class MonsterAIRunawayComponent : MonsterAIComponent
{
    /// <summary>
    /// True while fleeing; it is set when focus is gained and cleared when focus is lost.
    /// </summary>
    private bool bRun = false;
    private SubAIState subAIState;

    private Vector3 runPos;
    Vector3 moveZoneMinPos;
    Vector3 moveZoneMaxPos;

    enum SubAIState
    {
        RunTop = 0,            // 진영 입구쪽으로 뛰어감.
        RunBottom,             // 진영 아래쪽으로 
    }

    public MonsterAIRunawayComponent(ComponentController _con) : base(_con) { }

    protected override void normalAI()
    {
        if (bAIZone == false)
        {
            base.normalAI();

            if (CastleManager.instance.bAiZone(controller.get_Pos()) == true)
            {
                bAIZone = true;
                // Zone bounds are cached on entering the zone, so every flee point uses the bounds
                // from that moment.
                moveZoneMinPos = CastleManager.instance.get_MoveZoneMinPos();
                moveZoneMaxPos = CastleManager.instance.get_MoveZoneMaxPos();
            }
        }
        else
        {
            if (bRun == false)
            {
                moveAI();
                if (check_Focus())
                {
                    bRun = true;

                    set_MoveBottomRandomPos();
                }
            }
            else
            {
                // Within 30 units of the flee point the unit turns to the other edge. For example,
                // after reaching the maximum-z edge it picks a new random x on the minimum-z edge.
                if (Vector3.Distance(runPos, controller.get_Pos()) < 30)
                {
                    switch (subAIState)
                    {
                        case SubAIState.RunTop:
                            set_MoveBottomRandomPos();
                            break;
                        case SubAIState.RunBottom:
                            set_MoveTopRandomPos();
                            break;
                    }
                }
                else
                {
                    moveAI();
                }

                if (check_Focus() == false)
                {
                    bRun = false;

                    set_TargetPos(new Vector3(controller.get_Pos().x, 0, CastleManager.instance.ATTACK_POSITION_Z()));
                }
            }
        }
    }

    /// <summary>
    /// 진영 입구쪽으로 이동
    /// </summary>
    private void set_MoveTopRandomPos()
    {
        subAIState = SubAIState.RunTop;
        runPos = new Vector3(Random.Range(moveZoneMinPos.x, moveZoneMaxPos.x), 0, moveZoneMinPos.z);
        set_TargetPos(runPos);
    }

    /// <summary>
    /// 진영 아래쪽으로 이동
    /// </summary>
    private void set_MoveBottomRandomPos()
    {
        subAIState = SubAIState.RunBottom;
        runPos = new Vector3(Random.Range(moveZoneMinPos.x, moveZoneMaxPos.x), 0, moveZoneMaxPos.z);
        set_TargetPos(runPos);
    }
}
