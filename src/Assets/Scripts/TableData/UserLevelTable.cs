// Player level table rows (TableData.USERLV). Columns: level, total exp to reach it, max stamina, max friends, max equipment, castle hp.
using System;
using System.Collections.Generic;

public class UserLevelTable
{
	public int userLevel;
	public int maxExp;
	public int maxStamina;
	public int maxFriendNum;
	public int maxEquipNum;
	public int maxHp;

	public UserLevelTable(List<object> values)
	{
		int nIndex = 0;
		userLevel = Convert.ToInt32(values[nIndex++]);
		maxExp = Convert.ToInt32(values[nIndex++]);
		maxStamina = Convert.ToInt32(values[nIndex++]);
		maxFriendNum = Convert.ToInt32(values[nIndex++]);
		maxEquipNum = Convert.ToInt32(values[nIndex++]);
		maxHp = Convert.ToInt32(values[nIndex++]);
	}
}
