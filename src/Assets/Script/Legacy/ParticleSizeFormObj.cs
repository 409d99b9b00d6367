/*
 * At Start, scales child particle systems by unitTrans's world x scale relative to baseScale. A
 * lossy x scale of 4.5 with baseScale 9 halves start size, speed and gravity.
 */
using UnityEngine;

public class ParticleSizeFormObj : MonoBehaviour 
{
    public Transform unitTrans;
    private ParticleSystem[] parSys;
    public float baseScale = 9.0f;

	// Use this for initialization
	void Start () 
    {
        if (unitTrans.lossyScale.x != baseScale)
        {
            parSys = gameObject.GetComponentsInChildren<ParticleSystem>();
            float fRate = unitTrans.lossyScale.x / baseScale;
            foreach (ParticleSystem par in parSys)
            {
                par.startSize *= fRate;
                par.startSpeed *= fRate;
                par.gravityModifier *= fRate;
            }
        }
    }
}
