/*
 * Wraps one mission table row, picked from the date mission list or the total mission list, and
 * adds two one-way flags. Progress comes from MissionManager according to the row's kind, and
 * SuccessCheck compares it with the row's SuccessCnt. SendServerGetReward and ReceiveMissionReward
 * both end in the same success popup, built from the row's text and reward.
 */
using UnityEngine;
using System.Collections.Generic;


public class MissionData
{

	private MissionTable m_pTable;

	private bool m_ReceiveItemFlag = false;
	private bool m_SendFlag = false;

	public MissionData(int _missionIDX, int _missionCnt, bool _dateMission)
	{
		if (_dateMission)
			m_pTable = TableDataManager.instance.getDateMissionList()[_missionIDX];
		else
			m_pTable = TableDataManager.instance.getTotalMission()[_missionIDX];
	}

	public bool ReceiveItemFlag
	{
		set
		{
			m_ReceiveItemFlag = value;
		}
		get
		{
			return m_ReceiveItemFlag;
		}
	}

	/// <summary>
	/// True once progress reaches the goal, for example SuccessCnt 10 with MissionCnt 10 or more.
	/// </summary>
	public bool SuccessCheck
	{
		get
		{
			return m_pTable.SuccessCnt <= MissionCnt;
		}
	}

	/// <summary>
	/// Runs once per instance: the flag is set before PostCnt is raised, so later calls do nothing.
	/// </summary>
	public void ReceiveItem(bool _GetPost)
	{
		if(m_ReceiveItemFlag)
			return;
		m_ReceiveItemFlag = true;

		if(_GetPost)
			UserMain.instance.PostCnt += 1;
	}

	public int MissionCnt
	{
		get
		{
			// Kind 1 reads the date mission counter; every other kind reads the total mission
			// counter.
			if (kind == 1)
				return MissionManager.instance.GetDateMissionCnt(datemissionType);
			else
				return MissionManager.instance.GetMissionCnt(missionType);
		} 
	}

	public bool SendFlag
	{
		get{ return m_SendFlag;}
	}

	public void SendServerGetReward()
	{
		if (m_SendFlag)
			return;

		// The flag is set before the title and tutorial checks. A call they block shows no popup,
		// and later calls also return early.
		m_SendFlag = true;

		if(Main.instance.mainState == MainState.Title)
		{
			return;
		}
		if(TutoManager.instance.TutoPlayCheck())
		{
			return ;
		}

		GetRewardPopup();
	}

	private void ReceiveMissionReward(Dictionary<string, object> _data)
	{
		int _ResultCode = JsonDecode.toInt(JsonKey.ResultCode, _data );
		
		// On any result other than OK, an alert lists the code, mission index, text and mission
		// type with its number, and no currency changes.
		if( _ResultCode != (int)ProtocolErrorCheck.OK )
		{
			PopUpManager.instance.addAlertPopDialog( string.Format("{0}\n{1}\n{2}\n{3}", _ResultCode, Index, InfoText, missionType + " = " + (int)missionType) );
			return;
		}

		int _GoBell 	= JsonDecode.toInt(JsonKey.GoBell, _data );
		int _SwBell		= JsonDecode.toInt(JsonKey.SwBell, _data );
		// Gold is read as long, and the other six values as int.
		long _Gold 		= JsonDecode.toLong(JsonKey.Gold, _data );
		int _ActPw 		= JsonDecode.toInt(JsonKey.ActPw, _data );
		int _SvBell 	= JsonDecode.toInt(JsonKey.SvBell, _data );
		int _MonTk 		= JsonDecode.toInt(JsonKey.MonTk, _data );
		int _BlkCo 		= JsonDecode.toInt(JsonKey.BlkCo, _data );

		UserMain.instance.updateSeverPoint(MoneyType.Cash, _GoBell);
		UserMain.instance.updateSeverPoint(MoneyType.Stamina, _SwBell);
		UserMain.instance.updateSeverPoint(MoneyType.Game, _Gold);
		UserMain.instance.updateSeverPoint(MoneyType.ActPw, _ActPw);
		UserMain.instance.updateSeverPoint(MoneyType.Friend, _SvBell);
		UserMain.instance.updateSeverPoint(MoneyType.Unit_Ticket, _MonTk);
		UserMain.instance.updateSeverPoint(MoneyType.BlkCo, _BlkCo);

		GetRewardPopup();
	}

	private void GetRewardPopup()
	{
		PopupData _pd = new PopupData(PopupType.Notice | PopupType.GetPointShow, "Popup_06", InfoText);
		_pd.pointType = itemtype;
		_pd.point = itemCnt;

		PopUpManager.instance.addPopDialog(PopUpUI.MissionSuccessPopup, _pd);

	}

	public DateMissionType datemissionType
	{
		get{ return m_pTable.datemissionType;}
	}

	public MissionType missionType
	{
		get{ return m_pTable.missionType;}
	}

	public string InfoText
	{
		get{ return m_pTable.InfoText;}
	}
	
	public MoneyType itemtype
	{
		get{ return m_pTable.itemtype;}
	}
	
	public int itemCnt
	{
		get{ return m_pTable.itemCnt;}
	}
	
	public int SuccessCnt
	{
		get{ return m_pTable.SuccessCnt;}
	}
	
	public int kind
	{
		get{ return m_pTable.kind;}
	}
	
	public int Index 
	{ 
		get{ return m_pTable.idx;} 
	}
	

}
