/*
 * Holds the scene lookups, the developer-debug toggle, settings storage, snapshot conversion,
 * playing line-up selection, tune lookup and bundle pricing of a player profile. Audio and control
 * settings go to and from PlayerPrefs under fixed keys, or are copied from another profile.
 * CreateSnapshotV1 flattens the profile's dictionaries and lists into arrays, with each dictionary
 * split into parallel key and value arrays, and ApplySnapshotV1 rebuilds them from those arrays.
 * CalculatePlayingCars produces garage car indices that CalculatePlayingDrivers takes as input,
 * and it fills any open driver slots through GetBestDrivers. InitializeBundles sets bundle prices
 * from the market's current item prices at the moment it runs.
 */
using PelriVio;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static LorleMex.Wizard;

namespace LorleMex {
	public partial class ProfileV0
	{
		/// <summary>
		/// Scans AllDailyRewards in order and returns the first entry whose Key equals the
		/// argument, or null when none matches, so callers must handle null.
		/// </summary>
		public Reward GetDailyRewardByKey(string key)
		{
			for (int i = 0; i < AllDailyRewards.Length; i++)
			{
				if (AllDailyRewards[i].Key == key) return AllDailyRewards[i];
			}
			return null;
		}

		/// <summary>
		/// Searches only LevelScenes, so a splash, menu or story scene falls through to the
		/// fallback, e.g. "Garage" with no level entry gives "_Garage".
		/// </summary>
		public string GetReadableSceneName(string scene)
		{
			for (int i = 0; i < LevelScenes.Count; i++)
			{
				if (LevelScenes[i].Scene == scene)
				{
					return LevelScenes[i].Name;
				}
			}
			return "_" + scene;
		}

		/// <summary>
		/// Each SceneIsX helper checks only its own list, so a scene found in none of them returns
		/// false from every one.
		/// </summary>
		public bool SceneIsSplash(string scene)
		{
			foreach (SceneInfo info in SplashScenes)
			{
				if (info.Scene == scene)
				{
					return true;
				}
			}
			return false;
		}

		public bool SceneIsMenu(string scene)
		{
			foreach (SceneInfo info in MenuScenes)
			{
				if (info.Scene == scene)
				{
					return true;
				}
			}
			return false;
		}

		public bool SceneIsLevel(string scene)
		{
			foreach (SceneInfo info in LevelScenes)
			{
				if (info.Scene == scene)
				{
					return true;
				}
			}
			return false;
		}

		public bool SceneIsStory(string scene)
		{
			foreach (SceneInfo info in StoryScenes)
			{
				if (info.Scene == scene)
				{
					return true;
				}
			}
			return false;
		}

		public bool SceneIsTutorial(string scene)
		{
			foreach (SceneInfo info in TutorialScenes)
			{
				if (info.Scene == scene)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turning the flag off removes the debug GUI components from the scene and disables Debug,
		/// and turning it on adds them back, but only when the build is not FinalRelease.
		/// FindObjectOfType returns a single instance, so only one component of each kind is
		/// removed or given a GUI per call.
		/// </summary>
		public bool DeveloperLog
		{
			get
			{
				return developerLog;
			}
			set
			{
				// The field is stored before any side effect, so the getter reports true even when
				// FinalRelease blocks the GUI from being added.
				developerLog = value;
				if (!developerLog)
				{
					// DestroyImmediate removes the component at once instead of at the end of the
					// frame.
					GameLogicGUI GameLogicGUI = UnityEngine.Object.FindObjectOfType(typeof(GameLogicGUI)) as GameLogicGUI;
					if (GameLogicGUI)
						UnityEngine.Object.DestroyImmediate(GameLogicGUI);

					AIDebugControllerGUI AIDebugControllerGUI = UnityEngine.Object.FindObjectOfType(typeof(AIDebugControllerGUI)) as AIDebugControllerGUI;
					if (AIDebugControllerGUI)
						UnityEngine.Object.DestroyImmediate(AIDebugControllerGUI);

					GameSessionManagerGUI GameSessionManagerGUI = UnityEngine.Object.FindObjectOfType(typeof(GameSessionManagerGUI)) as GameSessionManagerGUI;
					if (GameSessionManagerGUI)
						UnityEngine.Object.DestroyImmediate(GameSessionManagerGUI);

					WizardManagerGUI WizardManagerGUI = UnityEngine.Object.FindObjectOfType(typeof(WizardManagerGUI)) as WizardManagerGUI;
					if (WizardManagerGUI)
						UnityEngine.Object.DestroyImmediate(WizardManagerGUI);

					Debug.Enable = false;
				}
				else
				{
					// In a FinalRelease build, setting true stores the flag but adds no GUI and
					// leaves Debug.Enable as it was.
					if (!Manager.FinalRelease)
					{
						PelriVio.GameLogic GameLogic = UnityEngine.Object.FindObjectOfType(typeof(PelriVio.GameLogic)) as PelriVio.GameLogic;
						// The GetComponent check keeps repeated true assignments from stacking
						// duplicate GUI components on the same object.
						if (GameLogic && GameLogic.GetComponent<GameLogicGUI>() == null)
							GameLogic.gameObject.AddComponent<GameLogicGUI>();

						AIDebugController AIDebugController = UnityEngine.Object.FindObjectOfType(typeof(AIDebugController)) as AIDebugController;
						if (AIDebugController && AIDebugController.GetComponent<AIDebugControllerGUI>() == null)
							AIDebugController.gameObject.AddComponent<AIDebugControllerGUI>();

						GameSessionManager GameSessionManager = UnityEngine.Object.FindObjectOfType(typeof(GameSessionManager)) as GameSessionManager;
						if (GameSessionManager && GameSessionManager.GetComponent<GameSessionManagerGUI>() == null)
							GameSessionManager.gameObject.AddComponent<GameSessionManagerGUI>();

						WizardManager WizardManager = UnityEngine.Object.FindObjectOfType(typeof(WizardManager)) as WizardManager;
						if (WizardManager && WizardManager.GetComponent<WizardManagerGUI>() == null)
							WizardManager.gameObject.AddComponent<WizardManagerGUI>();

						Debug.Enable = true;
					}
				}
				// The tutorial close button follows the same flag and FinalRelease gate as the GUI
				// components. The lookup is by object name, so it only acts when an object called
				// TutorialManager is found.
				GameObject GameObjcet_TutorialManager = GameObject.Find("TutorialManager");
				if (!developerLog)
				{
					if (GameObjcet_TutorialManager)
					{
						GameObjcet_TutorialManager.GetComponent<TutorialManager>().HideCloseButton();
					}
				}
				else
				{
					if (!Manager.FinalRelease)
					{
						if (GameObjcet_TutorialManager)
						{
							GameObjcet_TutorialManager.GetComponent<TutorialManager>().ShowCloseButton();
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies only the audio and control fields, and leaves identity, currency and garage data
		/// untouched.
		/// </summary>
		public void CopySettingsFrom(ProfileV0 p)
		{
			MusicVolume = p.MusicVolume;
			SFXVolume = p.SFXVolume;
			ControlType = p.ControlType;
			ControlFlip = p.ControlFlip;
			AutoAccelerate = p.AutoAccelerate;
			AccelerometerSensitivity = p.AccelerometerSensitivity;
			SteeringSensitivity = p.SteeringSensitivity;
			JoypadSensitivity = p.JoypadSensitivity;
			CarStability = p.CarStability;
			StableSensitivity = p.StableSensitivity;
		}

		/// <summary>
		/// PlayerPrefs getters return 0, 0f or "" for a missing key, so on a fresh install this
		/// gives zero volumes, an empty ControlType and false for every flag. Flags are stored as
		/// ints, and any stored value other than 1 reads as false.
		/// </summary>
		public void LoadSettings()
		{
			MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
			SFXVolume = PlayerPrefs.GetFloat("SFXVolume");
			ControlType = PlayerPrefs.GetString("ControlType");
			ControlFlip = (PlayerPrefs.GetInt("ControlFlip") == 1);
			AutoAccelerate = (PlayerPrefs.GetInt("AutoAccelerate") == 1);
			AccelerometerSensitivity = PlayerPrefs.GetFloat("AccelerometerSensitivity");
			SteeringSensitivity = PlayerPrefs.GetFloat("SteeringSensitivity");
			JoypadSensitivity = PlayerPrefs.GetFloat("JoypadSensitivity");
			CarStability = (PlayerPrefs.GetInt("CarStability") == 1);
			StableSensitivity = PlayerPrefs.GetFloat("StableSensitivity");
		}

		/// <summary>
		/// Writes the same ten keys that LoadSettings reads. Booleans are stored as 1 or 0.
		/// PlayerPrefs.Save is not called here, so the data reaches disk only when Unity next
		/// flushes PlayerPrefs.
		/// </summary>
		public void SaveSettings()
		{
			PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
			PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
			PlayerPrefs.SetString("ControlType", ControlType);
			PlayerPrefs.SetInt("ControlFlip", ControlFlip ? 1 : 0);
			PlayerPrefs.SetInt("AutoAccelerate", AutoAccelerate ? 1 : 0);
			PlayerPrefs.SetFloat("AccelerometerSensitivity", AccelerometerSensitivity);
			PlayerPrefs.SetFloat("SteeringSensitivity", SteeringSensitivity);
			PlayerPrefs.SetInt("CarStability", CarStability ? 1 : 0);
			PlayerPrefs.SetFloat("StableSensitivity", StableSensitivity);
			PlayerPrefs.SetFloat("JoypadSensitivity", JoypadSensitivity);
		}

		/// <summary>
		/// Builds the serializable form of the profile. Dictionaries become parallel key and value
		/// arrays in enumeration order, lists become arrays, and cars and drivers are converted
		/// with ToV0.
		/// </summary>
		public SnapshotV1 CreateSnapshotV1()
		{
			List<string> keys = new List<string>();
			List<Snapshot> values = new List<Snapshot>();
			// Key and value are added in the same iteration, so index i of the keys array always
			// pairs with index i of the values array, which ApplySnapshotV1 relies on.
			foreach (KeyValuePair<string, Snapshot> keyValue in EventGarages)
			{
				keys.Add(keyValue.Key);
				values.Add(keyValue.Value);
			}

			List<string> EventKeys = new List<string>();
			List<GameProperty> EventValues = new List<GameProperty>();
			foreach (KeyValuePair<string, GameProperty> keyValue in Events)
			{
				EventKeys.Add(keyValue.Key);
				EventValues.Add(keyValue.Value);
			}

			// The override cars and drivers are converted into new V0 arrays here, before the
			// object initializer uses them.
			CarV0[] cars = OverrideMyCar.Select(c => c.ToV0()).ToArray();
			DriverItemV0[] drivers = OverrideMyDriver.Select(d => d.ToV0()).ToArray();


			// Of each of the three shields, only its CreationDate is carried into the snapshot.
			SnapshotV1 snap = new SnapshotV1()
			{
				Name = Name,
				Nickname = NickName,
				PhotoPath = PhotoPath,
				CountryCode = CountryCode,
				Gender = Gender,
				Gems = Gems,
				Money = Money,
				Trophy = Trophy,
				League = League,
				XP = XP,
				LastAttackAt = LastAttackAt,
				LastDailyRewardGivenAt = LastDailyRewardGivenAt,
				MarketRevision = MarketRevision,
				LastMysteryEventSession = LastMysteryEventSession,
				LastSponseredEventSession = LastSponseredEventSession,
				LastBackupRevision = LastBackupRevision,
				CurrentMarketDealKey = CurrentMarketDealKey,
				// Nitro
				NitroCountEveryBuy = NitroCountEveryBuy,
				NitroPrice = NitroPrice,
				Nitro = Nitro,
				// Fuel
				SpecialFuel = SpecialFuel,
				Fuel = Fuel,
				MaxFuel = MaxFuel,
				FuelHealTime = FuelHealTime,
				LastHealFuelDate = LastHealFuelDate,
				// Stats
				NumOfWins = NumOfWins,
				NumOfLosses = NumOfLosses,
				NumOfAttackWin = NumOfAttackWin,
				NumOfDefenceWin = NumOfDefenceWin,
				NumOfAttackLose = NumOfAttackLose,
				NumOfDefenceLose = NumOfDefenceLose,
				//Settings

				LastPlayed = LastPlayed,
				GarageScene = GarageScene,
				CompletedTutorial = CompletedTutorial,
				TotalTutorial = TotalTutorial,

				ClanRewardNitro = ClanRewardNitro,

				BattleLogs = BattleLogs.ToArray(),
				OfflineBattleLogs = OfflineBattleLogs.ToArray(),
				BattleLogsNotificationsCount = BattleLogsNotificationsCount,

				CurrentLanguage = CurrentLanguage,

				ShieldExpireAt = ShieldExpireAt,

				CurrentArea = CurrentArea,
				CurrentGame = CurrentGame,
				LocalCurrentGame = LocalCurrentGame,
				LastOpenedArea = LastOpenedArea,
				NextAreaToPlay = NextAreaToPlay,
				LastOpenedGarage = LastOpenedGarage,
				NextGarageToPlay = NextGarageToPlay,
				LastOpenedGame = LastOpenedGame,
				NextGameToPlay = NextGameToPlay,
				CurrentGarageObj = CurrentGarageObj,
				EventGarages_Keys = keys.ToArray(),
				EventGarages_Values = values.ToArray(),
				Events_Keys = EventKeys.ToArray(),
				Events_Values = EventValues.ToArray(),

				BoughtHoods = BoughtHoods.ToArray(),
				Areas = Areas.areas.ToArray(),

				NewsNotificationsCount = NewsNotificationsCount,

				CurrentReward = CurrentReward,
				PurshasedItems = purshasedItems.ToArray(),

				Garage = Garage,

				OverrideMyCar = cars,
				OverrideMyDriver = drivers,

				GameSessionHistory = GameSessionHistory.ToArray(),
				DailyEventHistory = DailyEventHistory.ToArray(),

				RecievedRequests = RecievedRequests.ToArray(),
				RecievedFuels = RecievedFuels.ToArray(),
				RecievedNos = RecievedNos.ToArray(),
				RecievedCash = RecievedCash.ToArray(),

				InAppCertificates = InAppCertificates.ToArray(),

				OneDayShield_CreationDate = OneDayShield.CreationDate,
				TwoDayShield_CreationDate = TwoDayShield.CreationDate,
				OneWeekShield_CreationDate = OneWeekShield.CreationDate,

				CurrentAppointment = CurrentAppointment,
				CurrentAppointments = CurrentAppointments.ToArray(),
				AppointmentsNotificationCount = AppointmentsNotificationCount,

				MutedFriends = MutedFriends.ToArray(),

				ActiveRequests = ActiveRequests.ToArray(),
				InvitedFriends = InvitedFriends.ToArray(),
				Sessions = Sessions.ToArray(),
				Requests = Requests.ToArray(),
				AcceptedRequests = AcceptedRequests.ToArray(),
				LastRequest = LastRequest,

				// Badges 
				FBLoginCount = FBLoginCount,
				FBLike = FBLike,
				FollowTwitter = FollowTwitter,
				YouTube = YouTube,
				RateUs = RateUs,
				LastSMSRewardGivenAt = LastSMSRewardGivenAt,
				LastEmailRewardGivenAt = LastEmailRewardGivenAt,

				// Ads Stats
				ApplifierVideoAds = ApplifierVideoAds,
				FlurryAds = FlurryAds,
				ChartboostAds = ChartboostAds,
				TapForTapAds = TapForTapAds,
				MoreGamesAds = MoreGamesAds,

				//News Feed
				FBFeedUnlockBadgeTier1 = FBFeedUnlockBadgeTier1,
				FBFeedUnlockBadgeTier2 = FBFeedUnlockBadgeTier2,
				FBFeedUnlockBadgeTier3 = FBFeedUnlockBadgeTier3,
				FBFeedUnlockBadgeTier4 = FBFeedUnlockBadgeTier4,
				FBFeedUnlockBadgeTier5 = FBFeedUnlockBadgeTier5,
				FBFeedUnlockBadgeTier6 = FBFeedUnlockBadgeTier6,
				FBFeedUnlockPoliceBadge = FBFeedUnlockPoliceBadge,
				FBFeedUnlockBossBadge = FBFeedUnlockBossBadge,
				FBFeedUnlockOneCarFromEachTierBadge = FBFeedUnlockOneCarFromEachTierBadge,
				UniqueItemsCount = UniqueItemsCount,

				FindMatch = FindMatch,
				MarketID = MarketID
			};

			return snap;
		}

		/// <summary>
		/// Reverses CreateSnapshotV1 field by field. Every array in the snapshot must be non-null,
		/// and each values array must be at least as long as its keys array. Otherwise an exception
		/// stops the method partway, with earlier fields already overwritten.
		/// </summary>
		public void ApplySnapshotV1(SnapshotV1 snapshot)
		{
			Name = snapshot.Name;
			NickName = snapshot.Nickname;
			PhotoPath = snapshot.PhotoPath;
			CountryCode = snapshot.CountryCode;
			Gender = snapshot.Gender;
			Gems = snapshot.Gems;
			Money = snapshot.Money;
			Trophy = snapshot.Trophy;
			League = snapshot.League;
			XP = snapshot.XP;
			LastAttackAt = snapshot.LastAttackAt;
			LastDailyRewardGivenAt = snapshot.LastDailyRewardGivenAt;
			MarketRevision = snapshot.MarketRevision;
			LastMysteryEventSession = snapshot.LastMysteryEventSession;
			LastSponseredEventSession = snapshot.LastSponseredEventSession;
			LastBackupRevision = snapshot.LastBackupRevision;
			CurrentMarketDealKey = snapshot.CurrentMarketDealKey;
			//Nitro
			NitroCountEveryBuy = snapshot.NitroCountEveryBuy;
			NitroPrice = snapshot.NitroPrice;
			Nitro = snapshot.Nitro;
			//Fuel
			SpecialFuel = snapshot.SpecialFuel;
			Fuel = snapshot.Fuel;
			MaxFuel = snapshot.MaxFuel;
			FuelHealTime = snapshot.FuelHealTime;
			LastHealFuelDate = snapshot.LastHealFuelDate;
			//Stats
			NumOfWins = snapshot.NumOfWins;
			NumOfLosses = snapshot.NumOfLosses;
			NumOfAttackWin = snapshot.NumOfAttackWin;
			NumOfDefenceWin = snapshot.NumOfDefenceWin;
			NumOfAttackLose = snapshot.NumOfAttackLose;
			NumOfDefenceLose = snapshot.NumOfDefenceLose;

			//Settings
			LastPlayed = snapshot.LastPlayed;
			GarageScene = snapshot.GarageScene;
			CompletedTutorial = snapshot.CompletedTutorial;
			TotalTutorial = snapshot.TotalTutorial;

			ClanRewardNitro = snapshot.ClanRewardNitro;

			// new List<T>(array) copies the elements, so later changes to the profile's lists do
			// not write into the snapshot's arrays.
			BattleLogs = new List<BattleLog>(snapshot.BattleLogs);
			OfflineBattleLogs = new List<BattleLog>(snapshot.OfflineBattleLogs);
			BattleLogsNotificationsCount = snapshot.BattleLogsNotificationsCount;

			CurrentLanguage = snapshot.CurrentLanguage;

			ShieldExpireAt = snapshot.ShieldExpireAt;

			//Areas
			CurrentArea = snapshot.CurrentArea;
			CurrentGame = snapshot.CurrentGame;
			LocalCurrentGame = snapshot.LocalCurrentGame;

			LastOpenedArea = snapshot.LastOpenedArea;
			NextAreaToPlay = snapshot.NextAreaToPlay;

			LastOpenedGarage = snapshot.LastOpenedGarage;
			NextGarageToPlay = snapshot.NextGarageToPlay;

			LastOpenedGame = snapshot.LastOpenedGame;
			NextGameToPlay = snapshot.NextGameToPlay;
			CurrentGarageObj = snapshot.CurrentGarageObj;
			// Clearing first keeps entries that are absent from the snapshot from surviving.
			// Dictionary.Add throws on a repeated key, so a snapshot with duplicate keys aborts
			// here.
			EventGarages.Clear();
			for (int i = 0; i < snapshot.EventGarages_Keys.Length; i++)
			{
				EventGarages.Add(snapshot.EventGarages_Keys[i], snapshot.EventGarages_Values[i]);
			}
			Events.Clear();
			for (int i = 0; i < snapshot.Events_Keys.Length; i++)
			{
				Events.Add(snapshot.Events_Keys[i], snapshot.Events_Values[i]);
			}
			BoughtHoods = serverUtiles.ToList(snapshot.BoughtHoods);
			Areas.areas = serverUtiles.ToList(snapshot.Areas);

			NewsNotificationsCount = snapshot.NewsNotificationsCount;

			CurrentReward = snapshot.CurrentReward;
			purshasedItems = serverUtiles.ToList(snapshot.PurshasedItems);

			Garage = snapshot.Garage;

			// Each V0 element is cast back to the profile types, mirroring the ToV0 conversion in
			// CreateSnapshotV1.
			OverrideMyCar = snapshot.OverrideMyCar.Select(c => (Car)c).ToList();
			OverrideMyDriver = snapshot.OverrideMyDriver.Select(d => (DriverItem)d).ToList();

			GameSessionHistory = serverUtiles.ToList(snapshot.GameSessionHistory);
			DailyEventHistory = serverUtiles.ToList(snapshot.DailyEventHistory);

			RecievedRequests = serverUtiles.ToList(snapshot.RecievedRequests);
			RecievedFuels = serverUtiles.ToList(snapshot.RecievedFuels);
			RecievedNos = serverUtiles.ToList(snapshot.RecievedNos);
			RecievedCash = serverUtiles.ToList(snapshot.RecievedCash);

			InAppCertificates = serverUtiles.ToList(snapshot.InAppCertificates);


			// Only the creation dates are restored, onto the shield objects the profile already
			// holds, so those objects must already exist.
			OneDayShield.CreationDate = snapshot.OneDayShield_CreationDate;
			TwoDayShield.CreationDate = snapshot.TwoDayShield_CreationDate;
			OneWeekShield.CreationDate = snapshot.OneWeekShield_CreationDate;

			CurrentAppointment = snapshot.CurrentAppointment;
			CurrentAppointments = serverUtiles.ToList(snapshot.CurrentAppointments);
			AppointmentsNotificationCount = snapshot.AppointmentsNotificationCount;

			MutedFriends = serverUtiles.ToList(snapshot.MutedFriends);

			ActiveRequests = serverUtiles.ToList(snapshot.ActiveRequests);
			InvitedFriends = serverUtiles.ToList(snapshot.InvitedFriends);
			Sessions = serverUtiles.ToList(snapshot.Sessions);
			Requests = serverUtiles.ToList(snapshot.Requests);
			AcceptedRequests = serverUtiles.ToList(snapshot.AcceptedRequests);
			LastRequest = snapshot.LastRequest;

			FBLoginCount = snapshot.FBLoginCount;
			FBLike = snapshot.FBLike;
			FollowTwitter = snapshot.FollowTwitter;
			YouTube = snapshot.YouTube;
			RateUs = snapshot.RateUs;
			LastSMSRewardGivenAt = snapshot.LastSMSRewardGivenAt;
			LastEmailRewardGivenAt = snapshot.LastEmailRewardGivenAt;

			ApplifierVideoAds = snapshot.ApplifierVideoAds;
			FlurryAds = snapshot.FlurryAds;
			ChartboostAds = snapshot.ChartboostAds;
			TapForTapAds = snapshot.TapForTapAds;
			MoreGamesAds = snapshot.MoreGamesAds;

			FBFeedUnlockBadgeTier1 = snapshot.FBFeedUnlockBadgeTier1;
			FBFeedUnlockBadgeTier2 = snapshot.FBFeedUnlockBadgeTier2;
			FBFeedUnlockBadgeTier3 = snapshot.FBFeedUnlockBadgeTier3;
			FBFeedUnlockBadgeTier4 = snapshot.FBFeedUnlockBadgeTier4;
			FBFeedUnlockBadgeTier5 = snapshot.FBFeedUnlockBadgeTier5;
			FBFeedUnlockBadgeTier6 = snapshot.FBFeedUnlockBadgeTier6;
			FBFeedUnlockPoliceBadge = snapshot.FBFeedUnlockPoliceBadge;
			FBFeedUnlockBossBadge = snapshot.FBFeedUnlockBossBadge;
			FBFeedUnlockOneCarFromEachTierBadge = snapshot.FBFeedUnlockOneCarFromEachTierBadge;
			UniqueItemsCount = snapshot.UniqueItemsCount;
			FindMatch = snapshot.FindMatch;
			MarketID = snapshot.MarketID;
		}

		// Garage



		public List<int> CalculatePlayingCars(PlayType guiPlayType, List<int> includeList, List<int> execludeList, int hood)
		{
			// An empty or null garage gives an empty line-up. Otherwise the method keeps cars
			// unlocked for this hood and already delivered, sorts them by CPI from high to low,
			// and moves the primary car to the front. Forced cars are then put ahead of it, and
			// the result is capped at three cars, or one for Alone. For example, with CPIs [50,
			// 80, 70], primary car 2 and WithCrew, the sort gives [1, 2, 0] and the primary move
			// gives [2, 1, 0]. For Alone the result is [2].
			if (Garage.Cars == null || Garage.Cars.Count == 0)
			{
				return new List<int>();
			}
			List<CarV0> list = new List<CarV0>();
			for (int i = 0; i < Garage.Cars.Count; i++)
			{
				var car = Garage.Cars[i];
				if (car.RequireHood > hood) continue;
				// A car whose DeliverAt is still in the future, compared in UTC, is not yet
				// usable.
				if (car.DeliverAt > DateTime.UtcNow) continue;

				if (includeList != null)
				{
					// Cars named in includeList are skipped here because they are inserted at the
					// front later, which would otherwise list them twice.
					if (includeList.Contains(i)) continue;
				}
				list.Add(car);
			}
			list.Sort((CarV0 x, CarV0 y) => y.CPI.CompareTo(x.CPI));
			if (guiPlayType == PlayType.Alone || guiPlayType == PlayType.WithCrew)
			{
				// The primary car is promoted only if it passed the hood and delivery filters;
				// otherwise it stays out of the line-up.
				CarV0 car = Garage.Cars[Garage.PrimaryCar];
				if (list.Contains(car))
				{
					list.Remove(car);
					list.Insert(0, car);
				}
			}

			if (includeList != null && includeList.Count > 0)
			{
				for (int i = 0; i < includeList.Count; i++)
				{
					CarV0 item = Garage.Cars[includeList[i]];
					// Each insert at index 0 pushes earlier inserts back, so forced cars end up in
					// reverse order, ahead of the primary car. For example, includeList [4, 1]
					// starts the list with cars 1 then 4. Forced cars bypass the hood and delivery
					// checks.
					list.Insert(0, item);
				}
			}
			// With three or more forced cars, the cap can push the primary car out of the line-up.
			var num = Math.Min(list.Count, 3);
			if (guiPlayType == PlayType.Alone)
			{
				num = Math.Min(num, 1);
			}
			var list2 = new List<int>();
			for (int i = 0; i < num; i++)
			{
				// Converts each chosen car object back into its index in the garage.
				var item = Garage.IndexOf(list[i]);
				list2.Add(item);
			}
			return list2;
		}

		/// <summary>
		/// Builds one driver entry per playing car, where -1 marks an empty slot. In Alone and
		/// WithCrew the first car always gets -1. Cars without a driver add nothing, which leaves
		/// slots that the best remaining drivers fill. For example, cars [2, 1, 0] in WithCrew,
		/// where car 1 has driver 3 and car 0 has none, give [-1, 3]. The best other drivers are
		/// then appended and the list trimmed to three, e.g. [-1, 3, 0].
		/// </summary>
		public List<int> CalculatePlayingDrivers(PlayType guiPlayType, List<int> includeDrivers, List<int> playingCars)
		{
			List<int> list = new List<int>();
			if (this.Garage.Drivers == null || this.Garage.Drivers.Count == 0)
			{
				// With no drivers at all, Alone and WithCrew still get a single -1 entry, and
				// other play types get an empty list.
				if (guiPlayType == PlayType.Alone || guiPlayType == PlayType.WithCrew)
				{
					list.Add(-1);
				}
				return list;
			}
			for (int i = 0; i < playingCars.Count; i++)
			{
				int car = playingCars[i];
				if (car == -1)
				{
					list.Add(-1);
				}
				else
				{
					var goodCar = this.Garage.Cars[car];

					if (i == 0 && (guiPlayType == PlayType.Alone || guiPlayType == PlayType.WithCrew))
					{
						list.Add(-1);
					}
					else
					{
						if (goodCar.DriverIndex != -1)
						{
							list.Add(goodCar.DriverIndex);
						}
					}
				}
			}
			if (includeDrivers != null && includeDrivers.Count > 0)
			{
				for (int i = 0; i < includeDrivers.Count; i++)
				{
					if (!list.Contains(includeDrivers[i]))
					{
						if (guiPlayType == PlayType.Alone || guiPlayType == PlayType.WithCrew)
						{
							if (list.Count > 0)
							{
								// Inserting at index 1 keeps the -1 entry of the first car in
								// front, so forced drivers come straight after it.
								list.Insert(1, includeDrivers[i]);
							}
							else
							{
								Debug.LogError("PlayingDrivers.Count is zero");
							}
						}
						else
						{
							// For other play types, forced drivers go to the very front, in
							// reverse of their order in includeDrivers.
							list.Insert(0, includeDrivers[i]);
						}
					}
				}
			}

			// Passing the current list as the exclusion set means the appended drivers never
			// repeat one already chosen.
			List<int> bestDrivers = GetBestDrivers(list);
			if (bestDrivers.Count > 0)
			{
				for (int i = 0; i < bestDrivers.Count; i++)
				{
					list.Add(bestDrivers[i]);
				}
			}
			// Extra entries beyond one per playing car are removed from the end, so the lowest-CPI
			// fillers are the first dropped.
			if (list.Count > playingCars.Count)
			{
				list.RemoveRange(playingCars.Count, list.Count - playingCars.Count);
			}
			return list;
		}

		/// <summary>
		/// Returns every driver index not listed in execlude, sorted by CPI from high to low. A -1
		/// in the exclusion list has no effect because indices start at 0. List.Sort is unstable,
		/// so drivers with equal CPI may come back in any order.
		/// </summary>
		public List<int> GetBestDrivers(List<int> execlude)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < this.Garage.Drivers.Count; i++)
			{
				int item = i;
				if (execlude != null)
				{
					if (execlude.Contains(item))
						continue;
				}
				list.Add(item);
			}
			list.Sort((int x, int y) => this.Garage.Drivers[y].CPI.CompareTo(this.Garage.Drivers[x].CPI));
			return list;
		}

		/// <summary>
		/// Returns the stored tuning for carKey, or null when the table is null, empty or has no
		/// entry for that key.
		/// </summary>
		public CarTuningsData GetTune(string carKey)
		{
			if (this.CarsTuning == null || this.CarsTuning.Count == 0)
			{
				return null;
			}
			if (this.CarsTuning.ContainsKey(carKey))
			{
				return this.CarsTuning[carKey];
			}
			return null;
		}

		/// <summary>
		/// Builds a new CarTuningsData from the stored one through its copy constructor, so callers
		/// get a separate object instead of the stored entry. It returns null when no tuning is
		/// stored.
		/// </summary>
		public CarTuningsData CreateTune(string carKey)
		{
			CarTuningsData tune = this.GetTune(carKey);
			if(tune == null)
				return null;

			CarTuningsData ret = new CarTuningsData(tune);
			
			return ret;
		}

		/// <summary>
		/// Sets each bundle's price and waiting time to the sums over the cars it lists. For
		/// example, cars priced 100 and 250 with waits 30 and 60 give a price of 350 and a wait of
		/// 90. Any earlier price is overwritten, and later changes to car prices are not reflected
		/// until this runs again.
		/// </summary>
		public void InitializeBundles()
		{
			List<Market.Item> list = this.MarketPlace.GetAllItemsByCategory(Market.Category.Bundle);
			foreach (Market.Item item in list)
			{
				double num = 0.0;
				double num2 = 0.0;
				// Every market item in the Bundle category must carry BundleItem data, or this
				// cast throws.
				BundleItem bundleItem = (BundleItem)item.Data;
				foreach (string key in bundleItem.Cars)
				{
					Market.Item item2 = this.MarketPlace.GetItem(key);
					// Car keys the market does not know add nothing, so a bundle none of whose
					// cars are found gets a price and wait of 0.
					if (item2 != null)
					{
						num += item2.Price;
						num2 += item2.WaitingTime;
					}
				}
				item.Price = num;
				item.WaitingTime = num2;
			}
		}
	}
}
