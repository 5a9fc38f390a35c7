/*
 * Builds and runs one race scene around the shared GameSessionManager.Current session. Start picks
 * a spawn-point group from the game logic, places the steward, the player's cars and the rival
 * cars, calls SetupGame, then positions the cone spawn point and starts cone spawning. Count is a
 * self-restarting coroutine that shows the countdown and starts the drive; in multiplayer only the
 * server does this and broadcasts it. Update advances the main player's time once per second, ends
 * or extends the game when time runs out, and plays queued win and lose events one at a time. Game
 * actions travel between peers as byte arrays over RPC, and each receiver records and applies them
 * to the session.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using System;
using System.Collections;



namespace PelriVio
{
    public class GameLogic : MonoBehaviour
    {
        /// <summary>
        /// Counts the cars spawned so far and forms spawn-point names such as "point"+n and
        /// "ai_point"+n. Start resets it to 0 before spawning rival cars, so the two groups count
        /// separately.
        /// </summary>
        int createdCar = 0;

        [HideInInspector]
        public float coneSpawnRadius = 50;
        public GameObject stewardObject;
        /// <summary>
        /// Acts as a FIFO queue of cone-collection events waiting to be shown. Update plays only
        /// its head, and only while playedEvents is empty.
        /// </summary>
        public List<ShowEvent> eventsToShow = new List<ShowEvent>();
        /// <summary>
        /// Holds the event that is playing, at most one at a time. showFinished clears it after
        /// three seconds, which lets Update start the next queued event.
        /// </summary>
        public List<ShowEvent> playedEvents = new List<ShowEvent>();
        int cameraListIndex = 0;
        public int currentShowingEvent = 0;
        /// <summary>
        /// coneCollected picks win animation names from this array in rotation.
        /// </summary>
        public string[] WinAnimation = new string[] { "Winning_V1", "Winning_V2", "Winning_V3", "Winning_V4", "Winning_V5", "Winning_V6", "Winning_V7", "Winning_V8", "Winning_V9", "Winning_V10", "Winning_V11", "Winning_V12", "Winning_V13" };
        public string[] LoseAnimation = new string[] { "Loosing_V1", "Loosing_V2", "Loosing_V3", "Loosing_V4", "Loosing_V5", "Loosing_V6", "Loosing_V7" };
        /// <summary>
        /// Each win event advances this index by two: one post-increment when the name is read and
        /// one more afterwards. With thirteen names the indices used are 0, 2, …, 12. After 12 the
        /// index reaches 14, which is at least 13, so it wraps to 0. CurrentLoseAnim does the same
        /// over seven names, using 0, 2, 4, 6.
        /// </summary>
        public int CurrentWinAnim = 0;
        public int CurrentLoseAnim = 0;


        /// <summary>
        /// Runs before Start. It puts the scene's "road" object on the ConeSpawnArea layer and
        /// hands the scene's ConePlacesGenrator to the session. A missing road only logs an error.
        /// </summary>
        void Awake()
        {
            GameObject road = GameObject.Find("road");
            if (road == null)
            {
                Debug.LogError("no road object");

            }
            else
            {
                road.layer = LayerMask.NameToLayer("ConeSpawnArea");
            }
            // If the scene has no ConePlacesGenrator, the "as" cast stores null into the session.
            GameSessionManager.Current.conePlaces = FindObjectOfType(typeof(ConePlacesGenrator)) as ConePlacesGenrator;



            // The debug GUI is added only when the profile enables the developer log and the build
            // is not a final release.
            if (WizardManager.Current.Profile.DeveloperLog)
            {
                if (!Manager.FinalRelease)
                    gameObject.AddComponent<GameLogicGUI>();
            }
        }
        /// <summary>
        /// Started from Start after a three-second delay. The session fills conePos and coneUp
        /// through ref parameters, then one cone model is chosen at random.
        /// </summary>
        System.Collections.IEnumerator firstConeSpawn()
        {
            GameSession session = GameSessionManager.Current;
            yield return new WaitForSeconds(3);

            string[] coneModels = new string[] { "ConeMulti", "ConeEasy", "ConeMedium", "ConeHard" };


            Vector3 conePos = Vector3.zero;
            Vector3 coneUp = Vector3.zero;
            session.LocateFirstCone(ref conePos, ref coneUp);

            // The integer overload of Random.Range excludes its upper bound, so the index is 0 to
            // 3 and always inside the four-name array.
            session.SpawnCone(conePos, coneUp, coneModels[UnityEngine.Random.Range(0, coneModels.Length)]);

            if (session.Property.Logic == LorleMex.GameLogic.DragRace)
            {
                session.LastSpawnedCone.transform.localScale = session.coneSpawnPoint.transform.localScale;
            }

        }


        /// <summary>
        /// Unity calls this when the object is created with Network.Instantiate. It registers this
        /// component as the session's Logic and pauses the network message queue. Start resumes the
        /// queue after it reports the level as loaded, so incoming RPCs wait until the scene is
        /// built.
        /// </summary>
        void OnNetworkInstantiate(NetworkMessageInfo info)
        {
            gameObject.name = "GameLogic";

            GameSessionManager.Current.Logic = gameObject.GetComponent<GameLogic>();
            Network.isMessageQueueRunning = false;
        }
        /// <summary>
        /// Order matters here. Players are registered first, then the player's cars, then the
        /// career AI setup, then the rival cars, then SetupGame, and last the cone and UI
        /// preparation. Several early returns leave the rest of this undone.
        /// </summary>
        void Start()
        {
            networkView.group = 10;
            GameSession session = GameSessionManager.Current;


            // With no session, disabling the component stops Update, and nothing below runs.
            if (session == null)
            {
                enabled = false;
                return;
            }

            ProfileV0 profile = WizardManager.Current.Profile;
            GamePropertyV0 settings = profile.LocalCurrentGame;

            if (settings.Hood == 0 && settings.Garage == 0)
                settings.EnableSaveMe = false;


            // The local profile is always added first. Rival profiles are added as players only
            // for modes and logics outside DeathMatch, ConeTime, Bonus and FearFactor. The same
            // exclusions gate rival car creation further down.
            session.AddPlayer(profile.Snapshot);



            if (settings.Mode != GameMode.DeathMatch && settings.Logic != LorleMex.GameLogic.ConeTime && settings.Logic != LorleMex.GameLogic.Bonus && settings.Logic != LorleMex.GameLogic.FearFactor)
            {

                for (int x = 0; x < settings.Profiles.Count; x++)
                {

                    session.AddPlayer(settings.Profiles[x]);
                }
            }


            // Every later Find in Start uses this group name as its path prefix. The default is
            // the drift group, DragRace switches to the drag group and FearFactor to the fear
            // group.
            string spawnGameobjectPointString = "DriftGameSpawnpoints";


            if (settings.Logic == LorleMex.GameLogic.DragRace)
            {
                spawnGameobjectPointString = "DragGameSpawnpoints";
            }
            else if (settings.Logic == LorleMex.GameLogic.FearFactor)
            {
                spawnGameobjectPointString = "FearGameSpawnpoints";
            }



            // The steward is optional. A missing spawn point or a missing Starter resource simply
            // skips it.
            GameObject stewardSpawnPointObj = GameObject.Find(spawnGameobjectPointString + "/StewardSpawnPoint");

            if (stewardSpawnPointObj != null)
            {
                string name = "Starter";

                // The SD GUI theme loads the "Starter_sd" resource instead.
                if (QualityManager.gui_theme_reselution == "SD")
                {
                    name = "Starter_sd";
                }
                GameObject starter = (GameObject)Resources.Load(name);

                if (starter != null)
                {
                    stewardObject = (GameObject)Instantiate((UnityEngine.Object)starter, stewardSpawnPointObj.transform.position, stewardSpawnPointObj.transform.localRotation);
                    // The object is renamed so that destroySteward can find it by the name
                    // "Starter".
                    stewardObject.name = "Starter";
                    string animName = "Idle";
                    if (session.Property.Logic == LorleMex.GameLogic.DragRace)
                    {
                        // Random.Range(1, 2) with integers always returns 1, so this plays
                        // "StartDrag_V1_WalkToIdle".
                        animName = "StartDrag_V" + UnityEngine.Random.Range(1, 2).ToString() + "_WalkToIdle";
                    }
                    stewardObject.animation.Play(animName);

                }
            }



            GameObject playerCarSpawnObj = GameObject.Find(spawnGameobjectPointString + "/PlayerSpawnPoint");

            // Without a player spawn point Start returns here. No cars are created, SetupGame is
            // not called, and the network message queue is not resumed.
            if (playerCarSpawnObj == null)
            {

                Debug.LogError("carSpawnPointObj is null name is " + spawnGameobjectPointString + "/PlayerSpawnPoint" + " in scene " + Application.loadedLevelName);
                return;
            }

            Transform carSpawnPoint = playerCarSpawnObj.transform;
            Transform pointsHolder = GameObject.Find(spawnGameobjectPointString).transform;






            bool isTestDriving = WizardManager.SimulatorWizard;



            bool networkChooseSpawnpiint = settings.Mode == GameMode.DeathMatch;

            // DeathMatch and test driving outside DragRace replace the default player spawn point.
            // Otherwise carSpawnPoint stays on PlayerSpawnPoint.
            if (networkChooseSpawnpiint || (isTestDriving && settings.Logic != LorleMex.GameLogic.DragRace))
            {

                if (settings.Mode == GameMode.DeathMatch)
                {
                    // The player's index in the network system selects one of these six names. For
                    // example, index 2 gives "point1". An index of 6 or more logs an error and
                    // ends Start.
                    string[] spawns = new string[] { "PlayerSpawnPoint", "point0", "point1", "ai_point0", "ai_point1", "ai_point2" };

                    NetworkSystem system = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;

                    int index = system.GetIndexOf(WizardManager.Current.Profile.Name);

                    if (index >= spawns.Length)
                    {
                        Debug.LogError(WizardManager.Current.Profile.Name + " index is " + index + " in scene " + Application.loadedLevelName);

                        return;
                    }
                    // If the name is not found, the error is logged but Start continues with a
                    // null carSpawnPoint.
                    carSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, spawns[index]);

                    if (carSpawnPoint == null)
                    {
                        Debug.LogError("carSpawnPoint is null point" + pointsHolder.name + " -> " + spawns[index] + " is not found in scene " + Application.loadedLevelName);
                    }
                }
                else
                {
                    carSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "point1");
                }
            }

            // The primary car index comes from PlayingCars[0] when that list has entries.
            // Otherwise it can come from a default car bought below, and it stays -1 if neither
            // applies.
            int primaryCar = -1;

            // When the profile has no playing cars and no override cars, this repairs the list. A
            // profile with no cars at all is given the market's default car. Otherwise the
            // garage's PrimaryCar value is pushed into PlayingCars as it is.
            if (profile.PlayingCars == null || profile.PlayingCars.Count == 0)
            {

                if (session.Property.OverrideMyCar == null || session.Property.OverrideMyCar.Count == 0)
                {
                    profile.PlayingCars = new List<int>();
                    if (profile.Garage.PrimaryCar == -1)
                    {
                        if (profile.Garage.Cars == null || profile.Garage.Cars.Count == 0)
                        {
                            Debug.LogError("developer test , you should not come here without buying car");
                            LorleMex.ProfileV0.Market.Item defaultCar = profile.MarketPlace.GetDefaultCar();

                            // Money is raised by exactly the default car's price before BuyItem is
                            // called.
                            WizardManager.Current.SetMoney(profile.Money + defaultCar.Price);
                            WizardManager.Current.BuyItem(defaultCar, false);


                            primaryCar = profile.Garage.PrimaryCar;


                            // The player is removed and added again from profile.Snapshot, so the
                            // session entry is rebuilt after the purchase.
                            session.RemovePlayer(profile.Name);
                            session.AddPlayer(profile.Snapshot);
                        }
                        else
                        {
                            Debug.LogError("please fix playing car before playing");
                            profile.PlayingCars.Add(profile.Garage.PrimaryCar);
                        }
                    }
                    else
                    {
                        Debug.LogError("please fix playing car before playing");
                        profile.PlayingCars.Add(profile.Garage.PrimaryCar);
                    }
                }


            }

            // Entry 0 of PlayingCars is the player's own car, and entries from index 1 become
            // extra cars in the loop further down. A non-empty list overrides the value set at the
            // purchase.
            if (profile.PlayingCars != null && profile.PlayingCars.Count > 0)
            {
                primaryCar = profile.PlayingCars[0];
            }

            // The driver index falls back to -1 when no playing drivers are listed.
            int primaryDriver = -1;

            if (profile.PlayingDrivers != null && profile.PlayingDrivers.Count > 0)
            {
                primaryDriver = profile.PlayingDrivers[0];
            }

            // There are four ways to create the player's car. DailyEvent uses the garage primary
            // car or the first override car. Tutorial creates one car per override car. Otherwise
            // CreateCar is called with primaryCar, or with -1 when override cars exist.
            if (session.Property.Mode == GameMode.DailyEvent)
            {
                LorleMex.CarV0 carData;

                if (GameSessionManager.Current.Property.OverrideMyCar.Count == 0)
                {
                    carData = profile.Garage.Cars[profile.Garage.PrimaryCar];
                }
                else
                {
                    carData = GameSessionManager.Current.Property.OverrideMyCar[0].ToLastVersion();
                }
                session.CreateDailyEventCar(profile.Name, carData, -1, carSpawnPoint.position, carSpawnPoint.rotation);

            }
            else if (session.Property.Mode == GameMode.Tutorial)
            {

                // Override car 0 is the player's car and has no driver. Each further override car
                // gets a "Sniper_1" driver from the market, or a default DriverItemV0 if the
                // market lacks that item, and is placed at "point"+createdCar. Since car 0 raises
                // createdCar to 1, override car 1 goes to "point1".
                for (int x = 0; x < session.Property.OverrideMyCar.Count; x++)
                {
                    if (x == 0)
                    {
                        session.CreateTutorialCar(profile.Name, session.Property.OverrideMyCar[x].ToLastVersion(), null, carSpawnPoint.position, carSpawnPoint.rotation);
                    }
                    else
                    {
                        DriverItemV0 driver = new DriverItemV0();
                        ProfileV0.Market.Item driverDataFromMarket = WizardManager.Current.Profile.MarketPlace.GetItem("Sniper_1");

                        if (driverDataFromMarket != null)
                        {
                            driver = (DriverItemV0)driverDataFromMarket.Data;
                            driver.level = driverDataFromMarket.Level;
                        }

                        // The car CPI is set to 50 and the driver CPI to 12 before the copies are
                        // passed to CreateTutorialCar.
                        session.Property.OverrideMyCar[x].ToLastVersion().CPI = 50;
                        driver.ToLastVersion().CPI = 12;

                        Transform aiSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "point" + createdCar.ToString());
                        if (aiSpawnPoint == null)
                        {
                            Debug.LogError("can not find spawn point point in scene " + Application.loadedLevelName);
                        }
                        else
                        {
                            session.CreateTutorialCar(profile.Name, session.Property.OverrideMyCar[x].ToLastVersion(), driver.ToLastVersion().CreateCopy(), aiSpawnPoint.position, aiSpawnPoint.rotation);
                        }
                    }

                    createdCar++;
                }
            }
            else if (session.Property.OverrideMyCar == null || session.Property.OverrideMyCar.Count == 0)
            {
                session.CreateCar(profile.Name, primaryCar, primaryDriver, carSpawnPoint.position, carSpawnPoint.rotation);

            }
            else
            {
                session.CreateCar(profile.Name, -1, primaryDriver, carSpawnPoint.position, carSpawnPoint.rotation);

            }


            // Counts the player's main car. In Tutorial mode this adds one more on top of the
            // loop's own increments.
            createdCar++;

            // Extra player-owned cars (PlayingCars from index 1) are spawned only outside
            // DeathMatch and ConeTime and only without override cars.
            if (settings.Mode != GameMode.DeathMatch && settings.Logic != LorleMex.GameLogic.ConeTime)
            {
                if (settings.OverrideMyCar == null || settings.OverrideMyCar.Count == 0)
                {
                    List<int> playingCars2 = profile.PlayingCars;
                    List<int> playingDrivers2 = profile.PlayingDrivers;



                    if (playingCars2 != null)
                    {
                        for (int i = 1; i < playingCars2.Count; i++)
                        {
                            int carIndex = playingCars2[i];
                            int driverIndex = -1;
                            // A missing driver entry logs an error, but the car is still created
                            // with driver -1.
                            if (playingDrivers2 == null || (playingDrivers2.Count <= i))
                            {
                                Debug.LogError("playingDriver is not setuped properly " + i);
                            }
                            else
                            {
                                driverIndex = playingDrivers2[i];
                            }

                            // createdCar is 1 after the main car. The first extra car therefore
                            // goes to "point1" in DragRace and to "point0" otherwise, so other
                            // logics use one index lower.
                            Transform aiSpawnPoint = null;

                            if (settings.Logic == LorleMex.GameLogic.DragRace)
                            {
                                aiSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "point" + createdCar.ToString());
                            }
                            else
                            {
                                aiSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "point" + (createdCar - 1).ToString());
                            }

                            if (aiSpawnPoint == null)
                            {
                                Debug.LogError("can not find spawn point point" + (settings.Logic == LorleMex.GameLogic.DragRace ? createdCar.ToString() : ((createdCar)).ToString()) + " in scene " + Application.loadedLevelName);
                            }
                            else
                            {
                                session.CreateCar(profile.Name, carIndex, driverIndex, aiSpawnPoint.position, aiSpawnPoint.rotation);
                            }

                            createdCar++;
                        }
                    }
                }
            }


            // Listed modes run SetupCareerAI on the settings before the rival loop below reads
            // settings.Profiles.
            if (settings.Mode == GameMode.Career || settings.Mode == GameMode.Tutorial || settings.Mode == GameMode.Mystery || settings.Mode == GameMode.Sponsor || settings.Mode == GameMode.DailyEvent || settings.Mode == GameMode.Practice)
            {
                settings.SetupCareerAI();
            }


            // Rival cars are created for the same logic and mode set whose profiles were added as
            // players earlier. createdCar restarts at 0, so rival cars take "ai_point0",
            // "ai_point1" and so on, counted across all rival profiles.
            if (settings.Logic != LorleMex.GameLogic.ConeTime && settings.Logic != LorleMex.GameLogic.Bonus && settings.Mode != GameMode.DeathMatch && settings.Logic != LorleMex.GameLogic.FearFactor)
            {
                createdCar = 0;

                for (int x = 0; x < settings.Profiles.Count; x++)
                {
                    int[] cars = settings.Profiles[x].PlayingCars;
                    int[] drivers = settings.Profiles[x].PlayingDrivers;

                    if (cars == null)
                    {
                        Debug.LogWarning("playingCars is null");
                        continue;
                    }
                    for (int p = 0; p < cars.Length; p++)
                    {
                        int car = cars[p];
                        // This requires PlayingDrivers to be non-null and at least as long as
                        // PlayingCars for each rival profile.
                        int driver = drivers[p];

                        // Empty slots (-1) are skipped without using up an ai_point.
                        if (car == -1)
                            continue;

                        // For XP_Booster games with Hood and Garage both 0, the rival car's
                        // colours are replaced by a single entry. That entry is "ToxicOrange" for
                        // the two listed car keys and a default ColorItem otherwise. PrimaryColor
                        // 0 then points at that sole entry.
                        if (settings.Hood == 0 && settings.Garage == 0 && settings.Game == GameType.XP_Booster)//make ai like  
                        {
                            settings.Profiles[x].Cars[car].BodyColors = new List<ColorItem>();
                            ColorItem xpBoosterColor = new ColorItem();
                            if (settings.Profiles[x].Cars[car].Key == "MazdaRX7")
                            {
                                xpBoosterColor.Key = "ToxicOrange";
                            }
                            else if (settings.Profiles[x].Cars[car].Key == "Challenger")
                            {
                                xpBoosterColor.Key = "ToxicOrange";
                            }
                            settings.Profiles[x].Cars[car].BodyColors.Add(xpBoosterColor);
                            settings.Profiles[x].Cars[car].PrimaryColor = 0;


                        }
                        Transform aiSpawnPoint = null;

                        if (settings.Logic == LorleMex.GameLogic.DragRace)
                        {
                            aiSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "ai_point" + createdCar.ToString());
                        }
                        else
                        {
                            aiSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "ai_point" + createdCar.ToString());
                        }

                        // A missing ai_point still creates the rival car, placed at the world
                        // origin with no rotation.
                        if (aiSpawnPoint == null)
                        {
                            Debug.LogError("spawn point is not found ai_point" + createdCar + " in scene " + Application.loadedLevelName);

                            session.CreateCar(settings.Profiles[x].Name, car, driver, Vector3.zero, Quaternion.identity);
                        }
                        else
                        {
                            session.CreateCar(settings.Profiles[x].Name, car, driver, aiSpawnPoint.position, aiSpawnPoint.rotation);
                        }

                        createdCar++;
                    }
                }
            }
            else if (settings.Mode == GameMode.FindMatch)
            {
                Transform aiSpawnPoint = utiles.findChildByName<Transform>(pointsHolder, "ai_point" + (0).ToString());


                session.CreateCar(settings.Profiles[0].Name, settings.Profiles[0].PrimaryCar, -1, aiSpawnPoint.position, aiSpawnPoint.rotation);
            }


            // Called only after every car for this session has been created.
            session.SetupGame();




            // In DragRace the cone spawn point is moved onto a checkpoint. Checkpoint 1 is used
            // when settings.ConeNumber is -1, otherwise the session's ConeNumber; a value of 3,
            // for example, uses "DragGameSpawnpoints/Checkpoint3".
            GameObject coneSpawnPointObj = GameObject.Find(spawnGameobjectPointString + "/coneSpawnPoint");

            if (coneSpawnPointObj)
            {
                session.coneSpawnPoint = coneSpawnPointObj.transform;
                if (settings.Logic == LorleMex.GameLogic.DragRace)
                {
                    int num = settings.ConeNumber == -1 ? 1 : GameSessionManager.Current.Property.ConeNumber;


                    GameObject checkpoint = GameObject.Find(spawnGameobjectPointString + "/Checkpoint" + num);
                    if (checkpoint)
                    {
                        session.coneSpawnPoint.position = checkpoint.transform.position;
                    }
                }
            }


            // In FearFactor, each object tagged "Ramp" marks a place for a ramp. A prefab with the
            // same name is loaded from Resources and instantiated at the marker's position, using
            // the prefab's own rotation. Markers without a matching prefab are skipped.
            if (settings.Logic == LorleMex.GameLogic.FearFactor)
            {
                GameObject[] ramps = GameObject.FindGameObjectsWithTag("Ramp");

                if (ramps != null && ramps.Length > 0)
                    foreach (GameObject ramp in ramps)
                    {
                        GameObject go = (GameObject)Resources.Load(ramp.name, typeof(GameObject));
                        if (go != null)
                        {
                            Instantiate((UnityEngine.Object)go, ramp.transform.position, go.transform.rotation);
                        }

                    }


            }

            // Timed cone spawning and the cone-collected handler are used only outside Bonus,
            // FearFactor and DragRace.
            if (settings.Logic != LorleMex.GameLogic.Bonus && settings.Logic != LorleMex.GameLogic.FearFactor && settings.Logic != LorleMex.GameLogic.DragRace)
            {
                StartCoroutine(firstConeSpawn());
                session.OnConeCollected += new GameSession.PlayerEvent(coneCollected);

            }
            NetworkSystem networkSystem = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;

            // In multiplayer the scene is reported as loaded first, and then the message queue
            // paused in OnNetworkInstantiate is resumed.
            if (NetworkSystem.IsMultiplayer())
            {



                networkSystem.LevelIsLoadedFor(Network.player, WizardManager.Current.Profile.Name);

                Network.isMessageQueueRunning = true;
            }


            // DragRace leaves only the accelerate button as touch input. It also hides the
            // speedometer and its sibling "CarHealthMobile" health bar.
            if (settings.Logic == LorleMex.GameLogic.DragRace)
            {
                RelayGUIInput relay = (RelayGUIInput)FindObjectOfType(typeof(RelayGUIInput));

                if (relay)
                {
                    relay.accelerateButton.gameObject.SetActive(true);
                    relay.reverseButton.gameObject.SetActive(false);
                    relay.handbrakeButton.gameObject.SetActive(false);
                    relay.accelerateSlider.gameObject.SetActive(false);
                    relay.leftButton.gameObject.SetActive(false);
                    relay.rightButton.gameObject.SetActive(false);
                    relay.nguiSteering.gameObject.SetActive(false);
                    relay.steeringSlider.gameObject.SetActive(false);
                    relay.nguiStick.gameObject.SetActive(false);



                }

                speedMeterGUI speedmeter = (speedMeterGUI)FindObjectOfType(typeof(speedMeterGUI));

                if (speedmeter)
                {
                    speedmeter.Hide();

                    Transform healthBar = speedmeter.transform.parent.FindChild("CarHealthMobile");
                    if (healthBar)
                    {
                        healthBar.gameObject.SetActive(false);
                    }

                }

            }




        }



        /// <summary>
        /// Shows count, waits one second, then starts a new copy of itself with count-1; at 0 it
        /// starts the drive instead. The loops before and after showing wait while the session is
        /// paused. For example, Count(3) in single player shows 3 after two seconds, then 2, 1 and
        /// 0 one second apart.
        /// </summary>
        public IEnumerator Count(int count)
        {
            GameSession session = GameSessionManager.Current;
            while (session.Paused)
                yield return new WaitForEndOfFrame();
            // Only the first step, count 3, gets the extra lead-in: five seconds in multiplayer
            // and two in single player. If some players have not loaded yet, the server or client
            // shows a message and waits a single extra second.
            if (count == 3)
            {
                if (NetworkSystem.IsMultiplayer())
                {
                    yield return new WaitForSeconds(5);

                }
                else
                {

                    yield return new WaitForSeconds(2);

                }

                NetworkSystem network = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
                if (NetworkSystem.IsMultiplayer() && !network.allPlayersLevelAreLoaded())
                {
                    GuiManager._ShowMessage("wait other players", 1, Color.red);
                    yield return new WaitForSeconds(1);

                }



            }
            if (NetworkSystem.IsMultiplayer())
            {
                // In multiplayer only the server runs the countdown. It shows the count locally
                // and sends the resulting action, buffered, to the other peers.
                if (Network.isServer)
                {
                    ShowCount act = session.ShowCount(count);
                    SendGameAction(act, RPCMode.OthersBuffered);
                }
            }
            else
            {

                session.ShowCount(count);

            }

            // At 0 the drive starts, on the server or in single player; the server also broadcasts
            // it. The steward is removed five seconds later, and CancelInvoke keeps only one
            // removal pending.
            if (count == 0)
            {

                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    StartDrive sd = GameSessionManager.Current.StartDrive();

                    if (Network.isServer)
                    {
                        SendGameAction(sd, RPCMode.OthersBuffered);
                    }

                }


                CancelInvoke("destroySteward");
                Invoke("destroySteward", 5);
            }
            else
            {
                while (session.Paused)
                    yield return new WaitForEndOfFrame();

                yield return new WaitForSeconds(1);
                StartCoroutine(Count(count - 1));
            }
        }
        /// <summary>
        /// Removes the spawned steward, renamed "Starter" in Start, and any "Steward_Stage" object.
        /// Either may be absent.
        /// </summary>
        void destroySteward()
        {
            GameObject steward = GameObject.Find("Starter");

            if (steward != null)
                DestroyImmediate(steward, true);

            GameObject stewardStage = GameObject.Find("Steward_Stage");

            if (stewardStage != null)
                DestroyImmediate(stewardStage, true);
        }

        /// <summary>
        /// Subscribed to session.OnConeCollected in Start. It queues a win event when the main
        /// player collects a cone and a lose event for anyone else. Replays and sessions with one
        /// player or fewer queue nothing.
        /// </summary>
        void coneCollected(int userId, int carIndex)
        {
            GameSession session = GameSessionManager.Current;


            if (session.IsReplay)//means we are watching a replay
                return;


            if (session.Players.Count <= 1)
                return;

            // userId is used directly as an index into session.Players.
            PlayerData player = session.Players[userId];

            if (player == session.MainPlayer)
            {
                ShowEvent show = new ShowEvent();

                show.UserIndex = player.Index;
                show.CarIndex = (byte)carIndex;
                show.Win = true;

                show.Id = this.WinAnimation[this.CurrentWinAnim++];
                this.eventsToShow.Add(show);
                CurrentWinAnim++;
                if (CurrentWinAnim >= this.WinAnimation.Length)
                {
                    CurrentWinAnim = 0;
                }

            }
            else
            {
                ShowEvent show = new ShowEvent();

                show.UserIndex = (byte)userId;
                show.CarIndex = (byte)carIndex;
                show.Win = false;

                show.Id = this.LoseAnimation[this.CurrentLoseAnim++];
                this.eventsToShow.Add(show);
                CurrentLoseAnim++;
                if (CurrentLoseAnim >= this.LoseAnimation.Length)
                {
                    CurrentLoseAnim = 0;
                }

            }
        }

        /// <summary>
        /// Collects frame time for Update's one-second tick. It resets to 0 instead of subtracting,
        /// so overshoot is dropped: frames of 0.6 and 0.6 reach 1.2, fire the tick, and lose the
        /// extra 0.2.
        /// </summary>
        float elapsed = 0;
        // Update is called once per frame
        void Update()
        {
            // The timer work below runs only between GameStarted and GameFinished, while not
            // paused, and only in single player or on the server. Event playback at the end runs
            // whenever the session exists and is not paused.
            GameSession session = GameSessionManager.Current;

            if (session == null)
                return;
            if (session.Paused)
                return;



            if (!session.GameFinished && session.GameStarted)
            {
                elapsed += Time.deltaTime;

                if (elapsed >= 1)
                {
                    elapsed = 0;
                    if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                    {
                        // FirstXCones counts the main player's time up. All other logics count it
                        // down, stopping at 0.
                        if (session.Property.Logic == LorleMex.GameLogic.FirstXCones)
                        {
                            session.IncreasePlayerTime(session.MainPlayer.Index, 1);


                        }
                        else if (session.MainPlayer.Time > 0)
                            session.IncreasePlayerTime(session.MainPlayer.Index, -1);

                        if (session.Property.Logic == LorleMex.GameLogic.Bonus)
                        {
                            if (session.Bonus == null)
                            {
                                Debug.LogError("no bonus object found");
                            }
                            else
                            {
                                // With MaxPoles 10, six children left under session.Bonus and
                                // three poles already collected, n is 1, so one pole is credited
                                // to the main car.
                                int n = session.MaxPoles - session.Bonus.childCount - session.MainPlayer.MainCar.CollectedPole;

                                if (n > 0)
                                    session.CollectPole(session.MainPlayer.Index, 0, n);

                            }
                        }
                        // In Elimination, when time hits 0 and no pre-finish is showing, the x
                        // component of the result is compared with the main player's index, and
                        // both components are passed to EliminateCar. The game pre-finishes when x
                        // is the main player, when one car is left, or when EnemyEliminated is
                        // set.
                        if (session.Property.Logic == LorleMex.GameLogic.Elimination)
                        {
                            if (session.MainPlayer.Time == 0 && !session.PrefinishIsShowing)
                            {
                                Vector2 r = session.CalculateLastNotEliminatedCar();

                                if ((int)r.x == session.MainPlayer.Index)
                                {
                                    session.PreFinishGame();
                                }
                                else
                                {
                                    session.EliminateCar((int)r.x, (int)r.y);
                                    if (session.NotEliminatedCarsCount == 1 || session.EnemyEliminated)
                                        session.PreFinishGame();
                                }
                            }
                        }
                        else if (session.Property.Logic != LorleMex.GameLogic.FirstXCones)
                        {
                            // When time hits 0 for other logics, a tie in cones between the top
                            // two players spawns a killer cone instead of finishing. The
                            // KillerCone null check stops a new one from spawning every second
                            // while one exists.
                            if (session.MainPlayer.Time == 0 && !session.PrefinishIsShowing && session.KillerCone == null)
                            {
                                List<PlayerData> order = session.GetGarageBasedRanking();

                                if (order.Count > 1 && order[0].ConeCollected.Count == order[1].ConeCollected.Count)
                                {
                                    //it can not lock two first place

                                    Vector3 conePos = Vector3.zero;
                                    Vector3 coneUp = Vector3.zero;
                                    session.LocateNewConeCone(ref conePos, ref coneUp);
                                    session.SpawnKillerCone(conePos, coneUp, string.Empty);
                                }
                                else
                                {
                                    session.PreFinishGame();

                                }



                            }
                        }
                    }

                }

            }


            // Starts the queue head only when nothing is playing and the game has not finished.
            // Each event is recorded with AddAction and then applied, in the same order
            // sendGameAction uses.
            if (eventsToShow.Count > 0 && playedEvents.Count == 0 && !session.GameFinished)
            {
                ShowEvent s = eventsToShow[0];

                playedEvents.Add(s);
                session.AddAction(s);

                s.Apply(ref session);

                StartCoroutine(showFinished(s));
            }








        }
        /// <summary>
        /// After three seconds this drops the head of eventsToShow and empties playedEvents, so
        /// Update can start the next event.
        /// </summary>
        System.Collections.IEnumerator showFinished(ShowEvent show)
        {
            yield return new WaitForSeconds(3);

            eventsToShow.RemoveAt(0);
            playedEvents.Clear();
        }


        /// <summary>
        /// Hides the "upload replay" loading indicator when this object is destroyed, if a Manager
        /// instance still exists.
        /// </summary>
        void OnDestroy()
        {
            if (Manager.Instance != null)
                Manager.Instance.HideLoading("upload replay");
        }





        [HideInInspector]
        void OnPlayerConnected(NetworkPlayer player)
        {
        }

        void OnPlayerDisconnected(NetworkPlayer player)
        {
        }
        /// <summary>
        /// RPCMode.All includes the sender, so every peer, the caller included, runs
        /// ResetMultiLevel.
        /// </summary>
        public void sendRestartGameRPC()
        {
            networkView.RPC("ResetMultiLevel", RPCMode.All);
        }
        /// <summary>
        /// Resets a multiplayer level. It removes this peer's buffered spawn RPCs (and the server's
        /// spawn group on the server), stops spawn-group traffic and pauses the message queue. It
        /// then destroys the main player's network car without letting it remove the player, clears
        /// the cone followers, reloads the current scene, and finally restores the queue and
        /// spawn-group traffic.
        /// </summary>
        [RPC]
        public void ResetMultiLevel()
        {

            Time.timeScale = 1;


            // Removing the buffered spawn RPCs keeps old spawn calls from being replayed into the
            // reloaded level.
            Network.RemoveRPCs(Network.player, (int)NetworkGroup.SpawnFromClient);

            if (Network.isServer)
                Network.RemoveRPCs(Network.player, (int)NetworkGroup.SpawnFromServer);


            for (int i = 0; i < Network.connections.Length; i++)
            {
                Network.SetReceivingEnabled(Network.connections[i], (int)NetworkGroup.SpawnFromClient, false);
                Network.SetSendingEnabled(Network.connections[i], (int)NetworkGroup.SpawnFromClient, false);
            }
            Network.isMessageQueueRunning = false;

            GameObject mainPlayerCarObj = GameObject.Find("players/" + GameSessionManager.Current.MainPlayer.Profile.Name);

            for (int i = 0; i < GameSessionManager.Current.Players.Count; i++)
            {

                Player player = mainPlayerCarObj != null ? mainPlayerCarObj.GetComponent<Player>() : null;

                if (player)
                {
                    player.RemoveOnDestroy = false;
                }

            }

            if (mainPlayerCarObj != null)
            {
                Player player = mainPlayerCarObj.GetComponent<Player>();
                if (player)
                {
                    player.RemoveOnDestroy = false;
                }
                Network.Destroy(mainPlayerCarObj);
                Network.RemoveRPCs(player.networkView.viewID);

            }

            FollowCone.allInstances.Clear();
            Application.LoadLevel(Application.loadedLevelName);


            Network.isMessageQueueRunning = true;
            for (int i = 0; i < Network.connections.Length; i++)
            {
                Network.SetReceivingEnabled(Network.connections[i], (int)NetworkGroup.SpawnFromClient, true);
                Network.SetSendingEnabled(Network.connections[i], (int)NetworkGroup.SpawnFromClient, true);
            }
        }




        void switchToWinnerCam()
        {
            Debug.LogError("fix initialize multiplayer");
        }


        void OnApplicationQuit()
        {
            GameSession session = GameSessionManager.Current;

            if (!session.GameFinished)
            {
                session.FinishGame(true);
            }
        }
        /// <summary>
        /// Does nothing when neither server nor client. Otherwise it serializes the action with
        /// ToBytes, and every peer chosen by mode runs sendGameAction with the bytes.
        /// </summary>
        public void SendGameAction(GameAction action, RPCMode mode)
        {
            if (!(Network.isServer || Network.isClient))
                return;


            networkView.RPC("sendGameAction", mode, action.ToBytes());
        }

        /// <summary>
        /// Rebuilds the action from bytes and marks it as remote. It stamps the action with this
        /// peer's time since level load, not the sender's, and then records and applies it to the
        /// local session.
        /// </summary>
        [RPC]
        void sendGameAction(byte[] data)
        {
            GameAction action = GameAction.FromBytes(data);

            action.IsRemoteCall = true;
            action.Time = Time.timeSinceLevelLoad;

            GameSession session = GameSessionManager.Current;

            session.AddAction(action);
            action.Apply(ref session);
        }
        /// <summary>
        /// The RPC goes to every peer chosen by mode. Each peer discards it unless it is the target
        /// player, so the filtering happens on the receiving side.
        /// </summary>
        public void SendGameAction(GameAction action, RPCMode mode, NetworkPlayer player)
        {

            if (!(Network.isServer || Network.isClient))
                return;

            networkView.RPC("sendGameActionToPlayer", mode, action.ToBytes(), player);

        }
        [RPC]
        void sendGameActionToPlayer(byte[] data, NetworkPlayer player)
        {

            // Peers other than the addressed player drop the action here, before deserializing it.
            if (Network.player != player)
                return;

            GameAction action = GameAction.FromBytes(data);

            action.IsRemoteCall = true;
            action.Time = Time.timeSinceLevelLoad;

            GameSession session = GameSessionManager.Current;
            session.AddAction(action);
            action.Apply(ref session);

        }
    }
}
