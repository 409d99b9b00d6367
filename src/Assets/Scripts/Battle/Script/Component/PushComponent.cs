/*
 * Pushes a unit away from a target's position at a fixed speed for a run time, in the PUSH AI
 * state, ending early if the unit would leave the movable zone. Unlike knockback it faces the
 * target first. set_Destroy returns a living unit to IDLE, detaches the interrupt and removes the
 * effect object.
 */
using UnityEngine;

public class PushComponent : InterruptComponent {
    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;
    private Transform targetUnitTrans;
    private Vector3 direction;
    private float moveSpeed;

    public PushComponent(ComponentController control, Transform targetTrans, float nRunTime, Vector3 skillPos)
        : base(control)
    {
        runTime = 0;
        endTime = nRunTime;
        targetUnitTrans = targetTrans;
        // This start value is overwritten on the first Run frame.
        moveTargetPos = skillPos;
        moveSpeed = 120;

        // init runs after targetUnitTrans is set because it looks at that transform, and the
        // direction is computed after init.
        init();
        
        // The direction points from the target to the unit, so the unit moves away from it.
        direction = (controller.get_Obj().transform.position - targetUnitTrans.position).normalized;

        character = controller.get_CharacterController();
    }

    public override void init()
    {
        controller.set_AIState(AIState.PUSH);

        m_InterruptType = InterruptType.Push;
        base.init();
        obj.transform.LookAt(targetUnitTrans.position);
        startPos = objTr.position;

        state = State.Run;

	}

    public override void Update()
    {
        switch (state)
        {
            case State.Run:
                {
                    base.Update();
                    {
                        {
                            // Each frame moves along the fixed direction at 120 units per second,
                            // e.g. 2 units over a 60th of a second.
                            moveTargetPos = objTr.position + direction * Time.deltaTime * moveSpeed; //오브젝트의 위치포한 현재 위치 변화

                            // Outside the zone the position is clamped back and the push ends.
                            if (!CastleManager.instance.bMoveZone(moveTargetPos))
                            {
                                objTr.position = CastleManager.instance.check_OverMap(moveTargetPos);
                                set_Destroy();
                            }
                            else
                            {
                                objTr.position = moveTargetPos;

                                runTime += Time.deltaTime;
                                if (endTime <= runTime)
                                {
                                    set_Destroy();
                                }
                            }
                        }
                    }
                }

                break;
        }

    }

    public void set_Destroy()
    {
        if (controller.check_UnitLive() == true)
        {
            controller.set_AIState(AIState.IDLE);
        }

        controller.remove_ComponentInGame(ComponentType.InterruptComponent);

        GameObject.Destroy(effectObj);

        state = State.End;
    }
}
