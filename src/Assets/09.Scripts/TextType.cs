// TextData list of a text row: the row's IDX >> 7 (TextData.LoadTextData).
public enum TextType
{
	loadingMent, AITypeText, UserPointText, GlovalText, PopUpText, ShopText, PostText, MissionText, TitleText, NetErrText, UnitUI,
	BattleText, CompleteTimeText, unitStatInfoTitle, itemGradeName, itemClassName, itemMainAttName, itemOptionName, RankText,
	FriendText, UnitBaseStaText,
}
