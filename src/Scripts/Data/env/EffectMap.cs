using UnityEngine;

public class EffectMap : MonoBehaviour
{
	void  Awake ()
	{

		AssetManager.instance.set_EffectMap(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
