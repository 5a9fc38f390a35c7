/*
 * Defines a nitrous item whose whole state, delivery fields included, is a protobuf contract.
 * Sellable checks money only. Sell raises the XP event before comparing levels and awards one gem
 * per level gained. It then builds a clone carrying the market entry's CPI and WaitingTime, with
 * DeliverAt set to buyTime plus WaitingTime minutes, and adds it to the primary car's nitrous
 * list.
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
	public class NosItem : MarketItem
	{
        [ProtoMember(1)]
        public double CPI;

        [ProtoMember(2)]
        public string Car;

        [ProtoMember(3)]
        public int CarIndex = -1;

        [ProtoMember(4, IsRequired = false)]
        public string Prefab;

        [ProtoMember(5)]
        public double GuiValue;

        [ProtoMember(6, IsRequired = false)]
        public string Sound;

        [ProtoMember(7, IsRequired = false)]
        public double AirDrag;

        /// <summary>
        /// Unlike the other car items, DeliverAt and IsDelivered are serialized, so delivery state
        /// survives a protobuf round trip.
        /// </summary>
        [ProtoMember(8)]
        public DateTime DeliverAt;

        [ProtoMember(9)]
        public bool IsDelivered;

        [ProtoMember(10, IsRequired = false)]
        public double waitingTime;

        public NosItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return profile.Money - item.Price >= 0;
        }

        public NosItem CreateCopy()
        {
            var dolly = (NosItem)this.MemberwiseClone();
            return dolly;
        }

        static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, System.DateTime buyTime, bool buyFromGold)
        {
            var previouseLevel = profile.Level;
            profile.XP += item.XP;
            profile.OnXPChangedFire();
            var currentLevel = profile.Level;

            if (currentLevel > previouseLevel)
            {
                profile.Gems += (currentLevel - previouseLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(currentLevel - previouseLevel);
            }

            var copy = ((NosItem)item.Data).CreateCopy();
            // CPI and waitingTime are overwritten from the market entry, so the stored item
            // reflects the entry's values rather than the payload's. For example, a WaitingTime of
            // 15 gives waitingTime 15 and a DeliverAt 15 minutes after buyTime.
            copy.CPI = item.CPI;
            copy.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            copy.waitingTime = item.WaitingTime;

            var car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.NosItems.Contains(copy))
            {
                car.NosItems.Add(copy);
            }
        }
    }
}
