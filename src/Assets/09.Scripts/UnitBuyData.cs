/*
 * Wraps one purchasable unit entry: the constructor unpacks a five-element list into a unit index
 * and four price fields, then creates a UnitData for that unit index. Price and moneyType scan the
 * price fields in the same fixed order, so they report the amount and currency of the same field.
 */
using UnityEngine;
using System.Collections.Generic;
using Json = MiniJSON.Json;

public class UnitBuyData
{
    int m_MonIdx;
    int m_BuyGold;
    int m_BuyGoBell;
    int m_BuySwBell;
    int m_BuyBlkCo;

    public UnitBuyData(object _data)
    {
        // The list order is fixed: unit index, then gold, gold bell, sw bell and black coin
        // prices; fewer than five elements throws.
        List<object> data = (List<object>)_data;
        int index = 0;
        m_MonIdx = System.Convert.ToInt32(data[index++]);
        m_BuyGold = System.Convert.ToInt32(data[index++]);
        m_BuyGoBell = System.Convert.ToInt32(data[index++]);
        m_BuySwBell = System.Convert.ToInt32(data[index++]);
        m_BuyBlkCo = System.Convert.ToInt32(data[index++]);

        m_unitData = new UnitData(0, m_MonIdx, 1, 1);
    }

    public int MonIdx { get { return m_MonIdx; } }

    UnitData m_unitData;
    public UnitData unitData { get { return m_unitData; } }

    /// <summary>
    /// Priority is black coin, then gold bell, then gold, then sw bell. With gold 500, gold bell 10
    /// and black coin 0 the price is 10; all zero gives 0.
    /// </summary>
    public int Price
    { get {
            if (m_BuyBlkCo > 0) { return m_BuyBlkCo; }
            if (m_BuyGoBell > 0) { return m_BuyGoBell; }
            if (m_BuyGold > 0) { return m_BuyGold; }
            if (m_BuySwBell > 0) { return m_BuySwBell; }
            return 0; } }

    /// <summary>
    /// Matches Price's order: black coin maps to BlkCo, gold bell to Cash, gold to Game, sw bell to
    /// Friend. When every price is zero it still returns Game.
    /// </summary>
    public MoneyType moneyType
    {
        get
        {
            if (m_BuyBlkCo > 0) { return MoneyType.BlkCo; }
            if (m_BuyGoBell > 0) { return MoneyType.Cash; }
            if (m_BuyGold > 0) { return MoneyType.Game; }
            if (m_BuySwBell > 0) { return MoneyType.Friend; }
            return MoneyType.Game;
        }
    }
}
