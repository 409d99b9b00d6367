// Hero list kinds and sorts (UnitUiManager, unit icons, hero book) and unit design kinds.
public enum UnitListType
{
	ModelList, IconList,
}

public enum UnitListState
{
}

public enum UnitSortKind
{
	Level, StarCnt,
}

public enum UnitItemType
{
	MyUnit, FriendUnit, TableUnit,
}

public enum UnitBookSortType
{
	RareUp, RareDown,
}

public enum DESIGN_KIND
{
	Light = 1,
}

public delegate void UnitBookIconClickDel(UnitBookIconObj _obj);
