// Arena (PvP) records read from the server's replies: ranking rows, battle log rows, season rank rows, and the battle-end result.
using System;
using System.Collections.Generic;

// "UserInfo" row of Enter: UserID, NkNm, UserLv, GuildName, Rn (score), Wins, Loses, UserURL
public class BattleMemberData
{
	public long UserID;
	public string NkNm;
	public int UserLv;
	public string GuildName;
	public int Rn;
	public int Wins;
	public int Loses;
	public string UserURL;

	public BattleMemberData(object _data)
	{
		List<object> data = (List<object>)_data;
		int index = 0;
		UserID = Convert.ToInt64(data[index++]);
		NkNm = Convert.ToString(data[index++]);
		UserLv = Convert.ToInt32(data[index++]);
		GuildName = Convert.ToString(data[index++]);
		Rn = Convert.ToInt32(data[index++]);
		Wins = Convert.ToInt32(data[index++]);
		Loses = Convert.ToInt32(data[index++]);
		UserURL = Convert.ToString(data[index++]);
	}
}

// "RkHis" row: PtnID, PtnNkNm, PtnURL, WinFlg (1 won), AdRn (score change)
public class BattleGameLogList
{
	public long PtnID;
	public string PtnNkNm;
	public string PtnURL;
	public int WinFlg;
	public int AdRn;

	public BattleGameLogList(object _data)
	{
		List<object> data = (List<object>)_data;
		int index = 0;
		PtnID = Convert.ToInt64(data[index++]);
		PtnNkNm = Convert.ToString(data[index++]);
		PtnURL = Convert.ToString(data[index++]);
		WinFlg = Convert.ToInt32(data[index++]);
		AdRn = Convert.ToInt32(data[index++]);
	}
}

// "UserRkLst" row: SsnIdx (season), RkCls (rank class), FinRk (final rank)
public class BattleRankRecodeData
{
	public int SsnIdx;
	public int RkCls;
	public int FinRk;

	public BattleRankRecodeData(object _data)
	{
		List<object> data = (List<object>)_data;
		int index = 0;
		SsnIdx = Convert.ToInt32(data[index++]);
		RkCls = Convert.ToInt32(data[index++]);
		FinRk = Convert.ToInt32(data[index++]);
	}
}

// RkEnd reply: AdRn (score added, streak bonus included), AdScvRn (streak bonus), AdBlkCo (black coins added)
public class BattleReulstData
{
	public int AdRn;
	public int AdScvRn;
	public int AddBlackCoin;

	public BattleReulstData(Dictionary<string, object> _data)
	{
		AdRn = JsonDecode.toInt("AdRn", _data);
		AdScvRn = JsonDecode.toInt("AdScvRn", _data);
		AddBlackCoin = JsonDecode.toInt("AdBlkCo", _data);
	}
}
