// Friend screen tabs and list delegates, friend and ranking sort kinds.
public enum FriendTap
{
	Find = 1, Recive, MyFriend,		// 0: the Kakao invite tab (FriednInviteWindow)
}

public enum FriendSortType
{
	BattlePoint,
}

public enum RankType
{
	TotalBattle, ARank, BRank, CRank,
}

public delegate void friendListItemEventDel(FriendListItem _item, PopResult _result);
public delegate void TouchListItemSelectDel();
public delegate void FriendUnitListItemSelectDel(FriendUnitListItem _item);
