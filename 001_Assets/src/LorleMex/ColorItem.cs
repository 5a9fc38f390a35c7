/*
 * Defines a body paint item and its purchase rules. Sellable checks gems against Gold when Gold is
 * positive, and money against Price otherwise. Sell grants XP and one gem per level gained, then
 * adds a clone with a delivery time to the primary car's body colour list unless Contains already
 * finds it there.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;
using ProtoBuf;

namespace LorleMex
{
   [ProtoContract]
	public class ColorItem : MarketItem
	{
        [ProtoMember(1)]
        public string Key;

        [ProtoMember(2)]
        public string Category;

        [ProtoMember(3)]
        public string Car;

        /// <summary>
        /// No ProtoMember, so CarIndex, DeliverAt and IsDelivered are left out of protobuf
        /// serialization.
        /// </summary>
        public int CarIndex = -1;
        public DateTime DeliverAt;
        public bool IsDelivered;

        public ColorItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            if (item.Gold > 0)
            {
                return profile.Gems - item.Gold >= 0;
            }

            return profile.Money - item.Price >= 0;
        }

        public ColorItem CreateCopy()
        {
            var dolly = (ColorItem)this.MemberwiseClone();
            return dolly;
        }

        static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, System.DateTime buyTime, bool buyFromGold)
        {
            var previouseLevel = profile.Level;
            profile.XP += item.XP;

            var currentLevel = profile.Level;

            // Level is sampled before and after the XP gain; rising from level 3 to 5 adds 2 gems
            // and fires OnLevelUp with 2.
            if (currentLevel > previouseLevel)
            {
                profile.Gems += (currentLevel - previouseLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(currentLevel - previouseLevel);
            }

            profile.OnXPChangedFire();

            var copy = ((ColorItem)item.Data).CreateCopy();
            // DeliverAt is buyTime plus WaitingTime minutes, so a WaitingTime of 30 gives a
            // delivery 30 minutes after purchase.
            copy.DeliverAt = buyTime.AddMinutes(item.WaitingTime);

            var car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.BodyColors.Contains(copy))
            {
                car.BodyColors.Add(copy);
            }
        }
    }
}
