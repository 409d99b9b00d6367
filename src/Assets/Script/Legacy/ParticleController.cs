/*
 * Drives the timed ParticleControl entries of one effect. At Start, HideRun entries are hidden;
 * each frame, the shared run time is offered to every entry. When an entry fires, HideRun entries
 * are shown and RunHide entries are hidden. A positive destroyTime schedules destruction of the
 * whole object.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {

    public float            destroyTime;
    public ParticleControl[] controlObjs;

    private float           m_nRunTime;

	// Use this for initialization
	void Start () 
    {
        // When no list is set, every ParticleControl on this object and its children is used.
        if (controlObjs == null || controlObjs.Length == 0)
        {
            controlObjs = gameObject.GetComponentsInChildren<ParticleControl>();
        }

        foreach (ParticleControl cont in controlObjs)
        {
            initControl(cont);
        }

        if(destroyTime > 0)
            Destroy(gameObject, destroyTime);
	}

    void initControl(ParticleControl cont)
    {
        switch (cont.type)
        {
            case ParicleControlType.HideRun:
                HideRecursively(cont.transform, true);
                break;
        }
    }
	
	// Update is called once per frame
    void Update()
    {
        m_nRunTime += Time.deltaTime;
        foreach (ParticleControl cont in controlObjs)
        {
            if(cont.checkRun(m_nRunTime))
                upDateControl(cont);
        }
	}

    void upDateControl(ParticleControl cont)
    {
        switch (cont.type)
        {
            case ParicleControlType.HideRun:
                HideRecursively(cont.transform, false);
                break;
            case ParicleControlType.RunHide:
                HideRecursively(cont.transform, true);
                break;
        }
    }

    
    /// <summary>
    /// Deactivating this object also hides its children, because SetActive works on the hierarchy.
    /// </summary>
    void HideRecursively(Transform trans, bool bHide)
    {
        trans.gameObject.SetActive(!bHide);
    }
}
