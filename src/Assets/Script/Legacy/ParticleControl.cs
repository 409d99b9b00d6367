/*
 * Marks one object for a timed show or hide. checkRun returns true only once, on the first call
 * where the run time exceeds controlTime. A None type starts out already checked, so it never
 * fires.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {

    public  ParicleControlType  type;
    public  float               controlTime;
    private bool                m_bCheck;

	// Use this for initialization
	void Start () 
    {
        m_bCheck = type == ParicleControlType.None;
	}
	
    public bool checkRun(float nRunTime)
    {
        if (!m_bCheck)
        {
            m_bCheck = nRunTime > controlTime;
            return m_bCheck;
        }
        return false;
    }
}
