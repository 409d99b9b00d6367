/*
 * Holds the platform account credentials (user ID, key, type and access token) in memory and
 * mirrors them in PlayerPrefs. initPelvoNo must run before any other call, since it makes the
 * native extension create its plugin and then reloads the saved values. Login runs from
 * PelvoNoLogin through the native extension to onLoginResult, then NetManager.checkPlatform, and
 * ends in reciveLoginResult, which checks and saves the credentials before reporting to the
 * caller. Login, binding and the page calls share the single m_Del slot, so a new request replaces
 * any callback still waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PelvoNoManager : MonoBehaviour
{
    static PelvoNoManager _instance;

	private string ISUserIDForPlayerPrefs	= "ISUserIDForPlayerPrefs";
	private string ISUserKeyForPlayerPrefs	= "ISUserKeyForPlayerPrefs";
	private string ISUserTypeForPlayerPrefs	= "ISUserTypeForPlayerPrefs";
	private string ISUserTokenPlayerPrefs	= "ISUserTokenPlayerPrefs";
	
	private string PelvoNoUserID		= string.Empty;
	private string PelvoNoUserKey	= string.Empty;
	private string PelvoNoUSerToken	= string.Empty;
	private int	PelvoNoUserType		= -1;

	private bool m_bTestFlag = false;

	public LogInState m_LogInState;

	public static PelvoNoManager instance
	{
		get
		{
			// Uses Unity's bool conversion, so a destroyed instance also counts as missing; an
			// existing component in the scene is reused before a new GameObject is made.
			if(_instance == false)
			{
				_instance = FindObjectOfType(typeof(PelvoNoManager)) as PelvoNoManager;

				if(_instance == false)
				{
					_instance = new GameObject( "PelvoNoManager" ).AddComponent( typeof( PelvoNoManager ) ) as PelvoNoManager;
				}
			}

			return _instance;
		}
	}

	void Start () 
	{
	}


	public LogInState logInState
	{
		get{return m_LogInState;}
		set{m_LogInState = value;}
	}


	//=================================================

	private PelvoNoResultDel m_Del;

	public bool TestFlag
	{
		get{return m_bTestFlag;}
	}


	public string ISUserID
	{
		get{return PelvoNoUserID;}
	}

	public string ISUserKey
	{
		get{return PelvoNoUserKey;}
	}

	public string ISUSerToken
	{
		get{return PelvoNoUSerToken;}
	}

	public int ISUserType
	{
		get{return PelvoNoUserType;}
	}

	public void ClearUserData()
	{
		// Only the saved copies are deleted; the in-memory fields keep their values, so
		// IsLoginValid is unaffected until they are reloaded or overwritten.
		PlayerPrefs.DeleteKey(ISUserIDForPlayerPrefs);
		PlayerPrefs.DeleteKey(ISUserKeyForPlayerPrefs);
		PlayerPrefs.DeleteKey(ISUserTypeForPlayerPrefs);
		PlayerPrefs.DeleteKey(ISUserTokenPlayerPrefs);
	}

	private	string responseStr;

	private void responseDel(bool bSucess)
	{
		responseDel(bSucess,string.Empty);
	}

	private void responseDel(bool bSucess,string param)
	{
		if(m_Del != null)
		{
			m_Del(bSucess,param);
		}
	}


	


	public void initPelvoNo()
	{
		PelvoNoNativeExtension.Instance.Init();

		if(PlayerPrefs.HasKey(ISUserIDForPlayerPrefs))
			PelvoNoUserID = PlayerPrefs.GetString(ISUserIDForPlayerPrefs);

		if(PlayerPrefs.HasKey(ISUserKeyForPlayerPrefs))
			PelvoNoUserKey = PlayerPrefs.GetString(ISUserKeyForPlayerPrefs);

		if(PlayerPrefs.HasKey(ISUserTypeForPlayerPrefs))
			PelvoNoUserType = PlayerPrefs.GetInt(ISUserTypeForPlayerPrefs);

		if(PlayerPrefs.HasKey(ISUserTokenPlayerPrefs))
			PelvoNoUSerToken = PlayerPrefs.GetString(ISUserTokenPlayerPrefs);

		Debug.Log("initPelvoNo : "+PelvoNoUserID+" : "+PelvoNoUserType);
	}

	public void PelvoNoLogin(PelvoNoResultDel _del)
	{
		m_Del = _del;

		// Sends the stored user ID, which is empty when nothing was saved.
		PelvoNoNativeExtension.Instance.Login(PelvoNoUserID,onLoginResult);
	}

	private void onLoginResult(bool isSucess,string param)
	{
		
		Debug.Log("onLoginResult : "+param);

		if(isSucess)
		{
			NetManager.instance.checkPlatform(param,reciveLoginResult);
		}
		else
		{
			responseDel(false);
		}
	}

	private void reciveLoginResult(Dictionary<string, object> data)
	{
		PelvoNoUserID	= JsonDecode.toString("uid",data);
		PelvoNoUserKey	= JsonDecode.toString("key",data);
		// A missing user_type reads as 0 and so fails the range check below.
		PelvoNoUserType	= JsonDecode.toInt("user_type",data);

		PelvoNoUSerToken = JsonDecode.toString("access_token",data);

		bool bSucess = true;
		if (string.IsNullOrEmpty(PelvoNoUserID) || string.IsNullOrEmpty(PelvoNoUserKey) || string.IsNullOrEmpty(PelvoNoUSerToken))
		{
			bSucess = false;
		}
		else if (PelvoNoUserType < 1 || PelvoNoUserType > 2)
		{
			bSucess = false;
		}

		// Credentials are saved only when they pass the checks; on failure the rejected values
		// still replace the in-memory fields.
		if(bSucess)
		{
			PlayerPrefs.SetString(ISUserIDForPlayerPrefs,PelvoNoUserID);
			PlayerPrefs.SetString(ISUserKeyForPlayerPrefs,PelvoNoUserKey);
			PlayerPrefs.SetString(ISUserTokenPlayerPrefs,PelvoNoUSerToken);
			PlayerPrefs.SetInt(ISUserTypeForPlayerPrefs,PelvoNoUserType);
		}

		responseDel(bSucess);
	}

	public bool IsLoginValid()
	{
		// Sets logInState as a side effect. Only a complete set of credentials with type 1 or 2
		// gives LogIn; for example, type 0 or 3 yields None.
		logInState = LogInState.LogIn;

		// 判斷登入成功
		if (string.IsNullOrEmpty(PelvoNoUserID) || string.IsNullOrEmpty(PelvoNoUserKey) || string.IsNullOrEmpty(PelvoNoUSerToken))
		{
		    logInState = LogInState.None;
		}
		// 判斷登入的玩家為遊客或會員
		else if (PelvoNoUserType < 1 || PelvoNoUserType > 2)
		{
		    logInState = LogInState.None;
		}

		Debug.Log("logInState: " + logInState);

		return logInState == LogInState.LogIn;
	}

	public void Binding(PelvoNoResultDel _del)
	{
		m_Del = _del;

		PelvoNoNativeExtension.Instance.Binding(PelvoNoUserID,onBindingResult);
	}

	private void onBindingResult(bool isSucess,string param)
	{
		Debug.Log("onBindingResult : "+param);

		if(isSucess)
		{
			// A successful binding forces type 1 and saves it; on failure the type stays as it
			// was.
			PelvoNoUserType = 1;
			PlayerPrefs.SetInt(ISUserTypeForPlayerPrefs,PelvoNoUserType);
		}
		responseDel(isSucess);
	}

	public void OpenAnnouncement()
	{
		// Clearing m_Del means no callback from an earlier login or binding can fire after these
		// calls.
		m_Del = null;
		PelvoNoNativeExtension.Instance.showPageNews();
	}

	public void OpenEventPage()
	{
		m_Del = null;
		PelvoNoNativeExtension.Instance.showEventPage();
	}

	public void PelvoNoFeedBack()
	{
		m_Del = null;
		PelvoNoNativeExtension.Instance.requestFeedback(PelvoNoUserID);
	}
	
}
