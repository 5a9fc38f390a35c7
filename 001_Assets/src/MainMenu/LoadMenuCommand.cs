/*
 * A Command that opens a menu by loading a scene or by instantiating a prefab from Resources, and
 * that can reverse this. Do records the scene being left, then loads normally. When loadAdditive
 * is set it instead runs a coroutine that adds the content on top and can switch off the cameras
 * that were active before. UnDo re-enables those cameras and destroys the objects named in
 * additiveDestroy, or reloads the recorded scene, or destroys the prefab instance it finds by
 * menuScene. The static Load helpers create a fresh command under the shared commands root and run
 * it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class LoadMenuCommand : Command
{
    public enum LoadType
    { 
        Scene ,
        Prefab,
        Bundle
    }

    public  bool frompref = false;
    public string menuScene = string.Empty;
    /// <summary>
    /// The scene to return to on UnDo. Do fills it from the loaded level only while it is still
    /// empty, so a value set earlier, as by the two-argument Load, is kept.
    /// </summary>
    [HideInInspector]
    public string currentScene = string.Empty;
    public LoadType loadType = LoadType.Scene;
    public bool loadAdditive = false;
    /// <summary>
    /// Names of root objects that UnDo destroys after an additive load. The first entry also names
    /// an additively instantiated prefab, so GameObject.Find can locate it later.
    /// </summary>
    public string[] additiveDestroy;
    public bool disableOldCameras = false;
    /// <summary>
    /// Cameras and UI cameras that were enabled just before an additive load. They are disabled
    /// once the new content is in and re-enabled by UnDo.
    /// </summary>
    List<Camera> currentSceneActiveCamera = new List<Camera>();
    List<UICamera> currentSceneActiveUICamera = new List<UICamera>();
    public GameObject created;

    /// <summary>
    /// When false, pressing the object does not run Do.
    /// </summary>
    public bool enableOnPress = true;

    /// <summary>
    /// Snapshots which cameras are enabled at this moment. It runs before the additive load, so
    /// cameras brought in by the new content are not included.
    /// </summary>
    void calculateOldCameras()
    {
        if(!Manager.Release)
            Debug.Log("LoadMenuCommand : calculateOldCameras start currentScene : " + currentScene + "  menuSene : " + menuScene);

        Camera[] curSceneCameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        currentSceneActiveCamera.Clear();
        foreach (Camera cam in curSceneCameras)
        {
            if (cam.enabled)
                currentSceneActiveCamera.Add(cam);
        }



        currentSceneActiveUICamera.Clear();
        UICamera[] curScenceUICamera = FindObjectsOfType(typeof(UICamera)) as UICamera[];
        foreach (UICamera ui in curScenceUICamera)
        {
            if (ui.enabled)
                currentSceneActiveUICamera.Add(ui);
        }
    }

    /// <summary>
    /// Adds the menu without replacing the current scene. It waits for an additive scene load or
    /// instantiates a prefab directly, then disables the cameras recorded beforehand so that the
    /// new content's cameras take over.
    /// </summary>
    IEnumerator doLoadAdditive()
    {
        if (disableOldCameras)
            calculateOldCameras();

        if (frompref)
        {
            if (menuScene != null && menuScene != string.Empty)
            {
                Debug.LogError("fix this");
            }
            else
                Debug.LogError("doLoadAdditive menuScene is empty");
        }

        if (loadType == LoadType.Scene)
        {
            AsyncOperation async = Application.LoadLevelAdditiveAsync(menuScene);
            // Yielding the AsyncOperation resumes the coroutine only after the scene has been
            // added.
            yield return async;
        }
        else
        {
            GameObject model = Resources.Load(menuScene, typeof(GameObject)) as GameObject;
            if (model == null)
                Debug.LogError("prefab not found in resources : prefab is " + menuScene);
            else
            {
                created = Instantiate(model) as GameObject;
                if(additiveDestroy!=null && additiveDestroy.Length>0)
                    created.name = additiveDestroy[0];
            }
        }

        if (disableOldCameras)
        {
            foreach (Camera cam in currentSceneActiveCamera)
            {
                if (cam != null)
                    cam.enabled = false;
                else
                    Debug.LogError("camera is null");
            }
            foreach (UICamera cam in currentSceneActiveUICamera)
            {
                if (cam != null)
                    cam.enabled = false;
                else
                    Debug.LogError("uicamera is null");
            }
        }

        // Reports completion straight away because an additive load has no level-change step to
        // wait for.
        if (manager)
        {
            manager.OnLevelWasLoaded();
            OnDone();
        }
    }

    public override void Do()
    {
        // Records the scene being left so that UnDo can return to it.
        if (currentScene == string.Empty)
            currentScene = Application.loadedLevelName;
     

        base.Do();
        if (manager != null)
            manager.ShowLoading("Loading Menu", true);

        if (loadAdditive)
        {
            StartCoroutine(doLoadAdditive());
        }
        else
        {
            if (frompref)
                Debug.LogError("fix this");

            if (!Manager.Release)

                Debug.Log("--------- loading " + menuScene);
            if (loadType == LoadType.Scene)
            {
                // A request to load the scene that is already open is refused. The loading label
                // is released and an error is logged instead.
                if (Application.loadedLevelName != menuScene)
                    Application.LoadLevelAsync(menuScene);
                else
                {
                    if (manager != null)
                        manager.HideLoading("Loading Menu");
                    Debug.LogError("you are already in " + menuScene + " scene");
                }
            }
            else if (loadType == LoadType.Prefab)
            {
                GameObject model = Resources.Load(menuScene, typeof(GameObject)) as GameObject;
                created = Instantiate(model) as GameObject;
                // Named after menuScene so that UnDo can find this instance with GameObject.Find.
                created.name = menuScene;
            }
        }
    }

    public override void UnDo()
    {
        base.UnDo();
        if (manager)
            manager.ShowLoading("Unload Menu", true);
        if (loadAdditive)
        {
            // unload additive
            if (!Manager.Release)
                Debug.Log("destroy loaded scene");
            // The cameras are restored and both lists cleared on the first name that is found.
            // Later names only destroy their objects.
            foreach (string obj in additiveDestroy)
            {
                GameObject go = GameObject.Find(obj);
                if (go)
                {
                    foreach (Camera cam in currentSceneActiveCamera)
                    {
                        if (cam)
                        {
                            cam.enabled = true;
                        }
                    }
                    currentSceneActiveCamera.Clear();

                    foreach (UICamera cam in currentSceneActiveUICamera)
                    {
                        if (cam)
                        {
                            cam.enabled = true;
                        }
                    }
                    currentSceneActiveUICamera.Clear();

                    Destroy(go);

                }

            }

            // Additive unloading reports to the manager directly, because no level load follows
            // it.
            if (manager)
                manager.OnLevelWasLoaded();
        }
        else if (loadType == LoadType.Scene)
        {
                // A non-additive scene menu is undone by loading the scene recorded in Do.
                Application.LoadLevelAsync(currentScene);
        }
        else
        {
            GameObject go = GameObject.Find(menuScene);
            if (go)
                Destroy(go);
        }
    }

    /// <summary>
    /// Releases the Loading Menu label. An additive load stops here. Any other load also completes
    /// through the base class and registers this command as the one that loaded the current level.
    /// </summary>
    public override void OnDone()
    {
        manager.HideLoading("Loading Menu");
        if (loadAdditive)
            return;

      
        base.OnDone();
        // Keyed by level name, so a later load of the same scene replaces the entry.
        manager.SetCommandLoaded(Application.loadedLevelName, this);
    }
    public override void OnUndoDone()
    {
        manager.HideLoading("Unload Menu");
        base.OnUndoDone();
        if (manager)
        {
            manager.ApplyLosedStateAfterLoading();
        }
    }

    /// <summary>
    /// Runs after a level load and routes to OnDone or OnUndoDone, depending on whether the command
    /// is currently doing or undoing.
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

    /// <summary>
    /// An additive command returns itself, so its camera lists and created instance stay shared.
    /// Otherwise a new component is made on a child of the commands root, which is created if
    /// absent. The copy takes the base state and four loading fields. Fields such as
    /// disableOldCameras and additiveDestroy keep their defaults in the clone.
    /// </summary>
    public override Command Clone()
    {
        if (loadAdditive)
            return this;

        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        if (root == null)
        {
            root = new GameObject() { name = "commandsRoot" }.AddComponent<CommandsRoot>();
        }
        GameObject root2 = new GameObject();
        root2.name = "commandClone";
        root2.transform.parent = root.transform;

        LoadMenuCommand lmc = root2.AddComponent<LoadMenuCommand>();
        lmc.CloneBaseFrom(this);

        lmc.currentScene = currentScene;
        lmc.loadAdditive = loadAdditive;
        lmc.menuScene = menuScene;
        lmc.loadType = loadType;
        return lmc;
    }

    void OnPress(bool isPressed)
    {
        if (!Manager.Release)
            Debug.Log("LoadMenuCommand : OnPress  currentScene : " + currentScene + "  menuSene : " + menuScene);

        if (!enableOnPress)
            return;


        // Runs Do on press down only; the release does nothing.
        if (isPressed)
        {
            if (!Manager.Release)
                Debug.Log("LoadMenuCommand " + name + " is pressed");
            Do();
        }
        
    }
 

    /// <summary>
    /// Builds a one-off command with default settings: a non-additive scene load whose currentScene
    /// Do takes from the level loaded now.
    /// </summary>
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


        LoadMenuCommand lmc = root2.AddComponent<LoadMenuCommand>();
        lmc.menuScene = level;
        lmc.Do();

        if (!Manager.Release)
            Debug.Log("LoadMenuCommand : Load finished  level : " + level);
    }

    /// <summary>
    /// Works like Load(level) but presets currentScene, so UnDo returns to the given scene rather
    /// than to the one open now.
    /// </summary>
    static public void Load(string current,string level)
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

        LoadMenuCommand lmc = root2.AddComponent<LoadMenuCommand>();
        lmc.currentScene = current;
        lmc.menuScene = level;
        lmc.Do();

        if (!Manager.Release)
            Debug.Log("LoadMenuCommand : Load finished  level : " + level);
    }
}
