/*
 * Chooses server endpoints and builds request URLs for the network layer. The read-only properties
 * pick among stored endpoint and version values by locale (KR or not) and by
 * GameData.ProductVersion. WebServerURL, MarketURL, PNID and SessionID start unset or empty here
 * and receive values elsewhere. getURL joins WebServerURL, a category picked from the request
 * enum's hundreds digit and the enum's name, using one shared builder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class URLData
{
    public const int GAME_VERSION_KR = 20;
    public const int GAME_VERSION_GALDAVIA = 12;

    #region IOS_Version + GAME_VERSION
    public static string IOS_Version { get { return (GameData.LocaleCode == LOCALCODE.KR) ? IOS_Version_KR : IOS_Version_GALDAVIA; } }

    public static int GAME_VERSION { get { return (GameData.LocaleCode == LOCALCODE.KR) ? GAME_VERSION_KR : GAME_VERSION_GALDAVIA; } }
    #endregion

    #region URL
    public static string MarketURL;
    public static string WebServerURL;

    public static string IOS_Version_KR = "Ver 1.1.3";
    public static string IOS_Version_GALDAVIA = "Ver 1.0.0";

    public static string m_EmergencyURL = "http://203.0.113.10/kakao/Emergency.php";
    public static string m_BaseURL = "http://203.0.113.10/kakao/GetURLAddress2.php";
    public static string m_BaseURLDev = "http://203.0.113.10/kakao/GetURLAddress_t2.php";

    public static string m_EmergencyURLTWD = "http://203.0.113.20:1088/Emergency.php";
    public static string m_BaseURLTWD = "http://203.0.113.30:1088/GetURLAddress2.php";
    public static string m_BaseURLDevGALDAVIA = "http://203.0.113.30:1088/GetURLAddress_t2.php";

    #region InGame URL
    public static string Day20RwdUserURL = "http://cdn.example/game/EventImg/banner_18.png";
    public static string FirstUserURL = "http://cdn.example/game/EventImg/banner_19.png";
    public static string Day5EventURL = "http://cdn.example/game/EventImg/banner_20.png";
    #endregion

    public static string EmergencyURL { get { return (GameData.LocaleCode == LOCALCODE.KR) ? m_EmergencyURL : m_EmergencyURLTWD; } }

    /// <summary>
    /// Product builds get the production address list for the locale; other builds get the
    /// development one.
    /// </summary>
    public static string BaseURL
    {
        get
        {
            if (GameData.ProductVersion)
            {
                return (GameData.LocaleCode == LOCALCODE.KR) ? m_BaseURL : m_BaseURLTWD;
            }
            else
            {
                return (GameData.LocaleCode == LOCALCODE.KR) ? m_BaseURLDev : m_BaseURLDevGALDAVIA;
            }
        }
    }
    #endregion

    public static string PNID = string.Empty;
    public static string SessionID = string.Empty;
    public static string BaseURLFormat = "{0}/{1}/{2}/";
    public static StringBuilder urlBuilder = new StringBuilder(128);
    public static StringBuilder keyString = new StringBuilder(32);
    /// <summary>
    /// Indexed by request value divided by 100: index 1 covers 100 to 199, up to index 11 for 1100
    /// to 1199.
    /// </summary>
    public static string[] categoryName =
    {
        string.Empty,
        "DRF", // 100
        "Info",// 200
        "Member",//300
        "User",//400
        "Inven",//500
        "Game",//600
        "Shop",//700
        "Payment",//800
        "Rank",//900
        "Guild", //1000,
        "Friend",
    };

    public static string getURL(NetRequest _type)
    {
        urlBuilder.Remove(0, urlBuilder.Length);
        // A request valued 412 gives category index 4, "User", so the result is WebServerURL +
        // "/User/" + the enum name + "/". Values under 100 give an empty category and a double
        // slash, and values of 1200 or more fall outside categoryName and throw.
        urlBuilder.AppendFormat(BaseURLFormat, WebServerURL, categoryName[(int)_type / (int)100], _type.ToString());
        return urlBuilder.ToString();
    }

    /// <summary>
    /// Returns the enum member's name, built in the shared keyString buffer.
    /// </summary>
    public static string getKey(NetJsonKey key)
    {
        keyString.Remove(0, keyString.Length);
        keyString.Append(key.ToString());
        return keyString.ToString();
    }

    public const float TimeOutMaxTime = 8f;

    /// <summary>
    /// Both locale branches return 2.
    /// </summary>
    public static int getMarketID()
    {
        if (GameData.LocaleCode == LOCALCODE.KR)
        {
            return 2;
        }
        else
        {
            return 2;
        }
    }

}
