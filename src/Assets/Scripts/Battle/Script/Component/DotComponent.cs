/*
 * Applies damage over time to a unit. Each added dot becomes a DotData ticking on its own timer,
 * all dots share one effect object, and every tick is routed to the controller as damage. When the
 * last dot expires the component detaches itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class DotComponent : ComponentBase {
    protected enum State
    {
        Init,
        Run,
        End,
    }

    protected State state;

    protected float m_fEndTime;

    protected GameObject obj;
    protected Transform objTr;
    protected MadgeType m_MadgeType;


    private List<DotData> dotList = new List<DotData>();

    protected GameObject m_EffectObj;

    public DotComponent(ComponentController _con, 
        int damage, Att _att, float checkTime, float endTime, ComponentController _dmgOwner)
		:base(_con)
    {        
        // Set in the constructor because init is empty and the first dot is added here.
        comType = ComponentType.DotComponent;
        obj = controller.get_Obj();
        objTr = obj.transform;
        add_Dot(damage, _att, checkTime, endTime, _dmgOwner);

        Debug.Log("DotComponent(ComponentController _con)");
    }	
	
	public override void init ()
    {

	}

    public override void Update()
    {
        // Walks backwards so that RemoveAt does not skip the entry after a removed one.
        for (int i = dotList.Count - 1; i >= 0; --i)
        {
            if (dotList[i].Update() == false)
                dotList.RemoveAt(i);
        }

        if (dotList.Count == 0)
        {
            controller.remove_ComponentInGame(ComponentType.DotComponent);
        }
    }

	
	public override void destroy ()
    {
        dotList.Clear();

        if (m_EffectObj != null)
            GameObject.Destroy(m_EffectObj);


    }

    public void add_Dot(int damage, Att _att, float checkTime, float endTime, ComponentController dmgOwner)
    {
        // One effect serves all stacked dots and is made only for the first.
        if (m_EffectObj == null)
        {
            m_EffectObj = EffectManager.instance.make_DotDamage(controller);
        }

        dotList.Add(new DotData(damage, _att, checkTime, endTime, new DotDamageEventDel(reciveDotDamageEventDel), dmgOwner));
    }
	
    private void reciveDotDamageEventDel(int _Damage, Att _att, ComponentController _dmgOwner)
	{
        if (controller != null)
        {
            // Passes the dot's owner along with the damage and false for its third flag.
            controller.set_Damage(new DamageData(_Damage, _att, false, _dmgOwner), true);
        }
	}
}
