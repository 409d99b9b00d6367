// Face icon of the battle HUD (GameUIControl.setFaceUIState).
public enum FaceUIState
{
	Init, Bomb, Win, Lose,
}
