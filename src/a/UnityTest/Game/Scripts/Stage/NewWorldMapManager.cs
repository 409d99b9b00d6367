/*
 * Builds one world's stage map. Start stores the singleton, collects the stage objects, places the
 * camera, the selection arrow and the stage effect, and has worldObj build the stages.
 * init_WorldMap must run before Start, because make_WorldMap reads the world data and make_World
 * passes the stage delegate on.
 */
using UnityEngine;

public class NewWorldMapManager : MonoBehaviour {

	public static NewWorldMapManager instance;
	public StageSelectObj selectObj;
	public StageEffect selectStageEffect;
	public WorldMapStageObj firstStage;
	int totalStageIndex;
	WorldMapStageObj[] worldObjArr;
	
	StageEventDel stageDel;
	WorldMapData worldMapData;
	
	public NewWorldObj worldObj;
	public bool bWorldMake = false;
	
	public void Release()
	{
		worldObj.Release();
	}
	
	public void init_WorldMap(StageEventDel _stageDel, WorldMapData _worldMapData)
	{
		stageDel = _stageDel;
		worldMapData = _worldMapData;
	}
	
	public void continue_WorldMap()
	{
		worldObj.continue_Stage(worldObjArr, stageDel);
	}
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		make_WorldMap();
	}
	
	void make_WorldMap()
	{
		if( TutoManager.instance.TutoPlayCheck() )
		{
			selectObj.gameObject.SetActive(false);
		}
		
		WorldData worldData = TableDataManager.instance.get_WorldDataForUIIndex( worldMapData.cameraWorldIndex );
		int totalStageNum = worldData.maxStageIndex - worldData.minStageIndex + 1;
		
		// Slots are indexed by stage position within the world from 1, so slot 0 stays empty; min
		// 11 and max 20 give 10 stages and a length-11 array. Stages come from following nextStage
		// from firstStage, and a shorter chain leaves the last slots null.
		worldObjArr = new WorldMapStageObj[totalStageNum+1];
		
		totalStageIndex = 1;
		WorldMapStageObj nextObj = firstStage;
		while(totalStageIndex < worldObjArr.Length)
		{
			worldObjArr[ totalStageIndex ] = nextObj;
			nextObj = nextObj.nextStage;
			
			if(nextObj == null)
			{
				break;
			}
			
			totalStageIndex++;
		}
		
		// first set
		int cameraStageIndex = worldMapData.cameraStageIndex;
		// A camera stage beyond this world's count is clamped, so 12 with 10 stages becomes 10.
		if(totalStageNum < cameraStageIndex)
		{
			cameraStageIndex = totalStageNum;
		}
		Vector3 pos = worldObjArr[ cameraStageIndex ].transform.position;
		CameraManager.instance.WorldMapCamera.set_StagePosDirect( pos );
		
		make_World();
		
		if(worldMapData.arrowWorldIndex == worldMapData.cameraWorldIndex)
		{
			selectObj.gameObject.SetActive(true);
			Vector3 arrowPos = Vector3.zero;
			arrowPos = worldObjArr[ worldMapData.arrowStageIndex ].transform.position;
			selectObj.set_Pos( arrowPos );
		}
		else
		{
			selectObj.gameObject.SetActive(false);
		}
		
		if(worldMapData.effectWorldIndex == worldMapData.cameraWorldIndex)
		{
			selectStageEffect.gameObject.SetActive(true);
			
			WorldMapStageObj effectNewObj = worldObjArr[ worldMapData.effectStageIndex ];
			if(effectNewObj != null)
			{
				// Castle stages show no stage effect.
				if(effectNewObj.stageType == StageType.Castle)
				{
					selectStageEffect.gameObject.SetActive(false);
				}
				else
				{
					selectStageEffect.set_Stage( effectNewObj.stageType, effectNewObj.mapAtt, effectNewObj.transform.position );
				}
			}
			else
			{
				Debug.LogError("Not Found effectStageIndex:" + worldMapData.effectStageIndex);
			}
		}
		else
		{
			selectStageEffect.gameObject.SetActive(false);
		}
		
		
		// Repeated because the arrow branch above may have turned the arrow back on.
		if( TutoManager.instance.TutoPlayCheck() )
		{
			selectObj.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void make_World()
	{
		worldObj.make_Stage(worldMapData.cameraStageIndex, worldObjArr, stageDel);
		bWorldMake = true;
	}
}
