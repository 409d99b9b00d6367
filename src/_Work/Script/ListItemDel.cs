// Click callbacks of the day-dungeon, event banner and bonus card list items.
public delegate void TouchDungeonSelectListItemDel(DayDungeonListItem _item);
public delegate void TouchEventListItemDel(EventListItem _item);
public delegate void GetItemDel(int _index);
