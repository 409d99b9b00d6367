// Item inventory and item icon kinds, sorts and delegates.
public enum ItemInvenType
{
	Upgrade, Composite, Inventory, Sell,
}

public enum ItemInfoType
{
	ItemInventoryUI, SetItemUI, FriendViewUI,
}

public enum CheckImgType
{
	OutLine, Check, SelectText,
}

public enum SortKind
{
	All, Raid, Normal,
}

public enum SortType
{
	Lv,
}

public delegate void ItemIconClickDel(ItemIconObj _obj);
public delegate void ItemInvenPageChangeDel(int _prevIndex, int _index);
