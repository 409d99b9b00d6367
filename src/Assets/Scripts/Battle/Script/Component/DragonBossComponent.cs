/*
 * Decorates a boss unit for a set time. init attaches a particle effect under the child named
 * BuffDummy and swaps the unit's texture, Update counts the time down and detaches the component,
 * and destroy undoes both changes. The constructor calls init itself, so the effect is in place as
 * soon as the component exists.
 */
using UnityEngine;

public class DragonBossComponent : ComponentBase
{
    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;

    private float runTime;

    private GameObject m_pBossParticle;
    private Material[]  m_pUnitMat;
    private Transform m_pParticleTrans;

    UnitTextureChange pTextChange;

    private string Buff_Eff = "BuffDummy";

    public DragonBossComponent(ComponentController _con, float endTime)
		:base(_con)
    {
        runTime = endTime;

        comType = ComponentType.DragonBossComponent;
        state = State.Run;
        init();
    }	
	
	public override void init ()
    {

        // Takes the first component, in any child including the root, whose object is named
        // BuffDummy.
        Component[] child = controller.get_Obj().transform.GetComponentsInChildren(typeof(Component));
        foreach (Component c in child)
        {
            if (c.name == Buff_Eff)
            {
                m_pParticleTrans = c.transform;
                break;
            }
        }
        Debug.Log("m_pParticleTrans : " + (m_pParticleTrans != null ? m_pParticleTrans.name : "null"));

        // Without that child no particle is made, but the texture still changes.
        if (m_pParticleTrans != null)
        {
            m_pBossParticle = GameObject.Instantiate(Resources.Load("Effect_Obnenix/State/Cho_cha")) as GameObject;

            // 부모의 파티클 트랜스폼을 지정
            m_pBossParticle.transform.parent = m_pParticleTrans;
            // The particle is parented first, so a zero local position centres it on the dummy.
            m_pBossParticle.transform.localPosition = Vector3.zero;
        }

        if (pTextChange == null)
            pTextChange = controller.get_Obj().GetComponent<UnitTextureChange>();

        if(pTextChange != null)
            pTextChange.setChangeTexture();

	}

    public override void Update()
    {
        switch (state)
        {
            case State.Run:
                runTime -= Time.deltaTime;
                if (runTime <= 0)
                {
                    // State moves to End before removal so that later Updates do nothing.
                    state = State.End;
                    controller.remove_ComponentInGame(ComponentType.DragonBossComponent);
                }

                break;
        }
    }

	
	public override void destroy ()
    {
        if(pTextChange != null)
            pTextChange.resetTexture();

        if(m_pBossParticle != null)
            GameObject.Destroy(m_pBossParticle);
	}
	
}
