/*
 * Holds static server connection settings. SockAdress returns ServerIp, and ServerPort returns one
 * of two ports depending on GameData.ProductVersion.
 */
using UnityEngine;
using System.Net.Sockets;

public class SocketData : MonoBehaviour {

    public static string ServerIp		= "203.0.113.20";
    public static string TestServerIp	= "203.0.113.20";

    public static int ServerPort {
        get {
            if(GameData.ProductVersion == true)
                return 7001;
            else
                return 7002;
        }
    }

    public static string SockAdress {
        get {
            return ServerIp;
        }
    }
}
