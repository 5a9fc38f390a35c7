/*
 * Gives the player a marketplace item looked up by key. Cars are added to the garage and counted
 * as a new unique item when not yet owned. Every gifted item is appended to the purchased list.
 * Reason is carried in the payload only for Dump.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_GiftItem : ActionV0
    {
        const int Version = 1;

        class DataV1
        {
            public string Key;
            public string Reason;
        }

        public string Key;

        public string Reason;

        public V0_GiftItem()
        {

        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            // The item comes from the marketplace by Key. Nothing below checks the result for
            // null.
            ProfileV0.Market.Item i =
                            profile.MarketPlace.GetItem(this.Key);

            if (i.Category == ProfileV0.Market.Category.Car)
            {
                // Cars are added with the current UTC time.
                CarItem.AddCar(i, profile, DateTime.UtcNow, true);
            }

            // The check runs before the Add below, so the item being gifted is not yet in
            // purshasedItems. A car that is already owned does not raise UniqueItemsCount again.
            if (i.Category == ProfileV0.Market.Category.Car && !profile.IsPurchased(i))
                profile.UniqueItemsCount++;

            // Any category is appended, and gifting the same item twice adds it twice.
            profile.purshasedItems.Add(i);
        }

        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Key = data.Key;
            this.Reason = data.Reason;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { Key = this.Key, Reason = this.Reason }), System.DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Gift : " + this.Key + " Reason : " + this.Reason;
        }
    }
}
