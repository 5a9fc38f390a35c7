/*
 * Describes an engine part as a protobuf market payload and sells one to the player. Sell reads
 * the level before and after adding the item's XP and turns each level gained into one gem. It
 * then appends a timed copy of the template to the primary car's engine list. Sellable only checks
 * that Money covers Price.
 */
using System;
using ProtoBuf;
using System.Linq;

namespace LorleMex
{
    [ProtoContract]
    public class EngineItem : MarketItem
    {
        [ProtoMember(1)] public double CPI;
        [ProtoMember(2)] public string Car;
        [ProtoMember(3)] public int CarIndex = -1;
        [ProtoMember(4)] public string Prefab;
        /// <summary>
        /// Instances start with MotorMax 50 unless another value is assigned or read in.
        /// </summary>
        [ProtoMember(5)] public double MotorMax = 50;
        [ProtoMember(6)] public double MotorPerformance;
        [ProtoMember(7)] public double GuiValue;
        [ProtoMember(8)] public DateTime DeliverAt;
        [ProtoMember(9)] public bool IsDelivered;
        [ProtoMember(10)] public double waitingTime;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        public EngineItem CreateCopy()
        {
            return (EngineItem) this.MemberwiseClone();
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime,
            bool buyFromGold)
        {
            var oldLevel = profile.Level;
            profile.XP += item.XP;
            var newLevel = profile.Level;
            profile.OnXPChangedFire();
            if (newLevel > oldLevel)
            {
                profile.Gems += (newLevel - oldLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(newLevel - oldLevel);
            }

            EngineItem engineItem = ((EngineItem) item.Data).CreateCopy();
            engineItem.CPI = item.CPI;
            engineItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            engineItem.waitingTime = item.WaitingTime;

            // Parts go to the primary car, so PrimaryCar must index an existing car or this lookup
            // throws.
            CarV0 car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.EngineItems.Contains(engineItem))
            {
                car.EngineItems.Add(engineItem);
            }
        }
    }
}
