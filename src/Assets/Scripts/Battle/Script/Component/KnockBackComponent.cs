/*
 * Pushes a unit straight away from a damage point at a fixed speed, for a set time or until it
 * would leave the movable zone. init must run before movement, and state stays at its default Init
 * until setKnockBack switches it to Run.
 */
using UnityEngine;

public class KnockBackComponent : ComponentBase {

    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;

    private Vector3 direction;
    private float moveSpeed;
    private float runTime;
    private float endTime;


    private GameObject obj;
    private Transform objTr;

    private Vector3 moveTargetPos;
    private Vector3 startPos;

    public KnockBackComponent(ComponentController control)
        : base(control)
    {
    }

    public override void init()
    {
        comType = ComponentType.KnockBackComponent;

        obj = controller.get_Obj();
        objTr = obj.transform;

    }

    public void setKnockBack(float nRunTime, Vector3 dmgPos)
    {
        runTime = 0;
        endTime = nRunTime;
        
        // 120 units per second, e.g. about 2 units per frame at 60 frames per second.
        moveSpeed = 120;
        // A damage point at the unit's own position gives a zero direction, so the unit stays put
        // until time runs out.
        direction = (controller.get_Obj().transform.position - dmgPos).normalized;

        state = State.Run;
    }

    public override void Update()
    {
        switch (state)
        {
            case State.Run:
                {
                    {
                        moveTargetPos = objTr.position + direction * Time.deltaTime * moveSpeed; //오브젝트의 위치포한 현재 위치 변화

                        // Leaving the move zone clamps the position back with check_OverMap and
                        // ends the knockback at once.
                        if (!CastleManager.instance.bMoveZone(moveTargetPos))
                        {
                            objTr.position = CastleManager.instance.check_OverMap(moveTargetPos);
                            set_Destroy();
                        }
                        else
                        {
                            objTr.position = moveTargetPos; //캐릭터를 움직여줌

                            runTime += Time.deltaTime;
                            if (endTime <= runTime)
                            {
                                set_Destroy();
                            }
                        }
                    }

                }

                break;
        }

    }

    public override void destroy()
    {
    }

    public void set_Destroy()
    {
        // Only leaves Run. It neither detaches the component nor changes the AI state.
        state = State.End;
    }
}
