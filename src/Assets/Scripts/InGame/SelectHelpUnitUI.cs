// The help-unit choice before a stage (UI_InfoType.SelectHelpUnitUI, opened by DungeonEnterUI and KakaoStageClearUI's retry):
// the friends' and recommended players' units that can be called now; start sends StgStart and loads the battle.
using UnityEngine;
using System.Collections.Generic;

public class SelectHelpUnitUI : UIBase
{
	public tk2dUIItem backBtn;
	public tk2dUIItem startBtn;
	public tk2dUIItem[] helpBtn;
	public TextMesh[] helpText;

	/// <summary>
	/// Rebuilt on each BringIn; entry i belongs to helpBtn[i].
	/// </summary>
	List<FriendData> helpList = new List<FriendData>();
	FriendData selectFriend;

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_BotBtn(true);
		helpList.Clear();
		// Friends come first, leaving out the player's own id, then recommended players; either
		// kind needs a unit with tableID > 0 and isMonUseEnable.
		foreach (FriendData f in FriendManager.instance.get_FriendDataList())
			if (f.friendUserID != UserMain.instance.UserID && f.friendUnit != null && f.friendUnit.tableID > 0 && f.isMonUseEnable) helpList.Add(f);
		foreach (FriendData f in FriendManager.instance.recmFriendList)
			if (f.friendUnit != null && f.friendUnit.tableID > 0 && f.isMonUseEnable) helpList.Add(f);
		// Buttons past the list's end are hidden; a label is set only where helpText has that
		// index.
		for (int i = 0; i < helpBtn.Length; i++)
		{
			helpBtn[i].gameObject.SetActive(i < helpList.Count);
			if (i < helpList.Count && i < helpText.Length) helpText[i].text = helpList[i].nickName + " Lv." + helpList[i].friendUnit.level;
		}
	}

	void Start()
	{
		backBtn.OnClick += backBtnUI;
		startBtn.OnClick += startBtnUI;
		for (int i = 0; i < helpBtn.Length; i++) helpBtn[i].OnClickUIItem += helpBtnUI;
	}

	void helpBtnUI(tk2dUIItem item)
	{
		int index = System.Array.IndexOf(helpBtn, item);
		// Tapping the selected button again clears the choice.
		selectFriend = helpList[index] == selectFriend ? null : helpList[index];
	}

	void backBtnUI()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.BringIn_UI();
	}

	void startBtnUI()
	{
		// With no choice, the stage starts with no friend unit and sends 0 for frnIdx and frnID.
		GameData.friendUnitData = selectFriend != null ? selectFriend.friendUnit : null;
		int frnIdx = selectFriend != null ? selectFriend.idx : 0;
		int frnID = selectFriend != null ? selectFriend.friendUserID : 0;
		NetManager.instance.SendStageStart(GameData.SelectStage, frnIdx, GameData.SelectStageMode, frnID, (int)GameData.EnterPointType, stageStartRecive);
	}

	void stageStartRecive(Dictionary<string, object> data)
	{
		// When Main.stageStartRecive returns false, the screen stays open and nothing below runs.
		if (Main.instance.stageStartRecive(data))
		{
			if (selectFriend != null)
			{
				// A friend with idx 0 goes to AddCoolRandFriend; any other calls useFriendUnit.
				if (selectFriend.idx == 0) FriendManager.instance.AddCoolRandFriend(selectFriend);
				else selectFriend.useFriendUnit();
			}
			UIManager.instance.showLoading(true);
			// The dungeon type is the stage index >> 13: stage 105 gives 0 (normal) and is saved
			// as the last normal stage, while 8193 gives 1 (daily) and is not.
			if (GameData.SelectStage >> 13 == 0)
			{
				GameData.lastNormalStageIndex = GameData.SelectStage;
			}
			UIManager.instance.Dismiss_UI();
			Main.instance.set_State(MainState.LoadGame);
		}
	}
}
