// Week day bits of a day dungeon's open days (DungeonData.weekDayType).
public enum DayWeek
{
	Monday = 1, Tuesday = 2, Wednesday = 4, Thursday = 8, Friday = 16, Saturday = 32, Sunday = 64,
}
