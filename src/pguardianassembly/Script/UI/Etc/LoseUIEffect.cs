/*
 * Plays a lose banner as a two-step state machine run from Update. On the first frame it scales
 * the background in and schedules a staggered punch on each text sprite. It also stores each line
 * sprite's starting position and picks a random up or down direction for it. On every later frame
 * it swings the fire sprites and bobs the line sprites around their stored positions.
 */
using UnityEngine;

public class LoseUIEffect : MonoBehaviour {

	public tk2dSprite[] fireDecoList; // 불꽃 라인
	public tk2dSprite[] lineDecoList; // 두께가 다른 선 배열
	public tk2dSprite[] loseTextList; // 패배 이미지 배열
	public tk2dSprite backImg; // 배경 라인
	
	private float runTime = 0f;
	/// <summary>
	/// 0 means setup has not run yet and 1 means the per-frame loop; add_AniState moves from one to
	/// the next.
	/// </summary>
	private int uiAniState = 0;
	
	private const float textGapTime = 0.3f; // 박스가 나타나는 시간자연
	private const float textAniTime = 0.5f; // 하나의 박스가 스케일 되는시간
	
	private Vector3[] lineDecoOriPos;
	private int[] lineDecoRndDir;
	private int[] lineDecoRndMoveLen;

	private int textCount = 0;
	
	private void add_AniState () {
		uiAniState += 1;
		runTime = 0f;
	}	
	
	void Update () {
		if(uiAniState == 0) {
			AnimateScale.Do(backImg.gameObject, EZAnimation.ANIM_MODE.FromTo,
	                                 Vector3.zero, Vector3.one,
	                                 new EZAnimation.Interpolator(EZAnimation.linear), textAniTime, 0f,
	                                 null, null);
			
			add_AniState ();
			
			for(int i = 0 ; i < loseTextList.Length ; i++) {
				// Each text starts textGapTime after the one before it, so the third starts at 0.6
				// s. startDel uses textCount to show them in the order they start.
				PunchScale.Do(loseTextList[i].gameObject, Vector3.one, textAniTime, textGapTime * i, startDel, endDel);
			}

			lineDecoOriPos = new Vector3[lineDecoList.Length];
			lineDecoRndDir = new int[lineDecoList.Length];
			lineDecoRndMoveLen = new int[lineDecoList.Length];

			for(int i = 0 ; i < lineDecoList.Length; i++) {
				lineDecoOriPos[i] = lineDecoList[i].transform.localPosition;
				// Random.Range with ints excludes the maximum, so it picks from 1 to 99. A result
				// of 50 or less gives +1 and any other gives -1.
				lineDecoRndDir[i] = (Random.Range(1, 100) <= 50) ? 1 : -1;
				lineDecoRndMoveLen[i] = 37;
			}
		} else if(uiAniState == 1) {
			for(int i = 0 ; i < fireDecoList.Length ; i++) {
				// PingPong(Time.time * 30, 30) - 15 swings each fire sprite between -15 and +15
				// degrees.
				fireDecoList[i].transform.rotation = Quaternion.Euler(0f, 0f, Mathf.PingPong (Time.time * 30f, 30f) - 15f);
			}

			for(int i = 0 ; i < lineDecoList.Length; i++) {
				// Each line moves between 0 and 37 units from its stored position in its chosen
				// direction.
				lineDecoList[i].transform.localPosition = lineDecoOriPos[i] +
					new Vector3(0f, lineDecoRndDir[i] * Mathf.PingPong(Time.time * 20f, lineDecoRndMoveLen[i]), 0f);
			}
		}
	}
	
	private void startDel(EZAnimation anim) {
		loseTextList[textCount ++].gameObject.SetActive(true);
	}
	
	private void endDel(EZAnimation anim) {
		// textCount - 1 is the text whose start callback fired last, so this relies on the punches
		// ending in the order they started.
		if(loseTextList[textCount - 1] != null) {
			loseTextList[textCount - 1].gameObject.transform.localScale = Vector3.one;
		}
	}
}
