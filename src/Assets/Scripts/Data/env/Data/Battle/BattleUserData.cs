/*
 * Holds one battle participant's profile and up to five party units, where an empty slot is a null
 * entry. The data is filled in one of three ways: by random test values, by direct setters, or by
 * decoding an enemy's server dictionary with UserInfo and MonLst sections.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUserData {

	private string m_UserName;
	private string m_ImgUrl;
	private int m_Level;

	private int m_nWinNum;

	private int m_PtnRn;
	private long m_UserID;

	private UnitData[] m_BattleUnitData = new UnitData[5];
	public int winNum
	{
		get{ return m_nWinNum; }
	}

	public BattleUserData()
	{

	}


public UnitData[] battleUnitData
	{
		get{ return m_BattleUnitData;}
		set{  m_BattleUnitData = value;}
	}
	
	public string userName
	{
		get {return m_UserName;}
	}

	public string imgUrl
	{
		get{return m_ImgUrl;	}
	}
	public int PtnRn
	{
		get{ return m_PtnRn;}
		set{ m_PtnRn = value;}
	}

	public long UserID
	{
		get{return m_UserID;}
	}
	public int Level
	{
		get{ return m_Level;}
		set{ m_Level = value;}
	}

	public void SetTestData()
	{
		m_UserName = "가나라다";
		m_ImgUrl = null;
		m_UserID = 1234;

		
		for(int i =0; i < DefineClass.MAX_PARTYUNITNUM; ++i)
		{
			// Random.Range with int arguments excludes the upper bound, so it yields 1 to 99 and
			// roughly half the slots stay empty.
			if(Random.Range(1,100) <= 50)
				continue;
			
			battleUnitData[i] = new UnitData(0, 131, 1, 1);
		}
	}




	public void SetEnemyDataDecode(Dictionary<string, object> _data)
	{
		Dictionary<string, object> UserInfo = (Dictionary<string, object>) _data["UserInfo"];

		JsonDecode.Decode(ref m_nWinNum, "ScvWin", UserInfo);
		JsonDecode.Decode(ref m_UserID, "PtnID", UserInfo);
		JsonDecode.Decode(ref m_PtnRn, "PtnRn", UserInfo);
		JsonDecode.Decode(ref m_UserName, "PtnNkNm", UserInfo);
		JsonDecode.Decode(ref m_ImgUrl, "PtnURL", UserInfo);
		JsonDecode.Decode(ref m_Level, "PtnLv", UserInfo);

		// An image URL without the plain http prefix is decoded with AES256Cipher before it is
		// stored.
		if(!m_ImgUrl.Contains("http://"))
			m_ImgUrl = AES256Cipher.AES_decrypt(m_ImgUrl);

		Dictionary<string, object> MonLst = (Dictionary<string, object>) _data["MonLst"];
		List<object> DataList = (List<object>) MonLst["Data"];
		for(int i =0; i < DataList.Count; ++i)
		{
			// Each listed slot is cleared first, so an entry whose second field (the table ID) is
			// zero leaves that slot empty rather than keeping an older unit. Slots past the list's
			// length keep whatever they held.
			battleUnitData[i] = null;
			List<object> data = (List<object>)DataList[i];
			int tableID = System.Convert.ToInt32(data[1]);
			if(tableID == 0)
				continue;

			battleUnitData[i] = new UnitData(0, data);
		}
	}


	public void setPlyerInfo(long _userID, string _name, string _url,int _level)
	{
		m_UserName = _name;
		m_UserID = _userID;
		m_ImgUrl = _url;
		m_Level = _level;

	}



	public void reset_UserData(bool bMyTeam)
	{
		for(int i = 0; i < battleUnitData.Length; ++i)
		{
			// Skips empty slots and units whose table ID is zero.
			if(battleUnitData[i] != null && battleUnitData[i].tableID != 0)
			{
				battleUnitData[i].reset_UserBattleUnitData(bMyTeam);
			}
		}
	}

}
