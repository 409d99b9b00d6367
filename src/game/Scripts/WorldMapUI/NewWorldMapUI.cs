/*
 * Drives the world map screen and keeps one WorldMapData across world changes. make_WorldMap tears
 * down the previous map, loads the prefab for the current world index, hands it the shared data
 * and stage_SelectEvent, and updates the world name and clear gauge. BringIn initializes the data
 * on the first showing, then resumes the existing map or builds a new one. A stage tap opens the
 * stage entry menu and locks the camera, and refreshValue unlocks it.
 */
using UnityEngine;

public class NewWorldMapUI : UIBase {

	NewWorldMapManager worldMapManager;
	public tk2dUIItem backBtn;
	public tk2dUIProgressBar worldClearGauge;
	public TextMesh worldNameText;
	public TextMesh worldClearPerText;
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;
	
	WorldMapFollowTrackingCamera worldMapCamera;
	
	bool bInit = false;
	WorldMapData worldMapData = new WorldMapData();
	
	public override void refreshValue ()
	{
		worldMapCamera.set_Lock(false);
		worldMapCamera.set_Active(true);
	}
	
	
	// Use this for initialization
	void Start () {
		backBtn.OnClick += backUI;
		SoundManager.instance.PlayBgm(SoundIndex.BGM_Map);
		TutoManager.instance.AddTutoBtn(11, backBtn.gameObject);
		UIManager.instance.hide_BotBtn(false);
		
		leftBtn.OnClick += leftBtnUI;
		rightBtn.OnClick += rightBtnUI;
	}
	
	void set_WorldMoveBtn()
	{
		// World indexes run from 1 to 3: the left button hides on world 1 and the right on world
		// 3.
		leftBtn.gameObject.SetActive( worldMapData.cameraWorldIndex > (byte)1 );
		rightBtn.gameObject.SetActive( worldMapData.cameraWorldIndex < (byte)3 );
	}
	
	void leftBtnUI()
	{
		worldMapData.cameraWorldIndex--;
		// Switching worlds puts the camera on stage 1, or on the effect stage if the new world
		// holds it.
		worldMapData.cameraStageIndex = 1;
		if(worldMapData.cameraWorldIndex == worldMapData.effectWorldIndex )
		{
			worldMapData.cameraStageIndex = worldMapData.effectStageIndex;
		}
		make_WorldMap();
	}
	
	void rightBtnUI()
	{
		worldMapData.cameraWorldIndex++;
		worldMapData.cameraStageIndex = 1;
		if(worldMapData.cameraWorldIndex == worldMapData.effectWorldIndex )
		{
			worldMapData.cameraStageIndex = worldMapData.effectStageIndex;
		}
		make_WorldMap();
	}
	
	void make_WorldMap()
	{
		// bMoveWorld is a one-shot request to advance a world. It is cleared before rightBtnUI
		// calls back in here, so the second pass builds the map, taking world 2 straight to world
		// 3.
		if(GameData.bMoveWorld && worldMapData.cameraWorldIndex < 3)
		{
			GameData.bMoveWorld = false;
			rightBtnUI();
			return;
		}
		
		// reset
		if(worldMapManager != null)
		{
			// Released before Destroy, which only removes the object at the end of the frame.
			worldMapManager.Release();
			Destroy(worldMapManager.gameObject);
		}
		
		setWorldMapCameraOn();
		worldMapCamera.init(worldMapData.cameraWorldIndex);
		
		set_WorldMoveBtn();
		
		string path = "K_UI/WorldMapUI/WorldMap" + worldMapData.cameraWorldIndex;
		GameObject obj = GameObject.Instantiate(Resources.Load(path)) as GameObject;
		worldMapManager = obj.GetComponent<NewWorldMapManager>();
		if(worldMapManager == null)
		{
			Debug.LogError("worldMapManager == null:" + worldMapData.cameraWorldIndex);
			return;
		}
		obj.transform.parent = this.transform;
		
		worldMapManager.init_WorldMap(stage_SelectEvent, worldMapData);
		
		
		
		worldNameText.text = TableDataManager.instance.get_WorldDataForUIIndex(worldMapData.cameraWorldIndex).worldName;
		worldClearGauge.Value = get_WorldClearPer(worldMapData.cameraWorldIndex);
		float per = worldClearGauge.Value * 100f;
		worldClearPerText.text = string.Format(TextData.GlovalText[14], per);
	}
	
	float get_WorldClearPer( int worldIndex )
	{
		System.Collections.Generic.List<int> stageNumList = TableDataManager.instance.getWorldStageList(0 , worldIndex);
		int worldStarCnt = 0;
		for(int i=0; i<stageNumList.Count; i++)
		{
			if( UserMain.instance.get_StageStarNum(stageNumList[i]) > 0 )
			{
				worldStarCnt++;
			}
		}
		
		// Fraction of the world's stages with at least one star, so 6 of 10 gives 0.6 and shows as
		// 60; an empty list divides 0 by 0 and gives NaN.
		return (float)worldStarCnt / (float)stageNumList.Count;
	}
	
	public override void BringIn ()
	{
		base.BringIn ();
		
		MissionManager.instance.CheckMissionSuccess();
		
		if(!bInit)
		{
			worldMapData.init();
			bInit = true;
		}

		UIManager.instance.hide_TopUI(false);
		UIManager.instance.SetTopUserKind( TopUIType.UserInfo );
		UIManager.instance.hide_BotBtn(false);
		if(worldMapManager != null)
		{
			setWorldMapCameraOn();
			
			// If worldObj reports bLoadCom the existing map is kept as is; otherwise
			// continue_WorldMap hands it the stage array again.
			if(worldMapManager.worldObj.bLoadCom == true)
			{
				return;
			}
			
			worldMapManager.continue_WorldMap();
		}
		else
		{
			make_WorldMap();
		}
	}
	
	void setWorldMapCameraOn()
	{
		worldMapCamera = CameraManager.instance.WorldMapCamera;
		worldMapCamera.set_Active(true);
	}
	
	public override void backPopUp ()
	{
		base.backPopUp ();
		
		worldMapManager.Release();
	}
	
	
	// Stage에서 Select가 되었을때 반응
	public void stage_SelectEvent(int _stageIndex, StageType stgType)
	{
		// Taps during a zoom or after a drag of over 50 are ignored.
		if(worldMapCamera.m_bZoomMouse) return;
		if(worldMapCamera.moveLen > 50f) return;
		
		// The highest selectable stage is openStage + 1, with openStage at least 65. When
		// openStage is the last stage of a world below world 3, it moves to one before the next
		// world's first stage. A world ending at 79, with the next world starting at 90, turns 79
		// into 89 and lets stage 90 be picked.
		int openStage = 65;
		if(UserMain.instance.currentStage > 65)
		{
			openStage = UserMain.instance.currentStage;
		}
		
		NewStageData newStage = TableDataManager.instance.get_StageData(openStage);
		if( newStage != null )
		{
			WorldData worldData = TableDataManager.instance.get_WorldDataForUIIndex( newStage.worldIndex );
			if( worldData != null )
			{
				if( worldData.maxStageIndex == openStage )
				{
					if(worldData.worldUIIndex < 3)
					{
						WorldData nextWorldData = TableDataManager.instance.get_WorldDataForUIIndex( worldData.worldUIIndex + 1 );
						if( nextWorldData != null )
						{
							openStage = nextWorldData.minStageIndex - 1;
						}
						else
						{
							Debug.LogError("nextWorldData == null");
						}
					}
				}
			}
			else
			{
				Debug.LogError("worldData == null");
			}
		}
		else
		{
			Debug.LogError("newStageData == null");
		}
			
		if( (openStage+1) < _stageIndex )
		{
			return;
		}
		
		// Both inventory checks, first with true and then with false, must pass before the stage
		// is chosen.
		if(UserMain.instance.checkInventoryMax(true, PopupType.Choise))
		{
			if(UserMain.instance.checkInventoryMax(false, PopupType.Choise))
			{
					GameData.SelectStage = _stageIndex;
					GameData.SelectDungeonType = DungeonType.Normal;
					GameData.SelectStageType = stgType;
					UIManager.instance.addUIMenu( UI_InfoType.StageEnterUI, SoundIndex.menu_button_1 );
					worldMapCamera.set_Lock(true);
			}
		}
	}
	
	void backUI()
	{
		if(worldMapCamera != null)
		{
			worldMapCamera.set_Active(false);
		}
		else
		{
			Debug.LogError("worldMapCamera is NULL");
		}
		
		UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1 );
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame a pending tip popup is shown unless a tutorial is playing.
		if( BattleManager.instance.tipPopupType != TipPopupType.None )
		{
			if( !TutoManager.instance.TutoPlayCheck() )
			{
				BattleManager.instance.show_TipPoup();
			}
		}
	}
}
