/*
 * Sets the start colour of each non-null particle system in particles to the given colour.
 */
using UnityEngine;

public class EffectColor : MonoBehaviour {

	public ParticleSystem[] particles;
	
	public void change_EffectColor(Color color){
		for(int i = 0; i < particles.Length; i++){
			if(particles[i] != null){
				particles[i].startColor = color;
			}
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
