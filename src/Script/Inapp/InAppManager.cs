// In-app payment: the store interface (InAppBase; NStoreInApp is the store the game has) and the manager that opens a
// payment and hands the store's answer to the caller's callback.
public enum InAppResult { SUCCESS, CANCLE, FAIL }

public class InAppBase
{
	public virtual void Init() { }
	public virtual void GetProductID() { }
	public virtual void CallInAppPayment(int _index) { }
	public virtual void GetInappReceipt() { }
}

public class InAppManager
{
	public delegate void InAppResultDel(InAppResult _result, string _msg, string _signature);

	static InAppManager m_Instance;
	public static InAppManager instance { get { if (m_Instance == null) m_Instance = new InAppManager(); return m_Instance; } }

	InAppBase m_Store;
	InAppResultDel m_ResultDel;

	// true while a payment is open (the store's screen pauses the app)
	public bool runInApp;

	public void Init()
	{
		m_Store = new NStoreInApp();
		m_Store.Init();
	}

	public void CallInAppPayment(int _index, InAppResultDel _del)
	{
		m_ResultDel = _del;
		runInApp = true;
		m_Store.CallInAppPayment(_index);
	}

	public void ReceiveInappResult(InAppResult _result, string _msg)
	{
		ReceiveInappResult(_result, _msg, string.Empty);
	}

	public void ReceiveInappResult(InAppResult _result, string _msg, string _signature)
	{
		runInApp = false;
		InAppResultDel del = m_ResultDel;
		m_ResultDel = null;
		if (del != null)
			del(_result, _msg, _signature);
	}
}
