/*
 * Defines a neon kit item tied to a car by key. Sellable checks money only. Sell grants XP and one
 * gem per level gained, then clones the payload and stamps a delivery time. It adds the clone to
 * the car whose key matches the payload's Car, not to the primary car.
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
	public class NeonItem : MarketItem
	{
        [ProtoMember(1)]
        public string Car;

        /// <summary>
        /// Prefab is optional on the wire; DeliverAt and IsDelivered are not protobuf members at
        /// all.
        /// </summary>
        [ProtoMember(2, IsRequired = false)]
        public string Prefab;

        public DateTime DeliverAt;
        public bool IsDelivered;

        public NeonItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return profile.Money - item.Price >= 0;
        }

        private NeonItem CreateCopy()
        {
            var dolly = (NeonItem)this.MemberwiseClone();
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

            var copy = ((NeonItem)item.Data).CreateCopy();
            copy.DeliverAt = buyTime.AddMinutes(item.WaitingTime);

            // GetCarByKey selects the target, so a neon kit goes to the car named in the payload
            // even when a different car is primary.
            var car = profile.GetCarByKey(copy.Car);
            if (!car.NeonItems.Contains(copy))
            {
                car.NeonItems.Add(copy);
            }
        }
    }
}
