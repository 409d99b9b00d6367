/*
 * Drags a unit from its position to a skill position over a command's run time. The constructor
 * fills the base timing and target, init puts the unit in the GRAB AI state and faces the target,
 * and Update spawns a grab effect on the first frame and then interpolates the position each
 * frame. set_Destroy restores IDLE and detaches the interrupt.
 */
using UnityEngine;

public class GrabComponent : InterruptComponent {

    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;


    public GrabComponent(ComponentController control, UnitSkillCmdData cmd)
        : base(control)
    {
        runTime = 0;
        endTime = cmd.nRunTime;
        moveTargetPos = cmd.skillPos;

        // The target is flattened to y 0 before LookAt and interpolation.
        m_MoveTargetPos.y = 0;

        if(control.raidIndex == RaidManager.instance.MyUnitIndex)
        {
            Debug.LogError("Grab EndTime:" + endTime);
            Debug.LogError("Grab MoveTargetPos:" + moveTargetPos);
        }

        character = controller.get_CharacterController();
        init();
    }

    public override void init()
    {
        controller.set_AIState(AIState.GRAB);
        m_InterruptType = InterruptType.Grab;
        // base.init fills obj and objTr, which the next two lines need.
        base.init();
        obj.transform.LookAt(moveTargetPos);
        startPos = objTr.position;

        if(controller.raidIndex == RaidManager.instance.MyUnitIndex)
        {
            Debug.LogError("Grab StartPos:" + startPos);
        }

        state = State.Init;

	}

    public override void Update()
    {
        switch (state)
        {
            case State.Init:
                EffectManager.instance.make_GrabTime(controller);

                state = State.Run;
                break;
            case State.Run:
                {
                    base.Update();

                    if(controller.raidIndex == RaidManager.instance.MyUnitIndex)
                        Debug.Log("Pre Pos:" + objTr.position);
                    // The fraction uses runTime before this frame's increment. E.g. with endTime
                    // 0.5 and 0.1-second frames, the unit stands at startPos on the first run
                    // frame and 0.8 of the way on the last. check_OverMap keeps the result on the
                    // map.
                    objTr.position = CastleManager.instance.check_OverMap(Vector3.Lerp(startPos, moveTargetPos, runTime / endTime));


                    runTime += Time.deltaTime;

                    if(controller.raidIndex == RaidManager.instance.MyUnitIndex)
                        Debug.Log("End Pos:" + objTr.position);
                    if (endTime <= runTime)
                    {
                        set_Destroy();
                    }
                }
                break;
        }
    }

    public void set_Destroy()
    {
        // A dead unit keeps its AI state, but the component is detached either way.
        if (controller.check_UnitLive())
        {
            controller.set_AIState(AIState.IDLE);
        }
        else
        {
            Debug.Log("GrabComponent set_Destroy Call but UnitDie");
        }
        controller.remove_ComponentInGame(ComponentType.InterruptComponent);

        GameObject.Destroy(effectObj);

        state = State.End;
    }

	
	
}
