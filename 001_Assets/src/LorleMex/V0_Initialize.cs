using System;
using System.Collections.Generic;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
    //! Initialize new player's profile
    public partial class V0_Initialize : ActionV0
    {
        /// <summary>
        /// Action ID copied from the stream action in Initialize; Validate accepts the action only
        /// when this equals 1.
        /// </summary>
        int id;
        /// <summary>
        /// Revision of the initialize action; it starts at 2 and Initialize replaces it with
        /// ac.Revision. Apply stores it as InitVersion and uses it to pick the tutorial count and
        /// whether the starter driver is granted.
        /// </summary>
        int Version = 2;
        public string Name;
        /// <summary>
        /// Read from the JSON payload; a null value becomes "Player" when Apply writes the
        /// profile's NickName.
        /// </summary>
        public string Nickname;

        /// <summary>
        /// Initializes the battle logs.
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeBattleLogs(ref ProfileV0 profile)
        {
            // Fresh empty lists replace any earlier online and offline logs, so a re-initialized
            // profile keeps no battle history.
            profile.BattleLogs = new List<BattleLog>();
            profile.OfflineBattleLogs = new List<BattleLog>();
        }

        /// <summary>
        /// Initialize finding rules
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeFindMatchRules(ref ProfileV0 profile)
        {
            // The rules object is initialized before it is assigned, so the profile never holds an
            // uninitialized FindMatchRules.
            FindMatchRules rules = new FindMatchRules();
            rules.Initialize();
            profile.FindMatch = rules;
        }

        /// <summary>
        /// Initialize news
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeNews(ref ProfileV0 profile)
        {
            profile.NewsLogs = new List<ProfileV0.NewsLog>();
        }

        /// <summary>
        /// Initialize scenes info
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeScenesInfo(ref ProfileV0 profile)
        {
            // Each scene list is rebuilt from scratch in a fixed order. Menu, splash and tutorial
            // entries carry an empty display Name, while level entries pair a scene with the name
            // shown for it. "TutorialScene" is listed under both MenuScenes and TutorialScenes,
            // and StoryScenes stays empty.
            profile.MenuScenes = new List<SceneInfo>();
            profile.MenuScenes.Add(new SceneInfo { Scene = "profile_menu", Name = string.Empty });
            profile.MenuScenes.Add(new SceneInfo { Scene = "MainmenuGarage", Name = string.Empty });
            profile.MenuScenes.Add(new SceneInfo { Scene = "MainmenuGarage_IPhone", Name = string.Empty });
            profile.MenuScenes.Add(new SceneInfo { Scene = "TutorialScene", Name = string.Empty });

            profile.LevelScenes = new List<SceneInfo>();
            profile.LevelScenes.Add(new SceneInfo { Scene = "AirportDrifting", Name = "Airport" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "AlMeydanDrifting", Name = "Al Meydan" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "AtlantisDrifting", Name = "Atlantis" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "DryDock", Name = "Drydock" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "DubaiMall", Name = "Dubai Mall" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "DubaiMall_backyard", Name = "Dubai Mall East" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "DubaiMall_backyard_2", Name = "Dubai Mall West" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "DubaiMall_backyard_3", Name = "Dubai Mall South" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "JBRDrifting", Name = "JBR" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "MOE_backyard_1", Name = "MOE East" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "MOE_backyard_2", Name = "MOE West" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "MOE_backyard_3", Name = "MOE South" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "SkiDubaiDrifting", Name = "Ski Dubai " });
            profile.LevelScenes.Add(new SceneInfo { Scene = "SkyDiveDrifting", Name = "Skydive" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "WTC_Day", Name = "WTC Day" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "Atlantis_Backyard_1_Tutorial", Name = "Atlantis" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "JBRDrifting_tutorial", Name = "JBR" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "Atlantis_Backyard_1", Name = "Burj Al Arab" });
            profile.LevelScenes.Add(new SceneInfo { Scene = "JLT_1", Name = "Jumeirah Lake Towers" });

            profile.StoryScenes = new List<SceneInfo>();

            profile.SplashScenes = new List<SceneInfo>();
            profile.SplashScenes.Add(new SceneInfo { Scene = "LoginScene", Name = string.Empty });

            profile.TutorialScenes = new List<SceneInfo>();
            profile.TutorialScenes.Add(new SceneInfo { Scene = "TutorialScene", Name = string.Empty });
        }

        /// <summary>
        /// Initialize shields
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeShields(ref ProfileV0 profile)
        {
            // DateTime.MinValue is the earliest representable date, so any comparison against the
            // current time treats these moments as already past. The shield members are written in
            // place, not created here.
            profile.ShieldExpireAt = DateTime.MinValue;
            profile.OneDayShield.CreationDate = DateTime.MinValue;
            profile.TwoDayShield.CreationDate = DateTime.MinValue;
            profile.OneWeekShield.CreationDate = DateTime.MinValue;
        }

        /// <summary>
        /// Initialize team 
        /// </summary>
        /// <param name="profile"> Player profile </param>
        void InitializeTeam(ref ProfileV0 profile)
        {
            profile.PlayingCars = new List<int>();
            profile.PlayingDrivers = new List<int>();
        }

        /// <summary>
        /// The profile argument is not consulted; validity rests only on the action ID read in
        /// Initialize.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            return (id == 1);
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Apply resets every tracked value to its starting state, then runs the
            // sub-initializers in a set order, then overrides a few values after them.
            profile.InitVersion = Version;
            profile.Name = Name;
            // A null Nickname falls back to "Player"; an empty string is kept as it is.
            profile.NickName = (Nickname == null) ? "Player" : Nickname;

            // General
            profile.Gems = 0;
            profile.Money = 0;
            profile.XP = 0;
            profile.Trophy = 0;
            profile.SpecialFuel = 0;

			profile.NitroCountEveryBuy = 5;
			
			profile.NitroPrice = 1;
			
            profile.Nitro = 100;
            profile.Fuel = 10;
            profile.MaxFuel = 10;
            profile.NumOfWins = 0;
            profile.NumOfLosses = 0;
            profile.PhotoPath = "avatars/avatar01";
            profile.CompletedTutorial = 0;
            // Only revision 1 gets 11 tutorial steps; every other revision, including the default
            // 2, gets 4.
            profile.TotalTutorial = (Version == 1) ? 11 : 4;
            profile.UniqueItemsCount = 0;
            profile.GarageScene = "MainmenuGarage";
            profile.CountryCode = "CG";
            profile.Gender = "male";

            profile.GameSessionHistory = new List<ProfileV0.GamePlayedSession>();
            profile.DailyEventHistory = new List<ProfileV0.GamePlayedSession>();
            profile.Sessions = new List<System.DateTime>();

            // social
            profile.FBLoginCount = 0;
            profile.FBLike = false;
            profile.FollowTwitter = false;
            profile.YouTube = false;
            profile.RateUs = false;
            profile.ClanRewardNitro = 0;

            // Facebook badge unlock
            profile.FBFeedUnlockBadgeTier1 = false;
            profile.FBFeedUnlockBadgeTier2 = false;
            profile.FBFeedUnlockBadgeTier3 = false;
            profile.FBFeedUnlockBadgeTier4 = false;
            profile.FBFeedUnlockBadgeTier5 = false;
            profile.FBFeedUnlockBadgeTier6 = false;
            profile.FBFeedUnlockPoliceBadge = false;
            profile.FBFeedUnlockPoliceBadge = false;
            profile.FBFeedUnlockBossBadge = false;
            profile.FBFeedUnlockOneCarFromEachTierBadge = false;
            profile.SMSRewardDays = 1;
            profile.EmailRewardDays = 1;
            profile.LastSMSRewardGivenAt = DateTime.MinValue;
            profile.LastEmailRewardGivenAt = DateTime.MinValue;
            profile.ApplifierVideoAds = 0;
            profile.FlurryAds = 0;
            profile.ChartboostAds = 0;
            profile.TapForTapAds = 0;
            profile.MoreGamesAds = 0;
            profile.LastRequest = 0;
            profile.Requests = new List<RequestInfo>();
            profile.ActiveRequests = new List<int>();
            profile.InvitedFriends = new List<string>();
            profile.MutedFriends = new List<string>();
            profile.RecievedRequests = new List<RecievedRequest>();
            profile.RecievedFuels = new List<RecievedFuel>();
            profile.RecievedNos = new List<RecievedNos>();
            profile.RecievedCash = new List<RecievedCash>();
            profile.AcceptedRequests = new List<ProfileV0.AcceptedRequest>();
            profile.InAppCertificates = new List<string>();
            profile.purshasedItems = new List<ProfileV0.Market.Item>();
            // InitializeMarket runs before the other sub-initializers and before the
            // starter-driver lookup below, so anything later that reads the marketplace finds it
            // already set up.
            InitializeMarket(ref profile);
            InitializeTunning(ref profile);
            InitializeGarage(ref profile);
            InitializeGames(ref profile);
            // Called right after InitializeGames so it works from the freshly built game list.
            profile.CalculateNextGameToPlay();
            InitializeRewards(ref profile);
            InitializeAchievements(ref profile);
            InitializeShields(ref profile);
            InitializeTeam(ref profile);
            InitializeBattleLogs(ref profile);
            InitializeAppointmentEvents(ref profile);
            InitializeScenesInfo(ref profile);
            InitializeFindMatchRules(ref profile);

            // These counters are assigned after the sub-initializers, so these values win over
            // anything those methods set for the same fields.
            profile.BoughtHoods = new List<int>();
            profile.CurrentGame = null;
            profile.LastUnlockedHood = 0;
            profile.LastOpenedArea = 0;
            profile.NextAreaToPlay = 0;

            profile.LastOpenedGarage = 0;
            profile.NextGarageToPlay = 0;
            // Set after InitializeGarage, so the cap of 4 replaces whatever MaxLevel that call
            // left.
            profile.Garage.MaxLevel = 4;

            profile.LastOpenedGame = 0;
            profile.NextGameToPlay = 0;

            // Adding a driver, set the delivery date to the action's stamp
            if (Version > 1)
            {
                // Revisions above 1 receive the "Sniper_1" driver from the marketplace filled
                // earlier in Apply. It is added with the current UTC time, and its delivery time
                // is then replaced by the action's stamp.
                var item = profile.MarketPlace.GetItem("Sniper_1");
                var driver_item = DriverItemV0.AddDriver(item, profile, DateTime.UtcNow);
                try
                {
                    // ActionStamp is read as an OLE Automation date, a count of days from that
                    // format's base where fractions are parts of a day, so 2.25 means two days and
                    // six hours after the base. FromOADate throws for values outside its range.
                    driver_item.DeliverAt = DateTime.FromOADate(ActionStamp);
                }
                catch (Exception)
                {
                    // An out-of-range stamp still yields a delivery time, the earliest possible
                    // date, so Apply does not fail here.
                    driver_item.DeliverAt = DateTime.MinValue;
                }
                // XP is zeroed again after the driver is added, so the profile leaves Apply with
                // zero XP whatever AddDriver did.
                profile.XP = 0;
            }
        }

        /// <summary>
        /// Rebuilds the action from a stored stream entry: the revision becomes Version, the ID
        /// becomes id, and the payload JSON is mapped onto Data to restore Name and Nickname.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            Version = ac.Revision;
            id = ac.ID;

            // The payload must be JSON that LitJson can map to Data; a malformed payload throws
            // here, and nothing after this line runs.
            Data ds = JsonMapper.ToObject<Data>(ac.Payload);
            Name = ds.Name;
            Nickname = ds.Nickname;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            // Writes the inverse of what Initialize reads: the revision, the class name as the
            // action type, the JSON holding Name and Nickname, and the current UTC time as an OLE
            // Automation date. The profile argument is not used.
            acs.Push(
                Version, GetType().Name,
                JsonMapper.ToJson(
                    new Data
                    {
                        Name = Name,
                        Nickname = Nickname
                    }
                ),
                DateTime.UtcNow.ToOADate()
            );
        }

        public override string Dump()
        {
            // Returns a fixed label, so every instance dumps the same text whatever its name or
            // revision.
            return ("Initialize");
        }
    }
}
