/*
 * At Start, multiplies every child particle system's start size, start speed and gravity by size;
 * size 2 doubles all three.
 */
using UnityEngine;

public class ParticleSize : MonoBehaviour 
{
    public float size = 1.0f;

	// Use this for initialization
    void Awake()
    {

    }

	void Start () 
    {
        SetSize();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetSize()
    {
        if(size != 1.0f)
        {
            ParticleSystem[] parSys = gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem par in parSys)
            {
                par.startSize *= size;
                par.startSpeed *= size;
                par.gravityModifier *= size;
            }
        }
    }

    /// <summary>
    /// Only stores the value; the no-argument SetSize applies it, and Start calls that once.
    /// </summary>
    public void SetSize(float _size)
    {
        size = _size;
    }
}
