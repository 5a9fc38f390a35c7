/*
 * Describes an exhaust part, including its air drag and sound, as a protobuf market payload and
 * sells one to the player. Sell converts the item's XP into level-up gems, then appends a timed
 * copy of the template to the primary car's exhaust list. Sellable only checks Money against
 * Price.
 */
using System;
using ProtoBuf;
using System.Linq;

namespace LorleMex
{
    [ProtoContract]
    public class ExhaustItem : MarketItem
    {
        [ProtoMember(1)] public double CPI;
        [ProtoMember(2)] public string Car;
        [ProtoMember(3)] public int CarIndex = -1;
        [ProtoMember(4)] public string Prefab;
        [ProtoMember(5)] public double GuiValue;
        [ProtoMember(6)] public double AirDrag;
        [ProtoMember(7)] public string Sound;
        [ProtoMember(8)] public DateTime DeliverAt;
        [ProtoMember(9)] public bool IsDelivered;
        [ProtoMember(10)] public double waitingTime;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        public ExhaustItem CreateCopy()
        {
            return (ExhaustItem) this.MemberwiseClone();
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

            // The copy keeps Sound, AirDrag and the other template fields. Only CPI, DeliverAt and
            // waitingTime come from the market item, with DeliverAt set to buyTime plus
            // WaitingTime minutes, so a wait of 30 gives half an hour later.
            ExhaustItem exhaustItem = ((ExhaustItem) item.Data).CreateCopy();
            exhaustItem.CPI = item.CPI;
            exhaustItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            exhaustItem.waitingTime = item.WaitingTime;

            CarV0 car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.ExhaustItems.Contains(exhaustItem))
            {
                car.ExhaustItems.Add(exhaustItem);
            }
        }
    }
}
