// Shop table rows (TableData.SHOP). Columns: shop index, type (MoneyType of the goods: 1 cash, 2 stamina, 3 gold, 4/5 battle,
// 19/20 buff), product number, cash price, gold-bell price, base count, bonus count, count, event %, cash code, product type.
using System;
using System.Collections.Generic;

public class ShopData
{
	public enum ProductType { RankEvt = 1, TodaySale = 2 }

	public int Index;
	public int type;
	public int num;
	public int Cash;
	public int GoldBell;
	public int BaseCount;
	public int BonusCount;
	public int Count;
	public int EventPer;
	public int CashCode;
	public ProductType productType;
	public string productTextureURL;

	public ShopData(List<object> values)
	{
		int nIndex = 0;
		Index = Convert.ToInt32(values[nIndex++]);
		type = Convert.ToInt32(values[nIndex++]);
		num = Convert.ToInt32(values[nIndex++]);
		Cash = Convert.ToInt32(values[nIndex++]);
		GoldBell = Convert.ToInt32(values[nIndex++]);
		BaseCount = Convert.ToInt32(values[nIndex++]);
		BonusCount = Convert.ToInt32(values[nIndex++]);
		Count = Convert.ToInt32(values[nIndex++]);
		EventPer = Convert.ToInt32(values[nIndex++]);
		CashCode = Convert.ToInt32(values[nIndex++]);
		productType = (ProductType)Convert.ToInt32(values[nIndex++]);
	}

	// name of the goods: the money name of its type
	public string GetItemName()
	{
		return type >= 0 && type < TextData.UserPointText.Count ? TextData.UserPointText[type] : string.Empty;
	}
}
