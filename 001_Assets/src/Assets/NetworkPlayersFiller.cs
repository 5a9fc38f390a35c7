/*
 * Mirrors the lobby's player list into a fixed set of MultiplayerPlayerInformation slots. While
 * the object is enabled, DoFill waits for a NetworkSystem and then, every 0.4 seconds, gives each
 * slot its matching PlayerInfo, or null when the list is null or shorter than the slots. Once the
 * server has started it stops updating the slots and shows a red notice instead.
 */
using UnityEngine;
using System.Collections;
using TelvabexGUI_NS;

public class NetworkPlayersFiller : MonoBehaviour
{
    public GameObject playerPref;
    public Transform rootForBounds;
    public float cellHeight;
    public Transform playerPos;
    public MultiplayerPlayerInformation[] Players;
    public Vector3 scale = Vector3.one;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        if (!Manager.Release)
        {
            Debug.Log("start NetworkPlayersFiller");
        }

        StartCoroutine("DoFill");
    }

    void OnDisable()
    {
        if (!Manager.Release)
        {
            Debug.Log("stop NetworkPlayersFiller");
        }
        StopCoroutine("DoFill");
    }


    IEnumerator DoFill()
    {
        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        while (lobby == null)
        {
            yield return new WaitForSeconds(1);
            lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        }

        while (true)
        {
            if (!lobby.serverStarted)
            {
                // For example, with four slots and two players, slots 0 and 1 get players 0 and 1,
                // and slots 2 and 3 are cleared with Set(null).
                for (int i = 0; i < Players.Length; i++)
                {
                    if ((lobby.PlayerList == null) || (i >= lobby.PlayerList.Count))
                    {
                        Players[i].Set(null);
                    }
                    else
                    {
                        NetworkSystem.PlayerInfo pInfo = lobby.PlayerList[i];
                        Players[i].Set(pInfo);
                    }
                }
            }
            else
            {
                // The five-second notice is shown again on every 0.4-second pass while
                // serverStarted stays true.
                GuiManager._ShowMessage("server is started", 5.0f, Color.red);
            }
            yield return new WaitForSeconds(0.4f);
        }
    }

    void OnDestroy()
    {
    }

}
