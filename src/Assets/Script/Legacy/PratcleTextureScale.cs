using UnityEngine;

public class ParticleTextureScale : MonoBehaviour {

    public Renderer[] render;

    Vector2 scale;
    float   scaleY;
    public float nextValue = 4.0f;
	// Use this for initialization
	void Start () {
        scale.y = 3.0f;
	}
	
	// Update is called once per frame
	void Update () {
        scale.x = 0.0f;
        scale.y = (Mathf.Sin(Time.time * 0.2f) * (2.0f)) + 4;
        for (int a = 0; a < render.Length; a++)
        {
            render[a].material.mainTextureScale = scale;   
        }
	}
}
