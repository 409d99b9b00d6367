/*
 * Swaps a face sprite according to the animation state. Any non-idle face, including win and
 * death, reverts to idle after showHitFaceTime seconds.
 */
using UnityEngine;

public class FaceIconUI : MonoBehaviour {
	public tk2dSprite faceAni;

	AniState aniState;
	
	float runTime;

	int nAniNum = 0;

	float showHitFaceTime = 1.0f;

	void set_Ani(AniState state){
		
		// Sprite numbers are IDLE 0, HIT 1, WIN 2 and DIE 3. Any other state keeps the previous
		// number and only updates aniState and the timer.
		switch( state ) {
		case AniState.IDLE:
			nAniNum = 0;
			break;
		case AniState.HIT:
			nAniNum = 1;
			break;
		case AniState.DIE:
			nAniNum = 3;
			break;
		case AniState.WIN:
			nAniNum = 2;
			break;
		}
		
		faceAni.SetSprite("Celine_0"+nAniNum);
		
		aniState=state;
		
		runTime=0.0f;
	}

	public void init_Face() {
		set_Ani(AniState.IDLE);
	}

	public void set_HitFace() {
		runTime = 0;
		set_Ani(AniState.HIT);
	}

	public void set_WinFace() {
		set_Ani(AniState.WIN);
	}

	public void set_LoseFace() {
		set_Ani(AniState.DIE);
	}

	// Update is called once per frame
	void Update () {
		if(aniState!=AniState.IDLE){
			runTime += Time.deltaTime;
			
			if( runTime >= showHitFaceTime ) {
				set_Ani(AniState.IDLE);
			}
		}
	}
}
