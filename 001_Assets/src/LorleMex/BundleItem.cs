/*
 * Sells a bundle by handing each listed car key and driver key to the single-item add routines, so
 * the bundle object itself is never stored. Sellable tests Money against DiscountedPrice rather
 * than Price.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace LorleMex
{
    [ProtoContract]
    public class BundleItem : MarketItem
    {
        [ProtoMember(1)] public List<string> Cars;
        [ProtoMember(2)] public List<string> Drivers;

        private static bool Sellable(ProfileV0.Market.Item item, ref ProfileV0 profile)
        {
            return (profile.Money - item.DiscountedPrice >= 0);
        }

        private BundleItem CreateCopy()
        {
            return (BundleItem) this.MemberwiseClone();
        }

        private static void Sell(ProfileV0.Market.Item item, ref ProfileV0 profile, DateTime buyTime, bool buyFromGold)
        {
            BundleItem bundleItem = (BundleItem) item.Data;

            for (int i = 0; i < bundleItem.Cars.Count; i++)
            {
                string key = bundleItem.Cars[i];
                ProfileV0.Market.Item itemC = profile.MarketPlace.GetItem(key);
                // Each AddCar call makes its own car primary, so after this loop the last car in
                // Cars is the primary car.
                CarItem.AddCar(itemC, profile, buyTime, false);
            }

            for (int i = 0; i < bundleItem.Drivers.Count; i++)
            {
                string key = bundleItem.Drivers[i];
                ProfileV0.Market.Item itemD = profile.MarketPlace.GetItem(key);
                // Drivers take the bundle's waiting time because WaitingTime is overwritten on the
                // object GetItem returned. Cars keep their own waiting time.
                itemD.WaitingTime = item.WaitingTime;
                DriverItemV0.AddDriver(itemD, profile, buyTime);
            }

            profile.OnBuyItemFire();
        }
    }
}
