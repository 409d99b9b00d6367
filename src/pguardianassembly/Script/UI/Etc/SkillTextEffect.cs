/*
 * Shows a floating skill name that springs up from zero scale, copies the main camera's rotation
 * every frame, and destroys itself after runTime seconds. set_SkillText picks the sprite
 * "SkillText_" plus the icon type's number. For Hero-team effects it uses a different background
 * and black text.
 */
using UnityEngine;

public class SkillTextEffect : MonoBehaviour {
	public tk2dSprite backImg;
	public tk2dSprite skillText;

	private float runTime = 2f;
	private float aniTime = 0.5f;
	private TeamType teamType;

	// Use this for initialization
	void Start () {
		AnimateScale.Do(this.gameObject, EZAnimation.ANIM_MODE.FromTo,
		                Vector3.zero, transform.localScale, new EZAnimation.Interpolator(EZAnimation.spring), 
		                aniTime, 0f, null, null);

		Destroy(gameObject, runTime);
	}
	
	// 스킬 텍스트를 셋팅해주는 부분
	public void set_SkillText (SkillIconType iconType, TeamType team) {
		teamType = team;
		if(teamType == TeamType.Hero) {
			backImg.SetSprite("MyTeamTextBack");
			skillText.color = Color.black;
		}

		string str = "SkillText_" + (int)iconType;

		skillText.SetSprite(str);
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = CameraManager.instance.mainCameraRot;
	}
}
