/*
 * Declares types nested in ProfileV0 and four profile-editing actions. SnapshotV1 holds profile
 * state as plain public fields. The upgrade and team helpers work out CPI gains from planned car
 * and driver upgrades and choose a replacement team through WizardManager. Each action makes a
 * round trip through ActionStream: Serialize pushes a version, the class name, a LitJson payload
 * and a UTC OLE Automation timestamp. Initialize reads that payload back into the same private
 * DataV1 shape, and Apply writes the value onto the profile. The photo, country and gender actions
 * fire a change event only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using PelriVio;
using UnityEngine;
using ProtoBuf;

namespace LorleMex
{
	public partial class ProfileV0
	{
		/// <summary>
		/// Holds profile state as public fields with no logic, and nothing here checks or fills
		/// them.
		/// </summary>
		public class SnapshotV1
		{
			public string Name;
			public string Nickname;
			public string PhotoPath;
			public string CountryCode;
			public string Gender;
			public int Gems;
			public double Money;
			public double Trophy;
			public int League;
			public double XP;
			public DateTime LastAttackAt;
			public DateTime LastDailyRewardGivenAt;
			public int MarketRevision;
			public int LastMysteryEventSession;
			public int LastSponseredEventSession;
			public int LastBackupRevision;
			public string CurrentMarketDealKey;
			public int NitroCountEveryBuy;
			public int NitroPrice;
			public double Nitro;
			public double SpecialFuel;
			public double Fuel;
			public double MaxFuel;
			public double FuelHealTime;
			public DateTime LastHealFuelDate;
			public int NumOfWins;
			public int NumOfLosses;
			public int NumOfAttackWin;
			public int NumOfDefenceWin;
			public int NumOfAttackLose;
			public int NumOfDefenceLose;
			public string LastPlayed;
			public string GarageScene;
			public double CompletedTutorial;
			public double TotalTutorial;
			public double ClanRewardNitro;
			public BattleLog[] BattleLogs;
			public BattleLog[] OfflineBattleLogs;
			public int BattleLogsNotificationsCount;
			public string CurrentLanguage;
			public DateTime ShieldExpireAt;
			public int CurrentArea;
			public GamePropertySnapshotV0 CurrentGame;
			public GamePropertyV0 LocalCurrentGame;
			public int LastOpenedArea;
			public int NextAreaToPlay;
			public int LastOpenedGarage;
			public int NextGarageToPlay;
			public int LastOpenedGame;
			public int NextGameToPlay;
			public GarageOpponentV0 CurrentGarageObj;
			/// <summary>
			/// Event garages and events are each stored as a keys array beside a values array, and
			/// nothing in this class makes the paired arrays the same length.
			/// </summary>
			public string[] EventGarages_Keys;
			public Snapshot[] EventGarages_Values;
			public string[] Events_Keys;
			public GameProperty[] Events_Values;
			public int[] BoughtHoods;
			public Area[] Areas;
			public int NewsNotificationsCount;
			public Reward CurrentReward;
			public Market.Item[] PurshasedItems;
			public Garage Garage;
			public CarV0[] OverrideMyCar;
			public DriverItemV0[] OverrideMyDriver;
			public GamePlayedSession[] GameSessionHistory;
			public GamePlayedSession[] DailyEventHistory;
			public Wizard.RecievedRequest[] RecievedRequests;
			public Wizard.RecievedFuel[] RecievedFuels;
			public Wizard.RecievedNos[] RecievedNos;
			public Wizard.RecievedCash[] RecievedCash;
			public string[] InAppCertificates;
			public DateTime OneDayShield_CreationDate;
			public DateTime TwoDayShield_CreationDate;
			public DateTime OneWeekShield_CreationDate;
			public Appointment CurrentAppointment;
			public Appointment[] CurrentAppointments;
			public int AppointmentsNotificationCount;
			public string[] MutedFriends;
			public int[] ActiveRequests;
			public string[] InvitedFriends;
			public DateTime[] Sessions;
			public Wizard.RequestInfo[] Requests;
			public AcceptedRequest[] AcceptedRequests;
			public int LastRequest;
			public int FBLoginCount;
			public bool FBLike;
			public bool FollowTwitter;
			public bool YouTube;
			public bool RateUs;
			public DateTime LastSMSRewardGivenAt;
			public DateTime LastEmailRewardGivenAt;
			public int ApplifierVideoAds;
			public int FlurryAds;
			public int ChartboostAds;
			public int TapForTapAds;
			public int MoreGamesAds;
			public bool FBFeedUnlockBadgeTier1;
			public bool FBFeedUnlockBadgeTier2;
			public bool FBFeedUnlockBadgeTier3;
			public bool FBFeedUnlockBadgeTier4;
			public bool FBFeedUnlockBadgeTier5;
			public bool FBFeedUnlockBadgeTier6;
			public bool FBFeedUnlockPoliceBadge;
			public bool FBFeedUnlockBossBadge;
			public bool FBFeedUnlockOneCarFromEachTierBadge;
			public int UniqueItemsCount;
			public FindMatchRules FindMatch;
			public int MarketID;
		}

		/// <summary>
		/// Describes one planned car upgrade in one upgrade category. primaryIndex and
		/// carPrimaryIndex both index into the item list that GetAllItemsByCar returns for the
		/// car's model and that category.
		/// </summary>
		private class CarUpgrade
		{
			public PelriVio.CarData sessionCar;
			public CarV0 car;
			public string upgradeType;
			public int primaryIndex;
			public int carPrimaryIndex;
			public List<Market.Item> items;
			public V0_Delivery.ItemType deliverType;

			/// <summary>
			/// Reads the market from the global WizardManager.Current.Profile, not from any profile
			/// passed in. Example: if the item CPIs are [10, 14, 20], carPrimaryIndex is 0 and
			/// primaryIndex is 2, the result is 20 - 10 = 10. A target below the current index
			/// gives a negative value, and an index past the list end throws.
			/// </summary>
			public double GetCPIImprovement()
			{
				ProfileV0 profile = WizardManager.Current.Profile;
				List<Market.Item> carItems = profile.MarketPlace.GetAllItemsByCar(car.Model, upgradeType);
				return carItems[primaryIndex].CPI - carItems[carPrimaryIndex].CPI;
			}
		}

		private class DriverUpgrade
		{
			public PelriVio.CarData sessionCar;
			public DriverItemV0 driver;
			public int level;

			/// <summary>
			/// Returns 0 for a null driver or for any category containing "me" (case-sensitive
			/// substring). Otherwise it subtracts the current driver's CPI from that of the
			/// same-category driver at the requested level. Example: current 30, level driver 42,
			/// result 12.
			/// </summary>
			public double GetCPIImprovement()
			{
				if (driver == null)
					return 0d;
				if (driver.category.Contains("me"))
					return 0d;
				DriverItemV0 upgraded = WizardManager.Current.Profile.MarketPlace.GetDriverOfLevel(driver.category, level);
				return upgraded.CPI - driver.CPI;
			}
		}

		private class UpgradesRequired
		{
			public List<CarUpgrade> cars = new List<CarUpgrade>();
			public List<DriverUpgrade> drivers = new List<DriverUpgrade>();

			public int GetGoldCost()
			{
				return 0;
			}

			public int GetMonyCost()
			{
				return 0;
			}

			/// <summary>
			/// Adds up every car and driver gain in list order, so empty lists give 0 and negative
			/// gains lower the total.
			/// </summary>
			public double GetCPIImprovement()
			{
				double total = 0d;
				foreach (var carUpgrade in cars)
					total += carUpgrade.GetCPIImprovement();
				foreach (var driverUpgrade in drivers)
					total += driverUpgrade.GetCPIImprovement();
				return total;
			}
		}

		/// <summary>
		/// A candidate team of garage cars and drivers. It can strip out whatever is already
		/// playing and then make itself the current game.
		/// </summary>
		private class TeamRequired
		{
			/// <summary>
			/// Start value for the minimum searches. If no CPI is lower than it, for example when
			/// the list is empty, the searches report 0 instead.
			/// </summary>
			const double NoValue = 100000d;

			public List<CarV0> cars = new List<CarV0>();
			public List<DriverItemV0> drivers = new List<DriverItemV0>();

			public int Count
			{
				get { return cars.Count + drivers.Count; }
			}

			/// <summary>
			/// Example: car CPIs 40, 25 and 31 give 25.
			/// </summary>
			public double GetMinCarCPI()
			{
				double min = NoValue;
				foreach (var car in cars)
				{
					double cpi = car.GetTotalCPI();
					if (cpi < min)
						min = cpi;
				}
				return min == NoValue ? 0d : min;
			}

			public double GetMinDriverCPI()
			{
				double min = NoValue;
				foreach (var driver in drivers)
				{
					double cpi = driver.CPI;
					if (cpi < min)
						min = cpi;
				}
				return min == NoValue ? 0d : min;
			}

			/// <summary>
			/// If the playing drivers include the -1 slot, the last driver in this list is dropped
			/// before any matching takes place, whether or not that driver is playing. Cars and
			/// drivers are then matched through their garage indexes, with -1 skipped. Remove takes
			/// only the first equal entry.
			/// </summary>
			public void RemovePlayingTeam(ProfileV0 profile)
			{
				if (profile.PlayingDrivers.Contains(-1) && drivers.Count > 0)
					drivers.RemoveAt(drivers.Count - 1);

				for (int i = 0; i < profile.PlayingCars.Count; i++)
				{
					CarV0 car = profile.Garage.Cars[profile.PlayingCars[i]];
					if (cars.Contains(car))
						cars.Remove(car);
				}

				for (int i = 0; i < profile.PlayingDrivers.Count; i++)
				{
					int driverIndex = profile.PlayingDrivers[i];
					if (driverIndex == -1)
						continue;
					DriverItemV0 driver = profile.Garage.Drivers[driverIndex];
					if (drivers.Contains(driver))
						drivers.Remove(driver);
				}
			}

			/// <summary>
			/// Accepts null lists, unlike Count, which would throw on them.
			/// </summary>
			public bool IsEmpty()
			{
				return (cars == null || cars.Count == 0) && (drivers == null || drivers.Count == 0);
			}

			/// <summary>
			/// A -1 placeholder goes first if the current team has one. IndexOf yields -1 for a car
			/// or driver not in the garage. The check runs after each add, so the placeholder
			/// counts toward the limit and at least one driver is added even with no cars. Example:
			/// 3 cars, the -1 placeholder and 4 drivers give driver indexes [-1, d1, d2]. Hood,
			/// Garage and Game are copied from the current game.
			/// </summary>
			public void Switch(ProfileV0 profile)
			{
				GamePropertySnapshotV0 game = profile.CurrentGame;
				var carIndexes = new List<int>();
				var driverIndexes = new List<int>();

				if (profile.PlayingDrivers.Contains(-1))
					driverIndexes.Add(-1);

				foreach (var car in cars)
					carIndexes.Add(profile.Garage.Cars.IndexOf(car));

				foreach (var driver in drivers)
				{
					driverIndexes.Add(profile.Garage.Drivers.IndexOf(driver));
					if (driverIndexes.Count >= carIndexes.Count)
						break;
				}

				WizardManager.Current.SetCurrentGame(carIndexes.ToArray(), driverIndexes.ToArray(), game.Hood, game.Garage, game.Game, true, DateTime.UtcNow);
			}
		}

		/// <summary>
		/// Members are numbered implicitly, so AppointmentEvent1 through AppointmentEvent41 are 0
		/// to 40 and AppointmentEvent99 is 41, not 99.
		/// </summary>
		public enum AppointmentsType
		{
			AppointmentEvent1,	AppointmentEvent2,	AppointmentEvent3,	AppointmentEvent4,	AppointmentEvent5,
			AppointmentEvent6,	AppointmentEvent7,	AppointmentEvent8,	AppointmentEvent9, 	AppointmentEvent10,
			AppointmentEvent11, AppointmentEvent12, AppointmentEvent13, AppointmentEvent14, AppointmentEvent15,
			AppointmentEvent16, AppointmentEvent17, AppointmentEvent18, AppointmentEvent19, AppointmentEvent20,
			AppointmentEvent21, AppointmentEvent22, AppointmentEvent23, AppointmentEvent24, AppointmentEvent25,
			AppointmentEvent26, AppointmentEvent27, AppointmentEvent28, AppointmentEvent29, AppointmentEvent30,
			AppointmentEvent31, AppointmentEvent32, AppointmentEvent33, AppointmentEvent34, AppointmentEvent35,
			AppointmentEvent36, AppointmentEvent37, AppointmentEvent38, AppointmentEvent39, AppointmentEvent40,
            AppointmentEvent41,
            AppointmentEvent99
		};

		public delegate void OnEventHandler(object data);
		public delegate void OnEventHandler2(object data1, object data2);

		/// <summary>
		/// Alone shares value 0 with Solo, so the two compare equal.
		/// </summary>
		public enum PlayType
		{
			Solo = 0,
			WithCrew = 1,
			Crew = 2,
			Alone = Solo
		}
	}
	
	/// <summary>
	/// Sets the profile name. Unlike the other three actions, it fires no event.
	/// </summary>
	public class V0_ChangeName : ActionV0
    {
        /// <summary>
        /// Pushed with every serialized action as the payload format version.
        /// </summary>
        const int Version = 1;
        public string Name;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        /// <summary>
        /// Assigns even when the name is unchanged.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.Name = Name;
        }

        /// <summary>
        /// Maps the JSON payload onto DataV1, so only a "Name" key is read.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Name = data.Name;
        }

        /// <summary>
        /// The timestamp records when serialization runs, not when the action was created.
        /// </summary>
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1()
            {
                Name = this.Name
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Profile.Name = " + this.Name;
        }

        /// <summary>
        /// Its field name is the JSON key. Renaming it changes the payload format and stops
        /// Initialize from reading payloads pushed before the change.
        /// </summary>
        private class DataV1
        {
            public string Name;
        }
    }
    
    public class V0_ChangePhotoPath : ActionV0
    {
        const int Version = 1;

        public string PhotoPath;
        
        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        /// <summary>
        /// The comparison keeps OnAvatarChangedFire from running when the path is unchanged.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            if (PhotoPath != profile.PhotoPath)
            {
                profile.PhotoPath = PhotoPath;
                profile.OnAvatarChangedFire();
            }
        }

        /// <summary>
        /// Only a "PhotoPath" key is read from the payload.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            this.PhotoPath = data.PhotoPath;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1()
            {
                PhotoPath = this.PhotoPath
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "PhotoPath = " + this.PhotoPath;
        }

        /// <summary>
        /// Field name must stay in step with the JSON payload key.
        /// </summary>
        private class DataV1
        {
            public string PhotoPath;
        }
    }

    public class V0_ChangeCountry : ActionV0
    {
        const int Version = 1;
        public string Country;

        public override bool Validate(ProfileV0 profile)
        {
            foreach (var item in GameRules.COUNTRY_INFOS)
            {
                if (item.Code == this.Country)
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// The inequality test runs before the fallback. An unknown code such as "XX" therefore
        /// still becomes "CG" and fires the event, even if the profile already holds "CG". The
        /// fallback also overwrites this action's own Country, so a later Serialize or Dump of the
        /// same instance shows "CG".
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            if (Country != profile.CountryCode)
            {
                bool flag = false;
                foreach (var item in GameRules.COUNTRY_INFOS)
                    if (item.Code == this.Country)
                        flag = true;
                if (!flag)
                    Country = "CG";
                profile.CountryCode = Country;
                profile.OnCountryChangedFire();
            }
        }

        /// <summary>
        /// Only a "Country" key is read from the payload.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Country = data.Country;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1()
            {
                Country = this.Country
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Country = " + this.Country;
        }

        /// <summary>
        /// Field name must stay in step with the JSON payload key.
        /// </summary>
        private class DataV1
        {
            public string Country;
        }
    }

    public class V0_ChangeGender : ActionV0
    {
        const int Version = 1;
        public string Gender;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        /// <summary>
        /// Stores the string as given and fires OnGenderChangedFire only on a change.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            if (Gender != profile.Gender)
            {
                profile.Gender = Gender;
                profile.OnGenderChangedFire();
            }
        }

        /// <summary>
        /// Only a "Gender" key is read from the payload.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Gender = data.Gender;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1()
            {
                Gender = this.Gender
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Gender = " + this.Gender;
        }

        /// <summary>
        /// Field name must stay in step with the JSON payload key.
        /// </summary>
        private class DataV1
        {
            public string Gender;
        }
    }
}
