/*
 * A command that loads named prefabs from Resources, instantiates them and destroys them again on
 * undo or stop. With disableOldCameras set, Do records the enabled cameras and UI cameras before
 * creating anything and disables them once the new objects exist; UnDo and Stop re-enable them.
 * Commands are chained through dependsOn and dependingMe: stopping a command detaches it from its
 * first parent and stops that parent once the parent has no dependents left. The static Do builds
 * a command under a shared commandsRoot object and runs it at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatePrefabCommand : Command
{
    /// <summary>
    /// Filled by Do with each instance made; UnDo and Stop destroy these instances but do not clear
    /// the list.
    /// </summary>
    public List<GameObject> createdObjects = new List<GameObject>();

    [HideInInspector]
    public List<Camera> currentSceneActiveCamera = new List<Camera>();

    [HideInInspector]
    public List<UICamera> currentSceneActiveUICamera = new List<UICamera>();
   

    /// <summary>
    /// Parent commands; Stop consults only the entry at index 0.
    /// </summary>
    public List<CreatePrefabCommand> dependsOn = new List<CreatePrefabCommand>();
    /// <summary>
    /// Dependent commands; when a dependent's Stop removes the last one, this command is stopped
    /// too.
    /// </summary>
    public List<CreatePrefabCommand> dependingMe = new List<CreatePrefabCommand>();

    /// <summary>
    /// Resources paths of the prefabs to load; each instance is renamed to its path.
    /// </summary>
    public string[] create;

    public bool disableOldCameras = false;
    public bool clearPool = false;

    public override void Stop()
    {
        for (int i = 0; i < createdObjects.Count; ++i)
        {
            GameObject createdObject = createdObjects[i];
            if (createdObject != null) Destroy(createdObject);
        }

        // Cameras are restored only when Do disabled them, and the lists are cleared so a second
        // Stop restores nothing.
        if (disableOldCameras)
        {
            foreach (Camera cam in this.currentSceneActiveCamera)
            {
                if (cam) cam.enabled = true;
            }
            currentSceneActiveCamera.Clear();

            foreach (UICamera cam in this.currentSceneActiveUICamera)
            {
                if (cam) cam.enabled = true;
            }
            currentSceneActiveUICamera.Clear();
        }

        // The link is removed on both sides before the count check, so a parent with two
        // dependents stops only after the second dependent's Stop.
        if (this.dependsOn.Count > 0)
        {
            CreatePrefabCommand parent = this.dependsOn[0] as CreatePrefabCommand;
            parent.dependingMe.Remove(this);
            this.dependsOn.Remove(parent);
            
            if (parent.dependingMe.Count == 0)
            {
                parent.Stop();
            }
        }
    }

    public override void Do()
    {
        // Clearing runs before base.Do and before ProcessDo is called for this command.
        if (clearPool)
        {
            this.manager.ClearPool(addToPoolProperty.poolName);
        }

        // Cameras are recorded before any prefab is instantiated, so cameras inside the new
        // prefabs are not captured and stay enabled.
        if (disableOldCameras)
        {
            calculateOldCameras();
        }

        base.Do();

        // An empty pool name skips pool handling; a name the manager does not know is logged and
        // the command carries on.
        if (!string.IsNullOrEmpty(this.addToPoolProperty.poolName))
        {
            CommandsPool pool = this.manager.GetPool(this.addToPoolProperty.poolName as string);
            if (pool != null)
            {
                pool.ProcessDo(this);
            }
            else
            {
                Debug.LogError(" Pool " + this.addToPoolProperty.poolName + " is not found in manager" );
            }
        }
        
        // create must be non-null here; a path that does not resolve is logged and skipped, so
        // createdObjects can end up with fewer entries than create.
        for (int i = 0; i < create.Length; ++i)
        {
            Debug.Log("load start" + create[i]);
            GameObject prefab = Resources.Load(create[i], typeof(GameObject)) as GameObject;
            if (prefab != null)
            {
                Debug.Log("Instantiate start" + create[i]);
                GameObject createdObject = Instantiate(prefab) as GameObject;
                Debug.Log("Instantiate end" + create[i]);
                createdObject.name = create[i];
                createdObjects.Add(createdObject);
            }
            else
            {
                Debug.LogError("can not find prefab : " + create[i] + " in resources folder");
            
            }

        }

        // Disabling comes after instantiation; a recorded camera destroyed in between is logged
        // instead of touched.
        if (disableOldCameras)
        {
            foreach (Camera cam in this.currentSceneActiveCamera)
            {
                if (cam != null) cam.enabled = false;
                else
                    Debug.LogError("camera is null");
            }
            foreach (UICamera cam in this.currentSceneActiveUICamera)
            {
                if (cam != null) cam.enabled = false;
                else
                    Debug.LogError("uicamera is null");
            }

        }

        // OnDone runs synchronously at the end of Do.
        this.OnDone();
    }

    public override void UnDo()
    {
        // Returns at once if the command is already in the UnDo state, so a repeated undo does not
        // repeat the pool call or the camera restore.
        if (this.state == CommandState.UnDo) return;

        base.UnDo();

        if (!string.IsNullOrEmpty(this.addToPoolProperty.poolName))
        {
            CommandsPool pool = this.manager.GetPool(this.addToPoolProperty.poolName as string);
            if (pool != null)
            {
                pool.ProcessUnDo(this);
            }
            else
            {
                Debug.LogError(" Pool " + this.addToPoolProperty.poolName + " is not found in manager");
            }
        }

        // Same teardown as Stop, without the dependency handling.
        for (int i = 0; i < createdObjects.Count; ++i)
        {
            GameObject createdObject = createdObjects[i];
            if (createdObject != null) Destroy(createdObject);
        }

        if (disableOldCameras)
        {
            foreach (Camera cam in this.currentSceneActiveCamera)
            {
                if (cam != null) cam.enabled = true;
            }
            currentSceneActiveCamera.Clear();

            foreach (UICamera cam in this.currentSceneActiveUICamera)
            {
                if (cam != null) cam.enabled = true;
            }
            currentSceneActiveUICamera.Clear();
        }

        this.OnUndoDone();
    }

    public override void OnDone()
    {
        base.OnDone();
    }

    public override void OnUndoDone()
    {
        base.OnUndoDone();
    }

    /// <summary>
    /// Creates a fresh command object under commandsRoot, creating that root if none is found, and
    /// copies the base and pool settings. The lists and the array are assigned by reference, so the
    /// clone shares createdObjects, the camera lists and both dependency lists with this command.
    /// </summary>
    public override Command Clone()
    {
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        if (root == null)
        {
            GameObject rootgo = new GameObject();
            rootgo.name = "commandsRoot";
            root = rootgo.AddComponent<CommandsRoot>();
        }

        GameObject commandSibling = new GameObject();
        commandSibling.name = "commandClone";
        commandSibling.transform.parent = root.transform;

        CreatePrefabCommand command = commandSibling.AddComponent<CreatePrefabCommand>();
        command.CloneBaseFrom(this);

        command.addToPoolProperty.poolName = this.addToPoolProperty.poolName;
        command.addToPoolProperty.addType = this.addToPoolProperty.addType;
        command.addToPoolProperty.dependsOn = this.addToPoolProperty.dependsOn;

        command.create = this.create;
        command.createdObjects = this.createdObjects;

        command.disableOldCameras = this.disableOldCameras;
        command.currentSceneActiveCamera = this.currentSceneActiveCamera;
        command.currentSceneActiveUICamera = this.currentSceneActiveUICamera;

        command.dependsOn = this.dependsOn;
        command.dependingMe = this.dependingMe;

        return command;
    }

    /// <summary>
    /// Records enabled cameras whose clear flags are neither Skybox nor SolidColor, so only Depth
    /// or Nothing cameras, plus every enabled UICamera. Both lists are cleared first, so only the
    /// latest call's cameras are kept.
    /// </summary>
    void calculateOldCameras()
    {
        Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        currentSceneActiveCamera.Clear();
        foreach (Camera cam in cameras)
        {
            if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor)
                continue;

            if (cam.enabled)
            {
                currentSceneActiveCamera.Add(cam);
            }
        }

        currentSceneActiveUICamera.Clear();
        UICamera[] uicameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
        foreach (UICamera cam in uicameras)
        {
            if (cam.enabled)
            {
                currentSceneActiveUICamera.Add(cam);
            }
        }
    }

    /// <summary>
    /// Builds a command from its arguments and runs it at once. The dependsOn argument sets only
    /// addToPoolProperty.dependsOn, not the dependsOn list of commands.
    /// </summary>
    public static CreatePrefabCommand Do(string[] prefabs, AddToPoolProperty.AddType addType, string poolName, string dependsOn = "")
    {
        if (prefabs != null && prefabs.Length > 0)
        {
            Debug.Log("CreatePrefabCommand " + prefabs[0]);
        }
        // The same root lookup as in Clone, so every command built here shares one commandsRoot
        // parent.
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        if (root == null)
        {
            GameObject rootgo = new GameObject();
            rootgo.name = "commandsRoot";
            root = rootgo.AddComponent<CommandsRoot>();
        }

        GameObject commandSibling = new GameObject();
        commandSibling.name = "commandClone";
        commandSibling.transform.parent = root.transform;
        CreatePrefabCommand command = commandSibling.AddComponent<CreatePrefabCommand>();
        command.create = prefabs;
        command.addToPoolProperty.poolName = poolName;
        command.addToPoolProperty.addType = addType;
        command.addToPoolProperty.dependsOn = dependsOn;
        command.Do();
        return command;
    }

}
