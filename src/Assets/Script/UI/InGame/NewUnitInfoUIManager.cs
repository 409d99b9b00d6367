/*
 * Shows newly obtained units one at a time. BringIn resets the state to Init, and Update then
 * takes the first id from BattleManager's newUnitList, stores that unit's data in
 * GameData.selectUnitData and opens the unit info menu, leaving the state at Info. Update acts
 * only in Init and Next, so Info and End idle. Once the list is empty, the list is cleared and the
 * battle is ended through UIManager.
 */
using UnityEngine;

public class NewUnitInfoUIManager : UIBase 
{
	private enum UIState
	{
		Init,
		Info,
		Next,
		End,
	}

	private UIState uiState;

	#region virtual UI
	public override void BringIn()
	{
		base.BringIn();

		set_UIState (UIState.Init);
	}
	#endregion

	// Use this for initialization
	void Start () 
	{
		uiState = UIState.Init;
	}

	private void set_UIState(UIState _uiState)
	{
		uiState = _uiState;
	}

	// Update is called once per frame
	void Update () 
	{
		switch(uiState)
		{
		case UIState.Init:
			set_NewUnit();
			break;
		case UIState.Info:
			break;
		case UIState.Next:
			set_NewUnit();
			break;
		case UIState.End:
			break;
		}
	}

	// 新しいUnit情報獲得
	private void set_NewUnit()
	{
		// This also catches the case where the retry below has used up every remaining entry.
		if (BattleManager.instance.newUnitList.Count <= 0)
		{
			set_End ();
		}
		else
		{
			set_UIState( UIState.Info );

			Debug.Log ("[New Unit UniqueID]:" + BattleManager.instance.newUnitList[0] + "[New UnitName]:" + UserMain.instance.get_UnitData(BattleManager.instance.newUnitList[0]).unitName);

			GameData.selectUnitData = UserMain.instance.get_UnitData (BattleManager.instance.newUnitList [0]);

			// Removing the id before the null check lets the retry below move on to the next entry
			// instead of fetching the same one again.
			BattleManager.instance.newUnitList.RemoveAt (0);

			if(GameData.selectUnitData != null) 
			{
				UIManager.instance.addUIMenu ( UI_InfoType.Unit_InfoFresh , SoundIndex.menu_button_1);		
			}
			else// NewUnit情報を正常にゲットしてなければ
			{
				set_NewUnit(); // 再ゲット
			}
		}
	}

	private void set_End()
	{
		set_UIState (UIState.End);

		BattleManager.instance.newUnitList.Clear ();

		UIManager.instance.end_Battle ();
	}
}
