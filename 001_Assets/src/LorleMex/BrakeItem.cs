/*
 * Describes a brake part as a protobuf-serialized market payload and sells one to the player. Sell
 * grants the item's XP and turns any level gain into gems. It then appends a timed copy of the
 * template to the primary car's brake list. Sellable only checks that Money covers Price.
 */
using System;
using ProtoBuf;
using System.Linq;

namespace LorleMex
{
    [ProtoContract]
    public class BrakeItem : MarketItem
    {
        /// <summary>
        /// The ProtoMember numbers are the field tags in saved data, so renumbering one stops
        /// existing saves from mapping back to this field.
        /// </summary>
        [ProtoMember(1)] public double CPI;
        [ProtoMember(2)] public string Car;
        [ProtoMember(3)] public int CarIndex = -1;
        [ProtoMember(4)] public string Prefab;
        [ProtoMember(5)] public double GuiValue;
        [ProtoMember(6)] public double BrakeMax;
        [ProtoMember(7)] public DateTime DeliverAt;
        [ProtoMember(8)] public bool IsDelivered;
        [ProtoMember(9)] public double waitingTime;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        public BrakeItem CreateCopy()
        {
            return (BrakeItem) this.MemberwiseClone();
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime,
            bool buyFromGold)
        {
            var oldLevel = profile.Level;
            profile.XP += item.XP;
            profile.OnXPChangedFire();
            var newLevel = profile.Level;
            if (newLevel > oldLevel)
            {
                profile.Gems += (newLevel - oldLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(newLevel - oldLevel);
            }

            // A copy is stored so the template in item.Data keeps its own values. DeliverAt is the
            // purchase time plus WaitingTime minutes, so a 10:00 purchase with a wait of 15 is
            // delivered at 10:15.
            BrakeItem brakeItem = ((BrakeItem) item.Data).CreateCopy();
            brakeItem.CPI = item.CPI;
            brakeItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            brakeItem.waitingTime = item.WaitingTime;

            CarV0 car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.BrakeItems.Contains(brakeItem))
            {
                car.BrakeItems.Add(brakeItem);
            }
        }
    }
}
