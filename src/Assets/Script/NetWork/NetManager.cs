/*
 * Queues game requests and sends them one at a time to a web server through Unity's WWW class,
 * after first loading the server address and socket IP from a base URL. Each public request method
 * builds a PacketForm and enqueues a NetData that holds the request type, the form and an optional
 * callback. Update takes one item off the queue only when init is set, nothing is in flight and no
 * retry popup is open, and connectServer sends it with an 8-second limit. Replies are parsed as
 * JSON and either reach the callback or raise a popup. Timeouts offer a retry, and fatal errors
 * clear the queue and stop all coroutines. The www, sendData, m_bConnecting and m_bShowRetryPop
 * fields are shared by every coroutine and popup callback, so only one request is live at any
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Text;
using System;

public class NetManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for the lazily created singleton. It is reset to null in OnApplicationQuit.
	/// </summary>
	static private NetManager netMain = null;
    
	/// <summary>
	/// On first access, builds a GameObject named "NetManagerObject" and attaches this component.
	/// Later accesses return the same component. Awake then marks the object DontDestroyOnLoad, and
	/// Start runs on a later frame, so ErrText stays null until that first Start.
	/// </summary>
	public static NetManager instance
	{
		get
		{
			if (netMain == null)
			{
                GameObject obj = new GameObject();
                obj.name = "NetManagerObject";
                netMain = obj.AddComponent(typeof(NetManager)) as NetManager;
            }
			return netMain; 
		}
	}

    /// <summary>
    /// Clears the static reference, so any access to instance after this point builds a new object
    /// instead of returning this one.
    /// </summary>
    public void OnApplicationQuit()
    {
        netMain = null;
    }

    /// <summary>
    /// Counter written into the Seq field of many requests. Each use post-increments it, so the
    /// first request that carries a sequence sends 0, the next sends 1, and so on. It is never
    /// reset for the life of this component.
    /// </summary>
    int seqIndex = 0;
    
    /// <summary>
    /// Lookup of error texts by code. It is created in Start, so it is null before Start has run.
    /// </summary>
    NetErrData m_ErrText;
    public NetErrData ErrText
    {
        get { return m_ErrText; }
    }

    /// <summary>
    /// Keeps the manager alive across scene loads, so queued requests and shared state survive
    /// scene changes.
    /// </summary>
    void Awake()
	{
        DontDestroyOnLoad(gameObject);
    }

    netReciveDataDel resultDel;

	/// <summary>
	/// Sets up the error-text table, then starts fetching the base URL. Update sends nothing until
	/// that fetch sets m_bInit.
	/// </summary>
	void Start()
	{
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);

        m_ErrText = new NetErrData();

        StartCoroutine(getBaseURL());
    }

    //	긴급 공지.
    IEnumerator getEmergency()
    {
        // Appends the current tick count, so each request URL differs and a cached reply is not
        // reused. This reassigns the shared www field.
        www = new WWW(URLData.EmergencyURL + "?" + System.DateTime.Now.Ticks);
        yield return www;
        if (www.error == null)
        {
            string emergencyText = www.text;

            if (TextData.debug)
            {
                Debug.Log(TextData.White(emergencyText));
            }
            var jsonList = (Dictionary<string, object>)Json.Deserialize(emergencyText);
            // A ResultCode of 0 is treated as "no emergency notice", which leaves the original
            // connection failure to be reported. Any other value shows the server's msg text in a
            // server-down popup and re-enables input.
            int _ResultCode = JsonDecode.toInt("ResultCode", jsonList);
            if (_ResultCode == 0)
            {
                setNetworkError(sendData, NetResult.ConnectFail);
            }
            else
            {
                string msg = JsonDecode.toString("msg", jsonList);
                tk2dUIManager.Instance.InputEnabled = true;
                PopUpManager.instance.addServerDiePopDialog(msg);
                www.Dispose();
                www = null;
            }
        }
        else
        {
            Debug.Log(www.error);
            setNetworkError(sendData, NetResult.ConnectFail);
        }
    }

    bool m_bInit = false;
    /// <summary>
    /// The single in-flight request object, shared by getBaseURL, getEmergency and connectServer.
    /// Starting any one of them replaces whatever was stored here.
    /// </summary>
    WWW www;

    /// <summary>
    /// Fetches a JSON object whose "GetBaseURL" and "Socket" entries become the web server URL and
    /// the socket server IP. Only Start launches this coroutine in this class, so a failed fetch
    /// leaves m_bInit false and Update keeps returning early.
    /// </summary>
    IEnumerator getBaseURL()
    {
        www = new WWW(URLData.BaseURL + "?" + System.DateTime.Now.Ticks);
        if (TextData.debug)
        {
            Debug.Log("URLData.BaseURL : " + URLData.BaseURL);
        }
        yield return www;
        if (www.error == null)
		{
            var _getBase = (Dictionary<string, object>)Json.Deserialize(www.text);
            URLData.WebServerURL = JsonDecode.toString("GetBaseURL", _getBase);
            SocketData.ServerIp = JsonDecode.toString("Socket", _getBase);

            if(TextData.debug)
            {
                Debug.Log(TextData.Blue("URLData.WebServerURL : " + URLData.WebServerURL));
                Debug.Log(TextData.Blue("SocketData.ServerIp : " + SocketData.ServerIp));
            }

            // Initialization counts as done only when a non-empty web server URL was read. A reply
            // without "GetBaseURL" leaves the manager idle, just as a network error does.
            m_bInit = string.IsNullOrEmpty(URLData.WebServerURL) ? false : true;
            if (TextData.debug)
            {
                Debug.Log(TextData.Red(www.text));
            }
        }
        else
        {
            Debug.Log(www.error);
        }
        www.Dispose();
        www = null;

        if(!m_bInit)
        {
            if (TextData.debug)
            {
                Debug.LogError("NetMain Init Fail");
            }
        }
    }
    /// <summary>
    /// True once the base URL fetch produced a usable web server URL. Until then, sendMessage still
    /// enqueues requests, but none are sent.
    /// </summary>
    public bool init
    {
        get { return m_bInit; }
    }
    //서버쪽 체크
    bool m_bConnecting = false;
    /// <summary>
    /// Set while the timeout retry popup is open. It stops Update from dequeuing, so no new request
    /// can start before the user chooses retry or give up.
    /// </summary>
    bool m_bShowRetryPop = false;

	string m_sURL;
    /// <summary>
    /// Seconds spent waiting on the current request, summed from Time.deltaTime. It resets at the
    /// start of every connectServer run.
    /// </summary>
    float m_nConnectTime = 0;
    /// <summary>
    /// The NetData currently being sent. The error handlers and the retry popup work on this field
    /// rather than on their own parameter, and they destroy it and set it to null when a request is
    /// abandoned.
    /// </summary>
    NetData sendData;

    /// <summary>
    /// FIFO of pending requests. Items are sent strictly in enqueue order, one at a time, and
    /// disconnectWWW drops them all without invoking their callbacks.
    /// </summary>
    Queue<NetData> waitQueue = new Queue<NetData>();

    /// <summary>
    /// Holds the most recently parsed reply. It is overwritten by each response.
    /// </summary>
    Dictionary<string, object> dic_reciveData;

    /// <summary>
    /// Idle time since the last request started, counted only while no request is in flight.
    /// </summary>
    float m_nHeartbeat = 0.0f;

    /// <summary>
    /// Drives the send loop once per frame. At most one request is started per frame, and only when
    /// the previous one has finished.
    /// </summary>
    void Update()
    {
        if (!m_bInit)
            return;

        if (waitQueue.Count > 0 && m_bConnecting == false && !m_bShowRetryPop)
        {
            sendData = waitQueue.Dequeue();
            // Builds the request's JSON before sending. A retry from TimeOutPopResult reuses the
            // same NetData without calling this again.
            sendData.data.MakeJsonData();
            StartCoroutine(connectServer(sendData));
        }

        // Sends a HeartBeat after 420 seconds of accumulated idle time. For example, a request
        // started at t=0 and finished at t=1 leads to a HeartBeat at about t=421, unless another
        // request starts first and resets the counter. The HeartBeat is only enqueued, so it goes
        // out on a later frame.
        if(m_bConnecting == false)
        {
            m_nHeartbeat += Time.deltaTime;
            if (m_nHeartbeat >= 420.0f)
            {
                SendSessionUpdate();
                m_nHeartbeat = 0.0f;
            }
        }
    }

    /// <summary>
    /// Length of the last reply, used only for the debug log.
    /// </summary>
    int nTextLength = 0;

	/// <summary>
	/// Sends one request and waits for it, then routes the outcome. Success goes to
	/// checkReciveData. A timeout, or an error on any request other than GetVersion, goes to the
	/// retry popup. An error on GetVersion goes to the emergency notice check.
	/// </summary>
	IEnumerator connectServer(NetData pData)
	{
        string sUrlPage = URLData.getURL(pData.type);
        if (TextData.debug)
            Debug.Log(string.Format("connectServer : {0}", sUrlPage));

        if (ChattingUIControl.instance != null)
        {
            ChattingUIControl.instance.AddDebugMsg(string.Format("<b><size=40><color=#ff0000ff>{0}</color></size></b>", sUrlPage.Replace(URLData.WebServerURL, string.Empty)));
        }

        // A request type with no URL skips sending and goes straight to the timeout popup.
        if (sUrlPage != null)
		{
            // Locks out new sends and user input for the duration of the request. Resetting the
            // heartbeat here means an active client does not also send HeartBeats.
            m_nConnectTime = 0;
            m_bConnecting = true;
            UIManager.instance.showNetConnecting(true);
            tk2dUIManager.Instance.InputEnabled = false;
            m_nHeartbeat = 0;
            // A request is sent as a POST with the form from PacketForm only when isPostData is
            // true. Otherwise it is a plain GET on the URL.
            if (pData.data.isPostData)
            {
                www = new WWW(sUrlPage, pData.data.form());  // Post
            }
            else
            {
   		        www = new WWW(sUrlPage);
            }

            // Polls once per frame until the request finishes, reports an error, or 8 seconds
            // pass. The limit is measured with Time.deltaTime, so Time.timeScale changes how long
            // it really takes.
            while (!www.isDone && string.IsNullOrEmpty(www.error) && m_nConnectTime < 8.0f)
            {
                m_nConnectTime += Time.deltaTime;
                yield return 0;
            }

            // The connecting indicator stays on when more requests are queued, so it does not
            // flicker between back-to-back sends.
            if (waitQueue.Count == 0) UIManager.instance.showNetConnecting(false);
            m_bConnecting = false;
            tk2dUIManager.Instance.InputEnabled = true;
            // A timeout is checked first, so a request that completes on the same frame the limit
            // is reached is still treated as timed out.
            if (m_nConnectTime >= 8.0f)
            {
                setTimeOutError(sendData);
            }
            else if(string.IsNullOrEmpty(www.error))
            {
                checkReciveData(pData, www.text);
            }
            else
            {
                if (TextData.debug)
                {
                    Debug.LogError(www.url + " ConnectFail: " + www.error);
                }

                // sendData is the same object as pData whenever the request was started by Update
                // or by a retry, so this tests the type of the request just sent.
                if(sendData.type == NetRequest.GetVersion)
                {
                    getEmergencyCheck();
                }
                else
                {
                    setTimeOutError(sendData);
                }
            }
        }
        else
        {
            if (TextData.debug)
                Debug.LogError("Can't Connect Server.. sUrlPage : " + sUrlPage);
            setTimeOutError(sendData);
        }
        // Cleared again here, because the early error branches can leave it set.
        m_bConnecting = false;
    }

    /// <summary>
    /// Parses one reply and decides who sees it. Replies that are not a JSON object go to the
    /// callback as null. An ErrCode entry raises an error popup and abandons the request. Otherwise
    /// the "Data" object goes to the callback when its ResultCode is on the accepted list, and any
    /// other code gets an error popup.
    /// </summary>
    void checkReciveData(NetData data, string text)
    {
        if (ChattingUIControl.instance != null)
        {
            ChattingUIControl.instance.AddDebugMsg(TimeManager.instance.Now + " : " + text);
        }
        
        if (TextData.debug)
        {
            // Only in debug mode is a reply that is not JSON at all reported as a syntax-error
            // popup. Outside debug mode, that same reply reaches the null-callback path below.
            nTextLength = text.Length;
            Debug.Log(TimeManager.instance.Now + " : " + text.Substring(0, nTextLength));
            var data2 = Json.Deserialize(text);

            //서버 JSON 에러체크
            if (data2 == null)
            {
                setNetworkSytaxError(PopUpUI.BigPop, sendData, text);
                return;
            }
        }

        // A reply that parses to something other than a JSON object, such as an array, also gives
        // null here.
        dic_reciveData = Json.Deserialize(text) as Dictionary<string, object>;
        //서버 JSON 에러체크
        if (dic_reciveData == null)
        {
            // The callback is handed null and the request counts as finished. The callback is not
            // cleared on this path.
            data.del(null);
            return;
        }

        if (TextData.debug)
        {
            foreach (KeyValuePair<string, object> item in dic_reciveData)
            {
                Debug.Log("Key " + item.Key);
                Debug.Log("Value " + item.Value);
            }
        }

        // When the reply carries the error-code key, the callback is never called.
        // setNetworkSytaxError clears the whole queue and destroys the current request.
        if (dic_reciveData.ContainsKey(URLData.getKey(NetJsonKey.ErrCode)))
        {
            int nResultCode = Convert.ToInt32(dic_reciveData[URLData.getKey(NetJsonKey.ErrCode)]);
            setNetworkSytaxError(PopUpUI.Normal, data, m_ErrText.getCodeErrMsg(nResultCode));
        }
        else
        {
            // A request enqueued with a null callback still has its reply parsed and checked for
            // an error code, but the data is dropped.
            if (data.del != null)
            {
                if (dic_reciveData.ContainsKey(URLData.getKey(NetJsonKey.Data)))
                {
                    Dictionary<string, object> readData = (Dictionary<string, object>)dic_reciveData[URLData.getKey(NetJsonKey.Data)];
                    // A missing ResultCode counts as 0. Only 0 and the listed codes reach the
                    // callback. For example, 105 is passed to the callback with readData, while
                    // 300 hides the indicator and shows an error popup instead.
                    int _ResultCode = 0;
                    if(readData.ContainsKey("ResultCode"))
                    {
                        _ResultCode = JsonDecode.toInt("ResultCode", readData);
                    }
                    //정상체크
                    if (_ResultCode == 0 || _ResultCode == 101 || _ResultCode == 105 || _ResultCode == 106 || _ResultCode == 213 || _ResultCode == 801 || _ResultCode == 205 || _ResultCode == 206 || _ResultCode == 107 || _ResultCode == 707)
                    {
                        data.del(readData);
                    }
                    else
                    {
                        UIManager.instance.showNetConnecting(false);
                        CreateResultCodeErr(data, _ResultCode);
                    }
                }
                else
                {
                    // A reply without a "Data" object still completes the request, and the
                    // callback receives null.
                    data.del(null); //데이터가 없을 수 있으니 처리
                }

                // Clearing the callback means this NetData's callback runs at most once, even if
                // the object is handled again.
                data.del = null;
            }
            else
            {
                if (TextData.debug)
                {
                    Debug.Log("data.del NULL ");
                }
            }
        }
    }

    /// <summary>
    /// Chooses the popup for a rejected ResultCode. For example, 709 on any request except Enter
    /// gives a network alert, 111 gives a notice whose close handler starts the account reset, and
    /// every other code, including 709 on Enter, gives a plain alert with the code's message.
    /// </summary>
    void CreateResultCodeErr(NetData data, int _resultCode)
    {
        if (_resultCode == 709 && data.type != NetRequest.Enter)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(m_ErrText.getErrMsg(_resultCode));
        }
        else
        {
            string errMsg = m_ErrText.getErrMsg(_resultCode);
            // errMsg is looked up for every code but is only shown in the plain-alert branch.
            if (_resultCode == 111)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, null, TextData.PopUpText[43], Result111Popup));
            }
            else
            {
                PopUpManager.instance.addAlertPopDialog(errMsg);
            }
        }
    }

    /// <summary>
    /// Lets other classes show the same alert text that CreateResultCodeErr uses for a given result
    /// code.
    /// </summary>
    public void ResultCodeErrPopup(int _result)
    {
        PopUpManager.instance.addAlertPopDialog(m_ErrText.getErrMsg(_result));
    }

    /// <summary>
    /// Runs when the code-111 notice closes, whatever the popup result. It stores 0 under the "GA"
    /// preference key, then starts the unregister call with unRegistEventDel as its completion
    /// handler.
    /// </summary>
    void Result111Popup(PopResult _result, object _object)
    {
        PlayerPrefs.SetInt("GA", 0);
        KakaoManager.instance.KakaoUnRegist(unRegistEventDel);
	}

	/// <summary>
	/// Quits the application once the unregister call reports back, whether or not it succeeded.
	/// </summary>
	void unRegistEventDel(bool bSucess, string param)
	{
		Main.instance.ApplicationQuit();
	}

    /// <summary>
    /// Shows the request type and a message in a network alert, then tears down all networking
    /// state. Because disconnectWWW stops every coroutine, a coroutine that is waiting ends here,
    /// and no queued request will get its callback.
    /// </summary>
    void setNetworkSytaxError(PopUpUI _popUi, NetData data, string param)
    {
        tk2dUIManager.Instance.InputEnabled = true;
        PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], data.type, param));
        disconnectWWW();

        sendData.Destroy();
        sendData = null;
    }

    /// <summary>
    /// Shows the retry-or-give-up popup for a failed request and blocks further sends until the
    /// user answers. It disposes www but leaves the queue intact, so queued requests resume after a
    /// successful retry.
    /// </summary>
    void setTimeOutError(NetData data)
    {
        if(www != null)
        {
            www.Dispose();
            www = null;
        }

        m_bConnecting = false;
        tk2dUIManager.Instance.InputEnabled = true;
        UIManager.instance.showNetConnecting(false);

        // With no request to retry, this acts as if the user declined straight away.
        if (data == null)
        {
            TimeOutPopResult(PopResult.No, null);
            return;
        }

        PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, null, TextData.PopUpText[58], TimeOutPopResult));
        // Set after the popup is queued. Update checks it before dequeuing, so nothing else is
        // sent while the choice is pending.
        m_bShowRetryPop = true;


    }

	/// <summary>
	/// Handles the answer to the timeout popup. Yes resends the same sendData with its already
	/// built JSON. Any other answer abandons it: GetReferenceDB, GetVersion and GetNotice quit the
	/// app, and every other request type goes to the re-login flow.
	/// </summary>
	void TimeOutPopResult(PopResult res, object o)
	{
        m_bShowRetryPop = false;
		if(res == PopResult.Yes)
		{
            StartCoroutine(connectServer(sendData));
		}
        else
        {
            // 버전체크, refDB, getNotice에서는 팝업 나가기/재시도로 갯수맞춤
            bool isReConnect = (sendData.type == NetRequest.GetReferenceDB || sendData.type == NetRequest.GetVersion || sendData.type == NetRequest.GetNotice);

            // The request type is read before sendData is destroyed, because the branch below
            // still needs it.
            disconnectWWW();
            sendData.Destroy();
            sendData = null;
            tk2dUIManager.Instance.InputEnabled = true;

            if (isReConnect)
            {
                Main.instance.ApplicationQuit();
            }
            else
            {
                Main.instance.NetErrorReLogin(PopResult.Yes, null);
            }
        }
	}

    /// <summary>
    /// Same teardown as setNetworkSytaxError, but the alert shows a NetResult value in place of a
    /// server message.
    /// </summary>
    void setNetworkError(NetData data, NetResult error)
    {
        tk2dUIManager.Instance.InputEnabled = true;
        PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], data.type, error));
        disconnectWWW();

        sendData.Destroy();
        sendData = null;
    }

    /// <summary>
    /// WWW클래스 전부 처리
    /// </summary>
    void disconnectWWW()
    {
        // Drops all pending requests and stops every coroutine on this component, including
        // getBaseURL and getEmergency. It then disposes the live WWW and clears the busy flag, so
        // the next sendMessage starts from a clean state.
        waitQueue.Clear();
        StopAllCoroutines();
        if(www != null)
        {
            www.Dispose();
            www = null;
        }
        UIManager.instance.showNetConnecting(false);
        m_bConnecting = false;
    }

    void connectErrorDel(PopResult res)
    {
        disconnectWWW();
    }

    /// <summary>
    /// Convenience overload for requests that need no reply handling.
    /// </summary>
    public void sendMessage(NetRequest type, PacketForm form)
    {
        sendMessage(type, form, null);
    }
    
	/// <summary>
	/// Only enqueues. The request goes out on a later Update, after init is true and every earlier
	/// request has finished.
	/// </summary>
	public void sendMessage(NetRequest type, PacketForm form, netReciveDataDel del)
	{
        waitQueue.Enqueue(new NetData(type, form, del));
    }

	/// <summary>
	/// Starts the emergency notice fetch. connectServer calls this when GetVersion fails to
	/// connect.
	/// </summary>
	public void getEmergencyCheck() 
	{
        StartCoroutine(getEmergency()); //긴급 공지 체크
    }

	public void getAgree(netReciveDataDel del)
	{
		sendMessage (NetRequest.GetAgree, new PacketForm (), del);
	}

    //버전(유저) 체크
    public void getServerVersion(netReciveDataDel del) //서버 버전 체크
    {
        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.Market, URLData.getMarketID()); // MarketID
        // A connection error on this request, unlike other requests, triggers the emergency notice
        // check instead of the retry popup.
        sendMessage(NetRequest.GetVersion, form, del);
    }

    //버전 맞춰서 중계서버에서 DB로 버전 체크해서 'Base, 카카오정보'를 새로 돌려줌
    public void getNotice(netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        // Sends the market ID under the literal key "OS", together with the game version. If this
        // request is abandoned after a timeout, the app quits.
        form.AddData("OS", URLData.getMarketID());
        form.AddData(NetJsonKey.Version, URLData.GAME_VERSION);
        sendMessage(NetRequest.GetNotice, form, del);
    }

    public void getBanner(netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        form.AddData("OS", URLData.getMarketID());
        sendMessage(NetRequest.GetBanner, form, del);
    }

    /// <summary>
    /// Requests one reference table by id, with market and version. Abandoning this request after a
    /// timeout quits the app.
    /// </summary>
    public void getTableData(int id, netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.TableId, id);
        form.AddData(NetJsonKey.Market, URLData.getMarketID());
        form.AddData(NetJsonKey.Version, URLData.GAME_VERSION);
        sendMessage(NetRequest.GetReferenceDB, form, del);
    }

	public void getServerTime(netReciveDataDel del)
	{
		sendMessage (NetRequest.GetServerTime, new PacketForm (), del);
	}

    /// <summary>
    /// Keep-alive request sent from Update. Its reply is parsed and checked for errors, but nothing
    /// consumes the data.
    /// </summary>
    private void SendSessionUpdate()
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.HeartBeat, form, null);
    }
    
    /// <summary>
    /// Shared builder for draw requests. It sends the item type, the price type as an int and the
    /// bonus flag as 1 or 0, and it consumes the next sequence number.
    /// </summary>
    void SendGatcha(int _type, bool _bVIP, MoneyType _priceType, bool _bBonusUse, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Item, _type);
        form.AddData(NetJsonKey.ItTp, (int)_priceType);
        form.AddData(NetJsonKey.Bonus, _bBonusUse ? 1 : 0);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.DrawItem, form, del);
    }

    public void SendDrawGaugeMon(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.DrawGaugeMon, form, del);
    }

    /// <summary>
    /// Always asks SendGatcha for item type 1.
    /// </summary>
    public void SendUnitGatcha(bool bBonusGatcha, MoneyType _priceType, bool bVIPGatcha, netReciveDataDel del)
    {
        SendGatcha(1, bVIPGatcha, _priceType, bBonusGatcha, del); //가챠 유닛 (1/3), 장비 (2/4), 큐브 (3/5), STR증가(0)
    }
    
    public void SendUnitPrimiumGatcha(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.Draw10Mon, form, del);
    }

    /// <summary>
    /// A shop purchase with no receipt data sends empty strings for the result and signature
    /// fields.
    /// </summary>
    public void SendBuyItem(ShopData _data, netReciveDataDel del)
    {
        SendBuyItem(_data.Index, string.Empty, string.Empty, del);
    }

    public void SendBuyItem(int _index, string _nresult, string _sig, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ItTp_ItIdx, _index);//온라인 상점 고유번호
        form.AddData(NetJsonKey.Result, _nresult);
        form.AddData(NetJsonKey.Signature, _sig);
        sendMessage(NetRequest.BuyItem, form, del);
    }

    public void SendBuyStamina(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.BuySwBell, form, del);
    }


    public void SendMonBuyLst(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.MonBuyLst, form, del);
    }

    /// <summary>
    /// Sends the price type as its integer value along with the monster index.
    /// </summary>
    public void SendMonBuy(UnitBuyData _data, netReciveDataDel _del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ItTp, (int)_data.moneyType);
        form.AddData(NetJsonKey.MonIdx, _data.MonIdx);
        sendMessage(NetRequest.MonBuy, form, _del);
    }

    /// <summary>
    /// Consumes a sequence number and identifies the unit by its unitIndex.
    /// </summary>
    public void SendBuyMonExp(UnitData _unit, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        form.AddData(NetJsonKey.MonSlotIdx, _unit.unitIndex);
        sendMessage(NetRequest.BuyMonExp, form, del);
    }

    public void GetEvtShopBannerURL(int evtShopIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ItTp_ItIdx, evtShopIdx);
        sendMessage(NetRequest.GetEvtShopImg, form, del);
    }
    
    /// <summary>
    /// Sends the cash index under the ItTp_ItIdx key.
    /// </summary>
    public void GetChkStartToken(int _cashIndex, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ItTp_ItIdx, _cashIndex);
        sendMessage(NetRequest.ChkStartToken, form, del);
    }

	public void ReqRnRkLst(int _RkCls, netReciveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.RkCls , _RkCls);
		sendMessage(NetRequest.RnRkLst , form , del);
	}

    public void ReqTotalPointRank(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.MonFPRkLst, form, del);
    }


    /// <summary>
    /// A new guild is created with a fixed URL text and a fixed description from TextData. Only the
    /// name comes from the caller.
    /// </summary>
    public void CreateGud(string name, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GudNm, name);
        form.AddData(NetJsonKey.GudURL, TextData.ZeroText);
        form.AddData(NetJsonKey.GudDec, TextData.GuildText[18]);
        sendMessage(NetRequest.CreateGud, form, del);
    }

    public void SendGuildJoin(long gudIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GudIdx, gudIdx);
        sendMessage(NetRequest.GudMemJoin, form, del);
    }

    public void SendGuildOut(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GudMemOut, form, del);
    }

    public void SendGuildMemOut(long memidx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GudMemIdx, memidx);
        sendMessage(NetRequest.GudForceMemOut, form, del);
    }


    public void getGuildJoinList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetGudLst, form, del);
    }

    public void getGuildMemberData(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetGudMembers, form, del);
    }

    public void SendSetGud(GuildData pData, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GudDec, pData.GudDec);
        form.AddData(NetJsonKey.SctFlg, pData.SctFlg);
        form.AddData(NetJsonKey.GudURL, pData.GudURL);
        sendMessage(NetRequest.SetGud, form, del);
    }
	
	public void ReqSendGuildGift(long memidx, netReciveDataDel del)
	{
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GudMemIdx, memidx);
		sendMessage(NetRequest.Present , form , del);
	}

    public void SendInviteGudMem(string nickName, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.NkNm, nickName);
        sendMessage(NetRequest.InviteGudMem, form, del);
    }

    public void SendInviteAccept(PostData _PostData, bool _accept, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GbPstIdx, _PostData.index);
        // Acceptance is sent as 0 and refusal as 1. FriendInviteResponse uses a different
        // encoding.
        int nAcceptCode = (_accept == true) ? 0 : 1;
        form.AddData(NetJsonKey.Accept, nAcceptCode);
        sendMessage(NetRequest.InviteAccept, form, del);
    }

    /// <summary>
    /// Both guild login requests consume a sequence number and send nothing else.
    /// </summary>
    public void SendGudLogin(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.GudLogin, form, del);
    }

    public void SendChkGudLogin(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.ChkGudLogin, form, del);
    }

    public void SendGetGudRkLst(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetGudRkLst, form, del);
    }

    /// <summary>
    /// Builds the join request. For KR the ID comes from UserMain, and for other locales it comes
    /// from PelvoNoManager, which also supplies token, key and user type and switches the request
    /// to SetMemJoin.
    /// </summary>
    public void registerReq(string _nickname, netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        if (GameData.LocaleCode == LOCALCODE.KR)
        {
            form.AddData(NetJsonKey.BandID, UserMain.instance.PlatformUserID); //BandID
        }
        else
        {
            form.AddData(NetJsonKey.BandID, PelvoNoManager.instance.ISUserID);
        }
        form.AddData(NetJsonKey.Market, URLData.getMarketID()); //MarketID

        // Without a push token, the device's unique identifier is used and stored in URLData.PNID,
        // so a later login sends the same value.
        if (string.IsNullOrEmpty(URLData.PNID))
        {
            //PN Token Not Set 옵션 네트워크는 KEY 전송이 되지 않으니 MemberJoin 을 보내지 않고 접속가능하도록 변경함.
            URLData.PNID = SystemInfo.deviceUniqueIdentifier;
            Debug.Log(" URLData.PushToken Tmp Token = " + URLData.PNID);
        }
        form.AddData(NetJsonKey.PNID, URLData.PNID);
        form.AddData(NetJsonKey.NickName, _nickname); //UserID

        // The profile image URL is sent only after AES256Cipher.AES_encrypt has been applied to
        // it.
        form.AddData(NetJsonKey.UserURL, AES256Cipher.AES_encrypt(UserMain.instance.PlatformProfileImageURL));
        // japan call IS
        // add PelvoNoManager user data
        if (GameData.LocaleCode == LOCALCODE.KR)
        {
            sendMessage(NetRequest.SetMemberJoin, form, del);
        }
        else
        {
			form.AddData(NetJsonKey.access_token, PelvoNoManager.instance.ISUSerToken);
			form.AddData(NetJsonKey.key, PelvoNoManager.instance.ISUserKey);
			form.AddData(NetJsonKey.user_type, PelvoNoManager.instance.ISUserType);
            sendMessage(NetRequest.SetMemJoin, form, del);
        }

    }

    /// <summary>
    /// Pairs the guest ID saved in PlayerPrefs under KakaoManager.ChangeKey with the current
    /// platform user ID.
    /// </summary>
    public void SendGuestKakaoID(netReciveDataDel del)
    {
        string strGuestID = PlayerPrefs.GetString(KakaoManager.ChangeKey);
        string strBandID = UserMain.instance.PlatformUserID;

        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.GuestID, strGuestID);
        form.AddData(NetJsonKey.BandID, strBandID);

        sendMessage(NetRequest.SetBandID, form, del);
    }

    public void SendChkGuestID(string _bandID, netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.BandID, _bandID);
        sendMessage(NetRequest.ChkGuestID, form, del);
    }

    public void sendSelectUnit(int _nTableID, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonIdx, _nTableID);
        sendMessage(NetRequest.SetCharacter, form, del);
    }

    // japan call IS
    public void GetUserInfo(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetUserInfo, form, del);
    }

    /// <summary>
    /// Login always sends the UserMain platform ID, unlike registerReq. It also adds the game
    /// version. Non-KR locales add the three PelvoNoManager fields and use SetMemLogin instead of
    /// SetMemberLogin.
    /// </summary>
    public void login(netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        form.AddData(NetJsonKey.BandID, UserMain.instance.PlatformUserID); //BandID                  

        form.AddData(NetJsonKey.Market, URLData.getMarketID()); //MarketID

        // Same push-token fallback as registerReq. Here the fallback is logged only in debug mode.
        if (string.IsNullOrEmpty(URLData.PNID))
        {
            //PN Token Not Set 옵션 네트워크는 KEY 전송이 되지 않으니 MemberJoin 을 보내지 않고 접속가능하도록 변경함.
            URLData.PNID = SystemInfo.deviceUniqueIdentifier;
            if (TextData.debug)
            {
                Debug.Log(" URLData.PushToken Tmp Token = " + URLData.PNID);
            }
        }

        form.AddData(NetJsonKey.PNID, URLData.PNID);

        form.AddData(NetJsonKey.UserURL, AES256Cipher.AES_encrypt(UserMain.instance.PlatformProfileImageURL));
        form.AddData(NetJsonKey.Version, URLData.GAME_VERSION);

        // add PelvoNoManager user data
        if (GameData.LocaleCode == LOCALCODE.KR)
        {
            sendMessage(NetRequest.SetMemberLogin, form, del);
        }
        else
        {
			form.AddData(NetJsonKey.access_token, PelvoNoManager.instance.ISUSerToken);
			form.AddData(NetJsonKey.key, PelvoNoManager.instance.ISUserKey);
			form.AddData(NetJsonKey.user_type, PelvoNoManager.instance.ISUserType);
            sendMessage(NetRequest.SetMemLogin, form, del);
        }
    }

    public void SendGetPostList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetPostLst, form, del);
    }

    public void SendGetPostItem(PostData _data, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.GbPstIdx, _data.index);
        sendMessage(NetRequest.GetPostRecv, form, del);
    }

    public void SendPostAllReceive(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetPostRecvAll, form, del);
    }

    public void SendMissionList(int _kind, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MsnTp, _kind);
        sendMessage(NetRequest.GetMsnLst, form, del);
    }
    /// <summary>
    /// Only the mission index is sent. _kind is not added to the form.
    /// </summary>
    public void SendReceiveMissionItemGet(int _kind, int _MissionIndex, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MsnIdx, _MissionIndex);
        sendMessage(NetRequest.GetMissionReward, form, del);
    }

    public void SendDrawEventItem(int monSlotIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, monSlotIdx);
        sendMessage(NetRequest.DrawEventItem, form, del);
    }


    public void SendMonBookList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetMonBookLst, form, del);
    }

    public void SendGetMonBookReward(int _monbkIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonBkIdx, _monbkIdx);
        sendMessage(NetRequest.GetMonBookReward, form, del);
    }

    public void SendChgMonBkIdx(int _MonBkIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonBkIdx, _MonBkIdx);
        sendMessage(NetRequest.ChgMonBkIdx, form, del);
    }

	/// <summary>
	/// Sends the platform user ID with the recommended nickname.
	/// </summary>
	public void SendrecommendNick(string _Nick, netReciveDataDel del)
	{
		PacketForm form = new PacketForm();
		form.AddData(NetJsonKey.BandID, UserMain.instance.PlatformUserID);
		form.AddData(NetJsonKey.RecmNkNm ,_Nick);
		sendMessage(NetRequest.SetMemberRecomm , form , del);
	}


	public void SendInviteGame(netReciveDataDel del) // 친구 초대 보상요청
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.InviteGame , form , del);
	}


	public void SendMemeberQuit(netReciveDataDel del) // 탈퇴
	{
		PacketForm form = new PacketForm(true);
		sendMessage(NetRequest.SetMemberQuit , form , del);
	}


	/// <summary>
	/// Each option flag from UserMain's optionData is sent as 1 when on and 0 when off.
	/// </summary>
	public void SendSetUserInfo(netReciveDataDel del) // 옵션
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.APushFlg ,	(UserMain.instance.optionData.EventPushOption)? 1 : 0);
		form.AddData(NetJsonKey.SPushFlg ,	(UserMain.instance.optionData.PushOption)? 1 : 0);
		form.AddData(NetJsonKey.UserURLFlg ,(UserMain.instance.optionData.PicOption)? 1 : 0);
		form.AddData(NetJsonKey.KakaoMsgFlg, (UserMain.instance.optionData.KakaoMsgOn)? 1 : 0);
        sendMessage(NetRequest.SetUserInfo , form , del);
	}


	public void SendGetCooponReward(string _spnum, netReciveDataDel del)
	{
		PacketForm form = new PacketForm(true);
		form.AddData(NetJsonKey.CpNum , _spnum);
		sendMessage(NetRequest.GetCooponReward , form , del);
	}

    public void SendSetReplyReward(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.SetReplyReward, form, del);
    }

    /// <summary>
    /// The public overload always requests item type 128.
    /// </summary>
    public void SendGetItLst(netReciveDataDel del)
    {
        SendGetItLst(128,del);
    }

    void SendGetItLst(int _itTp, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ItTp, _itTp );
        sendMessage(NetRequest.GetItLst, form, del);
    }

    public void checkPlatform(string oauthKey, netReciveDataDel del)
    {
        PacketForm form = new PacketForm();
        form.AddData("Code", oauthKey);
        sendMessage(NetRequest.ChkPlatForm, form, del);
    }

    public void GetFriendListInfo(netReciveDataDel del)
    {
        sendMessage(NetRequest.FrnLst, new PacketForm(true), del);
    }

    public void RequestFriendInvite(int FrnID, string kakaoID, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.FrnID, FrnID);
        form.AddData(NetJsonKey.KaKaoID, kakaoID);
        sendMessage(NetRequest.IvtFrnMem, form, del);
    }

    public void FriendInviteResponse(int FrnID, bool bYes, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.FrnID, FrnID);
        // A yes answer is sent as 1 and a no answer as 2.
        form.AddData(NetJsonKey.RpsFlg, bYes ? 1 : 2);
        sendMessage(NetRequest.IvtFrnRps, form, del);
    }

    public void ReqFriendInviteList(netReciveDataDel del)
    {
        sendMessage(NetRequest.IvtFrnLst, new PacketForm(true), del);
    }

    public void ReqSendFriendGift(int FrnIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.FrnIdx, FrnIdx);
        sendMessage(NetRequest.FrnPresent, form, del);
    }

    public void ReqFriendSearch(string nickName, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.NkNm, nickName);
        sendMessage(NetRequest.FrnSearch, form, del);
    }

    public void ReqReleaseFriend(int FrnIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.FrnIdx, FrnIdx);
        sendMessage(NetRequest.DelFrn, form, del);
    }

    public void ReqRecmFriendnList(netReciveDataDel del)
    {
        sendMessage(NetRequest.RecmFrnLst, new PacketForm(true), del);
    }

    public void ReqKakaoInviteList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.IvtGameLst, form, del);
    }

    /// <summary>
    /// Wraps one ID in a list so it goes through the same InviteGame request as the list overload.
    /// </summary>
    public void ReqKakaoInviteUpdate(string kakaoID, netReciveDataDel del)
    {
        List<string> kakaoIDs = new List<string>();
        kakaoIDs.Add(kakaoID);
        ReqKakaoInviteUpdate(kakaoIDs, del);
    }

    /// <summary>
    /// Sends the whole list under KaKaoLst in a single InviteGame request.
    /// </summary>
    public void ReqKakaoInviteUpdate(List<string> kakaoIDs, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.KaKaoLst, kakaoIDs);
        sendMessage(NetRequest.InviteGame, form, del);
    }

    public void SendGetStageStar(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.Adv, form, del);
    }

    public void SendDayDungeonList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.GetDgnLst, form, del);
    }

    /// <summary>
    /// Starts a stage with stage index, friend member index, mode and friend ID, and consumes a
    /// sequence number. The overload below also adds an item type.
    /// </summary>
    public void SendStageStart(int _nStage, int _memIdx, int _mode, int _FrnID, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, _nStage);
        form.AddData(NetJsonKey.FrnIdx, _memIdx);
        form.AddData(NetJsonKey.StgMd, _mode);
        form.AddData(NetJsonKey.FrnID, _FrnID);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.StgStart, form, del);
    }

    public void SendStageStart(int _nStage, int _memIdx, int _mode, int _FrnID, int _itTp, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, _nStage);
        form.AddData(NetJsonKey.FrnIdx, _memIdx);
        form.AddData(NetJsonKey.StgMd, _mode);
        form.AddData(NetJsonKey.FrnID, _FrnID);
        form.AddData(NetJsonKey.ItTp, _itTp);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.StgStart, form, del);
    }

    public void SendChkDgnItTp(int _nStage, int _mode, int _itTp, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, _nStage);
        form.AddData(NetJsonKey.StgMd, _mode);
        form.AddData(NetJsonKey.ItTp, _itTp);
        sendMessage(NetRequest.ChkDgnItTp, form, del);
    }

    public void SendContinueGame(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.StgCtn, form, del);
    }

    /// <summary>
    /// Reports stage results. The goblin kill count is sent under the GoMonIdx key, and the party
    /// index under MonPtIdx.
    /// </summary>
    public void SendStageEnd(int stageIdx, int stageClear, int killGoblin, int totalDamage, int allLive, int partyIndex, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIdx);
        form.AddData(NetJsonKey.StgClr, stageClear);
        form.AddData(NetJsonKey.Dmg, totalDamage);
        form.AddData(NetJsonKey.GoMonIdx, killGoblin);
        form.AddData(NetJsonKey.AllLive, allLive);
        form.AddData(NetJsonKey.MonPtIdx, partyIndex);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.StgEnd, form, del);
    }

    public void SendCompleteStageReward(int stageIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIdx);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.ComStgRwd, form, del);
    }

    public void SendRedBlue(int stageIdx, int nChoisCnt, bool bBlue, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIdx);
        form.AddData(NetJsonKey.RdChoCnt, nChoisCnt);
        // The choice is sent as the character 'B' for blue or 'R' for red.
        form.AddData(NetJsonKey.BlueORRead, bBlue ? 'B' : 'R');
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.RdCho, form, del);
    }

    public void SendOneMoreRwd(int stageIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIdx);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.OneMoreRwd, form, del);
    }

    public void SendOpenKdm(int _open, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.UseTp, _open);
        sendMessage(NetRequest.OpenKdm, form, del);
    }

    public void SendBattleEnter(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.Enter, form, del);
    }

    public void SendBattleStart(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.RkStart, form, del);
    }

    /// <summary>
    /// Delegates with 0L as the user ID.
    /// </summary>
    public void SendBattleEnd(int _winflg, netReciveDataDel del)
    {
        SendBattleEnd(_winflg, 0L, del);
    }

    /// <summary>
    /// Sends only the win flag and a sequence number. _UserID is not added to the form.
    /// </summary>
    public void SendBattleEnd(int _winflg, long _UserID, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.WinFlg, _winflg);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.RkEnd, form, del);
    }

    public void SendRankRecodeList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.RkNt, form, del);
    }

    public void SendBattleLogList(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        sendMessage(NetRequest.RkHIs, form, del);
    }

    public void SendBattleRrtScvWin(netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        sendMessage(NetRequest.RrtScvWin, form, del);
    }

    public void SendGetMonParies(long _userID, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.PtnID, _userID);
        sendMessage(NetRequest.GetMonParties, form, del);
    }

    public void SendGuildBattleInfo(int stageIDX, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIDX);
        sendMessage(NetRequest.StgSavView, form, del);
    }

    public void SendStageGuildRankInfo(int stageIDX, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIDX);
        sendMessage(NetRequest.StgGudSavView, form, del);
    }

    public void SendStageGuildMemRankInfo(int stageIDX, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.StgIdx, stageIDX);
        sendMessage(NetRequest.StgGudMemSavView, form, del);
    }

    public void GetUserInfoEquipmentList(netReciveDataDel del)
    {
        sendMessage(NetRequest.GetArtLst, new PacketForm(true), del);
    }

    public void GetUserInfoMonList(netReciveDataDel del)
    {
        sendMessage(NetRequest.GetMonLst, new PacketForm(true), del);
    }

    /// <summary>
    /// Always sends 8 equipment table indices. For a unit whose first six slots hold items with idx
    /// 5, 0, 7, null, null, 9, the list is [5,0,7,0,0,9,0,0]. The caller's equipSlotIdx array is
    /// sent unchanged.
    /// </summary>
    public void SendChgMonArtLst(UnitData _unit, int[] equipSlotIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, _unit.unitIndex);
        int[] artList = new int[8];
        for (int i = 0; i < artList.Length; i++)
        {
            // Only slots 0 to 5 are read from the unit, so slotData must have at least 6 entries.
            // Positions 6 and 7 are always 0.
            if (i < 6 && _unit.slotData[i] != null)
            {
                artList[i] = _unit.slotData[i].tableData.idx;
            }
            else
            {
                artList[i] = 0;
            }
        }
        form.AddData(NetJsonKey.ArtSlotLst, equipSlotIdx);
        form.AddData(NetJsonKey.ArtLst, artList);
        sendMessage(NetRequest.ChgMonArtLst, form, del);
    }

    public void SendUpgradeEquipment(int _MonSlotIdx, int _ArtSlotIdx, int _MtrArtSlotIdx, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, _MonSlotIdx);
        form.AddData(NetJsonKey.ArtSlotIdx, _ArtSlotIdx);
        form.AddData(NetJsonKey.MtrArtSlotIdx, _MtrArtSlotIdx);
        sendMessage(NetRequest.ArtRef, form, del);
    }

    public void SendCompositeEquipment(int idx1, int idx2, int idx3, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        int[] slotList = new int[] { idx1, idx2, idx3 };
        form.AddData(NetJsonKey.ArtSlotLst, slotList);
        sendMessage(NetRequest.ArtSnts, form, del);
    }

    /// <summary>
    /// Joins the unit indices into one comma-separated string, so [3,7,9] becomes "3,7,9". The list
    /// must not be empty, because Remove with -1 throws ArgumentOutOfRangeException.
    /// </summary>
    public void SendSellUnit(List<int> sellUnitIdxList, netReciveDataDel del)
    {
        string idxList = string.Empty;
        for (int i = 0; i < sellUnitIdxList.Count; i++)
        {
            idxList = idxList + sellUnitIdxList[i] + ",";
        }
        // Removes the trailing comma added by the loop.
        idxList = idxList.Remove(idxList.Length - 1);
        SendSellItem(true, idxList, del);
    }

    public void SendSellEnchantCube(List<EquipmentData> sellCubeIdxList, netReciveDataDel del)
    {
        string idxList = string.Empty;
        for (int i = 0; i < sellCubeIdxList.Count; i++)
        {
            idxList = idxList + sellCubeIdxList[i].idx + ",";
        }
        idxList = idxList.Remove(idxList.Length - 1);
        SendSellItem(false, idxList, del);
    }

    /// <summary>
    /// Item is 1 for a unit sale and 2 for a cube sale. The indices travel as one comma-separated
    /// string.
    /// </summary>
    void SendSellItem(bool bUnitSell, string idxList, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Item, bUnitSell ? 1 : 2);
        form.AddData(NetJsonKey.ItemIdx, idxList);
        sendMessage(NetRequest.SaleItem, form, del);
    }

    public void SendUnitLevelUp(UnitData _unit, UnitData consumeList, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, _unit.unitIndex);
        form.AddData(NetJsonKey.RefMtrMonSlotIdx, consumeList.unitIndex);
        sendMessage(NetRequest.MonRef, form, del);
    }

    /// <summary>
    /// Sends the units' unitIndex values in list order as one array.
    /// </summary>
    public void SendUnitMonSnts(List<UnitData> _unitList, netReciveDataDel _del)
    {
        PacketForm form = new PacketForm(true);
        int[] slotList = new int[_unitList.Count];
        for (int i = 0; i < _unitList.Count; i++)
        {
            slotList[i] = _unitList[i].unitIndex;
        }
        form.AddData(NetJsonKey.MonSlotLst, slotList);
        sendMessage(NetRequest.MonSnts, form, _del);
    }

    public void SendUnitEvolution(UnitData _unit, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, _unit.unitIndex);
        sendMessage(NetRequest.MonEv, form, del);
    }

    public void SendUnitReinforce(UnitData _unit, UnitData consumeUnit, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, _unit.unitIndex);
        form.AddData(NetJsonKey.MtrMonSlotIdx, consumeUnit.unitIndex);
        sendMessage(NetRequest.BrkLmt, form, del);
    }

    public void SendMonSkLvUp(UnitData _unit, netReciveDataDel _del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, _unit.unitIndex);
        sendMessage(NetRequest.MonSkLvUp, form, _del);
    }

    /// <summary>
    /// Sends the target's tableID and one material entry per input slot. A null slot stays 0, so
    /// the array keeps the input length.
    /// </summary>
    public void SendEnchantCubeEvolution(EquipmentData target, EquipmentData[] consunmeList, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ArtIdx, target.tableID);
        int[] materialList = new int[consunmeList.Length];
        for (int i = 0; i < consunmeList.Length; i++)
        {
            // Skipping null entries keeps the positions of the remaining materials unchanged.
            if (consunmeList[i] != null)
            {
                materialList[i] = consunmeList[i].tableID;
            }
        }
        form.AddData(NetJsonKey.MtrArtLst, materialList);
        sendMessage(NetRequest.ArtEv, form, del);
    }

    /// <summary>
    /// Saves all three parties and the selected one. party needs at least 3 elements, and the
    /// 0-based selection is sent 1-based, so index 0 goes out as 1. The reply goes to
    /// reciveUserPartyChange rather than to a caller's callback.
    /// </summary>
    public void SendUnitPartyData(PartyData[] party, int nSelectPartyIndex)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.ChMonPtIdx, nSelectPartyIndex + 1);
        form.AddData(NetJsonKey.MonPtIdx1, party[0].ServerSendPartySetting());
        form.AddData(NetJsonKey.MonPtIdx2, party[1].ServerSendPartySetting());
        form.AddData(NetJsonKey.MonPtIdx3, party[2].ServerSendPartySetting());
        sendMessage(NetRequest.SetParties, form, reciveUserPartyChange);
    }

    /// <summary>
    /// Only accepted ResultCodes reach this callback. An accepted nonzero code such as 101 still
    /// shows the network alert with that code, while 0 shows nothing.
    /// </summary>
    void reciveUserPartyChange(Dictionary<string, object> data)
    {
        if (JsonDecode.toInt("ResultCode", data) != 0)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.SetParties, JsonDecode.toInt("ResultCode", data)));
        }
    }

    /// <summary>
    /// A locked unit sends EctSellFlg 1 and an unlocked one sends 0.
    /// </summary>
    public void SendUnitLock(int nUnitIdx, bool bLock, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.MonSlotIdx, nUnitIdx);
        form.AddData(NetJsonKey.EctSellFlg, bLock ? 1 : 0);
        sendMessage(NetRequest.MonSft, form, del);
    }

    /// <summary>
    /// Item is 1 to expand unit storage and 2 otherwise.
    /// </summary>
    public void SendInventoryBuy(bool _unitMode, netReciveDataDel del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Item, _unitMode ? 1 : 2);
        sendMessage(NetRequest.ExtBag, form, del);
    }

    /// <summary>
    /// Consumes a sequence number and sends the target unit's slot index with the material slot
    /// array as given.
    /// </summary>
    public void SendMonExpUp(int _SelectUnitIndex, int[] _refUnitIndex, netReciveDataDel _del)
    {
        PacketForm form = new PacketForm(true);
        form.AddData(NetJsonKey.Seq, seqIndex++);
        form.AddData(NetJsonKey.MonSlotIdx, _SelectUnitIndex);
        form.AddData(NetJsonKey.MtrMonSlotLst, _refUnitIndex);
        sendMessage(NetRequest.MonExpUp, form, _del);
    }
}
