/*
 * Sells a number plate. Sell turns the item's XP into level-up gems, then stores a copy of the
 * template with its delivery time in Garage.Numberplates rather than on a car. The class has no
 * protobuf attributes, and Sellable only checks Money against Price.
 */
using System;
using ProtoBuf;

namespace LorleMex
{
    public class NumberplateItem : MarketItem
    {
        public string number;
        public DateTime DeliverAt;
        public bool IsDelivered;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.Price >= 0);
        }

        private NumberplateItem CreateCopy()
        {
            return (NumberplateItem) this.MemberwiseClone();
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime,
            bool buyFromGold)
        {
            var oldLevel = profile.Level;
            profile.XP += item.XP;
            var newLevel = profile.Level;
            if (newLevel > oldLevel)
            {
                profile.Gems += (newLevel - oldLevel);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(newLevel - oldLevel);
            }

            profile.OnXPChangedFire();
            NumberplateItem numberplateItem = ((NumberplateItem) item.Data).CreateCopy();
            // Only DeliverAt is set on the copy, as buyTime plus WaitingTime minutes. number and
            // IsDelivered come from the template.
            numberplateItem.DeliverAt = buyTime.AddMinutes(item.WaitingTime);

            profile.Garage.Numberplates.Add(numberplateItem);
        }
    }
}
