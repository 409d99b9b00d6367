// Mission kinds and types: a mission table idx is kind << 14 | type << 7 | n (MissionTable); MsnTp of GetMsnLst; mission screen tabs.
public enum MissionKind
{
	TOTAL, DATE,
}

public enum EventCodeType
{
	TotalMission, AppearDateMission, AllDateCon,
}

public enum MissionType
{
	PlayeLv, GetUnit_1, GetUnit_2, GetUnit_3, GetUnit_4, GetUnit_5, GetUnit_6, UnitLv, WorldClear, UnitEvolution, UnitLvCnt,
	EnchantLvCnt, FriendGift, Monster_Sum, BrkLmtCnt, MonRefCnt, SkillUp, ItemGet_1, ItemGet_2, ItemGet_3, ItemGet_4, ArtRefCnt,
	ArtRef, RankTotalWin, RankContinueWin, FriendCnt, Guild_SendGift, Guild_Point,
}

public enum DateMissionType
{
	Stage_Clear, Pvp_Play, TimeDungeon_Clear, Unit_LevelUp, Cube_LevelUp, ArtRefCnt, Friend_Gift, DateMission_AllClear,
}

public enum MissionUIKind
{
	DateMissionUi, TotalMissionUi, DogamMissionUi,
}

public enum MissionPopupState
{
	OPEN,
}
