/*
 * Describes a transmission part as a protobuf market payload. Selling one appends a timed copy of
 * the template to the primary car's transmission list. Sellable only checks that Money covers
 * Price.
 */
using System;
using ProtoBuf;
using System.Linq;

namespace LorleMex
{
    [ProtoContract]
    public class TransmissionItem : MarketItem
    {
        [ProtoMember(1)] public double CPI;
        [ProtoMember(2)] public string Car;
        [ProtoMember(3)] public int CarIndex = -1;
        [ProtoMember(4)] public string Prefab;
        [ProtoMember(5)] public double GuiValue;
        [ProtoMember(6)] public double AirDrag;
        [ProtoMember(7)] public DateTime DeliverAt;
        [ProtoMember(8)] public bool IsDelivered;
        [ProtoMember(9)] public double waitingTime;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        public TransmissionItem CreateCopy()
        {
            return (TransmissionItem) this.MemberwiseClone();
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime,
            bool buyFromGold)
        {
            // XP is added without comparing levels, so this path grants no gems and fires no
            // level-up event.
            profile.XP += item.XP;
            profile.OnXPChangedFire();
            
            TransmissionItem transmissionItem = ((TransmissionItem) item.Data).CreateCopy();
            transmissionItem.CPI = item.CPI;
            transmissionItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
            // waitingTime keeps the original duration alongside the absolute DeliverAt.
            transmissionItem.waitingTime = item.WaitingTime;

            // PrimaryCar must index an existing car, otherwise this lookup throws.
            CarV0 car = profile.Garage.Cars[profile.Garage.PrimaryCar];
            if (!car.TransmissionItems.Contains(transmissionItem))
            {
                car.TransmissionItems.Add(transmissionItem);
            }
        }
    }
}
