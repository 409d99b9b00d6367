// Stand-in for PelvoNo's Android (Java) side behind the activity's AndroidJavaObject.Call: answers on PelvoNoResponseHandler next frame.
using UnityEngine;

// Login answers the device's OAuth code (the device id), Binding succeeds, pages answer nothing, a Hami purchase is unpaid.
public static class PelvoNoAndroid
{
	// The answer to BuyHamiProduct: a PelvoNoResponseHandler method and its argument. Unpaid unless a test sets another answer.
	public static string BuyAnswerMethod = "onHamiResonseError", BuyAnswerParam = "unpaid";
	public static void Call(string methodName, object[] args)
	{
		if (methodName == "pelvoNoUnityExtension" && args[0].ToString() == "Login")
			NativeAnswers.Send("PelvoNoResponseHandler", "onPelvoNoResonseComplete", SystemInfo.deviceUniqueIdentifier);
		else if (methodName == "pelvoNoUnityExtension" && args[0].ToString() == "Binding")
			NativeAnswers.Send("PelvoNoResponseHandler", "onPelvoNoResonseComplete", "");
		else if (methodName == "BuyHamiProduct")
			NativeAnswers.Send("PelvoNoResponseHandler", BuyAnswerMethod, BuyAnswerParam);
	}
}
