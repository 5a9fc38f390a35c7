/*
 * Builds one car in the scene from a serialized action. Apply resolves the car record from the
 * embedded CarProperty or, failing that, from the player's profile by CarIndex. It then loads and
 * instantiates the model prefab at the sent pose, paints the car, attaches plates and helper
 * components, and appends a new CarData to the player's CarsData. The driver is resolved next, and
 * its CPI plus the car's CPI sets the AI and cone-following parameters before createRacer seats a
 * driver model. A player's first created car becomes its MainCar, and for the main player this
 * also wires the speedometer, drift and skid objects and switches to that car. Apply stores the
 * session and carObject that the public tune methods read, so those methods only work after Apply
 * has run.
 */
using UnityEngine;
using static UnityEngine.Object;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelriVio
{
    /// <summary>
    /// The ProtoMember numbers are the protobuf wire tags; renumbering or reusing one changes how
    /// already serialized actions are read.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class CreateCar : GameAction
    {
        [ProtoBuf.ProtoMember(1)]
        public string UserId;
        [ProtoBuf.ProtoMember(2)]
        public int CarIndex;
        [ProtoBuf.ProtoMember(3)]
        public int DriverIndex;
        /// <summary>
        /// Position and rotation travel as separate floats and are rebuilt in Apply into a Vector3
        /// and a Quaternion, with RotationW as the quaternion's W component.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public float PositionX;
        [ProtoBuf.ProtoMember(5)]
        public float PositionY;
        [ProtoBuf.ProtoMember(6)]
        public float PositionZ;
        [ProtoBuf.ProtoMember(7)]
        public float RotationX;
        [ProtoBuf.ProtoMember(8)]
        public float RotationY;
        [ProtoBuf.ProtoMember(9)]
        public float RotationZ;
        [ProtoBuf.ProtoMember(10)]
        public float RotationW;


        /// <summary>
        /// When CarProperty is set, it wins over profile Cars[CarIndex] in Apply and in the four
        /// cosmetic helpers, but not in the public tune methods.
        /// </summary>
        [ProtoBuf.ProtoMember(11)] 
        public LorleMex.Car CarProperty;
        /// <summary>
        /// When DriverProperty is set, it replaces the DriverIndex lookup both in Apply and in
        /// createRacer.
        /// </summary>
        [ProtoBuf.ProtoMember(12)] 
        public LorleMex.DriverItem DriverProperty;

        /// <summary>
        /// Set by Apply at the Instantiate step and read by every helper and tune method
        /// afterwards; it stays null if Apply returns earlier.
        /// </summary>
        GameObject carObject;

        public GameObject CarObject
        {
            get { return carObject; }
        }

        /// <summary>
        /// Cached by Apply so the public tune methods, which take no session argument, can look the
        /// player up later.
        /// </summary>
        private GameSession session;

        public CreateCar()
        {
        }

        public override void Apply(ref GameSession session)
        {

            this.session = session;

            // Every early return before Instantiate leaves no car object and no CarData entry, so
            // the failure is only visible in the log.
            PlayerData playerData = session.GetPlayerData(this.UserId);
            if (playerData == null)
            {
                Debug.LogError("Can not find garage " + UserId);
                return;
            }

            LorleMex.CarV0 Car = null;
            // The index check only runs on the profile path. With three cars in the profile,
            // CarIndex 3 or -1 logs an error and returns before anything is created.
            if (CarProperty != null)
                Car = CarProperty.ToLastVersion();
            else
            {
                if (CarIndex >= playerData.Profile.Cars.Length || CarIndex == -1)
                {
                    Debug.LogError("Car out of index " + CarIndex + " for garage " + playerData.Profile.Name);
                    return;
                }

                Car = playerData.Profile.Cars[CarIndex].ToLastVersion();
                if (Car == null)
                {
                    Debug.LogError("null Car for garage " + UserId + " car index is " + CarIndex);
                    return;
                }
            }

            LorleMex.DriverItemV0 Driver = null;
            if (DriverProperty != null)
            {
                Driver = DriverProperty.ToLastVersion();
                // Only an embedded driver gets this level clamp; drivers taken from the profile
                // further down keep their stored level.
                if (Driver != null && Driver.level == 0)
                    Driver.level = 1;
            }

            GameObject CarPrefab = null;
            string CarModelName = Car.Model;

            // In SD mode the resource name gets a suffix, so model "X" loads "X_sd"; each model
            // needs a prefab under both names for both quality settings.
            if (QualityManager.gui_theme_reselution == "SD")
                CarModelName = CarModelName + "_sd";

            try
            {
                // Resources.Load gives null for a missing path, and the as cast gives null for a
                // non-GameObject asset; both cases are caught by the null check below.
                CarPrefab = Resources.Load(CarModelName) as GameObject;
            }
            catch (Exception e)
            {
                Debug.LogError("Error in creating car " + CarModelName + " -> " + e.Message);
                return;
            }

            if (CarPrefab == null)
            {
                Debug.LogError("Error in creating car " + CarModelName + " prefab is not exist");
                return;
            }
            carObject = Instantiate(CarPrefab, new Vector3(PositionX, PositionY, PositionZ), new Quaternion(RotationX, RotationY, RotationZ, RotationW)) as GameObject;

            // The parent is found by the scene path "players/<profile name>"; if it is missing,
            // the car stays at the scene root and only an error is logged.
            GameObject playersParent = GameObject.Find("players/" + playerData.Profile.Name);
            if (playersParent == null)
            {
                Debug.LogError("playerObj is null ");
            }
            else
            {
                carObject.transform.parent = playersParent.transform;
            }


            // The garage index is the count before this car is added at the CarsData.Add call, so
            // a player with two cars already gets index 2 and the name "Car_2". Moving the Add
            // above this line would shift every index by one.
            int CarRPC_IndexInGarage = playerData.CarsData.Count;
            carObject.name = "Car_" + CarRPC_IndexInGarage;

            // The four cosmetic steps share one try block, so an exception in one step skips the
            // steps after it but not the rest of Apply.
            try
            {
                setTexture(ref session);
                setTireColor(ref session);
                changeNeon(ref session);
                changeSmoke(ref session);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            createNumberPlate(carObject, Car);

            // The recorder samples four times per second and is keyed by the profile name and the
            // garage index, not by UserId.
            RecordCarData recordData = carObject.AddComponent<RecordCarData>();
            recordData.SamplePerSecond = 4;
            recordData.userId = playerData.Profile.Name;
            recordData.carIndex = CarRPC_IndexInGarage;

            // Cone following starts disabled, and the team id is the player's position in the
            // session.
            FollowCone fc = carObject.GetComponent<FollowCone>();
            if (fc != null)
            {
                fc.enabled = false;
                int teamId = session.GetIndexOf(UserId);
                fc.teamId = teamId;
            }

            CarOwner owner = carObject.AddComponent<CarOwner>();
            owner.SetData(playerData.Profile.Name, CarRPC_IndexInGarage);
            owner.CarModelName = CarModelName;
            owner.CarReadableName = Car.ReadableName;
            owner.Car = Car;


            // Index is the car's position in CarsData, while IndexInProfile keeps the original
            // CarIndex. The two differ whenever cars are created out of profile order.
            CarData carData = new CarData();

            carData.player = playerData;
            carData.Index = CarRPC_IndexInGarage;
            carData.IndexInProfile = CarIndex;
            carData.car = Car;
            carData.Obj = carObject;
            carData.carControl = carObject.GetComponent<CarControl>();
            carData.carVisual = carObject.GetComponent<CarVisuals>();

            // Every created car gets the same rolling friction slip of 0.5, whatever its prefab
            // holds.
            carData.carControl.rollingFrictionSlip = (float)0.5;

            carData.coneCamera = carObject.GetComponent<ConeCamera>();
            carData.carCameras = carObject.GetComponent<CarCameras>();
            carData.carSettings = carObject.GetComponent<CarSettings>();
            carData.ai = carObject.GetComponent<AI4EdyVehiclePhysics>();
            carData.fc = fc;
            carData.sound = carObject.GetComponent<CarSound2>();
            carData.owner = carObject.GetComponent<CarOwner>();
            carData.upgrade = carObject.GetComponent<Upgrade>();
            carData.handBrake = carObject.GetComponent<HandbrankeSlip>();

            // The InGameGui is searched for once and then cached on the session for later cars.
            if (session.inGameGui == null)
                session.inGameGui = FindObjectOfType(typeof(InGameGui)) as InGameGui;

            // The label arrays are indexed by garage index, so each one needs at least as many
            // entries as a player can have cars.
            if (UserId == session.MainPlayer.Profile.Name)
                carData.ConeCountLabel = session.inGameGui.friends_labels[CarRPC_IndexInGarage];
            else
                carData.ConeCountLabel = session.inGameGui.enemy_labels[CarRPC_IndexInGarage];

            carData.ConeCountLabel.text = " ";
            playerData.CarsData.Add(carData);

            // The player is looked up again by the same UserId; this return happens after the
            // CarData has already been added to the list.
            PlayerData PlayerDataOfCar = session.GetPlayerData(UserId);
            if (PlayerDataOfCar == null)
            {
                Debug.LogError("Can not find data of user " + UserId);
                return;
            }

            LorleMex.DriverItemV0 driver = Driver;

            // With no embedded driver, DriverIndex -1 means the player's own driver, and it also
            // disables cone following and AI. An index past the Drivers array also falls back to
            // GetMeDriverItem, with a warning only when this car is not the primary car.
            if (driver == null)
            {
                if (DriverIndex == -1)
                {
                    carData.fc.enabled = false;
                    if (carData.ai)
                    {
                        carData.ai.enabled = false;
                    }

                    driver = PlayerDataOfCar.Profile.GetMeDriverItem();
                }
                else
                {
                    if (PlayerDataOfCar.Profile.Drivers == null || DriverIndex >= PlayerDataOfCar.Profile.Drivers.Length)
                    {
                        if (PlayerDataOfCar.Profile.PrimaryCar == CarIndex)
                        {
                            driver = PlayerDataOfCar.Profile.GetMeDriverItem();
                }
                else
                {
                            Debug.LogWarning("User " + PlayerDataOfCar.Profile.NickName + " of car " + CarIndex + " has no driver");
                            driver = PlayerDataOfCar.Profile.GetMeDriverItem();
                        }
                    }
                    else
                    {
                    driver = PlayerDataOfCar.Profile.Drivers[DriverIndex].ToLastVersion();
                }

                    // For the main player, a driver taken from the profile is replaced by a copy
                    // of the market item keyed "category_level" (category "Hunter" at level 2
                    // gives "Hunter_2"), and that copy carries the item's CPI. If no item is
                    // found, the profile driver is kept.
                    if (PlayerDataOfCar == session.MainPlayer)
                    {
                        var driverItemKey = driver.category + "_" + driver.level.ToString();
                        LorleMex.ProfileV0.Market.Item item = WizardManager.Current.Profile.MarketPlace.GetItem(driverItemKey);
                        if (item == null)
                        {
                            Debug.LogWarning("Can not find driver " + driverItemKey + " in market ");
                        }
                        else
                        {
                            driver = (LorleMex.DriverItemV0)item.Data;
                            driver.CPI = item.CPI;
                            driver = driver.CreateCopy();
                        }
                        }
                }
            }

            // The car's total CPI plus the driver's CPI drives three tunings at once. For example,
            // 40 + 10 gives 50 for the AI accuracy, the maximum cone distance and the AI speed.
            float cpi = (float)(carData.car.GetTotalCPI() + driver.CPI);
            carData.cpi = cpi;
            carData.driver = driver;
            carData.driverSession.Index = DriverIndex;

            carData.ai.AI.driverAccuracy = cpi;
            carData.fc.maxConeDist = cpi;

            // The driver's attack distance and chance values are copied into cone following as
            // they are.
            carData.fc.AttackEnemyMinDist = (float)(driver.AttackEnemyMinDist);
            carData.fc.TeamMateChance = (float)(driver.TeamMateChance);
            carData.fc.EnemyChance = (float)(driver.EnemyChance);
            carData.fc.AISpeed = cpi;

            // createRacer resolves the driver again on its own and does not use the driver chosen
            // above.
            createRacer(ref session, carData);
            
            // Only the first car created for a player becomes its MainCar; later cars skip this
            // whole block.
            if (playerData.MainCar == null)
            {
                playerData.MainCar = carData;//maincar

                if (playerData == session.MainPlayer)
                {
                    DriftMadness driftMadness = (DriftMadness)FindObjectOfType(typeof(DriftMadness));
                    if (driftMadness != null)
                    {
                        driftMadness.CarObject = CarObject;
                    }

                    SpeedoPointer speedometer = (SpeedoPointer)FindObjectOfType(typeof(SpeedoPointer));
                    if (speedometer)
                    {
                        speedometer.enabled = true;
                        speedometer.Car = carData.Obj;
                    }

                    GameObject _skidmark = GameObject.Find("SkidSmoke");
                    if (_skidmark != null)
                    {
                        ParticleAnimator _skidmarkAnimation = _skidmark.GetComponent<ParticleAnimator>();
                        if (_skidmarkAnimation != null)
                        {
                            _skidmarkAnimation.doesAnimateColor = false;
                        }

                        ParticleRenderer _skidmarkRenderer = _skidmark.GetComponent<ParticleRenderer>();
                        if (_skidmarkRenderer != null)
                        {
                            _skidmarkRenderer.uvAnimationXTile = 4;
                            _skidmarkRenderer.uvAnimationYTile = 4;
                        }
                    }

                    // All six boost flags follow the same rule: all on when the session profile
                    // has special fuel above 0, otherwise all off. BoostNos is read again below
                    // when the booster drag is computed.
                    if (session.profile.SpecialFuel > 0)
                    {
                        Car.BoostBrake = true;
                        Car.BoostEngine = true;
                        Car.BoostExhaust = true;
                        Car.BoostTransmission = true;
                        Car.BoostNos = true;
                        Car.BoostWheel = true;
                    }
                    else
                    {
                        Car.BoostBrake = false;
                        Car.BoostEngine = false;
                        Car.BoostExhaust = false;
                        Car.BoostTransmission = false;
                        Car.BoostNos = false;
                        Car.BoostWheel = false;
                    }

                    // The observer tutorial is requested only for the player's own driver (-1),
                    // and the switch always targets car index 0 of this player.
                    bool showObserverTutorial = DriverIndex == -1;
                    session.SwitchToCar(session.GetIndexOf(UserId), 0, showObserverTutorial);
                }
            }

            // The speedo attach and UI panel components are removed from the car instance if the
            // prefab carries them.
            AttachSpeedo speedometerScript = carObject.GetComponent<AttachSpeedo>();
            if (speedometerScript)
            {
                Destroy(speedometerScript);
            }

            UIPanel uipanelScript = carObject.GetComponent<UIPanel>();
            if (uipanelScript)
            {
                Destroy(uipanelScript);
            }

            // if it doesn't exists, then add booster  
            Booster booster = carObject.GetComponent<Booster>();
            if (booster == null)
            {
                booster = carObject.AddComponent<Booster>();
            }
            carData.booster = booster;

            // The booster drag is nosVal times PrimaryNos, plus nosBoost when fuel set BoostNos.
            // For example, nosVal 2 and PrimaryNos 3 give 6 before the fuel bonus.
            float boostAirDrag = TunningValues.nosVal * Car.PrimaryNos;
            // but if there is fuel supplying nos power we should have it.
            if (Car.BoostNos)
            {
                boostAirDrag += TunningValues.nosBoost;
            }

            if (booster != null)
            {
                booster.boostAirDrag = boostAirDrag;
            }

            // Upgrade levels come from the car's primary parts, and Body takes the exhaust level.
            if (carData.upgrade)
            {
                carData.upgrade.Engine = Car.PrimaryEngine;
                carData.upgrade.Transmision = Car.PrimaryTransmission;
                carData.upgrade.Wheel = Car.PrimaryWheel;
                carData.upgrade.Brake = Car.PrimaryBrake;
                carData.upgrade.Body = Car.PrimaryExhaust;
            }

            // The tune is applied first, then the input and driver behaviour data are loaded into
            // the same physics component.
            TunnigDeviceScreen.SetTune(Car, carObject);
            CarInputParamsData.LoadInputData(carObject.GetComponent<AI4EdyVehiclePhysics>());
            AIDriversBehaviorsData.LoadDriversData(carObject.GetComponent<AI4EdyVehiclePhysics>());

            // The AI driver name is the driver's category string.
            if (carData.driver != null)
                carData.ai.AI.CurrentAIDriverName = carData.driver.category;


            // Disable input if game is a replay
            if (session.IsReplay)
            {
                // In a replay the AI input is not applied to the car.
                carData.ai.applyInput = false;
            }

            // A volume controller updating in FixedUpdate is added to the "Engine" and "Skid"
            // audio sources, and only where none exists yet, so a repeat call adds no duplicates.
            AudioSource soundChild = utiles.findChildByName<AudioSource>(carObject, "Engine");
            if (soundChild != null && soundChild.GetComponent<ControlAudioVolumeJava>() == null)
            {
                var controlvolume = soundChild.gameObject.AddComponent<ControlAudioVolumeJava>();
                controlvolume.updateType = UpdateType.FixedUpdate;
                controlvolume.enabled = true;
            }

            AudioSource soundChild2 = utiles.findChildByName<AudioSource>(carObject, "Skid");
            if (soundChild2 != null && soundChild2.GetComponent<ControlAudioVolumeJava>() == null)
            {
                var controlvolume2 = soundChild2.gameObject.AddComponent<ControlAudioVolumeJava>();
                controlvolume2.updateType = UpdateType.FixedUpdate;
                controlvolume2.enabled = true;
            }
        }

        
        /// <summary>
        /// Resolves the car the same way Apply does, but without its index range check. It then
        /// tints every material whose lower-cased name contains "tyre" or "wheel" with the stock of
        /// the primary tire color. Materials are gathered only when the car has a CarVisuals
        /// component.
        /// </summary>
        private void setTireColor(ref GameSession session)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);

            LorleMex.CarV0 Car = null;
            if (CarProperty != null)
                Car = CarProperty.ToLastVersion();
            else
            {
                if (playerData.Profile.Cars == null || playerData.Profile.Cars.Length == 0)
                {
                    return;
                }
                Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            }

            if (Car == null || Car.TireColors == null || Car.TireColors.Count == 0)
                return;

            // PrimaryTireColor is used as an index into TireColors, so it must lie within that
            // list.
            LorleMex.TireColorItem TireItem = Car.TireColors[Car.PrimaryTireColor];

            if (TireItem != null)
            {
                CarColorStock2 TireCSTsmoke1 = CarColors.getCarColorStock2(TireItem.Key);

                if (TireCSTsmoke1 != null)
                {
                    CarVisuals _carVisual = carObject.GetComponent<CarVisuals>();
                    List<Material> mRim = new List<Material>();

                    if (_carVisual != null)
                    {
                        Renderer[] rens = carObject.GetComponentsInChildren<Renderer>();

                        foreach (Renderer r in rens)
                        {
                            // Renderer.materials returns per-renderer material instances, so the
                            // tint changes this car only and not the shared prefab materials.
                            foreach (Material m in r.materials)
                            {
                                if (m.name.ToLower().Contains("tyre") || m.name.ToLower().Contains("wheel"))
                                {
                                    mRim.Add(m);
                                }
                            }
                        }
                    }
                    if (mRim != null && mRim.Count > 0)
                    {
                        for (int i = 0; i < mRim.Count; i++)
                        {
                            // The primary, secondary and reflection colors are copied component by
                            // component, alpha included.
                            mRim[i].SetColor("_Color", new Color(TireCSTsmoke1.primaryColor.r, TireCSTsmoke1.primaryColor.g, TireCSTsmoke1.primaryColor.b, TireCSTsmoke1.primaryColor.a));
                            mRim[i].SetColor("_SecondaryColor", new Color(TireCSTsmoke1.secondaryColor.r, TireCSTsmoke1.secondaryColor.g, TireCSTsmoke1.secondaryColor.b, TireCSTsmoke1.secondaryColor.a));
                            mRim[i].SetColor("_ReflectColor", new Color(TireCSTsmoke1.reflectionColor.r, TireCSTsmoke1.reflectionColor.g, TireCSTsmoke1.reflectionColor.b, TireCSTsmoke1.reflectionColor.a));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the body: materials whose lower-cased name contains "base" get the color stock of
        /// BodyColors[PrimaryColor]. If the stock lookup returns null, nothing is painted.
        /// </summary>
        private void setTexture(ref GameSession session)
        {
            LorleMex.GamePropertyV0 property = session.Property.ToLastVersion();
            PlayerData playerData = session.GetPlayerData(this.UserId);

            LorleMex.CarV0 Car = null;

            if (CarProperty != null)
                Car = CarProperty.ToLastVersion();
            else if (playerData.Profile.Cars.Length > 0)
                Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            else if (property.Mode == LorleMex.GameMode.Tutorial)
                Car = CarProperty.ToLastVersion();
            else
            {
                return;
            }


            // With no body colors the method returns before any renderer is scanned.
            if (Car == null || Car.BodyColors == null || Car.BodyColors.Count == 0)
                return;

            List<Material> m = new List<Material>();

            Renderer[] rens = carObject.GetComponentsInChildren<Renderer>();

            foreach (Renderer r in rens)
            {
                foreach (Material j in r.materials)
                {
                    if (j.name.ToLower().Contains("base"))
                    {
                        m.Add(j);
                    }
                }
            }
            
            LorleMex.ColorItem skin = Car.BodyColors[Car.PrimaryColor];
            CarColorStock stock = CarColors.getCarColorStock(skin.Key);

            if (stock != null && m != null && m.Count > 0)
            {
                for (int i = 0; i < m.Count; i++)
                {
                    m[i].SetColor("_Color", new Color(stock.primaryColor.r, stock.primaryColor.g, stock.primaryColor.b, stock.primaryColor.a));
                    m[i].SetColor("_SecondaryColor", new Color(stock.secondaryColor.r, stock.secondaryColor.g, stock.secondaryColor.b, stock.secondaryColor.a));

                    // Shaders whose name contains "lod" take the separate LOD reflection color,
                    // and every other shader takes the normal one.
                    if (m[i].shader.name.ToLower().Contains("lod"))
                    {
                        m[i].SetColor("_ReflectColor", new Color(stock.lodReflectionColor.r, stock.lodReflectionColor.g, stock.lodReflectionColor.b, stock.lodReflectionColor.a));
                    }
                    else
                    {
                        m[i].SetColor("_ReflectColor", new Color(stock.reflectionColor.r, stock.reflectionColor.g, stock.reflectionColor.b, stock.reflectionColor.a));
                    }
                }
            }
        }

        /// <summary>
        /// Prefabs that contain a "Projector_Neon" child only get those children enabled and
        /// "projectorShadow" children disabled, with no color applied. In all other cases the
        /// "projectorShadow" object's Projector is recolored with the neon stock of the car's
        /// primary neon color.
        /// </summary>
        private void changeNeon(ref GameSession session)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);

            LorleMex.CarV0 Car = null;
            if (CarProperty != null)
                Car = CarProperty.ToLastVersion();
            else
            {
                if (playerData.Profile.Cars == null || playerData.Profile.Cars.Length == 0)
                {
                    return;
                }
                Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            }

            if (Car == null)
                return;

            Transform _neonProjector = utiles.findChildByName<Transform>(carObject, "Projector_Neon");

            if (_neonProjector != null)
            {
                utiles.enableChildrenByName(carObject.transform, true, "Projector_Neon");
                utiles.enableChildrenByName(carObject.transform, false, "projectorShadow");
            }
            else
            {
                GameObject _neon = utiles.findChildByName(carObject, "projectorShadow");

                if (_neon)
                {
                    if (Car.NeonColorItems == null || Car.NeonColorItems.Count == 0)
                        return;

                    LorleMex.NeonColorItem NeonItem = Car.NeonColorItems[Car.PrimaryNeonColor];

                    CarColorStock CSTneon = CarColors.getNeonColorStocks(NeonItem.Key);
                    
                    // code is modified as we are giving one neon model per car.
                    // modifications has to be made, on the neon of car.
                    Projector _neonProjection = _neon.GetComponent<Projector>();

                    // get the object of neon, apply project directly.
                    if (_neonProjection)
                    {
                        // The projector material is cloned before its color is set, so cars
                        // sharing the same material asset don't recolor each other.
                        Material _materialClone = new Material(_neonProjection.material);

                        _materialClone.CopyPropertiesFromMaterial(_neonProjection.material);
                        // The three-component Color constructor sets alpha to 1, so the neon
                        // stock's alpha is not used.
                        _materialClone.SetColor("_Color", new Color(CSTneon.primaryColor.r, CSTneon.primaryColor.g, CSTneon.primaryColor.b));

                        _neonProjection.material = _materialClone;
                    }

                    Debug.Log("neon found, applying neon: " + NeonItem.Key);
                }
            }
        }

        /// <summary>
        /// Sets the CarVisuals smoke color from the primary smoke item's stock, replacing its RGB
        /// but keeping the current alpha.
        /// </summary>
        private void changeSmoke(ref GameSession session)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);

            LorleMex.CarV0 Car = null;
            if (CarProperty != null)
                Car = CarProperty.ToLastVersion();
            else
            {
                if (playerData.Profile.Cars == null || playerData.Profile.Cars.Length == 0)
                {
                    return;
                }
                Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            }


            if (Car == null)
                return;

            if (Car.SmokeItems == null || Car.SmokeItems.Count == 0)
                return;

            LorleMex.SmokeItem SmokeItem = Car.SmokeItems[Car.PrimarySmoke];
            CarColorStock CSTSmoke = CarColors.getSmokeColorStocks(SmokeItem.Key);

            CarVisuals _carVisual = carObject.GetComponent<CarVisuals>();
            if (_carVisual)
            {
                Color val = _carVisual.smokeColor;
                _carVisual.smokeColor = new Color(CSTSmoke.primaryColor.r, CSTSmoke.primaryColor.g, CSTSmoke.primaryColor.b, val.a);
            }
        }

        public void setBrakeTune(object data)
        {
        }

        /// <summary>
        /// Like the other tune methods, this reads the car from profile Cars[CarIndex] and ignores
        /// CarProperty. It needs the session and carObject that Apply has set.
        /// </summary>
        public void setNeonTune(object data)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);
            LorleMex.CarV0 Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            TunnigDeviceScreen.SetNeonTune(Car, carObject);

        }

        public void setNosTune(object data)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);
            LorleMex.CarV0 Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            TunnigDeviceScreen.SetNosTune(Car, carObject, true);

        }

        /// <summary>
        /// Re-applies the number plate tune from the profile car through the cached session.
        /// </summary>
        public void setNumberPlateTune()
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);
            LorleMex.CarV0 Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            TunnigDeviceScreen.SetNumberPlateTune(Car, carObject);

        }

        public void setSmokeTune(object data)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);
            LorleMex.CarV0 Car = playerData.Profile.Cars[this.CarIndex].ToLastVersion();
            TunnigDeviceScreen.SetSmokeTune(Car, carObject);

        }

        /// <summary>
        /// Places a driver model on the car's "RacerSeatPosition" child and dresses it. The driver
        /// is chosen as in Apply, without the market swap, and the first entry of the game's
        /// OverrideMyDriver list replaces it when present. A category containing "female" selects
        /// the "RacerFemale" prefab, falling back to "Racer" if that prefab is missing.
        /// </summary>
        private void createRacer(ref GameSession session, CarData car)
        {
            LorleMex.GamePropertyV0 property = session.Property.ToLastVersion();

            Transform racerSeat = car.Obj.transform.FindChild("RacerSeatPosition");
            if (racerSeat == null)
            {
                Debug.LogError("Racer seat position not found.");
                return;
            }


            GameObject tem = null;

            PlayerData playerData = session.GetPlayerData(UserId);
            int driverIndex = DriverIndex;
            LorleMex.DriverItemV0 driver = null;

            if (DriverProperty != null)
            {
                driver = DriverProperty.ToLastVersion();
            }
            else
            {
                // Every out-of-range or -1 index ends at GetMeDriverItem, whether or not this is
                // the primary car.
                if (driverIndex == -1 || playerData.Profile.Drivers == null || driverIndex >= playerData.Profile.Drivers.Length)
                {
                    if (CarIndex == playerData.Profile.PrimaryCar)
                    {
                        driver = playerData.Profile.GetMeDriverItem();
                    }
                    else
                    {
                        driver = playerData.Profile.GetMeDriverItem();
                    }
                }
                else
                {
                    driver = playerData.Profile.Drivers[driverIndex].ToLastVersion();
                }
            }

            if (property.OverrideMyDriver != null && property.OverrideMyDriver.Count > 0)
                driver = property.OverrideMyDriver[0].ToLastVersion();

            // The gender test is case-insensitive, so both "FemaleHunter" and "femalehunter" count
            // as female.
            bool isFemaleDriver = driver.category.ToLower().Contains("female");

            string racerfilename = "Racer";

            if (isFemaleDriver)
                racerfilename = "RacerFemale";

            GameObject racerModel = Resources.Load(racerfilename) as GameObject;

            if (racerModel == null)
            {
                Debug.LogError("Cannot find prefab " + racerfilename);
                racerModel = Resources.Load("Racer") as GameObject;
            }

            if (racerModel != null && racerSeat != null)
            {
                tem = Instantiate(racerModel, racerModel.transform.position, racerModel.transform.rotation) as GameObject;
            }

            tem.transform.parent = racerSeat.transform;

            SkinnedMeshRenderer racer = utiles.findChildByName<SkinnedMeshRenderer>(tem, "Group02Low");
            if (racer == null)
            {
                racer = utiles.findChildByName<SkinnedMeshRenderer>(tem, "Femalemodel");
            }

            if (racer)
            {
                // The skinned material is cloned first so the texture and _Gender changes below
                // stay on this driver model.
                racer.material = new Material(racer.material);


                string clothesFileName = driver.category;

                if (driver.category.ToLower().Contains("female"))
                {
                    // The "Female" prefix is removed for the clothes texture, so "FemaleHunter"
                    // loads the same "Hunter" texture as the male model.
                    clothesFileName = driver.category.Replace("Female", string.Empty);
                }

                Texture textr = Resources.Load(clothesFileName, typeof(Texture)) as Texture;

                racer.materials[0].SetTexture("_MainTex", textr);

                if (isFemaleDriver)
                {
                    // _Gender is set to 0 for the female model and 1 for the male model.
                    racer.materials[0].SetFloat("_Gender", 0f);
                }
                else
                {
                    racer.materials[0].SetFloat("_Gender", 1f);
                }
            }
            else
            {
                Debug.LogError("Group02Low is not found");
            }

            // Get materials from template helmet material.
            SkinnedMeshRenderer headGear = utiles.findChildByName<SkinnedMeshRenderer>(tem, "lowhelmet01");

            // Helmet color and badge are set only for profile drivers (DriverIndex not -1). Each
            // listed category and its Female variant share one fixed color; any other category
            // keeps the helmet material's current color.
            if (headGear != null && driverIndex != -1)
            {
                Color headGearColor = headGear.materials[0].GetColor("_Color");

                if (driver.category == "Sniper" || driver.category == "FemaleSniper")
                {
                    headGearColor = new Color(0.5882353f, 0.5882353f, 0.5882353f);
                }
                else if (driver.category == "Hunter" || driver.category == "FemaleHunter")
                {
                    headGearColor = new Color(0.7294118f, 0.08627451f, 0.08627451f);
                }
                else if (driver.category == "Venom" || driver.category == "FemaleVenom")
                {
                    headGearColor = new Color(0.427451f, 0.7294118f, 0.08627451f);
                }
                else if (driver.category == "Scorpion" || driver.category == "FemaleScorpion")
                {
                    headGearColor = new Color(0.7294118f, 0.5450981f, 0.08627451f);
                }
                else if (driver.category == "Wolfpack" || driver.category == "FemaleWolfpack")
                {
                    headGearColor = new Color(0.08627451f, 0.4117647f, 0.7294118f);
                }

                headGear.materials[0].SetColor("_Color", headGearColor);
            }

            SkinnedMeshRenderer shirt = utiles.findChildByName<SkinnedMeshRenderer>(tem, "LevelBadgeLow");

            if (shirt != null && driverIndex != -1)
            {
                // The badge texture name comes from the level, so level 3 loads "badge_3"; if that
                // texture is missing, the badge keeps its material.
                Texture textr = Resources.Load("badge_" + driver.level.ToString(), typeof(Texture)) as Texture;

                if (textr)
                    shirt.materials[0].SetTexture("_MainTex", textr);
            }


            // After parenting to the seat, the prefab's own world position, rotation and scale are
            // reused as the local offsets from the seat.
            tem.transform.localPosition = racerModel.transform.position;
            tem.transform.localRotation = racerModel.transform.rotation;
            tem.transform.localScale = racerModel.transform.localScale;

            // The driver object and its PrepareRacer component are stored on the CarData for later
            // use.
            car.driverObj = tem;
            car.prepRacer = tem.GetComponent<PrepareRacer>();

        }

        /// <summary>
        /// Builds the plate code from the car, or from the profile country code plus the app name
        /// when the car has none. The code is mapped to a country, and that country's plate prefab
        /// is instantiated under both the "NumplateBW" and "NumplateFW" children.
        /// </summary>
        private void createNumberPlate(GameObject carObj, LorleMex.CarV0 Car)
        {
            var code = string.Empty;
            var country = string.Empty;
            try
            {
                code = Car.NumberPlate;
                if (string.IsNullOrEmpty(code))
                    code = WizardManager.Current.Profile.CountryCode + "_" + Config.AppName;

                country = LorleMex.GameRules.NumberPlateCode(code);
                // Single throws unless exactly one plate entry matches the country; the catch
                // below turns this into a logged error and no plates.
                var plate = Resources.Load(LorleMex.GameRules.NUMBERPLATES.Single(n => n.Code == country).InGamePrefab) as GameObject;

                // If either mount point is missing, the method returns before any plate is
                // instantiated, so a car gets both plates or none.
                Transform backTeplate = utiles.findChildByName<Transform>(carObj, "NumplateBW");
                if (backTeplate == null)
                    return;

                Transform fakFrontTemplate = utiles.findChildByName<Transform>(carObj, "NumplateFW");
                if (fakFrontTemplate == null)
                    return;

                // Each plate is reset to zero local position, identity rotation and unit scale, so
                // it takes its placement from the mount.
                GameObject p = Instantiate(plate) as GameObject;
                p.transform.parent = backTeplate;
                p.transform.localPosition = Vector3.zero;
                p.transform.localRotation = Quaternion.identity;
                p.transform.localScale = Vector3.one;

                NumberPlateSelect plateSelect = p.GetComponent<NumberPlateSelect>();
                plateSelect.SetupNumber(code);


                p = Instantiate(plate) as GameObject;
                p.transform.parent = fakFrontTemplate;
                p.transform.localPosition = Vector3.zero;
                p.transform.localRotation = Quaternion.identity;
                p.transform.localScale = Vector3.one;

                plateSelect = p.GetComponent<NumberPlateSelect>();
                plateSelect.SetupNumber(code);
            }
            catch (System.Exception e)
            {
                Debug.LogError("error in create number plate number = " + code + " , country = " + country + "  : " + e.Message);
            }
        }

    }
}
