/*
 * A Command that starts a networked match. Do moves the NetworkSystem to its start-game state,
 * announces this player as ready under the current profile name, and waits for the others.
 * Completion then arrives through _OnLevelWasLoaded. UnDo loads a fixed menu scene and disconnects
 * from the network. Clone and the static Load create instances under the shared commands root, as
 * LoadMenuCommand does.
 */
using UnityEngine;


public class LoadMultiplayerLevelCommand : Command
{

    public string level;

    public override void Do()
    {
        undoOnEscape = false;

        base.Do();
        NetworkSystem ns = FindObjectOfType(typeof(NetworkSystem)) as  NetworkSystem;
        ns.NextState("DoStartGame");
        // Sends the current profile name along with the ready status, so WizardManager.Current
        // must be set before Do runs.
        ns.SetPlayerInfo(  Network.player, WizardManager.Current.Profile.Name, "ready" );

        manager.ShowLoading("Wait Other Players");
    }

 

    public override void UnDo()
    {
        base.UnDo();
        // Releases the wait label from Do before the unload label is raised.
        manager.HideLoading("Wait Other Players");
        manager.ShowLoading("Unload Level");
        Debug.LogError("fix getting first scene");
        string first = "MainmenuGarage";
        Application.LoadLevel(first);

        // Application.LoadLevel finishes its load at the end of the frame, so this disconnect runs
        // before the scene actually changes.
        Network.Disconnect();
    }

    public override void OnDone()
    {
        manager.HideLoading("Wait Other Players");
        base.OnDone();
    }
    public override void OnUndoDone()
    {
        manager.HideLoading("Unload Level");
        base.OnUndoDone();
    }

    /// <summary>
    /// Runs after a level load and routes to OnDone or OnUndoDone, depending on whether the command
    /// is doing or undoing.
    /// </summary>
    public override void _OnLevelWasLoaded()
    {
        if (state == CommandState.Do)
        {
            OnDone();
        }
        else if (state == CommandState.UnDo)
            OnUndoDone();
    }

    public override Command Clone()
    {
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        if (root == null)
        {
            root = new GameObject() { name = "commandsRoot" }.AddComponent<CommandsRoot>();
        }
        GameObject root2 = new GameObject();
        root2.name = "commandClone";
        root2.transform.parent = root.transform;

        LoadMultiplayerLevelCommand lmc = root2.AddComponent<LoadMultiplayerLevelCommand>();
        // Only the base state and level are copied into the new component.
        lmc.CloneBaseFrom(this);
        lmc.level = level;
        return lmc;
    }

    static public void Load(string level)
    {
        if (!Manager.Release)
            Debug.Log("LoadMenuCommand : Load start  level : " + level);
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        if (root == null)
        {
            GameObject go = new GameObject() { name = "commandsRoot" };
            root = go.AddComponent<CommandsRoot>();
        }
        GameObject root2 = new GameObject();
        root2.name = "commandClone";
        root2.transform.parent = root.transform;


        LoadMultiplayerLevelCommand lmc = root2.AddComponent<LoadMultiplayerLevelCommand>();
        lmc.level = level;
        lmc.Do();

        if (!Manager.Release)
            Debug.Log("LoadMenuCommand : Load finished  level : " + level);
    }

    /// <summary>
    /// Releases the wait label even when the command is destroyed before it finishes. The check
    /// covers the case where the Manager is already gone during teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (Manager.Instance)
        {
            Manager.Instance.HideLoading("Wait Other Players");
        }
    }

}
