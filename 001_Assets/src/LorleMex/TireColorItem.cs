/*
 * Defines a tyre colour item with a paint name, a colour name and a colour value. Sellable checks
 * gems against Gold when Gold is positive, and money against Price otherwise. Sell grants XP and
 * one gem per level gained. It then adds a clone with a delivery time to the primary car's tyre
 * colour list unless Contains already finds it there.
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
	public class TireColorItem : MarketItem
	{
        [ProtoMember(1)]
        public string PaintName;

        [ProtoMember(2)]
        public string Car;

        [ProtoMember(4)]
        public string Key;
        /// <summary>
        /// Tags 1 to 5 are serialized; CarIndex, DeliverAt and IsDelivered carry no tag and are
        /// not.
        /// </summary>
        public int CarIndex = -1;

        [ProtoMember(3)]
        public string ColorName;

        [ProtoMember(5)]
        public MyColor ColorValue;
        public DateTime DeliverAt;
        public bool IsDelivered;

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            if (item.Gold > 0)
            {
                return profile.Gems - item.Gold >= 0;
            }

            return profile.Money - item.Price >= 0;
        }

        public TireColorItem CreateCopy()
        {
            var dolly = (TireColorItem)this.MemberwiseClone();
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

            var copy = ((TireColorItem)item.Data).CreateCopy();
            copy.DeliverAt = buyTime.AddMinutes(item.WaitingTime);

            // The car is taken via Garage.PrimaryCar, not from the payload's Car or CarIndex.
            var car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.TireColors.Contains(copy))
            {
                car.TireColors.Add(copy);
            }
        }
    }
}
