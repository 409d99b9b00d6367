/*
 * Base for interrupt movements such as grab and push. It stores run and end times, start and
 * target positions, the unit's object and transform, a CharacterController and an effect object,
 * and registers under ComponentType.InterruptComponent. Subclasses must call init before touching
 * obj or objTr, and destroy removes the effect object if one is set.
 */
using UnityEngine;

public class InterruptComponent : ComponentBase {

    protected float m_fRunTime;
    protected float m_fEndtime;
                               
    protected Vector3 m_MoveTargetPos;
    protected Vector3 m_StartPos;

    protected GameObject obj;
    protected Transform objTr;
    protected InterruptType m_InterruptType;
    protected CharacterController m_Character;
    protected GameObject m_EffectObj;

    public GameObject effectObj
    {
        get { return m_EffectObj; }
        set { m_EffectObj = value; }
    }

    public Vector3 startPos
    {
        get { return m_StartPos; }
        set { m_StartPos = value; }
    }

    public Vector3 moveTargetPos
    {
        get { return m_MoveTargetPos; }
        set { m_MoveTargetPos = value; }
    }

    public CharacterController character
    {
        get { return m_Character; }
        set { m_Character = value; }
    }

    public InterruptType interruptType
    {
        get { return m_InterruptType; }
    }

    public float runTime
    {
        get { return m_fRunTime; }
        set { m_fRunTime = value; }
    }

    public float endTime
    {
        get { return m_fEndtime; }
        set { m_fEndtime = value; }
    }

    public InterruptComponent(ComponentController _con)
		:base(_con)
    {
    }	
	
	public override void init ()
    {
        // Grab and push both detach through this type in their set_Destroy.
        comType = ComponentType.InterruptComponent;

        obj = controller.get_Obj();
        objTr = obj.transform;
        	
	}

    public override void Update()
    {

    }
	
	public override void destroy ()
    {
        if (effectObj != null)
            GameObject.Destroy(effectObj);
	}

}
