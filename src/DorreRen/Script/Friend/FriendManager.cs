/*
 * Keeps the player's friend list, Kakao invite mission progress, daily friend rentals, received
 * friend requests, a viewed friend's parties and cached monster rankings, all on one lazily
 * created singleton. set_FriendData starts the main flow: it rebuilds the friend list from a
 * server reply, adds the player's own entry and ranks everyone by battle point, then requests the
 * Kakao invite list, works out mission progress and reloads today's rentals from PlayerPrefs.
 * Inviting goes through a pending id list: a confirmation popup, then a Kakao send, then a server
 * update whose reply recomputes progress and clears the pending ids. Ranking lists stay cached
 * until a time sent by the server has passed. OnApplicationQuit clears the collections and drops
 * the singleton, so the next access to instance builds a fresh manager.
 */
using System;
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

/// <summary>
/// Orders friends in descending order. BattlePoint mode compares only totalBattlePoint. Any other
/// mode puts friends with isMonUseEnable first, then compares unit star count, attack and level.
/// Full ties return 0, and List.Sort is unstable, so tied entries can come out in any order.
/// </summary>
public class FriendListCompare : IComparer<FriendData>
{
	FriendSortType m_sortType;

	public FriendListCompare(FriendSortType sortType)
	{
		m_sortType = sortType;
	}

	public int Compare(FriendData x, FriendData y)
	{
		if (m_sortType == FriendSortType.BattlePoint)
		{
			// Returning 1 when y is larger puts y first. For example, x=100 and y=200 gives 1, so
			// 200 comes before 100.
			if (y.totalBattlePoint > x.totalBattlePoint) return 1 ;
			if (y.totalBattlePoint < x.totalBattlePoint) return -1 ;
		}
		else
		{
			bool x_able = x.isMonUseEnable;
			bool y_able = y.isMonUseEnable;

			// A usable monster outranks an unusable one whatever their stars, attack or level.
			if(!x_able && y_able) return 1;
			else if(x_able && !y_able) return -1;

			if (y.friendUnit.starNum > x.friendUnit.starNum) return 1 ;
			if (y.friendUnit.starNum < x.friendUnit.starNum) return -1 ;

			if (y.friendUnit.attack > x.friendUnit.attack) return 1 ;
			if (y.friendUnit.attack < x.friendUnit.attack) return -1 ;

			if (y.friendUnit.level > x.friendUnit.level) return 1 ;
			if (y.friendUnit.level < x.friendUnit.level) return -1 ;
		}

		return 0 ;
	}
	
}


public class FriendManager
{
	public const int KakaoInviteResetMonth = 1 ;
	public const int FriendGiftCoolHour = 12;
	
	/// <summary>
	/// Holds every friend plus the player's own entry, which set_FriendData adds. friendNum
	/// subtracts one for that entry.
	/// </summary>
	List<FriendData> FriendDataList = new List<FriendData>();
	/// <summary>
	/// Kakao user ids of the entries in FriendDataList that have isKakaoFriend. AddFriend and
	/// RemoveFriend keep it in step with that list.
	/// </summary>
	List<string> FriendKakaoIDList = new List<string>();
	
	private FriendManager() {}
	
	static FriendManager friendMain = null ;
	/// <summary>
	/// The manager is built on the first read and built again after OnApplicationQuit sets the
	/// field back to null.
	/// </summary>
	public static FriendManager instance
	{
		get
		{
			if (friendMain == null) 
			{
				FriendManager o = new FriendManager() ;
				friendMain = o ;
				
			}
			
			return friendMain;
		}
	}
	
	public void OnApplicationQuit(){
		FriendDataList.Clear();
		FriendKakaoIDList.Clear();
		KakaoInviteKakaoIDList.Clear();
		RecmFriendList.Clear();

		m_MonFPRkDic.Clear();
		m_AMonRkDic.Clear();
		m_BMonRkDic.Clear();
		m_CMonRkDic.Clear();

		friendMain = null;
	}
	
	/// <summary>
	/// Expects _data["FrnLst"]["Data"] to be a list of row lists, one per friend. A missing key or
	/// a different shape throws at the cast or the lookup.
	/// </summary>
	public void set_FriendData(Dictionary<string,object> _data)
	{
		FriendDataList.Clear() ;
		FriendKakaoIDList.Clear();
		
		Dictionary<string,object> a = (Dictionary<string,object>)_data["FrnLst"];
		List<object> arrData = (List<object>) a["Data"];
		
		foreach(object t in arrData)
		{
			AddFriend( new FriendData( FriendTap.MyFriend , (List<object>)t )   );
		}
		
		// The player's own entry must be added before updateMyData runs, because updateMyData uses
		// userFriendData and reads FriendDataList[0].
		userFriendData = new FriendData();
		AddFriend( userFriendData );
		updateMyData();
		
		// The request goes out only until a reply has been handled. initKakaoInviteData runs at
		// once from the stored count and does not wait for that reply.
		requestKakaoInviteList();
		initKakaoInviteData();
		
		initRantalUserList();
	}
	
	/// <summary>
	/// Refreshes the player's entry from the main party leader and its total battle point, sorts,
	/// then gives competition ranks: equal points share a rank and the next distinct value takes
	/// its position. For points 500, 300, 300, 100 the ranks are 1, 2, 2, 4, because
	/// FriendRankCount has reached 4 when 100 is seen.
	/// </summary>
	public void updateMyData()
	{
		userFriendData.updateMyData( UserMain.instance.get_UnitData(  UserMain.instance.mainPartyData.leaderID ) , UserMain.instance.mainPartyData.totalBattlePoint  ) ;
		
		FriendDataList.Sort(new FriendListCompare(FriendSortType.BattlePoint)) ;
		
		int FriendRankCount = 1;
		int FriendRankMem = 1;
		// Needs a non-empty list and a non-null userFriendData, so set_FriendData must have run
		// first.
		int tempData = FriendDataList[0].totalBattlePoint;

		foreach(FriendData d in FriendDataList)
		{
			if (tempData == d.totalBattlePoint)
			{
				d.friendRank = FriendRankMem;
			}
			else
			{
				tempData = d.totalBattlePoint;
				FriendRankMem = FriendRankCount;
				d.friendRank = FriendRankMem;
			}
			FriendRankCount++;
		}
	}
	
	/// <summary>
	/// Counts friends without the player's own entry. An empty list gives -1.
	/// </summary>
	public int friendNum
	{
		get{ return FriendDataList.Count - 1; }
	}
	
	/// <summary>
	/// Returns the live list, so changes a caller makes alter this manager's state.
	/// </summary>
	public List<FriendData> get_FriendDataList()
	{
		return FriendDataList;
	}
	
	
	public FriendData get_FriendData(int friendIDX)
	{
		foreach(FriendData d in FriendDataList)
		{
			if(d.idx == friendIDX)
				return d;
		}
		
		return null;
	}
	
	public void AddFriend(FriendData _data)
	{
		FriendDataList.Add(_data);
		if(_data.isKakaoFriend){
			FriendKakaoIDList.Add(_data.kakaoFriend.userid);
		}
	}
	
	/// <summary>
	/// Removes the first entry with a matching idx, along with its Kakao id. The break is required
	/// because changing a List while a foreach walks it makes the next step throw. Ranks are
	/// recomputed even when nothing matched.
	/// </summary>
	public void RemoveFriend(int idx )
	{
		foreach(FriendData d in FriendDataList)
		{
			if(d.idx == idx)
			{
				if(d.isKakaoFriend)
				{
					FriendKakaoIDList.Remove(d.kakaoFriend.userid);
				}
				FriendDataList.Remove(d);
				break;
			}
		}
		updateMyData();
	}
	
	public bool isKakaoFriend(string kakaoID)
	{
		return FriendKakaoIDList.Contains(kakaoID);
	}
	
	
	/// <summary>
	/// The player's own entry, created again on each set_FriendData call.
	/// </summary>
	FriendData userFriendData;
	
	//친구 찾는 스테이지를 깻는지 체크 
	public FriendData getStageFriend( int nStgIDX)
	{
		// Linear scan that returns the first friend whose ClrStgIDX equals nStgIDX, or null if
		// none does.
		foreach(FriendData friend in FriendDataList)
		{
			if(friend.ClrStgIDX == nStgIDX)
			{
				return friend;
			}
		}
		
		return null ;
	}
	
//////////////////////// ------------- 	
	//카카오 초대 
//////////////////////// ------------- 	
	
	//요청 안했으면 요청하기.
	void requestKakaoInviteList()
	{
		// The flag is set only in reciveKakaoInviteList.
		if( m_bKakaoInviteRequest == false )
		{
			NetManager.instance.ReqKakaoInviteList(new netReciveDataDel(reciveKakaoInviteList) );
		}
	}
	
	//요청 결과 
	void reciveKakaoInviteList(Dictionary<string,object> _data )
	{
		// Each row carries a Kakao id at index 1 and an invite time at index 2, which
		// DateTime.Parse must accept. Rows whose id is not among the known Kakao friends are
		// skipped.
		Dictionary<string,object> a = (Dictionary<string,object>)_data["IvtGameLst"];
		List<object> arrData = (List<object>) a["Data"];
		string kakaoId;
		
		KakaoFriends.Friend kakaoFriend;

		foreach(object t in arrData)
		{
			List<object> arrData2 = (List<object>)t;
			kakaoId = System.Convert.ToString( arrData2[1] );

			kakaoFriend = KakaoFriends.Instance.GetKakaoFriends( kakaoId );

			if( kakaoFriend != null )
			{
				kakaoFriend.inviteTime = DateTime.Parse(Convert.ToString(arrData2[2]) );
			}
			
		}
		
		// IvtFrdImg is optional. Its entries fill inviteBannerURL from slot 0 in reply order, and
		// that array has four slots.
		if( _data.ContainsKey("IvtFrdImg" ) == true )
		{
			List<object> arrData3 = (List<object>)_data["IvtFrdImg"];
			int j = 0;

			foreach( object t in arrData3 )
			{
				inviteBannerURL[j++] = t.ToString() ;
			}

		}
		
		 
		
		m_bKakaoInviteRequest = true ;
	}
	
	int KakaoInviteTotalCount;
	int KakaoInviteTodayTotalCount;
	/// <summary>
	/// KakaoInviteNowNum is the progress inside the current mission stage, KakaoInviteMaxNum is
	/// that stage's target, and KakaoInviteMiIdx is the stage index. initKakaoInviteData sets all
	/// three.
	/// </summary>
	int KakaoInviteNowNum;
	int KakaoInviteMaxNum ;
	int KakaoInviteMiIdx;
	/// <summary>
	/// Stage targets taken in order, so the totals needed are 5, 15, 35 and 40. After that, the
	/// last stage of 5 repeats.
	/// </summary>
	int[] KakaoInviteFriendNum = { 5,10, 20, 5 } ;

	public string[] inviteBannerURL = new string[4] ;
	
	//카카오 미션데이터 초기화.
	public void initKakaoInviteData()
	{
		int cnt = UserMain.instance.kakaoInviteCount ;
		
		for( int i = 0 ;i < KakaoInviteFriendNum.Length ; ++i )
		{
			if( cnt < KakaoInviteFriendNum[i] )
			{
				KakaoInviteMaxNum = KakaoInviteFriendNum[i];
				KakaoInviteNowNum = cnt ;
				KakaoInviteMiIdx = i;
				break;
			}
			else
			{
				if( i == KakaoInviteFriendNum.Length - 1)
				{
					KakaoInviteMaxNum = KakaoInviteFriendNum[i];
					KakaoInviteNowNum = cnt % KakaoInviteMaxNum  ;
					KakaoInviteMiIdx = i;
				}
				else
				{
					cnt -= KakaoInviteFriendNum[i] ;
				}
			}
		}
    }
	
	
	//리셋하기 
	public void resetKakaoInviteList()
	{
		// Clears the UI selection flag on every Kakao friend so the screen matches the emptied
		// pending list.
		foreach(KakaoFriends.Friend kf in KakaoFriends.Instance.friends)
		{
			kf.m_uiSelect = false ;
		}

		KakaoInviteKakaoIDList.Clear() ;
	}
	
	/// <summary>
	/// Kakao ids picked for the next invite send. It holds no duplicates, and both add and remove
	/// return the new count.
	/// </summary>
	List<string> KakaoInviteKakaoIDList = new List<string>() ;
	public int addKakaoInviteList( string kakaoID )
	{
		if( KakaoInviteKakaoIDList.Contains(kakaoID) == false )
		{
			KakaoInviteKakaoIDList.Add(kakaoID);
		}
		
		return KakaoInviteKakaoIDList.Count;
	}
	public int removeKakaoInviteList(string kakaoID)
	{
		if( KakaoInviteKakaoIDList.Contains(kakaoID) == true )
		{
			KakaoInviteKakaoIDList.Remove(kakaoID);
        }
		
		return KakaoInviteKakaoIDList.Count;
	}
	
	//오늘 초대 카운팅 체크
	public int getTodayKakaoInviteFriendNum()
	{
		int cnt = 0;
		
		DateTime _now = TimeManager.instance.Now;

		foreach(KakaoFriends.Friend kf in KakaoFriends.Instance.friends)
		{
			if (kf.inviteTime.Year == _now.Year 
			    && kf.inviteTime.Month == _now.Month 
			    && kf.inviteTime.Day == _now.Day )
			{
				++cnt;
			}
			
		}
		
		return cnt;
	}

	//초대 가능한지 체크
	public bool isAddKakaoInviteList()
	{
		// Pending ids plus progress must stay below the stage target. With a target of 20 and
		// progress of 3, 16 pending ids are allowed (19) but 17 are not (20).
		if( (KakaoInviteNowNum + KakaoInviteKakaoIDList.Count ) >= KakaoInviteMaxNum )
		{
			return false ;
		}
		
		return true;
	}
	
	
	//오늘초대 최대까지 초대했는지 체크
	public bool isTodayInviteCntCheck()
	{
		// Daily limit of 30. It counts friends invited today plus the ids still pending.
		if( getTodayKakaoInviteFriendNum() + KakaoInviteKakaoIDList.Count >=  30 ) return  false ;
		
		return true;
	}

	//MaxNum 
	public int kakaoInviteMaxNum
	{
		get
		{
			return KakaoInviteMaxNum - KakaoInviteNowNum ;
		}
	}
	
	/// <summary>
	/// Returns the number of pending ids, not the mission progress held in KakaoInviteNowNum.
	/// </summary>
	public int kakaoInviteNowNum
	{
		get
		{
			return KakaoInviteKakaoIDList.Count ;
		}
	}
	
	public int kakaoInviteMissionIndex
	{
		get
		{
			return KakaoInviteMiIdx ;
		}
	}
	
	bool m_bKakaoInviteRequest;

	/// <summary>
	/// The confirmation text names the first pending friend. With several pending, it also gets the
	/// count of the others. The answer goes to kakaoInvitePopResult.
	/// </summary>
	public void sendKakaoInviteMsg()
	{
		if(KakaoInviteKakaoIDList.Count > 0 )
		{
			string ment = string.Empty;
	        string name = KakaoFriends.Instance.GetKakaoFriends(KakaoInviteKakaoIDList[0]).nickname;
			if( KakaoInviteKakaoIDList.Count == 1 )
			{
				ment = string.Format( TextData.FriendText[2], name );
			}
			else
			{
                ment = string.Format( TextData.FriendText[3], name, KakaoInviteKakaoIDList.Count - 1);
			}
			
			PopupData data = new PopupData(PopupType.Choise, null, ment ,new PopupResultDelegate(kakaoInvitePopResult ) ) ;
			PopUpManager.instance.addPopDialog(PopUpUI.Normal, data) ;
		}
	}
	
	/// <summary>
	/// On Yes, builds send data for each pending id still found among Kakao friends. Exactly one
	/// entry uses the single send and its callback; any other count uses the multi send.
	/// </summary>
	void kakaoInvitePopResult(PopResult res,object o)
	{
		if (res == PopResult.Yes) 
		{
			List<KakaoMessageSendData> data = new List<KakaoMessageSendData>();
			KakaoFriends.Friend f = null ;
			foreach(string id in KakaoInviteKakaoIDList)
			{
				f = KakaoFriends.Instance.GetKakaoFriends(id);
				if(f != null) data.Add(new KakaoMessageSendData(f));
			}

			if(data.Count == 1)
			{
				KakaoManager.instance.m_pMessageSender.SendInviteKakaoMessage(data, new KakaoMessageSendResultDel(kakaoInviteSenderResult));
			}
			else
			{
				KakaoManager.instance.m_pMessageSender.SendInviteMultiKakaoMessage(data, new KakaoMessageSendResultDel(kakaoInviteMultiMessageResult));
			}
		}
	}
	
	/// <summary>
	/// Error texts gathered by the multi send result. makeInviteFailPopUp shows each one as an
	/// alert and then empties the list.
	/// </summary>
	List<string> failMentList = new List<string>() ;
	void makeInviteFailPopUp()
	{
		foreach( string ment in failMentList )
		{
			PopUpManager.instance.addAlertPopDialog( ment ) ;
		}
		
		failMentList.Clear();
	}
	
	/// <summary>
	/// Chosen when the send result arrives and shown only later in reciveInviteDel, after the
	/// server confirms the update.
	/// </summary>
	string sucessMent;
	
	//초대메세지 보냄 결과
	void kakaoInviteSenderResult( List<KakaoMessageSendData> data )
	{
		Debug.Log("kakaoInviteSenderResult = " + data[0].sendSucess);
		
		if( data[0].sendSucess == true )
		{
			sucessMent = TextData.FriendText[18];
			NetManager.instance.ReqKakaoInviteUpdate(data[0].kakaoID, new netReciveDataDel(reciveInviteDel));
		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(data[0].errorMsg);
			
			initKakaoInviteData();
			resetKakaoInviteList();
			UIManager.instance.refreshMenuControl();
		}
	}
	
	/// <summary>
	/// Only successful ids are sent to the server. When nothing succeeded, every failure is shown
	/// and the state is reset here. Otherwise the failures wait in failMentList until
	/// reciveInviteDel shows them after the success text.
	/// </summary>
	private void kakaoInviteMultiMessageResult(List<KakaoMessageSendData> data )
	{
		int sucessCnt = 0 ;
		int failCnt = 0 ; 
		string sucessNickName = null;
		
		List<string> sendSucessKakaoIdList = new List<string>() ;
		
		failMentList.Clear();
		
		foreach(KakaoMessageSendData d in data)
		{
			if(d.sendSucess == true)
			{
				if( sucessNickName == null) sucessNickName = d.nickName ; 
				
				sendSucessKakaoIdList.Add(d.kakaoID);
				++sucessCnt;
			}
			else
			{
				failMentList.Add(d.errorMsg);
				++failCnt;
			}
		}

		Debug.Log( "nSucessCount  : " + sucessCnt + " nFailCount : " + failCnt );
		
		if( sucessCnt == 0 )
		{
			makeInviteFailPopUp();
			
			initKakaoInviteData();
			resetKakaoInviteList();
			UIManager.instance.refreshMenuControl();
		}
		else
		{
			if( sucessCnt == 1)
			{
				sucessMent = TextData.FriendText[18] ; 
			}
			else
			{
				// The text gets the first successful nickname and the number of other successes.
				// For 3 successes it names one friend plus 2.
				sucessMent = string.Format( TextData.FriendText[20], sucessNickName,  sucessCnt - 1 );
			}
			
			NetManager.instance.ReqKakaoInviteUpdate(sendSucessKakaoIdList, new netReciveDataDel(reciveInviteDel));
		}
	}
	
	/// <summary>
	/// Stores the new total invite count from IvtGame before initKakaoInviteData recomputes the
	/// stage from it. It then clears the pending ids and refreshes the menu.
	/// </summary>
	void reciveInviteDel( Dictionary<string,object> _data )
	{
		UserMain.instance.kakaoInviteCount = JsonDecode.toInt("IvtGame",_data );
		
		PopUpManager.instance.addAlertPopDialog(sucessMent);
		
		if( failMentList.Count > 0 )
			makeInviteFailPopUp() ;
		
		initKakaoInviteData();
		resetKakaoInviteList();
		UIManager.instance.refreshMenuControl();
	}

	
	
	
//////////////////////// ------------- 	
	//친구 두명 대여  
//////////////////////// ------------- 	
	List<FriendData> RecmFriendList = new List<FriendData>() ;

	/// <summary>
	/// PlayerPrefs key holding a JSON object that maps friend user id to the day of the year that
	/// friend was rented.
	/// </summary>
	string RantalKey = "RentalUserList";
	Dictionary<int,int> RantalUserList = new Dictionary<int,int>() ;

    /// <summary>
    /// The list is cleared first, so RecmFriendList[i] is always the entry just added. A Status
    /// above 0 leaves the list empty. Entries rented today switch to their alternate unit through
    /// useRandFriendUnit.
    /// </summary>
    public void setRecmFriendList(Dictionary<string, object> _data)
	{
		resetRecmFriendList();

		if (_data.ContainsKey("Status") && Convert.ToInt32(_data["Status"]) > 0) return;
		
		Dictionary<string,object> a = (Dictionary<string,object>)_data["RecmFrnLst"];
		List<object> arrData = (List<object>) a["Data"];
		
		for(int i = 0 ; i < arrData.Count ;++i )
		{
			RecmFriendList.Add( new FriendData( FriendTap.Find ,(List<object>)arrData[i] ));
			
			if( RantalUserList.ContainsKey(RecmFriendList[i].friendUserID) )
			{
				RecmFriendList[i].useRandFriendUnit() ;
			}
		}
		
		// Reports the friend count without the player's own entry.
		MissionManager.instance.MissionCntCheck(MissionType.FriendCnt , FriendDataList.Count-1 );
		
		if( TextData.debug ) Debug.Log("_FriendList Count " + RecmFriendList.Count);
	}
	
	public void resetRecmFriendList()
	{
		RecmFriendList.Clear() ;
	}

	public List<FriendData> recmFriendList
	{
		get
		{
			return RecmFriendList ;
		}
	}
	
	/// <summary>
	/// Keeps only the records whose stored day equals today's DayOfYear. JSON keys come back as
	/// strings and are turned back into ints. The pruned map is saved again, or the key is deleted
	/// when nothing is left.
	/// </summary>
	void initRantalUserList()
	{
		RantalUserList.Clear() ;
		
		if(PlayerPrefs.HasKey(RantalKey) == true )
		{	
			int now  = TimeManager.instance.Now.DayOfYear;
			
			Dictionary<string,object> dic = ( Dictionary<string,object> ) Json.Deserialize(PlayerPrefs.GetString(RantalKey));
			foreach (KeyValuePair<string, object> pair in dic) 
			{
				if (System.Convert.ToInt32(pair.Value) == now )
				{
					RantalUserList.Add( System.Convert.ToInt32(pair.Key) , System.Convert.ToInt32(pair.Value));
				}
			}
			
			if(RantalUserList.Count > 0) 
			{
				PlayerPrefs.SetString(RantalKey,Json.Serialize(RantalUserList) );
			}
			else
			{
				PlayerPrefs.DeleteKey(RantalKey);
			}
		}
	}


	/// <summary>
	/// Marks the friend as rented, records today and saves at once. Dictionary.Add throws if that
	/// user is already recorded, so a friend can be added only once per kept record.
	/// </summary>
	public void AddCoolRandFriend(FriendData _data )
	{
		_data.useRandFriendUnit();
		RantalUserList.Add(_data.friendUserID,TimeManager.instance.Now.DayOfYear);

		PlayerPrefs.SetString(RantalKey,Json.Serialize(RantalUserList));
	}
	
	

//////////////////////// ------------- 	
	//초대받은 리스트 출력! 
//////////////////////// ------------- 	
	
	List<FriendData>IvtFriendLst = new List<FriendData>();
	/// <summary>
	/// Replaces the received request list from IvtLst and sends the new count to the UI.
	/// </summary>
	public void setIvtFriendList(Dictionary<string,object> _data)
	{
		IvtFriendLst.Clear();
		
		Dictionary<string,object> a = (Dictionary<string,object>)_data["IvtLst"];
		List<object> arrData = (List<object>) a["Data"];
		
		foreach(object t in arrData)
		{
			IvtFriendLst.Add( 	new FriendData( FriendTap.Recive , (List<object>)t ) 	);
		}
		
		UIManager.instance.UpdateFriendInviteCnt(IvtFriendLst.Count);
	}
	
	public List<FriendData>get_ReciveFriendList()
	{
		return IvtFriendLst;
	}
    
    /// <summary>
    /// Removes the request and updates the UI count so the badge matches the list.
    /// </summary>
    public void removeReciveInviteList(FriendData _data)
    {
        IvtFriendLst.Remove(_data);
        UIManager.instance.UpdateFriendInviteCnt(IvtFriendLst.Count);
    } 
    
    /// <summary>
    /// User ids that were sent a friend request while this manager has existed.
    /// </summary>
    Dictionary<int, bool> SendInviteUser = new Dictionary<int, bool>();
    public void SetSendInviteUser(int _userID)
    {
        SendInviteUser[_userID] = true;
    }

    /// <summary>
    /// True when the user is already a friend or was already sent a request. The friend list is
    /// checked first by linear scan.
    /// </summary>
    public bool GetSendInviteUser(int _userID)
    {
        for (int i = 0 ; i < FriendDataList.Count; i++)
        {
            if (FriendDataList[i].friendUserID == _userID)
            {
                return true;
            }
        }
        return SendInviteUser.ContainsKey(_userID);
    }

	#region 친구정보 보기 
	public 	FriendData	m_pSelectFriend;

	public UnitData selectUnitData;

	
	/// <summary>
	/// Keyed by a running index starting at 1, given only to units placed in a slot, so the keys
	/// run 1 to N in reply order.
	/// </summary>
	Dictionary<int, UnitData> Dic_FriendUnitData = new Dictionary<int, UnitData>();
	PartyData[] m_FriendPartyDataArr = new PartyData[3];
	int m_FriendUnitScore = 0;
	UnitData	m_MainFriendUnit	= null;
	/// <summary>
	/// Rebuilds the dictionary and three empty parties. In each row, index 0 is a 1-based party
	/// number and index 1 is a location; only rows with a location above 0 are kept. For the party
	/// matching MonMainPtIdx, index 9 is added to the score, and a 1 at index 8 marks the main
	/// unit. Party numbers above 3 still store the unit but add it to no party.
	/// </summary>
	public void setSelectFriendPartyInfo(Dictionary<string, object> data)
	{
		Dic_FriendUnitData.Clear();
		
		for (int i = 0; i < friendPartyDataArr.Length; i++)
		{
			m_FriendPartyDataArr[i] = new PartyData(i);
		}

		Dictionary<string, object> a = (Dictionary<string, object>)data["MonLst"];
		List<object> arrData = (List<object>)a["Data"];
		
		int leaderMonsterIdx = JsonDecode.toInt("MonMainPtIdx", data);
		
		int unitIdx = 1;
		int partyNum = 0;
		UnitData newUnitData = null;
		int locationNum;
		m_FriendUnitScore = 0;
		foreach (object t in arrData)
		{
			List<object> infoList = (List<object>)t;
			partyNum = Convert.ToInt32(infoList[0]);
			locationNum = Convert.ToInt32(infoList[1]);
			if (locationNum > 0)
			{
				newUnitData = new UnitData(unitIdx, infoList);
				
				if (leaderMonsterIdx == partyNum)
				{
					m_FriendUnitScore += Convert.ToInt32(infoList[9]);
					
					if (Convert.ToInt32(infoList[8]) == 1)
					{
						m_MainFriendUnit = newUnitData;
					}
				}

				Dic_FriendUnitData.Add(unitIdx, newUnitData);

				int partyIdx = partyNum - 1;
				if (friendPartyDataArr.Length > partyIdx)
				{
					friendPartyDataArr[partyIdx].addFriendPartyUnit(unitIdx);
				}

				unitIdx++;

			}
		}
	}

	public int FriendUnitScore { get { return m_FriendUnitScore; } }
	public UnitData MainFriendUnit { get { return m_MainFriendUnit; } }

	public Dictionary<int, UnitData> get_FriendUnitDataDic()
	{
		return Dic_FriendUnitData;
	}
	public PartyData[] friendPartyDataArr { get { return m_FriendPartyDataArr; } }

	/// <summary>
	/// Logs an error and returns null for an index that the last setSelectFriendPartyInfo call did
	/// not create.
	/// </summary>
	public UnitData get_FriendUnitData( int nIdx  )
	{
		if (Dic_FriendUnitData.ContainsKey(nIdx) == false)
		{
			Debug.LogError("get_FriendUnitData is Null:" + nIdx );
			return null;
		}
			
		return Dic_FriendUnitData[nIdx] ;
	}
	#endregion

	#region 몬스터 랭킹
	/// <summary>
	/// The total list is keyed by MonFPRk. The A, B and C lists below are keyed by UserRk.
	/// </summary>
	Dictionary<int, MonFPRankData> m_MonFPRkDic = new Dictionary<int, MonFPRankData>();
	Dictionary<int, MonFPRankData> m_AMonRkDic = new Dictionary<int, MonFPRankData>();
	Dictionary<int, MonFPRankData> m_BMonRkDic = new Dictionary<int, MonFPRankData>();
	Dictionary<int, MonFPRankData> m_CMonRkDic = new Dictionary<int, MonFPRankData>();
	int m_nMyMonFPRkNum = 0;				//몬스터 타입들의 공용 mine 추천리스트 슬롯에서 마이몬스터의 전투력순위		
	/// <summary>
	/// The player's own rank in the A, B and C lists, taken from MyRank.
	/// </summary>
	int m_nARkNum = 0;
	int m_nBRkNum = 0;
	int m_nCRkNum = 0;
	DateTime NextMonFPRkLst;	//몬스터 랭킹리스트를 가져와도 되는 시간.

	/// <summary>
	/// Returns false, meaning no fetch is needed, only when the chosen cache is non-empty and still
	/// valid. The time check clears every cache once the time has passed. Rank types not listed
	/// here always return true.
	/// </summary>
	public bool isGetMonFPRkList(RankType rankType)
	{
		switch (rankType)
		{
			case RankType.TotalBattle:
				if (m_MonFPRkDic.Count > 0 && check_RkLstTime()) return false;
                break;
			case RankType.ARank:
				if (m_AMonRkDic.Count > 0 && check_RkLstTime()) return false;
				break;
			case RankType.BRank:
				if (m_BMonRkDic.Count > 0 && check_RkLstTime()) return false;
				break;
			case RankType.CRank:
				if (m_CMonRkDic.Count > 0 && check_RkLstTime()) return false;
				break;
		}
		return true;
	}

	/// <summary>
	/// All four lists share one expiry time, so when it passes they are all emptied together.
	/// Before any reply the time is DateTime.MinValue, so the first check clears the caches and
	/// returns false.
	/// </summary>
	public bool check_RkLstTime()
	{
		if (NextMonFPRkLst > TimeManager.instance.Now)
		{
			return true;
		}

		m_MonFPRkDic.Clear();
		m_AMonRkDic.Clear();
		m_BMonRkDic.Clear();
		m_CMonRkDic.Clear();

		return false;
	}

	public Dictionary<int, MonFPRankData> getMonFPRkDic { get { return m_MonFPRkDic; } }
	public Dictionary<int, MonFPRankData> getAMonRkDic { get { return m_AMonRkDic; } }
	public Dictionary<int, MonFPRankData> getBMonRkDic { get { return m_BMonRkDic; } }
	public Dictionary<int, MonFPRankData> getCMonRkDic { get { return m_CMonRkDic; } }
	public int myMonFPRank { get { return m_nMyMonFPRkNum; } }
	public int ARkNum { get { return m_nARkNum; } }
	public int BRkNum { get { return m_nBRkNum; } }
	public int CRkNum { get { return m_nCRkNum; } }

	/// <summary>
	/// _rankType must be ARank, BRank or CRank; any other value leaves dic null. The player's row
	/// is flagged only when the entry at MyRank also carries the player's UserID.
	/// </summary>
	public void setMonRnRkLst(RankType _rankType, Dictionary<string, object> _data)
	{
		Dictionary<int, MonFPRankData> dic = null;
		NextMonFPRkLst = TimeManager.instance.ParseExact(JsonDecode.toString("UpTm", _data));
		int myRkNum = JsonDecode.toInt("MyRank", _data);

		switch (_rankType)
		{
			case RankType.ARank:
				m_AMonRkDic.Clear();
				dic = m_AMonRkDic;
				m_nARkNum = myRkNum;
				break;
			case RankType.BRank:
				m_BMonRkDic.Clear();
				dic = m_BMonRkDic;
				m_nBRkNum = myRkNum;
				break;
			case RankType.CRank:
				m_CMonRkDic.Clear();
				dic = m_CMonRkDic;
				m_nCRkNum = myRkNum;
				break;
		}

		Dictionary<string, object> a = (Dictionary<string, object>)_data["MonFPRkLst"];
		List<object> arrData = (List<object>)a["Data"];

		MonFPRankData newMonFPRankData = null;
		foreach (object t in arrData)
		{
			newMonFPRankData = new MonFPRankData((List<object>)t ,true);
			dic.Add(newMonFPRankData.UserRk, newMonFPRankData);
		}

		if (dic.ContainsKey(myRkNum))
		{
			if(dic[myRkNum].UserID == UserMain.instance.UserID)
			{
				dic[myRkNum].isMyRank = true;
			}
		}
	}

	/// <summary>
	/// Stores the total list keyed by MonFPRk and flags the entry at MyRank without checking the
	/// user id.
	/// </summary>
	public void setMonFPRkLst(Dictionary<string, object> _data)
	{
		m_MonFPRkDic.Clear();
		
		NextMonFPRkLst = TimeManager.instance.ParseExact(JsonDecode.toString("UpTm", _data));
		m_nMyMonFPRkNum = JsonDecode.toInt("MyRank", _data);

		Dictionary<string, object> a = (Dictionary<string, object>)_data["MonFPRkLst"];
        List<object> arrData = (List<object>)a["Data"];

		MonFPRankData kTempMonFPRankInfo = null;
		foreach (object t in arrData)
		{
			kTempMonFPRankInfo = new MonFPRankData((List<object>)t, false);
			m_MonFPRkDic.Add(kTempMonFPRankInfo.MonFPRk, kTempMonFPRankInfo);
		}

		if (m_MonFPRkDic.ContainsKey(m_nMyMonFPRkNum)) m_MonFPRkDic[m_nMyMonFPRkNum].isMyRank = true;


	}

    #endregion





}
