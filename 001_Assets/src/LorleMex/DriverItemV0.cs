/*
 * Holds a driver as a market payload and manages drivers in the garage. AddDriver copies a
 * template at level 1, appends it and seats it in the first car without a driver, then updates XP,
 * gems and events. Buy removes a driver by key for its sell price and renumbers the cars' driver
 * indices to match. Only the ProtoMember fields are written by protobuf-net; CPI, the dates,
 * DriverId and the trailing text fields are not serialized.
 */
using System;
using System.Linq;
using ProtoBuf;


namespace LorleMex
{
    [ProtoContract]
    public class DriverItemV0 : DriverItem
    {
        public double CPI;

        [ProtoMember(1)] public string category;
        [ProtoMember(2)] public bool isAI;
        [ProtoMember(3)] public double trainingTime;
        [ProtoMember(4)] public double trainingCost;
        [ProtoMember(5)] public double level;

        public DateTime StartUpgradeLevelDate;
        [ProtoMember(6)] public bool wasUpgradeStarted;
        public DateTime RentedAt = DateTime.MinValue;
        [ProtoMember(8)] public string Team;
        [ProtoMember(9)] public string Car;
        [ProtoMember(10)] public double accuracy;
        [ProtoMember(11)] public double distance;
        [ProtoMember(12)] public double TeamMateChance;
        [ProtoMember(13)] public double EnemyChance;
        [ProtoMember(14)] public double AISpeed;
        [ProtoMember(15)] public double AttackEnemyMinDist;
        [ProtoMember(16)] public string key;
        [ProtoMember(17)] public double reachedLevel;
        public int DriverId = -1;

        public DateTime DeliverAt;
        public DateTime LastPlayed;
        public DateTime dateTime;
        public double attack;
        public string tacticts;
        public string description;
        public string team;
        public string skill;

        public bool IsRented()
        {
            // Compares minutes since RentedAt with Config.GoldForDeliveryInMin using UtcNow, so
            // RentedAt must hold a UTC time. The MinValue default makes the elapsed span thousands
            // of years long, so a driver who was never rented reads as not rented.
            return (DateTime.UtcNow - this.RentedAt).TotalMinutes <= Config.GoldForDeliveryInMin;
        }

        public DriverSnapshot GetSnapshot()
        {
            // Level is truncated to an int, so a level of 2.7 becomes 2.
            DriverSnapshot snap = new DriverSnapshot()
            {
                Key = this.key,
                Index = this.DriverId,
                Level = (int) this.level,
                CPI = this.CPI
            };

            return snap;
        }

        public DriverItemV0 CreateCopy()
        {
            return (DriverItemV0) this.MemberwiseClone();
        }

        /// <summary>
        /// A linear search by key that returns the first match or -1. It throws if item.key is
        /// null.
        /// </summary>
        private static int GetDriverIndex(ProfileV0 profile, DriverItemV0 item)
        {
            for (int i = 0; i < profile.Garage.Drivers.Count; i++)
            {
                if (item.key.Equals(profile.Garage.Drivers[i].key))
                {
                    return i;
                }
            }

            return -1;
        }

        public static DriverItemV0 AddDriver(ProfileV0.Market.Item item, ProfileV0 profile, DateTime buyTime)
        {
            DriverItemV0 driverItem = ((DriverItemV0) item.Data).CreateCopy();
            driverItem.CPI = item.CPI;
            driverItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            // Every purchased driver starts at level 1 with reachedLevel 1, whatever the template
            // held.
            driverItem.level = driverItem.reachedLevel = 1;
            profile.Garage.Drivers.Add(driverItem);

            int driverIndex = profile.Garage.Drivers.Count - 1;
            // Only the first car with DriverIndex -1 gets this driver, and the change event
            // reports that car's index.
            for (int i = 0; i < profile.Garage.Cars.Count; i++)
            {
                CarV0 c = profile.Garage.Cars[i];
                if (c.DriverIndex == -1)
                {
                    profile.Garage.Cars[i].DriverIndex = driverIndex;
                    profile.OnCarDriverChangedFire(i, driverIndex);
                    break;
                }
            }

            // Stamped only when drivers reach exactly one more than cars, e.g. 4 drivers and 3
            // cars.
            if (profile.Garage.Drivers.Count == profile.Garage.Cars.Count + 1)
            {
                profile.LastTimeDriversMoreThanCar = buyTime;
            }

            profile.OnDriverCountChangedFire();
            profile.OnMoneyChangedFire();
            profile.OnBuyDriverFire(driverItem);
            profile.OnBuyItemFire();

            // Each level gained through the item's XP adds one gem. The XP change event fires even
            // without a level-up.
            var oldLevel = profile.Level;
            profile.XP += item.XP;
            var newLevel = profile.Level;

            profile.OnXPChangedFire();
            if (newLevel > oldLevel)
            {
                profile.Gems += (newLevel - oldLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(newLevel - oldLevel);
            }

            return driverItem;
        }


        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime,
            bool buyFromGold)
        {
            AddDriver(item, profile, buyTime);
        }

        private static void Buy(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime)
        {
            // SellPrice is credited before the lookup, so money is added even when no driver with
            // this key is found.
            profile.Money += item.SellPrice;
            DriverItemV0 driverItem = (DriverItemV0) item.Data;

            int driverIndex = GetDriverIndex(profile, driverItem);
            if (driverIndex > -1)
            {
                profile.Garage.Drivers.RemoveAt(driverIndex);
                profile.OnDriverCountChangedFire();
                profile.OnMoneyChangedFire();
                profile.OnBuyItemFire();

                // Keeps each car's DriverIndex pointing at the same driver after RemoveAt shifts
                // the list. Removing index 1 unseats cars on 1, moves cars on 3 to 2 and leaves
                // cars on 0 alone. The events above fire before this renumbering.
                for (int i = 0; i < profile.Garage.Cars.Count; i++)
                {
                    if (profile.Garage.Cars[i].DriverIndex == driverIndex)
                    {
                        profile.Garage.Cars[i].DriverIndex = -1;
                    }
                    else if (profile.Garage.Cars[i].DriverIndex > driverIndex)
                    {
                        profile.Garage.Cars[i].DriverIndex--;
                    }
                }
            }
            else
            {
                // should assert but i will leave this
            }
        }

        public double GetFullUpgradedCPI()
        {
            // This is a substring test, so any category containing these two letters returns 0.
            // Other categories report the CPI of their level-5 entry, found through the global
            // WizardManager profile.
            if (category.Contains("me"))
                return 0;
            DriverItemV0 item = WizardManager.Current.Profile.MarketPlace.GetDriverOfLevel(this.category, 5);
            return item.CPI;
        }

        public string GetIcon()
        {
            if (this.category == "me_male")
                return "Drivers/Icons/you_male";
            
            if (this.category == "me_female")
                return "Drivers/Icons/you_female";

            // level is a double, so its string form goes into the path: level 3 gives a name
            // ending in _3, and a fractional level would appear with its decimals.
            return "Drivers/Icons/" + this.category + "/" + this.category + "_" + this.level;
        }

        /// <summary>
        /// V0 is the latest version, so both conversions return this instance rather than a copy.
        /// </summary>
        public override DriverItemV0 ToLastVersion()
        {
            return this;
        }

        public override DriverItemV0 ToV0()
        {
            return this;
        }
    }
}
