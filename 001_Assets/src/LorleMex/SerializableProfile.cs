/*
 * Keeps a player profile in two forms: a protobuf snapshot, and a set of recorded actions that
 * each change the live ProfileV0. Profile_Serialize is the versioned snapshot base;
 * Profile_SerializeV0 copies settings out of a ProfileV0 with CopyFrom and writes them back with
 * CopyTo. Each V0_ action holds its own parameters and turns them into a JSON payload through a
 * private DataV1 class. Serialize pushes that payload into an ActionStream with a format version,
 * the class name and a UTC timestamp, and Initialize rebuilds the fields from such a stream entry.
 * Validate reports whether the action may run, optionally setting Error, and Apply changes the
 * profile and fires the matching change events.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using ProtoBuf;
using LorleMex;

namespace LorleMex
{
    /// <summary>
    /// protobuf-net writes the concrete subclass under field 1, 2 or 3, so data read as
    /// Profile_Serialize comes back as the right version class; changing these numbers or types
    /// makes stored snapshots read as the wrong class.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1,typeof(Profile_SerializeV0))]
    [ProtoInclude(2,typeof(Profile_SerializeV1))]
    [ProtoInclude(3,typeof(Profile_SerializeV2))]
    public abstract class Profile_Serialize
    {
        /// <summary>
        /// Each shown subclass returns itself here, so a call on any of them performs no
        /// conversion.
        /// </summary>
        public abstract Profile_Serialize ToLastVersion();
        /// <summary>
        /// Fills this snapshot from a live profile; CopyTo is the reverse and takes the profile by
        /// ref.
        /// </summary>
        public abstract void CopyFrom(ProfileV0 profile);
        public abstract void CopyTo(ref ProfileV0 profile);
    }

#region V0
    /// <summary>
    /// The ProtoMember numbers 4 to 28 are the identities written to storage, so a renumbered or
    /// reused number makes existing snapshots load into the wrong field.
    /// </summary>
    [ProtoContract]
    public class Profile_SerializeV0 : Profile_Serialize
    {

        [ProtoMember(4)]
        public List<FacebookFriend> FacebookFriends ;
        [ProtoMember(5)]
        public float MusicVolume;
        [ProtoMember(6)]
        public float SFXVolume;
        [ProtoMember(7)]
        public string ControlType;
        [ProtoMember(8)]
        public bool ControlFlip;
        [ProtoMember(9)]
        public bool AutoAccelerate;
        [ProtoMember(10)]
        public float AccelerometerSensitivity;
        [ProtoMember(11)]
        public float SteeringSensitivity;
        [ProtoMember(12)]
        public bool CarStability;
        [ProtoMember(13)]
        public float StableSensitivity;

        [ProtoMember(14)]
        public string LastPlayed;
        /// <summary>
        /// Starts at 0 on a fresh snapshot; CopyFrom overwrites it with the profile's count.
        /// </summary>
        [ProtoMember(15)]
        public int BattleLogsNotificationsCount=0;

        /// <summary>
        /// Created with the object, so a new snapshot never starts with a null Areas.
        /// </summary>
        [ProtoMember(16)]
        public Areas Areas = new Areas();

        [ProtoMember(17)]
        public int CurrentArea;

        /// <summary>
        /// PlaySolo and PlayAI together encode ProfileV0.PlayType as two booleans; both false
        /// stands for any other play type.
        /// </summary>
        [ProtoMember(18)]
        public bool PlaySolo;
        [ProtoMember(19)]
        public bool PlayAI;

        [ProtoMember(20)]
        public DateTime LastDailyEventCreatedAt;

        [ProtoMember(21)]
        public GameProperty CurrentGame;

        [ProtoMember(22)]
        public Double FuelHealTime;

        [ProtoMember(23)]
        public List<int> PlayingCars;
        [ProtoMember(24)]
        public List<int> PlayingDrivers;

        [ProtoMember(25)]
        public float JoypadSensitivity;

        [ProtoMember(26)]
        public bool DeveloperLog;

        [ProtoMember(27)]
        public DateTime LastDeveloperLogEnabledAt;

        [ProtoMember(28)]
        public int LastDeveloperLogEnabledAtSessionNo;

        public override Profile_Serialize ToLastVersion()
        {
            return this;
        }
        /// <summary>
        /// Copies each setting field across and folds the play type into the two flags;
        /// FacebookFriends gets a new list, so later changes to the profile's list object do not
        /// reach this snapshot's list object.
        /// </summary>
        public override void CopyFrom(ProfileV0 profile)
        {
            FacebookFriends = new List<FacebookFriend>();
            serverUtiles.AddRange(FacebookFriends, profile.FacebookFriends);

            MusicVolume = profile.MusicVolume;
            SFXVolume = profile.SFXVolume;
            ControlType = profile.ControlType;
            ControlFlip = profile.ControlFlip;
            AutoAccelerate = profile.AutoAccelerate;
            AccelerometerSensitivity = profile.AccelerometerSensitivity;
            SteeringSensitivity = profile.SteeringSensitivity;
            CarStability = profile.CarStability;
            JoypadSensitivity = profile.JoypadSensitivity;
            StableSensitivity = profile.StableSensitivity;
            LastPlayed = profile.LastPlayed;
            BattleLogsNotificationsCount = profile.BattleLogsNotificationsCount;

            DeveloperLog = profile.DeveloperLog;
            LastDeveloperLogEnabledAt = profile.LastDeveloperLogEnabledAt;
            LastDeveloperLogEnabledAtSessionNo = profile.LastDeveloperLogEnabledAtSessionNo;

            // Since playType holds one value, at most one flag ends up true; for example Crew
            // gives PlaySolo false and PlayAI true, and WithCrew gives both false.
            PlaySolo = profile.playType == ProfileV0.PlayType.Solo;
            PlayAI = profile.playType == ProfileV0.PlayType.Crew;

            FuelHealTime = profile.FuelHealTime;
        }

        /// <summary>
        /// Writes every copied setting back into the profile and rebuilds the play type from the
        /// two flags; the profile's friend list is always replaced by a new list.
        /// </summary>
        public override void CopyTo(ref ProfileV0 profile)
        {
            // A null friends list on the snapshot still leaves the profile with an empty, non-null
            // list.
            if (FacebookFriends == null)
            {
                profile.FacebookFriends = new List<FacebookFriend>();
            }
            else
            {
                profile.FacebookFriends = new List<FacebookFriend>();
                serverUtiles.AddRange(profile.FacebookFriends, FacebookFriends);
            }
            profile.MusicVolume = MusicVolume;
            profile.SFXVolume = SFXVolume;
            profile.ControlType = ControlType;
            profile.ControlFlip = ControlFlip;
            profile.AutoAccelerate = AutoAccelerate;
            profile.AccelerometerSensitivity = AccelerometerSensitivity;
            profile.SteeringSensitivity = SteeringSensitivity;
            profile.CarStability = CarStability;
            profile.StableSensitivity = StableSensitivity;
            profile.JoypadSensitivity = JoypadSensitivity;
            profile.LastPlayed = LastPlayed;
            profile.BattleLogsNotificationsCount = BattleLogsNotificationsCount;
            profile.DeveloperLog = DeveloperLog;
            profile.LastDeveloperLogEnabledAt = LastDeveloperLogEnabledAt;
            profile.LastDeveloperLogEnabledAtSessionNo = LastDeveloperLogEnabledAtSessionNo;

            TimeSpan TimeElapses = DateTime.UtcNow - profile.LastDeveloperLogEnabledAt;
            int SessionsElapses = profile.GameSessionHistory.Count - profile.LastDeveloperLogEnabledAtSessionNo;

            if(SessionsElapses<=10 && TimeElapses.TotalDays > 3.0)
            {
            }


            // PlaySolo is tested first, so a snapshot with both flags true restores Solo; with
            // both false the result is WithCrew, which means any play type other than Solo or Crew
            // comes back as WithCrew after a round trip.
            if (PlaySolo)
            {
                profile.playType = ProfileV0.PlayType.Solo;
            }
            else if (PlayAI)
            {
                profile.playType = ProfileV0.PlayType.Crew;
            }
            else
            {
                profile.playType = ProfileV0.PlayType.WithCrew;
            }

            profile.FuelHealTime = FuelHealTime;
        }
    }
#endregion
#region V1
    /// <summary>
    /// Registered under ProtoInclude tag 2; it declares no serialized members, and its copy methods
    /// leave both the snapshot and the profile unchanged.
    /// </summary>
    [ProtoContract]
    public class Profile_SerializeV1 : Profile_Serialize
    {
        public override Profile_Serialize ToLastVersion()
        {
            return this;
        }
        public override void CopyFrom(ProfileV0 profile)
        {
        }
        public override void CopyTo(ref ProfileV0 profile)
        {
        }
    }
    #endregion
#region V2
    /// <summary>
    /// Registered under ProtoInclude tag 3; like V1 it has no members and its copy methods do
    /// nothing.
    /// </summary>
    [ProtoContract]
    public class Profile_SerializeV2 : Profile_Serialize
    {
 
        public override Profile_Serialize ToLastVersion()
        {
            return this;
        }
        public override void CopyFrom(ProfileV0 profile)
        {
        }
        public override void CopyTo(ref ProfileV0 profile)
        {
        }
    }
#endregion
}
#region V0
namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_AdImpression : ActionV0
    {
        /// <summary>
        /// Format version passed to ActionStream.Push with every serialized action, paired with the
        /// DataV1 layout below.
        /// </summary>
        const int Version = 1;

        /// <summary>
        /// Values are implicitly 0 to 4 in declaration order, and AdType is stored and compared as
        /// that int, so reordering or inserting entries changes what stored payloads mean.
        /// </summary>
        public enum AdImpressionTypes
        {
            ApplifierVideo,
            FlurryAd,
            ChartboostAd,
            TapForTapAd,
            MoreGames,
        }
        /// <summary>
        /// Defaults to 0, which matches ApplifierVideo.
        /// </summary>
        public int AdType = 0;

        public override bool Validate(ProfileV0 profile)
        {
	        return true;
        }

        /// <summary>
        /// JSON shape of the payload; its field names become the JSON keys, so renaming one stops
        /// older payloads from filling it.
        /// </summary>
        private class DataV1
        {
            public int AdType;
        }

        /// <summary>
        /// Increments the profile counter that matches AdType; a value outside 0 to 4 matches no
        /// branch and changes nothing.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            if (AdType == (int)AdImpressionTypes.ApplifierVideo)
            {
                profile.ApplifierVideoAds++;
            }
            else if (AdType == (int)AdImpressionTypes.FlurryAd)
            {
                profile.FlurryAds ++;
            }
            else if (AdType == (int)AdImpressionTypes.ChartboostAd)
            {
                profile.ChartboostAds++;
            }
            else if (AdType == (int)AdImpressionTypes.TapForTapAd)
            {
                profile.TapForTapAds++;
            }
            else if (AdType == (int)AdImpressionTypes.MoreGames)
            {
                profile.MoreGamesAds++;
            }
        }

        public override void Initialize(ActionStream.Action ac)
        {
            // Parses the stored JSON payload into DataV1 with LitJson and copies the fields onto
            // this action.
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            AdType = data.AdType;
        }
        
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            // Records the format version, the runtime class name (so a renamed class records a
            // different name), the JSON payload, and the current UTC time as an OLE Automation
            // date, a double counting days.
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                AdType = AdType,
            }), DateTime.UtcNow.ToOADate());
        }

        /// <summary>
        /// Text for logs only; nothing reads it back.
        /// </summary>
        public override string Dump()
        {
	        return "AdType "+ AdType;
        }
    }
}
namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_AddApointment : ActionV0
    {
        const int Version = 1;

        public ProfileV0.AppointmentsType Type;
        public DateTime CreatedAt;
        public List<string> Data;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        private class DataV1
        {
            public ProfileV0.AppointmentsType Type;
            public DateTime CreatedAt;
            public List<string> Data;
        }

        /// <summary>
        /// Adds an appointment of this Type, or replaces the existing one of the same Type once its
        /// grace period has passed.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            // Restrictions is assigned the same Data list object, not a copy, so later edits to
            // either list show in both.
            ProfileV0.Appointment NewAp = new ProfileV0.Appointment();
            NewAp.Type = Type;
            NewAp.CreatedAt = CreatedAt;
            NewAp.Restrictions = Data;

            ProfileV0.Appointment ExcutedOne = null;

            // Keeps the last matching appointment, so if several share this Type, only the last
            // one can be replaced.
            foreach (ProfileV0.Appointment ap in profile.CurrentAppointments)
            {
                if (Type == ap.Type)
                {
                    ExcutedOne = ap;
                }
            }

            // The calendar event is looked up by the enum's name, for example a Type value named X
            // uses the key "X"; only its GracePeriod is used, and only in the replace branch.
            ProfileV0.CalendarEvent Event = profile.AllCalendarEvents[Type.ToString()];

            // No appointment of this Type yet: it is added and the add event fires.
            if (ExcutedOne == null)
            {
                profile.CurrentAppointments.Add(NewAp);

                profile.OnAppointmentAddFire(NewAp);
            }
            else
            {
                // Example: existing created on day 1, new on day 4, so 3 days elapse; with
                // GracePeriod 3 the old one is swapped out and the event fires, with GracePeriod 5
                // nothing changes and no event fires.
                TimeSpan TimeElapses = CreatedAt - ExcutedOne.CreatedAt;

                if(TimeElapses.TotalDays >= Event.GracePeriod)
                {
                    // Removing before adding keeps this path from leaving two appointments of the
                    // same Type.
                    profile.CurrentAppointments.Remove(ExcutedOne);
                    profile.CurrentAppointments.Add(NewAp);
                    profile.OnAppointmentAddFire(NewAp);
                }
            }
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Type = data.Type;
            CreatedAt = data.CreatedAt;
            Data = data.Data;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            // CreatedAt is written as the caller set it, separate from the stream timestamp taken
            // from UtcNow.
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Type = Type,
                CreatedAt = CreatedAt,
                Data = Data,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Appointment added "  + Type;
        }
    }
}

namespace LorleMex
{
    public class V0_UpdateAppointment : ActionV0
    {
        const int Version = 1;

        public ProfileV0.AppointmentsType Type;
        public bool Denied;
        public bool Played;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        private class DataV1
        {
            public ProfileV0.AppointmentsType Type;
            public bool Denied;
            public bool Played;
        }

        /// <summary>
        /// Sets Denied and Played on every appointment of this Type and fires the changed event
        /// once per match; with no match nothing happens and no event fires.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            foreach (ProfileV0.Appointment ap in profile.CurrentAppointments)
            {
                if (Type == ap.Type)
                {
                    ap.Denied = Denied;
                    ap.Played = Played;

                    profile.OnAppointmentChangedFire();
                }
            }
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Type = data.Type;
            Denied = data.Denied;
            Played = data.Played;

        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Type = Type,
                Denied = Denied,
                Played = Played,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Appointment updated " + Type;
        }
    }
}


namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_ApplyCarNumber : ActionV0
    {
        const int Version = 1;

        public int CarIndex;
        public int NumberPlateIndex;

        public override bool Validate(ProfileV0 profile)
        {
            // NumberPlateIndex -1 means removing the plate from the car, so plates are checked
            // only for other values; on failure Error is set for the caller.
            if (profile.Garage == null || profile.Garage.Cars == null || profile.Garage.Cars[CarIndex] == null || (NumberPlateIndex != -1 && (profile.Garage.NumberPlates == null || profile.Garage.NumberPlates[NumberPlateIndex] == null)))
            {
                Error = "Not valid car or number";
                return false;
            }
            return true;
        }

        private class DataV1
        {
            public int CarIndex;
            public int NumberPlateIndex;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Example: plates ["A","B"] with index 1 gives "B"; index -1 gives an empty string.
            string newNumber = NumberPlateIndex == -1 ? string.Empty : profile.Garage.NumberPlates[NumberPlateIndex];

            // Clears the chosen plate from every car that carries it, so one plate sits on at most
            // one car; this runs before the assignment below, so a car that already had the plate
            // keeps it.
            foreach (CarV0 c in profile.Garage.Cars)
            {
                if (c.NumberPlate == newNumber)
                {
                    c.NumberPlate = string.Empty;
                }
            }

            // The target car receives the plate last, after any other holder was cleared.
            profile.Garage.Cars[CarIndex].NumberPlate = newNumber;

            profile.OnNumberPlateChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            CarIndex = data.CarIndex;
            NumberPlateIndex = data.NumberPlateIndex;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                CarIndex = CarIndex,
                NumberPlateIndex = NumberPlateIndex
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Set number plate <"+NumberPlateIndex+"> to car : " + CarIndex;
        }
    }
}
namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyFuel : ActionV0
    {
        const int Version = 1;

        public double Fuel;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        private class DataV1
        {
            public double Fuel;
        }

        /// <summary>
        /// Adds Fuel as given, with no cap, and Validate accepts any amount.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.Fuel += Fuel;
            profile.OnFuelChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Fuel = data.Fuel;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Fuel =  Fuel
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Buy Fuel : " + this.Fuel;
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyGems : ActionV0
    {
        const int Version = 1;

        public int Gems;
        public string TransactionIdentifier;
        public string TransactionReceipt;

        public override bool Validate(ProfileV0 profile)
        {
            /// For now we validate any thing
	        return true;
        }

        /// <summary>
        /// True when the other action's gem count equals this one's; it casts with as, so the other
        /// action is expected to be a V0_BuyGems.
        /// </summary>
        bool ValidateAction(ActionV0 act)
        {
	        V0_BuyGems bg = act as V0_BuyGems;
            return bg.Gems == Gems;
        }

        private class DataV1
        {
            public int Gems;
            public string TransactionIdentifier;
            public string TransactionReceipt;
        }

        /// <summary>
        /// Stores the purchase receipt, sets LastBackupRevision to one past LastRevision, adds the
        /// gems, and fires the gems event.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.InAppCertificates.Add(TransactionReceipt);
            profile.LastBackupRevision = profile.LastRevision+1;
            profile.Gems += Gems;
            profile.OnGemsChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Gems = data.Gems;
            TransactionIdentifier = data.TransactionIdentifier;
            TransactionReceipt = data.TransactionReceipt;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Gems = Gems,
                TransactionIdentifier = TransactionIdentifier,
                TransactionReceipt = TransactionReceipt,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Buy Gems : " + Gems;
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyItem : ActionV0
    {
        const int Version = 1;

        public string Key;
        public DateTime BuyTime;
        public bool BuyFromGold;
        public string Category;

        public double Price;
        public double Gold;

        public bool IsFeatured;

        public int Area;

        public string TransactionReceipt;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        /// <summary>
        /// Compares only the item Key of another V0_BuyItem with this one.
        /// </summary>
        bool ValidateAction(ActionV0 act)
        {
            V0_BuyItem bi = act as V0_BuyItem;
            return bi.Key == Key;
        }

        private class DataV1
        {
            public string Key;
            public DateTime BuyTime;
            public bool BuyFromGold;
            public string Category;

            public double Price;
            public double Gold;
            public bool IsFeatured;

            public int Area;

            public string TransactionReceipt;
        }

        /// <summary>
        /// Runs the market sale for the item, charges gems or money, records any receipt, and
        /// updates the unique-item count and purchased list.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            // The item comes from the market by Key; the rest of Apply works on this object.
            ProfileV0.Market.Item BuyItem = profile.MarketPlace.GetItem(Key);

            // A gifting car is replaced by the object CreateCopy returns before its Category is
            // set, so the category change is made on that copy, not on the item GetItem returned.
            if (Category == ProfileV0.Market.Category.GiftingCar)
            {
                BuyItem = BuyItem.CreateCopy();

                BuyItem.Category = Category;
            }

            BuyItem.Sell(profile, BuyTime, BuyFromGold);

            // Gold is truncated to int before it is taken from Gems, for example Gold 12.9 deducts
            // 12; otherwise Price is taken from Money.
            if (BuyFromGold)
            {
                profile.Gems -= (int)Gold;
            }
            else
            {
                profile.Money -= Price;
            }
            // A null or empty receipt is skipped, so purchases made with in-game currency add
            // nothing.
            if (!string.IsNullOrEmpty(TransactionReceipt))
            {
                profile.InAppCertificates.Add(TransactionReceipt);
            }

            // Overwrites the Area read by Initialize with the profile's current area, so a
            // Serialize or Dump after Apply reports the area at apply time.
            this.Area = profile.CurrentArea;

            // Both events fire whichever currency was charged.
            profile.OnMoneyChangedFire();
            profile.OnGemsChangedFire();

            // Cars, drivers, bundles, garage decorations and garages count as unique; IsPurchased
            // runs before this purchase is added to purshasedItems below, so the first purchase of
            // such an item is the one that raises UniqueItemsCount.
            if (BuyItem.Category == ProfileV0.Market.Category.Car || BuyItem.Category == ProfileV0.Market.Category.Driver || BuyItem.Category == ProfileV0.Market.Category.Bundle || BuyItem.Category == ProfileV0.Market.Category.GarageDecoration || BuyItem.Category == ProfileV0.Market.Category.Garage)
            {
                // Unique 
                if (!profile.IsPurchased(BuyItem))
                {
                    profile.UniqueItemsCount++;
                }
            }

            // Gifting cars are sold and charged but never added to the purchased list.
            if (BuyItem.Category != ProfileV0.Market.Category.GiftingCar)
            {
                profile.purshasedItems.Add(BuyItem);
            }
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Key = data.Key;
            BuyTime = data.BuyTime;
            BuyFromGold = data.BuyFromGold;
            Category = data.Category;

            Price = data.Price;
            Gold = data.Gold;

            IsFeatured = data.IsFeatured;

            this.Area = data.Area;

            TransactionReceipt = data.TransactionReceipt;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Key =  Key,
                BuyTime = BuyTime,
                BuyFromGold = BuyFromGold,
                Category = Category,

                Gold = Gold,
                IsFeatured = IsFeatured,
                Price = Price,

                Area = Area,

                TransactionReceipt = TransactionReceipt
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Bought : " + Key + " at hood " + Area + " Time : " + BuyTime.ToString();
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyMoney : ActionV0
    {
        const int Version = 1;

        public double Money;
        public string TransactionIdentifier;
        public string TransactionReceipt;

        public override bool Validate(ProfileV0 profile)
        {
            /// For now we validate any thing
            return true;
        }

        bool ValidateAction(ActionV0 act)
        {
            V0_BuyMoney bm = act as V0_BuyMoney;
            return bm.Money == Money;
        }

        private class DataV1
        {
            public double Money;
            public string TransactionIdentifier;
            public string TransactionReceipt;
        }

        /// <summary>
        /// Stores the receipt, marks LastBackupRevision one past LastRevision, adds Money and fires
        /// the money event.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.InAppCertificates.Add(TransactionReceipt);
            profile.LastBackupRevision = profile.LastRevision+1;
            profile.Money += Money;
            profile.OnMoneyChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Money = data.Money;
            TransactionIdentifier = data.TransactionIdentifier;
            TransactionReceipt = data.TransactionReceipt;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Money = Money,
                TransactionIdentifier = TransactionIdentifier,
                TransactionReceipt = TransactionReceipt
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Buy Money : " + Money;
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyNitro : ActionV0
    {
        const int Version = 1;

        public int Amount;
        public int DeductMoney;

        public override bool Validate(ProfileV0 profile)
        {
            // A cost equal to the current gems passes and leaves 0; a larger cost sets Error and
            // fails.
            if (DeductMoney > profile.Gems)
            {
                Error = "Can not buy special fuel because no gems";
                return false;
            }
            return true;
        }

        private class DataV1
        {
            public int Amount;
            public int DeductMoney;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Each unit bought yields NitroCountEveryBuy nitro, for example Amount 2 with
            // NitroCountEveryBuy 5 adds 10; the gem cost is DeductMoney, not derived from Amount.
            profile.Nitro += Amount * profile.NitroCountEveryBuy;
            profile.OnNitroChangedFire();
            profile.Gems -= DeductMoney;
            profile.OnGemsChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Amount = data.Amount;
            DeductMoney = data.DeductMoney;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Amount = Amount,
                DeductMoney = DeductMoney
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
	        return "Nitro Amount : " + Amount;
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyNumberPlate : ActionV0
    {
        const int Version = 1;

        public string Number;
        public double Money;
        public int Gems;

        public override bool Validate(ProfileV0 profile)
        {
            // Passes only when both balances cover the price; Error is left unset on failure.
            return profile.Money >= Money && profile.Gems >= Gems;
        }

        private class DataV1
        {
            public string Number;
            public double Money;
            public int Gems;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // The plate string is appended, so its position in NumberPlates is the index
            // V0_ApplyCarNumber takes as NumberPlateIndex.
            profile.Garage.NumberPlates.Add(Number);
            profile.Money -= Money;
            profile.Gems -= Gems;
            profile.OnMoneyChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Number = data.Number;
            Money = data.Money;
            Gems = data.Gems;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Number = Number,
                Money = Money,
                Gems = Gems,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
	        return "Buying number: " + Number + " for " + Money + "$ and " + Gems + " gems";
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuyShield : ActionV0
    {
        const int Version = 1;

        public DateTime CreatedAt;
        public ProfileV0.Shield.ShieldType ShieldType;

        public int Gems;

        /// <summary>
        /// Each shield type can be bought again only after its CreationDate plus CoolDown days;
        /// that moment must be strictly before CreatedAt.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            DateTime CurrentExpireDate;
            switch (ShieldType)
            {
                // Example: OneDayShield created on day 10 with CoolDown 3 gives day 13, so buying
                // at exactly day 13 fails and any later moment passes.
                case ProfileV0.Shield.ShieldType.OneDayShield:
                    CurrentExpireDate = profile.OneDayShield.CreationDate.AddDays(profile.OneDayShield.CoolDown);
                    break;
                case ProfileV0.Shield.ShieldType.TwoDayShield:
                    CurrentExpireDate = profile.TwoDayShield.CreationDate.AddDays(profile.TwoDayShield.CoolDown);
                    break;
                case ProfileV0.Shield.ShieldType.OneWeekShield:
                    CurrentExpireDate = profile.OneWeekShield.CreationDate.AddDays(profile.OneWeekShield.CoolDown);
                    break;
                // An unknown type uses CreatedAt itself, and the strict comparison below then
                // fails.
                default:
                    CurrentExpireDate = CreatedAt;
                    break;
            }


            return CurrentExpireDate < CreatedAt;
        }

        private class DataV1
        {
            public DateTime CreatedAt;
            /// <summary>
            /// The shield type travels as an int; Initialize and Serialize cast it back and forth.
            /// </summary>
            public int ShieldType;

            public int Gems;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Sets the days added per type (1, 2 or 7) and restarts that type's cooldown from
            // CreatedAt; an unknown type keeps the default 1 day and updates no creation date.
            int NumberOfDaysToAdd = 1;
            switch (ShieldType)
            {
                case ProfileV0.Shield.ShieldType.OneDayShield:
                    NumberOfDaysToAdd = 1;
                    profile.OneDayShield.CreationDate = CreatedAt;
                    break;
                case ProfileV0.Shield.ShieldType.TwoDayShield:
                    NumberOfDaysToAdd = 2;
                    profile.TwoDayShield.CreationDate = CreatedAt;
                    break;
                case ProfileV0.Shield.ShieldType.OneWeekShield:
                    NumberOfDaysToAdd = 7;
                    profile.OneWeekShield.CreationDate = CreatedAt;
                    break;
            }
            // An expired shield restarts from the purchase time, while an active one is extended;
            // for example expiry on day 5 plus a two-day shield bought on day 3 gives day 7, and
            // expiry on day 1 with the same purchase gives day 5.
            if (profile.ShieldExpireAt < CreatedAt)
            {
                profile.ShieldExpireAt = CreatedAt;
            }
            profile.ShieldExpireAt = profile.ShieldExpireAt.AddDays(NumberOfDaysToAdd);
            // The gem price is deducted after the expiry update.
            profile.Gems -= Gems;
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            CreatedAt = data.CreatedAt;
            ShieldType = (ProfileV0.Shield.ShieldType)data.ShieldType;
            Gems = data.Gems;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                CreatedAt = CreatedAt,
                ShieldType = (int)ShieldType,

                Gems = Gems
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
	        return "Buy Shield : " + ShieldType + " Created At : " + CreatedAt.ToString() +" Gems : "+Gems;
        }
    }
}

namespace LorleMex
{
    /// <summary>
    /// Action is generic wrapper to be serialize for profile actions
    /// </summary>
    public class V0_BuySpecialFuel : ActionV0
    {
        const int Version = 1;

        public int Amount;
        public int DeductMoney;
        public DateTime Date;

        public override bool Validate(ProfileV0 profile)
        {
            // Same gem check as nitro: a cost equal to the current gems still passes.
            if (DeductMoney > profile.Gems)
            {
                Error = "Can not buy special fuel because no gems";
                return false;
            }
            return true;
        }

        private class DataV1
        {
            public int Amount;
            public int DeductMoney;
            public DateTime Date;
        }

        /// <summary>
        /// Adds Amount directly, with no multiplier, then deducts DeductMoney from Gems and fires
        /// both events; Date is only stored, serialized and shown by Dump.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.SpecialFuel += Amount;
            profile.OnSpecialFuelChangedFire();
            profile.Gems -= DeductMoney;
            profile.OnGemsChangedFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Amount = data.Amount;
            DeductMoney = data.DeductMoney;
            Date = data.Date;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(new DataV1
            {
                Amount = Amount,
                DeductMoney = DeductMoney,
                Date = Date
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Special Fuel Amount : " + Amount +" Date : "+Date;
        }
    }
}
#endregion
