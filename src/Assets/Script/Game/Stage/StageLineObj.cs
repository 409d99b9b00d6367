/*
 * Colors a stage connector's dotted-line sprites and switches them to the lit dot sprite. After
 * set_Open, it fades them from black to white over endTime seconds.
 */
using UnityEngine;

public class StageLineObj : MonoBehaviour {

	public tk2dSprite[] lineObj;

	private float runTime = 0;
	
	private float endTime = 2f;

	bool bColorAni = false;

	public void set_Color(Color _color){
		for (int i=0; i<lineObj.Length; i++) {
			lineObj[i].color = _color;		
		}
	}

	public void set_On(){
		if (lineObj == null)return;
		for (int i=0; i<lineObj.Length; i++) {
			if(lineObj[i] == null) continue;
			lineObj[i].SetSprite("LineDot_on");		
		}
	}

	public void set_Open(){
		bColorAni = true;
		runTime = 0f;
	}
	
	void Start () {
	}
	

	void Update () {
		if (bColorAni) {
			runTime += Time.deltaTime;
			// Clamping makes the last frame land exactly on white before the fade stops.
			runTime = Mathf.Clamp(runTime, 0, endTime);

			set_Color(Color.Lerp (Color.black, Color.white, runTime / endTime));
			if(runTime >= endTime){
				bColorAni = false;
				runTime = 0;
			}
		}
	}
}
