/*
 * Keeps a paged, selectable list of network games in step with the scene's NetworkSystem. Start
 * switches that system to "JointHostState" one second after startup. While the object is enabled,
 * the DoFill coroutine polls the system's games: it shows a waiting message while there are none,
 * and otherwise creates one icon per game under this transform. It then rebuilds the grid pages
 * and restores the previous selection by name, repeating every two seconds.
 */
using UnityEngine;
using System.Collections;


public class NetworkHostsFiller : MonoBehaviour
{
    public GameObject hostIcon;
    public UIGridPaging paging;
    public UIGridSelected grid;
    public UIDraggableCamera viewCamera;
    public Transform rootForBounds;


    public Vector2 cellSize;
    public Vector3 scale = Vector3.one;

    GuiManager gui;

    /// <summary>
    /// Runs as a coroutine so the state change can wait one second; if no NetworkSystem exists at
    /// startup, nothing happens.
    /// </summary>
    IEnumerator Start()
    {
        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;

        if (lobby)
        {

            yield return new WaitForSeconds(1);
            lobby.NextState("JointHostState");
        }




    }

    /// <summary>
    /// DoFill is started by name so that StopCoroutine("DoFill") in OnDisable and StopFilling can
    /// stop it; Unity stops coroutines started with a string only by that name.
    /// </summary>
    void OnEnable()
    {
        if (!Manager.Release)
        {
            Debug.Log("OnEnable NetworkHostsFiller");
        }
        StartCoroutine("DoFill");
    }

    void OnDisable()
    {
        if (!Manager.Release)
        {
            Debug.Log("OnDisable NetworkHostsFiller");
        }
        StopCoroutine("DoFill");
    }

    public void StopFilling()
    {
        StopCoroutine("DoFill");
    }

    public void StartFilling()
    {
        StartCoroutine("DoFill");
    }

    IEnumerator DoFill()
    {
        // The GuiManager is looked up once here, and again inside the loop if it was not found.
        gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;

        grid.Clear();
        paging.SendMessage("BuildPages");

        NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        // Checks once a second until a NetworkSystem exists, so the filler can be enabled before
        // the lobby is created.
        while (lobby == null)
        {
            yield return new WaitForSeconds(1);
            lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
        }

        while (true)
        {
            if (!Manager.Release)
            {
                Debug.Log("DoFill NetworkHostsFiller");
            }

            int recordsCount = 0;

            if (gui == null)
            {
                gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
            }
            gui.ShowMessage("Waiting Servers", 4, Color.white);
            // While no games are known, the grid is emptied and the message renewed every second,
            // so no stale list stays visible.
            while (lobby.gamesCount == 0)
            {
                grid.Clear();
                paging.SendMessage("BuildPages");
                gui.ShowMessage("Waiting Servers", 2, Color.white);
                yield return new WaitForSeconds(1);
            }

            viewCamera.mPressed = false;
            grid.Clear();
            paging.SendMessage("BuildPages");

            gui.HideMessage();


            int i = 0;
            foreach (GameServer hData in lobby.games)
            {
                recordsCount++;

                Vector3 pos = Vector3.zero;
                Vector3 scale = hostIcon.transform.localScale;
                // Icons are laid out by index: with cellSize (0, 100) the third game (recordsCount
                // 3) sits at local y -200, and x steps the same way.
                pos.x -= (recordsCount - 1) * cellSize.x;
                pos.y -= (recordsCount - 1) * cellSize.y;

                GameObject host = (GameObject)Instantiate(hostIcon, pos, Quaternion.identity);
                HostInformation hinfo = host.GetComponent<HostInformation>();
                hinfo.grid = grid;
                hinfo.hostData = hData;
                hinfo.SendMessage("Fix",SendMessageOptions.DontRequireReceiver);

                // Names follow list order (host_0, host_1, and so on), and the selection restore
                // below matches by name, so a selected host_2 stays on whichever game is third
                // after a refresh.
                host.name = "host_" + i;
                // After parenting, the local position and the prefab's own scale are set again,
                // because changing transform.parent keeps world values and would alter the local
                // ones.
                host.transform.parent = transform;
                host.transform.localPosition = pos;
                host.transform.localScale = scale;

                // Icons that have a UIDragCamera drag the shared viewCamera, bounded by
                // rootForBounds.
                UIDragCamera c = host.GetComponent<UIDragCamera>();
                if (c)
                {
                    c.draggableCamera = viewCamera;
                    c.draggableCamera.rootForBounds = rootForBounds;
                }

                i++;
            }

            // With nothing selected, the first icon, host_0, becomes the default selection.
            string oldSelectedName = string.Empty;
            if (grid.Selected != null)
            {
                oldSelectedName = grid.Selected.name;
            }
            else
            {
                oldSelectedName = "host_" + 0;
            }

            yield return new WaitForEndOfFrame();
            paging.SendMessage("BuildPages");

            GameObject oldSelected = null;
            if (oldSelectedName != string.Empty)
            {
                GameObject parent = grid.nodesParent;
                if (parent == null)
                {
                    parent = grid.gameObject;
                }

                // Searches the children of grid.nodesParent, or of the grid itself when that is
                // null; the match becomes grid.Selected and every other child receives
                // OnUnSelectItem.
                foreach (Transform t in parent.transform)
                {
                    if (t.gameObject.name == oldSelectedName)
                    {
                        oldSelected = t.gameObject;
                        grid.Selected = oldSelected;
                    }
                    else
                    {
                        t.gameObject.SendMessage("OnUnSelectItem", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }

            // ForceSelected receives null when no child has the old name; the whole list is
            // refreshed again two seconds later.
            grid.ForceSelected(oldSelected);
            yield return new WaitForSeconds(2);
        }
    }
}
