/*
 * Adds cars to the player's garage and fits them with their default parts, and also removes the
 * primary car for its sell price. AddCar copies the market template and picks a free driver and a
 * delivery time. It runs setupTune to fill every part list from the marketplace, then appends the
 * car, updates XP, gems and events, and makes the new car primary. GiftingCarItem also uses
 * setupTune, passing a car index of -1. Buy shrinks Cars and clamps PrimaryCar so it stays in
 * range.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace LorleMex
{
    public class CarItem
    {
        public CarV0 Car;

        /// <summary>
        /// Gold-priced items are paid in gems and skip the money checks entirely. Otherwise an
        /// active deal on this key selects DiscountedPrice over Price. Example: Gold 5 with 4 gems
        /// fails even when Money is ample.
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

        /// <summary>
        /// This overload uses the normal waiting time. Call the four-argument overload with
        /// deliverNow true to skip the wait.
        /// </summary>
        public static CarV0 AddCar(ProfileV0.Market.Item item, ProfileV0 profile, DateTime buyTime)
        {
            return AddCar(item, profile, buyTime, false);
        }

        public static CarV0 AddCar(ProfileV0.Market.Item item, ProfileV0 profile, DateTime buyTime, bool deliverNow)
        {
            // The car is a copy, but the chained CPI assignment also writes item.CPI into the
            // template in item.Data.
            CarV0 fallbackCar = (CarV0) item.Data;
            CarV0 car = fallbackCar.CreateCopy();
            car.CPI = fallbackCar.CPI = item.CPI;
            try
            {
                // Takes the lowest driver index that is not already assigned. If every driver is
                // taken, DriverIndex stays as copied from the template.
                for (int i = 0; i < profile.Garage.Drivers.Count; i++)
                {
                    if (!profile.Garage.IsDriverAssigned(i))
                    {
                        car.DriverIndex = i;
                        break;
                    }
                }

                // Delivery is buyTime plus WaitingTime minutes, so 14:00 plus 90 gives 15:30. It
                // is replaced by buyTime for in-app cars or when deliverNow is set.
                car.DeliverAt = buyTime.AddMinutes(item.WaitingTime);
                if (car.BuyFromInApp || deliverNow)
                {
                    car.DeliverAt = buyTime;
                }

                // A market level of 1 gives RequireHood 0, and level 4 gives 3.
                car.RequireHood = item.Level - 1;
                // Cars.Count taken before the Add is the index the car will occupy, so the parts
                // made by setupTune point at the right slot. Taking it after the Add would be off
                // by one.
                int carIndex = profile.Garage.Cars.Count;
                setupTune(profile, car, carIndex);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }

            profile.Garage.Cars.Add(car);

            profile.OnBuyCarFire(car);
            // Fires only on the purchase that takes cars to exactly one more than drivers, e.g. 4
            // cars and 3 drivers. Purchases beyond that leave the timestamp alone.
            if (profile.Garage.Cars.Count == profile.Garage.Drivers.Count + 1)
            {
                profile.LastTimeCarsMoreThanDriver = buyTime;
            }


            // Profile.Level is read before and after adding XP, and each level gained grants one
            // gem. A jump from level 3 to 5 adds 2 gems and passes 2 to the level-up event.
            var oldLevel = profile.Level;
            profile.XP += item.XP;
            var newLevel = profile.Level;
            if (newLevel > oldLevel)
            {
                profile.Gems += (newLevel - oldLevel);
                profile.OnLevelUpFire(newLevel - oldLevel);
            }


            // These change events fire on every purchase, even when gems or money did not change
            // here.
            profile.OnXPChangedFire();
            profile.OnCarCountChangedFire();
            profile.OnGemsChangedFire();
            profile.OnMoneyChangedFire();
            profile.OnBuyItemFire();

            // The new car becomes primary, which is the slot the part Sell methods in the other
            // item classes write into.
            profile.Garage.PrimaryCar = profile.Garage.Cars.Count - 1;
            profile.OnPrimaryCarChangedFire();
            return car;
        }

        /// <summary>
        /// Takes the primary car back: credits SellPrice, removes the car, and moves PrimaryCar
        /// onto the last car if it now points past the end. Example: 3 cars with primary 2 leaves 2
        /// cars and primary 1. Removing the only car leaves PrimaryCar at -1.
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

            // Uses the same one-more-than-drivers check as AddCar, so selling down to that count
            // also refreshes the timestamp.
            if (profile.Garage.Cars.Count == profile.Garage.Drivers.Count + 1)
            {
                profile.LastTimeCarsMoreThanDriver = buyTime;
            }

            profile.OnCarCountChangedFire();
            profile.OnGemsChangedFire();
            profile.OnMoneyChangedFire();
            profile.OnBuyItemFire();
        }


        /// <summary>
        /// Rebuilds every part list of car with fresh copies of the marketplace defaults, then
        /// creates its tuning. Body color takes the single item matching DefaultColorKey; every
        /// other category takes each IsDefault item, so a list may hold several items or stay
        /// empty. Tire, neon and smoke items come from the whole category, while engine through
        /// service items are filtered by car.Model. A carIndex other than -1 also records each
        /// chosen market item in purshasedItems.
        /// </summary>
        public static void setupTune(ProfileV0 profile, CarV0 car, int carIndex)
        {
            // add the default
            car.BodyColors = new List<ColorItem>();
            List<ProfileV0.Market.Item> allColors = profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Color);
            foreach (ProfileV0.Market.Item colorItem in allColors)
            {
                // Stops at the first match, so at most one body color is added even if keys
                // repeat.
                if (colorItem.Key == car.DefaultColorKey)
                {
                    ColorItem colorItemToAdd = (ColorItem) colorItem.Data;
                    ColorItem temp = colorItemToAdd.CreateCopy();
                    // Each copy carries the owning car's slot, while the template's CarIndex is
                    // left unchanged.
                    temp.CarIndex = carIndex;
                    car.BodyColors.Add(temp);

                    // With -1, the default parts are still stored on the car but are not recorded
                    // as purchased.
                    if (carIndex != -1)
                        profile.purshasedItems.Add(colorItem);

                    break;
                }
            }

            car.TireColors = new List<TireColorItem>();
            List<ProfileV0.Market.Item> tireColors = profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.TireColor);
            foreach (ProfileV0.Market.Item tireColorItem in tireColors)
            {
                // Unlike body color there is no break here, so every default tire color is added.
                if (tireColorItem.IsDefault)
                {
                    TireColorItem tireColorItemToAdd = (TireColorItem) tireColorItem.Data;
                    TireColorItem temp = tireColorItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.TireColors.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(tireColorItem);
                }
            }

            car.NeonColorItems = new List<NeonColorItem>();
            List<ProfileV0.Market.Item> neonSoundItems = profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.NeonColor);
            foreach (ProfileV0.Market.Item neonSoundItem in neonSoundItems)
            {
                if (neonSoundItem.IsDefault)
                {
                    NeonColorItem neonItemToAdd = (NeonColorItem) neonSoundItem.Data;
                    NeonColorItem temp = neonItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.NeonColorItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(neonSoundItem);
                }
            }

            car.SmokeItems = new List<SmokeItem>();
            List<ProfileV0.Market.Item> smokeSoundItems = profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Smoke);
            foreach (ProfileV0.Market.Item smokeSoundItem in smokeSoundItems)
            {
                if (smokeSoundItem.IsDefault)
                {
                    SmokeItem smokeItemToAdd = (SmokeItem) smokeSoundItem.Data;
                    SmokeItem temp = smokeItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.SmokeItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(smokeSoundItem);
                }
            }

            car.EngineItems = new List<EngineItem>();
            // From here on, items are looked up per car model rather than across the whole
            // category.
            List<ProfileV0.Market.Item> engineItems = profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Engine);
            foreach (ProfileV0.Market.Item engineItem in engineItems)
            {
                if (engineItem.IsDefault)
                {
                    EngineItem engineItemToAdd = (EngineItem) engineItem.Data;
                    EngineItem temp = engineItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.EngineItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(engineItem);
                }
            }

            car.ExhaustItems = new List<ExhaustItem>();
            List<ProfileV0.Market.Item> exhaustItems = profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Exhaust);
            foreach (ProfileV0.Market.Item exhaustItem in exhaustItems)
            {
                if (exhaustItem.IsDefault)
                {
                    ExhaustItem exhaustItemToAdd = (ExhaustItem) exhaustItem.Data;
                    ExhaustItem temp = exhaustItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.ExhaustItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(exhaustItem);
                }
            }

            car.BrakeItems = new List<BrakeItem>();
            List<ProfileV0.Market.Item> brakeItems = profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Brake);
            foreach (ProfileV0.Market.Item brakeItem in brakeItems)
            {
                if (brakeItem.IsDefault)
                {
                    BrakeItem brakeItemToAdd = (BrakeItem) brakeItem.Data;
                    BrakeItem temp = brakeItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.BrakeItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(brakeItem);
                }
            }

            car.WheelItems = new List<WheelItem>();
            List<ProfileV0.Market.Item> wheelItems = profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Wheel);
            foreach (ProfileV0.Market.Item wheelItem in wheelItems)
            {
                if (wheelItem.IsDefault)
                {
                    WheelItem wheelItemToAdd = (WheelItem) wheelItem.Data;
                    WheelItem temp = wheelItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.WheelItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(wheelItem);
                }
            }

            car.TransmissionItems = new List<TransmissionItem>();
            List<ProfileV0.Market.Item> transmissionItems =
                profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Transmission);
            foreach (ProfileV0.Market.Item transmissionItem in transmissionItems)
            {
                if (transmissionItem.IsDefault)
                {
                    TransmissionItem transmissionItemToAdd = (TransmissionItem) transmissionItem.Data;
                    TransmissionItem temp = transmissionItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.TransmissionItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(transmissionItem);
                }
            }

            car.NosItems = new List<NosItem>();
            List<ProfileV0.Market.Item> nosItems = profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Nos);
            foreach (ProfileV0.Market.Item nosItem in nosItems)
            {
                if (nosItem.IsDefault)
                {
                    NosItem nosItemToAdd = (NosItem) nosItem.Data;
                    NosItem temp = nosItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.NosItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(nosItem);
                }
            }

            car.ServiceItems = new List<ServiceItem>();
            List<ProfileV0.Market.Item> serviceItems = profile.MarketPlace.GetAllItemsByCar(car.Model, ProfileV0.Market.Category.Service);
            foreach (ProfileV0.Market.Item serviceItem in serviceItems)
            {
                if (serviceItem.IsDefault)
                {
                    ServiceItem serviceItemToAdd = (ServiceItem) serviceItem.Data;
                    ServiceItem temp = serviceItemToAdd.CreateCopy();
                    temp.CarIndex = carIndex;
                    car.ServiceItems.Add(temp);

                    if (carIndex != -1)
                        profile.purshasedItems.Add(serviceItem);
                }
            }

            // Tuning comes from the profile, keyed only by car.Key.
            car.Tuning = profile.CreateTune(car.Key);
        }
    }
}
