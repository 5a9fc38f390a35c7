/*
 * Data containers that track players and their cars during a session. Each `PlayerData` owns a
 * list of `CarData`, one of which may be its `MainCar`. The `Snapshot` properties copy these into
 * snapshot records, with each player snapshot built from its cars' snapshots. The CPI methods sum
 * car and driver values over a player's cars. The serialization class has no behaviour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LorleMex;

namespace PelriVio {
	public class GameSerialization {
		public GameSerialization() {
		}
		
		public static void PrepareSerialization() {
		}
	}
	
	public class PlayerSample {
		public float Time;
		public Vector3 Position;
		public Quaternion Rotation;
		public float Steering;
		public float Throttle;
		public float Brake;
		public float HandBreak;
	}
	
	// (removed duplicate delegate, see PlayFabDecl.cs)
	public class DriverData {
		public int Index = 0; //this is the sample number inSampleDatas that start this driver
	}
	
	public class CarData {
		//0
		public GameObject Obj;
		public PlayerData player;
		
		//3
		public int IndexInProfile;
		public int Index;
		
		//6
		public CarV0 car;
		public DriverItemV0 driver;
		
		//9
		public GameObject driverObj;
		public PrepareRacer prepRacer;
		
		//12
		public Upgrade upgrade;
		public HandbrankeSlip handBrake;
		public float cpi;
		
		//15
		public DriverData driverSession = new DriverData();
		
		public Booster booster;
		public int boostCountOfLastCone = 0;
		public int boostCount = 0;
		
		public event OnEventHandler OnCarBoost;
		public event OnEventHandler OnCarCancelBoost;
		
		//20
		public int CollectedPole = 0;
		public List<CollectConeData> ConeCollected = new List<CollectConeData>();
		public float DistanceFromCone;
		public float DistanceToEnd;
		public PlayerScore playerScore;
		
		//25
		public CarVisuals carVisual;
		public CarControl carControl;
		public CarCameras carCameras;
		public ConeCamera coneCamera;
		public CarSettings carSettings;
		
		//30
		public AI4EdyVehiclePhysics ai;
		public bool AIEnabled = false;
		public bool EnableControl;
		public FollowCone fc;
		
		/// <summary>
		/// Fixed buffer of 20 states, allocated with every car.
		/// </summary>
		public State[] bufferedState = new State[20];
		public CarSound2 sound;
		public CarOwner owner;
		public bool sendVel = true;
		public int timestampCount;
		public double lastReceiveTime;
		public Vector3 freezPos;
		public Quaternion freezRot;
		public bool eliminated = false;
		public float eliminatedAt = 9999f;
		public bool Freez = false;
        public UILabel ConeCountLabel;

		/// <summary>
		/// Counts cones collected strictly before `time`; with collection times 1, 2 and 3 and a
		/// `time` of 2, it returns 1.
		/// </summary>
		public int GetCollectedConeBefore(float time) {
			int c = 0;
			for(int i=0; i<ConeCollected.Count; i++)
				if(ConeCollected[i].time < time)
					c++;
			return c;
		}
		
		/// <summary>
		/// Raises the boost event only when a handler is attached, passing `data` through
		/// unchanged.
		/// </summary>
		public void OnCarBoostFire(object data) {
			if(OnCarBoost != null)
				OnCarBoost(data);
		}
		
		public void OnCarCancelBoostFire(object data) {
			if(OnCarCancelBoost != null)
				OnCarCancelBoost(data);
		}
		
		public CarDataSnapshot Snapshot {
			get {
				// Needs `player` and `player.Profile` to be set. The cone list is copied into a
				// new array.
				return new CarDataSnapshot {
					UserId = player.Profile.Name,
					ConeCollected = ConeCollected.ToArray(),
					DistanceFromCone = DistanceFromCone,
					DistanceToEnd = DistanceToEnd,
					CollectedPole = CollectedPole,
					Eliminated = eliminated,
					EliminatedAt = eliminatedAt
				};
			}
		}
	}

	public class PlayerData {
		public SnapshotV0 Profile;
		public byte Index;
		public CarData MainCar;
		public List<CarData> CarsData = new List<CarData>();
		/// <summary>
		/// Holds -1 until set.
		/// </summary>
		public int CurrentCarIndex = -1;
		public float Score;
		public NetworkPlayer NetworkPlayerOwner;
		
		public Player player;
		
		public float Time;
		public List<CollectConeData> ConeCollected = new List<CollectConeData>();
		public double InterpolationBackTime = 0.2;
		public double ExtrapolationLimit = 0.5;
		
		public bool Freez = false;
		public int UsedSpecialFuel = 0;
		public int BoughtNitro = 0;
		public int UsedNitro = 0;
        public bool GuiPhotoIsSeted = false;
        public List<Achievement> Achievements = new List<Achievement>();

        public event OnEventHandler OnPlayerTimeChanged;

		/// <summary>
		/// Uses the same strict-earlier count as the car version, but over the cones recorded on
		/// the player.
		/// </summary>
		public int GetCollectedConeBefore(float time) {
			int c = 0;
			for(int i=0; i<ConeCollected.Count; i++)
				if(ConeCollected[i].time < time)
					c++;
			return c;
		}
		
		public bool NotAllEliminated {
			get {
				// True as soon as any car is not eliminated; a player with no cars yields false.
				foreach(CarData cd in CarsData) {
					if(!cd.eliminated)
						return true;
				}
				return false;
			}
		}
		
		public CarData GetBestUnEliminatedCar() {
			int ci = -1;
			for(int i=0; i<CarsData.Count; i++) {
				if(!CarsData[i].eliminated) {
					// Keeps the car with the most collected cones among the cars that are not
					// eliminated, and a tie keeps the earlier car. With counts 3 (eliminated), 2,
					// 4 and 4, it returns index 2; with no such car it returns null.
					if(ci == -1) {
						ci = i;
					} else {
						if(CarsData[ci].ConeCollected.Count < CarsData[i].ConeCollected.Count) {
							ci = i;
						}
					}
				}
			}
			if(ci == -1)
				return null;
			return CarsData[ci];
		}
		
		public void OnPlayerTimeChangedFire() {
			if(OnPlayerTimeChanged != null)
				OnPlayerTimeChanged(this);
		}
		
		
		
		public PlayerDataSnapshot Snapshot {
			get {
				// Each car's snapshot is taken in list order, so the player snapshot needs every
				// car's player profile to be set.
				CarDataSnapshot[] cardatas = new CarDataSnapshot[CarsData.Count];
				for(int i=0; i<cardatas.Length; i++) {
					cardatas[i] = CarsData[i].Snapshot;
				}
				return new PlayerDataSnapshot {
					Profile = Profile,
					CarsData = cardatas,
					MainCarIndex = MainCar == null ? 0 : MainCar.Index,
					ConeCollected = ConeCollected.ToArray(),
					Score = Score,
					Time = Time,
					UsedNitro = UsedNitro,
					BoughtNitro = BoughtNitro,
					UsedSpecialFuel = UsedSpecialFuel,
                    Achievements = Achievements.ToArray()
				};
			}
		}
		
		public float GetMaxDriverCPI() {
			// Starts at 0, so an empty list or all non-positive driver CPIs give 0; driver CPI is
			// narrowed to float.
			float md = 0;
			for(int i=0; i<CarsData.Count; i++) {
				if(CarsData[i].driver.CPI > md)
					md = (float)CarsData[i].driver.CPI;
			}
			return md;
		}
		
		public double GetTotalCPI() {
			double total = 0;
			for(int i=0; i<CarsData.Count; i++) {
				total += CarsData[i].car.GetTotalCPI();
				// A driver's CPI is added only when its category contains "me" as a substring. For
				// example, car CPIs of 100 and 80, plus such a driver with 20 on the first car,
				// total 200.
				if(CarsData[i].driver.category.Contains("me"))
					total += CarsData[i].driver.CPI;
			}
			return total;
		}

        public double GetFullUpgradedCPI(ProfileV0 p) {
			double total = 0;
			for(int i=0; i<CarsData.Count; i++) {
                // Same as `GetTotalCPI`, but uses the full-upgrade values, and the given profile
                // is passed to each car.
                total += CarsData[i].car.getFullUpgradedCPI(p);
                if (CarsData[i].driver.category.Contains("me"))
                    total += CarsData[i].driver.GetFullUpgradedCPI();
			}
			return total;
		}
	};
};
