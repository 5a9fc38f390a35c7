/*
 * Builds cars for the gifting list rather than the main garage. AddCar copies the template, sets
 * its delivery time and fits default parts through CarItem.setupTune with index -1, so nothing is
 * recorded as purchased. It then stores the car in Garage.GiftingCars and applies XP and gems.
 * Unlike CarItem, it assigns no driver or RequireHood and leaves PrimaryCar alone.
 */
using System;
using ProtoBuf;

namespace LorleMex
{
    public class GiftingCarItem
    {
        public CarV0 Car;

        /// <summary>
        /// Gems pay for gold-priced items. Otherwise an active deal on this key uses
        /// DiscountedPrice.
        /// </summary>
        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            if (item.Gold > 0)
                return profile.Gems - item.Gold >= 0;

            if (!string.IsNullOrEmpty(profile.CurrentMarketDealKey) && profile.CurrentMarketDealKey == item.Key)
                return (profile.Money - item.DiscountedPrice >= 0);

            return (profile.Money - item.Price >= 0);
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime,
            bool buyFromGold)
        {
            AddCar(item, profile, buyTime);
        }

        public static CarV0 AddCar(ProfileV0.Market.Item item, ProfileV0 profile, DateTime buyTime)
        {
            return AddCar(item, profile, buyTime, false);
        }

        public static CarV0 AddCar(ProfileV0.Market.Item item, ProfileV0 profile, DateTime buyTime, bool deliverNow)
        {
            CarV0 fallbackCar = (CarV0) item.Data;
            CarV0 car = fallbackCar.CreateCopy();
            // This also writes item.CPI into the template in item.Data.
            car.CPI = fallbackCar.CPI = item.CPI;
            try
            {
                car.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
                if (car.BuyFromInApp || deliverNow)
                {
                    car.DeliverAt = buyTime;
                }


                // -1 keeps the car outside Cars, so its default parts carry CarIndex -1 and are
                // not added to purshasedItems.
                int carIndex = -1;
                CarItem.setupTune(profile, car, carIndex);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }

            profile.Garage.GiftingCars.Add(car);

            var oldLevel = profile.Level;
            profile.XP += item.XP;
            var newLevel = profile.Level;
            if (newLevel > oldLevel)
            {
                profile.Gems += (newLevel - oldLevel);
                profile.OnLevelUpFire(newLevel - oldLevel);
            }


            // These events fire even when no level was gained.
            profile.OnXPChangedFire();
            profile.OnGemsChangedFire();
            profile.OnBuyItemFire();

            return car;
        }

        /// <summary>
        /// Works on Garage.Cars and PrimaryCar the same way CarItem.Buy does: it credits SellPrice
        /// and clamps PrimaryCar after the removal.
        /// </summary>
        private static void Buy(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime)
        {
            profile.Money += item.SellPrice;
            profile.Garage.Cars.RemoveAt(profile.Garage.PrimaryCar);
            if (profile.Garage.PrimaryCar >= profile.Garage.Cars.Count)
            {
                profile.Garage.PrimaryCar = profile.Garage.Cars.Count - 1;
                profile.OnPrimaryCarChangedFire();
            }

            if (profile.Garage.Cars.Count == profile.Garage.Drivers.Count + 1)
            {
                profile.LastTimeCarsMoreThanDriver = buyTime;
            }

            profile.OnCarCountChangedFire();
            profile.OnGemsChangedFire();
            profile.OnMoneyChangedFire();
            profile.OnBuyItemFire();
        }
    }
}
