/*
 * Defines three purchasable garage items: upgrades, decorations and trophies. Each one has a
 * Sellable check against the profile's money, gems and purchase history, and a Sell that grants XP
 * and one gem per level gained. GarageItem's Sell stops early once the garage holds MaxLevel
 * upgrades; otherwise it stores a keyed, timed clone and raises the garage, currency and purchase
 * events. GarageDecorItem's Sell records the purchase time and adds a timed clone to the
 * decorations, while TrophyItem's Sell only grants XP.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;
using ProtoBuf;

namespace LorleMex
{
   [ProtoContract]
	public class GarageItem : MarketItem
	{
        [ProtoMember(1)]
        public string Key;

        [ProtoMember(2)]
        public int Level;

        [ProtoMember(3)]
        public string Prefab;

        /// <summary>
        /// IsRequired = false lets data without this field load; DeliverAt then keeps its default
        /// value.
        /// </summary>
        [ProtoMember(4, IsRequired = false)]
        public DateTime DeliverAt;

        public GarageItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            // All three conditions must hold: money covers Price, gems cover Gold, and the entry
            // is not yet purchased. A Gold of 0 passes the gem test for any non-negative gem
            // count.
            return profile.Money - item.Price >= 0 && profile.Gems - item.Gold >= 0 && !profile.IsPurchased(item);
        }

        public GarageItem CreateCopy()
        {
            var dolly = (GarageItem)this.MemberwiseClone();
            return dolly;
        }

        static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, System.DateTime buyTime, bool buyFromGold)
        {
            // The cap check comes before any XP is granted, so a full garage makes the purchase a
            // no-op. With MaxLevel 3 and three stored upgrades, nothing changes and no events
            // fire.
            if (profile.Garage.GarageItems.Count >= profile.Garage.MaxLevel)
            {
                return;
            }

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

            var copy = ((GarageItem)item.Data).CreateCopy();
            // The key comes from the market entry rather than the payload, so the stored upgrade
            // is identified by the entry it was bought from.
            copy.Key = item.Key;
            // A WaitingTime of 60 sets DeliverAt one hour after buyTime.
            copy.DeliverAt = buyTime.AddMinutes(item.WaitingTime);

            profile.Garage.GarageItems.Add(copy);
            profile.OnGarageUpgradeFire();
            profile.OnGemsChangedFire();
            profile.OnMoneyChangedFire();

            profile.OnBuyItemFire();
        }
    }

   [ProtoContract]
   public class GarageDecorItem : MarketItem
   {
       [ProtoMember(1)]
       public string Key;

       [ProtoMember(2)]
       public double Level;

       [ProtoMember(3)]
       public string Prefab;

       [ProtoMember(4, IsRequired = false)]
       public int MaxLevel = 4;

       [ProtoMember(5, IsRequired = false)]
       public DateTime DeliverAt;

       public GarageDecorItem()
       {
       }

       static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
       {
           // A positive Gold cost switches the check to gems; otherwise money is checked. Both
           // paths refuse an entry that is already purchased, so Gold 5 with 4 gems fails even
           // when money covers Price.
           if (item.Gold > 0)
           {
               return profile.Gems - item.Gold >= 0 && !profile.IsPurchased(item);
           }

           return profile.Money - item.Price >= 0 && !profile.IsPurchased(item);
       }

       public GarageDecorItem CreateCopy()
       {
           var dolly = (GarageDecorItem)this.MemberwiseClone();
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
           // LastDecorationBuyAt is set on every decoration purchase, whatever the WaitingTime.
           profile.LastDecorationBuyAt = buyTime;

           var copy = ((GarageDecorItem) item.Data).CreateCopy();
           copy.DeliverAt = buyTime.AddMinutes(item.WaitingTime);

           profile.Garage.Decorations.Add(copy);
           profile.OnGarageDecorationChangedFire();

           profile.OnBuyItemFire();
       }
    }

    [ProtoContract]
    public class TrophyItem : MarketItem
    {
        [ProtoMember(1)]
        public string Prefab;

        public TrophyItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            // Trophies are checked against money only; Gold is not consulted.
            return profile.Money - item.Price >= 0 && !profile.IsPurchased(item);
        }

        public TrophyItem CreateCopy()
        {
            var dolly = (TrophyItem)this.MemberwiseClone();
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
