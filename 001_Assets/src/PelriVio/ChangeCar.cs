/*
 * Replaces one of a player's cars in a running session with a freshly built object and rebuilds
 * everything attached to the old one. Apply first resolves the car's properties from CarProperty
 * or, when that is null, from the profile's Cars[CarIndex]. It then swaps the object while keeping
 * its transform and velocities, and paints it through the private helpers, which read the
 * carObject field that Apply sets before calling them. After that it fills the session's CarData
 * entry, drivers and racer figure, and for the main player's main car it rewires speedometer,
 * input and camera. CarIndexOfSession indexes the session's CarsData list, while CarIndex indexes
 * the profile's Cars array.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ProtoBuf;
using System.Linq;
using LorleMex;
 
namespace PelriVio
{
    /// <summary>
    /// change car game action
    /// </summary>
    [ProtoContract]
    public class ChangeCar : GameAction
    { 

        /// <summary>
        /// game player Id
        /// </summary>
        [ProtoMember(1)]
        public string UserId;
        /// <summary>
        ///  car index in session
        /// </summary>
        [ProtoMember(2)]
        public int CarIndexOfSession;
        /// <summary>
        /// Index into the profile's Cars array, used only when CarProperty is null; it also gives
        /// the new object its "Car_" + CarIndex name.
        /// </summary>
        [ProtoMember(3)]
        public int CarIndex;
        
        /// <summary>
        /// When set, this overrides the profile car, and every helper below applies the same null
        /// check so all of them style the same car.
        /// </summary>
        [ProtoMember(4)]
        public Car CarProperty;

        /// <summary>
        /// car game object
        /// </summary>
        public GameObject CarObject
        {
            // Holds null until Apply reaches the instantiation step, and also after an early
            // return.
            get
            {
                return carObject;
            }
        }
        
        
        /// <summary>
        /// car game object
        /// </summary>
        private GameObject carObject;
        
        /// <summary>
        /// The parameterless constructor lets protobuf-net create the action before filling the
        /// ProtoMember fields.
        /// </summary>
        public ChangeCar()
        {
        }
        
        /// <summary>
        /// Apply the specified game session.
        /// </summary>
        /// <param name='session'>
        /// game session
        /// </param>
        public override void Apply(ref GameSession session)
        { 
            // Converted to the latest version once here; only Mode is read from it later, to
            // decide whether remote drivers are replaced from the market.
            var property = session.Property.ToLastVersion();
            
            PlayerData playerData = session.GetPlayerData(this.UserId);
            // Returning here happens before anything is destroyed, so an unknown UserId leaves the
            // old car untouched.
            if (playerData == null)
            {
                Debug.LogError("Can not find garage " + this.UserId);
                return;
            }

            CarV0 cp = null;
            if (CarProperty != null)
                cp = CarProperty.ToLastVersion();
            else
            {
                // Only this fallback path needs the bound check. For example, with 3 profile cars,
                // CarIndex 3 logs and returns while the old car is still in place.
                if (CarIndex >= playerData.Profile.Cars.Length)
                {
                    Debug.LogError("Car out of index " + CarIndex + " for garage " + playerData.Profile.Name);
                    return;
                }
                cp = playerData.Profile.Cars[CarIndex].ToLastVersion();
                if (cp == null)
                {
                    Debug.LogError("null Car for garage " + this.UserId + " car index is " + this.CarIndex);
                    return;
                }
            }

            // The existing session entry is reused, so fields this method never assigns, such as
            // driverSession and sound, still come from the old car.
            CarData carData = playerData.CarsData[CarIndexOfSession];
            //save new transform after reset the car 
            Vector3 position = carData.Obj.transform.position;
            // Rotation and both velocities are read before Destroy so that the replacement
            // continues with the motion the old car had.
            Quaternion rotation = carData.Obj.transform.rotation;
            Vector3 velocity = carData.Obj.rigidbody.velocity;
            Vector3 angularVelocity = carData.Obj.rigidbody.angularVelocity;
            //destroy car
            MonoBehaviour.Destroy(carData.Obj);
            //create new car
            var pre = (GameObject)Resources.Load(cp.Model);
            // The prefab path comes from the car's Model. carObject must be assigned here because
            // setTexture, setTireColor, changeNeon and changeSmoke all read the field.
            carObject = (GameObject)MonoBehaviour.Instantiate(pre, position, rotation);
            //restore velocity after creatiogn
            carObject.rigidbody.velocity = velocity;
            carObject.rigidbody.angularVelocity = angularVelocity;


            // The player root is looked up by the path "players/<profile name>". When it is
            // missing the error is logged and the car stays at the scene root.
            GameObject carPlayer = GameObject.Find("players/" + playerData.Profile.Name);
            if (carPlayer == null)
            {
                Debug.LogError("playerObj is null ");
            }
            else
            {
                carObject.transform.parent = carPlayer.transform;
            }
            //name it again so other parts of code can find it
            carObject.name = "Car_" + CarIndex;
            // Each helper resolves the player and the car property again and returns early when
            // the relevant list is empty, so a missing option leaves the prefab's look.
            setTexture(ref session);
            setTireColor(ref session);
            changeNeon(ref session);
            changeSmoke(ref session);
            //create number plate
            createNumberPlate(carObject, cp);
            
            //apply replay RecordCarData
            RecordCarData recCarData = carObject.AddComponent<RecordCarData>();
            // Records four samples per second. carIndex is the session index, the same index
            // AddSample uses to reach CarsData[CarIndex].
            recCarData.SamplePerSecond = 4;
            recCarData.userId = playerData.Profile.Name;
            recCarData.carIndex = CarIndexOfSession;
            // When present, the follow-cone component starts disabled and takes its team id from
            // the user's position in the session.
            FollowCone followCone = carObject.GetComponent<FollowCone>();
            //power team mode has not follow cone
            if (followCone != null)
            {
                followCone.enabled = false;
                int t = session.GetIndexOf(this.UserId);
                followCone.teamId = t;
            }
            //apply car data
            CarOwner carOwner = carObject.AddComponent<CarOwner>();
            
            //data in session
            carOwner.SetData(playerData.Profile.Name, CarIndexOfSession);
            
            //data in profile
            carOwner.CarModelName = cp.Model;
            carOwner.CarReadableName = cp.ReadableName;
            // From here the session entry is pointed at the new object and the version-resolved
            // car, keeping both the session index and the profile index.
            CarData newData = carData;
            newData.player = playerData;
            newData.Index = CarIndexOfSession;
            newData.IndexInProfile = CarIndex;
            newData.car = cp;
            
            newData.Obj = carObject;
            //find main components
            newData.carControl = carObject.GetComponent<CarControl>();
            newData.carVisual = carObject.GetComponent<CarVisuals>();
            newData.carSettings = carObject.GetComponent<CarSettings>();
            newData.ai = carObject.GetComponent<AI4EdyVehiclePhysics>();
            newData.fc = followCone;
            //backup
            CarSound2 newSound = carObject.GetComponent<CarSound2>();
            // Sound state moves to the new CarSound2 only when both the old and new components
            // exist; otherwise newData.sound is left as it was.
            if (newData.sound != null && newSound != null)
            {
                newSound.state = newData.sound.state;
                newData.sound= newSound;
            }
            newData.owner = carObject.GetComponent<CarOwner>();
            
            //apply driver
            PlayerData p =  session.GetPlayerData(UserId);
            // The driver index comes from the session's driver assignment, and -1 means none. In
            // that case the AI and follow-cone are switched off and no driver stats are copied.
            int driverIndex = carData.driverSession.Index;
            
            if (driverIndex == -1)
            {
                if (newData.fc != null)
                    newData.fc.enabled = false;
                newData.ai.enabled = false;
                //driver not found
            }
            else
            {
                DriverItemV0 driver = p.Profile.Drivers[driverIndex].ToLastVersion();
                // For players other than the main one, in these five modes, the profile driver is
                // swapped for the market item keyed "category_level". For example, category "B" at
                // level 2 gives "B_2"; if the lookup fails, the profile driver is kept.
                if (session.MainPlayer != playerData)
                {
                    //power mode does not use normal garages
                    if (property.Mode == GameMode.Career
                        || property.Mode == GameMode.Sponsor
                        || property.Mode == GameMode.DailyEvent
                        || property.Mode == GameMode.CalendarEvent
                        || property.Mode == GameMode.Mystery)
                    {
                        string against = driver.category + "_" + driver.level;
                        var data = WizardManager.Current.Profile.MarketPlace.GetItem(against);
                        if (data == null)
                            Debug.LogError("Can not find driver " + against + " in market ");
                        else
                        {
                            driver = (DriverItemV0) data.Data;
                        }
                    }
                }
                newData.driver = driver;
    
    
                // Driver stats are stored as doubles or other numeric types and are cast to float
                // for the AI and follow-cone fields.
                newData.ai.AI.driverAccuracy = (float)(driver.accuracy);
                if (newData.fc != null)
                {
                    newData.fc.maxConeDist = (float)(driver.distance);
                    newData.fc.AttackEnemyMinDist = (float)(driver.AttackEnemyMinDist);
                    newData.fc.TeamMateChance = (float)(driver.TeamMateChance);
                    newData.fc.EnemyChance = (float)(driver.EnemyChance);
                    newData.fc.AISpeed = (float)(driver.AISpeed);
                }
            }
            // Runs after the driver and components are set, because the racer figure is built from
            // car.Obj and car.driverSession.
            createRacer(ref session, newData);
            // Only the main player's main car gets the speedometer, input, camera, smoke and fuel
            // hookups below; other cars skip straight to the boost setup.
            if (playerData.MainCar == newData && playerData == session.MainPlayer)
            {
                //apply speedometer pointer
                var speedo = (SpeedoPointer) UnityEngine.Object.FindObjectOfType(typeof (SpeedoPointer));
                if (speedo)
                {
                    speedo.enabled = true;
                    speedo.Car = newData.Obj;
                }

                
                //apply rlInput
                
                session.rlInput.CarObject = newData.Obj;
                //apply camear
                CarMain cm = (CarMain)UnityEngine.Object.FindObjectOfType(typeof(CarMain));
                // Slot 0 of the camera controller is replaced with the new CarControl, then it is
                // disabled and selected again so the camera picks up the new object.
                cm.Cars[0] = newData.carControl;
                cm.DisableCar(cm.Cars[0]);
                cm.SelectCar(cm.Cars[0]);
                session.rlInput.CarObject = newData.Obj;
                session.camLookAt.pos = newData.Obj.transform;
                // Unity's object truth test also treats a destroyed cone as absent, so the look-at
                // target is left as it was in that case.
                if (session.LastSpawnedCone)
                {
                    session.camLookAt.target = session.LastSpawnedCone.transform;
                }

                //apply skid smoke
                GameObject skidsmoke = GameObject.Find("SkidSmoke");
                // Skid smoke is shown with a fixed 4 by 4 texture sheet and without colour
                // animation; either component may be missing.
                if (skidsmoke != null)
                {
                    ParticleAnimator pAnim = skidsmoke.GetComponent<ParticleAnimator>();
                    if (pAnim != null)
                    {
                        pAnim.doesAnimateColor = false;
                    }
                    ParticleRenderer pRendر = skidsmoke.GetComponent<ParticleRenderer>();
                    if (pRendر != null)
                    {
                        pRendر.uvAnimationXTile = 4;
                        pRendر.uvAnimationYTile = 4;
                    }
                }
                //apply preferences
                if (session.profile.SpecialFuel > 0)
                {
                    // Setting all six boost flags on cp affects both the nitro value computed
                    // below and the tuning applied by SetTune.
                    cp.BoostBrake = true;
                    cp.BoostEngine = true;
                    cp.BoostExhaust = true;
                    cp.BoostTransmission = true;
                    cp.BoostNos = true;
                    cp.BoostWheel = true;
                }
                else
                {
                    cp.BoostBrake = false;
                    cp.BoostEngine = false;
                    cp.BoostExhaust = false;
                    cp.BoostTransmission = false;
                    cp.BoostNos = false;
                    cp.BoostWheel = false;
                }
            }
            //apply boost value from nos
            Booster boost = carObject.GetComponent<Booster>();
            if (boost == null)
                boost = carObject.AddComponent<Booster>();
            
            // The nitro strength scales with the car's nos level, and BoostNos adds a flat bonus.
            // For example, if nosVal were 2 and PrimaryNos 3, value is 6 plus nosBoost when
            // BoostNos is set.
            float value = TunningValues.nosVal * cp.PrimaryNos;
            if (cp.BoostNos)
                value += TunningValues.nosBoost;
            // boost cannot be null at this point, because a missing Booster was added just above.
            if (boost != null)
            {
                boost.boostAirDrag = value;
            }
            //update tunning
            TunnigDeviceScreen.SetTune(cp, carObject);



            // Both loaders take the AI physics component of the new object, so they must run after
            // instantiation and would need a car that has one.
            CarInputParamsData.LoadInputData(carObject.GetComponent<AI4EdyVehiclePhysics>());
            AIDriversBehaviorsData.LoadDriversData(carObject.GetComponent<AI4EdyVehiclePhysics>());


            if (session.IsReplay)
            {
                // In replay the physics component is told not to apply input.
                newData.ai.applyInput = false;
            }
            // Volume control is added to the child sources named "Engine" and "Skid" only when it
            // is missing, so a prefab that already has one is not given a second.
            AudioSource engineSound = utiles.findChildByName<AudioSource>(carObject, "Engine");
            if(engineSound != null)
            {
                if(null == engineSound.gameObject.GetComponent<ControlAudioVolumeJava>())
                {
                    ControlAudioVolumeJava audioVol = engineSound.gameObject.AddComponent<ControlAudioVolumeJava>();
                    audioVol.updateType = UpdateType.manual;
                    audioVol.enabled = true;
                }
            }
            AudioSource skidSound = utiles.findChildByName<AudioSource>(carObject, "Skid");
            if(skidSound != null)
            {
                if(null == skidSound.gameObject.GetComponent<ControlAudioVolumeJava>())
                {
                    ControlAudioVolumeJava audioVol = skidSound.gameObject.AddComponent<ControlAudioVolumeJava>();
                    audioVol.updateType = UpdateType.manual;
                    audioVol.enabled = true;
                }
            }
        }
        
        /// <summary>
        /// Colours all four wheels from the catalogue entry named by the primary tire colour,
        /// writing primary, secondary and reflection colour into the first material of each wheel
        /// mesh.
        /// </summary>
        private void setTireColor(ref GameSession session)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);
            if (playerData.Profile.Cars.Length == 0)
            {
                //no cars for this player
                return;
            }
            var cp = CarProperty != null ? CarProperty.ToLastVersion() : playerData.Profile.Cars[CarIndex].ToLastVersion();
            if (cp == null || cp.TireColors == null || cp.TireColors.Count == 0)
            {
                //no cars for this player
                return;
            }
            // PrimaryTireColor is used as an index into TireColors. A null entry, or a catalogue
            // miss at the next step, returns with the prefab colours left in place.
            TireColorItem colorItem = cp.TireColors[cp.PrimaryTireColor];
            if (colorItem == null)
            {
                return;
            }
            //from the color catalogue
            CarColorStock2 carCol = CarColors.getCarColorStock2(colorItem.ColorName);
            if (carCol == null)
            {
                return;
            }
            // The colours are written only when the new object has CarVisuals.
            CarVisuals carVisuals = carObject.GetComponent<CarVisuals>();
            if(carVisuals != null)
            {
                carVisuals.MeshFL.renderer.materials[0].SetColor("_Color", new Color(carCol.primaryColor.r, carCol.primaryColor.g, carCol.primaryColor.b, carCol.primaryColor.a));
                carVisuals.MeshFL.renderer.materials[0].SetColor("_SecondaryColor", new Color(carCol.secondaryColor.r, carCol.secondaryColor.g, carCol.secondaryColor.b, carCol.secondaryColor.a));
                carVisuals.MeshFL.renderer.materials[0].SetColor("_ReflectColor", new Color(carCol.reflectionColor.r, carCol.reflectionColor.g, carCol.reflectionColor.b, carCol.reflectionColor.a));
                carVisuals.MeshFR.renderer.materials[0].SetColor("_Color", new Color(carCol.primaryColor.r, carCol.primaryColor.g, carCol.primaryColor.b, carCol.primaryColor.a));
                carVisuals.MeshFR.renderer.materials[0].SetColor("_SecondaryColor", new Color(carCol.secondaryColor.r, carCol.secondaryColor.g, carCol.secondaryColor.b, carCol.secondaryColor.a));
                carVisuals.MeshFR.renderer.materials[0].SetColor("_ReflectColor", new Color(carCol.reflectionColor.r, carCol.reflectionColor.g, carCol.reflectionColor.b, carCol.reflectionColor.a));
                carVisuals.MeshRL.renderer.materials[0].SetColor("_Color", new Color(carCol.primaryColor.r, carCol.primaryColor.g, carCol.primaryColor.b, carCol.primaryColor.a));
                carVisuals.MeshRL.renderer.materials[0].SetColor("_SecondaryColor", new Color(carCol.secondaryColor.r, carCol.secondaryColor.g, carCol.secondaryColor.b, carCol.secondaryColor.a));
                carVisuals.MeshRL.renderer.materials[0].SetColor("_ReflectColor", new Color(carCol.reflectionColor.r, carCol.reflectionColor.g, carCol.reflectionColor.b, carCol.reflectionColor.a));
                carVisuals.MeshRR.renderer.materials[0].SetColor("_Color", new Color(carCol.primaryColor.r, carCol.primaryColor.g, carCol.primaryColor.b, carCol.primaryColor.a));
                carVisuals.MeshRR.renderer.materials[0].SetColor("_SecondaryColor", new Color(carCol.secondaryColor.r, carCol.secondaryColor.g, carCol.secondaryColor.b, carCol.secondaryColor.a));
                carVisuals.MeshRR.renderer.materials[0].SetColor("_ReflectColor", new Color(carCol.reflectionColor.r, carCol.reflectionColor.g, carCol.reflectionColor.b, carCol.reflectionColor.a));
            }
        }

        /// <summary>
        /// Paints the body by collecting every material on any child renderer whose name contains
        /// "base", ignoring case, and giving each one the three catalogue colours.
        /// </summary>
        private void setTexture(ref GameSession session)
        {
            PlayerData playerData = session.GetPlayerData(this.UserId);
            if (playerData.Profile.Cars.Length == 0)
            {
                //no cars for this player
                return;
            }
            var cp = CarProperty != null ? CarProperty.ToLastVersion() : playerData.Profile.Cars[CarIndex].ToLastVersion();
            if (cp == null || cp.BodyColors== null || cp.BodyColors.Count == 0)
            {
                //no cars for this player
                return;
            }
            List<Material> materials = new List<Material>();
            var renders = carObject.GetComponentsInChildren<Renderer>();
            foreach (var r in renders)
            {
                foreach (var m in r.materials)
                {
                    // For example, a material named "CarBase_Paint" matches because the check runs
                    // on the lowercased name.
                    if (m.name.ToLower().Contains("base"))
                    {
                        materials.Add(m);
                    }
                }
            }
            //apply color details
            ColorItem colorItem = cp.BodyColors[cp.PrimaryColor];
            // The colour is looked up by the key of the primary body colour. When the catalogue
            // has no entry, the body keeps its prefab colours.
            CarColorStock carCol = CarColors.getCarColorStock(colorItem.Key);
            if (carCol != null)
            {
                if (materials != null && materials.Count > 0)
                {

                    for(int s=0; s<materials.Count; s++)
                    {
                        materials[s].SetColor("_Color", new Color(carCol.primaryColor.r, carCol.primaryColor.g, carCol.primaryColor.b, carCol.primaryColor.a));
                        materials[s].SetColor("_SecondaryColor", new Color(carCol.secondaryColor.r, carCol.secondaryColor.g, carCol.secondaryColor.b, carCol.secondaryColor.a));
                        materials[s].SetColor("_ReflectColor", new Color(carCol.reflectionColor.r, carCol.reflectionColor.g, carCol.reflectionColor.b, carCol.reflectionColor.a));
                    }
                }
            }
        }
        
        /// <summary>
        /// changes the neon "projector" object color and added texture to the material
        /// </summary>
        private void changeNeon(ref GameSession session)
        {
            // Tints the child projector named "projectorNeon" with the primary neon colour from
            // the neon catalogue.
            PlayerData playerData = session.GetPlayerData(this.UserId);
            if (playerData.Profile.Cars.Length == 0)
            {
                //no cars for this player
                return;
            }
            var cp = CarProperty != null ? CarProperty.ToLastVersion() : playerData.Profile.Cars[CarIndex].ToLastVersion();
            if (cp == null || cp.NeonColorItems == null || cp.NeonColorItems.Count == 0)
            {
                //no cars for this player
                return;
            }
            //we want to change the neon color as well
            GameObject neonProjector = utiles.findChildByName(carObject, "projectorNeon");
            if(neonProjector)
            {
                NeonColorItem projectorColor = cp.NeonColorItems[cp.PrimaryNeonColor];
                CarColorStock neonCol = CarColors.getNeonColorStocks(projectorColor.Key);
                Projector neonProj = neonProjector.GetComponent<UnityEngine.Projector>();
                if(neonProj)
                {
                    //assign neon color
                    neonProj.material.SetColor("_Color", new Color(neonCol.primaryColor.r, neonCol.primaryColor.g, neonCol.primaryColor.b));
                }   
                Debug.Log("neon found, applying neon: " + projectorColor.Key);
            }
        }
        /// <summary>
        /// changes the smoke of tire color
        /// </summary>
        private void changeSmoke(ref GameSession session)
        {
            // Sets the tire smoke colour from the smoke catalogue entry of the primary smoke item.
            PlayerData playerData = session.GetPlayerData(this.UserId);
            if (playerData.Profile.Cars.Length == 0)
            {
                //no cars for this player
                return;
            }
            var cp = CarProperty != null ? CarProperty.ToLastVersion() : playerData.Profile.Cars[CarIndex].ToLastVersion();
            if (cp == null || cp.SmokeItems == null || cp.SmokeItems.Count == 0)
            {
                //no cars for this player
                return;
            }
            SmokeItem smokeItem = cp.SmokeItems[cp.PrimarySmoke];
            CarColorStock smokeCol = CarColors.getSmokeColorStocks(smokeItem.Key);
            CarVisuals trailC = carObject.GetComponent<CarVisuals>();
            if(trailC)
            {
                Color old = trailC.smokeColor;
                // Only the RGB channels change; the prefab's smoke alpha is carried over.
                trailC.smokeColor = new Color(smokeCol.primaryColor.r, smokeCol.primaryColor.g, smokeCol.primaryColor.b, old.a);
            }
        }
        
        /// <summary>
        /// Builds the driver figure inside the car's seat child and stores it, with its
        /// PrepareRacer component, on the CarData.
        /// </summary>
        private void createRacer(ref GameSession session, CarData car)
        {
            var property = session.Property.ToLastVersion();
            // The seat is searched among the car's direct children; without it the car gets no
            // racer and driverObj stays unchanged.
            Transform racerSeatPosition = car.Obj.transform.FindChild("RacerSeatPosition");
            if (racerSeatPosition == null)
            {
                Debug.LogError("Racer seat position not found.");
                return;
            }
            
            GameObject myRacer = null;
            PlayerData playerData = session.GetPlayerData(this.UserId);


            // A missing driver is written back as index 0 on the session data, so the figure uses
            // the profile's first driver even though Apply left the AI disabled.
            if (car.driverSession.Index == -1)
            {
                Debug.LogError("DriverIndex is -1  please fix your team then play the game");
                car.driverSession.Index = 0;
            }
            DriverItemV0 currentDriver = playerData.Profile.Drivers[car.driverSession.Index].ToLastVersion();
            //power mode uses all cars except the garage cars
            if (property.OverrideMyDriver != null && property.OverrideMyDriver.Count > 0)
            {
                currentDriver =property.OverrideMyDriver[0].ToLastVersion();
            }
            


            string prFileName = "Racer";
            GameObject racerObj = (GameObject)Resources.Load(prFileName);
            if (racerObj == null)
            {
                Debug.LogError("Cannot find prefab " + prFileName);
                racerObj = (GameObject)Resources.Load("Racer");
            }
            if (racerObj != null && racerSeatPosition != null)
            {
                myRacer = (GameObject)MonoBehaviour.Instantiate(racerObj, racerObj.transform.position, racerObj.transform.rotation);
            }
            myRacer.transform.parent = racerSeatPosition.transform;
            SkinnedMeshRenderer skinMesh = utiles.findChildByName<SkinnedMeshRenderer>(myRacer, "body");
            if (skinMesh)
            {
                skinMesh.material = new Material(skinMesh.material);
                // The body texture path is built from category, a literal "0" and level plus one.
                // For example, category "A" at level 0 gives "Body/A01".
                skinMesh.material.mainTexture = (Texture2D)Resources.Load("Body/" + currentDriver.category + "0" + (currentDriver.level + 1), typeof(Texture2D));
            }
            //make sure transformations are reset again
            myRacer.transform.localPosition = racerObj.transform.position;
            myRacer.transform.localRotation = racerObj.transform.rotation;
            myRacer.transform.localScale = racerObj.transform.localScale;

            //apply driver
            car.driverObj = myRacer;
            car.prepRacer = myRacer.GetComponent<PrepareRacer>();
            
        }
        
        /// <summary>
        /// create number plate
        /// </summary>
        private void createNumberPlate(GameObject carObj, LorleMex.CarV0 Car)
        {
            //create number plate at all positions
            string numbplatecode = Car.NumberPlate;
            // An empty plate number falls back to the profile's country code followed by a fixed
            // suffix.
            if (string.IsNullOrEmpty(numbplatecode))
            {
                numbplatecode = WizardManager.Current.Profile.CountryCode+ "_telvabex";
            }
            // Single throws when no plate, or more than one plate, in NUMBERPLATES has the derived
            // code.
            string code = LorleMex.GameRules.NumberPlateCode(numbplatecode);
            
            //get model by code
            var numplateObj = (GameObject)Resources.Load(
                GameRules.NUMBERPLATES.Single(n => n.Code == code).InGamePrefab);

            var numBackSlot = utiles.findChildByName<Transform>(carObj, "NumplateBW");

            // Both slots are required; if either the back or the front slot is missing, no plate
            // is created on the car.
            if (numBackSlot == null)
            {
                return;
            }

            Transform numFrontSlot = utiles.findChildByName<Transform>(carObj, "NumplateFW");

            if (numFrontSlot == null)
            {
                return;
            }
            // Each copy is reset to zero position, identity rotation and unit scale under its
            // slot, so it takes on the slot's placement.
            GameObject new_obj = UnityEngine.Object.Instantiate(numplateObj) as GameObject;
            new_obj.transform.parent = numBackSlot;
            new_obj.transform.localPosition = Vector3.zero;
            new_obj.transform.localRotation = Quaternion.identity;
            new_obj.transform.localScale = Vector3.one;
            var cNumPlate = new_obj.GetComponent<NumberPlateSelect>();
            cNumPlate.SetupNumber(numbplatecode);
            
            new_obj = UnityEngine.Object.Instantiate(numplateObj) as GameObject;
            new_obj.transform.parent = numFrontSlot;
            new_obj.transform.localPosition = Vector3.zero;
            new_obj.transform.localRotation = Quaternion.identity;
            new_obj.transform.localScale = Vector3.one;
            cNumPlate = new_obj.GetComponent<NumberPlateSelect>();
            cNumPlate.SetupNumber(numbplatecode);
        }
    }
}
