/*
 * Describes a wheel part with its handling values as a protobuf market payload and sells one to
 * the player. Sell converts the item's XP into level-up gems. It then appends a timed copy of the
 * template to the primary car's wheel list. Sellable only checks that Money covers Price.
 */
using System;
using ProtoBuf;
using System.Linq;

namespace LorleMex
{
    [ProtoContract]
    public class WheelItem : MarketItem
    {
        [ProtoMember(1)] public double CPI;
        [ProtoMember(2)] public string Car;
        [ProtoMember(3)] public int CarIndex = -1;
        [ProtoMember(4)] public string Prefab;
        [ProtoMember(5)] public double GuiValue;
        /// <summary>
        /// Lowering, Spacing, Grip and Drift are copied unchanged from the template when a wheel is
        /// sold.
        /// </summary>
        [ProtoMember(6)] public double Lowering;
        [ProtoMember(7)] public double Spacing;
        [ProtoMember(8)] public double Grip;
        [ProtoMember(9)] public double Drift;
        [ProtoMember(10)] public DateTime DeliverAt;
        [ProtoMember(11)] public bool IsDelivered;
        [ProtoMember(12)] public double waitingTime;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        public WheelItem CreateCopy()
        {
            return (WheelItem) this.MemberwiseClone();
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

            // Copying leaves the template in item.Data untouched. DeliverAt is buyTime plus
            // WaitingTime minutes, so a 20-minute wait after a 9:00 purchase gives 9:20.
            WheelItem wheelItem = ((WheelItem) item.Data).CreateCopy();
            wheelItem.CPI = item.CPI;
            wheelItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            wheelItem.waitingTime = item.WaitingTime;
            
            CarV0 car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.WheelItems.Contains(wheelItem))
            {
                car.WheelItems.Add(wheelItem);
            }
        }
    }
}
