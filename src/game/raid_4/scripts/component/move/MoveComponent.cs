/*
 * Moves a unit through its NavMeshAgent. init caches the agent, turns off auto repath and marks
 * the unit as stopped. set_Move first checks the owner, object and AI state. It then either turns
 * a move that falls inside the unit's teleport range into a teleport SPAComponent, or drives the
 * agent at the unit's move speed. stop_Move halts the agent once, guarded by bStopMove.
 * set_InstanceMove and return_MyPos drive the agent at a given or fixed speed without those
 * checks.
 */
using UnityEngine;

public class MoveComponent : ComponentBase
{
    private enum MoveState
    {
        Wait,
        MoveTargetPos,
    }

    /// <summary>
    /// Fetched in init. Only set_NavEnabled checks it for null.
    /// </summary>
    private NavMeshAgent nav;

    protected GameObject m_Owner;

    public Vector3 targetPos;

    private bool bSlow;

    private float slowCnt;

    /// <summary>
    /// True after init and stop_Move, and false once a move has started. stop_Move touches the
    /// agent only while it is false.
    /// </summary>
    protected bool bStopMove;

    private float navHeight;

    private TeleportMoveData m_teleportMove;

    public MoveComponent(ComponentController _con)
        : base(_con)
    {
    }

    public override void init()
    {
        m_Owner = controller.get_Obj();
        nav = m_Owner.GetComponent<NavMeshAgent>();
        nav.autoBraking = true;
        nav.autoRepath = false;
        navHeight = nav.height;
        bStopMove = true;

        comType = ComponentType.MoveComponent;

        // Optional. When it is null, set_Move never teleports.
        m_teleportMove = m_Owner.GetComponent<TeleportMoveData>();
    }

    /// <summary>
    /// Acceleration equals speed, so the agent reaches full speed in about one second. Unlike
    /// set_Move, this neither enables the agent nor checks the AI state.
    /// </summary>
    public void set_InstanceMove(Vector3 tempTargetPos, float tempSpeed, bool bNavEnabled)
    {
        nav.speed = tempSpeed;
        nav.acceleration = tempSpeed;
        nav.Resume();
        nav.updateRotation = true;
        nav.SetDestination(tempTargetPos);
        bStopMove = false;
    }

    public void set_Move(Vector3 _targetPos)
    {
        if (controller.get_Obj() == null)
        {
            Debug.LogError("obj is NUll");
            return;
        }

        if (!controller.get_Obj().activeSelf)
        {
            Debug.LogError("obj.active is false");
            return;
        }

        // Dead or destroyed units are never moved.
        if (controller.get_AIState() == AIState.DIE || controller.get_AIState() == AIState.DESTROY)
        {
            Debug.LogError("set_Move AIState:" + controller.get_AIState());
            return;
        }

        if(nav.enabled== false)
        {
            nav.enabled = true;
        }

        targetPos = _targetPos;

        // Units in CONTROLPOS always walk, even when a teleport setup is present.
        if (m_teleportMove != null && controller.get_AIState() != AIState.CONTROLPOS)
        {
            float nDistance = Vector3.Distance(controller.get_Pos(), targetPos);

            // For example, with a TeleportMinLenth of 5 and a TeleportLenth of 20, a distance of
            // 12 teleports, while 3 or 25 walks.
            if (nDistance <= m_teleportMove.TeleportLenth && nDistance >= m_teleportMove.TeleportMinLenth)
            {
                // If an SPAComponent is already running, no new one is added. The method still
                // returns, so the unit does not walk either.
                if (!controller.check_Component(ComponentType.SPAComponent))
                {
                    AttackData cmd = new AttackData();
                    cmd.spaType = SPAType.Teleport;
                    cmd.spaStartFrame = m_teleportMove.nStartFrame;
                    cmd.spaEndFrame = m_teleportMove.nEndFrame;
                    cmd.spaMoveLen = m_teleportMove.TeleportEndLen;
                    cmd.bSpaNavEnabled = true;
                    if (m_teleportMove.runEffectName != null && m_teleportMove.runEffectName.Length > 0)
                    {
                        EffectManager.instance.addOneShotEffect(TextData.ReadyEffectPath(m_teleportMove.runEffectName), EffectManager.instance.effectTrans, controller.get_Pos());
                    }
                    controller.add_ComponentInGame(new SPAComponent(cmd, controller, 1f));
                }
                return;
            }
        }

        float moveSpeed = controller.get_UnitData(UnitDataType.MoveSpeed);
        nav.speed = moveSpeed;
        nav.acceleration = moveSpeed;

        // At zero speed the agent stops driving the transform, and bStopMove keeps its value.
        if (moveSpeed == 0)
        {
            nav.updatePosition = false;
            return;
        }

        nav.Resume();
        nav.updatePosition = true;
        nav.updateRotation = true;
        nav.SetDestination(targetPos);

        bStopMove = false;
        // The run particle is shown only for GeneralAttack units.
        if (controller.get_UnitTable().unitAttackType == UnitAttackType.GeneralAttack)
        {
            controller.showRunParticle(true);
        }
    }

    public void stop_Move()
    {
        if (!bStopMove)
        {
            nav.Stop();
            bStopMove = true;
            nav.velocity = Vector3.zero;
            nav.acceleration = 0f;
            nav.updateRotation = false;
        }
        // The particle is hidden even when the agent was already stopped.
        controller.showRunParticle(false);
    }

    public void return_MyPos(Vector3 pos)
    {
        targetPos = pos;
        // The speed is fixed at 100, and bStopMove is not changed here.
        float tempMovespeed = 100f;
        nav.speed = tempMovespeed;
        nav.acceleration = tempMovespeed;
        nav.Resume();
        nav.updateRotation = true;
        nav.SetDestination(targetPos);
    }

    public override float get_NavHeight()
    {
        return navHeight;
    }

    public NavMeshAgent get_NavMeshAgent()
    {
        return nav;
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Disables the agent through set_NavEnabled, which logs an error and returns if init never set
    /// it.
    /// </summary>
    public override void destroy()
    {
        set_NavEnabled(false);
    }

    public void set_NavEnabled(bool use)
    {
        if (nav == null)
        {
            Debug.LogError("Nav Data is Null");
            return;
        }

        nav.enabled = use;
    }
}
