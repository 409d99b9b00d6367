using UnityEngine;

public class LobbyMenuBtn : MonoBehaviour {
	public ParticleSize particleCont;
	public GameObject decoObject;
	public GameObject subTitleObj;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
