/*
 * Base for timed status effects such as fear and stun. It holds the Init, Run and End stage, the
 * remaining time, the owner object and the spawned effect. Subclasses do their own setup and then
 * call init, which registers the component type and caches the owner's transform. destroy removes
 * the effect object.
 */
using UnityEngine;

public class MadgeComponent : ComponentBase
{
    protected State state;

    protected float m_fEndTime;

    protected GameObject obj;

    protected Transform objTr;

    protected MadgeType m_MadgeType;

    protected GameObject m_EffectObj;

    protected enum State
    {
        Init,
        Run,
        End,
    }

    public MadgeComponent(ComponentController _con)
        : base(_con)
    {
    }

    public GameObject effectObj
    {
        get { return m_EffectObj; }
        set { m_EffectObj = value; }
    }

    public MadgeType madgeType
    {
        get { return m_MadgeType; }
    }

    public float endTime
    {
        get { return m_fEndTime; }
        set { m_fEndTime = value; }
    }

    public override void init()
    {
        // Every subclass registers under this one type, and the subclasses' removal calls go by
        // that type.
        comType = ComponentType.MadgeComponent;
        obj = controller.get_Obj();
        objTr = obj.transform;
    }

    public override void Update()
    {
    }

    public override void destroy()
    {
        if (effectObj != null)
        {
            GameObject.Destroy(effectObj);
        }
    }
}
