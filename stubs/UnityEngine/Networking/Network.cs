// Stand-in of Unity 4's legacy networking (Network, NetworkView, MasterServer): one local player and no peers.
// InitializeServer makes this player the server (OnServerInitialized is sent to the scripts); Connect finds no
// server (OnFailedToConnect(ConnectionFailed) the next frame); an RPC to All / AllBuffered, or to Server on the
// server, runs the [RPC] method on the scripts of the view's object, Others reach nobody; Network.Instantiate
// instantiates locally; Disconnect ends the session (OnDisconnectedFromServer); MasterServer keeps the host this
// process registers (OnMasterServerEvent). Nothing is sent over a network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class Network
    {
        static readonly NetworkPlayer s_LocalPlayer = new NetworkPlayer(0);
        static readonly List<KeyValuePair<GameObject, NetworkPlayer>> s_Instantiated = new List<KeyValuePair<GameObject, NetworkPlayer>>();
        static bool s_IsServer;
        static bool s_Disconnecting;
        static int s_LevelPrefix;

        public static bool isServer { get { return s_IsServer; } }

        /// <summary>There is no server to connect to, so this player is never a client.</summary>
        public static bool isClient { get { return false; } }

        public static NetworkPlayer player { get { return s_LocalPlayer; } }
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static double time { get { return Time.realtimeSinceStartup; } }
        public static float sendRate { get; set; } = 15f;
        public static bool isMessageQueueRunning { get; set; } = true;
        public static string natFacilitatorIP { get; set; } = "";
        public static int natFacilitatorPort { get; set; } = 50005;

        public static void InitializeSecurity() { }

        /// <summary>This machine has no address reachable from outside.</summary>
        public static bool HavePublicAddress() { return false; }

        /// <summary>Unity's connection tester is not reachable from here.</summary>
        public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.Error; }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (s_IsServer)
            {
                Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            s_IsServer = true;
            SendToAll("OnServerInitialized", null);
            return NetworkConnectionError.NoError;
        }

        /// <summary>No server answers: the attempt fails, reported to the scripts the next frame as Unity does.</summary>
        public static NetworkConnectionError Connect(string GUID)
        {
            PlayerLoop.NextFrame(() => SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            if (!s_IsServer || s_Disconnecting) return;
            s_Disconnecting = true;
            try
            {
                SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            }
            finally
            {
                s_IsServer = false;
                s_Disconnecting = false;
                s_Instantiated.Clear();
                MasterServer.Forget();
            }
        }

        /// <summary>No other player is connected, so there is no connection to close.</summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }

        public static int GetAveragePing(NetworkPlayer player) { return -1; }

        public static void SetLevelPrefix(int prefix) { s_LevelPrefix = prefix; }

        /// <summary>No peer sends or receives, so the group switches change nothing.</summary>
        public static void SetSendingEnabled(NetworkPlayer player, int group, bool enabled) { }
        public static void SetReceivingEnabled(NetworkPlayer player, int group, bool enabled) { }

        /// <summary>RPCs are not buffered for later peers (there are none), so there is nothing to remove.</summary>
        public static void RemoveRPCs(NetworkPlayer playerToRemove) { }
        public static void RemoveRPCs(NetworkPlayer playerToRemove, int group) { }
        public static void RemoveRPCs(NetworkViewID viewID) { }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            if (!s_IsServer)
            {
                Debug.LogError("Failed Network.Instantiate because we are not connected.");
                return null;
            }
            Object copy = Object.Instantiate(prefab, position, rotation);
            GameObject go = copy as GameObject;
            if ((object)go == null && copy is Component) go = ((Component)copy).gameObject;
            if ((object)go == null) return copy;
            foreach (NetworkView view in go.GetComponentsInChildren<NetworkView>(true)) view.group = group;
            s_Instantiated.Add(new KeyValuePair<GameObject, NetworkPlayer>(go, s_LocalPlayer));
            NetworkMessageInfo info = new NetworkMessageInfo();
            info.m_TimeStamp = time;
            Messages.Send(go, "OnNetworkInstantiate", info);
            return copy;
        }

        public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }

        public static void DestroyPlayerObjects(NetworkPlayer playerID)
        {
            foreach (KeyValuePair<GameObject, NetworkPlayer> p in s_Instantiated.ToArray())
                if (p.Value == playerID)
                {
                    Object.Destroy(p.Key);
                    s_Instantiated.Remove(p);
                }
        }

        /// <summary>A network message goes to every script of every active object, as Unity sends it.</summary>
        internal static void SendToAll(string message, object value)
        {
            foreach (GameObject go in Lifecycle.SceneObjects()) Messages.Send(go, message, value);
        }

        /// <summary>Ends the session without messages (the host's reset).</summary>
        internal static void Reset()
        {
            s_IsServer = false;
            s_Disconnecting = false;
            s_LevelPrefix = 0;
            s_Instantiated.Clear();
            sendRate = 15f;
            isMessageQueueRunning = true;
            MasterServer.Forget();
        }
    }

    public partial class NetworkView
    {
        static int s_NextViewID;
        int m_ViewID;

        public int group { get; set; }

        /// <summary>Every view belongs to the one local player.</summary>
        public bool isMine { get { return true; } }

        public NetworkViewID viewID
        {
            get
            {
                if (m_ViewID == 0) m_ViewID = ++s_NextViewID;
                NetworkViewID id = new NetworkViewID();
                id.m_ID = m_ViewID;
                return id;
            }
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (!Network.isServer)
            {
                Debug.LogError("Can't send RPC function since no connection was started.");
                return;
            }
            if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered) return;
            Invoke(name, args ?? new object[0]);
        }

        /// <summary>Runs the [RPC] method of that name on the scripts of this view's object, as a coroutine when it is one.</summary>
        void Invoke(string name, object[] args)
        {
            bool found = false;
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.GetCustomAttribute(typeof(RPC)) == null) continue;
                        object[] call = Arguments(m.GetParameters(), args);
                        if (call == null) continue;
                        found = true;
                        object result;
                        try
                        {
                            result = m.Invoke(mb, call);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException ?? e);
                            continue;
                        }
                        IEnumerator routine = result as IEnumerator;
                        if (routine != null) mb.StartCoroutine(routine);
                    }
                }
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + gameObject.name + "'");
        }

        /// <summary>The call's arguments for the method, with the NetworkMessageInfo Unity may append; null when they do not fit.</summary>
        static object[] Arguments(ParameterInfo[] ps, object[] args)
        {
            bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo);
            if (ps.Length != args.Length && !withInfo) return null;
            object[] call = new object[ps.Length];
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return null;
                call[i] = args[i];
            }
            if (withInfo)
            {
                NetworkMessageInfo info = new NetworkMessageInfo();
                info.m_TimeStamp = Network.time;
                call[ps.Length - 1] = info;
            }
            return call;
        }
    }

    public sealed partial class MasterServer
    {
        /// <summary>The one host this process can register: its own server's game.</summary>
        sealed class Host
        {
            public string GameType;
            public string GameName;
            public string Comment;
        }

        static Host s_Registered;

        public static string ipAddress { get; set; } = "masterserver.unity3d.com";
        public static int port { get; set; } = 23466;

        /// <summary>Registers (or updates) this server's game; OnMasterServerEvent(RegistrationSucceeded) follows the next frame.</summary>
        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            if (!Network.isServer)
            {
                Debug.LogError("It's not possible to register a host until it is running as a server.");
                return;
            }
            if (s_Registered == null) s_Registered = new Host();
            s_Registered.GameType = gameTypeName;
            s_Registered.GameName = gameName;
            s_Registered.Comment = comment;
            PlayerLoop.NextFrame(() => Network.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
        }

        public static void UnregisterHost() { s_Registered = null; }

        /// <summary>A server that stops takes its host off the list.</summary>
        internal static void Forget() { s_Registered = null; }
    }

    /// <summary>A ping is not measured here: it completes at once, so the callers' waits end.</summary>
    public sealed partial class Ping
    {
        public Ping(string address) { }

        public bool isDone { get { return true; } }
    }
}
