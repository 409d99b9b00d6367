/*
 * Forwards every action to methods on the current Unity activity, passing the action's enum name
 * as text.
 */
using UnityEngine;


public class PelvoNoPlugInAndroid : PelvoNoPluginBase
{
    public AndroidJavaObject activity;

    public PelvoNoPlugInAndroid()
    {
        AndroidJavaClass unityPlay = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlay.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public override void request(PelvoNoAction cmd, string param)
    {
        activity.Call("pelvoNoUnityExtension", cmd.ToString(), param);
    }

    public override void initHamiInApp(string[] productIds)
    {
        // The array is wrapped so that it reaches Java as one argument instead of being spread
        // into the params list.
        activity.Call("InitHamiInapp", new object[]{productIds});
    }

    public override void BuyHamiProduct(string productID)
    {
        activity.Call("BuyHamiProduct",productID);
    }

}
