/*
 * On click, pings the least loaded master server and, if the ping finishes in time, points the
 * network lobby at that server. pingAndGo polls all games first and then picks a server. It shows
 * a loading indicator keyed "ping master server", which is hidden on each return path and again in
 * OnDestroy. Start logs an error and sets enabled to false.
 */
using UnityEngine;
using System.Collections;

public class DifficultyButton : MonoBehaviour
{
    public int index;

    private UIGridSelected uiGridSelected;

    void Start()
    {
        Debug.LogError("prepare to delete");

        enabled = false;
    }

    void OnClick()
    {
        // Stopping by name first makes a second click restart the sequence; StopCoroutine(string)
        // stops only coroutines started with the string overload, so both calls use the name.
        StopCoroutine("pingAndGo");
        StartCoroutine("pingAndGo");
    }

    IEnumerator pingAndGo()
    {
        Manager m = FindObjectOfType(typeof(Manager)) as Manager;
        if (m)
        {
            m.ShowLoading("ping master server");
        }

        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        // Waits for the lobby to finish polling before allMasters is read.
        yield return StartCoroutine(lobby.PollAllGames());
        
        if (lobby.allMasters == null)
        {
            m.HideLoading("ping master server");
            GuiManager._ShowMessage("allMasters is null", 2.0f, Color.red);
            yield break;

        }

        // A null result means there is no server to ping.
        var masterServer = lobby.allMasters.GetLessLoad();

        if (masterServer == null)
        {
            m.HideLoading("ping master server");
            GuiManager._ShowMessage("allMasters is null", 2.0f, Color.red);
            yield break;
        }

        Ping tester = new Ping(masterServer.masterserver.address);
        float oldTime = Time.realtimeSinceStartup;

        // Elapsed real time is checked before each one-second wait, so the give-up point falls
        // between about 5 and 6 seconds.
        while (!tester.isDone)
        {
            float newTime =  Time.realtimeSinceStartup;
            if (newTime - oldTime > 5.0f)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }

        if (m)
        {
            m.HideLoading("ping master server");
        }

        // isDone is false only when the timeout ended the loop; the lobby settings are then left
        // unchanged.
        if (tester.isDone == false)
        {
            GuiManager gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
            if (gui)
            {
                gui.ShowMessage("ping failed", 2.0f, Color.red);
            }
        }
        else
        {
            Debug.LogError("un test this");
            // The master server's address is also used as the facilitator address, while the
            // facilitator port and the send rate are fixed values.
            lobby.MasterServerIP = masterServer.masterserver.address;
            lobby.MasterServerPort = masterServer.masterserver.port;
            lobby.FacilitatorIP = masterServer.masterserver.address;
            lobby.FacilitatorPort = 50005;
            lobby.SendRate = 30.0f;
          
        }

    }

    /// <summary>
    /// Creates multiplayer_players through CreatePrefabCommand with ReplaceLast in the MainMenuView
    /// pool, naming multiplayer_menu as its dependency.
    /// </summary>
    void createMultiplayerSucceed()
    {

        CreatePrefabCommand.Do(new string[] { "multiplayer_players" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", "multiplayer_menu");
    }

    void createMultiplayerFailed()
    {


    }

    void OnSelectItem()
    {
    }

    void OnUnSelectItem()
    {
        
    }

    /// <summary>
    /// Hides the indicator so it does not outlive the button if the button is destroyed mid-ping.
    /// </summary>
    void OnDestroy()
    {
        Manager m = FindObjectOfType(typeof(Manager)) as Manager;
        if (m)
        {
            m.HideLoading("ping master server");
        }
    }
}
