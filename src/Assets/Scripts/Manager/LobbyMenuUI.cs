// The lobby screen (UI_InfoType.Lobby_Menu, K_UI/LobbyUI_3D): shown again, it puts the top bar back to its lobby kind.
public class LobbyMenuUI : UIBase
{
	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.Default);
	}
}
