/*
 * Runs the post-battle result sequence as a state machine. Start enters ZoomOut, and Update
 * dispatches on uiState each frame. The GetItem phase has its own Init, Run and End sub-states.
 * ZoomOut waits for the main camera to go idle, then either ends at once or sends every collected
 * item flying to its HUD icon. set_End closes this UI and passes the outcome to BattleManager.
 */
using UnityEngine;

public class BattleResultGetItem : UIBase
{
	enum BattleResultUIState {
		Init,
		ZoomOut,
		GetItem,
	}

	enum BattleResultUIAniState {
		Init,
		Run,
		End,
	}

	BattleResultUIState uiState;
	BattleResultUIAniState uiAniState;

	float getItemTotalRunTime = 1.0f;
	float sliceTime;

	Vector3 moveCameraPos;
	Vector3 startPos;

	FollowTrackingCamera moveCamera;

	/// <summary>
	/// Changing the main state always rewinds the sub-state to Init, so the next update_GetItem
	/// call performs the flight setup.
	/// </summary>
	void set_UIState(BattleResultUIState _uiState){
		uiState = _uiState;
		uiAniState = BattleResultUIAniState.Init;
	}

	void set_UIAniState(BattleResultUIAniState _aniState){
		uiAniState = _aniState;
	}

	// Use this for initialization
	void Start () {
		set_UIState(BattleResultUIState.ZoomOut);

		CameraManager.instance.showForeGround();
	}
	
	// Update is called once per frame
	void Update () {
		switch(uiState){
		case BattleResultUIState.ZoomOut:
			update_ZoomOut();
			break;
		case BattleResultUIState.GetItem:
			update_GetItem();
			break;
		}
	}

	void update_ZoomOut(){
		if( CameraManager.instance.mainCameraState == MainCameraState.None)
		{
			if(BattleManager.instance.battleResult == BattleResult.Lose || InGameItemManager.instance.itemList.Count <= 0){
				set_End();
			}
			else{
				set_UIState(BattleResultUIState.GetItem);
			}
		}
	}

	void update_GetItem(){
		if(uiAniState == BattleResultUIAniState.Init){
			int getItemCount = InGameItemManager.instance.itemList.Count;

			// Fewer than five items share 0.5 s instead of 1.0 s. The count is at least 1 here
			// because ZoomOut ends on an empty list. With 4 items each slice is 0.125 s, giving
			// delays of 0, 0.125, 0.25 and 0.375; with 10 items each slice is 0.1 s.
			if(getItemCount<5)
			{
				getItemTotalRunTime = 0.5f;
			}

			sliceTime = getItemTotalRunTime / getItemCount;
			int i=0;
			// The HUD icon is projected from the GUI camera's viewport into main-camera world
			// space at depth 50, so items fly toward where the icon appears on screen.
			Vector3 goldTargetPos = CameraManager.instance.GUICamera.WorldToViewportPoint(UIManager.instance.m_pGameUI.getItemIconPos(ItemType.Gold));
			goldTargetPos = CameraManager.instance.mainCamera.ViewportToWorldPoint(new Vector3(goldTargetPos.x, goldTargetPos.y, 50.0f));

			Vector3 unitTargetPos = CameraManager.instance.GUICamera.WorldToViewportPoint(UIManager.instance.m_pGameUI.getItemIconPos(ItemType.Unit));
			unitTargetPos = CameraManager.instance.mainCamera.ViewportToWorldPoint(new Vector3(unitTargetPos.x, unitTargetPos.y, 50.0f));

			foreach (InGameItemControl itemContrl in InGameItemManager.instance.itemList) {
				itemContrl.move_UIIcon(sliceTime * i, (itemContrl.itemData.itemType == ItemType.Gold) ? goldTargetPos : unitTargetPos );
				i++;
			}

			set_UIAniState(BattleResultUIAniState.Run);
		}
		else if(uiAniState == BattleResultUIAniState.Run){
			// The sequence finishes only after the shared item list has been emptied elsewhere.
			if(InGameItemManager.instance.itemList.Count<=0){
				set_UIAniState(BattleResultUIAniState.End);
			}
		}
		else if(uiAniState == BattleResultUIAniState.End){
			set_End();
		}
	}

	void set_End(){
		UIManager.instance.release_UI (SoundIndex.NONE);

		// Any result other than Win, including the Lose path from ZoomOut, maps to
		// BattleState.Lose.
		if (BattleManager.instance.battleResult == BattleResult.Win) {
			BattleManager.instance.set_BattleState (BattleState.Clear);
		} else {
			BattleManager.instance.set_BattleState (BattleState.Lose);
		}
	}
}
