/*
 * Defines a shield item measured in ShieldHours. Sellable requires money to cover Price and gems
 * to cover Gold at the same time. Sell grants XP, fires the XP event before comparing levels, and
 * adds one gem per level gained. Sell stores no copy of the item on the profile.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;
using ProtoBuf;

namespace LorleMex
{
    [ProtoContract]
	public class ShieldItem : MarketItem
	{
        [ProtoMember(1)]
        public double ShieldHours;

        /// <summary>
        /// CoolDown has no ProtoMember, so it is not serialized.
        /// </summary>
        public int CoolDown;

        public ShieldItem()
        {
        }

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return profile.Money - item.Price >= 0 && profile.Gems - item.Gold >= 0;
        }

        private ShieldItem CreateCopy()
        {
            var dolly = (ShieldItem)this.MemberwiseClone();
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
        }
    }
}
