// States and results of a battle (BattleManager), its speed (TimeManager), camera, castle map and reward screens.
// InGameUI updates only after Ready (battleState <= Ready)
public enum BattleState
{
	ReleaseBattle, LoadUnit, Init, Story, Ready, Start, Battle, BossEffect, RunMainCharSkill, DropItem, GetItem, Clear, Win, Lose, ContinueBattle,
	LoadUserBattleUnit, InitUserBattle, RoundStart, UserBattle, UserBattleWin, UserBattleLose,
	LoadRaidBattleUnit, InitRaidBattle, RaidStart, RaidBattle, RaidBattleWin, RaidBattleLose, RaidBattleResult,
}
public enum BattleResult { None, Win, Lose }
// the arena's WinFlg (quitting sends 0)
public enum BattleCode { Lose = 0, Win = 1 }
public enum GameType { Normal, Hard, UserBattle }
// Normal is 0 (InGameUI compares the state with 0)
public enum TimeState { Normal, Double, Slow, SlowDouble, SkillPause, GamePause, HeroSkill, DoubleHeroSkill, RaidEnd }
public enum MainCameraState { None, UnitSkillRun, MainCharSkillRun, ShowForeGround }
public enum BossEffectType { Normal, Scale }
public enum MapType { Circle, Rect }
// the drop columns of the wave and goblin rows, in order
public enum DropType { CUBE, GOLD, UNIT, MATUNIT }
// the value names the texture "TipTexture/Tip_N"
public enum TipPopupType { None, LevelUp, Cube, Summon, Evolution, Party, SummonSilver, SkillLevel }
public enum DiceState { None, Win, Lose }
// GameData.recentlyCardList: 1 "R", 2 "B", 3 none
public enum CardColor { Red = 1, Blue = 2 }
