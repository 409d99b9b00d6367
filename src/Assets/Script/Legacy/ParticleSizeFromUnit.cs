/*
 * Scales the particle systems under unitTrans, which falls back to this transform when unset. The
 * GUIParticle objects are destroyed when the main state is past Menu or the low option is on.
 * Scaling uses unitTrans's world x scale over baseScale: 18 over 9 doubles start size, speed and
 * gravity.
 */
using UnityEngine;

public class ParticleSizeFromUnit : MonoBehaviour 
{
    public Transform unitTrans;
    public GameObject[] GUIParticle;
    private ParticleSystem[] parSys;
    public float baseScale = 9.0f;

	void Start () 
    {
        if (unitTrans == null)
        {
            unitTrans = transform;
        }
        if (Main.instance.mainState > MainState.Menu ||
            UserMain.instance.optionData.LowOption)
        {
            foreach (GameObject UIBattleEffect in GUIParticle)
            {
                Destroy(UIBattleEffect);
            }
        }
        if (unitTrans.lossyScale.x != baseScale)
        {
            parSys = unitTrans.gameObject.GetComponentsInChildren<ParticleSystem>();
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
