/*
 * Receives plugin results and passes them on. Platform results go to the one PelvoNoDel set by the
 * native extension, as success or failure with the message. Purchase results go straight to
 * InAppManager, whatever that slot holds.
 */
using UnityEngine;

public class PelvoNoResponseHandler : MonoBehaviour
{
    private static PelvoNoResponseHandler _instance;

	public PelvoNoDelegateComplete      PelvoNoDel;

    public static PelvoNoResponseHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PelvoNoResponseHandler)) as PelvoNoResponseHandler;
                if(_instance == false)
                {
                    _instance = new GameObject("PelvoNoResponseHandler").AddComponent(typeof(PelvoNoResponseHandler)) as PelvoNoResponseHandler;
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Kept across scene loads so results arriving after a scene change still reach this
        // object.
        DontDestroyOnLoad(this);
    }

    public void Init()
    {    
        
    }

    public void onPelvoNoResonseComplete(string result)
    {
        // With no callback set, the result is dropped without a log.
        if(PelvoNoDel != null)
            PelvoNoDel(true,result);
    }

    public void onPelvoNoResonseError(string error)
    {
        if(PelvoNoDel != null)
            PelvoNoDel(false,error);
    }

    public void onHamiResonseComplete(string result)
    {
        Debug.Log("onHamiResonseComplete : " + result);

        InAppManager.instance.ReceiveInappResult(InAppResult.SUCCESS, result);
    }

    public void onHamiResonseError(string error)
    {
        Debug.Log("onHamiResonseError : " + error);

        InAppManager.instance.ReceiveInappResult(InAppResult.FAIL, error);
    }
}
