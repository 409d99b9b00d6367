/*
 * Runs the three tab buttons and the close button at the bottom of the mission screen. Each tab
 * touch asks UIMissionList to switch to its kind unless that tab is already selected; SetSelect
 * swaps the on and off sprites of the old and new tab, and ResetMissionCnt shows a count badge on
 * each tab with clearable missions. The close button releases the screen, then either ends the
 * bring-in state or opens the lobby menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionUiBottom : MonoBehaviour {

	public List<tk2dUIItem> TouchListItem;
	public List<tk2dSlicedSprite> BackMenuUI;
	public List<tk2dSprite> TextMenuUI;
	public List<TextMesh> BtnCountText;
	public tk2dUIItem		MenuOutUI;

	/// <summary>
	/// -1 means no tab is selected yet, so the first SetSelect has no previous tab to turn off.
	/// </summary>
	private int	SelectIndex = -1;

	// Use this for initialization
	void Start () {
		MenuOutUI.OnClick += TouchMenuOut;
		TouchListItem [0].OnClick += TouchMenu_1;
		TouchListItem [1].OnClick += TouchMenu_2;
		TouchListItem [2].OnClick += TouchMenu_3;
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetSelect(int _index)
	{
		if (SelectIndex == _index)
			return;

		if (SelectIndex >= 0) {
			BackMenuUI [SelectIndex].SetSprite ("Button_117X87_01_off");
			// Text sprites are numbered from 4: tab 0 uses Mission_Text_04, tab 2 Mission_Text_06.
			TextMenuUI [SelectIndex].SetSprite (string.Format ("Mission_Text_0{0}_off", 4 + SelectIndex));
		}

		BackMenuUI [_index].SetSprite ("Button_117X87_01_on");
		TextMenuUI [_index].SetSprite (string.Format ("Mission_Text_0{0}_on", 4 + _index));

		SelectIndex = _index;
	}
	
	public void ResetMissionCnt()
	{
		int _dateMissionCnt = MissionManager.instance.DateMissionClearCount ();
		
		// The badge is the text's parent and is hidden when its count is zero.
		BtnCountText [0].transform.parent.gameObject.SetActive (_dateMissionCnt > 0);
		BtnCountText [0].text = _dateMissionCnt.ToString();
		
		int _totalCnt = MissionManager.instance.TotalMissionClearCount ();
		
		BtnCountText [1].transform.parent.gameObject.SetActive (_totalCnt > 0);
		BtnCountText [1].text = _totalCnt.ToString();


		int _bookCnt = MissionManager.instance.bookClearCount ();
		
		BtnCountText [2].transform.parent.gameObject.SetActive (_bookCnt > 0);
		BtnCountText [2].text = _bookCnt.ToString();

	}

	void TouchMenu_1()
	{
		
		if (SelectIndex == 0)
			return;
		
		UIMissionList.instance.SetSelectIndex (MissionUIKind.DateMissionUi);
	}

	void TouchMenu_2()
	{
		if (SelectIndex == 1)
			return;

		UIMissionList.instance.SetSelectIndex (MissionUIKind.TotalMissionUi);
	}

	void TouchMenu_3()
	{
		
		if (SelectIndex == 2)
			return;
		
		UIMissionList.instance.SetSelectIndex (MissionUIKind.DogamMissionUi);
	}

	void TouchMenuOut()
	{
		UIManager.instance.release_UI (SoundIndex.menu_button_1);
		if (UIManager.instance.BringIn_Check ()) {
			UIManager.instance.BringIn_UI (false);
		} else {
			UIManager.instance.newUIMenu (UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
		}

	}
}
