// Screen that a help entry's "go" button opens (HelpData "UIType").
public enum HelpType
{
	None, Empty, Unit, Item, Mission, Shop, RankBattle, EventDungeon, Friend, StoryMode, EtcShop,
}
