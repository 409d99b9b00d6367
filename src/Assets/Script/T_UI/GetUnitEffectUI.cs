/*
 * Shows a popup with a looping unit model built from the static SetData, then closes it on a tap
 * once a one-second delay has passed. BringIn hides the top UI, copies SetData and loads the
 * model. Update counts DelayTimer down and then polls TouchScreen every frame. SetData must be
 * assigned before BringIn runs.
 */
using UnityEngine;

public class GetUnitEffectUI : UIBase {
	
	public static UnitData SetData = null;
	
	public Transform UnitParent;
	
	private Animation UnitAni;
	private GameObject UnitObject;
	private UnitData data;
	
	/// <summary>
	/// Seconds that must pass before a tap can close the popup.
	/// </summary>
	private float DelayTimer = 1f;

	void Start() {
	}
	void Update () {
		if(DelayTimer > 0.0f){
			DelayTimer -= Time.deltaTime;
		}
		
		if(DelayTimer <= 0.0f){
			TouchScreen();
		}
		
	}

	private void LoadUnit(){
		UnitObject = UniObjManager.instance.CreateObject(data,UnitParent);
		UnitObject.transform.localScale = Vector3.one * 0.005f;
		UnitAni = UnitObject.GetComponentInChildren<Animation>();
		// Plays the second name in Unit_AniName and loops it.
		UnitAni.Play(TextData.Unit_AniName[1]);
		UnitAni.wrapMode = WrapMode.Loop;
	}

	public override void BringIn(){
		base.BringIn();
		
		UIManager.instance.hide_TopUI(true);
		
		data = SetData;
		
		
		LoadUnit();
	}
	
	/// <summary>
	/// 팝업 종료시점에 실행 DissMiss
	/// </summary>
	public override void Dismiss(){
		base.Dismiss();
	}
	
	public override void backPopUp(){
		base.backPopUp();
	}
	
	/// <summary>
	/// Does nothing unless the primary button went down this frame; otherwise it restores the top
	/// UI, releases this UI with a button sound and brings the previous UI back.
	/// </summary>
	public void TouchScreen(){
		if(!Input.GetMouseButtonDown(0)){
			return;
		}
		
		UIManager.instance.hide_TopUI(false);
		
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.BringIn_UI(true);
	}
}
