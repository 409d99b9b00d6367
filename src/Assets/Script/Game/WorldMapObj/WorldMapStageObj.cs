/*
 * Holds one stage slot on the map. It creates or adopts a StageObj marker, fills it from stage
 * data, and lights the path line once the stage is cleared.
 */
using UnityEngine;

public class WorldMapStageObj : MonoBehaviour {

	public StageType stageType;
	public WorldMapStageObj nextStage;
	public StageLineObj lineObj; 
	public Att mapAtt = Att.FIRE;
	StageObj stageObj = null;

	public void set_OpenStage(){
		stageObj.set_ColorAni ();
	}

	public void set_ColorStage(Color _color){
		stageObj.set_Color (_color);
	}

	
	public void set_Stage(int stageUIIndex, NewStageData stageData, StageEventDel _del){
		set_Stage (stageUIIndex, stageData, _del, null);

	    }

    public void set_Stage(int stageUIIndex, NewStageData stageData, StageEventDel _del, StageObj _stageObj)
    {
		// A supplied object, such as the world boss, is reused. Otherwise a marker matching
		// stageType is created and placed at this slot's origin.
		if (_stageObj != null) {
			stageObj = _stageObj;
		} else {
			
			GameObject _stage = get_StageObj(stageType);
			stageObj = _stage.GetComponent<StageObj>();
			_stage.transform.parent = transform;
			_stage.transform.localPosition = Vector3.zero;
		}

	  	stageObj.set_StageObj (stageUIIndex, stageType, stageData, _del);
 		// A stage counts as cleared once the player's current stage id has reached its id.
 		if (UserMain.instance.currentStage >= stageData.idx && lineObj != null) {
			lineObj.set_On();
		}
		mapAtt = stageData.mapAtt;
		// Stages whose stageIndex is 1 register their select button with the tutorial manager
		// under id 7.
		if (stageData.stageIndex == 1) {
			TutoManager.instance.AddTutoBtn(7,stageObj.selectItem.gameObject);
		}
   }

	GameObject  get_StageObj(StageType type){
		switch (type) {
		case StageType.Normal:
			return EffectManager.instance.make_StageObj();
		case StageType.Boss:
			return EffectManager.instance.make_StageBossObj();
		case StageType.WorldBoss:
			return EffectManager.instance.make_WorldBossObj();	
		}
		return null;
	}

	void Start () {
			
	}
	

	void Update () {
	
	}
}
