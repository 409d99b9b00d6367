// Stand-in for the native plug-ins NativeBinding (web view, push, NStore billing) and TNK ads: no device here, so a web view closes at once, a payment is unpaid, no ad shows; answers come next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeAnswers : MonoBehaviour
{
	static NativeAnswers inst;
	List<Action> pending = new List<Action>();
	public static void Later(Action answer)
	{
		if (inst == null)
		{
			GameObject go = new GameObject("NativeAnswers");
			DontDestroyOnLoad(go);
			inst = go.AddComponent<NativeAnswers>();
		}
		inst.pending.Add(answer);
	}
	// As the native side's UnitySendMessage(objectName, method, param).
	public static void Send(string objectName, string method, string param)
	{
		// A missing object is skipped quietly here, where Unity's UnitySendMessage logs that the
		// object was not found.
		Later(() => { GameObject go = GameObject.Find(objectName); if (go != null) go.SendMessage(method, param); });
	}
	void Update()
	{
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action a in now) a();
	}
}

public static class NativeBinding
{
	// The answer to NStoreInappPayment: a NativeListener method and its argument. Unpaid unless a test sets another answer.
	public static string PaymentAnswerMethod = "onPaymentCanceled", PaymentAnswerParam = "{}";
	public static void initUIBinding(bool show) { }
	public static void AndroidGCMADD() { }
	// The web views opened (their addresses), and how the person closes one: "True" ticks its "not today" mark.
	public static readonly List<string> WebViews = new List<string>();
	public static string WebViewCloseAnswer = "False";
	public static void StartWebView(string url, int width, int height, string closeButton, int buttonWidth, int buttonHeight, bool todayMark)
	{
		WebViews.Add(url);
		NativeAnswers.Send("NativeListener", "setWebViewClose", todayMark ? WebViewCloseAnswer : "False");
	}
	public static void NstoreInappInit() { }
	public static void NStoreInappPayment(string code, int price) { NativeAnswers.Send("NativeListener", PaymentAnswerMethod, PaymentAnswerParam); }
}

public delegate void NaverCashResultDelegate(string result);

namespace TnkAd
{
	public class EventHandler : MonoBehaviour
	{
		public virtual void onReturnQueryPoint(int point) { }
		public virtual void onReturnPurchaseItem(long curPoint, long seqId) { }
		public virtual void onReturnQueryPublishState(int state) { }
		public virtual void onClose(int type) { }
		public virtual void onFailure(int errCode) { }
		public virtual void onLoad() { }
		public virtual void onShow() { }
	}

	// The ad list closes at once; an interstitial ad fails to load.
	public class Plugin
	{
		public static readonly Plugin Instance = new Plugin();
		public void applicationStarted() { }
		public void setUserName(string userName) { }
		public void actionCompleted(string actionName) { }
		public void popupAdList(string title, string handlerName) { Answer(handlerName, h => h.onClose(0)); }
		public void prepareInterstitialAd(string key, string handlerName) { Answer(handlerName, h => h.onFailure(0)); }
		public void showInterstitialAd() { }
		static void Answer(string handlerName, Action<EventHandler> answer)
		{
			NativeAnswers.Later(() =>
			{
				GameObject go = GameObject.Find(handlerName);
				EventHandler h = go == null ? null : go.GetComponent<EventHandler>();
				if (h != null) answer(h);
			});
		}
	}
}
