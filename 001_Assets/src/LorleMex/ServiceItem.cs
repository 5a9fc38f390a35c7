/*
 * Defines a car service item whose costs, times, health and start flag are all protobuf members.
 * Sellable requires enough money and a car in the profile whose key matches the payload's Car.
 * Sell only grants XP, with one gem and the level-up events for each level gained. ServiceType
 * names three service kinds as strings.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;
using ProtoBuf;

namespace LorleMex
{
   [ProtoContract]
	public class ServiceItem : MarketItem
	{
        [ProtoMember(1)]
        public int Races;

        [ProtoMember(2)]
        public string Type;

        [ProtoMember(3)]
        public string Car;

        [ProtoMember(4)]
        public int CarIndex = -1;

        [ProtoMember(5)]
        public string ServiceName;

        [ProtoMember(6)]
        public int serviceTime;

        [ProtoMember(7)]
        public int serviceCost;

        [ProtoMember(8)]
        public int repairTime;

        [ProtoMember(9)]
        public int repairCost;

        [ProtoMember(10)]
        public bool wasServiceStarted;

        [ProtoMember(11)]
        public double health;

        [ProtoMember(12)]
        public System.DateTime dateTime;

        public ServiceItem()
        {
        }

        static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            // The market entry's Data must be a ServiceItem; any other payload type makes this
            // cast throw InvalidCastException.
            var serviceItem = (ServiceItem)item.Data;
            // Both tests must pass, so an affordable service for a car key the profile does not
            // own is refused.
            return (profile.Money - item.Price >= 0) && profile.GetCarByKey(serviceItem.Car) != null;  
        }

        public ServiceItem CreateCopy()
        {
            var dolly = (ServiceItem)this.MemberwiseClone();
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

        public class ServiceType
        {
            /// <summary>
            /// These are static fields, not constants, so they can be reassigned at runtime and are
            /// read at each use rather than compiled into callers.
            /// </summary>
            public static string Power = "ServicePower";
            public static string Grip = "ServiceGrip";
            public static string Weight = "ServiceWeight";
        }
    }
}
