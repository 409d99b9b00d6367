// Server requests (URL = {WebServerURL}/{URLData.categoryName[value/100]}/{name}/), JSON keys and the reply callback of NetManager.
using System.Collections.Generic;

/// <summary>
/// Gets the reply's JSON object as a dictionary of key to value.
/// </summary>
public delegate void netReciveDataDel(Dictionary<string, object> _data);

/// <summary>
/// Each group starts at a multiple of 100, and value / 100 picks its category name; later members
/// count up by one. Example: SetMemberLogin is 302, which gives categoryName[3]. Inserting a member
/// shifts the values after it in that group, and a group of more than 100 members would reach the
/// next category's range.
/// </summary>
public enum NetRequest
{
	// DRF
	GetVersion = 100, GetNotice, GetReferenceDB, GetAgree, GetBanner, GetServerTime,
	// Info
	GetUserInfo = 200, GetMonLst, GetArtLst, GetItLst,
	// Member
	SetMemberJoin = 300, SetMemJoin, SetMemberLogin, SetMemLogin, SetBandID, ChkGuestID, ChkPlatForm, SetMemberQuit, SetMemberRecomm, HeartBeat,
	// User
	SetCharacter = 400, SetUserInfo, SetParties, GetPostLst, GetPostRecv, GetPostRecvAll, GetMsnLst, GetMissionReward, GetMissionItem,
	/// <summary>
	/// These continue the User group: GetMonBookLst is 409 and SetReplyReward is 413.
	/// </summary>
	GetMonBookLst, GetMonBookReward, ChgMonBkIdx, GetCooponReward, SetReplyReward,
	// Inven
	ChgMonArtLst = 500, ArtRef, ArtSnts, ArtEv, SaleItem, MonRef, MonSnts, MonEv, BrkLmt, MonSkLvUp, MonSft, ExtBag, MonExpUp,
	// Game
	Adv = 600, GetDgnLst, StgStart, ChkDgnItTp, StgCtn, StgEnd, ComStgRwd, RdCho, OneMoreRwd, OpenKdm, StgSavView, StgGudSavView, StgGudMemSavView,
	// Shop
	DrawItem = 700, DrawGaugeMon, Draw10Mon, DrawEventItem, BuyItem, BuySwBell, MonBuyLst, MonBuy, BuyMonExp, GetEvtShopImg,
	// Payment
	ChkStartToken = 800,
	// Rank
	Enter = 900, RkStart, RkEnd, RkNt, RkHIs, RrtScvWin, GetMonParties, RnRkLst, MonFPRkLst,
	// Guild
	CreateGud = 1000, GudMemJoin, GudMemOut, GudForceMemOut, GetGudLst, GetGudMembers, SetGud, Present, InviteGudMem, InviteAccept, GudLogin, ChkGudLogin, GetGudRkLst,
	// Friend
	FrnLst = 1100, IvtFrnMem, IvtFrnRps, IvtFrnLst, FrnPresent, FrnSearch, DelFrn, RecmFrnLst, IvtGameLst, InviteGame,
}

/// <summary>
/// PacketForm turns each key into its JSON string through URLData.getKey.
/// </summary>
public enum NetJsonKey
{
	AD_Key, APushFlg, Accept, AllLive, ArtIdx, ArtLst, ArtSlotIdx, ArtSlotLst, BandID, BlueORRead, Bonus, CDN, ChMonPtIdx, CpNum,
	Data, Day20Rwd, Dmg, EctSellFlg, ErrCode, FrnID, FrnIdx, GbPstIdx, GoMonIdx, GudDec, GudIdx, GudMemIdx, GudNm, GudURL, GuestID,
	ItLst, ItTp, ItTp_ItIdx, Item, ItemIdx, KaKaoID, KaKaoLst, KakaoMsgFlg, Market, MktUrl, MonBkIdx, MonIdx, MonPtIdx, MonPtIdx1,
	MonPtIdx2, MonPtIdx3, MonSlotIdx, MonSlotLst, MsnIdx, MsnTp, MtrArtLst, MtrArtSlotIdx, MtrMonSlotIdx, MtrMonSlotLst, NickName,
	NkNm, NoticeCnt, NoticeLst, PNID, PostLst, PtnID, RdChoCnt, RecmNkNm, RefMtrMonSlotIdx, Result, ResultCode, RkCls, RpsFlg,
	SPushFlg, SctFlg, Seq, SessionID, Signature, StgClr, StgIdx, StgMd, TableId, Tuto_AdKey, UseTp, UserID, UserURL, UserURLFlg,
	Version, WinFlg, access_token, key, user_type,
}
