/*
 * Keeps one TCP connection to a chat and raid server and turns its packets into chat lists, popups
 * and raid state. A background thread connects, sends the login packet and starts receiving.
 * Received packets wait in ReceiveDataList, and Update takes one per frame and handles it by its
 * kind on the main thread. Each frame Update also runs a response timeout, a reconnect countdown
 * and, while a raid game is playing, a periodic game-data send. Send methods pack fields in a
 * fixed order with NETPACKET.InPutByte, and receive methods read them back with OutPutVariable
 * from a moving offset, so reordering any read shifts every later field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class NetSockets : SocketBase
{
	
	#region Raid data
	public const float RaidRefreshTimer = 0.25f; //0.25f 초당 4번씩 
	/// <summary>
	/// True once a room party packet has arrived and until the room is left or the connection
	/// drops; it decides whether a disconnect shows the raid popup.
	/// </summary>
	private bool RaidJoinFlag = false;
	private float RaidSendTimer = 0f;

	/// <summary>
	/// Set when this client asks to join or accepts an invite, so that only the first following
	/// MATCH_SET_USER packet opens the room UI.
	/// </summary>
	public bool RoomJoinOpenUI = false;
	/// <summary>
	/// Guards ReceiveRaidResult so a repeated result packet is handled once; cleared again on every
	/// join or accepted invite.
	/// </summary>
	private bool ResultUIOpen = false;
	byte ItemChoice = 0;

	/// <summary>
	/// Labels stored by SendRaidUserCount and filled in by ReceiveRaidUserCount, one value per
	/// label.
	/// </summary>
	TextLabel[] UserCountText;
	/// <summary>
	/// Inviter nickname kept from ReceiveFriendInvite so that a decline in PopupResultInvite can
	/// name who to answer.
	/// </summary>
	string InviteUserNickName;
	#endregion

	bool SocketDebug = false;
	/// <summary>
	/// Set in Awake; the rest of this class and other code reach the connection through it.
	/// </summary>
	public static NetSockets instance = null;

	public NETSTATE state = NETSTATE.NONE;
	DelServerMessage delServerMessage;
	DelServerMessage delNoticeMessage;

	public string UserNickName = string.Empty;
	public string GuildName = string.Empty;
	public System.Collections.Generic.List<string> ChanelData = new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<string> SceretData = new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<string> GuildData = new System.Collections.Generic.List<string>();

	/// <summary>
	/// Last channel number, sent with the login packet and updated from login and channel-move
	/// replies.
	/// </summary>
	int ChanelPosSave = 0;
	string UserID;

	void Awake()
	{
		// Assigned before Init so that anything Init triggers can already reach the instance.
		instance = this;
		Init();
	}

	void Start()
	{
	}

	/// <summary>
	/// The order matters: queued packets are handled first, which resets the timeout before it is
	/// checked, and the raid send runs last.
	/// </summary>
	void Update()
	{
		ReceiveUpdateCheckList();	// 수신 응답 리스트 체크 
		SendReciveTimeOutCheck();	// 응답 관련 타임아웃주기 체크 
		RetryUpdate();				// 클라이언트 재시도 체크
		NetClosePopupOpenCheck(); 
		NetConnectCheck();			// 논리서버 연결 체크.
		RaidUpdate();
	}
	void NetClosePopupOpenCheck()
	{
		// While no connection exists, this runs every frame; RetryConnect itself limits how often
		// a reconnect is actually started.
		if (ConnectCheck() == false)
		{
			RaidNetDisConnect();
			RetryConnect();
		}
	}

	/// <summary>
	/// Only one packet is taken per frame, so a backlog of N packets takes N frames to drain.
	/// </summary>
	void ReceiveUpdateCheckList()
	{
		NETPACKET _NetPacket = null;
		// The lock covers just the dequeue; handling happens outside it so the receive thread is
		// not blocked while handlers open UI.
		lock (ReceiveDataList)
		{
			if (ReceiveDataList.Count == 0) return;
			_NetPacket = ReceiveDataList.Dequeue();
		}

		// Any received packet stops the response timeout by setting the timer back to zero.
		TimeOutInit();
		NetReciveKind(_NetPacket);
	}

	#region 네트워크(리시브의 스레드) 관련 

	/// <summary>
	/// Static, so the countdown is shared by every NetSockets instance; zero means no countdown is
	/// running.
	/// </summary>
	static float TimeOutTimer = 0f;
	public static object LockObject = new object();

	public void Init()
	{
		#region 기본 설정  
		// The state is assigned directly rather than through SetState, whose NONE case would call
		// NetClose and interrupt and drop NetThread.
		state = NETSTATE.NONE;
		if (ClientSorket != null) ClientSorket.Close();
		lock (ReceiveDataList) ReceiveDataList.Clear();
		ClientSorket = null;
		#endregion

		TimeOutInit();
		#region 데이터 초기화

		RaidInit();
		#endregion
	}

	/// <summary>
	/// Stores the identity that NetSendLogin packs, then starts the receive thread, which does the
	/// actual connect.
	/// </summary>
	public void ConnectServer(string _Userid, string _NickName)
	{
		UserID = _Userid;
		UserNickName = _NickName;

		ReceiveThreadStart();
	}

	System.Threading.Thread NetThread = null;
	public void ReceiveThreadStart()
	{
		// Only one receive thread may exist; NetClose and the SERVER_DOWN state clear NetThread so
		// that a later call can start a new one.
		if (NetThread != null) return;
		NetThread = new System.Threading.Thread(new ThreadStart(ReceiiveUpdate));
		NetThread.Start();   //발급받은 스레드 실행.		
	}
	/// <summary>
	/// Runs on the receive thread. Connect blocks until it succeeds or throws; any exception ends
	/// in SERVER_DOWN, which also lets the thread be started again.
	/// </summary>
	void ConnectServer()
	{
		if (ClientSorket != null) NetClose();

		try
		{
			Init();
			//서버 와 포트번호를 적당히 넣어줍니당.
			string _sockAdress = SocketData.SockAdress;
			int _port = SocketData.ServerPort;

			SetState(NETSTATE.SERVER_CONNENTING);
			if (TextData.debug)
			{
				Debug.Log("Try Connect Start -----" + _sockAdress + " , " + _port);
			}
			IPEndPoint ServerAdress = new IPEndPoint(IPAddress.Parse(_sockAdress), _port);
			ClientSorket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			ClientSorket.Connect(ServerAdress);
			if (ClientSorket != null && ClientSorket.Connected)
			{
				// Login is sent right after the connect succeeds, before receiving begins in
				// ReceiiveUpdate.
				SetState(NETSTATE.CONNECT);
				NetSendLogin();
			}
			else
			{
				ClientSorket = null;
				SetState(NETSTATE.SERVER_DOWN);
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("Connect FAILE == " + ex);
			SetState(NETSTATE.SERVER_DOWN);
		}
	}

	/// <summary>
	/// Closes the socket in the base class, marks the state CLOSE under LockObject and interrupts
	/// the receive thread, so the next ReceiveThreadStart can create a fresh one.
	/// </summary>
	public override void NetClose()
	{
		try
		{
			base.NetClose();

			lock (LockObject)
			{
				SetState(NETSTATE.CLOSE);		
			}
			if (NetThread != null)
			{
				NetThread.Interrupt();
				NetThread = null;
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("NetClose Ex == " + e);
		}
	}

	#region ROOM + NET RETRY 

	float RetryServerConnectTimer = 0f;

	/// <summary>
	/// Acts only after a close or a failed connect, and only once the countdown from RetryUpdate
	/// has reached zero. The wait before the next try is 1 second when RaidJoinFlag is set and 10
	/// seconds otherwise. Init resets the socket and raid data, and SetState(START) launches a new
	/// receive thread.
	/// </summary>
	void RetryConnect()
	{
		if (state == NETSTATE.CLOSE || state == NETSTATE.SERVER_DOWN)
		{
			if (RetryServerConnectTimer > 0f) return;

			if (RaidJoinFlag)
			{//레이드 중 
				RetryServerConnectTimer = 1f;
			}
			else
			{//일반 모드
				RetryServerConnectTimer = 10f;
			}

			if(SocketDebug) Debug.Log("Retry Connect == ~~");
			NetSockets.instance.Init();
			NetSockets.instance.SetState(NETSTATE.START);
		}
	}
	/// <summary>
	/// Counts the retry wait down by frame time and clamps at zero; for example 10 seconds at 60
	/// frames per second takes about 600 frames.
	/// </summary>
	void RetryUpdate()
	{
		if (RetryServerConnectTimer <= 0f) return;
		RetryServerConnectTimer -= Time.deltaTime;
		if (RetryServerConnectTimer < 0f) RetryServerConnectTimer = 0f;
	}
	#endregion

	public void TimeOutInit()
	{
		TimeOutTimer = 0f;
	}
	/// <summary>
	/// Counts down only while connected and only after SetTimerOutTimer started it; reaching zero
	/// closes the connection, which then goes through the retry path.
	/// </summary>
	void SendReciveTimeOutCheck()
	{
		//연결 실패시는 체크안함 
		if (ConnectCheck() == false) return;
		if (TimeOutTimer <= 0f) return;
		TimeOutTimer -= Time.deltaTime;
		if (TimeOutTimer <= 0f)
		{
			NetClose();
		}
	}
	/// <summary>
	/// Starts a 15-second wait for a response unless one is already running; any received packet
	/// stops it through TimeOutInit.
	/// </summary>
	void SetTimerOutTimer()
	{
		//연결 실패시는 체크안함 
		if (ConnectCheck() == false) return;
		if (TimeOutTimer > 0f) return;
		TimeOutTimer = 15f;
	}


	/// <summary>
	/// 본섭 클라이언트 춏 페이지 접속.
	/// </summary>
	void ReceiiveUpdate() //thread, 혹시 몰라서 클라액션 쪽은 전부 try catch 해놨습니다 ㅜ_ㅜ
	{
		ConnectServer();
		if (ConnectCheck() == false) return;
		try
		{
			ClientSorket.ReceiveTimeout = 30000;   //데이터를 넘겨준 후, 30초간 기다린다.

			BeginReceive();
		}
		catch (System.Exception e)
		{
			NetClose();
			Debug.Log("Error == " + e);
		}
	}
	#endregion

	#region 이하 버전 체크 , 로그인 , 
	/// <summary>
	/// Besides storing the state, START launches the receive thread, NONE closes the connection and
	/// SERVER_DOWN clears NetThread so that a retry can start another thread.
	/// </summary>
	public void SetState(NETSTATE _state)
	{
		this.state = _state;
		switch (_state)
		{
			case NETSTATE.START:
				ReceiveThreadStart();
				break;
			case NETSTATE.CONNECT:
				break;
			case NETSTATE.NONE:
				NetClose();
				break;

			case NETSTATE.SERVER_DOWN:
				NetThread = null;
				break;
		}
	}
	/// <summary>
	/// CHANEL_MESSAGE maps to the channel list and USER_SECRET_TALK to the secret list; every other
	/// kind falls through to the guild list.
	/// </summary>
	public System.Collections.Generic.List<string> GetListData(NETKIND _netkind)
	{
		if (_netkind == NETKIND.CHANEL_MESSAGE) return ChanelData;
		else if (_netkind == NETKIND.USER_SECRET_TALK) return SceretData;
		else return this.GuildData;
	}

	public System.Collections.Generic.List<string> GetListData(ChattingKind _chatingKind)
	{
		// The kind whose value is 0 selects the channel list.
		if ((int)_chatingKind == 0) return ChanelData;
		else if (_chatingKind == ChattingKind.SecretTalk) return SceretData;
		else return this.GuildData;
	}

	public void OnApplicationQuit()
	{
		NetClose();
	}
	#endregion

	#region 리시브 키에 대한 종류별 호출 함수 
	/// <summary>
	/// 리시브 체크 추가 ( ChattingMessage , CheckSumRequest )
	/// </summary>
	private void NetReciveKind(NETPACKET _NetRecMsg)
	{
		if (ServerErrorMessageCheck(_NetRecMsg)) return;
		#region 종료  
		switch (_NetRecMsg.Kind)
		{
			case NETKIND.NONE:
				break;
			case NETKIND.LOGIN: RecciveLogin(_NetRecMsg); break;

			case NETKIND.SUSPEND: RecieveSuspend(); break; //서버 점검 시작 
			case NETKIND.RESUME: RecieveResume(); break; //서버 점검 완료 

			case NETKIND.ALLMESSAGESEND: ReciveChattingMessage(_NetRecMsg.Kind, _NetRecMsg.Message); break; //전체채팅 
			case NETKIND.CHANEL_MESSAGE: ReciveChattingMessage(_NetRecMsg.Kind, _NetRecMsg.Message); break;	//채널 채팅
			case NETKIND.GUILD_MESSAGE: ReciveChattingMessage(_NetRecMsg.Kind, _NetRecMsg.Message); break; //길드 채팅
			case NETKIND.USER_SECRET_TALK: ReciveChattingMessage(_NetRecMsg.Kind, _NetRecMsg.Message); break; //귓속말
			case NETKIND.BUYCARD_MESSAGE: ReciveChattingMessage(_NetRecMsg.Kind, _NetRecMsg.Message); break; //카드 구매 방송
			
			//네트워크 생존 채크 
			case NETKIND.CON_CHECK: break;

			case NETKIND.CHANEL_MOVE: ReceiveChanelMove(_NetRecMsg); break;

			case NETKIND.CONNECTLIST_COUNT: ReceiveConnectCnt(_NetRecMsg); break;
			case NETKIND.DEBUG_LOG: ReceiveDebugLog(_NetRecMsg); break;
			#region 레이드 
			case NETKIND.GAME_EXIT: ReceiveGameExit(_NetRecMsg); break;

			case NETKIND.MATCH_SET_USER: ReceiveRaidRoomPartyData(_NetRecMsg); break;
			case NETKIND.ROOM_OUT: ReceiveRoomOut(); break;

			case NETKIND.GAME_START: ReceiveGameStart(); break;
			case NETKIND.GAME_DATA: ReceiveRaidGameData(_NetRecMsg); break;
			case NETKIND.RAID_CON_USERCOUNT: ReceiveRaidUserCount(_NetRecMsg); break;
			case NETKIND.ROOM_INVITE_FRIEND: ReceiveFriendInvite(_NetRecMsg); break;
			case NETKIND.RAID_RESULT: ReceiveRaidResult(_NetRecMsg); break;
			case NETKIND.RAID_GETITEM: ReceiveGetItem(_NetRecMsg); break;
			#endregion
			default:
				Debug.LogError("Error Kind == " + _NetRecMsg.Kind);
				Debug.Log("Err Log : " + _NetRecMsg.ErrorMsg);
				break;
		}
		#endregion
	}
	/// <summary>
	/// Error codes 100 and 101 carry a message string at offset 0, which is shown as an alert. With
	/// 100 the method returns true and the packet goes no further; with 101 the packet is still
	/// handled by its kind.
	/// </summary>
	bool ServerErrorMessageCheck(NETPACKET _NetRecMsg)
	{
		int _errorCode = _NetRecMsg.ErrorCode;

		if (_errorCode == 100 || _errorCode == 101)
		{
			string _str = string.Empty;
			int _index = 0;
			NETPACKET.OutPutVariable(_NetRecMsg.Message, ref _index, ref _str);
			PopUpManager.instance.addAlertPopDialog(_str);

			if (_errorCode == 100) //강제 종료 패킷
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// On success the first int is the channel; the channel text string is read and added to the
	/// channel chat only when that channel differs from the saved one. With error code 1 the login
	/// is sent again, and any nonzero code is logged.
	/// </summary>
	void RecciveLogin(NETPACKET _net)
	{
		int _err = _net.ErrorCode;

		if (_err == 0)
		{
			int _index = 0;
			int _ch = 0;
			NETPACKET.OutPutVariable(_net.Message, ref _index, ref _ch);
			if (ChanelPosSave != _ch)
			{
				ChanelPosSave = _ch;
				string _str = string.Empty;
				NETPACKET.OutPutVariable(_net.Message, ref _index, ref _str);
				ChattingListAdd(ChanelData, _str);
			}
		}
		else
		{
			if(_net.ErrorCode == 1) NetSendLogin();
			//서버 로그인이 실패했다면 클라이언트 정보 확인 
			Debug.LogError("_net.GetMessage() == " + _net.GetMessage());
		}		
	}

	public void SendSuspend()
	{
		SendMessage(NETKIND.SUSPEND);
	}
	void RecieveSuspend()
	{
	}

	public void SendResume()
	{
		SendMessage(NETKIND.RESUME);
	}
	void RecieveResume()
	{
	}
	#endregion

	#region DEBUG 관련 
	public void SendConnectCount()
	{
		SendMessage(NETKIND.CONNECTLIST_COUNT); 
	}
	/// <summary>
	/// The payload is a count N followed by N ints and then 24 more ints, one for each hour index
	/// from 0 to 23.
	/// </summary>
	void ReceiveConnectCnt(NETPACKET _netkind)
	{
		string _str = string.Empty;
		string _totalConStr = string.Empty;	//카운트 
		int _count = 0;

		int _index = 0;
		NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref _count);

		for (int i = 0; i < _count; ++i)
		{
			int _conCount = 0;
			NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref _conCount);
			_totalConStr += string.Format("{0}\n", _conCount);
		}
		for (int i = 0; i < 24; ++i)
		{
			int _conCount = 0;
			NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref _conCount);
			_str += string.Format("{0}시 : {1} \n", i, _conCount);
		}
	}
	void ReceiveDebugLog(NETPACKET _netkind)
	{
		int _index = 0;
		string _str = string.Empty;
		int _count = 0;

		NETPACKET.OutPutVariable(_netkind.Message, ref _count, ref _str);
	}
	#endregion

	#region 채팅 관련
	//일단 서버에 서버 온 상태 가 됐으면 로그인을 보낸다.
	private void NetSendLogin()
	{
		int _size = 0;
		byte[] _send = new byte[1024];
		NETPACKET.InPutByte(_send, ref _size, UserID);

		//유저 플랫폼 값 추가
		int _platform = 0;
		if (Application.platform == RuntimePlatform.Android)
		{//구글 
			_platform = 2;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{//건달이
			_platform = 1;
		}
		NETPACKET.InPutByte(_send, ref _size, _platform);
		NETPACKET.InPutByte(_send, ref _size, UserNickName);
		// GuildName is refreshed from GuildManager when guild data exists; otherwise the last
		// value, possibly cleared by SendGuildOut, is sent.
		if (GuildManager.instance.userGuildData != null)
		{
			GuildName = GuildManager.instance.userGuildData.GudNm;
		}
		NETPACKET.InPutByte(_send, ref _size, GuildName);
		NETPACKET.InPutByte(_send, ref _size, ChanelPosSave);
		NETPACKET.InPutByte(_send, ref _size, URLData.GAME_VERSION);
		
		//레이드 용 임시 
		NETPACKET.InPutByte(_send, ref _size, (int)UserMain.instance.UserID);

		byte[] _data = new byte[_size];
		Array.Copy(_send, 0, _data, 0, _size);

		SendMessage(NETKIND.LOGIN, _data);	//로그인 메세지 신호	
	}
	/// <summary>
	/// The channel int is written at the start and the whole 64-byte buffer is sent.
	/// </summary>
	public void SendChanelMove(int _Chanel)
	{
		int _index = 0;
		byte[] _send = new byte[64];
		NETPACKET.InPutByte(_send, ref _index, _Chanel);
		SendMessage(NETKIND.CHANEL_MOVE, _send);
	}
	/// <summary>
	/// On error code 0 the new channel number is read first into ChanelPosSave; on any other code
	/// the text string is read from offset 0. In both cases the text goes to the channel chat and
	/// to delServerMessage.
	/// </summary>
	public void ReceiveChanelMove(NETPACKET _netkind)
	{
		int _index = 0;
		if (_netkind.ErrorCode == 0)
		{
			NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref ChanelPosSave);
		}
		string _str = string.Empty;
		NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref _str);
		ChattingListAdd(ChanelData, _str);
		if (delServerMessage != null) delServerMessage(_str);
	}

	#region 카드 판매
	/// <summary>
	/// Broadcasts a card draw. Draws of 3 stars or fewer are dropped unless the kind is CUBE_UP;
	/// for example 4 stars is sent and 3 is not. MONSTER_BLACK_COIN is sent as MONSTER_GOLD_BELL.
	/// </summary>
	public void CardBuyMessageSend(GatchaKIND _kind, int _star, string _message)
	{
		//byte[0] = 뽑기 타입 
		//byte[1] = 별 등급 
		//bytr[2~] = 메세지 
		if (_kind != GatchaKIND.CUBE_UP)
		{
			if (_star <= 3) return;
		}

		byte[] _send = new byte[512];
		int _size = 0;
		if (_kind == GatchaKIND.MONSTER_BLACK_COIN) _kind = GatchaKIND.MONSTER_GOLD_BELL;

		NETPACKET.InPutByte(_send, ref _size, (int)_kind);
		NETPACKET.InPutByte(_send, ref _size, _star);
		NETPACKET.InPutByte(_send, ref _size, _message);

		byte[] _data = NETPACKET.ArrayCopy(_send, _size);

		SendMessage(NETKIND.BUYCARD_MESSAGE, _data);
	}
	#endregion

	#region Chatting Message 
	public void ChattingMessageSend(NETKIND _netkind, string _message)
	{
		byte[] _send = new byte[512];
		int _size = 0;
		NETPACKET.InPutByte(_send, ref _size, _message);
		byte[] _data = NETPACKET.ArrayCopy(_send, _size);
		SendMessage(_netkind, _data);
	}

	/// <summary>
	/// Secret talk carries one string with no count prefix; other kinds start with a count of
	/// strings. All-user messages go to the channel list and, if a notice delegate is set, to it,
	/// returning at once so later strings and delServerMessage are skipped. Channel and card
	/// messages go to the channel list only, and other kinds to both the channel list and their own
	/// list. delServerMessage receives only the last string, or an empty string when the count is
	/// 0.
	/// </summary>
	public void ReciveChattingMessage(NETKIND _netKind, byte[] data)
	{
		int _offset = 0;
		//길드의 경우는 메세지를 보낼 수 있다. 
		string _message = string.Empty;
		int _count = 0;
		if (_netKind == NETKIND.USER_SECRET_TALK) _count = 1;
		else NETPACKET.OutPutVariable(data, ref _offset, ref _count);

		for (int i = 0; i < _count; ++i)
		{
			NETPACKET.OutPutVariable(data, ref _offset, ref _message);
			if (_netKind == NETKIND.ALLMESSAGESEND)
			{
				ChattingListAdd(ChanelData, _message);

				//공지. 
				if (delNoticeMessage != null)
				{
					delNoticeMessage(_message);
					return;
				}
			}
			else if (_netKind == NETKIND.CHANEL_MESSAGE || _netKind == NETKIND.BUYCARD_MESSAGE)
			{
				ChattingListAdd(ChanelData, _message);
			}
			else
			{
				ChattingListAdd(ChanelData, _message);
				ChattingListAdd(GetListData(_netKind), _message);
			}
		}		

		if (delServerMessage != null)
			delServerMessage(_message);
	}

	/// <summary>
	/// Registers the callbacks that ReciveChattingMessage and ReceiveChanelMove use to pass text to
	/// the UI; either may be null.
	/// </summary>
	public void SetChattingMessageReturn(DelServerMessage _del, DelServerMessage _noticeDel)
	{
		this.delServerMessage = _del;
		this.delNoticeMessage = _noticeDel;
	}

	/// <summary>
	/// Keeps at most 50 entries by dropping the oldest: adding a 51st message removes index 0.
	/// </summary>
	public void ChattingListAdd(List<string> _list, string _message)
	{
		_list.Add(_message);
		if (_list.Count > 50) _list.RemoveAt(0);
	}

	/// <summary>
	/// 전체 방송 
	/// </summary>
	public void AllUserMessageSend(string _msg)
	{
		byte[] _send = new byte[512];
		int _size = 0;

		NETPACKET.InPutByte(_send, ref _size, _msg);

		byte[] _data = NETPACKET.ArrayCopy(_send, _size);
		SendMessage(NETKIND.ALLMESSAGESEND, _data);
	}

	public void SendSecretMessage(string _talkName, string _message)
	{
		// An empty recipient or empty message sends nothing.
		if (_talkName == string.Empty) return;
		if (_message == string.Empty) return;

		byte[] _send = new byte[512];
		int _size = 0;

		NETPACKET.InPutByte(_send, ref _size, _talkName);
		NETPACKET.InPutByte(_send, ref _size, _message);

		byte[] _data = NETPACKET.ArrayCopy(_send, _size);
		SendMessage(NETKIND.USER_SECRET_TALK, _data);		
	}
	#endregion

	#region Guild 관련
	/// <summary>
	/// Clears the stored guild name locally before telling the server, so a later login sends no
	/// guild unless GuildManager still has guild data.
	/// </summary>
	public void SendGuildOut()
	{
		GuildName = string.Empty;
		SendMessage(NETKIND.GUILD_OUT);
	}

	/// <summary>
	/// The name is stored for later logins and the whole 128-byte buffer is sent.
	/// </summary>
	public void SendGuildJoin(string _guildName)
	{
		GuildName = _guildName;

		int _size = 0;
		byte[] _send = new byte[128];
		NETPACKET.InPutByte(_send, ref _size, GuildName);
		SendMessage(NETKIND.GUILD_JOIN, _send);
	}
	public void SendGuildforceMemOut(string _NickName)
	{
		int _size = 0;
		byte[] _send = new byte[128];
		NETPACKET.InPutByte(_send, ref _size, _NickName);
		SendMessage(NETKIND.GUILD_FORCE_MEMOUT, _send);
	}
	#endregion
	
	#endregion

	#region Exit
	/// <summary>
	/// Acts only when the first string is exactly "GameEndResult"; the second string is shown in a
	/// popup whose confirm closes the connection and quits the application.
	/// </summary>
	void ReceiveGameExit(NETPACKET _netkind)
	{
		string _str = string.Empty;
		int _index = 0;
		NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref _str);
		if (_str == "GameEndResult")
		{
			NETPACKET.OutPutVariable(_netkind.Message, ref _index, ref _str);
			Debug.Log(TextData.Red("Exit Popup == " + _str));
			PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(_str, PopupGameEndResult));
		}
	}
	void PopupGameEndResult(PopResult result, object param)
	{
		Debug.Log(TextData.Red("PopupGameEndResult == "));
		NetClose();
		Application.Quit();
	}
	#endregion

	#region 레이드 필드 
	#region 기본 정보 
	void RaidInit()
	{
		RaidJoinFlag = false;
		RaidSendTimer = 0f;
	}
	/// <summary>
	/// Runs only while the raid room is in GAME_PLAY. The timer starts at zero, so the first frame
	/// sends at once, and then once every RaidRefreshTimer seconds.
	/// </summary>
	void RaidUpdate()
	{
		if (RaidManager.instance.roomState != RoomState.GAME_PLAY) return;
		RaidSendTimer -= Time.deltaTime;
		if (RaidSendTimer <= 0f)
		{			
			RaidSendTimer = RaidRefreshTimer;
			RaidManager.instance.SendGameData(null);			
		}
	}
	#endregion

	#region Room Start
	/// <summary>
	/// The buffer holds the stage index, a level byte, a job byte and the leader unit data, with
	/// room reserved for 4 + 1 + 1 bytes beyond the unit data; for example 40 bytes of unit data
	/// gives a 46-byte packet.
	/// </summary>
	public void RaidRoomJoin(NETKIND _kind, LEVEL _level)
	{
		byte[] _userUnitData = GetRaidMyData();

		byte[] _data = new byte[_userUnitData.Length + 4 + 1 + 1];
		int _offset = 0;

		NETPACKET.InPutByte(_data, ref _offset, RaidManager.instance.stgData.idx);
		NETPACKET.InPutByte(_data, ref _offset, (byte)_level); 
		NETPACKET.InPutByte(_data, ref _offset, (byte)GetUnitJob());
		NETPACKET.InPutByte(_data, ref _offset, _userUnitData);
		RoomJoinOpenUI = true;
		ResultUIOpen = false;

		SendMessage(_kind, _data);
	}

	/// <summary>
	/// Serializes the main party leader unit into a 512-byte work buffer and returns it through
	/// ArrayCopyLenthAdd with the written size.
	/// </summary>
	private byte[] GetRaidMyData()
	{
		byte[] _data = new byte[512];
		int _offset = 0;
		
		int idx = UserMain.instance.mainPartyData.leaderID;
		UserMain.instance.get_UnitData(idx).GetByteInfo(_data, ref _offset);

		byte[] _userUnitData = NETPACKET.ArrayCopyLenthAdd(_data, _offset);
		return _userUnitData;
	}

	/// <summary>
	/// The job is LIMITED when the leader's skill icon index equals UnitSkillIcon.Special,
	/// otherwise NORMAL.
	/// </summary>
	private UnitJob GetUnitJob()
	{
		int idx = UserMain.instance.mainPartyData.leaderID;
		int _typeIndex = UserMain.instance.get_UnitData(idx).table.skillIconIndex;
		bool _isJob = _typeIndex == (int)UnitSkillIcon.Special;
		UnitJob _job = _isJob ? UnitJob.LIMITED : UnitJob.NORMAL;
		return _job;
	}

	/// <summary> 방입장 
	/// </summary>	
	void ReceiveRaidRoomPartyData(NETPACKET _netkind)
	{
		if (RaidJoinFlag == false && RoomJoinOpenUI == true)
		{
			RoomJoinOpenUI = false;
			UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(UI_InfoType.RaidRoomUI, SoundIndex.menu_button_1);

			SendWebStgStart();
		}

		RaidManager.instance.NotBackKey = true;
		RaidJoinFlag = true;
		RaidManager.instance.SetRoomUser(_netkind.Message);	
	}

	/// <summary> 방나가기  
	/// </summary>
	public void SendRoomOut()
	{
		RaidManager.instance.NotBackKey = false;
		SendMessage(NETKIND.ROOM_OUT);
	}

	void ReceiveRoomOut()
	{
		RaidJoinFlag = false;
		if (RaidRoomUI.instance != null)
		{
			RaidRoomUI.instance.RoomOut();
		}
	}
	#endregion

	#region GAME START
	/// <summary>
	/// Sends a zero-filled 128-byte payload.
	/// </summary>
	public void SendLoadingEnd()
	{
		NetSockets.instance.SendMessage(NETKIND.RAID_LOADEND, new byte[128]);
	}
	/// <summary>
	/// Switching to GAME_PLAY is what makes RaidUpdate start sending game data.
	/// </summary>
	void ReceiveGameStart()
	{
		RaidManager.instance.roomState = RoomState.GAME_PLAY;
		UIManager.instance.showLoading(false);
	}

	/// <summary> 갑자기 게임에서 연결 끊김 시 
	/// </summary>
	void RaidNetDisConnect()
	{
		if (RaidJoinFlag == false) return;
		RaidJoinFlag = false;		
		RaidInit();

		PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(TextData.RaidText[16], PopupResultNetDisConnect));
	}
	/// <summary>
	/// Returns to the menu state if needed, replaces all UI with the raid room maker and releases
	/// the battle.
	/// </summary>
	void PopupResultNetDisConnect(PopResult _result, object _param)
	{
		if (Main.instance.mainState != MainState.Menu) Main.instance.set_State(MainState.Menu);
		UIManager.instance.release_AllUI();
		UIManager.instance.addUIMenu(UI_InfoType.RaidRoomMakerUI, SoundIndex.menu_button_1);
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
	}
	#endregion

	#region 채팅 내용(게임 관련)
	public void ReceiveRaidRoomRecruit()
	{
		SendMessage(NETKIND.ROOM_STATE_RECRUIT);
	}

	/// <summary> 필드 이동 데이터 
	/// </summary>
	public void RaidGameDataSend(byte[] _data)
	{
		instance.SendMessage(NETKIND.GAME_DATA, _data);
	}

	void ReceiveRaidGameData(NETPACKET _netkind)
	{
		RaidManager.instance.ReceiveGameData(_netkind.Message);
	}
	#endregion

	#region Recive Raid 
	/// <summary>
	/// Setting GAME_END first stops RaidUpdate's sends even for a repeated packet. The payload is a
	/// result byte, a player count, and for each player a flag followed by a damage value when the
	/// flag is true. Players past the local room user count are not read. The web stage-end request
	/// follows.
	/// </summary>
	public void ReceiveRaidResult(NETPACKET _net)
	{
		RaidManager.instance.roomState = RoomState.GAME_END;
		if (ResultUIOpen == true) return;
		ResultUIOpen = true;

		int _offset = 0;
		byte[] _msg = _net.Message;
		byte _result = 0;
		NETPACKET.OutPutVariable(_msg, ref _offset, ref _result);
		RaidManager.instance.result = (RaidResult)_result;

		int _playerCount = 0;
		NETPACKET.OutPutVariable(_msg, ref _offset, ref _playerCount);
		int _roomUserCount = GetRoomUserCount();
		for (int p_i = 0; p_i < _playerCount; p_i++ )
		{
			if (p_i >= _roomUserCount) break;
			bool _IsResultDamage = false;
			NETPACKET.OutPutVariable(_msg, ref _offset, ref _IsResultDamage);
			if(_IsResultDamage)
			{
				NETPACKET.OutPutVariable(_msg, ref _offset, ref RaidManager.instance.RoomUser[p_i].ResultDmg);

			}
		}		

		//레이드 점수 요청 보내기 
		SendstageEnd();
		BattleManager.instance.set_RaidBattleEnd();
	}

	/// <summary>
	/// Returns 0 when RoomUser is null or not a collection.
	/// </summary>
	private int GetRoomUserCount()
	{
		System.Collections.ICollection _users = RaidManager.instance.RoomUser as System.Collections.ICollection;
		return _users != null ? _users.Count : 0;
	}
	#endregion

	#region Raid Item Choice 
	public void SendGetItem(ItemData _data)
	{
		SendGetItem(_data, -1);
	}
	/// <summary>
	/// The item type byte and value are wrapped by ArrayCopyLenthAdd and followed by the index int;
	/// the single-argument overload passes -1.
	/// </summary>
	public void SendGetItem(ItemData _data, int _index)
	{
		byte[] _send = new byte[128];
		int _size = 0;
		NETPACKET.InPutByte(_send, ref _size, (byte)_data.itemType);
		NETPACKET.InPutByte(_send, ref _size, _data.itemValue);
		switch (_data.itemType)
		{
			case ItemType.Gold:
			case ItemType.Enchant:
			case ItemType.Unit:
			case ItemType.BLACKCOIN:
				break;
			default:
				break;
		}

		byte[] _dataList = NETPACKET.ArrayCopyLenthAdd(_send, _size);
		byte[] _dataSend = new byte[_dataList.Length + 4];
		_size = 0;
		NETPACKET.InPutByte(_dataSend, ref _size, _dataList);
		NETPACKET.InPutByte(_dataSend, ref _size, _index);

		SendMessage(NETKIND.RAID_GETITEM, _dataSend);
	}
	/// <summary>
	/// The first value read is used as the entry count, capped at the local room user count. Each
	/// entry has a flag; when it is set, the entry holds a UI index and an item index, followed by
	/// a kind byte and value when the item index is above 0. Enchant values become equipment items.
	/// The choice array comes last, and then the card UI is refreshed.
	/// </summary>
	void ReceiveGetItem(NETPACKET _net)
	{
		int _offset = 0;
		_net.OutPutVariable(ref _offset);
		bool _result = false;
		int _itemIndex = 0;
		int _roomUserCount = GetRoomUserCount();

		for (int i = 0; i < _offset; i++)
		{
			if (i >= _roomUserCount) break;
			_net.OutPutVariable(ref _result);
			if (_result)
			{
				RaidUserData _data = RaidManager.instance.RoomUser[i];
				_net.OutPutVariable(ref _data.ItemOpenUIIndex);
				_net.OutPutVariable(ref _itemIndex);
				if (_itemIndex > 0)
				{
					byte _kind = 0;
					int _value = 0;
					_net.OutPutVariable(ref _kind);
					_net.OutPutVariable(ref _value);
					ItemType _type = (ItemType)_kind;
					if (_type == ItemType.Enchant)
					{
						_data.GetItem = new ItemData(new EquipmentData(_value));
					}
					else
					{
						_data.GetItem = new ItemData(_type, _value);
					}
				}
			}
		}

		//룸에 저장 
		_net.OutPutVariable(ref RaidManager.instance.ChoiceArray); //초기화 안했으니까 결과겠지 							
		if (RaidResultCardOpenUI.instance != null) RaidResultCardOpenUI.instance.SetDataRefeshUI();
	}
	#endregion


	#region Stage Web Define
	/// <summary>
	/// Records the raid stage, dungeon type and level in GameData before asking NetManager to start
	/// the stage; the reply is forwarded to Main.
	/// </summary>
	void SendWebStgStart()
	{
		int _stgId = RaidManager.instance.stgData.idx;
		int _DifficultType = (int)RaidManager.instance.level;
		GameData.SelectStage = _stgId;
		GameData.SelectDungeonType = DungeonType.Raid;
		GameData.SelectStageMode = (int)RaidManager.instance.level;

		
		MoneyType _stgType = RaidManager.instance.GetMoneyType();
		NetManager.instance.SendStageStart(_stgId, 0 ,_DifficultType, 0, (int)_stgType, stageStartRecive);
	}

	void stageStartRecive(Dictionary<string, object> _data)
	{
		Main.instance.stageStartRecive(_data);
	}

	/// <summary> 서버에 스테이지 팜 정보 보내기 
	/// </summary>
	void SendstageEnd()
	{
		int _dan = RaidManager.instance.stgData.idx;
		int _boss = RaidManager.instance.result == RaidResult.WIN ? 1 : 0;
		int _quickMatch = 0;

		int _blackCoin = 0;
		int _partyIndex = UserMain.instance.selectPartyIndex + 1;

		NetManager.instance.SendStageEnd(_dan, _boss, _quickMatch, _blackCoin, 1, _partyIndex, ReceiveStageEnd);
	}
	/// <summary> 팜 정보 결과 리시브
	/// </summary>	
	void ReceiveStageEnd(Dictionary<string, object> _data)
	{
		int _resultCode = JsonDecode.toInt("ResultCode", _data);
		if (_resultCode != 0)
		{
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.StgEnd, _resultCode));
		}

		if (RaidManager.instance.result == RaidResult.WIN)
		{
			InGameItemManager.instance.reciveServerResultReward(_data);			
			SendGetItem(GameData.selectItem);
			NetManager.instance.SendCompleteStageReward(RaidManager.instance.stgData.idx, 
				ReceiveStageReward);
		}
	}
	void ReceiveStageReward(Dictionary<string, object> _data)
	{
		InGameItemManager.instance.reciveServerResultReward(_data);
	}

	#endregion

	#region 초대 friend 초대
	public void SendRaidUserCount(TextLabel[] _CountText)
	{
		UserCountText = _CountText;
		byte[] _send = new byte[16];
		int _size = 0;

		NETPACKET.InPutByte(_send, ref _size, RaidManager.instance.stgData.idx);
		SendMessage(NETKIND.RAID_CON_USERCOUNT, _send);
	}

	/// <summary>
	/// Reads one int per stored label in order; a null label still consumes its value, so later
	/// labels stay aligned.
	/// </summary>
	void ReceiveRaidUserCount(NETPACKET _netkind)
	{
		if (UserCountText == null) return;
		if (UserCountText[0] == null) return;

		int _offset = 0;
		int _userCount = 0;
		for (int i = 0; i < UserCountText.Length; i++)
		{
			NETPACKET.OutPutVariable(_netkind.Message, ref _offset, ref _userCount);
			if (UserCountText[i] != null) UserCountText[i].text = string.Format(TextData.RaidText[0], _userCount);
		}
	}

	public void SendFriendInvite(string _nickName)
	{
		byte[] _data = new byte[64];
		int _offset = 0;
		NETPACKET.InPutByte(_data, ref _offset, _nickName);
		SendMessage(NETKIND.ROOM_INVITE_FRIEND, _data);
	}
	/// <summary>
	/// Reads level, stage index, inviter nickname and message in that order, storing the stage and
	/// level in RaidManager so the stamina check below uses the invited stage's cost. A failed
	/// level check or being outside the menu or short of stamina declines automatically with a text
	/// naming this player; otherwise a yes/no popup asks.
	/// </summary>
	void ReceiveFriendInvite(NETPACKET _netkind)
	{
		string _mesage = string.Empty;
		int _offset = 0;
		byte _Level = 0;
		NETPACKET.OutPutVariable(_netkind.Message, ref _offset, ref _Level);
		int _stgIndex = 0;
		NETPACKET.OutPutVariable(_netkind.Message, ref _offset, ref _stgIndex);
		RaidManager.instance.stgData = TableDataManager.instance.get_StageData(_stgIndex);
		NETPACKET.OutPutVariable(_netkind.Message, ref _offset, ref InviteUserNickName);
		NETPACKET.OutPutVariable(_netkind.Message, ref _offset, ref _mesage);

		RaidManager.instance.level = (LEVEL)_Level;
		if (RaidManager.instance.Check_RaidJoinLevel(false) == false)
		{
			PopupResultInvite(PopResult.No, string.Format(TextData.RaidText[13], 
				UserMain.instance.playerNickName));
			return;
		}

		if (Main.instance.mainState != MainState.Menu ||
			UserMain.instance.checkPlayerPoint(MoneyType.Stamina, RaidManager.instance.stgData.useStamina) == false)
		{
			PopupResultInvite(PopResult.No, string.Format(TextData.RaidText[12], 
				UserMain.instance.playerNickName));
			return;
		}

		
		PopupData _popData = new PopupData(PopupType.Choise, null, _mesage, PopupResultInvite);
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, _popData);
	}
	/// <summary>
	/// Joining needs a Yes answer and at least 5 stamina. An accept sends the flag, the job byte
	/// and the leader unit data, and prepares the room UI and result guard. A decline sends the
	/// inviter nickname and a reason, which is a default text when no reason was passed.
	/// </summary>
	void PopupResultInvite(PopResult _result, object _param)
	{		
		bool _joinFlag = _result == PopResult.Yes;
		if (UserMain.instance.checkPlayerPoint(MoneyType.Stamina, 5) == false) _joinFlag = false;

		byte[] _data = new byte[256];
		int _offset = 0;
		NETPACKET.InPutByte(_data, ref _offset, _joinFlag);

		if (_joinFlag == true)
		{
			//초대 수락
			NETPACKET.InPutByte(_data, ref _offset, (byte)GetUnitJob());
			byte[] _userUnitData = GetRaidMyData();
			NETPACKET.InPutByte(_data, ref _offset, _userUnitData);

			//단체 채팅 메세지 등록 : 가입 처리
			RoomJoinOpenUI = true;
			ResultUIOpen = false;
		}
		else
		{		
			//중도 처리 	
			NETPACKET.InPutByte(_data, ref _offset, InviteUserNickName);
			if (_param == null) _param = string.Format(TextData.RaidText[14], UserMain.instance.playerNickName);
			NETPACKET.InPutByte(_data, ref _offset, Convert.ToString(_param));
		}

		SendMessage(NETKIND.RAID_INVITE_RESULT, _data);
	}
	#endregion

	#endregion
}
