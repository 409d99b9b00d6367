// Goods kinds (server ItTp; value indexes TextData.UserPointText and TextData.PointIconName), goods-list fields and gacha kinds.
public enum MoneyType
{
	Cash = 1, Stamina, Game, ActPw, Friend, Unit_Ticket, Exp, Mon4Tk, Mon5Tk, Mon3NmTk, Mon4NmTk, Mon5NmTk,
	Cube_Ticket, BlkCo, Mon3Tk, TrsBox, BOSS_TK, DbExpBuf = 19, DbGoldBuf, Silver_Ticket, MAX,
}

public enum MoneyIndex
{
	ITEM_TYPE, ITEM_COUNT,
}

public enum GatchaKIND
{
	MONSTER_SILVER_BELL, MONSTER_GOLD_BELL, MONSTER_PREMIUM_BELL, MONSTER_BLACK_COIN, MONSTER_RARE_TICKET, MONSTER_UP, MONSTER_SUM, CUBE_UP,
}
