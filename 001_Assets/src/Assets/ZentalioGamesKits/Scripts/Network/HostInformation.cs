/*
 * Represents one entry in a multiplayer host list. Assigning hostData decodes the host's game
 * settings and starts a ping. Clicking the entry, when the host has room, pings the host's master
 * server before handing its connection details to the lobby. The wait runs as a coroutine so the
 * UI keeps running; host list refreshing is paused during it and resumed only on failure.
 */
using UnityEngine;
using System.Collections;
using ProtoBuf;
using System;

public class HostInformation : MonoBehaviour {
    private GameServer _hostData;
    public GameServer hostData {
        get {
            return _hostData;
        }
        set {
            _hostData = value;
            // The host's comments field carries the game settings as base64; a value that is not
            // valid base64 makes Convert.FromBase64String throw before the ping below is created.
            Property = LorleMex.GamePropertyV0.FromBytes(Convert.FromBase64String(_hostData.comments));
            string ip = string.Empty;
            for (int i = 0; i < _hostData.ip.Length; i++) {
                ip = _hostData.ip[i] + " ";
            }
            ping = new Ping(ip);
        }
    }
    public Ping ping;
    public bool started = false;
    public LorleMex.GamePropertyV0 Property;
    public UIGridSelected grid;
	void Start () {
	
	}
    void logFlurry()
    {
    }
    void OnClick()
    {
        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        if (lobby) {
            if (hostData == null) {
                Debug.LogError("null host data");
                return;
            }
            if (hostData.connected < hostData.limit) {
                logFlurry();
                // Stopping by name first means a repeated click restarts the attempt instead of
                // running two in parallel.
                StopCoroutine("pingAndGo");
                StartCoroutine("pingAndGo");
            }
        }
    }
    System.Collections.IEnumerator pingAndGo()
    {
        Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
        if (manager) manager.ShowLoading("ping master server");
        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        NetworkHostsFiller filler = FindObjectOfType(typeof(NetworkHostsFiller)) as NetworkHostsFiller;
        filler.StopFilling();
        Ping tester = new Ping(hostData.myMaster.address);
        float oldTime = Time.realtimeSinceStartup;
        // Polls once a second, checking the timeout before each wait, so it gives up at about 6
        // seconds: the checks at 0 to 5 seconds pass and the check at 6 breaks.
        while (!tester.isDone)
        {
            float time = Time.realtimeSinceStartup;
            if (time - oldTime > 5) break;
            yield return new WaitForSeconds(1);
        }
        if (manager) manager.HideLoading("ping master server");
        if (!tester.isDone)
        {
            GuiManager gui = (GuiManager)FindObjectOfType(typeof(GuiManager));
            if (gui) gui.ShowMessage("ping failed", 2, Color.red);
            filler.StartFilling();
        }
        else
        {
            lobby.MasterServerIP = hostData.myMaster.address;
            lobby.MasterServerPort = hostData.myMaster.port;
            lobby.FacilitatorIP = hostData.myMaster.address;
            lobby.FacilitatorPort = 50005;
            lobby.SendRate = 30;
            lobby.currentHost = hostData;
            lobby.Property = Property;
            WizardManager.Current.Profile.LocalCurrentGame = Property;
            // All lobby fields are set before NextState so the DoConnect state sees this host's
            // master server and settings.
            lobby.NextState("DoConnect");
            CreatePrefabCommand.Do(new string[] { "multiplayer_players" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", "multiplayerGui");
        }
    }
}
