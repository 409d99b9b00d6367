// TitleManager's boot steps, in the order its setState switch runs them.
public enum TITLESTATE
{
	Init, VersionCheck, GameAgree, Login, KakaoGetProfile, KakaoFriendList, MemberLogin, ResourceLoad, LoadTableData, MemberQuit,
	GetServerTime, UserInfo_CubeList, UserInfo_MonList, UserInfoResult, GetFriendList, DeteConCheck, GetPostData,
	GetInviteReciveFriendList, GetMissionData, GetNotice, End,
}
