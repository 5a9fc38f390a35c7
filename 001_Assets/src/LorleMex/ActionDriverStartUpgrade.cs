/*
 * Three actions change a driver's level, each read from and written to the action stream as JSON
 * through its own DataV1. Starting an upgrade stamps a start date, raises wasUpgradeStarted and
 * charges Money. Completing it raises the level by one, takes CPI from the marketplace driver of
 * the new level, clears the flag and charges Gems. Degrading lowers the level by one and clears
 * the flag. The two upgrade actions refuse drivers at level 5 or above, and degrading refuses
 * drivers at level 1 or below.
 */
using UnityEngine;
using LitJson;
using System;

namespace LorleMex
{
    public class V0_StartUpgradeDriverLevel : LorleMex.ActionV0
    {
        const int Version = 1;
        public int DriverIndex;
        public DateTime Date;
        public int DeductMoney;


        public V0_StartUpgradeDriverLevel() { }

        public override bool Validate(LorleMex.ProfileV0 profile)
        {
            // The list indexer is used directly, so an out-of-range DriverIndex throws instead of
            // returning false.
            DriverItemV0 driver = profile.Garage.Drivers[DriverIndex];
            // A cost equal to the current Money passes and leaves 0.
            if ((DeductMoney > profile.Money)
                || driver.level >= 5)
            {
                return false;
            }

            return true;
        }

        public override void Apply(ref LorleMex.ProfileV0 profile)
        {
            DriverItemV0 driver = profile.Garage.Drivers[DriverIndex];
            // The stamp comes from the action's own Date, not the clock, so replaying the stream
            // restores the same start time.
            driver.StartUpgradeLevelDate = Date;
            driver.wasUpgradeStarted = true;
            profile.OnDriverUpgradeStartedFire(DriverIndex);
            // Zero or negative amounts leave Money untouched and fire no money event.
            if (DeductMoney > 0)
            {
                profile.Money -= DeductMoney;
                profile.OnMoneyChangedFire();
            }
        }

        public override void Initialize(LorleMex.ActionStream.Action ac)
        {
            DataV1 payload = JsonMapper.ToObject<DataV1>(ac.Payload);
            DriverIndex = payload.DriverIndex;
            DeductMoney = payload.DeductMoney;
            Date = payload.Date;
        }

        public override void Serialize(LorleMex.ActionStream acs, ref LorleMex.ProfileV0 profile)
        {
            string payload = JsonMapper.ToJson(new DataV1
            {
                DriverIndex = DriverIndex,
                Date = Date,
                DeductMoney = DeductMoney
            });
            acs.Push(Version, this.GetType().Name, payload, DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return ("Heal Driver Stamina " + DriverIndex + " Date : " + Date);
        }

        private class DataV1
        {
            public int DriverIndex;
            public DateTime Date;
            public int DeductMoney;
        }
    }
    
    public class V0_UpgradeDriverLevel : LorleMex.ActionV0
    {
        const int Version = 1;
        public int DriverIndex;
        public int DeductMoney;
        /// <summary>
        /// Filled only by Apply, so Dump returns an empty string for an action that has not been
        /// applied.
        /// </summary>
        string _dump = string.Empty;
    	
        public V0_UpgradeDriverLevel() { }

        public override bool Validate(LorleMex.ProfileV0 profile)
        {
            DriverItemV0 driver = profile.Garage.Drivers[DriverIndex];
            // This step is paid in Gems, while starting the upgrade is paid in Money.
            if((DeductMoney > profile.Gems) || driver.level >= 5)
            {
                return false;
            }

            return true;
        }

        public override void Apply(ref LorleMex.ProfileV0 profile)
        {
            DriverItemV0 driver = profile.Garage.Drivers[DriverIndex];

            // The level is raised before the lookup so the marketplace returns the entry for the
            // new level. Example: a level 2 driver becomes 3 and takes the CPI of the level 3
            // driver of the same category.
            driver.level = driver.level + 1;
            var nextLevel = profile.MarketPlace.GetDriverOfLevel(driver.category, (int)driver.level);
            driver.CPI = nextLevel.CPI;
            // reachedLevel only grows: a driver that reached 4, was degraded to 3 and upgraded
            // back to 4 keeps reachedLevel 4.
            if(driver.reachedLevel < driver.level)
            {
                driver.reachedLevel += 1;	
            }
			// Ends the pending upgrade that V0_StartUpgradeDriverLevel flagged.
			driver.wasUpgradeStarted = false;
			
            profile.OnDriverLevelChangedFire(DriverIndex);
            if(DeductMoney > 0)
            {
                profile.Gems -= DeductMoney; 
                profile.OnGemsChangedFire(); 
            }
		
            _dump = "Driver " + driver.category + " Of Index " + DriverIndex + " Upgraded To " + driver.level;
        }

        public override void Initialize(LorleMex.ActionStream.Action ac)
        {
            DataV1 payload = JsonMapper.ToObject<DataV1>(ac.Payload);
            DriverIndex = payload.DriverIndex;
            DeductMoney = payload.DeductMoney;
        }

        public override void Serialize(LorleMex.ActionStream acs, ref LorleMex.ProfileV0 profile)
        {
            string payload = JsonMapper.ToJson(new DataV1
            {
                DriverIndex = DriverIndex,
                DeductMoney = DeductMoney
            });
            acs.Push(Version, this.GetType().Name, payload, DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
           return (_dump);
        }

        private class DataV1
        {
            public int DriverIndex;
            public int DeductMoney;
        }
    }
    
    public class V0_DegradeDriverLevel : LorleMex.ActionV0
    {
        const int Version = 1;
        public int DriverIndex;
        public int DeductMoney;
    	
        public V0_DegradeDriverLevel() { }

        public override bool Validate(LorleMex.ProfileV0 profile)
        {
            DriverItemV0 driver = profile.Garage.Drivers[DriverIndex];
            // Keeps this action from lowering a level below 1.
            if(driver.level > 1)
                return true;
            return false;
        }

        public override void Apply(ref LorleMex.ProfileV0 profile)
        {
            DriverItemV0 driver = profile.Garage.Drivers[DriverIndex];
            // Only the level and the flag change; CPI and reachedLevel keep their values.
            driver.level = driver.level - 1;
			driver.wasUpgradeStarted = false;

         	profile.OnDriverLevelChangedFire(DriverIndex);
        }

        public override void Initialize(LorleMex.ActionStream.Action ac)
        {
            DataV1 payload = JsonMapper.ToObject<DataV1>(ac.Payload);
            DriverIndex = payload.DriverIndex;
            DeductMoney = payload.DeductMoney;
        }

        public override void Serialize(LorleMex.ActionStream acs, ref LorleMex.ProfileV0 profile)
        {
            string payload = JsonMapper.ToJson(new DataV1
            {
                DriverIndex = DriverIndex,
                DeductMoney = DeductMoney
            });
            acs.Push(Version, this.GetType().Name, payload, DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
           return ("Degrade Driver Level" + DriverIndex);
        }

        private class DataV1
        {
            public int DriverIndex;
            public int DeductMoney;
        }
    }
}
