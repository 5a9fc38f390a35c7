/*
 * Runs a multiplayer session on Unity's legacy networking as one persistent object, driven by a
 * coroutine state machine keyed by method name through NextState. Hosts are found by polling a
 * profile server over HTTP into AllMasterServerData, and a host registers itself through
 * NetworkMasterServer. Player membership, readiness, level-loaded flags and pings live in
 * playerList. Buffered RPCs keep that list in step on every peer, so players who join late replay
 * earlier changes. Starting a game waits until everyone is ready or a countdown ends, then an RPC
 * makes every peer load the shared scene under a new level prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using LitJson;
using Random = UnityEngine.Random;

public class NetworkSystem : MonoBehaviour
{
    /// <summary>
    /// Set only on the instance that Start finds alone in the scene; every instance without it is
    /// destroyed in Start.
    /// </summary>
    private bool dontDestroy = false;
    public NetworkSystem networkSystem;

    private LorleMex.GamePropertyV0 property;
    /// <summary>
    /// One entry per announced player per peer, created by addPlayer. Entries are matched by
    /// connection plus profile name, so one connection can hold several named entries.
    /// </summary>
    [System.Serializable]
    public class PlayerInfo
    {
        public LorleMex.SnapshotV0 Profile;
        public NetworkPlayer player;
        public int playerType;
        public string state = "";
        public bool readyToStart = false;
        public bool levelIsLoaded = false;
        public bool disconnected = false;
        public bool isServer = false;
        public int ping;
    }
    [SerializeField]
    private string masterServerIP = string.Empty;
    /// <summary>
    /// Setting this property also writes the value through to NetworkMasterServer; assigning the
    /// serialized field directly does not.
    /// </summary>
    public string MasterServerIP
    {
        get { return masterServerIP; }
        set { masterServerIP = value; NetworkMasterServer.ipAddress = value; }
    }
    [SerializeField]
    private int masterServerPort = 0;
    public int MasterServerPort
    {
        get { return masterServerPort; }
        set { masterServerPort = value; NetworkMasterServer.port = value; }
    }
    [SerializeField]
    private string facilitatorIP = string.Empty;
    public string FacilitatorIP
    {
        get { return facilitatorIP; }
        // Writing through to Network.natFacilitatorIP makes the NAT facilitator used for
        // punch-through follow this setting.
        set { facilitatorIP = value; Network.natFacilitatorIP = value; }
    }
    [SerializeField]
    private int facilitatorPort;
    public int FacilitatorPort
    {
        get { return facilitatorPort; }
        set { facilitatorPort = value; Network.natFacilitatorPort = value; }
    }
    [SerializeField]
    private float sendRate = 30;
    /// <summary>
    /// Packets per second for state sync. CreateHostState applies it once the server is up, and
    /// changeSendRate updates it on every peer.
    /// </summary>
    public float SendRate
    {
        get { return sendRate; }
        set { sendRate = value; Network.sendRate = value; }
    }
    /// <summary>
    /// When true, the host stops re-registering during the start countdown and unregisters once the
    /// game starts.
    /// </summary>
    public bool stopLobbyWhenServerStart = false;
    public string state;
    public string comment = "this is metro patrol game open";
    public string gameType = "dubaiPolice_Racing";
    /// <summary>
    /// InitializeServer takes the number of incoming connections, so the host is subtracted: 32
    /// leaves room for 31 remote players.
    /// </summary>
    private int maxPlayers = 32;
    public LorleMex.GamePropertyV0 Property
    {
        get { return property; }
        set { property = value; }
    }
    /// <summary>
    /// serverStarted and isLoading are set by LoadLevel and cleared again by InitState (EndState
    /// clears only serverStarted).
    /// </summary>
    public bool serverStarted = false;
    public bool isLoading = false;
    public List<PlayerInfo> playerList;
    public int clientTimer = -1;
    private int lastLevelPrefix;
    private Vector2 scrollPosition;
    private Rect window;
    private float lastUnfocusTime;
    public List<ChatEntry> globalChatEntries;
    public int port;
    private GuiManager gui;

    /// <summary>
    /// Returns the first entry that addPlayer flagged as server, or null until the host's own
    /// addPlayer RPC has been applied here.
    /// </summary>
    private PlayerInfo getServer()
    {
        foreach (PlayerInfo info in playerList)
        {
            if (info.isServer) return info;
        }
        return null;
    }
    public List<PlayerInfo> PlayerList { get { return playerList; } }
    /// <summary>
    /// Matches by profile name only and returns the index in the name-sorted list, or -1 when
    /// absent.
    /// </summary>
    public int GetIndexOf(string userId)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].Profile.Name == userId) return i;
        }
        return -1;
    }
    /// <summary>
    /// Totals the games of all masters from the last poll, with null arrays counted as empty. For
    /// example, masters holding 2, null and 3 games give 5; with no poll result held it is 0.
    /// </summary>
    public int gamesCount
    {       
        get
        {
            if (this.allMasters == null)
                return 0;
            int gamesCount = 0;
            for (int i = 0; i < this.allMasters.masterservers.Length; i++)
            {
                gamesCount += (this.allMasters.masterservers[i].games == null ? 0 : this.allMasters.masterservers[i].games.Length);
            }
            return gamesCount;
        }
    }

    /// <summary>
    /// Builds a fresh list on every read by appending each master's games in master order through
    /// serverUtiles.AddRange.
    /// </summary>
    public List<GameServer> games
    {
        get
        {
            List<GameServer> allGames = new List<GameServer>();
            for (int i = 0; i < this.allMasters.masterservers.Length; i++)
            {
                serverUtiles.AddRange(allGames, allMasters.masterservers[i].games);
            }
            return allGames;
        }
    }
    /// <summary>
    /// Result of the last PollAllGames. It is null before any poll and after a JSON error, and
    /// InitState, EndState and JointHostState set it to null.
    /// </summary>
    public AllMasterServerData allMasters;
    /// <summary>
    /// Set by SetCurrentHost and read by DoConnect; EndState clears it.
    /// </summary>
    public GameServer currentHost;

    public static bool IsMultiplayer()
    {
        return Network.isClient || Network.isServer;
    }

    /// <summary>
    /// Switches states by reflection. It first calls a private method named state + "_OnExit" if
    /// one exists, then stops the current state's coroutine, then starts the private coroutine
    /// named after the new state. Re-entering the same state only warns and still restarts it. For
    /// example, NextState("EndState") from InitState runs InitState_OnExit, stops InitState and
    /// starts EndState.
    /// </summary>
    public void NextState(string stateName)
    {
        if (state == stateName)
        {
            Debug.LogWarning("Object " + gameObject.name + " is already in " + state + " state ");
        }
        string lastState = state + "_OnExit";
        MethodInfo mi = this.GetType().GetMethod(lastState, BindingFlags.Instance | BindingFlags.NonPublic);
        if (mi != null)
        {
            mi.Invoke(this, null);
        }

        // StopCoroutine by name only stops coroutines that were started by name, which is why
        // states are started with StartCoroutine(state) below.
        StopCoroutine(state);
        state = stateName;
        // Only non-public instance methods are looked up, so a state method must be private or
        // protected to be found.
        mi = this.GetType().GetMethod(state, BindingFlags.Instance | BindingFlags.NonPublic);
        if (mi != null)
        {
            StartCoroutine(state);
        }
        else
        {
            Debug.LogWarning("state " + state + " for object " + gameObject.name + " is not found ");
        }
    }

    void Awake()
    {
    }
    void Start()
    {
        // On a fresh scene the only instance is marked to persist. When a later scene brings
        // another copy, the marked survivor is kept and the newcomer destroys itself in this loop.
        // If two unmarked copies appear together, neither is marked and both are destroyed.
        NetworkSystem[] allSystem = FindObjectsOfType(typeof(NetworkSystem)) as NetworkSystem[];
        if (allSystem.Length == 1)
        {
            allSystem[0].dontDestroy = true; 
        }

        for (int i = 0; i < allSystem.Length; i++)
        {
            if (!allSystem[i].dontDestroy)
            {
                Destroy(allSystem[i].gameObject);
            }
        }

        // Copies being destroyed stop here, so they build no list and start no state.
        if (!dontDestroy)
            return;
        playerList = new List<PlayerInfo>();
        // Keeps this object and its networkView alive through the Application.LoadLevel calls made
        // by LoadLevel and OnDisconnectedFromServer.
        DontDestroyOnLoad(this);
        networkView.group = 0;
        // Lets the game keep processing network traffic while the window is not focused.
        Application.runInBackground = true;
        NextState("InitState");

        // Runs doReadPref by name one second after Start.
        Invoke("doReadPref", 1);
        gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
    }
    void doReadPref()
    {
        StartCoroutine("readPref");
    }

    System.Collections.IEnumerator readPref()
    {
        string prefFile = "network_pref.txt";

        string url = prefFile;
        if (prefFile.IndexOf("://") == -1) {
            string streamingAssetsPath = Application.streamingAssetsPath;
            if (streamingAssetsPath == string.Empty) {
                streamingAssetsPath = Application.dataPath + "/StreamingAssets/";
            }
            url = Path.Combine(streamingAssetsPath, prefFile);
        }

        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer && !url.Contains("://")) {
            url = "file://" + url;
        }

        yield break;
    }

    /// <summary>
    /// Resets session flags, waits half a second, disconnects, and clears host and player data. It
    /// then idles every five seconds so the coroutine stays alive until NextState stops it.
    /// </summary>
    IEnumerator InitState()
    {
        serverStarted = false;
        isLoading = false;
        timeAtServerStart = -1;
        yield return new WaitForSeconds(0.5f);
        Network.Disconnect();
        allMasters = null;
        playerList.Clear();
        while (true) {
            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Clears host data and players at once, then after 0.1 s marks the session as not started and
    /// disconnects. Unlike InitState it ends instead of idling.
    /// </summary>
    IEnumerator EndState()
    {
        allMasters = null;
        currentHost = null;
        playerList.Clear();
        yield return new WaitForSeconds(0.1f);
        serverStarted = false;
        if (!Manager.Release)
        { Debug.Log("EndState"); }
        Network.Disconnect();
    }

    void InitState_OnExit()
    {
        if (!Manager.Release)
        { Debug.Log("InitState_onExit"); }
    }

    /// <summary>
    /// Applied on every peer; it arrives through a buffered RPC, so clients that join later also
    /// receive the host's rate.
    /// </summary>
    [RPC]
    void changeSendRate(float sendRate)
    {
        SendRate = sendRate;
        Network.sendRate = sendRate;
        if (!Manager.Release)
        { Debug.Log("send rate changed to : " + sendRate); }
    }

    /// <summary>
    /// Reads the rate from character 10 onward, so a 10-character prefix followed by 15 gives 15.
    /// Strings shorter than 10 characters make Substring throw, and non-numeric text makes
    /// float.Parse throw. Only the server broadcasts the new rate.
    /// </summary>
    void OnSendRateChanged(string sendrate)
    {
        string strSendRate = sendrate.Substring(10);
        if (Network.isServer)
        {
            networkView.RPC("changeSendRate", RPCMode.AllBuffered, float.Parse(strSendRate));
        }
    }

    /// <summary>
    /// Starts a server on a random port, retrying with a new port up to ten times. It uses NAT
    /// punch-through when the machine lacks a public address, and on the tenth failure it shows the
    /// error and ends. It then registers with the master server using the server player's name and
    /// the game property string, and idles until NextState stops it.
    /// </summary>
    IEnumerator CreateHostState()
    {
        if (!Manager.Release)
        { Debug.Log("CreateHostState: Enter"); }
        Network.InitializeSecurity();
        bool useNat = !Network.HavePublicAddress();
        int tries = 0;
        // Starting from a failure value forces at least one InitializeServer attempt.
        NetworkConnectionError error = NetworkConnectionError.ConnectionFailed;

        while (error != NetworkConnectionError.NoError)
        {
            // Integer Random.Range excludes the upper bound, so ports are drawn from 11111 to
            // 99998.
            port = Random.Range(11111, 99999);
            error = Network.InitializeServer(maxPlayers - 1, port, useNat);
            if (error != NetworkConnectionError.NoError)
            {
                tries++;
                if (tries >= 10)
                {
                    gui.ShowMessage(error.ToString(), 3, Color.red);
                    Debug.LogError(error);
                    yield break;
                }
            }
        }

        Network.sendRate = SendRate;
        try
        {
            NetworkMasterServer.RegisterHost(gameType,
                                                getServer().Profile.Name,
                                                property.ToString()
                                                );
            if (!Manager.Release)
            { Debug.Log("Register Host"); }
        }
        catch (Exception e)
        {
            gui.ShowMessage(e.Message, 3, Color.red);
        }

        while (true)
        {
            yield return new WaitForSeconds(5);
        }
    }

    IEnumerator DoHostState()
    {
        yield return null;
    }

    /// <summary>
    /// Polls the host list, then re-polls every two seconds while no games are found. Once some
    /// exist, it polls once more, logs each game's comment and repeats the cycle a second later.
    /// </summary>
    IEnumerator JointHostState()
    {
        if (!Manager.Release)
        { Debug.Log("Join Host Enter"); }
        while (true)
        {
            // Yielding the nested coroutine waits until PollAllGames has finished, so allMasters
            // reflects this poll (or the previous data if the request failed).
            yield return StartCoroutine(PollAllGames());
            yield return new WaitForSeconds(1);
            while (gamesCount == 0)
            {
                // Clearing first makes a failed request leave gamesCount at 0, so the wait goes on
                // rather than counting earlier results.
                allMasters = null;
                yield return StartCoroutine(PollAllGames());
                if (!Manager.Release)
                { Debug.Log("waiting to find host"); }
                yield return new WaitForSeconds(2);
            }
            int i = 0;
            allMasters = null;

            yield return StartCoroutine(PollAllGames());
            if (!Manager.Release)
            { Debug.Log("founded hosts comments------------------------------"); }
            // Each access to games rebuilds the flattened list, so indexing it inside this loop
            // rebuilds it on every pass.
            while (i < gamesCount)
            {
                if (!Manager.Release)
                { Debug.Log("host comment is : " + games[i].comments ); }
                Debug.LogError("fix host started");
                bool hostStarted = false;
                if (stopLobbyWhenServerStart && hostStarted)
                {
                    i++;
                }
                else
                {
                    i++;
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Takes the GameServer stored in the object's HostInformation component; DoConnect later
    /// connects to whatever is left in currentHost.
    /// </summary>
    void SetCurrentHost(GameObject obj)
    {
        HostInformation host = obj.GetComponent<HostInformation>();
        if (host != null)
        {
            currentHost = host.hostData;
        }
        else
        {
            if (!Manager.Release)
            { Debug.Log("host info is null "); }
        }
    }

    /// <summary>
    /// Network.time at which the host sent LoadLevel. It is -1 while no session is running
    /// (InitState resets it).
    /// </summary>
    public float timeAtServerStart = -1;
    /// <summary>
    /// Clears the player list, then connects by the host's GUID (the ip and port are only logged)
    /// and idles until NextState stops it. With no current host it warns and ends.
    /// </summary>
    IEnumerator DoConnect()
    {
        playerList.Clear();
        if (currentHost != null)
        {
            if (!Manager.Release)
            { Debug.Log("connecting to " + currentHost.ip.ToString() + " port is " + currentHost.port); }
            Network.Connect(currentHost.guid);

            while (true)
            {
                yield return new WaitForSeconds(1);
                yield return new WaitForSeconds(2);
            }
        }
        else
        {
            Debug.LogWarning("current host is null");
        }
        yield return null;
    }

    [RPC]
    void ServerCountToStart(int count)
    {
        // Passes the countdown value to a ServerCountStart in the loaded scene, if there is one.
        ServerCountStart serverCount = (ServerCountStart)FindObjectOfType(typeof(ServerCountStart));
        if (serverCount != null)
            serverCount.Count(count);
    }
    /// <summary>
    /// Marks the local player ready on every peer. Then, on the server only, it checks once a
    /// second and sends LoadLevel when all players are ready or the countdown runs out. Until then
    /// it broadcasts the remaining count and, unless stopLobbyWhenServerStart is set, re-registers
    /// the host each second.
    /// </summary>
    IEnumerator DoStartGame()
    {
        if (!Manager.Release)
        { Debug.Log("DoStartGame"); }
        networkView.RPC("playerIsReadyToStart", RPCMode.AllBuffered, Network.player, WizardManager.Current.Profile.Name);
        bool gameStarted = false;
        // Ticks run 15, 14, ..., 0 one second apart. At 0 the load is sent and 0 is still
        // broadcast, so without everyone ready the level loads about 15 seconds after entry.
        int serverCounter = 15;
        // Clients skip this loop and wait for the server's LoadLevel RPC.
        while (!gameStarted && Network.isServer)
        {
            if (!gameStarted)
            {
                if (allPlayersAreReadyToStart())
                {
                    gameStarted = true;
                    // With lastLevelPrefix at its default 0, the prefix sent is 1. Every peer
                    // applies it in LoadLevel so messages tagged for the previous level are
                    // dropped.
                    networkView.RPC("LoadLevel", RPCMode.AllBuffered, Property.Scene, lastLevelPrefix + 1, (float)Network.time);
                }
                else {
                    if (serverCounter <= 0) {
                        gameStarted = true;
                        networkView.RPC("LoadLevel", RPCMode.AllBuffered, Property.Scene, lastLevelPrefix + 1, (float)Network.time);
                    }
                    networkView.RPC("ServerCountToStart", RPCMode.AllBuffered, serverCounter);
                    serverCounter--;
                }
            }
            if (!stopLobbyWhenServerStart)
            {
                NetworkMasterServer.RegisterHost(gameType,
                                                    getServer().Profile.Name,
                                                    property.ToString()
                                                    );
            }
            yield return new WaitForSeconds(1);
        }
        // After the start, a host that stops the lobby removes its master server registration so
        // new players no longer find it.
        if (Network.isServer && stopLobbyWhenServerStart) {
            Debug.LogError("fix this");
            string boolString = string.Empty;
            if (!Manager.Release)
            { Debug.Log("update host state : comment is " + boolString); }
            NetworkMasterServer.UnregisterHost();
        }
        yield return null;
    }

    /// <summary>
    /// Pauses message processing so no RPC or state sync reaches the scene being replaced. It waits
    /// two frames, sets the level prefix and loads the scene. Two frames later it resumes the
    /// queue, once the new scene's objects exist.
    /// </summary>
    [RPC]
    IEnumerator LoadLevel(string level, int levelPrefix, float serverStartTime)
    {
        serverStarted = true;
        // Every peer stores the same server clock value, so elapsed time can be measured against
        // one shared start.
        timeAtServerStart = serverStartTime;
        Network.isMessageQueueRunning = false;
        if (Network.isServer && stopLobbyWhenServerStart)
        {
            Debug.LogError("fix this");
        }
        isLoading = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (!Manager.Release)
        { Debug.Log("network player is " + Network.player.ToString()); }
        Network.SetLevelPrefix(levelPrefix);
        Application.LoadLevel(level);
        yield return null;
        yield return null;
        Network.isMessageQueueRunning = true;
    }

    /// <summary>
    /// The host adds itself with isServer true. The buffered RPC is replayed to clients that
    /// connect later, so their lists include the host.
    /// </summary>
    void OnServerInitialized()
    {
        if (!Manager.Release)
        { Debug.Log("OnServerInitialized"); }
        networkView.RPC("addPlayer", RPCMode.AllBuffered, Network.player, WizardManager.Current.Profile.Snapshot.ToBytes()
                        , true);
    }

    /// <summary>
    /// Each client announces its own profile snapshot as bytes; being buffered, it also reaches
    /// players who join after it.
    /// </summary>
    void OnConnectedToServer()
    {
        clientTimer = -1;
        if (!Manager.Release)
        {  Debug.Log("you connected to server"); }
        networkView.RPC("addPlayer", RPCMode.AllBuffered, Network.player, WizardManager.Current.Profile.Snapshot.ToBytes()
                        , false);
    }

    /// <summary>
    /// Unless the application is quitting, a peer still marked as client or server goes back to the
    /// garage scene if it is in the race scene. The scene name gets an _IPhone suffix on 16:9 or
    /// 3:2 screens. A peer already in the garage restarts the state machine at InitState instead.
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (WizardManager.ApplicationIsQuiting)
            return;
        if (Network.isClient || Network.isServer)
        {
            string cameBackScene = WizardManager.Current.Profile.GarageScene;
            float aspectRatio = UILayout.GetNearestAspect((float)Screen.width / (float)Screen.height);

            if (aspectRatio == 16f / 9f || aspectRatio == 3f / 2f)
            {
                cameBackScene += "_IPhone";
            }
            string _cameBackScene = cameBackScene;
            clientTimer = -1;
            // Resets the level prefix so the next session starts from 0.
            Network.SetLevelPrefix(0);
            if (!Manager.Release)
            { Debug.Log("you disccont from server"); }
            if (Application.loadedLevelName == Property.Scene)
            {
                Application.LoadLevel(_cameBackScene);
            }
            else if (Application.loadedLevelName == _cameBackScene)
            {
                StopAllCoroutines();
                NextState("InitState");
            }
        }
        else
        {
            if (!Manager.Release)
            { Debug.Log("OnDisconnectedFromServer : is server , Therre is problem in connection"); }
        }
    }
    /// <summary>
    /// Broadcasts a buffered state string tagged with the local Network.player and the given name;
    /// setPlayerInfo applies it where both match.
    /// </summary>
    public void  SetPlayerInfo(NetworkPlayer player, string name, string state)
    {
        networkView.RPC("setPlayerInfo", RPCMode.AllBuffered, Network.player, name, state);
    }
    /// <summary>
    /// Appends a fresh entry from the serialized snapshot and re-sorts by profile name, so list
    /// order does not depend on arrival order. A repeated call adds a second entry.
    /// </summary>
    [RPC]
    void addPlayer(NetworkPlayer player, byte[] profile, bool isServer)
    {
        // Here name is this component's object name, not the player's.
        if (!Manager.Release)
        { Debug.Log("got addplayer " + name); }
        PlayerInfo info = new PlayerInfo();
        info.player = player;
        info.Profile = LorleMex.SnapshotV0.FromBytes( profile);
        info.isServer = isServer;
        info.levelIsLoaded = false;
        info.state = "";
        info.readyToStart = false;
        playerList.Add(info);
        playerList.Sort((x, y) => x.Profile.Name.CompareTo(y.Profile.Name));
        if (!Manager.Release)
        { Debug.Log("player is added");}
    }
    /// <summary>
    /// Updates every entry matching both connection and name; a call that matches nothing changes
    /// nothing.
    /// </summary>
    [RPC]
    void setPlayerInfo(NetworkPlayer player, string name, string state)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].player == player && playerList[i].Profile.Name== name)
            {
                playerList[i].state = state;
            }
        }
    }
    [RPC]
    void setPlayerPing(NetworkPlayer player, string name, int ping)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].player == player && playerList[i].Profile.Name == name)
            {                
                playerList[i].ping = ping;
            }
        }
    }

    /// <summary>
    /// Returns the ping of the first entry matching connection and name, or -1 if none matches.
    /// </summary>
    public int GetPlayerPing(NetworkPlayer player, string name)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].player == player && playerList[i].Profile.Name == name)
            {
                return playerList[i].ping ;
            }
        }
        return -1;
    }

    /// <summary>
    /// Runs on the server. It drops the leaver's buffered RPCs and network objects, then broadcasts
    /// playerLeft with an empty name so every entry of that connection is removed.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
        networkView.RPC("playerLeft", RPCMode.AllBuffered, player, "");
    }
    /// <summary>
    /// An empty name removes every entry of the connection; a given name removes only the first
    /// match. i-- re-checks the element that shifted into the freed slot. For example, with entries
    /// A(p1), B(p2), C(p1) and an empty name, A is removed, B is kept and C is removed.
    /// </summary>
    [RPC]
    void playerLeft(NetworkPlayer player, string name)
    {
        if (!Manager.Release)
        { Debug.Log("playerLeft " + name); }
        for (int i = 0; i < playerList.Count; i++)
        {
            if (player == playerList[i].player)
            {
                if (string.IsNullOrEmpty(name) || name == playerList[i].Profile.Name)
                {
                    playerList.RemoveAt(i);
                    i--;
                    if (!Manager.Release)
                    { Debug.Log(name + " has left"); }

                    if (!string.IsNullOrEmpty(name)) break;
                }
            }
        }
        Debug.Log("RemoveRPCs of player");
        Network.RemoveRPCs(player);
        if (Network.isServer) {
            Network.DestroyPlayerObjects(player);
            Debug.Log("DestroyPlayerObjects");
        }
    }

    /// <summary>
    /// True when no entry belongs to the connection, as after playerLeft with an empty name.
    /// </summary>
    bool playerHasNoPlayersAnyMore(NetworkPlayer player)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (player == playerList[i].player)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true for an empty list, since no entry can fail the check.
    /// </summary>
    public bool allPlayersAreReadyToStart()
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (!playerList[i].readyToStart)
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Same rule for the level-loaded flags set by playerLevelIsLoaded.
    /// </summary>
    public bool allPlayersLevelAreLoaded()
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (!playerList[i].levelIsLoaded)
            {
                return false;
            }
        }

        return true;
    }

    [RPC]
    void playerIsReadyToStart(NetworkPlayer player, string name)
    {
        if (!Manager.Release)
        { Debug.Log("player is ready " + name); }
        for (int i = 0; i < playerList.Count; i++)
        {
            if (player == playerList[i].player && name == playerList[i].Profile.Name)
            {
                playerList[i].readyToStart = true;
            }
        }
    }
    /// <summary>
    /// Broadcasts, buffered, that the given player has loaded the level; allPlayersLevelAreLoaded
    /// reads the resulting flags.
    /// </summary>
    public void LevelIsLoadedFor(NetworkPlayer player,string name)
    {
        networkView.RPC("playerLevelIsLoaded", RPCMode.AllBuffered, player, name);
    }
    [RPC]
    void playerLevelIsLoaded(NetworkPlayer player, string name)
    {
        if (!Manager.Release)
        { Debug.Log("player is ready " + name); }
        for (int i = 0; i < playerList.Count; i++)
        {
            if (player == playerList[i].player && name == playerList[i].Profile.Name)
            {
                playerList[i].levelIsLoaded = true;
            }
        }
    }

    /// <summary>
    /// Looks up the local connection's entry with this name and returns false when none exists.
    /// </summary>
    private bool AmIReady(string name)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (Network.player==playerList[i].player && name == playerList[i].Profile.Name)
            {
                return  playerList[i].readyToStart;
            }
        }

        return false;
    }

    void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        Debug.LogError("OnFailedToConnectToMasterServer" + info);
    }

    void OnFailedToConnect(NetworkConnectionError info)
    {
        Debug.Log("Failed To Connect info: " + info);
    }

    void OnPlayerCreated()
    {
        if (!Manager.Release)
        { Debug.Log("OnPlayerCreated"); }
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
    }

    void OnLevelWasLoaded()
    {
    }

    /// <summary>
    /// Fetches the host list for the current profile from the profile server, maps the JSON into
    /// allMasters and links each game to its master. On a request error allMasters keeps its
    /// previous value; on a JSON error it becomes null.
    /// </summary>
    public IEnumerator PollAllGames()
    {
        WWW www = new WWW(Config.ProfileServerUrl+"/Api/Hosts?name="+WizardManager.Current.Profile.Name);
        // Yielding a WWW waits until the request has finished.
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("Can not Poll Games from " + Config.ProfileServerUrl + "/Api/Hosts?name=" + WizardManager.Current.Profile.Name);
            yield break;
        }
        try
        {                
            // Cleared first, so if mapping throws, allMasters is left null rather than holding
            // earlier results.
            allMasters = null;                
            allMasters = JsonMapper.ToObject<AllMasterServerData>(www.text);
            for (int i = 0; i < allMasters.masterservers.Length; i++)
            {
                for (int j = 0; j < (allMasters.masterservers[i].games == null ? 0 : allMasters.masterservers[i].games.Length); j++)
                {                    
                    // Each GameServer keeps a reference to its master's InfoServer, so a chosen
                    // game also carries its master's address.
                    allMasters.masterservers[i].games[j].myMaster = allMasters.masterservers[i].masterserver;
                }
            }
        }
        catch (JsonException e)
        {
            Debug.LogError(e.ToString());
            allMasters = null;
        }
    }
    
    /// <summary>
    /// One chat line: sender name and text, as held in globalChatEntries.
    /// </summary>
    public class ChatEntry
    {
        public string name;
        public string text;
    }
}
