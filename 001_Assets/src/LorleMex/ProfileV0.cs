using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelriVio;
using ProtoBuf;
using ProtoBuf.Meta;
using System.Security.Cryptography;
using static LorleMex.Wizard;
using UnityEngine;

namespace LorleMex { using Action = System.Action;
    /// <summary>
    /// Repesents a profile with all it's information and settings
    /// </summary>
    [ProtoContract]
    public partial class ProfileV0
    {
        #region Fields

        /// <summary>
        /// This is a fixed readonly tag naming this profile type. It is set once at construction
        /// and carries no ProtoMember attribute.
        /// </summary>
        public readonly string Class = "ProfileV0";

        /// <summary>
        /// Gift the user recieve per daily session
        /// </summary>
        public int SMSRewardDays = 1;

        /// <summary>
        /// Gift the user recieve per daily session
        /// </summary>
        public int EmailRewardDays = 1;

        /// <summary>
        /// A field to hold profile's initial ver
        /// </summary>
        public int InitVersion;

        /// <summary>
        /// Sync count
        /// </summary>
        private int syncCount_;

        /// <summary>
        /// Server revision
        /// </summary>
        public int ServerRevision;

        /// <summary>
        /// Market revision
        /// </summary>
        public int MarketRevision;

        /// <summary>
        /// is user tester 
        /// </summary>
        public bool isTesting = false;

        /// <summary>
        /// The last revision this user is in.
        /// </summary>
        public int LastRevision;

        /// <summary>
        /// The last mystery event session
        /// </summary>
        public int LastMysteryEventSession;

        /// <summary>
        /// The last sponsered event session
        /// </summary>
        public int LastSponseredEventSession;

        /// <summary>
        /// The last backup revision
        /// </summary>
        public int LastBackupRevision;

        /// <summary>
        /// RecievedRequests
        /// </summary>
        public List<RecievedRequest> RecievedRequests;

        /// <summary>
        /// RecievedFuels
        /// </summary>
        public List<RecievedFuel> RecievedFuels;

        /// <summary>
        /// RecievedNos
        /// </summary>
        public List<RecievedNos> RecievedNos;

        /// <summary>
        /// RecievedCash
        /// </summary>
        public List<RecievedCash> RecievedCash;

        /// <summary>
        /// Generated Claims using market in-app purchase
        /// </summary>
        public List<string> InAppCertificates;

        /// <summary>
        /// Last daily reward given at
        /// </summary>
        public DateTime LastDailyRewardGivenAt;

        /// <summary>
        /// The sessions this player logged in at.
        /// </summary>
        public List<DateTime> Sessions;
      
        /// <summary>
        /// First time use applicaiton
        /// </summary>
        public bool FirstTimeExecution;

        /// <summary>
        /// The current market deal key
        /// </summary>
        public string CurrentMarketDealKey = null;

        /// <summary>
        /// The name
        /// </summary>
        public string Name;

        /// <summary>
        /// Nickname of the player
        /// </summary>
        public string NickName;

        /// <summary>
        /// Experince Points
        /// </summary>
        public Double XP;

        /// <summary>
        /// League
        /// </summary>
        public Int32 League = 0;

        /// <summary>
        /// Trophy count
        /// </summary>
        public Double Trophy = 0;

        /// <summary>
        /// The last attack at date
        /// </summary>
        public DateTime LastAttackAt = DateTime.MinValue;

        /// <summary>
        /// Gems
        /// </summary>
        private int gems = 0;

        /// <summary>
        /// Money
        /// </summary>
        private double money = 0;

        /// <summary>
        /// Consumption
        /// </summary>
        public int ConsumptionMoney;

        /// <summary>
        /// Supplay
        /// </summary>
        public int SupplyMoney;

        /// <summary>
        /// Consumption
        /// </summary>
        public int ConsumptionGold;

        /// <summary>
        /// Supplay
        /// </summary>
        public int SupplyGold;

        /// <summary>
        /// Number of nitros per one buy
        /// </summary>
        public int NitroCountEveryBuy;

        /// <summary>
        /// Number of gold needed to buy one Nitro
        /// </summary>
        public int NitroPrice;

        /// <summary>
        /// Clan reward nitro
        /// </summary>
        public double ClanRewardNitro = 0;

        /// <summary>
        /// Nitro
        /// </summary>
        public double Nitro;

        /// <summary>
        /// Special fuel for special event
        /// </summary>
        public double SpecialFuel = 0;

        /// <summary>
        /// Fuel
        /// </summary>
        public double Fuel;

        /// <summary>
        /// Max fuel
        /// </summary>
        public double MaxFuel;

        /// <summary>
        /// Fuel heal time
        /// </summary>
        public double FuelHealTime;

        /// <summary>
        /// last healed fuel date
        /// </summary>
        public DateTime LastHealFuelDate;

        /// <summary>
        /// Number of Wins
        /// </summary>
        public int NumOfWins;

        /// <summary>
        /// Number of Losses
        /// </summary>
        public int NumOfLosses;

        /// <summary>
        /// Number of attack wins.
        /// </summary>
        public int NumOfAttackWin = 0;

        /// <summary>
        /// Number of defence wins.
        /// </summary>
        public int NumOfDefenceWin = 0;

        /// <summary>
        /// Number of attack loses
        /// </summary>
        public int NumOfAttackLose = 0;

        /// <summary>
        /// The  number of defence loses.
        /// </summary>
        public int NumOfDefenceLose = 0;

        /// <summary>
        /// The photo path.
        /// If it is empty string then there is no photo path else
        /// there are three cases
        /// 1- the path sign points to the local save as a key               [key]
        /// 2- the path sign points to the facebook photo api like .../myid/photo?size=800 ... please see facebook api for more information
        /// 3- the path sign points to some http address
        /// </summary>
        public string PhotoPath;

        /// <summary>
        /// S last logedin
        /// </summary>
        public string LastPlayed;

        /// <summary>
        /// Counry coder
        /// </summary>
        public string CountryCode;

        /// <summary>
        /// gender
        /// </summary>
        public string Gender;

        /// <summary>
        /// Last Error
        /// </summary>
        public string LastError;

        /// <summary>
        /// Garage scene
        /// </summary>
        public string GarageScene;

        /// <summary>
        /// Completed tutorial
        /// </summary>
        public Double CompletedTutorial = 0;

        /// <summary>
        /// Total tutorial
        /// </summary>
        public Double TotalTutorial = 0;

        /// <summary>
        /// Muted Friends
        /// </summary>
        public List<string> MutedFriends;

        /// <summary>
        /// Times user has Logged in to facebook
        /// </summary>
        public int FBLoginCount;

        /// <summary>
        /// Returns true if the user likes the page.
        /// </summary>
        public bool FBLike;

        /// <summary>
        /// Follow on twitter.If wants to get the titlel
        /// </summary>
        public bool FollowTwitter;
        
        /// <summary>
        /// Subscribe to youtube .If the user subscribe this will be true
        /// </summary>
        public bool YouTube;

        /// <summary>
        /// RateUs .If the user rateus this will be true
        /// </summary>
        public bool RateUs;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBadgeTier1;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBadgeTier2;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBadgeTier3;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBadgeTier4;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBadgeTier5;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBadgeTier6;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockPoliceBadge;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockBossBadge;

        /// <summary>
        /// Badges about succeded to draw a badge on facebook.
        /// </summary>
        public bool FBFeedUnlockOneCarFromEachTierBadge;

        /// <summary>
        /// Facebook game players
        /// </summary>
        [ProtoMember(1)]
        public List<FacebookFriend> FacebookGamePlayers = new List<FacebookFriend>();

        /// <summary>
        /// FacebookFriends
        /// </summary>
        public List<FacebookFriend> FacebookFriends = new List<FacebookFriend>();

        /// <summary>
        /// FacebookMe
        /// </summary>
        public FacebookFriend FacebookMe = new FacebookFriend();

        /// <summary>
        /// Last sms reward given at
        /// </summary>
        public DateTime LastSMSRewardGivenAt = DateTime.MinValue;

        /// <summary>
        /// Last email reward given at
        /// </summary>
        public DateTime LastEmailRewardGivenAt = DateTime.MinValue;

        /// <summary>
        /// Applifier Number of videos ad started
        /// </summary>
        public int ApplifierVideoAds;

        /// <summary>
        /// Flurry Ads
        /// </summary>
        public int FlurryAds;

        /// <summary>
        /// ChartboostAds
        /// </summary>
        public int ChartboostAds;

        /// <summary>
        /// TapForTapAds
        /// </summary>
        public int TapForTapAds;

        /// <summary>
        /// MoreGamesAds
        /// </summary>
        public int MoreGamesAds;

        /// <summary>
        /// OverrideMyCars
        /// </summary>
        public List<Car> OverrideMyCar = new List<Car>();

        /// <summary>
        /// OverrideMyDrivers
        /// </summary>
        public List<DriverItem> OverrideMyDriver = new List<DriverItem>();

        /// <summary>
        /// The current language
        /// </summary>
        public string CurrentLanguage = "English";

        /// <summary>
        /// Ad config values
        /// </summary>
        public ConfigValues AdConfigValues = DefaultConfigValues;

        /// <summary>
        /// Game History
        /// </summary>
        public List<GamePlayedSession> GameSessionHistory;

        /// <summary>
        /// Daily event history.
        /// </summary>
        public List<GamePlayedSession> DailyEventHistory;

        /// <summary>
        /// Last share picture at...
        /// </summary>
        public DateTime LastSharedPictureAt;

        /// <summary>
        /// Last share picture at...
        /// </summary>
        public DateTime LastSharedVideoAt;

        /// <summary>
        /// Last share picture at...
        /// </summary>
        public DateTime LastSharedStatusAt;

        /// <summary>
        /// Last time cars amount was more than drivers amount (the user had more cars and no drivers)                        
        /// </summary>
        public DateTime LastTimeCarsMoreThanDriver = DateTime.MinValue;

        /// <summary>
        /// The last time drivers Amount was more than the car amount
        /// </summary>
        public DateTime LastTimeDriversMoreThanCar = DateTime.MinValue;

        /// <summary>
        /// The last time team buy
        /// </summary>
        public DateTime LastTeamBuyAt = DateTime.MinValue;

        /// <summary>
        /// The las time decoration bought
        /// </summary>
        public DateTime LastDecorationBuyAt = DateTime.MinValue;

        /// <summary>
        /// The last friend challleng at
        /// </summary>
        public DateTime LastFriendChallengeAt = DateTime.MinValue;

        /// <summary>
        /// The market id
        /// </summary>
        public int MarketID = 0;

        /// <summary>
        /// market place
        /// </summary>
        public Market MarketPlace;

        /// <summary>
        /// Unique item count
        /// </summary>
        public int UniqueItemsCount = 0;

        /// <summary>
        /// Reward
        /// </summary>
        public Reward CurrentReward;

        /// <summary>
        /// Achieved close camp.
        /// If the user points to a other user close to my achieved score the achieved_closecam part increase
        /// and when the user passes its max value then should get reward
        /// </summary>
        public int Achieved_CloseShaveCount = 0;

        /// <summary>
        /// The maximum close shave count
        /// </summary>
        public int Max_CloseShaveCount;

        /// <summary>
        /// The reward that should be given if the user achieves close shave
        /// </summary>
        public int Reward_Max_CloseShave;

        /// <summary>
        /// Stores act profile achievements infomation
        /// </summary>
        public Achievements Achievements;      

        /// <summary>
        /// The settings valus. Use the valus in this class properly to get customer settings
        /// </summary>
        public SettingValuesV0 Settings = new SettingValuesV0
        {
            FreeLoaders = new SettingValuesV0.ConfigVariables { MinSessionToDisplayAd = 2 },
            Minnows = new SettingValuesV0.ConfigVariables { MinSessionToDisplayAd = 2 },
            Dolphins = new SettingValuesV0.ConfigVariables { MinSessionToDisplayAd = 2 },
            Whales = new SettingValuesV0.ConfigVariables { MinSessionToDisplayAd = 2 }
        };

        /// <summary>
        /// The game history
        /// </summary>
        public List<BattleLog> BattleLogs;

        /// <summary>
        /// The offline battle logs
        /// </summary>
        public List<BattleLog> OfflineBattleLogs;

        /// <summary>
        /// The game history notifications count
        /// THis is used to indicate the count of the battle logs read so far
        /// </summary>
        public int BattleLogsNotificationsCount = 0;

        /// <summary>
        /// The current appointment
        /// </summary>
        public Appointment CurrentAppointment;

        /// <summary>
        /// The current appointments
        /// </summary>
        public List<Appointment> CurrentAppointments;

        /// <summary>
        /// The appointments notification count
        /// </summary>
        public int AppointmentsNotificationCount = 0;

        /// <summary>
        /// The calendar
        /// </summary>
        public Dictionary<string, CalendarEvent> AllCalendarEvents;

        /// <summary>
        /// The active requests
        /// </summary>
        public List<int> ActiveRequests;

        /// <summary>
        /// One day shield
        /// </summary>
        public Shield OneDayShield = new Shield()
        {
            Name = "One Day Shield",
            Desc = String.Empty,
            ShieldHours = 24,
            Gold = 100,
            CoolDown = 5,
            CreationDate = DateTime.MinValue
        };

        /// <summary>
        /// Two day shield
        /// </summary>
        public Shield TwoDayShield = new Shield()
        {
            Type = Shield.ShieldType.TwoDayShield,
            Name = "Two Day Shield",
            Desc = String.Empty,
            ShieldHours = 48,
            Gold = 150,
            CoolDown = 10,
            CreationDate = DateTime.MinValue
        };

        /// <summary>
        /// One week shield
        /// </summary>
        public Shield OneWeekShield = new Shield()
        {
            Type = Shield.ShieldType.OneWeekShield,
            Name = "One Week Shield",
            Desc = String.Empty,
            ShieldHours = 24 * 7,
            Gold = 250,
            CoolDown = 35,
            CreationDate = DateTime.MinValue
        };

        /// <summary>
        /// Gets the cars at the market
        /// </summary>
        private List<ProfileV0.Market.Item> marketCars = new List<Market.Item>();

        /// <summary>
        /// Gets the cars at my tier market.
        /// </summary>
        private List<ProfileV0.Market.Item> myTierMarketCars = new List<Market.Item>();

        /// <summary>
        /// The market drivers
        /// </summary>
        private List<ProfileV0.Market.Item> marketDrivers = new List<Market.Item>(); 
        
        /// <summary>
        /// The my cars keys. If the key exists in this list then the user delivered it or has it in the garage.
        /// </summary>
        List<string> myCarsKeys = new List<string>();

        /// <summary>
        /// The my drivers keys. If the key exists in this list then the user delivered it or has it in the garage.
        /// </summary>
        List<string> myDriversKeys = new List<string>();

        /// <summary>
        /// The invited friends
        /// </summary>
        public List<string> InvitedFriends;

        /// <summary>
        /// This carries no ProtoMember attribute, so like most public fields in this class it is
        /// not part of the protobuf contract.
        /// </summary>
        public FindMatchRules FindMatch;

        /// <summary>
        /// The event garages
        /// </summary>
        public Dictionary<string, Snapshot> EventGarages;

        /// <summary>
        /// The events
        /// </summary>
        public Dictionary<string, GameProperty> Events;

        /// <summary>
        /// The bought hoods
        /// </summary>
        public List<int> BoughtHoods;

        /// <summary>
        /// The areas
        /// </summary>
        public Areas Areas;

        /// <summary>
        /// The last unlocked hood
        /// </summary>
        public int LastUnlockedHood;

        /// <summary>
        /// The current area
        /// </summary>
        public int CurrentArea;

        /// <summary>
        /// The current game
        /// </summary>
        public GamePropertySnapshotV0 CurrentGame;

        /// <summary>
        /// The local current game
        /// </summary>
        public GamePropertyV0 LocalCurrentGame;

        /// <summary>
        /// The replay session
        /// </summary>
        public object ReplaySession;

        /// <summary>
        /// The last opened area
        /// </summary>
        public int LastOpenedArea;

        /// <summary>
        /// The next area to play
        /// </summary>
        public int NextAreaToPlay;

        /// <summary>
        /// The last opened garage
        /// </summary>
        public int LastOpenedGarage;

        /// <summary>
        /// The next garage to play
        /// </summary>
        public int NextGarageToPlay;

        /// <summary>
        /// The last opened game
        /// </summary>
        public int LastOpenedGame;

        /// <summary>
        /// The next game to play
        /// </summary>
        public int NextGameToPlay;

        /// <summary>
        /// The current garage opponent
        /// </summary>
        public GarageOpponentV0 CurrentGarageObj;

        /// <summary>
        /// The garage
        /// </summary>
        public Garage Garage;

        /// <summary>
        /// The purshased items
        /// </summary>
        public List<ProfileV0.Market.Item> purshasedItems;

        /// <summary>
        /// The news logs
        /// </summary>
        public List<NewsLog> NewsLogs;

        /// <summary>
        /// The news notifications count
        /// </summary>
        public int NewsNotificationsCount;

        /// <summary>
        /// The requests
        /// </summary>
        public List<RequestInfo> Requests;

        /// <summary>
        /// The accepted requests
        /// </summary>
        public List<AcceptedRequest> AcceptedRequests;

        /// <summary>
        /// The last request
        /// </summary>
        public int LastRequest;

        /// <summary>
        /// All daily rewards
        /// </summary>
        public Reward[] AllDailyRewards;

        /// <summary>
        /// The splash scenes
        /// </summary>
        public List<SceneInfo> SplashScenes;

        /// <summary>
        /// The menu scenes
        /// </summary>
        public List<SceneInfo> MenuScenes;

        /// <summary>
        /// The level scenes
        /// </summary>
        public List<SceneInfo> LevelScenes;

        /// <summary>
        /// The story scenes
        /// </summary>
        public List<SceneInfo> StoryScenes;

        /// <summary>
        /// The tutorial scenes
        /// </summary>
        public List<SceneInfo> TutorialScenes;

        /// <summary>
        /// The music volume
        /// </summary>
        public float MusicVolume;

        /// <summary>
        /// The SFX volume
        /// </summary>
        public float SFXVolume;

        /// <summary>
        /// The control type
        /// </summary>
        public string ControlType;

        /// <summary>
        /// The control flip
        /// </summary>
        public bool ControlFlip;

        /// <summary>
        /// The auto accelerate
        /// </summary>
        public bool AutoAccelerate;

        /// <summary>
        /// The developer log
        /// </summary>
        private bool developerLog;

        /// <summary>
        /// The session number the developer log was last enabled at
        /// </summary>
        public int LastDeveloperLogEnabledAtSessionNo;

        /// <summary>
        /// The date the developer log was last enabled at
        /// </summary>
        public DateTime LastDeveloperLogEnabledAt;

        /// <summary>
        /// The accelerometer sensitivity
        /// </summary>
        public float AccelerometerSensitivity;

        /// <summary>
        /// The steering sensitivity
        /// </summary>
        public float SteeringSensitivity;

        /// <summary>
        /// The car stability
        /// </summary>
        public bool CarStability;

        /// <summary>
        /// The stable sensitivity
        /// </summary>
        public float StableSensitivity;

        /// <summary>
        /// The joypad sensitivity
        /// </summary>
        public float JoypadSensitivity;

        /// <summary>
        /// The setting version
        /// </summary>
        public int SettingVersion;

        /// <summary>
        /// The shield expire at
        /// </summary>
        public DateTime ShieldExpireAt;

        /// <summary>
        /// The play type
        /// </summary>
        public PlayType playType;

        /// <summary>
        /// The playing cars
        /// </summary>
        public List<int> PlayingCars;

        /// <summary>
        /// The playing drivers
        /// </summary>
        public List<int> PlayingDrivers;

        /// <summary>
        /// The cars tuning
        /// </summary>
        public Dictionary<string, CarTuningsData> CarsTuning;

        /// <summary>
        /// None of the private fields below carry a ProtoMember attribute, so protobuf-net does not
        /// write them as part of this contract. Only members with ProtoMember, such as
        /// FacebookGamePlayers, are written.
        /// </summary>
        private PelriVio.GameSession _releventMessageSession;

        private ProfileV0.Market.Item itemToBuy;

        private CarV0 carToBuy;

        private DriverItemV0 driverToBuy;

        private int goldForDelivery;

        private TeamRequired team;

        private UpgradesRequired upgrades;

        private ProfileV0.Market.Item itemToUpgrade;

        private double priceToUpgrade;

        private double waitToUpgrade;

        private int goldToUpgrade;

        private CarUpgrade carUpgrade;

        private DriverUpgrade driverUpgrade;

        private int upgradeDriverIndex;
        #endregion

        #region Events

        /// <summary>
        /// Ons the clan reward nitro.
        /// </summary>
        public event Action OnClanRewardNitro;


        /// <summary>
        /// Ons the item delivered.
        /// </summary>
        public event Action OnItemDelivered;

        /// <summary>
        /// Ons the level changed.
        /// </summary>
        public event Action OnLevelChanged;

        /// <summary>
        /// Ons the gems changed.
        /// </summary>
        public event Action OnGemsChanged;

        /// <summary>
        /// Ons the money changed.
        /// </summary>
        public event Action OnMoneyChanged;

        /// <summary>
        /// Ons the buy item.
        /// </summary>
        public event Action OnBuyItem;

        /// <summary>
        /// Ons the X P changed.
        /// </summary>
        public event Action OnXPChanged;

        /// <summary>
        /// Called when a new level is held by the player
        /// </summary>
        public event OnEventHandler OnLevelUp;

        /// <summary>
        /// Ons the facebook log in status changed.
        /// </summary>
        public event Action OnFacebookLogInStatusChanged;

        /// <summary>
        /// Ons the mute.
        /// </summary>
        public event Action OnMute;

        /// <summary>
        /// Ons the trophy changed.
        /// </summary>
        public event Action OnTrophyChanged;

        /// <summary>
        /// Ons the nitro changed.
        /// </summary>
        public event Action OnNitroChanged;

        /// <summary>
        /// Ons the special fuel changed.
        /// </summary>
        public event Action OnSpecialFuelChanged;

        /// <summary>
        /// Ons the fuel changed.
        /// </summary>
        public event Action OnFuelChanged;

        /// <summary>
        /// Ons the tutorial increased.
        /// </summary>
        public event Action OnTutorialIncreased;

        /// <summary>
        /// Ons the tutorial changed.
        /// </summary>
        public event Action OnTutorialChanged;

        /// <summary>
        /// Ons the music volume changed.
        /// </summary>
        public event Action OnMusicVolumeChanged;

        /// <summary>
        /// Ons the SFX volume changed.
        /// </summary>
        public event Action OnSFXVolumeChanged;

        /// <summary>
        /// Ons the buy driver.
        /// </summary>
        public event OnEventHandler OnBuyDriver;

        /// <summary>
        /// Ons the buy car.
        /// </summary>
        public event OnEventHandler OnBuyCar;

        /// <summary>
        /// Ons the buy hood.
        /// </summary>
        public event OnEventHandler OnBuyHood;






        /// <summary>
        /// Ons the driver upgrade started.
        /// </summary>
        public event OnEventHandler OnDriverUpgradeStarted;

        /// <summary>
        /// Ons the driver level changed.
        /// </summary>
        public event OnEventHandler OnDriverLevelChanged;

        /// <summary>
        /// Ons the driver count changed.
        /// </summary>
        public event Action OnDriverCountChanged;

        /// <summary>
        /// Ons the car count changed.
        /// </summary>
        public event Action OnCarCountChanged;

        /// <summary>
        /// Ons the country changed.
        /// </summary>
        public event Action OnCountryChanged;

        /// <summary>
        /// Ons the gender changed.
        /// </summary>
        public event Action OnGenderChanged;

        /// <summary>
        /// Ons the face photo changed.
        /// </summary>
        public event Action OnFacePhotoChanged;

        /// <summary>
        /// Ons the avatar changed.
        /// </summary>
        public event Action OnAvatarChanged;

        /// <summary>
        /// Ons the name changed.
        /// </summary>
        public event Action OnNameChanged;

        /// <summary>
        /// Ons the battle logs count changed.
        /// </summary>
        public event Action OnBattleLogsCountChanged;

        /// <summary>
        /// Ons the car brake changed.
        /// </summary>
        public event OnEventHandler OnCarBrakeChanged;

        /// <summary>
        /// Ons the car color changed.
        /// </summary>
        public event OnEventHandler OnCarColorChanged;

        /// <summary>
        /// Ons the car engine changed.
        /// </summary>
        public event OnEventHandler OnCarEngineChanged;

        /// <summary>
        /// Ons the car exhaust changed.
        /// </summary>
        public event OnEventHandler OnCarExhaustChanged;

        /// <summary>
        /// Ons the car neon color changed.
        /// </summary>
        public event OnEventHandler OnCarNeonColorChanged;

        /// <summary>
        /// Ons the car nos changed.
        /// </summary>
        public event OnEventHandler OnCarNosChanged;

        /// <summary>
        /// Ons the car performance changed.
        /// </summary>
        public event OnEventHandler OnCarPerformanceChanged;

        /// <summary>
        /// Ons the car smoke changed.
        /// </summary>
        public event OnEventHandler OnCarSmokeChanged;

        /// <summary>
        /// Ons the car tire color changed.
        /// </summary>
        public event OnEventHandler OnCarTireColorChanged;

        /// <summary>
        /// Ons the car transmission changed.
        /// </summary>
        public event OnEventHandler OnCarTransmissionChanged;

        /// <summary>
        /// Ons the car wheel changed.
        /// </summary>
        public event OnEventHandler OnCarWheelChanged;

        /// <summary>
        /// Ons the in game reward completed.
        /// </summary>
        public event OnEventHandler OnInGameRewardCompleted;

        /// <summary>
        /// Ons the achievment completed.
        /// </summary>
        public event OnEventHandler OnAchievmentCompleted;

        /// <summary>
        /// Ons the facebook image changed.
        /// </summary>
        public event Action OnFacebookImageChanged;

        /// <summary>
        /// Ons the facebook info changed.
        /// </summary>
        public event Action OnFacebookInfoChanged;

        /// <summary>
        /// Raised when the primary car is changed
        /// </summary>
        public event Action OnPrimaryCarChanged;

        /// <summary>
        /// Ons the decrease health.
        /// </summary>
        public event Action OnDecreaseHealth;

        /// <summary>
        /// Ons the increase health.
        /// </summary>
        public event Action OnIncreaseHealth;


        /// <summary>
        /// Raised on garage car tuning is finnished successfully
        /// </summary>
        public event OnEventHandler OnCarTuningFinished;

        /// <summary>
        /// Raised on garage car tuning is started
        /// </summary>
        public event OnEventHandler OnCarTuningStarted;

        /// <summary>
        /// Raised when the player performs service on any or all car#. Or the timer started
        /// </summary>
        public event OnEventHandler OnPerformService;

        /// <summary>
        /// Raised when garage headquartre is upgraded
        /// </summary>
        public event Action OnGarageUpgrade;
        /// <summary>
        /// Raised when garage decoration level is  changed
        /// </summary>
        public event Action OnGarageDecorationLevelChanged;

        /// <summary>
        /// Raised when garage decoration is changed
        /// </summary>
        public event Action OnGarageDecorationChanged;



        /// <summary>
        /// Raised when an appiontment added
        /// </summary>
        public event OnEventHandler OnAppointmentAdd;

        /// <summary>
        /// Raised when an appiontment is changed
        /// </summary>
        public event Action OnAppointmentChanged;

        /// <summary>
        /// Raised when a driver has been changed or a driver assigned to a car
        /// </summary>
        public event OnEventHandler2 OnCarDriverChanged;

        /// <summary>
        /// Raised when the number plate changed
        /// </summary>
        public event Action OnNumberPlateChanged;
        /// <summary>
        /// Raised when the primary Fuel changed
        /// </summary>
        public event Action OnPrimaryFuelChanged;

        /// <summary>
        /// Raised when the language changed
        /// </summary>
        public event Action OnLanguageChanged;
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the profile is synching
        /// </summary>
        public void SyncBegin()
        {
            lock (this)
            {
                // This is a counter, not a flag, so nested syncs work as long as every SyncBegin
                // is matched by exactly one SyncEnd. Taking the lock stops concurrent increments
                // and decrements from losing updates.
                syncCount_++;
            }
        }

        /// <summary>
        /// End syncing this profile.
        /// </summary>
        public void SyncEnd()
        {
            lock (this)
            {
                // An unmatched SyncEnd makes the count negative. IsSyncing tests for non-zero, so
                // a negative count still reports that syncing is in progress.
                syncCount_--;
            }
        }

        /// <summary>
        /// Determines whether the profile is synching
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is synching; otherwise, <c>false</c>.
        /// </value>
        public bool IsSyncing
        {
            get
            {
                // The counter is read without taking the lock. An int read is atomic, so the value
                // is whole, but it may already be out of date by the time the caller uses it.
                return syncCount_ != 0;
            }
        }

        /// <summary>
        /// Gets or sets the gems
        /// </summary>
        /// <value>
        /// The gems
        /// </value>
        public int Gems
        {
            get { return gems; }
            // Setting gems does not raise OnGemsChanged; OnGemsChangedFire raises it separately.
            set
            {
                // Every change is recorded as running supply or consumption before the field
                // changes. Going from 50 to 80 adds 30 to SupplyGold; going from 80 to 60 adds 20
                // to ConsumptionGold. Setting the same value adds 0 to ConsumptionGold. The totals
                // are never reset here and are plain ints, so they wrap if they pass int.MaxValue.
                if (value > gems)
                    SupplyGold += (value - gems);
                else
                    ConsumptionGold += (gems - value);

                // The new value is stored only after the difference has been recorded, because the
                // difference is taken from the old value.
                gems = value;
            }
        }

        /// <summary>
        /// Gets or sets the money
        /// </summary>
        /// <value>
        /// The money
        /// </value>
        public double Money
        {
            get { return money; }
            // Setting money does not raise OnMoneyChanged; OnMoneyChangedFire raises it
            // separately.
            set
            {
                // The difference is truncated to int before it is added, so fractions are lost.
                // Going from 10.0 to 12.7 adds 2 to SupplyMoney, and each step of 0.5 adds 0. A
                // difference outside the int range gives an unspecified result in an unchecked
                // conversion.
                if (value > money)
                    SupplyMoney += (int)(value - money);
                else
                    ConsumptionMoney += (int)(money - value);

                // The new value is stored only after the difference has been recorded, because the
                // difference is taken from the old value.
                money = value;
            }
        }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public Int32 Level
        {
            get
            {
                Int32 level;
                Int32 nextlevel;
                Int32 nextlevelsupxp;
                // The level is recalculated from XP on every read and never cached, so it always
                // follows the current XP. Only the level output is used; the next-level outputs
                // are discarded.
                GameRules.Calc_Level_SupXP(XP, out level, out nextlevel, out nextlevelsupxp);
                return level;
            }
        }

        /// <summary>
        /// Gets the leauge
        /// </summary>
        /// <returns></returns>
        public GameRules.Leauge GetLeauge()
        {
            // League is only an ID, and the league details are looked up each call.
            return GameRules.GetLeagueByID(League);           
        }

        /// <summary>
        /// Sets the photo.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public void SetPhotoTo(UITextureDynamic icon)
        {
            ///If path is empty then replace with gameless by default
            if (icon == null)
                return;

            // A null or empty PhotoPath falls back to the "facebook" sprite in the atlas.
            // icon.File is expected to be non-null here and in the other branches, because Equals
            // is called on it.
            if (String.IsNullOrEmpty(this.PhotoPath))
            {
                //This is a stupid fix to release missing UITexture Component on the UISprite
                //Just destroy it.
                ///If it is not already set to gameless picture
                if (!icon.File.Equals("facebook"))
                {
                    // The fallback is drawn as an atlas sprite, so any UITexture component on the
                    // same object is removed first.
                    var tl = icon.gameObject.GetComponent<UITexture>();
                    if (tl != null)
                        GameObject.DestroyImmediate(tl);

                    // Disabling the component before changing File and atlasName, then enabling it
                    // again, runs its disable and enable callbacks around the new values.
                    icon.enabled = false;
                    icon.File = "facebook";
                    icon.atlasName = "telvabex_atlas1";
                    icon.enabled = true;
                }
            }
            else
            {
                ///If it is about the facebook photo messages
                if (this.PhotoPath.Contains("facebook"))
                {
                    ///If facebook photo is already downloaded then use it if not then show gameless
                    if (this.FacebookMe.photoTexture != null)
                    {
                        // The texture is replaced only when none is set or a different one is
                        // shown, so repeated calls with the same downloaded photo leave the icon
                        // untouched.
                        if (icon.getTexture() == null)
                        {
                            // The photo is drawn from a texture, so the sprite component is
                            // removed and File and atlasName are cleared below.
                            var tl = icon.gameObject.GetComponent<UISpritDynamic>();
                            if (tl != null)
                                GameObject.DestroyImmediate(tl);


                            icon.enabled = false;
                            icon.File = String.Empty;
                            icon.atlasName = String.Empty;
                            icon.SetTexture(this.FacebookMe.photoTexture);
                            icon.enabled = true;
                        }
                        else if (!icon.getTexture().Equals(this.FacebookMe.photoTexture))
                        {
                            var tl = icon.gameObject.GetComponent<UISpritDynamic>();
                            if (tl != null)
                                GameObject.DestroyImmediate(tl);

                            icon.enabled = false;
                            icon.File = String.Empty;
                            icon.atlasName = String.Empty;
                            icon.SetTexture(this.FacebookMe.photoTexture);
                            icon.enabled = true;
                        }
                    }
                    else
                    {
                        // Until the photo has been downloaded, the same fallback sprite as for an
                        // empty path is shown.
                        if (!icon.File.Equals("facebook"))
                        {
                            var tl = icon.gameObject.GetComponent<UITexture>();
                            if (tl != null)
                                GameObject.DestroyImmediate(tl);

                            icon.enabled = false;
                            icon.File = "facebook";
                            icon.atlasName = "telvabex_atlas1";
                            icon.enabled = true;
                        }
                    }
                }
                else//If it is about a file
                {
                    // Any non-empty path that does not contain "facebook" is used directly as the
                    // sprite file name in the same atlas. The check is a substring match, so any
                    // path containing "facebook" anywhere takes the branch above instead.
                    if (!icon.File.Equals(this.PhotoPath))
                    {
                        var tl = icon.gameObject.GetComponent<UITexture>();
                        if (tl != null)
                            GameObject.DestroyImmediate(tl);

                        icon.enabled = false;
                        icon.File = this.PhotoPath;
                        icon.atlasName = "telvabex_atlas1";
                        icon.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the photo to.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public void SetPhotoTo(UITexture icon)
        {
        }

        /// <summary>
        /// Gets the country name.
        /// </summary>
        public string GetCountryName()
        {
            // This is a substring match and the first entry in COUNTRY_INFOS order wins, so a
            // short CountryCode can match a longer code. A null CountryCode makes Contains throw
            // ArgumentNullException.
            foreach (var country in GameRules.COUNTRY_INFOS)
            {
                if (country.Code.Contains(this.CountryCode))
                    return country.Name;
            }

            // This is returned when no entry's code contains CountryCode.
            return "unknown country";
        }

        /// <summary>
        /// Ons the clan reward nitro fire.
        /// </summary>
        public void OnClanRewardNitroFire()
        {
            try
            {
                // Every *Fire method follows the same pattern. Subscribers are raised only while
                // FirstTimeExecution is true, and any exception is logged and swallowed instead of
                // reaching the caller. If one handler throws, the handlers after it in the
                // invocation list are not called.
                if (FirstTimeExecution)
                    if (OnClanRewardNitro != null)
                        OnClanRewardNitro();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Gets the driver item of me.
        /// </summary>
        /// <returns></returns>
        public DriverItemV0 GetMeDriverItem()
        {
            DriverItemV0 did = new DriverItemV0();

            // The comparison is exact and case-sensitive, so "Male", null or any other value all
            // give "me_female".
            if (this.Gender == "male")
                did.category = "me_male";
            else
                did.category = "me_female";
            return did;
        }

        /// <summary>
        /// Can the user reward fuel???
        /// </summary>
        public bool CanIRewardFuel(DateTime date)
        {
            // A full tank refuses the reward before the daily count is looked at, so LastError
            // then shows the full-tank message rather than the limit message.
            if (Fuel >= MaxFuel)
            {
                LastError = "Your fuel tank is already full";
                return false;
            }

            var date_now = date;
            var MaxFuelPerDay = AdConfigValues.MaxFuelPerDay;
            int FuelPerDayCount = 0;

            // The window is a rolling 24 hours measured back from the given date, not a calendar
            // day. A receipt dated after that date has negative TotalDays and is counted too.
            // RecievedFuels must not be null. With MaxFuelPerDay 3 and receipts 2, 10 and 30 hours
            // old, the count is 2, so a reward is allowed.
            for (int i = 0; i < RecievedFuels.Count; i++)
                if ((date_now - RecievedFuels[i].Date).TotalDays < 1)
                    FuelPerDayCount++;

            if (FuelPerDayCount < MaxFuelPerDay)
            {
                // On success LastError is cleared, so a message from an earlier refusal does not
                // remain.
                LastError = String.Empty;
                return true;
            }
            else
                LastError = "I'm afraid but you can't recieve more than _s " + MaxFuelPerDay + " s_ Fuels per day";

            // This is reached only after the daily limit has been hit; a full tank returns
            // earlier.
            return false;
        }

        /// <summary>
        /// Can the user reward nos???
        /// </summary>
        public bool CanIRewardNos(DateTime date)
        {
            // A receipt count equal to MaxNosPerDay is refused, because the comparison below is
            // strict.
            var MaxNosPerDay = AdConfigValues.MaxNosPerDay;
            int NosPerDayCount = 0;

            var date_now = date;

            // This uses the same rolling 24-hour window as the fuel check. There is no capacity
            // check here, and RecievedNos must not be null.
            for (int i = 0; i < RecievedNos.Count; i++)
                if ((date_now - RecievedNos[i].Date).TotalDays < 1)
                    NosPerDayCount++;

            if (NosPerDayCount < MaxNosPerDay)
            {
                LastError = String.Empty;
                return true;
            }
            else
                LastError = "I'm afraid but you can't recieve more than _s " + MaxNosPerDay + "s_ Nos per day";

            return false;
        }

        /// <summary>
        /// Can the user reward cash???
        /// </summary>
        public bool CanIRewardCash(DateTime date)
        {
            // This limit is compared against a summed amount, not against a number of receipts.
            var MaxCashPerDay = AdConfigValues.MaxCashPerDay;
            int CashPerDayCount = 0;

            var date_now = date;

            // This sums an amount rather than counting receipts. Each receipt in the window adds
            // the current AdConfigValues.CashReward, not whatever that receipt actually paid. With
            // CashReward 100 and three receipts in the last day, the total is 300.
            for (int i = 0; i < RecievedCash.Count; i++)
                if ((date_now - RecievedCash[i].Date).TotalDays < 1)
                    CashPerDayCount += AdConfigValues.CashReward;

            // The limit is checked against what was already received, not against the total after
            // the next grant. With MaxCashPerDay 500, a total of 400 is allowed, and 500 is
            // refused. If CashReward is 300, a total of 300 passes and the grant takes the day to
            // 600.
            if (CashPerDayCount < MaxCashPerDay)
            {
                LastError = String.Empty;
                return true;
            }
            else
                LastError = "I'm afraid but you can't recieve more than _s " + MaxCashPerDay + "s_ Cash per day";

            return false;
        }

        /// <summary>
        /// Determines whether the user has finished the tutorial by checking it's completion
        /// </summary>
        public bool TutorialFinished
        {
            get
            {
                // Both counts default to 0, so a profile with no tutorial steps set counts as
                // finished, since 0 >= 0.
                return CompletedTutorial >= TotalTutorial;
            }
        }

        #region Set_Fields

        /// <summary>
        /// Last car buy at. If no buy occoured then return DateTime.MinValue
        /// </summary>
        public DateTime LastCarBuyAt
        {
            get
            {
                // ToList takes a snapshot, so sorting never reorders the garage's own car
                // collection.
                List<CarV0> cars = new List<CarV0>();
                serverUtiles.AddRange(cars, this.Garage.Cars.ToList());

                // Sorting ascending by DeliverAt puts the most recent delivery last. This assumes
                // Garage is not null.
                cars.Sort(new Comparison<CarV0>((@a, b) => @a.DeliverAt.CompareTo(b.DeliverAt)));

                // With no cars the result is DateTime.MinValue, which is the same value a car
                // delivered at MinValue would give.
                if (cars.Count == 0)
                    return DateTime.MinValue;

                return cars[cars.Count - 1].DeliverAt;
            }
        }

        /// <summary>
        /// Last driver buy at. If no buy occoured then return DateTime.MinValue
        /// </summary>
        public DateTime LastDriverBuyAt
        {
            get
            {
                List<DriverItemV0> drivers = new List<DriverItemV0>();
                serverUtiles.AddRange(drivers, this.Garage.Drivers.ToList());

                // This uses the same ascending order as LastCarBuyAt, so the last entry is the
                // most recent driver delivery, and an empty garage gives DateTime.MinValue.
                drivers.Sort(new Comparison<DriverItemV0>((@a, b) => @a.DeliverAt.CompareTo(b.DeliverAt)));

                if (drivers.Count == 0)
                    return DateTime.MinValue;

                return drivers[drivers.Count - 1].DeliverAt;
            }
        }
        #endregion

        #region oFireInvoke
        //******Invoke Methodss


        /// <summary>
        /// Ons the item delivered fire.
        /// </summary>
        public void OnItemDeliveredFire()
        {
            // This uses the same FirstTimeExecution gate and log-and-swallow handling as
            // OnClanRewardNitroFire.
            try
            {
                if (FirstTimeExecution)
                    if (OnItemDelivered != null)
                        OnItemDelivered();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the level changed fire.
        /// </summary>
        public void OnLevelChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnLevelChanged != null)
                        OnLevelChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the gems changed fire.
        /// </summary>
        public void OnGemsChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnGemsChanged != null)
                        OnGemsChanged();

                // This check runs after the handlers and whether or not FirstTimeExecution is set.
                // It only logs a negative value and never corrects it, and listeners have already
                // been told about the change.
                if (Gems < 0)
                    throw new Exception("Gems value is " + Gems + " is less than 0 ");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the money changed fire.
        /// </summary>
        public void OnMoneyChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnMoneyChanged != null)
                        OnMoneyChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the buy item fire.
        /// </summary>
        public void OnBuyItemFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnBuyItem != null)
                        OnBuyItem();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the X P changed fire.
        /// </summary>
        public void OnXPChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnXPChanged != null)
                        OnXPChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the level up fire.
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnLevelUpFire(object data)
        {
            try
            {
                // The data object is passed to the handlers untouched and is not type-checked
                // here.
                if (FirstTimeExecution)
                    if (OnLevelUp != null)
                        OnLevelUp(data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the facebook log in status changed fire.
        /// </summary>
        public void OnFacebookLogInStatusChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnFacebookLogInStatusChanged != null)
                        OnFacebookLogInStatusChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the mute fire.
        /// </summary>
        public void OnMuteFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnMute != null)
                        OnMute();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the trophy changed fire.
        /// </summary>
        public void OnTrophyChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnTrophyChanged != null)
                        OnTrophyChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the nitro changed fire.
        /// </summary>
        public void OnNitroChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnNitroChanged != null)
                        OnNitroChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the special fuel changed fire.
        /// </summary>
        public void OnSpecialFuelChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnSpecialFuelChanged != null)
                        OnSpecialFuelChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the fuel changed fire.
        /// </summary>
        public void OnFuelChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnFuelChanged != null)
                        OnFuelChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the tutorial increased fire.
        /// </summary>
        public void OnTutorialIncreasedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnTutorialIncreased != null)
                        OnTutorialIncreased();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the tutorial changed fire.
        /// </summary>
        public void OnTutorialChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnTutorialChanged != null)
                        OnTutorialChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the music volume changed fire.
        /// </summary>
        public void OnMusicVolumeChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnMusicVolumeChanged != null)
                        OnMusicVolumeChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the SFX volume changed fire.
        /// </summary>
        public void OnSFXVolumeChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnSFXVolumeChanged != null)
                        OnSFXVolumeChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the buy driver fire.
        /// </summary>
        public void OnBuyDriverFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnBuyDriver != null)
                        OnBuyDriver(data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the buy car fire.
        /// </summary>
        public void OnBuyCarFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnBuyCar != null)
                        OnBuyCar(data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the buy hood fire.
        /// </summary>
        public void OnBuyHoodFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnBuyHood != null)
                        OnBuyHood(data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the driver upgrade started fire.
        /// </summary>
        public void OnDriverUpgradeStartedFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnDriverUpgradeStarted != null)
                        OnDriverUpgradeStarted(data);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the driver level changed fire.
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnDriverLevelChangedFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnDriverLevelChanged != null)
                        OnDriverLevelChanged(data);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the driver count changed fire.
        /// </summary>
        public void OnDriverCountChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnDriverCountChanged != null)
                        OnDriverCountChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the car count changed fire.
        /// </summary>
        public void OnCarCountChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnCarCountChanged != null)
                        OnCarCountChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the country changed fire.
        /// </summary>
        public void OnCountryChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnCountryChanged != null)
                        OnCountryChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the gender changed fire.
        /// </summary>
        public void OnGenderChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnGenderChanged != null)
                        OnGenderChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the face photo changed fire.
        /// </summary>
        public void OnFacePhotoChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnFacePhotoChanged != null)
                        OnFacePhotoChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the avatar changed fire.
        /// </summary>
        public void OnAvatarChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnAvatarChanged != null)
                        OnAvatarChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the name changed fire.
        /// </summary>
        public void OnNameChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnNameChanged != null)
                        OnNameChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the battle logs count changed fire.
        /// </summary>
        public void OnBattleLogsCountChangedFire()
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnBattleLogsCountChanged != null)
                        OnBattleLogsCountChanged();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        //On Car Upgrades
        /// <summary>
        /// Ons the car brake changed fire.
        /// </summary>
        public void OnCarBrakeChangedFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnCarBrakeChanged != null)
                        OnCarBrakeChanged(data);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the car color changed fire.
        /// </summary>
        /// <param name="data">The data.</param>
        public void OnCarColorChangedFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnCarColorChanged != null)
                        OnCarColorChanged(data);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ons the car engine changed fire.
        /// </summary>
        public void OnCarEngineChangedFire(object data)
        {
            try
            {
                if (FirstTimeExecution)
                    if (OnCarEngineChanged != null)
                        OnCarEngineChanged(data);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        #endregion



        #endregion
    }
}
