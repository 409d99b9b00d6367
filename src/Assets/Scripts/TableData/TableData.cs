// Table ids of the table download (TitleManager asks ids 1..21 in order, 20 not for GALDAVIA; the reply of 21 ends it;
// 21 has no parser here), and the test switches.
public class TableData
{
	public const int UNITGROUP = 1;
	public const int UNIT = 2;
	public const int UNITREF = 3;
	public const int UNITEXP = 4;
	public const int STAR = 5;
	public const int SKILL = 6;
	public const int SKILLEFFECT = 7;
	public const int SKILLPRICE = 8;
	public const int USERLV = 9;
	public const int SHOP = 10;
	public const int STAGE = 11;
	public const int MISSION = 12;
	public const int SET = 13;
	public const int STAGEWORLD = 14;
	public const int UNITEVOLUTION = 15;
	public const int MAINCHARACTOR = 16;
	public const int EQUIPMENT = 17;
	public const int EQUIPMENT_UPGRADE = 18;
	public const int GUILD_MARK = 19;
	public const int POST_MESSAGE = 20;
}

public class TestSetting
{
	public static bool bTest = false;
	public static bool bRaidTest = false;
	public static bool bStageEndHeal = false;
}
