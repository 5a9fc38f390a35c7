/*
 * Holds refuelling state for a fuel item and the purchase rules for it. Unlike the other item
 * types it is neither a protobuf contract nor a MarketItem. Sellable requires enough money and
 * that the entry is not already purchased. Sell only grants XP, plus one gem and the matching
 * events for each level crossed.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;
using ProtoBuf;

namespace LorleMex
{
	public class FuelItem
	{
        public string Prefab;

        public double fuelLeft;
        public double maxSlots;
        public double refuelingTime;
        public double refuelingCost;
        public bool wasRefueling;

        public DateTime dateTime;

        public FuelItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return profile.Money - item.Price >= 0 && !profile.IsPurchased(item);
        }

        public FuelItem CreateCopy()
        {
            // MemberwiseClone gives a shallow copy; every field here is a value type or an
            // immutable string, so the clone shares no mutable state.
            var dolly = (FuelItem)this.MemberwiseClone();
            return dolly;
        }

        static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, System.DateTime buyTime, bool buyFromGold)
        {
            var previouseLevel = profile.Level;
            profile.XP += item.XP;

            var currentLevel = profile.Level;

            if (currentLevel > previouseLevel)
            {
                profile.Gems += (currentLevel - previouseLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(currentLevel - previouseLevel);
            }

            profile.OnXPChangedFire();
        }
    }
}
