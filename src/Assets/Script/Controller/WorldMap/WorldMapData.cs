/*
 * Works out three map positions, each a world index plus a stage index: where the next-stage arrow
 * points, where the highlight effect sits and where the camera starts. init must run before the
 * properties are read. It fills the arrow first, then the effect, then the camera, which copies
 * the effect position. The values come from the player's current stage, the last normal stage
 * played and per-stage star counts, looked up in the stage and world tables.
 */
using UnityEngine;

public class WorldMapData  {
	int m_CameraWorldIndex = 0;
	int m_CameraStageIndex = 0;
	int m_EffectWorldIndex = 0;
	int m_EffectStageIndex = 0;
	int m_ArrowWorldIndex = 0;
	int m_ArrowStageIndex = 0;

	public int cameraWorldIndex{
		get{
			return m_CameraWorldIndex;
		}
		set{
			m_CameraWorldIndex = value;
		}
	}
	
	public int cameraStageIndex{
		get{
			return m_CameraStageIndex;
		}
		set{
			m_CameraStageIndex = value;
		}
	}
	public int effectWorldIndex{
		get{
			return m_EffectWorldIndex;
		}
		set{
			m_EffectWorldIndex = value;
		}
	}
	public int effectStageIndex{
		get{
			return m_EffectStageIndex;
		}
		set{
			m_EffectStageIndex = value;
		}
	}
	public int arrowWorldIndex{
		get{
			return m_ArrowWorldIndex;
		}
		set{
			m_ArrowWorldIndex = value;
		}
	}
	public int arrowStageIndex{
		get{
			return m_ArrowStageIndex;
		}
		set{
			m_ArrowStageIndex = value;
		}
	}

	/// <summary>
	/// Order matters here: set_CameraIndex copies the effect fields, so it must run after
	/// set_EffectIndex.
	/// </summary>
	public void init(){
		set_ArrowIndex ();
		set_EffectIndex ();
		set_CameraIndex ();
	}

	void set_ArrowIndex(){
		int cumStage =  UserMain.instance.currentStage ; 
		int maxWorld = 0;
		if(TextData.debug)Debug.Log(TextData.White("lastStageIndex :" + cumStage));
		// With no stage cleared yet, the arrow points at world 1, stage 1.
		if (	 cumStage== 0) {
			arrowWorldIndex = 1;
			arrowStageIndex = 1;
		} else {
		WorldData lastWorldData = TableDataManager.instance.get_WorldDataForUIIndex(3); 
			if(TextData.debug)Debug.Log(TextData.White("lastWorldData.maxStageIndex:"+lastWorldData.maxStageIndex));
			// Once the current stage reaches the last stage of the world with UI index 3, there is
			// no next stage to mark, so both arrow indices become -1.
			if(lastWorldData.maxStageIndex <=cumStage){ 
				arrowWorldIndex = -1;
				arrowStageIndex = -1;
				return;
			}
			maxWorld = TableDataManager.instance.get_StageData(cumStage).worldIndex;
			// Example: with currentStage 15 the arrow takes stage 16's world and stage index; if
			// 16 is not in the table, it moves to stage 1 of the following world, capped at 3.
			NewStageData nextStageData = TableDataManager.instance.get_StageData(cumStage+1);
			if(nextStageData != null){
				arrowWorldIndex = nextStageData.worldIndex;
				arrowStageIndex = nextStageData.stageIndex;
			}else{
				arrowWorldIndex = maxWorld +1;
				arrowStageIndex = 1;
				Debug.Log(TextData.White("Next World:"+arrowWorldIndex));
				if(arrowWorldIndex > 3){
					Debug.LogError("Over World index:"+arrowWorldIndex);
					arrowWorldIndex =3;
				}
			}
		}
	}

	void set_EffectIndex(){
		// If no normal stage was played last (index 0), the effect goes to the best-starred stage;
		// otherwise it goes onto that last stage.
		if (GameData.lastNormalStageIndex == 0) {
			if (UserMain.instance.currentStage == 0) {
				effectWorldIndex = 1;
				effectStageIndex = 1;
			} else {
				int maxIndex = 1000;
				int _num = 0;
				int bestIndex = 0;
				for (int i=1; i<=3; i++) {
					WorldData wordata = TableDataManager.instance.get_WorldDataForUIIndex(i);
					// Each early return here leaves the effect fields, and so the camera, at their
					// earlier values, which are 0 before any assignment.
					if (wordata == null) {
						Debug.LogError ("WorldData is null:" + i);
						return;
					}
					for (int cumStage =wordata.minStageIndex; cumStage <=wordata.maxStageIndex; cumStage ++) {

						NewStageData cumData = TableDataManager.instance.get_StageData (cumStage);
						if (cumData == null) {
							Debug.LogError ("StageData is Null:" + cumStage);
							return;
						}
						int cumStar = UserMain.instance.get_StageStarNum (cumData.idx);
						if (cumStar > 0) {
							// The score ranks by stars first and by stage id second. Two stars on
							// id 12 gives 1012, which beats one star on id 30 (score 30). Because
							// of the <=, a later stage wins a tie.
							int _index = (cumStar - 1) * maxIndex + cumData.idx;
							if (_num <= _index) {
								_num = _index;
								bestIndex = cumData.idx;
								}
						}
					}
				}
				if (bestIndex != 0) {
					NewStageData stageData = TableDataManager.instance.get_StageData (bestIndex);
					if (stageData == null) {
						Debug.LogError ("Not Found StageData:" + bestIndex);
						return;
					}
					effectWorldIndex = stageData.worldIndex;
					effectStageIndex = stageData.stageIndex;
				} else {
					Debug.LogError ("Not Found Effect pos");
					effectWorldIndex = 1;
					effectStageIndex  = 1;
					return;
				}
			}

		} else {
			NewStageData currentStageData = TableDataManager.instance.get_StageData (GameData.lastNormalStageIndex);
			if (currentStageData == null) {
				Debug.LogError ("currentStageData is Null:" + GameData.lastNormalStageIndex);
				return;
			}
			effectWorldIndex = currentStageData.worldIndex;
			effectStageIndex = currentStageData.stageIndex;
		}
	}

	void set_CameraIndex(){
		cameraWorldIndex = effectWorldIndex;
		cameraStageIndex = effectStageIndex;
	}

}
