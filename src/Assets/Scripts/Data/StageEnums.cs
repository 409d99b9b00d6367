// Dungeon and stage kinds of the stage tables (stage idx >> 13 is the dungeon type), stage modes and raid levels.
// 0 normal stage, 1 daily dungeon, 2 boss (sudden) dungeon (UserMain.set_ClearStage)
public enum DungeonType { Normal = 0, Daily = 1, Suddenly = 2, Raid = 3 }
// cast from NewStageData.mapAtt (an Att); the value names the sprite "EventDungeon_0" + (N + 1)
public enum DungeonAtt { }
public enum StageType { Normal, Boss, WorldBoss, Castle }
// GameData.SelectStageMode; 1 is the normal mode
public enum StageMode { HARD = 2, VERY_HARD = 3, TRIAL_OF_TOWER = 4 }
// EASY..HARD index DefineClass.RaidJoinLevelCut and the level buttons
public enum LEVEL { NONE = -1, EASY, NORMAL, HARD }
public delegate void StageEventDel(int stageIndex, StageType stageType);
