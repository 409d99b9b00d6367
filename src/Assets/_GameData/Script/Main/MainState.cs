// Main's game state; the battle states come after Menu (callers compare with > Menu).
public enum MainState
{
	Init, Title, Menu, LoadGame, LoadIntroBattle, Game, LoadUserBattle, UserBattle, LoadRaidBattle, RaidBattle,
}
