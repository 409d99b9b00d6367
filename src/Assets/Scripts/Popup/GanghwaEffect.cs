/*
 * Shows one more effect object per reinforce level from 3 upward. Levels 1 and 2 show one object,
 * levels 3 and 4 show two, and level 6 gives cnt 3 and shows four. Level 0 shows none.
 */
using UnityEngine;


public class GanghwaEffect : MonoBehaviour {
	
	public GameObject[] effectObj;
	public ParticleSize particleSize;
	public EffectColorChange effectColorChange;
	
	public void set_GanghwaEffect(int reinforce, Color effectColor, float size) {
		this.effectColorChange.SetColor(effectColor);
		this.particleSize.SetSize(size);
		
		int cnt = reinforce - 3;
		if( reinforce == 1 || reinforce == 2 )
			cnt = 0;
		else if( reinforce == 3 || reinforce == 4 )
			cnt = 1;
		
		for( int i=0;i<this.effectObj.Length;i++ ) {
			this.effectObj[i].SetActive(i <= cnt);
		}
	}
}
