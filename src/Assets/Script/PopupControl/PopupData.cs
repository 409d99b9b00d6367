// What a popup shows (PopupType flags, title, text, points) and the callback that gets the player's answer.
public enum PopUpUI { Normal, BigPop, InputPopup, AgreePopup, TipPopup, LevelUpPopUp, StageClearRewarPopUp, MaxLevelRewarPopUp, MissionSuccessPopup, DateConPopup, DayDayEventPopup, ImgUrlPopup, EventShopPopup, RankingChangePopup }

/// <summary>
/// Each value is its own bit, so types combine with |.
/// </summary>
[System.Flags]
public enum PopupType
{
	Notice = 1, Choise = 2, ImageTitle = 4, PointShow = 8, GetPointShow = 16, TopBGShow = 32, InviteNick = 64,
	Tip_UnitLv = 128, Tip_Cube = 256, Tip_Summon = 512, Tip_Evolution = 1024, Tip_Party = 2048, Tip_SummonSilver = 4096, Tip_SkillLevel = 8192
}

public enum PopResult { Yes, No, OK }

/// <summary>
/// PopupControl's OK, Yes and No buttons pass null as _param.
/// </summary>
public delegate void PopupResultDelegate(PopResult _result, object _param);
public delegate void PopupTextCheckReturn(bool _check);
public delegate void PopupTextCheckDel(string _text, PopupTextCheckReturn _del);

public class PopupData
{
	/// <summary>
	/// The full flag set as passed; popups read extra flags such as PointShow and TopBGShow from
	/// it.
	/// </summary>
	public PopupType oriType;
	public PopupType type;		// the buttons: Notice (OK) or Choise (Yes/No)
	public bool isImageTitle;
	public string title;
	public string text;
	public PopupResultDelegate resultDel;

	public MoneyType pointType;
	public int point;

	public string InputBoxDefaultText = string.Empty;
	public string OkImgName = string.Empty;
	public string YesImgName = string.Empty;
	public string NoImgName = string.Empty;
	public PopupTextCheckDel TextCheckDel;

	/// <summary>
	/// When set, MissionPopControl appends its info to the text.
	/// </summary>
	public UnitSetTable UnitSetData;
	/// <summary>
	/// RankingChangePopControl shows the rank-up art when true and the rank-down art when false.
	/// </summary>
	public bool UpFlag;

	/// <summary>
	/// The short forms make a Notice with no title; the first one also has no callback.
	/// </summary>
	public PopupData(string _text) : this(PopupType.Notice, null, _text, null) { }
	public PopupData(string _text, PopupResultDelegate _del) : this(PopupType.Notice, null, _text, _del) { }
	public PopupData(PopupType _type, string _text) : this(_type, null, _text, null) { }
	public PopupData(PopupType _type, string _title, string _text) : this(_type, _title, _text, null) { }
	public PopupData(PopupType _type, string _title, string _text, PopupResultDelegate _del)
	{
		oriType = _type;
		// Example: Choise|ImageTitle|PointShow (14) gives type 2 and an image title. Notice|Choise
		// gives type 3, which NormalPopControl does not treat as Choise, so it shows OK.
		type = _type & (PopupType.Notice | PopupType.Choise);
		isImageTitle = (_type & PopupType.ImageTitle) != 0;
		title = _title;
		text = _text;
		resultDel = _del;
	}
}
