// The lobby screen (UI_InfoType.Lobby_Menu, K_UI/LobbyUI_3D): shown again, it puts the top bar back to its lobby kind and
// its bottom and sub menus back; its menu buttons (LobbyMenuBtn) open the world map, the daily dungeons, the arena and the raid
// with the calls of the help screen's go rows, and the guild with UIManager's guild button's (wired there in the JPN build only).
public class LobbyMenuUI : UIBase
{
	public tk2dUIItem btnWorldMap;
	public tk2dUIItem btnDungeon;
	public tk2dUIItem btnBattle;
	public tk2dUIItem btnRaid;
	public tk2dUIItem btnGuild;

	void Start()
	{
		btnWorldMap.OnClick += HelpListItem.worldMapUI;
		btnDungeon.OnClick += HelpListItem.DayDungeonUI;
		btnBattle.OnClick += HelpListItem.TouchEventBattle;
		btnRaid.OnClick += TouchRaid;
		btnGuild.OnClick += UIManager.instance.GuildBtn;
	}

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.Default);
		UIManager.instance.hide_BotBtn(false, false);
	}

	void TouchRaid()
	{
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.RaidEnterUI, SoundIndex.menu_button_1);
	}
}
