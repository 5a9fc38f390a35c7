/*
 * Holds the read-side queries and event-raising helpers of the player profile: lookups over the
 * garage's cars and drivers, battle logs, appointments, requests and rewards, plus local save and
 * load through PlayerPrefs. The many Fire methods share one pattern: they do nothing until
 * FirstTimeExecution is set, then invoke their event and log any handler exception instead of
 * letting it reach the caller. Progress flows through the area, garage and game lists:
 * CalculateNextGameToPlay advances the Next indexes, and Snapshot and the Facebook ranking methods
 * read them. LoadFromLocal and SaveToLocal both key the stored profile by Name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using System;
using Random = UnityEngine.Random;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;

namespace LorleMex
{
	public partial class ProfileV0
	{
		/// <summary>
		/// Raises OnCarExhaustChanged with the given payload; before FirstTimeExecution is set the
		/// call is dropped, and an exception thrown by any handler is logged so the remaining
		/// caller code still runs.
		/// </summary>
		public void OnCarExhaustChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarExhaustChanged != null)
					OnCarExhaustChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarNeonColorChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarNeonColorChanged != null)
					OnCarNeonColorChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		public void OnCarNosChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarNosChanged != null)
					OnCarNosChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarPerformanceChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarPerformanceChanged != null)
					OnCarPerformanceChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarSmokeChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarSmokeChanged != null)
					OnCarSmokeChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarTireColorChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarTireColorChanged != null)
					OnCarTireColorChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarTransmissionChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarTransmissionChanged != null)
					OnCarTransmissionChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarWheelChangedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarWheelChanged != null)
					OnCarWheelChanged(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnInGameRewardCompletedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnInGameRewardCompleted != null)
					OnInGameRewardCompleted(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnAchievmentCompletedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnAchievmentCompleted != null)
					OnAchievmentCompleted(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		/// <summary>
		/// Average of the area performances: with areas scoring 40 and 80 this returns 60. With no
		/// areas the sum 0f is divided by 0, which yields NaN for floats rather than throwing.
		/// </summary>
		public float Performance
		{ 
			get
			{
				float perf=0f;
				foreach (AreaV0 area in Areas)
				{
					perf+=area.Performance;
				}
				perf/=Areas.Count;
				return perf;
			}
		}

		/// <summary>
		/// Sums the stars each area reports, so the result depends only on AreaV0.GetStars;
		/// GetTotalStars below does the same with the per-area maximum.
		/// </summary>
		public int GetStars()
		{
			int stars=0;
			foreach (AreaV0 item in Areas)
			{
				stars+=item.GetStars();
			}
			return stars;
		}

		public int GetTotalStars()
		{
			int stars=0;
			foreach (AreaV0 item in Areas)
			{
				stars+=item.GetTotalStars();
			}
			return stars;
		}

		/// <summary>
		/// Builds a fresh SnapshotV0 on every read. The Next indexes must point at an existing
		/// area, garage and game, since they are used directly as list indexes and an out-of-range
		/// value throws here.
		/// </summary>
		public SnapshotV0 Snapshot
		{
			get
			{
				int lastHood = NextAreaToPlay;
				double hoodPerformance = 0;
				double garagePerformance = 0;
				int lastGarage = NextGarageToPlay;
				
				int lastGame = NextGameToPlay;
				double gamePerformance = 0;

				double totalPer = Performance;

				var area = Areas[NextAreaToPlay];
				var garage = area.Garages[NextGarageToPlay];
				var game = garage.Games[NextGameToPlay];

				hoodPerformance = area.Performance;
				garagePerformance = garage.Performance;
				gamePerformance = game.Performance;

				// Lists are copied with ToArray, so later changes to the garage do not show up in
				// this snapshot; LastAttackAt is stored as an OLE Automation date number.
				SnapshotV0 ss = new SnapshotV0()
				{
					Name = this.Name,
					NickName=this.NickName,
					Gender=this.Gender,
					Revision=this.ServerRevision,
					Nitro = this.Nitro,					
					SpecialFuel=this.SpecialFuel,
					Fuel = this.Fuel,
					MaxFuel = this.MaxFuel,
					FuelHealTime=this.FuelHealTime,
					Gems = this.Gems,
					Money = this.Money,
					Trophy=this.Trophy,
					League=this.League,
					XP = this.XP,
					Cars = this.Garage.Cars.ToArray(),
					PrimaryCar=this.Garage.PrimaryCar,
					Drivers = this.Garage.Drivers.ToArray(),
					CountryCode=this.CountryCode,
					NumberPlates=this.Garage.NumberPlates.ToArray(),
					Photo=this.PhotoPath,
					NumOfWins=this.NumOfWins,
					NumOfLoses=this.NumOfLosses,
					LastHood = lastHood,
					LastHoodPerformance = hoodPerformance,
					LastGarage = lastGarage,
					LastGaragePerformance= garagePerformance,
					LastGame = lastGame,
					LastGamePerformance = gamePerformance,
					TotalPerformance=totalPer,
					TotalTutorial=TotalTutorial,
					CompletedTutorial=CompletedTutorial,
					LastAttackAt=this.LastAttackAt.ToOADate(),
					NumOfAttackWin=this.NumOfAttackWin,
					NumOfDefenceWin=this.NumOfDefenceWin,
					NumOfAttackLose=this.NumOfAttackLose,
					NumOfDefenceLose=this.NumOfDefenceLose
				};
				// The Facebook id and photo are only filled when a Facebook profile is present;
				// otherwise those snapshot fields keep their defaults.
				if (FacebookMe != null)
				{
					ss.FBId = FacebookMe.FBId;
					ss.SetFBPhoto(FacebookMe.photoTexture);
				}

				// An empty playing list is sent as null, not as an empty array, so readers of the
				// snapshot must treat null as "none".
				if (this.PlayingCars == null || this.PlayingCars.Count == 0)
					ss.PlayingCars = null;
				else
					ss.PlayingCars = this.PlayingCars.ToArray();

				if (this.PlayingDrivers == null || this.PlayingDrivers.Count == 0)
					ss.PlayingDrivers = null;
				else
					ss.PlayingDrivers = this.PlayingDrivers.ToArray();
				ss.LastUnlockedHood = LastUnlockedHood;
				return ss;
			}
		}

		/// <summary>
		/// Reduced snapshot carrying only the fields a leaderboard entry needs, built anew on each
		/// read.
		/// </summary>
		public LeaderboardSnapshotV0 LeaderboardSnapshot
		{
			get
			{
				return new LeaderboardSnapshotV0 ()
				{
					NickName = this.NickName,
					Trophy = this.Trophy,
					LastAttackAt = this.LastAttackAt.ToOADate(),
					Revision=this.ServerRevision
				};
			}
		}

		/// <summary>
		/// Returns the first car whose key matches; duplicates can exist in the garage, see
		/// GetCarFrequency and GetCarByKeyInReverseOrder for the count and the last match.
		/// </summary>
		public CarV0 GetCarByKey(string key)
		{
			for (int i = 0; i < Garage.Cars.Count; i++)
			{
				if (Garage.Cars[i].Key.Equals(key))
					return Garage.Cars[i];
			}
			return null;
		}
		/// <summary>
		/// Position of the first matching car, or -1 when no car has this key.
		/// </summary>
		public int GetCarIndex(string key)
		{
			for (int i = 0; i < Garage.Cars.Count; i++)
			{
				if (Garage.Cars[i].Key.Equals(key))
					return i;
			}
			return -1;
		}


		/// <summary>
		/// Counts how many cars share the key, so a result above 1 means the garage holds copies of
		/// the same car.
		/// </summary>
		public int GetCarFrequency(string key)
		{
			int count=0;
			for (int i = 0; i < Garage.Cars.Count; i++)
			{
				if (Garage.Cars[i].Key.Equals(key))
					count++;
			}
			return count;
		}
			

		/// <summary>
		/// Scans from the end, so with duplicates this returns the most recently appended car with
		/// the key rather than the first.
		/// </summary>
		public CarV0 GetCarByKeyInReverseOrder(string key)
		{
			for (int i = Garage.Cars.Count-1; i >-1; i--)
			{
				if (Garage.Cars[i].Key.Equals(key))
					return Garage.Cars[i];
			}
			return null;
		}

		/// <summary>
		/// Index of the last driver with this key, or -1 when none matches.
		/// </summary>
		public int GetIndexOfDriverInReverse(string key)
		{
			for (int i = Garage.Drivers.Count-1; i >-1; i--)
			{
				if (Garage.Drivers[i].key.Equals(key))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// First driver whose key matches exactly, or null.
		/// </summary>
		public DriverItemV0 GetDriverByKey(string key)
		{
			for (int i = 0; i < Garage.Drivers.Count; i++)
			{
				if (Garage.Drivers[i].key.Equals(key))
					return Garage.Drivers[i];
			}
			return null;
		}

        /// <summary>
        /// Parses keys of the form category_level: for "Hunter_2" it looks for the first driver in
        /// category "Hunter" whose level is 2 or higher, so a stronger driver also satisfies the
        /// request.
        /// </summary>
        public DriverItemV0 GetDriverByKey2(string key)
        {
            string[] keySplited = key.Split('_');
            // Anything other than exactly one underscore, such as "Hunter" or "Hunter_2_x", yields
            // null without scanning.
            if (keySplited.Length != 2)
            {
                return null;
            }
            string category = keySplited[0];
            int level = 1;
            // A non-numeric level part, as in "Hunter_x", also yields null.
            if (!int.TryParse(keySplited[1], out level))
            {
                return null;
            }
            for (int i = 0; i < Garage.Drivers.Count; i++)
            {
                DriverItemV0 d = Garage.Drivers[i];
                if (d.category.Equals(category) && d.level >= level)
                {
                    return Garage.Drivers[i];
                }
            }
            return null;
        }


		/// <summary>
		/// Counts drivers with exactly this key, so duplicates are visible to callers.
		/// </summary>
		public int GetDriverFrequency(string key)
		{
			int count=0;
			for (int i = 0; i < Garage.Drivers.Count; i++)
			{
				if (Garage.Drivers[i].key.Equals(key) )
					count++;
			}
			return count;
		}

		/// <summary>
		/// Scans from the end and returns the last driver with the key, or null.
		/// </summary>
		public DriverItemV0 GetDriverByKeyInReverseOrder(string key)
		{
			for (int i = Garage.Drivers.Count-1; i >-1; i--)
			{
				if (Garage.Drivers[i].key.Equals(key) )
					return Garage.Drivers[i];
			}
			return null;
		}

		/// <summary>
		/// Serializes the profile into the PlayerPrefs entry named by Name as base64 text. Any
		/// failure is logged and nothing is rethrown.
		/// </summary>
		public void SaveToLocal()
		{
			try
			{
				string sv = PlayerPrefs.GetString(Name, string.Empty);
				// When nothing is stored yet, the local settings are reset to defaults first, so
				// the very first save writes default settings.
				if (String.IsNullOrEmpty(sv))
				{
					SetDefaultLocal();
				}
				MemoryStream ms = new MemoryStream();
				// The profile is copied into the V0 serialization form and written with
				// TelvabexSerializer; the bytes are then base64 encoded because PlayerPrefs stores
				// strings.
				Profile_Serialize profile = new Profile_SerializeV0();
				profile.CopyFrom(this);
				TelvabexSerializer.serialize(ms, profile);
				byte[] bytes = ms.ToArray();
				sv = Convert.ToBase64String(bytes);

				PlayerPrefs.SetString(Name, sv);
				// Records the save format version next to the profile so a loader can tell which
				// layout was written.
				PlayerPrefs.SetString("Version", "0");
				PlayerPrefs.Save();
            }
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Resets device-side preferences (language, volumes, control and sensitivity settings,
		/// fuel heal time and play type) to fixed values; it does not touch progress or currency.
		/// </summary>
		public void SetDefaultLocal()
		{
			ControlFlip = false;

			CurrentLanguage = "English";
			MusicVolume = 0.5f;
			SFXVolume = 0.5f;

			ControlFlip = false;
			AutoAccelerate = false;
			AccelerometerSensitivity = .3f;
			SteeringSensitivity = .3f;
			JoypadSensitivity = .3f;
			CarStability = false;
			StableSensitivity = 1f;
			ControlType = "Joypad";

			FuelHealTime = 20;

			playType = PlayType.WithCrew;
		}

		/// <summary>
		/// Reverses SaveToLocal: decodes base64, deserializes, upgrades with ToLastVersion and
		/// copies the result into this profile, then reapplies audio volumes. When no save exists
		/// it writes defaults and stores them at once.
		/// </summary>
		public void LoadFromLocal()
		{
			string sv = PlayerPrefs.GetString(Name, string.Empty);

			if (string.IsNullOrEmpty(sv))
			{
				SetDefaultLocal();
				SaveToLocal();
				return;
			}
			try
			{
				byte[] bytes = Convert.FromBase64String(sv);
				Debug.Log("size of saved profile is " + ((float)bytes.Length) / 1024.0f + " kb");
				MemoryStream ms = new MemoryStream(bytes);
				Profile_Serialize profileSerialize = TelvabexSerializer.deserialize<Profile_Serialize>(ms);
				// Older saved layouts are upgraded before copying, so CopyTo always receives the
				// latest format.
				profileSerialize = profileSerialize.ToLastVersion();
				// CopyTo takes its target by ref, and this cannot be passed by ref, so a local
				// variable holding this is used instead.
				var p = this;
				profileSerialize.CopyTo(ref p);
				Debug.Log("Apply Music +  sfx "+p.SFXVolume+" music is "+p.MusicVolume);
				// Volumes are applied only after the copy, so the audio reflects the loaded
				// settings.
				ControlAudioVolume.SetAllVolume();
            }
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Matches by substring, so a key that contains one of the listed names anywhere, such as
		/// "Hunter_2", counts as a driver.
		/// </summary>
		public bool IsDriver(string Key)
		{
			if (Key.Contains("Sniper") ||
			Key.Contains("Scorpion") ||
			Key.Contains("Wolfpack") ||
			Key.Contains("Venom") ||
			Key.Contains("Hunter") ||
			Key.Contains("FemaleSniper") ||
			Key.Contains("FemaleScorpion") ||
			Key.Contains("FemaleWolfpack") ||
			Key.Contains("FemaleVenom") ||
			Key.Contains("FemaleHunter"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Linear search for the first achievement with this key, or null.
		/// </summary>
		public Achievement GetAchievement(string key)
		{
			for (int i = 0; i < Achievements.Count; i++)
			{
				if (Achievements[i].Key == key)
					return Achievements[i];
			}
			return null;
		}

		/// <summary>
		/// Counts battle logs in which someone else attacked this profile, skipping logs with
		/// MatchId -1.
		/// </summary>
		public int GetDefenceBattleCount()
		{
			int logsToShow = 0;
			for (int i = 0; i < BattleLogs.Count; i++)
			{
				// A log with no attacker is repaired in place with the main player's name and
				// reported as an error, so calling this count changes stored logs.
				if (string.IsNullOrEmpty(BattleLogs[i].Session.Attacker))
				{
					Debug.LogError("Attacker is null for match " + BattleLogs[i].MatchId + " of date " + BattleLogs[i].Session.Date);
					BattleLogs[i].Session.Attacker = BattleLogs[i].Session.GetMainPlayer().Profile.Name;
				}
				if (BattleLogs[i].Session.Attacker != Name && BattleLogs[i].MatchId != -1)
				{
					logsToShow++;
				}
			}
			return logsToShow;
		}

		/// <summary>
		/// Walks from the newest log at the end and returns the first one attacked by someone else,
		/// or null if this profile attacked in every log.
		/// </summary>
		public BattleLog GetLastDefenceLog()
		{
			for (int i = BattleLogs.Count - 1; i >= 0; i--)
			{
				if (BattleLogs[i].Session.Attacker != Name)
					return BattleLogs[i];
			}
			return null;
		}

		/// <summary>
		/// Treats the session's main player as the attacker and returns the time of the newest log
		/// where that is this profile; with no such log it returns the current UTC time.
		/// </summary>
		public DateTime GetLastDateOfMyAttack()
		{
			for (int i = BattleLogs.Count - 1; i >= 0; i--)
			{
				BattleLog log = BattleLogs[i];
				PlayerDataSnapshot attacker = log.Session.GetMainPlayer();
				if (attacker.Profile.Name.Equals(Name))
				{
					return log.Time;
				}
			}
			return DateTime.UtcNow;
		}

		/// <summary>
		/// Returns the time of the newest raid on this profile that has not been revenged, where
		/// the defender is the session player other than the main one; falls back to the current
		/// UTC time.
		/// </summary>
		public DateTime GetLastDateOfRaidedButNoRevenge()
		{
			for (int i = BattleLogs.Count - 1; i >= 0; i--)
			{
				BattleLog log = BattleLogs[i];
				PlayerDataSnapshot attacker = log.Session.GetMainPlayer();
				PlayerDataSnapshot defender = log.Session.GetPlayerNot(attacker);
				if (defender.Profile.Name.Equals(Name) && !log.Revenged)
				{
					return log.Time;
				}
			}
			return DateTime.UtcNow;
		}

		#region ConfigValues

		/// <summary>
		/// Builds a new ConfigValues with built-in defaults on every read, so a caller may change
		/// the returned object without affecting later reads.
		/// </summary>
		public static ConfigValues DefaultConfigValues
		{
			get
			{
				ConfigValues _cv = new ConfigValues()
				{
					MinSessionToDisplayAd = 3,
					MaxSessionToDisplayAd = 6,
					TimeDiffBetweenEachAd = 4,
	
					MaxAdsPerDay = 5,
					MaxFuelPerDay = 10,
					MaxNosPerDay = 10,
					MaxCashPerDay = 2000,

					CashReward = 25,
                    SkipVideoCashReward=10,

					SessionCountForPauseScreenAds = 3,
					SessionCountForAfterMarketAds = 5,
					SessionCountForSocialInteractionAds = 5,
					SessionCountForAfterWatchingReplayAds = 2,
					SessionCountForGiftInteractionsAds = 2,

					OneDayNosReward = 2,
					TwoDayNosReward = 4,
					ThreeDayNosReward = 6,
					FourDayNosReward = 8,
					FiveDayNosReward = 10,

					FlurryAdsProbability = 50,
					ChartboostAdsProbability = 50,

					FuelHealTime=20,
					TutorialMoney=66000,
					TutorialGems=40,
					TutorialCarPrice=24000,
					TutorialCarGold=5,
					TutorialDriverPrice=16000,
					TutorialDriverGold=1,
					TutorialCarUpgradeMoneyPrice=1200,
					TutorialCarUpgradeGoldPrice=8,

					FlurryAdsFlag = true,
					ChartBoostAds = true,
                    ApplifierImpactAds=true,
                    TapForTapAds=true,
                    AppFloodAds=true,
					PlayHavenAds = true,
				};
				return _cv;
			}
		}

		#endregion

		#region Schedulator

		/// <summary>
		/// True only while a current appointment is set.
		/// </summary>
		public bool HasAppointment()
		{
			if (CurrentAppointment != null && !string.IsNullOrEmpty(CurrentAppointment.Type.ToString()))
				return true;
			return false;
		}

		/// <summary>
		/// First appointment of the requested type in the current list, or null.
		/// </summary>
		public Appointment ContainsAppointment(AppointmentsType type)
		{
			for (int i = 0; i < CurrentAppointments.Count; i++)
			{
				if (CurrentAppointments[i].Type == type)
				{
					return CurrentAppointments[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Collects the calendar event for every appointment created on the same calendar day as
		/// the given date; the time of day is ignored and events are looked up by the appointment
		/// type's name.
		/// </summary>
		public List<CalendarEvent> ScheduledEventsByDate(DateTime date)
		{
			List<CalendarEvent> events = new List<CalendarEvent>();

			foreach (Appointment appointment in CurrentAppointments)
			{
				if (appointment.CreatedAt.Date == date.Date)
					events.Add(AllCalendarEvents[appointment.Type.ToString()]);
			}

			return events;
		}

		/// <summary>
		/// Compares the appointment type's name with the given string and returns the first match,
		/// or null.
		/// </summary>
		public Appointment GetScheduledAppointment(string type)
		{
			foreach (var appointment in CurrentAppointments)
			{
				if (appointment.Type.ToString() == type)
					return appointment;
			}
			return null;
		}

		/// <summary>
		/// Counts appointments created on the date's calendar day, ignoring time of day.
		/// </summary>
		public int GetAppoinmentCounts(DateTime date)
		{
			int count = 0;
			foreach (Appointment appointment in CurrentAppointments)
			{
				if (appointment.CreatedAt.Date == date.Date)
					count++;
			}
			return count;
		}

		#endregion


		#region Facebook

		/// <summary>
		/// Sets the profile id on every friend entry with this Facebook id, not only the first.
		/// </summary>
		public void SetFaceBookFriendProfileId(string fbid, string profileId)
		{
			for (int i = 0; i < FacebookFriends.Count; i++)
			{
				if (FacebookFriends[i].FBId == fbid)
					FacebookFriends[i].ProfileId = profileId;
			}
		}

		public void OnFacebookImageChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnFacebookImageChanged != null)
					OnFacebookImageChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnFacebookInfoChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnFacebookInfoChanged != null)
					OnFacebookInfoChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		public string GetMyFacebookName()
		{
			if (FacebookMe == null || string.IsNullOrEmpty (FacebookMe.FBName))
				return this.NickName;
			else
				return this.FacebookMe.FBName;
		}

		/// <summary>
		/// Ranks this player together with all Facebook game players by total performance, highest
		/// first, and writes each entry's 1-based rank into order. For scores 80, 95 and 60 the
		/// orders become 1 for 95, 2 for 80 and 3 for 60. The order fields live on the shared
		/// friend objects, so later rankings overwrite them.
		/// </summary>
		public List<FacebookFriend> GetSortedByTotalPerformance()
		{
			List<FacebookFriend> all = new List<FacebookFriend> ();
			serverUtiles.AddRange (all, FacebookGamePlayers);
			all.Add (FacebookMe);

			all.Sort (delegate (FacebookFriend x, FacebookFriend y) {
				return (y.TotalPerformance.CompareTo(x.TotalPerformance)); });
			for (int i = 0; i < all.Count; i++)
				all [i].order = (i + 1);
			return all;
		}

		/// <summary>
		/// Same ranking, limited to players whose last hood equals the given one and ordered by
		/// hood performance; this player is included only when on that hood too.
		/// </summary>
		public List<FacebookFriend> GetSortedByHoodPerformance(int hood)
		{
			List<FacebookFriend> all = new List<FacebookFriend> ();
			for (int i = 0; i < FacebookGamePlayers.Count; i++) 
			{
				if (FacebookGamePlayers[i].LastHood == hood)
					all.Add (FacebookGamePlayers[i]);
			}
			if (FacebookMe.LastHood == hood)
				all.Add (FacebookMe);

			all.Sort (delegate (FacebookFriend x, FacebookFriend y) {
				return (y.LastHoodPerformance.CompareTo(x.LastHoodPerformance)); });
			for (int i = 0; i < all.Count; i++)
				all [i].order = (i + 1);
			return all;
		}

		/// <summary>
		/// Ranks players whose last hood and garage both match, by garage performance, highest
		/// first.
		/// </summary>
		public List<FacebookFriend> GetSortedByGaragePerformance(int hood, int garage)
		{
			List<FacebookFriend> all = new List<FacebookFriend> ();
			for (int i = 0; i < FacebookGamePlayers.Count; i++) 
			{
				if (FacebookGamePlayers[i].LastHood == hood && FacebookGamePlayers[i].LastGarage == garage)
					all.Add (FacebookGamePlayers[i]);
			}
			if (FacebookMe.LastHood == hood && FacebookMe.LastGarage == garage)
				all.Add (FacebookMe);
			
			all.Sort (delegate (FacebookFriend x, FacebookFriend y) {
				return (y.LastGaragePerformance.CompareTo(x.LastGaragePerformance)); });
			for (int i = 0; i < all.Count; i++)
				all [i].order = (i + 1);
			return all;
		}

		/// <summary>
		/// Ranks players who match on hood, garage and game, by game performance, highest first.
		/// </summary>
		public List<FacebookFriend> GetSortedByGamePerformance(int hood, int garage, int game)
		{
			List<FacebookFriend> all = new List<FacebookFriend> ();
			for (int i = 0; i < FacebookGamePlayers.Count; i++) 
			{
				if (FacebookGamePlayers[i].LastHood == hood && FacebookGamePlayers[i].LastGarage == garage 
					&& FacebookGamePlayers[i].LastGame == game)
					all.Add (FacebookGamePlayers[i]);
			}
			if (FacebookMe.LastHood == hood && FacebookMe.LastGarage == garage && FacebookMe.LastGame == game)
				all.Add (FacebookMe);

			all.Sort (delegate (FacebookFriend x, FacebookFriend y) {
				return (y.LastGamePerformance.CompareTo(x.LastGamePerformance)); });
			for (int i = 0; i < all.Count; i++)
				all [i].order = (i + 1);
			return all;
		}

		#endregion

		/// <summary>
		/// Maps the last unlocked hood, 0 to 5, to its matchmaking fee constant; any other value
		/// gives a fee of 0.
		/// </summary>
		public double GetFindMatchFeeV0()
		{
			int lastHood = LastUnlockedHood;
			if (lastHood == 0)
				return FindMatch.FindMatchFee_Hood1;
			else if (lastHood == 1)
				return FindMatch.FindMatchFee_Hood2;
			else if (lastHood == 2)
				return FindMatch.FindMatchFee_Hood3;
			else if (lastHood == 3)
				return FindMatch.FindMatchFee_Hood4;
			else if (lastHood == 4)
				return FindMatch.FindMatchFee_Hood5;
			else if (lastHood == 5)
				return FindMatch.FindMatchFee_Hood6;

			return 0d;
		}

		/// <summary>
		/// Returns the highest garage index of the given hood whose type is Career, or -1 for an
		/// out-of-range hood or a hood without career garages.
		/// </summary>
		public int GetLastCareerGarageIndex(int hood)
		{
			if (hood < 0)
			{
				return -1;
			}

			if (hood >= Areas.Count)
			{
				return -1;
			}

			for (int i = Areas[hood].Garages.Count - 1; i >= 0; i--)
			{
				if(Areas[hood].Garages[i].Type == GameMode.Career)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Scans from the last area down and returns the first one that is not restricted; when all
		/// are restricted it returns 0. The unlock requirement text is not used.
		/// </summary>
		public int GetLastUnlockedHood()
		{
			string unlockRequirement = string.Empty;
			for (int i = Areas.Count - 1; i >= 0; i--)
			{
				if (!Areas[i].IsRestricted(out unlockRequirement))
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Advances from the last opened game and then mirrors the resulting position and
		/// performances into this player's Facebook entry, truncating performances to whole
		/// numbers, before raising the Facebook info event. FacebookMe must be set.
		/// </summary>
		public void CalculateNextGameToPlay()
		{
			CalculateNextGameToPlay(this.LastOpenedArea, this.LastOpenedGarage, this.LastOpenedGame);

			FacebookMe.LastHood = this.NextAreaToPlay;
			FacebookMe.LastHoodPerformance = (int)Areas[NextAreaToPlay].Performance;
			FacebookMe.LastGarage = this.NextGarageToPlay;
			FacebookMe.LastGaragePerformance = (int)Areas[NextAreaToPlay].Garages[NextGarageToPlay].Performance;
			FacebookMe.LastGame = this.LastOpenedGame;
			FacebookMe.LastGamePerformance = (int)Areas[NextAreaToPlay].Garages[NextGarageToPlay].Games[NextGameToPlay].Performance;
			FacebookMe.order = 0;
			FacebookMe.TotalPerformance = (int)this.Performance;
			OnFacebookInfoChangedFire();
		}	
			
		/// <summary>
		/// Finds the next career game after the given one and stores its indexes on this object.
		/// </summary>
		/// <param name="area">Current opened area index</param>
		/// <param name="garage">Current opened garage index</param>
		/// <param name="game">Current opened game index</param>
		public void CalculateNextGameToPlay(int area, int garage, int game)
		{
			
			// Always moves at least one game forward. Passing a full garage rolls to the next
			// garage, and passing the last garage, or reaching one named "Garage Test 1", rolls to
			// the next area; past the last area it restarts at 0, 0, 0. Example: area 0, garage 1,
			// game 4 in a garage of 5 games gives game 5, which rolls over to garage 2, game 0.
			NextAreaToPlay = area;
			NextGarageToPlay = garage;
			NextGameToPlay = game;

			bool incomplete = true;

			do
			{
				NextGameToPlay++;
				if (NextGameToPlay >= Areas[NextAreaToPlay].Garages[NextGarageToPlay].Games.Count)
				{
					NextGameToPlay = 0;
					NextGarageToPlay++;

					if (NextGarageToPlay >= Areas[NextAreaToPlay].Garages.Count || Areas[NextAreaToPlay].Garages[NextGarageToPlay].Name == "Garage Test 1")
					{
						NextGarageToPlay = 0;
						NextAreaToPlay++;
						if (NextAreaToPlay >= Areas.Count)
						{
							NextAreaToPlay = 0;
							NextGarageToPlay = 0;
							NextGameToPlay = 0;
						}
					}
				}

				// Repeats until the position lands on a Career game, so at least one Career game
				// must exist or the loop does not end.
				incomplete = Areas[NextAreaToPlay].Garages[NextGarageToPlay].Games[NextGameToPlay].Mode != GameMode.Career ? true : false;
			}
			while (incomplete);
		}

		/// <summary>
		/// Reads the current garage stored on the current area.
		/// </summary>
		public int CurrentGarage
		{
			get
			{
				return Areas[CurrentArea].CurrentGarage;
			}
		}

		/// <summary>
		/// Reads or writes the current game stored on the current area's current garage, so both
		/// indexes must already be valid.
		/// </summary>
		public int CurrentGameIndex
		{
			get
			{
				return Areas[CurrentArea].Garages[CurrentGarage].CurrentGame;
			}
			set
			{
				Areas[CurrentArea].Garages[CurrentGarage].CurrentGame = value;
			}
		}

		/// <summary>
		/// Picks an area, then a garage inside it, then a game inside that garage, each index drawn
		/// with UnityEngine.Random.
		/// </summary>
		public GamePropertyV0 GetRandomGame()
		{
			int areaIndex = Random.Range (0, Areas.Count - 1);
			AreaV0 areaProperty = Areas [areaIndex];
			int garageIndex=Random.Range(0,areaProperty.Garages.Count-1);
			GarageOpponentV0 garageProperty = areaProperty.Garages [garageIndex];
			int gameIndex = Random.Range (0, garageProperty.Games.Count - 1);
			GamePropertyV0 gameProperty = garageProperty.Games [gameIndex];
			return gameProperty;
		}

		/// <summary>
		/// A career game counts as the boss when it is the last game in its garage's list;
		/// non-career games are never bosses.
		/// </summary>
		public bool GameIsBoss(GamePropertySnapshotV0 property)
		{
			if (property.Mode != GameMode.Career)
				return false;
			GarageOpponentV0 garage = Areas [property.Hood].Garages [property.Garage];
			return (garage.Games [garage.Games.Count - 1].Game == property.Game);
		}

		/// <summary>
		/// Maps CurrentArea 0 to 5 to fixed display names; any other value gives "unknown".
		/// </summary>
		public string GetCurrentHoodName()
		{
			if (CurrentArea == 0)
				return "Dubai Mall";
			if (CurrentArea == 1)
				return "Emirates";
			if (CurrentArea == 2)
				return "Atlantis";
			if (CurrentArea == 3)
				return "Airport";
			if (CurrentArea == 4)
				return "juju";
			if (CurrentArea == 5)
				return "fofo";
			return "unknown";
		}

		/// <summary>
		/// True when any car in the garage has exactly this key, delivered or not.
		/// </summary>
		public bool IHaveCar(string key)
		{
			for (int i = 0; i < Garage.Cars.Count; i++)
			{
				CarV0 car = Garage.Cars[i];
				if (car.Key == key)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Like IHaveCar, but the car must also have a delivery time set (not DateTime.MinValue)
		/// that is now or in the past in UTC.
		/// </summary>
		public bool IHaveDeliveredCar(string key)
		{
			for (int i = 0; i < Garage.Cars.Count; i++)
			{
				CarV0 car = Garage.Cars[i];
                if (car.Key == key && car.DeliverAt <= DateTime.UtcNow && car.DeliverAt != DateTime.MinValue)
                {
                    return true;
                }
			}
			return false;
		}

		/// <summary>
		/// Category is matched by substring and the level is a minimum: asking for level 2 is
		/// satisfied by a level 3 driver.
		/// </summary>
		public bool IHaveDriver(string category, int level)
		{
			for (int i = 0; i < Garage.Drivers.Count; i++)
			{
				DriverItemV0 driver = Garage.Drivers[i];
				if (driver.category.Contains(category) && driver.level >= level)
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when any driver's category contains the given text, at any level.
		/// </summary>
		public bool IHaveDriver(string category)
		{
			for (int i = 0; i < Garage.Drivers.Count; i++)
			{
				DriverItemV0 driver = Garage.Drivers[i];
				if (driver.category.Contains(category))
					return true;
			}
			return false;
		}

		public void OnPrimaryCarChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnPrimaryCarChanged != null)
					OnPrimaryCarChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Adds fuel and takes gems as the price. If the new fuel would exceed MaxFuel, fuel is
		/// capped and nothing else happens: with Fuel 8, MaxFuel 10 and Amount 5 the result is 10,
		/// no gems are taken and no events fire.
		/// </summary>
		public void HealFuel(int Amount, DateTime Date, int DeductMoney = 0)
		{
			if (Amount > 0 && (Fuel + Amount) > MaxFuel)
			{
				Debug.LogWarning("Fuel will overload : Amount " + Amount + " Current Fuel is " + Fuel);
				Fuel = MaxFuel;
				return;
			}

			// Not enough gems cancels the whole heal, leaving fuel and the heal date untouched.
			if (DeductMoney > Gems)
			{
				Debug.LogWarning("Heal fuel without enough money");
				return;
			}
			Fuel += Amount;
			LastHealFuelDate = Date;
			Gems -= DeductMoney;
			// Events fire only for the values that changed: fuel for a positive amount, gems for a
			// positive charge.
			if (Amount > 0)
				OnFuelChangedFire();
			if (DeductMoney > 0)
				OnGemsChangedFire();
		}

		public void OnDecreaseHealthFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnDecreaseHealth != null)
					OnDecreaseHealth();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		public void OnIncreaseHealthFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnIncreaseHealth != null)
					OnIncreaseHealth();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		public void OnCarTuningFinishedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarTuningFinished != null)
					OnCarTuningFinished(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnCarTuningStartedFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarTuningStarted != null)
					OnCarTuningStarted(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnPerformServiceFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnPerformService != null)
					OnPerformService(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnGarageUpgradeFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnGarageUpgrade != null)
					OnGarageUpgrade();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnGarageDecorationChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnGarageDecorationChanged != null)
					OnGarageDecorationChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		/// <summary>
		/// Unlike most Fire methods, this one does not wait for FirstTimeExecution, so the event
		/// can fire during first-time setup.
		/// </summary>
		public void OnGarageDecorationLevelChangedFire()
		{
			try
			{
				if (OnGarageDecorationLevelChanged!=null)
					OnGarageDecorationLevelChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		public void OnAppointmentAddFire(object data)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnAppointmentAdd != null)
					OnAppointmentAdd(data);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Also fires without the FirstTimeExecution check, so handlers may run before setup
		/// finishes.
		/// </summary>
		public void OnAppointmentChangedFire()
		{
			try
			{
				if (OnAppointmentChanged!=null)
					OnAppointmentChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Forwards both indexes to OnCarDriverChanged as given, with the same guard and error
		/// logging as the other Fire methods.
		/// </summary>
		public void OnCarDriverChangedFire(object carIndex, object driverIndex)
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnCarDriverChanged != null)
					OnCarDriverChanged(carIndex, driverIndex);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);  
			}
		}

		public void OnNumberPlateChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnNumberPlateChanged != null)
					OnNumberPlateChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnPrimaryFuelChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnPrimaryFuelChanged != null)
					OnPrimaryFuelChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		public void OnLanguageChangedFire()
		{
			try
			{
				if (!FirstTimeExecution)
					return;
				if (OnLanguageChanged != null)
					OnLanguageChanged();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);

			}
		}

		/// <summary>
		/// Purchased state is decided by key alone, by comparing against each stored purchase.
		/// </summary>
		public bool IsPurchased(Market.Item item)
		{
			for (int k = 0; k < purshasedItems.Count; k++)
			{
				if (purshasedItems[k].Key == item.Key)
					return true;
			}
			return false;
		}

		/// <summary>
		/// First request with this id, or null.
		/// </summary>
		public Wizard.RequestInfo GetRequest(int rqId)
		{
			foreach (var item in Requests)
			{
				if (item.RequestID == rqId)
					return item;
			}
			return null;
		}

		/// <summary>
		/// First request whose parent id matches, so with several children only one is returned.
		/// </summary>
		public Wizard.RequestInfo GetRequestByParrent(int rqId)
		{
			foreach (var item in Requests)
			{
				if (item.ParentRequestID == rqId)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Casts the stored state of the first matching request to RequestState; an unknown id
		/// gives Invalid.
		/// </summary>
		public Wizard.RequestState RequestState(int rqId)
		{
			foreach (var item in Requests)
			{
				if (item.RequestID == rqId)
					return (Wizard.RequestState)(item.State);
			}
			return Wizard.RequestState.Invalid;
		}

		/// <summary>
		/// Collects every daily reward defined for the level and returns one chosen at random.
		/// System.Random.Next excludes its upper bound, so any of the matches can come back; a
		/// level with no rewards gives null.
		/// </summary>
		public Reward GetDailyRewardByLevel(int level)
		{
			List<Reward> allLevel = new List<Reward>();
			for (int i = 0; i < AllDailyRewards.Length; i++)
			{
				if (AllDailyRewards[i].Level == level)
					allLevel.Add(AllDailyRewards[i]);
			}
			if (allLevel.Count == 0)
				return null;
			else
				return allLevel[new System.Random().Next(0, allLevel.Count)];
		}



	}
}
