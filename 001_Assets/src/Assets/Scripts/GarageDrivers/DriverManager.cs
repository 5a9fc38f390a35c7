/*
 * Runs the garage driver screen. Show turns on the GUI, subscribes the race and exit buttons and
 * moves the garage camera to "DriverCamera". It then calls Init, which resets the stat panel and
 * starts the LoadItems coroutine to build one card per owned driver plus empty "buy a driver"
 * cards under root. gamesObj keeps the spawned cards and driverActionsList their click Actions, so
 * that one card at a time can be activated. The public Assign/Upgrade/Deliver methods broadcast a
 * message to every card, and HideAll destroys the cards, unsubscribes the buttons and switches
 * back to "Main Camera".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LorleMex;

public class DriverManager : MonoBehaviour
{
    public int insertToTeam;
    public int insertToSlot;

    /// <summary>
    /// Each stat has a pair of bars: the plain one shows the current driver and the _d one shows
    /// the next driver, both filled by ShowInfo.
    /// </summary>
    public GameObject accuracyBar;
    public GameObject accuracyBar_d;
    public UILabelDynamic accuracyLabel;

    public GameObject attackBar;
    public GameObject attackBar_d;
    public UILabelDynamic attackLabel;

    public GameObject teamchanceBar;
    public GameObject teamchanceBar_d;
    public UILabelDynamic teamchanceLabel;

    public GameObject speedBar;
    public GameObject speedBar_d;
    public UILabelDynamic speedLabel;

    public GameObject enemychanceBar;
    public GameObject enemychanceBar_d;
    public UILabelDynamic enemychanceLabel;

    public GameObject conechanceBar;
    public GameObject conechanceBar_d;
    public UILabelDynamic conechanceLabel;

    public UILabelDynamic descLabel;
    public UILabelDynamic infoLabel;

    /// <summary>
    /// Show adds handlers to these buttons' OnClicked and HideAll removes them, so the two calls
    /// must alternate or a click would run its handler more than once.
    /// </summary>
    public Action raceButton;
    public Action exitButton;
    public GameObject deliverDriverButton;
    public GameObject upgradeButton;
    public GameObject downgradeButton;

    public GameObject deliverButton;
    public GameObject assignButton;
    public GameObject unassignButton;

    public UILabelDynamic progressInfoLabel;
    public UILabelDynamic progressTimeLabel;
    public UISlider progressBar;

    public UIDraggableCamera rootCamera;
    public Transform root;
    /// <summary>
    /// One entry per slot built by LoadItems, indexed by loop position; slots for skipped "me_"
    /// drivers stay null, which is why every broadcast method null-checks each entry.
    /// </summary>
    GameObject[] gamesObj;

    public GameObject prefab;
    public GameObject emptyPrefab;

    public GarageCameraManager gcm;
    public Wizard wiz;

    public GameObject gui;

    /// <summary>
    /// Holds only the Actions of real driver cards, appended in the order they were built, so any
    /// skipped "me_" driver shifts later positions relative to the garage driver list.
    /// </summary>
    List<Action> driverActionsList;

    void Start()
    {
        // The wizard supplies the profile (garage, drivers, market) that every other method reads,
        // so Start must run before Show.
        wiz = WizardManager.Current;
    }

    public void Show()
    {
        if (gui != null)
            gui.SetActive(true);

        if (raceButton != null)
            raceButton.OnClicked += onRaceButtonClicked;

        if (exitButton != null)
            exitButton.OnClicked += onExitButtonClicked;

        // The camera manager is looked up lazily on first need and then cached in gcm.
        if (gcm == null)
            gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;

        if (gcm != null)
            gcm.SwitchToCamera("DriverCamera", 1f, CameraTransitionType.Moving);

        Init();
    }

    public void HideAll()
    {
        // Stopping coroutines first ends any LoadItems still in progress, so it cannot keep adding
        // cards after the existing ones are destroyed.
        StopAllCoroutines();
        if (gamesObj != null)
        {
            foreach (GameObject obj in gamesObj)
            {
                DestroyImmediate(obj, true);
            }
        }

        if (raceButton != null)
            raceButton.OnClicked -= onRaceButtonClicked;

        if (exitButton != null)
            exitButton.OnClicked -= onExitButtonClicked;

        if (gcm == null)
            gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;

        if (gcm != null)
            gcm.SwitchToCamera("Main Camera", .1f, CameraTransitionType.Moving);

        if (gui != null)
            gui.SetActive(false);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Reports achievements from the current garage. "AssignDriver" fires when the primary car has
    /// a driver (index above -1). Drivers at level 5 or more are counted and the thresholds are
    /// checked independently, e.g. 6 such drivers completes "TrainDriver" and "TrainDriver1" but
    /// not "TrainDriver2"; each call reports them again.
    /// </summary>
    public void checkForAchievements()
    {
        int primaryCarIndex = wiz.Profile.Garage.PrimaryCar;
        CarV0 carItem = wiz.Profile.Garage.Cars[primaryCarIndex];
        if (carItem.DriverIndex > -1)
            wiz.AchievementCompleted("AssignDriver", 1);

        int driversLevel5Plus = 0;
        for (int i = 0; i < wiz.Profile.Garage.Drivers.Count; i++)
        {
            LorleMex.DriverItemV0 dItem = wiz.Profile.Garage.Drivers[i];
            if (dItem.level >= 5)
                driversLevel5Plus++;
        }

        if (driversLevel5Plus >= 1)
        {
            wiz.AchievementCompleted("TrainDriver", 1);
        }
        if (driversLevel5Plus >= 5)
        {
            wiz.AchievementCompleted("TrainDriver1", 5);
        }
        if (driversLevel5Plus >= 10)
        {
            wiz.AchievementCompleted("TrainDriver2", 10);
        }
    }

    /// <summary>
    /// Hides the action buttons and progress panel, resets the texts and bars through
    /// DisableAllInfo, then restarts loading. StopAllCoroutines before StartCoroutine keeps two
    /// loaders from filling the same root at once.
    /// </summary>
    void Init()
    {
        if (upgradeButton != null)
            upgradeButton.SetActive(false);
        if (downgradeButton != null)
            downgradeButton.SetActive(false);
        if (deliverButton != null)
            deliverButton.SetActive(false);
        if (deliverDriverButton != null)
            deliverDriverButton.SetActive(false);

        // The progress bar is hidden through its parent, so the whole container with its labels
        // disappears, not only the slider.
        if (progressBar != null)
            progressBar.transform.parent.gameObject.SetActive(false);

        //reset texts
        DisableAllInfo();

        StopAllCoroutines();
        StartCoroutine(LoadItems());
    }

    /// <summary>
    /// Restores camera rotation, tears down the driver screen, then passes control to the main
    /// GUI's race flow.
    /// </summary>
    void onRaceButtonClicked(Action self, object data)
    {
        if (TelvabexGUI.MainGui.cameraRotate != null)
            TelvabexGUI.MainGui.cameraRotate.EnableAll(this);

        HideAll();
        TelvabexGUI.MainGui.onRaceClicked(null, null);
    }

    void onExitButtonClicked(Action self, object data)
    {
        if (TelvabexGUI.MainGui.cameraRotate != null)
            TelvabexGUI.MainGui.cameraRotate.EnableAll(this);

        HideAll();
    }

    /// <summary>
    /// An empty placeholder card closes this screen and opens the market on its "drivers" section.
    /// </summary>
    void onEmptyDriverClicked(Action self, object data)
    {
        HideAll();
        TelvabexGUI.MainGui.onMarketClicked(null, "drivers");
    }

    /// <summary>
    /// Activates the clicked card and deactivates all others. Passing null as self matches no card,
    /// so every card is deactivated; LoadItems uses this when the primary car has no driver.
    /// </summary>
    void onDriverClicked(Action self, object data)
    {
        if (driverActionsList == null || driverActionsList.Count == 0)
            return;

        for (int i = 0; i < driverActionsList.Count; i++)
        {
            if (driverActionsList[i] == self)
                driverActionsList[i].gameObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
            else
                driverActionsList[i].gameObject.SendMessage("DeActivate", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator LoadItems()
    {
        // The scroll camera is disabled and cleared while cards are built, then reloaded and
        // re-enabled once all are placed.
        rootCamera.gameObject.camera.enabled = false;
        rootCamera.gameObject.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);

        GameObject driverRoot = root.gameObject;
        int count = wiz.Profile.Garage.Drivers.Count;
        // Pads the list to five slots with at least one empty slot, e.g. 3 drivers gives 2 empty
        // cards (5 total), while 7 drivers gives 1 empty card (8 total).
        int extraCount = 5 - count;

        if (extraCount <= 0)
            extraCount = 1;

        gamesObj = new GameObject[count + extraCount];
        driverActionsList = new List<Action>();

        int howMany = 0;
        for (int i = 0; i < (count + extraCount); i++)
        {
            GameObject whichPrefab = prefab;
            DriverItemV0 dItem = null;
            LorleMex.ProfileV0.Market.Item mItem = null;
            if (i < count)
            {
                dItem = wiz.Profile.Garage.Drivers[i];

                string dCategory = dItem.category;
                // Drivers whose category contains "me_" get no card; continue skips the gamesObj
                // assignment and the howMany increment, leaving that slot null.
                if (dCategory.Contains("me_"))
                    continue;
                mItem = wiz.Profile.MarketPlace.GetItem(dItem.key);
            }
            else
            {
                whichPrefab = emptyPrefab;
            }

            GameObject driver = (GameObject)Instantiate(whichPrefab);
            driver.transform.parent = driverRoot.transform;
            // Both card types take the driver prefab's local position; the "Reposition" message
            // after the loop lays them out.
            driver.transform.localPosition = prefab.transform.localPosition;

            // Cards are dragged through the shared root camera, so scrolling works from any card.
            driver.GetComponent<UIDragCamera>().draggableCamera = rootCamera;

            UIPanel up = driver.GetComponent<UIPanel>();
            if (up)
            {
                DestroyObject(up);
            }

            gamesObj[i] = driver;
            // Only real drivers are wired to selection and given their market item and index;
            // DriverItemInfo also receives this manager as a back-reference.
            if (i < count)
            {
                driver.name = "driver" + (i + 1);
                Action dAction = driver.GetComponent<Action>();
                dAction.OnClicked += onDriverClicked;
                driverActionsList.Add(dAction);

                DriverItemInfo dItemInfo = driver.GetComponent<DriverItemInfo>();
                dItemInfo.driverManager = this;
                dItemInfo.Initialize(mItem, i);
            }
            else
            {
                driver.name = "z9EmptyDriver";
                Action addDriverAction = driver.GetComponent<Action>();
                if (addDriverAction != null)
                {
                    // Removing before adding guarantees a single subscription even if the same
                    // Action is already subscribed.
                    addDriverAction.OnClicked -= onEmptyDriverClicked;
                    addDriverAction.OnClicked += onEmptyDriverClicked;
                }
            }

            driver.SetActive(true);
            // wait for every 5 game loads
            if ((howMany % 5) == 0)
            {
                yield return new WaitForEndOfFrame();
            }
            howMany++;
        }

        root.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
        rootCamera.gameObject.SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
        rootCamera.gameObject.camera.enabled = true;
        // Sets the scroll camera's x to a fixed local offset while keeping its current y and z.
        rootCamera.transform.localPosition = new Vector3(0.9265298f, rootCamera.transform.localPosition.y, rootCamera.transform.localPosition.z);
        int pCar = wiz.Profile.Garage.PrimaryCar;
        // With no primary car, the error is logged and the coroutine stops before any card is
        // selected or deselected.
        if (pCar == -1)
        {
            Debug.LogError("primary car is -1");
            yield break;
        }
        int pDriver = wiz.Profile.Garage.Cars[pCar].DriverIndex;
        // A valid driver index on the primary car selects that card; it is used as the position in
        // driverActionsList, and the extra bound check prevents indexing past the built cards.
        if (pDriver >= 0 && pDriver < wiz.Profile.Garage.Drivers.Count)
        {
            if (driverActionsList != null && pDriver < driverActionsList.Count)
                onDriverClicked(driverActionsList[pDriver], null);
        }
        else
            onDriverClicked(null, null);
    }

    /// <summary>
    /// Broadcasts "Assign" to every card with DontRequireReceiver, so cards without a matching
    /// method ignore it; the methods below work the same way with their own messages.
    /// </summary>
    public void AssignDriver()
    {
        foreach (GameObject dr in gamesObj)
        {
            if (dr != null)
                dr.SendMessage("Assign", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void UnassignDriver()
    {
        foreach (GameObject dr in gamesObj)
        {
            if (dr != null)
                dr.SendMessage("Unassign", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void UpgradeDriver()
    {
        foreach (GameObject dr in gamesObj)
        {
            if (dr != null)
                dr.SendMessage("Upgrade", SendMessageOptions.DontRequireReceiver);

        }
    }

    public void DowngradeDriver()
    {
        foreach (GameObject dr in gamesObj)
        {
            if (dr != null)
                dr.SendMessage("Downgrade", SendMessageOptions.DontRequireReceiver);

        }
    }

    public void DeliverDriverNow()
    {
        foreach (GameObject dr in gamesObj)
        {
            if (dr != null)
                dr.SendMessage("DeliverDriverNow", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DeliverDriver()
    {
        foreach (GameObject dr in gamesObj)
        {
            if (dr != null)
                dr.SendMessage("Deliver", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns the panel to its no-selection state: all action and progress controls hidden,
    /// placeholder text keys set on the info and description labels, and both sets of stat bars
    /// hidden.
    /// </summary>
    public void DisableAllInfo()
    {
        if (downgradeButton != null)
            downgradeButton.SetActive(false);
        if (upgradeButton != null)
            upgradeButton.SetActive(false);
        if (deliverButton != null)
            deliverButton.SetActive(false);
        if (deliverDriverButton != null)
            deliverDriverButton.SetActive(false);
        if (assignButton != null)
            assignButton.SetActive(false);
        if (unassignButton != null)
            unassignButton.SetActive(false);

        if (progressBar != null)
            progressBar.transform.parent.gameObject.SetActive(false);

        if (infoLabel != null)
        {
            infoLabel.TextKey = "Driver Empty";
            infoLabel.gameObject.SetActive(true);
        }

        if (descLabel != null)
        {
            descLabel.TextKey = "please select driver";
            descLabel.gameObject.SetActive(true);
        }

        //reset bars
        if (accuracyBar != null)
            accuracyBar.SetActive(false);

        if (attackBar != null)
            attackBar.SetActive(false);

        if (conechanceBar != null)
            conechanceBar.SetActive(false);

        if (enemychanceBar != null)
            enemychanceBar.SetActive(false);


        if (speedBar != null)
            speedBar.SetActive(false);

        if (teamchanceBar != null)
            teamchanceBar.SetActive(false);


        if (accuracyBar_d != null)
            accuracyBar_d.SetActive(false);

        if (attackBar_d != null)
            attackBar_d.SetActive(false);

        if (conechanceBar_d != null)
            conechanceBar_d.SetActive(false);

        if (enemychanceBar_d != null)
            enemychanceBar_d.SetActive(false);


        if (speedBar_d != null)
            speedBar_d.SetActive(false);

        if (teamchanceBar_d != null)
            teamchanceBar_d.SetActive(false);
    }

    /// <summary>
    /// Fills the bars by dividing each stat by 100.0 to map a 0–100 value onto the slider's 0–1
    /// range, e.g. accuracy 75 → 0.75; the distance value feeds the cone bar. A null driver hides
    /// its set of bars. Unlike DisableAllInfo there are no null checks, so all twelve bars must be
    /// assigned.
    /// </summary>
    public void ShowInfo(DriverItemV0 currentDriver, DriverItemV0 nextDriver)
    {
        //update current bars
        if (currentDriver != null)
        {
            accuracyBar.SetActive(true);
            accuracyBar.GetComponent<UISlider>().sliderValue = (float)(currentDriver.accuracy / 100.0);

            attackBar.SetActive(true);
            attackBar.GetComponent<UISlider>().sliderValue = (float)(currentDriver.attack / 100.0);

            teamchanceBar.SetActive(true);
            teamchanceBar.GetComponent<UISlider>().sliderValue = (float)(currentDriver.TeamMateChance / 100.0);

            speedBar.SetActive(true);
            speedBar.GetComponent<UISlider>().sliderValue = (float)(currentDriver.AISpeed / 100.0);

            enemychanceBar.SetActive(true);
            enemychanceBar.GetComponent<UISlider>().sliderValue = (float)(currentDriver.EnemyChance / 100.0);

            conechanceBar.SetActive(true);
            conechanceBar.GetComponent<UISlider>().sliderValue = (float)(currentDriver.distance / 100.0);
        }
        else
        {
            accuracyBar.SetActive(false);
            attackBar.SetActive(false);
            teamchanceBar.SetActive(false);
            speedBar.SetActive(false);
            enemychanceBar.SetActive(false);
            conechanceBar.SetActive(false);
        }

        //update next bars
        if (nextDriver != null)
        {
            accuracyBar_d.SetActive(true);
            accuracyBar_d.GetComponent<UISlider>().sliderValue = (float)(nextDriver.accuracy / 100.0);

            attackBar_d.SetActive(true);
            attackBar_d.GetComponent<UISlider>().sliderValue = (float)(nextDriver.attack / 100.0);

            teamchanceBar_d.SetActive(true);
            teamchanceBar_d.GetComponent<UISlider>().sliderValue = (float)(nextDriver.TeamMateChance / 100.0);

            speedBar_d.SetActive(true);
            speedBar_d.GetComponent<UISlider>().sliderValue = (float)(nextDriver.AISpeed / 100.0);

            enemychanceBar_d.SetActive(true);
            enemychanceBar_d.GetComponent<UISlider>().sliderValue = (float)(nextDriver.EnemyChance / 100.0);

            conechanceBar_d.SetActive(true);
            conechanceBar_d.GetComponent<UISlider>().sliderValue = (float)(nextDriver.distance / 100.0);
        }
        else
        {
            accuracyBar_d.SetActive(false);
            attackBar_d.SetActive(false);
            teamchanceBar_d.SetActive(false);
            speedBar_d.SetActive(false);
            enemychanceBar_d.SetActive(false);
            conechanceBar_d.SetActive(false);
        }
    }
}
