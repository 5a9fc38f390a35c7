/*
 * Drives the multiplayer lobby panel. On start it sends the NetworkSystem to "InitState",
 * subscribes the create, join and close handlers, and opens the join view. Hosting builds a
 * deathmatch game property and registers it with WizardManager. A coroutine then polls the master
 * servers, pings the one GetLessLoad returns, and on a reply sets the lobby's endpoints and moves
 * it to "CreateHostState". Each view switch finds the other view's object by name and destroys it,
 * then instantiates its own view from a Resources prefab.
 */
using System;
using UnityEngine;
using System.Collections;
using LorleMex;

public class MultiplayerGui : MonoBehaviour
{
    public Action createButton;
    public Action joinButton;
    public Action startButton;
    public Action closeButton;

    GameObject multiplayer_players;
    GameObject multiplayer_hosts;

    NetworkSystem lobby;
    Manager m;
    /// <summary>
    /// Tracks which view is open, so clicking the button for the view already shown does nothing.
    /// </summary>
    State state = State.None;

    enum State
    {
        None,
        Join,
        Host
    }

    // Use this for initialization
    void Start()
    {
        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        if (lobby)
        {
            lobby.NextState("InitState");
        }
        else
        {
            // With no NetworkSystem, an error is shown and the method returns before any button
            // handler is subscribed.
            GuiManager gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
            gui.ShowMessage("MultiplayerInit lobby is null", 3.0f, Color.red);
            return;
        }

        createButton.OnClicked += onCreateHostClicked;
        joinButton.OnClicked += onJoinHostClicked;
        closeButton.OnClicked += onCloseClicked;
        // Opens the host list as the default view; this passes the guard because state starts as
        // None.
        onJoinHostClicked(null, null);
    }

    void onCreateHostClicked(Action self, object data)
    {
        if (state == State.Host) return;
        LorleMex.ProfileV0 Profile = WizardManager.Current.Profile;

        // State becomes Host before the ping, so after a failed ping another create click is
        // ignored until the join view is opened.
        state = State.Host;

        GamePropertyV0 property = new GamePropertyV0();
        property.profile = Profile;
        property.Mode = GameMode.DeathMatch;
        property.Logic = GameLogic.TimeBased;
        property.ConeNumber = 10;
        property.Time = 300;
        string[] scenes = { "DubaiMall" };
        // Random.Range with int bounds excludes the maximum, so with one entry the index is always
        // 0 and the scene is always "DubaiMall".
        property.Scene = scenes[UnityEngine.Random.Range(0, scenes.Length)];
        property.RewardXP = 50;

        int[] participants = { Profile.Garage.PrimaryCar };
        int[] pooledGames = { -1 };
        WizardManager.Current.SetCurrentGame(participants, pooledGames, property, true, DateTime.UtcNow);


        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        // Without a NetworkSystem, the game is still registered with WizardManager, but no hosting
        // attempt starts.
        if (lobby)
        {
            lobby.Property = property;
            StartCoroutine(host_pingAndGo());
        }
    }

    IEnumerator host_pingAndGo()
    {
        Manager m = FindObjectOfType(typeof(Manager)) as Manager;
        if (m) m.ShowLoading("ping master server");

        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;

        // PollAllGames must finish before allMasters is read.
        yield return StartCoroutine(lobby.PollAllGames());

        if (lobby.allMasters == null)
        {
            m.HideLoading("ping master server");
            GuiManager._ShowMessage("allMasters is null", 2.0f, Color.red);
            yield break;
        }

        MasterServerData data = lobby.allMasters.GetLessLoad();

        if (data == null)
        {
            m.HideLoading("ping master server");
            GuiManager._ShowMessage("allMasters is null", 2.0f, Color.red);
            yield break;
        }
        Ping tester = new Ping(data.masterserver.address);
        float oldTime = Time.realtimeSinceStartup;
        // The loop checks about once a second, so the timeout fires at the first check after five
        // seconds, roughly six seconds in.
        while (!tester.isDone)
        {
            float elapsed = Time.realtimeSinceStartup;
            if (elapsed - oldTime > 5.0f)
            {
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }

        if (m) m.HideLoading("ping master server");
        // A ping that is still unfinished here means the timeout fired, so the lobby is left
        // unconfigured.
        if (!tester.isDone)
        {
            GuiManager gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
            if (gui)
            {
                gui.ShowMessage("ping failed", 2.0f, Color.red);
            }
        }
        else
        {
            lobby.MasterServerIP = data.masterserver.address;
            lobby.MasterServerPort = data.masterserver.port;
            lobby.FacilitatorIP = data.masterserver.address;
            // The facilitator uses the master server's address but a fixed port.
            lobby.FacilitatorPort = 50005;
            lobby.SendRate = 30; 
            lobby.NextState("CreateHostState");

            // Any leftover players view is destroyed before a new one is created, so only one
            // object has this name.
            multiplayer_players = GameObject.Find("multiplayer_players");
            if (multiplayer_players)
            {
                DestroyImmediate(multiplayer_players, true);
            }

            GameObject prefab = (GameObject)Resources.Load("multiplayer_players", typeof(GameObject));
            multiplayer_players = (GameObject)Instantiate(prefab);
            multiplayer_players.name = "multiplayer_players";

            GameObject multiplayer_hosts = GameObject.Find("multiplayer_hosts");
            if (multiplayer_hosts)
            {
                DestroyImmediate(multiplayer_hosts, true);
            }
        }
    }


    void onJoinHostClicked(Action self, object data)
    {
        if (state == State.Join) return;
        state = State.Join;

        GameObject prefab = (GameObject)Resources.Load("multiplayer_hosts", typeof(GameObject));
        multiplayer_hosts = GameObject.Find("multiplayer_hosts");
        if (multiplayer_hosts)
        {
            DestroyImmediate(multiplayer_hosts, true);
        }

        // The prefab is loaded before the old view is destroyed, and the clone is renamed so later
        // GameObject.Find calls can locate it.
        multiplayer_hosts = (GameObject)Instantiate(prefab);
        multiplayer_hosts.name = "multiplayer_hosts";

        multiplayer_players = GameObject.Find("multiplayer_players");
        if (multiplayer_players)
        {
            DestroyImmediate(multiplayer_players, true);
        }

    }

    void onCloseClicked(Action self, object data)
    {
        Network.Disconnect();
        // The panel's own object is destroyed first; the view fields are then checked with Unity's
        // null test, which also treats destroyed objects as null.
        DestroyImmediate(gameObject, true);

        if (multiplayer_players != null)
        {
            DestroyImmediate(multiplayer_players, true);
        }

        if (multiplayer_hosts != null)
        { 
            DestroyImmediate(multiplayer_hosts, true); 
        }
    }
}
