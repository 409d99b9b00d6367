/*
 * Holds one ranking entry for a player's unit. It is read from a positional server row in one of
 * two layouts, or built from the local player's own party. The battle layout carries ranking
 * class, win and loss records and unit growth fields, while the plain layout carries only rank,
 * player and unit level data. Each path ends by filling unitData so that the unit can be shown.
 */
using System.Collections.Generic;
using System;

public class MonFPRankData
{
	public int MonFPRk;
	public int UserID;
	public string NkNm;
	public int UserLv;
	public int MonIdx;
	public int MonLv;
	public int SkLv;
	public int MonFP;
	public UnitData unitData;

	public int RkCls;
	public int UserRk;
	public string UserURL;
	public int MonRefCnt;
	public int BrkLmtCnt;
	public int RkCnt;
	public int Wins;
	public int Loses;
	public int Rn;
	public string GudNm;

	public bool isMyRank = false;

	public bool bBattleInfo = false;

	/// <summary>
	/// Values are read strictly in order, so each read sequence below must match the server's
	/// column order for the chosen layout.
	/// </summary>
	public MonFPRankData(List<System.Object> _data, bool _bBattle = false)
	{
		bBattleInfo = _bBattle;
		int nLoopkIdx = 0;
		if (bBattleInfo)
		{
			RkCls = Convert.ToInt32(_data[nLoopkIdx++]);
			UserRk = Convert.ToInt32(_data[nLoopkIdx++]);
			UserID = Convert.ToInt32(_data[nLoopkIdx++]);
			UserURL = Convert.ToString(_data[nLoopkIdx++]);
			NkNm = Convert.ToString(_data[nLoopkIdx++]);
			UserLv = Convert.ToInt32(_data[nLoopkIdx++]);
			MonLv = Convert.ToInt32(_data[nLoopkIdx++]);
			SkLv = Convert.ToInt32(_data[nLoopkIdx++]);
			MonRefCnt = Convert.ToInt32(_data[nLoopkIdx++]);
			BrkLmtCnt = Convert.ToInt32(_data[nLoopkIdx++]);
			MonIdx = Convert.ToInt32(_data[nLoopkIdx++]);
			RkCnt = Convert.ToInt32(_data[nLoopkIdx++]);
			int nZero = Convert.ToInt32(_data[nLoopkIdx++]);
			MonFP = Convert.ToInt32(_data[nLoopkIdx++]);
			Wins = Convert.ToInt32(_data[nLoopkIdx++]);
			Loses = Convert.ToInt32(_data[nLoopkIdx++]);
			Rn = Convert.ToInt32(_data[nLoopkIdx++]);
			// The guild name is optional and is read only when the row has a value past the fixed
			// fields: the 18th value in this layout and the 9th in the other.
			if (_data.Count > nLoopkIdx)
			{
				GudNm = Convert.ToString(_data[nLoopkIdx++]);
			}
			unitData = new UnitData(MonIdx, TableDataManager.instance.get_UnitTableData(MonIdx), MonLv, SkLv, MonRefCnt, BrkLmtCnt);
		}
		else
		{
			MonFPRk = Convert.ToInt32(_data[nLoopkIdx++]);
			UserID = Convert.ToInt32(_data[nLoopkIdx++]);
			NkNm = Convert.ToString(_data[nLoopkIdx++]);
			UserLv = Convert.ToInt32(_data[nLoopkIdx++]);
			MonIdx = Convert.ToInt32(_data[nLoopkIdx++]);
			MonLv = Convert.ToInt32(_data[nLoopkIdx++]);
			SkLv = Convert.ToInt32(_data[nLoopkIdx++]);
			MonFP = Convert.ToInt32(_data[nLoopkIdx++]);
			if (_data.Count > nLoopkIdx)
			{
				GudNm = Convert.ToString(_data[nLoopkIdx++]);
			}
			unitData = new UnitData(UserID, MonIdx, MonLv, SkLv);
		}
	}


	/// <summary>
	/// Builds the entry for the local player at the given rank from the main party's leader unit
	/// and total battle point. MonLv falls back to 1 and SkLv stays 0 when the leader slot is
	/// empty.
	/// </summary>
	public MonFPRankData(int nRank)
	{
		isMyRank = true;
		MonFPRk = nRank;
		UserID = (int)UserMain.instance.UserID;
        NkNm = UserMain.instance.playerNickName;
		UserLv = UserMain.instance.playerLv;
		MonIdx = UserMain.instance.mainPartyData.leaderTableID;
		MonLv = 1;
		unitData = UserMain.instance.mainPartyData.getUnitData(UserMain.instance.mainPartyData.LeaderIndex);
		if (unitData != null)
		{
			MonLv = unitData.level;
			SkLv = unitData.skillLevel;
		}
		MonFP = UserMain.instance.mainPartyData.totalBattlePoint;
	}
}
