/*
 * Keeps one persistent scene object that takes single-string callbacks and passes them on to
 * delegates set by other code. The instance property finds an existing component or creates a
 * GameObject for it. Awake runs the native UI binding setup once and keeps the object alive across
 * scene loads. Each payment handler calls its stored delegate once and then clears it. The other
 * handlers store a cleaned push token, start a native registration call, report a web view
 * closing, or switch a busy indicator and tk2d input.
 */
using UnityEngine;
using System;

//네이티브 리스너.
public class NativeListener : MonoBehaviour {

	public static NativeListener instance {
		get{
			if(m_listener == null)
				{
					// A component that already exists is set up by calling Awake directly while
					// m_listener is still null, so the binding setup runs; if Unity has already
					// run Awake, m_bInit makes this call do nothing.
					NativeListener listener = FindObjectOfType(typeof(NativeListener)) as NativeListener;

				if(listener != null)
					{
					listener.Awake();
				}else{
						GameObject obj= new GameObject("NativeListener");
						listener = obj.AddComponent(typeof(NativeListener)) as NativeListener;
					}
					m_listener = listener;
				}
				return m_listener;
		}
	}
    


	public delegate void nativeEventDel(string param);
	public delegate void webViewCloseDel(string param);

	nativeEventDel eventResult;
	public webViewCloseDel webCloseEventDel;

	

	public string PushToken;

	private static NativeListener m_listener;
	private bool m_bInit;

    bool tokenSent;

	public void OnApplicationQuit()
	{
		
		// Clearing the static reference makes the next instance access search the scene or create
		// a new object again.
		m_listener = null;	
	}
	
	public void init(){
	

	}
	
	void Awake(){
		if(!m_bInit){			
			// Binding setup and DontDestroyOnLoad run only while no listener is registered; a
			// later copy only marks itself initialized.
			if(m_listener == null)
			{
				NativeBinding.initUIBinding(false);
				
				DontDestroyOnLoad(this);
				m_bInit = true;
			}
			m_bInit = true;		
		}
	}

	// Use this for initialization
	private void Start() {
	
	}
	
	// Update is called once per frame
	private void Update() {
	
	}

	public nativeEventDel evtDel{
		get{
			return eventResult;
		}
		set{
			eventResult = value;
		}
	}
	private void setWebViewClose(string param)
	{		
		Debug.Log("setWebViewClose: " + param +" webCloseEventDel = "+webCloseEventDel);
		if(webCloseEventDel != null){
			webCloseEventDel(param);		
		}		
	}	
	private void setDeviceToken(string token){
		if(TextData.debug) Debug.Log("setDeviceToken: " + token);
		if(string.IsNullOrEmpty(token) == false)
		{
			// Angle brackets are removed anywhere in the token but whitespace only at its ends, so
			// "<ab12> " becomes "ab12".
			token = token.Replace("<", string.Empty);
			token = token.Replace(">", string.Empty);
			PushToken = token.Trim();

            URLData.PNID = PushToken;
		}
	}

    private void setReleaseDeviceToken(string token)
    {
        Debug.Log("setReleaseDeviceToken: " + token);
        NativeBinding.AndroidGCMADD();
    }

    public NaverCashResultDelegate N_onPaymentCompletedEvent = null;
    public void onPaymentCompleted(string _param)
    {
        // The delegate is cleared after one call, so it must be set again before each expected
        // callback; this pattern repeats for every payment handler below.
        if (N_onPaymentCompletedEvent != null)
        {
            N_onPaymentCompletedEvent(_param);
            N_onPaymentCompletedEvent = null;
        }
    }

    public NaverCashResultDelegate N_onReceivedProductInfosEvent = null;
    public void onReceivedProductInfos(string _param)
    {
        if (N_onReceivedProductInfosEvent != null)
        {
            N_onReceivedProductInfosEvent(_param);
            N_onReceivedProductInfosEvent = null;
        }
    }

    public NaverCashResultDelegate N_onReceivedPaymentSeqEvent = null;
    public void onReceivedPaymentSeq(string _param)
    {
        if (N_onReceivedPaymentSeqEvent != null)
        {
            N_onReceivedPaymentSeqEvent(_param);
            N_onReceivedPaymentSeqEvent = null;
        }
    }

    public NaverCashResultDelegate N_onReceivedReceiptEvent = null;
    public void onReceivedReceipt(string _param)
    {
        if (N_onReceivedReceiptEvent != null)
        {
            N_onReceivedReceiptEvent(_param);
            N_onReceivedReceiptEvent = null;
        }
    }

    public NaverCashResultDelegate N_onPaymentCanceledEvent = null;
    public void onPaymentCanceled(string _param)
    {
        if (N_onPaymentCanceledEvent != null)
        {
            N_onPaymentCanceledEvent(_param);
            N_onPaymentCanceledEvent = null;
        }
    }

    public NaverCashResultDelegate N_onErrorEvent = null;
    public void onError(string _param)
    {
        if (N_onErrorEvent != null)
        {
            N_onErrorEvent(_param);
            N_onErrorEvent = null;
        }
    }

    public void ProgressBarShow(string _show)
    {
        //NetConnecting 참조
        bool _show_bool = _show == "true";
        // Only the exact string "true" shows the indicator; "True" or "1" hide it, and input stays
        // disabled exactly while the indicator shows.
        UIManager.instance.showNetConnecting(_show_bool);

        //진행중일때 input enable 처리
        tk2dUIManager.Instance.InputEnabled = !_show_bool;
    }
}
