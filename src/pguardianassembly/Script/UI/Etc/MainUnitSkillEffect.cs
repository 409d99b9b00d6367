/*
 * On start, punches the text background up in scale and slides the top arrow in from 300 units
 * right and the bottom arrow in from 300 units left, both over 0.5 s. It destroys the whole object
 * after 0.2 s, before those slides would finish.
 */
using UnityEngine;

public class MainUnitSkillEffect : MonoBehaviour {
	public GameObject aniObj; // 글자 배경이 되는 오브젝트
	public GameObject topArrow; // 위쪽 화살표
	public GameObject botArrow; // 아래쪽 화살표

	// Use this for initialization
	void Start () {
		PunchScale.Do(aniObj, new Vector3(5f, 5f, 1f), DefineClass.MainCharSkillCameraMoveTime, 0f, null, null);
		AnimatePosition.Do (topArrow, EZAnimation.ANIM_MODE.FromTo, topArrow.transform.localPosition + new Vector3(300f, 0f, 0f), topArrow.transform.localPosition,
		                    new EZAnimation.Interpolator(EZAnimation.spring), 0.5f, 0f, null, null);
		AnimatePosition.Do (botArrow, EZAnimation.ANIM_MODE.FromTo, botArrow.transform.localPosition + new Vector3(-300f, 0f, 0f), botArrow.transform.localPosition,
			new EZAnimation.Interpolator(EZAnimation.spring), 0.5f, 0f, null, null);

		Destroy (gameObject, 0.2f);
	}
}
