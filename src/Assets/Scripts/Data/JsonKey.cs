/*
 * Collects the string keys used to read fields of server replies and other JSON data, so callers
 * such as MissionData pass JsonKey.ResultCode or JsonKey.Gold to JsonDecode instead of literals.
 * Every member is a const string, so each value is copied into the calling code at compile time
 * and this class holds no state. Most values equal their member names, but several members carry a
 * different value and some values are shared by two members.
 */
using UnityEngine;

public class JsonKey
{
	/// <summary>
	/// Each value is the literal key matched against the data. Editing a value changes which field
	/// every caller reads, while renaming a member only breaks compilation of its callers.
	/// </summary>
	public const string GetBaseURL = "GetBaseURL";
	public const string Socket = "Socket";
	/// <summary>
	/// result_code and ResultCode are separate keys: a dictionary using the default string comparer
	/// treats their different spelling and case as different entries.
	/// </summary>
	public const string result_code = "result_code";
	public const string result_data = "result_data";
	public const string message = "message";
	public const string ResultCode = "ResultCode";
	public const string Col = "Col";
	public const string Data = "Data";
	public const string Status = "Status";
	public const string is_app_member = "is_app_member";
	public const string message_allowed = "message_allowed";
	public const string user_key = "user_key";
	public const string profile_image_url = "profile_image_url";
	public const string name = "name";
	public const string member_count = "member_count";
	public const string is_school_band = "is_school_band";
	public const string is_guild_band = "is_guild_band";
	public const string cover_image_url = "cover_image_url";
	public const string band_key = "band_key";
	public const string members = "members";
	public const string bands = "bands";
	public const string members_of_bands = "members_of_bands";
	public const string page_info = "page_info";

	/// <summary>
	/// Keys from here on use short upper-camel spellings, and callers must pass the exact case
	/// shown.
	/// </summary>
	public const string ServerTime = "ServerTime";

	public const string UserID	= "UserID";
	public const string SessionID = "SessionID";

	/// <summary>
	/// ItTp and ItNum are used as separate keys; ItTp_ItIdx further down contains ItTp's text but
	/// is a different key.
	/// </summary>
	public const string ItTp = "ItTp";
	public const string ItNum = "ItNum";

	public const string GoodLst = "GoodLst";
	public const string Day20Rwd = "Day20Rwd";

	public const string UserInfo = "UserInfo";
	public const string NkNm = "NkNm";
	public const string UserLv = "UserLv";
	public const string UserExp = "UserExp";
	public const string KdmIdx = "KdmIdx";
	public const string StgIdx = "StgIdx";
	public const string MonMaxNum = "MonMaxNum";
	public const string ArtMaxNum = "ArtMaxNum";
	public const string ActPw = "ActPw";
	public const string MonPtIdx = "MonPtIdx";
	public const string PtMemIdx = "PtMemIdx";
	public const string Gold = "Gold";
	/// <summary>
	/// MissionData.ReceiveMissionReward reads GoBell, SwBell, Gold, ActPw, SvBell, MonTk and BlkCo
	/// from a reward reply with these keys.
	/// </summary>
	public const string SvBellTk = "SvBellTk";
	public const string GoBell = "GoBell";
	public const string SvBell = "SvBell";
	public const string SwBell = "SwBell";
	public const string BlkCo = "BlkCo";
	public const string AdBlkCo = "AdBlkCo";
	public const string ItLst = "ItLst";
	public const string TermTm = "TermTm";
	public const string DbExpBufTm = "DbExpBufTm";
	public const string DbGoldBufTm = "DbGoldBufTm";

	public const string NewUserRwd = "NewUserRwd";

	public const string RwdMsnLst = "RwdMsnLst";
	public const string FrnMaxNum = "FrnMaxNum";
	public const string ArtAdNum	= "ArtAdNum";
	public const string AdSvBell	= "AdSvBell";

	public const string POGIdx		= "POGIdx";
	public const string MonTk	= "MonTk";
	public const string ArtTk	= "ArtTk";
	public const string DwMonCnt = "DwMonCnt";
	public const string PFlg = "PFlg";

	/// <summary>
	/// These values are SwBell and ActPw followed by a lowercase suffix, and a lookup with any
	/// other casing does not match.
	/// </summary>
	public const string SwBellatime = "SwBellatime";
	public const string ActPwatime = "ActPwatime";

	public const string PartyLst = "PartyLst";
	/// <summary>
	/// Only five numbered keys, Mon1Idx through Mon5Idx, are defined. None of them is built from a
	/// number in this class, so a sixth would need its own constant.
	/// </summary>
	public const string Mon1Idx = "Mon1Idx";
	public const string Mon2Idx = "Mon2Idx";
	public const string Mon3Idx = "Mon3Idx";
	public const string Mon4Idx = "Mon4Idx";
	public const string Mon5Idx = "Mon5Idx";
	public const string MonMainPtIdx = "MonMainPtIdx";
	/// <summary>
	/// The Lst suffix appears on many keys here, such as MonLst and ArtLst, and each is a separate
	/// field name. None is built by adding the suffix at run time within this class.
	/// </summary>
	public const string MonLst = "MonLst";
	public const string RwdMonLst = "RwdMonLst";
	public const string MonSlotIdx = "MonSlotIdx";
	public const string MonIdx = "MonIdx";
	public const string MonLv = "MonLv";
	public const string MonExp = "MonExp";
	public const string AdMonExp	= "AdMonExp";
	public const string GTIdx		= "GTIdx";
	public const string SkLv		= "SkLv";
	public const string MaxInsArtNum = "MaxInsArtNum";
	public const string EctSellFlg = "EctSellFlg";

	public const string MonRefCnt = "MonRefCnt";
	public const string BrkLmtCnt = "BrkLmtCnt";
	public const string MonArtSlotIdx = "MonArtSlotIdx";
	public const string AdMonRefR = "AdMonRefR";

	public const string ActPwGiftAftCallTm = "ActPwGiftAftCallTm";

	public const string PlayTm = "PlayTm";

	public const string ArtInfo = "ArtInfo";
	public const string ArtLst = "ArtLst";
	public const string ArtIdx = "ArtIdx";
	public const string ArtNum = "ArtNum";
	public const string ArtCls = "ArtCls";
	public const string ArtOptNum = "ArtOptNum";
	public const string AdAbt		= "AdAbt";
	public const string ArtRef		= "ArtRef";
	public const string ArtRefFlg		= "ArtRefFlg";
	public const string GetItem	= "GetItem";

	public const string MonLvUpCri = "MonLvUpCri";
	public const string RefFlg = "RefFlg";

	public const string MtrMonLst = "MtrMonLst";
	public const string EvSucc = "EvSucc";

	public const string DbFlg = "DbFlg";

	public const string ComStgLst = "ComStgLst";

	public const string BossMon = "BossMon";

	/// <summary>
	/// From here some member names differ from their values. DropGold is "DrGo", DropMonIdx is
	/// "DrMonIdx" and DropMatIdx is "DrMonMtrIdx", the same strings as DrGo, DrMonIdx and
	/// DrMonMtrIdx below, so either name reads the same field.
	/// </summary>
	public const string DropGold = "DrGo";
	public const string DropMonIdx = "DrMonIdx";
	public const string DropMatIdx = "DrMonMtrIdx";
	public const string DrBlkCo = "DrBlkCo";

	/// <summary>
	/// DropCubeIdx holds "DrArt", the same value as DrArt further down.
	/// </summary>
	public const string DropCubeIdx = "DrArt";

	public const string ArtSlotIdx = "ArtSlotIdx";
	/// <summary>
	/// The eight option keys, ArtOpt0Val to ArtOpt7Val, are numbered from 0, unlike Art1Idx to
	/// Art5Idx, which start at 1.
	/// </summary>
	public const string ArtOpt0Val = "ArtOpt0Val";
	public const string ArtOpt1Val = "ArtOpt1Val";
	public const string ArtOpt2Val = "ArtOpt2Val";
	public const string ArtOpt3Val = "ArtOpt3Val";
	public const string ArtOpt4Val = "ArtOpt4Val";
	public const string ArtOpt5Val = "ArtOpt5Val";
	public const string ArtOpt6Val = "ArtOpt6Val";
	public const string ArtOpt7Val = "ArtOpt7Val";

	/// <summary>
	/// GoblinIdx holds "GoMon", and GoblinDropList holds "DrLst", the same value as DrLst below.
	/// </summary>
	public const string GoblinIdx = "GoMon";
	public const string GoblinDropList = "DrLst";

	/// <summary>
	/// WaveList holds "WvLst" rather than its member name.
	/// </summary>
	public const string WaveList = "WvLst";
	public const string BossDr = "BossDr";

	public const string RdChoList = "RdChoList";

	public const string AdGoBell = "AdGoBell";

	/// <summary>
	/// DrLst repeats the value of GoblinDropList. Changing one without the other makes the two
	/// names read different fields.
	/// </summary>
	public const string DrLst = "DrLst";
	public const string DrMonLst = "DrMonLst";
	public const string DrArtLst = "DrArtLst";
	public const string DrGo = "DrGo";
	public const string DrMonIdx = "DrMonIdx";
	public const string DrMonMtrIdx = "DrMonMtrIdx";
	public const string DrArt = "DrArt";

	public const string ClsTm = "ClsTm";
	public const string StgLst = "StgLst";

	public const string NextRnTm = "NextRnTm";

	public const string WrdBuf = "WrdBuf";

	public const string MonSkLv = "MonSkLv";

	public const string MonRef = "MonRef";

	public const string Item = "Item";

	public const string Charge = "Charge";

	/// <summary>
	/// These lowercase keys are matched case-sensitively under default string comparison, so result
	/// does not match a field spelled with different case.
	/// </summary>
	public const string result = "result";
	public const string signature = "signature";

	public const string Event_Etime = "Event_Etime";

	public const string MonBuyLst = "MonBuyLst";

	public const string response = "response";
	public const string orderGuid = "orderGuid";
	public const string orderStartToken = "orderStartToken";

	public const string PostLst = "PostLst";
	public const string GbPstIdx = "GbPstIdx";
	public const string SndUserID = "SndUserID";
	public const string SndNkNm = "SndNkNm";
	public const string PstPasIdx = "PstPasIdx";
	public const string GetFlg = "GetFlg";
	public const string mtime = "mtime";
	public const string ctime = "ctime";

	public const string MsnLst = "MsnLst";
	public const string MsnIdx = "MsnIdx";
	public const string ExeCnt = "ExeCnt";
	public const string Complete = "Complete";

	public const string MonBkLst = "MonBkLst";

	public const string NextMsnIdx = "NextMsnIdx";

	public const string ItInfoLst = "ItInfoLst";

	public const string PstFlg = "PstFlg";

	//도감
	public const string MonBkIdx = "MonBkIdx";

	//길드
	public const string GudRk = "GudRk";
	public const string GudRkLst = "GudRkLst";
	public const string GudInfo = "GudInfo";
	public const string GudIdx = "GudIdx";
	public const string BandID = "BandID";
	public const string GudNm = "GudNm";
	public const string GudDec = "GudDec";
	public const string GudMemNum = "GudMemNum";
	public const string SctFlg = "SctFlg";
	public const string GudURL = "GudURL";

	public const string GudLst = "GudLst";
	public const string GudMemLst = "GudMemLst";
	public const string GudRkInfo = "GudRkInfo";
	public const string GudMemIdx = "GudMemIdx";
	public const string MemLv = "MemLv";
	public const string MemURL = "MemURL";

	public const string GudLoginCnt = "GudLoginCnt";

	public const string RwdMsnIdx = "RwdMsnIdx";
	public const string LoginFlg = "LoginFlg";

	public const string NextRwdSwBell ="NextRwdSwBell";
	public const string NextRwdGlCnt = "NextRwdGlCnt";

	public const string GudAP = "GudAP";
	public const string GudAPRk = "GudAPRk";
	public const string OldGudAPRk = "OldGudAPRk";

	public const string RwdTm = "RwdTm";
	public const string MaxMemNum = "MaxMemNum";
	public const string BtGudAPRk = "BtGudAPRk";

	public const string Rn = "Rn";

	/// <summary>
	/// Art1Idx to Art5Idx are numbered from 1, like Mon1Idx to Mon5Idx.
	/// </summary>
	public const string Art1Idx = "Art1Idx";
	public const string Art2Idx = "Art2Idx";
	public const string Art3Idx = "Art3Idx";
	public const string Art4Idx = "Art4Idx";
	public const string Art5Idx = "Art5Idx";

	public const string UserURL = "UserURL";
	public const string CallMonTm = "CallMonTm";
	public const string SwBellTm = "SwBellTm";

	public const string GudLogin = "GudLogin";
	public const string WinRn = "WinRn";
	public const string LoseRn = "LoseRn";
	public const string WinAdRn = "WinAdRn";
	public const string PtnLv = "PtnLv";
	public const string PtnNkNm = "PtnNkNm";
	public const string PtnURL = "PtnURL";
	public const string PtnRn = "PtnRn";
	public const string PtnID = "PtnID";
	public const string ScvWin = "ScvWin";

	//랭킹
	public const string RrtFlg = "RrtFlg";
	public const string SsnIdx = "SsnIdx";
	public const string FinRk = "FinRk";
	public const string RkCls = "RkCls";
	/// <summary>
	/// The underscore is part of this single key's value.
	/// </summary>
	public const string ItTp_ItIdx = "ItTp_ItIdx"; 	//UserRkLst 간간지용
	public const string UserRkLst = "UserRkLst";
	public const string RkGr = "RkGr";
	public const string FinSec = "FinSec";
	public const string RkSsn = "RkSsn";
	public const string AdRn = "AdRn";
	public const string AdScvRn = "AdScvRn";
	public const string RkHis = "RkHis";
	public const string WinFlg = "WinFlg";

	//무료던전 관련
	public const string BoDgnTk = "BoDgnTk";

	/// <summary>
	/// Stage_no and Img_no mix upper case with an underscore, and each must be passed exactly as
	/// written.
	/// </summary>
	public const string Stage_no = "Stage_no";
	public const string Img_no = "Img_no";
	public const string Text = "Text";
	public const string PstgCnt = "PstgCnt";
	public const string PstgStats = "PstgStats";
	public const string PstgImgURL = "PstgImgURL";
	public const string PstgMax = "PstgMax";
	public const string EvtShopImgLst = "EvtShopImgLst";
	public const string PostingKey = "PostingKey";

	public const string EventShop = "EventShop";

	public const string Kind = "Kind";

	/// <summary>
	/// These keys are lowercase or snake_case like the first group, and are matched exactly as
	/// written.
	/// </summary>
	public const string quota = "quota";
	public const string invite = "invite";
	public const string post = "post";
	public const string total = "total";
	public const string expired_in = "expired_in";
	public const string remaining = "remaining";
	public const string page_size = "page_size";
	public const string page = "page";
	public const string IvtGame = "IvtGame";
	public const string FrnLst = "FrnLst";
	public const string IvtGameLst = "IvtGameLst";
	public const string IvtLst = "IvtLst";
	public const string FrnID = "FrnID";
	public const string FrnLv = "FrnLv";
	public const string MonFP = "MonFP";
	public const string FrnNkNm = "FrnNkNm";
	public const string FrnIdx = "FrnIdx";
	public const string KakaoID = "KakaoID";
	public const string RecmFrnLst = "RecmFrnLst";
	public const string KaKaoMsgFlg = "KaKaoMsgFlg";
	public const string MonAftCallTm = "MonAftCallTm";
	public const string GiftAftCallTm = "GiftAftCallTm";
	public const string LastTm = "LastTm";

	// 랭킹
	public const string MonFPRkLst = "MonFPRkLst";
	public const string RnRkLst = "RnRkLst";
	public const string MyRank = "MyRank";

	// 이벤트 상점
	public const string UpTm = "UpTm";
	public const string Type = "Type";
	public const string Idx = "Idx"; // 다른곳에도 씀 그냥쓰세요 ㅡㅡ
	public const string Title = "Title";
	public const string UIType = "UIType";
	public const string Payment_Nstore = "Payment_Nstore";

	/// <summary>
	/// EventShopLst differs from EventShop only by its suffix, and the two name different fields.
	/// </summary>
	public const string EventShopLst = "EventShopLst";
}
