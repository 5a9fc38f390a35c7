/*
 * Static pass-through to Unity's MasterServer: ipAddress and port are write-only and forward
 * straight through, and register and unregister calls pass unchanged.
 */
using UnityEngine;

public class NetworkMasterServer
{
    public static string ipAddress { set { MasterServer.ipAddress = value; } }
    public static int port { set { MasterServer.port = value; } }  
    public static void RegisterHost(string gameType, string gameName, string comment)
    {
        MasterServer.RegisterHost(gameType, gameName, comment);
    }

    public static void UnregisterHost()
    {
        MasterServer.UnregisterHost();
    }
}
