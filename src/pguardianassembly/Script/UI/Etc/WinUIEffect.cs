using UnityEngine;

public class WinUIEffect : MonoBehaviour {

	public tk2dSprite rotateImg; // 가장 뒤에 돌고 있는 이미지
	public tk2dSprite[] clearText; // 승리 이미지 배열
	public tk2dSprite backImg; // 배경 라인
	public GameObject xRotate;
	
	private ClearUIState clearUIState = ClearUIState.Init;
	private float runTime = 0f;
	
	private const float rotateTime = 1f; // 배경이 회전하는 시간 1초
	private const float textGapTime = 0.3f; // 박스가 나타나는 시간자연
	private const float textAniTime = 0.5f; // 하나의 박스가 스케일 되는시간
	private const float endTime = 2f; // 연출이 끝나는 시간
	private const float makeEffectTime = 0.9f; // UI에 효과가 붙는 시간
	private const float rotateSpeed = 50f; // 뒤에 돌아가는 속도

	private bool bEffect = false;

	private GameObject effectObj;

	private enum ClearUIState {
		Init = 0,
		Play,
		End
	}

	private int textCount = 0;

	// Use this for initialization
	void Start () {
		TimeManager.instance.set_TimeState (TimeState.Normal);

		AnimateScale.Do(backImg.gameObject, EZAnimation.ANIM_MODE.FromTo,
		                Vector3.zero, Vector3.one,
		                new EZAnimation.Interpolator(EZAnimation.spring), rotateTime, 0f,
		                null, null);

		AnimateRotation.Do(xRotate, EZAnimation.ANIM_MODE.To,
		                   Vector3.one, new EZAnimation.Interpolator(EZAnimation.expIn), rotateTime, 0f,
		                   null, null);

		for(int i = 0 ; i < clearText.Length ; i++) {
			PunchScale.Do(clearText[i].gameObject, Vector3.one, textAniTime, textGapTime * i, startDel, endDel);
		}

		set_UIState (ClearUIState.Play);
	}

	// Update is called once per frame
	void Update () {
		// 꼭 배경을 돌려준다
		rotateImg.transform.Rotate (new Vector3(0f, 0f, Time.deltaTime * rotateSpeed));

		if(clearUIState == ClearUIState.Play) {
			runTime += Time.deltaTime;

			if(!bEffect && makeEffectTime <= runTime) {
				effectObj = EffectManager.instance.make_UIAngelEffect (rotateImg.transform);
				DefineClass.ChangeLayersRecursively(effectObj.transform, TextData.GUILayer);
				bEffect = true;
			}

			if(endTime <= runTime) {
				set_UIState (ClearUIState.End);
			}
		}
	}

	void set_UIState (ClearUIState state) {
		clearUIState = state;
		runTime = 0f;
	}

	private void startDel(EZAnimation anim) {
		clearText[textCount ++].gameObject.SetActive(true);
	}

	private void endDel(EZAnimation anim) {
		clearText[textCount - 1].gameObject.transform.localScale = Vector3.one;
	}
}
