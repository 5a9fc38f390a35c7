/*
 * Actions for social-network rewards, garage decoration upgrades and rewarded-video payouts, plus
 * the per-player record types ProfileDetail and ProfileAction and a few list helpers. Each action
 * follows the same stream contract. Initialize reads a DataV1 payload, Serialize pushes the
 * version, class name, JSON and a UTC OLE Automation stamp, and Apply changes the profile and
 * fires the matching change event. The video actions take their Date from the entry stamp rather
 * than the payload, so the time recorded in Apply is the time Serialize pushed the entry.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using LorleMex;

namespace LorleMex
{
    public class V0_SocialReward : ActionV0
    {
        /// <summary>
        /// Stored as an int in RewardType and compared by casting, so these numbers are what the
        /// payload carries.
        /// </summary>
        public enum SocialRewardTypes
        {
            LoginFacebook = 0,
            LikeFacebook = 1,
            FollowTwitter = 2,
            Youtube = 3,
            SMS = 4,
            Email = 5,
            RateUs = 6,
        }

        private const int Version = 1;

        public int RewardType;
        public DateTime RewardTime;

        public V0_SocialReward()
        {
        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // The count rises on every login, but gems are granted only when it reaches exactly 1,
            // so the ten gems come once per profile.
            if (RewardType == (int)SocialRewardTypes.LoginFacebook)
            {
                profile.FBLoginCount++;
                if (profile.FBLoginCount == 1)
                {
                    profile.Gems += 10;
                    profile.OnGemsChangedFire();
                }
            }
            else if (RewardType == (int)SocialRewardTypes.LikeFacebook)
            {
                // Like, follow, YouTube and rate-us each pay 100 money once: the flag is set
                // together with the payment and blocks any repeat.
                if (profile.FBLike == false)
                {
                    profile.FBLike = true;                   
                    profile.Money += 100;
                    profile.OnMoneyChangedFire();
                }
            }
            else if (RewardType == (int)SocialRewardTypes.FollowTwitter)
            {
                if (profile.FollowTwitter == false)
                {
                    profile.FollowTwitter = true;                   
                    profile.Money += 100;
                    profile.OnMoneyChangedFire();
                }
            }
            else if (RewardType == (int)SocialRewardTypes.Youtube)
            {
                if (profile.YouTube == false)
                {
                    profile.YouTube = true;                   
                    profile.Money += 100;
                    profile.OnMoneyChangedFire();
                }
            }
            else if (RewardType == (int)SocialRewardTypes.SMS)
            {
                // SMS and email pay again after a cooldown measured from the last paid reward.
                // With SMSRewardDays 1, a last reward at noon and a new one at 11:00 the next day
                // gives 0.96 days, which pays nothing.
                if ((RewardTime - profile.LastSMSRewardGivenAt).TotalDays >= profile.SMSRewardDays)
                {
                    profile.LastSMSRewardGivenAt = RewardTime;                   
                    profile.Money += 100;
                    profile.OnMoneyChangedFire();
                }
            }
            else if (RewardType == (int)SocialRewardTypes.Email)
            {
                if ((RewardTime - profile.LastEmailRewardGivenAt).TotalDays >= profile.EmailRewardDays)
                {
                    profile.LastEmailRewardGivenAt = RewardTime;                   
                    profile.Money += 100;
                    profile.OnMoneyChangedFire();
                }
            }
            else if (RewardType == (int)SocialRewardTypes.RateUs)
            {
                if (profile.RateUs == false)
                {
                    profile.RateUs = true;                  
                    profile.Money += 100;
                    profile.OnMoneyChangedFire();
                }
            }
        }

        /// <summary>
        /// RewardTime is read from the payload rather than the entry stamp, so the cooldown checks
        /// use the time that was serialized with the action.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            var data = JsonMapper.ToObject<DataV1>(ac.Payload);
            RewardType = data.RewardType;
            RewardTime = data.RewardTime;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1()
            {
                RewardType = this.RewardType,
                RewardTime = RewardTime,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Login to facebook";
        }

        class DataV1
        {
            public int RewardType;
            public DateTime RewardTime;
        }

    }
    public class V0_UpgradeGarageItem : ActionV0
    {
        private const int Version = 1;

        /// <summary>
        /// Index into profile.Garage.Decorations and the price paid for one level; both arrive in
        /// the payload.
        /// </summary>
        public int ItemIndex;
        public int DeductMoney;

        public V0_UpgradeGarageItem()
        {
        }

        /// <summary>
        /// Passes only when money stays at zero or above after paying, the index is below the
        /// decoration count, and the item is below its MaxLevel; with Money 50 and DeductMoney 80
        /// it fails.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            // This is important for paying assurance
            return (profile.Money - DeductMoney >= 0 &&
                    profile.Garage.Decorations.Count > ItemIndex &&
                    profile.Garage.Decorations[ItemIndex].Level < profile.Garage.Decorations[ItemIndex].MaxLevel);
        }

        /// <summary>
        /// Relies on Validate having passed: it indexes the list directly and raises the level by
        /// one before taking the money, firing each event after its change.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            GarageDecorItem di = profile.Garage.Decorations[ItemIndex];
            di.Level++;
            profile.OnGarageDecorationLevelChangedFire();

            profile.Money -= DeductMoney;
            profile.OnMoneyChangedFire();
        }
        public override void Initialize(ActionStream.Action ac)
        {
            var data = JsonMapper.ToObject<DataV1>(ac.Payload);
            ItemIndex = data.ItemIndex;
            DeductMoney = data.DeductMoney;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1()
            {
                ItemIndex = ItemIndex,
                DeductMoney = DeductMoney
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Upgrade Garage Item " + ItemIndex;
        }

        class DataV1
        {
            public int ItemIndex;
            public int DeductMoney;
        }
    }
    /// <summary>
    /// Rewarded-video action that heals fuel through HealFuel and logs a dated record in
    /// RecievedFuels.
    /// </summary>
    public class V0_WatchVideoFuel : ActionV0
    {
        private const int Version = 1;

        public int Amount;
        public DateTime Date;

        public V0_WatchVideoFuel()
        {
        }


        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            profile.HealFuel(1, Date,0);
            profile.RecievedFuels.Add(new Wizard.RecievedFuel() { amount = 1, Date = Date });
        }
        public override void Initialize(ActionStream.Action ac)
        {
            var data = JsonMapper.ToObject<DataV1>(ac.Payload);          
            Amount = data.Amount;
            // Date is not in the payload; it is rebuilt from the entry stamp, which Serialize sets
            // to the UTC time of the push.
            Date = DateTime.FromOADate(ac.Stamp);
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1()
            {             
                Amount = Amount,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            var info = "Watch Video Fuel Amount=" + Amount;
            return info;
        }

        class DataV1
        {
            public int Amount;
        }
    }
    /// <summary>
    /// Rewarded-video action whose payload picks the resource, fuel, nitro or cash, and the amount
    /// to grant.
    /// </summary>
    public class V0_WatchVideoReward : ActionV0
    {
        private const int Version = 1;

        public int RewardType;
        public int Amount;
        public DateTime Date;

        public V0_WatchVideoReward()
        {
        }

        /// <summary>
        /// Numbers sent as RewardType; None or any unlisted value makes Apply do nothing.
        /// </summary>
        public enum VideoRewardType
        {
            None=0,
            Fuel = 1,
            Nos = 2,
            Cash = 3
        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Each branch adds Amount to one resource and appends a dated record to the matching
            // received list; fuel goes through HealFuel, while nitro and cash are added directly
            // and fire their events.
            if (RewardType == (int)VideoRewardType.Fuel)
            {
                profile.HealFuel(Amount,Date,0);
                profile.RecievedFuels.Add(new Wizard.RecievedFuel() { amount = Amount,Date=Date});
            }
            else if (RewardType == (int)VideoRewardType.Nos)
            {
                profile.Nitro += Amount;
                profile.RecievedNos.Add(new Wizard.RecievedNos() { amount = Amount, Date = Date });
                profile.OnNitroChangedFire();
            }
            else if (RewardType == (int)VideoRewardType.Cash)
            {
                profile.Money += Amount;
                profile.RecievedCash.Add(new Wizard.RecievedCash() { amount = Amount, Date = Date });
                profile.OnMoneyChangedFire();    
            }
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data = JsonMapper.ToObject<DataV1>(ac.Payload);
            RewardType = data.RewardType;
            Amount = data.Amount;
            Date = DateTime.FromOADate(ac.Stamp);
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1()
            {
                RewardType = RewardType,
                Amount = Amount,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            var info = "Watch Video Reward Type=" + RewardType + ", Amount=" + Amount;
            return info;
        }

        class DataV1
        {
            public int RewardType;
            public int Amount;
        }
    }

    /// <summary>
    /// Serializable per-player summary: a list of ProfileAction records plus counters, played cars
    /// and drivers, and the last garage, hood and event; -1 and the empty string mark that nothing
    /// is recorded yet.
    /// </summary>
    [Serializable]
    public class ProfileDetail
    {
        public List<ProfileAction> Actions = new List<ProfileAction>();
        public int GemsSpentSaveMe = 0;

        public Dictionary<string, int> Receipts = new Dictionary<string, int>();

        public int PlayNormal = 0;
        public int PlayCrew = 0;

        public List<string> Cars = new List<string>();
        public List<string> Drivers = new List<string>();

        public int LastGarageIndex = -1;
        public string LastGarage = String.Empty;
        public int LastHood = -1;
        public string LastEvent = String.Empty;

        /// <summary>
        /// Counts how often each receipt string has been seen: the first call stores 1, and a
        /// second call with the same string makes it 2.
        /// </summary>
        public void addReceipt(string receipt)
        {
            if (Receipts.ContainsKey(receipt))
            {
                Receipts[receipt]++;                      
            }                                                  
            else
            {
                Receipts.Add(receipt, 1);                        
            }
        }
    }

    /// <summary>
    /// Serializable record kept for one action: the stream entry itself, resource values, the In
    /// and Out amounts moved, event or purchase details, and Error and Dump for text.
    /// </summary>
    [Serializable]
    public class ProfileAction
    {
        public int Version = 0;

        public ActionStream.Action Action = null;

        public double Trophy;
        public int Gems;
        public double Money;
        public double Nitro;

        public int GemsIn = 0;
        public double MoneyIn = 0;
        public double NitroIn = 0;

        public int GemsOut = 0;
        public double MoneyOut = 0;
        public double NitroOut = 0;


        public int GemsSpentSaveMe = 0;

        public double Fuel;
        public double XP;
        public int Level;

        public List<string> Cars = null;
        public List<string> Drivers = null;

        /// <summary>
        /// Returns the first car, or the empty string when Cars is null or empty; GetPlayDriver
        /// does the same for Drivers.
        /// </summary>
        public string GetPlayCar()
        {
            if (Cars != null && Cars.Count > 0)
                return Cars[0];
            return String.Empty;
        }

        public string GetPlayDriver()
        {
            if (Drivers != null && Drivers.Count > 0)
                return Drivers[0];
            return String.Empty;
        }

        public string Dump = null;

        public bool IsEvent = false;
        public bool IsBuyItem = false;

        public string EventName = null;
        public int Hood;

        public string Garage = null;
        public int GarageIndex;
        // true if crew
        public bool Crew = false;

        public double WinPercentage = 0;


        public string ItemType = null;
        public string ItemInfo = null;

        public string Receipt;
        public string Error = null;
    }
}


public static class serverUtiles
{
    /// <summary>
    /// Joins the items with the separator between them and none at the end; a null list gives
    /// "null" and an empty one "empty". For ["a","b"] and ", " the result is "a, b". Because it
    /// takes a parameter, it does not clash with object.ToString().
    /// </summary>
    public static string ToString(this List<string> list, string seperator)
    {
        if (list == null)
            return "null";
        if (list.Count == 0)
            return "empty";
        string s = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            s += list[i];
            if (i != list.Count - 1)
                s += seperator;
        }
        return s;
    }

    /// <summary>
    /// Appends each element in order; a null list, a null source or an empty source leaves the list
    /// unchanged. The overloads below do the same for List&lt;T&gt; and untyped IList.
    /// </summary>
    public static void AddRange<T>(this List<T> list, T[] range)
    {
        if (list == null)
            return;
        if (range == null)
            return;
        if (range.Length == 0)
            return;
        for (int i = 0; i < range.Length; i++)
        {
            list.Add(range[i]);
        }
    }

    public static void AddRange<T>(this List<T> list, List<T> range)
    {
        if (list == null)
            return;
        if (range == null)
            return;
        if (range.Count == 0)
            return;
        for (int i = 0; i < range.Count; i++)
        {
            list.Add(range[i]);
        }
    }

    public static void AddRange(this System.Collections.IList list, System.Collections.IList range)
    {
        if (list == null)
            return;
        if (range == null)
            return;
        if (range.Count == 0)
            return;
        for (int i = 0; i < range.Count; i++)
        {
            list.Add(range[i]);
        }
    }

    /// <summary>
    /// Always returns a new list; a null array gives an empty one instead of throwing.
    /// </summary>
    public static List<T> ToList<T>(this T[] array)
    {
        var list = new List<T>();
        if (array != null)
            list.AddRange(array);
        return list;
    }
}
