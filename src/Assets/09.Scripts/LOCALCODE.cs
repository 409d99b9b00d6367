// Build locale (GameData.LocaleCode; its name is part of data file names such as "TextData_" + locale) and store ids (URLData.getMarketID).
public enum LOCALCODE
{
	KR, GALDAVIA, JPN,
}

public enum MARKET_TYPE
{
	MARKET_AMAZON = 4,
}
