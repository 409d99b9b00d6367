/*
 * Fills a world's stage slots from the stage table, one slot upward and one downward per frame
 * starting at the selected stage, and sets bLoadCom when every slot is filled. The progress
 * counters live in fields, so continue_Stage can resume a fill that make_Stage began.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewWorldObj : MonoBehaviour {
	public int WorldIndex;
	public StageObj worldBossObj;	
	public WorldMapChapterObj[] chapterObj;
	public bool bLoadCom = false;//월드 생성 완료 여부

	int minStageIndex = 0;
	int maxStageIndex = 0;
	int addIndexCount =0;
	int minIndexCount =0;

	public void Release(){
		for (int i=0; i<this.chapterObj.Length; i++) {
			this.chapterObj[i].Release();
		}
	}

	public void  make_Stage(int selectStage, WorldMapStageObj[] worldObjArr, StageEventDel _del){
		// StartCoroutine runs the coroutine up to its first yield at once, so the first slots are
		// filled before the chapter decorations are made.
		StartCoroutine (_make_Stage (selectStage, worldObjArr, _del));
		bool bPlay = true;
		for (int i=0; i<this.chapterObj.Length; i++) {
			chapterObj [i].decoCon.make_Deco (bPlay);
		}
	}

	public void continue_Stage(WorldMapStageObj[] worldObjArr, StageEventDel _del){
		StartCoroutine (_continue_Stage (worldObjArr, _del));
	}
	
	/// <summary>
	/// Reuses the counters left by _make_Stage without resetting them. If that fill had already
	/// finished, the loop breaks at once and bLoadCom is set straight away.
	/// </summary>
	IEnumerator _continue_Stage(WorldMapStageObj[] worldObjArr, StageEventDel _del){
	  	Dictionary<int, NewStageData> stageDic = TableDataManager.instance.get_StageDic ();
		WorldData wordata = TableDataManager.instance.get_WorldData (DungeonType.Normal, WorldIndex);
		List<int> stageIndexList = new List<int> ();
		int i = 0;
		stageIndexList.Add (0);
		for (i=wordata.minStageIndex; i <= wordata.maxStageIndex; i++) {
			stageIndexList.Add(i);
		}
		while(true){
			if(addIndexCount > maxStageIndex && minIndexCount < minStageIndex)break;
			if(addIndexCount <= maxStageIndex){
				if(addIndexCount == maxStageIndex){
					worldObjArr[addIndexCount].set_Stage(addIndexCount , stageDic[stageIndexList[addIndexCount]],_del, worldBossObj);
				}else{
					worldObjArr[addIndexCount].set_Stage(addIndexCount , stageDic[stageIndexList[addIndexCount]],_del);
				}
				addIndexCount++;
			}
			if(minIndexCount >= minStageIndex){
				worldObjArr[minIndexCount].set_Stage(minIndexCount , stageDic[stageIndexList[minIndexCount]],_del);
				minIndexCount--;
			}
			yield return null;
		}
		bLoadCom = true;
	}

	IEnumerator _make_Stage(int selectStage,WorldMapStageObj[] worldObjArr, StageEventDel _del){
		//Worldmap 스테이지 데이터 초기화
	  	Dictionary<int, NewStageData> stageDic = TableDataManager.instance.get_StageDic ();
		WorldData wordata = TableDataManager.instance.get_WorldData (DungeonType.Normal, WorldIndex);

		List<int> stageIndexList = new List<int> ();
		int i = 0;
		// Slot 0 holds 0 and slots 1..n hold this world's stage ids, so slot numbers match the
		// one-based numbers shown on the map.
		stageIndexList.Add (0);
		for (i=wordata.minStageIndex; i <= wordata.maxStageIndex; i++) {
			stageIndexList.Add(i);
		}
		minStageIndex = 1;  // 1로 index 0은 현재 챕터에서 보여줄 이전 스테이지 신규 시작시 보여주지 않아도 된다
		// Example: stages 11 to 20 give maxStageIndex 10. With selectStage 4, the frames fill
		// slots 4 and 3, then 5 and 2, then 6 and 1, then 7 to 10 alone. worldObjArr needs at
		// least maxStageIndex+1 entries.
		maxStageIndex = wordata.maxStageIndex - wordata.minStageIndex + 1;
		addIndexCount = selectStage;
		minIndexCount = selectStage -1;
		while(true){
			if(addIndexCount > maxStageIndex && minIndexCount < minStageIndex)break;
			if(addIndexCount <= maxStageIndex){
				// The last slot reuses the world boss object instead of spawning a new marker.
				if(addIndexCount == maxStageIndex){
				 	worldObjArr[addIndexCount].set_Stage(addIndexCount , stageDic[stageIndexList[addIndexCount]],_del, worldBossObj);
				}else{
			 		worldObjArr[addIndexCount].set_Stage(addIndexCount , stageDic[stageIndexList[addIndexCount]],_del);
				}
				addIndexCount++;
			}
			if(minIndexCount >= minStageIndex){
				worldObjArr[minIndexCount].set_Stage(minIndexCount , stageDic[stageIndexList[minIndexCount]],_del);
				minIndexCount--;
			}
			yield return null;
		}
		bLoadCom = true;
	}
	
	public void Update(){
	}
	
}
