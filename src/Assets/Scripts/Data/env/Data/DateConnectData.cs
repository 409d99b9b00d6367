/*
 * Pairs a money type with a count, read either from a two-item list in that order or from
 * arguments. Both constructors overwrite the ActPw default.
 */
using UnityEngine;
using System.Collections.Generic;

public class DateConnectData
{
	public DateConnectData(object _data)
	{
		List<object> decode = (List<object>) _data;
		int index = 0;
		moneyType = (MoneyType) System.Convert.ToInt32(decode[index++]);
		Count =  System.Convert.ToInt32(decode[index++]);
	}


	public DateConnectData(MoneyType _type, int _count)
	{
	 moneyType = _type;
		Count = _count;
	}



	public int			Count;
	public MoneyType	moneyType = MoneyType.ActPw;
}
