/*
 * Acts as a single persistent bridge between game code and the platform plugin. Init creates the
 * Android plugin into the shared static field and must come before every other call, since each
 * one dereferences it. Each call first sets or clears the response handler's one callback slot,
 * then forwards to the plugin; results come back through PelvoNoResponseHandler.
 */
using UnityEngine;

public class PelvoNoNativeExtension : MonoBehaviour
{
    private static PelvoNoPluginBase plugin;
    private static PelvoNoNativeExtension _instance = null;
    
    public static PelvoNoNativeExtension Instance
    {
        get
        {
            if (_instance == false)
            {
                _instance = FindObjectOfType(typeof(PelvoNoNativeExtension)) as PelvoNoNativeExtension;
                if(_instance == false)
                {
                    _instance = new GameObject("PelvoNoNativeExtension").AddComponent(typeof(PelvoNoNativeExtension)) as PelvoNoNativeExtension;
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        // Calling Init again replaces the plugin, whose constructor fetches the current activity
        // anew.
        plugin = ScriptableObject.CreateInstance<PelvoNoPlugInAndroid>();
    }

    public void Login(string userToken, PelvoNoDelegateComplete del)
    {
        Debug.Log("Login: "+userToken);
        // The callback is set before the request so that a reply arriving at once still finds it.
        PelvoNoResponseHandler.Instance.PelvoNoDel = del;
        plugin.request(PelvoNoAction.Login, userToken);
    }

    public void Binding(string userID, PelvoNoDelegateComplete del)
    {
        Debug.Log("Binding: " + userID);
        PelvoNoResponseHandler.Instance.PelvoNoDel = del;
        plugin.request(PelvoNoAction.Binding, userID);
    }

    public void showPageNews()
    {
        Debug.Log("showPageNews: ");
        PelvoNoResponseHandler.Instance.PelvoNoDel = null;
        plugin.request(PelvoNoAction.Announcement, string.Empty);
    }

    public void showEventPage()
    {
        Debug.Log("showEventPage: ");
        PelvoNoResponseHandler.Instance.PelvoNoDel = null;
        plugin.request(PelvoNoAction.Activity, string.Empty);
    }

    public void requestFeedback(string userID)
    {
        Debug.Log("requestFeedback: " + userID); 
        PelvoNoResponseHandler.Instance.PelvoNoDel = null;
        plugin.request(PelvoNoAction.Feedback, userID);
    }

    public void initHamiInApp(string[] productList)
    {
        Debug.Log("initHamiInApp");
        // Purchase results bypass this slot and go to InAppManager, so it is cleared here.
        PelvoNoResponseHandler.Instance.PelvoNoDel = null;
        plugin.initHamiInApp(productList);
    }

    public void buyHamiInApp(string productID)
    {
        Debug.Log("buyHamiInApp");
        PelvoNoResponseHandler.Instance.PelvoNoDel = null;
        plugin.BuyHamiProduct(productID);
    }


}
