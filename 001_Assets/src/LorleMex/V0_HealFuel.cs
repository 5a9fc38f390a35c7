/*
 * Heals fuel by delegating to profile.HealFuel with the amount, date and money deduction from the
 * payload. Description and the profile's heal interval appear only in Dump.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_HealFuel : ActionV0
    {
        
        const int Version = 1;

        class DataV1
        {
            public int Amount;
            public int DeductMoney;
            public DateTime Date;
            public string Description;
        }

        public int Amount;
        public int DeductMoney;
        
        public DateTime Date;

        public string Description;

        /// <summary>
        /// Captured from the profile in Validate only so Dump can show it. It stays 0 if Validate
        /// has not run.
        /// </summary>
        double FuelHealTime;
        public V0_HealFuel()
        {

        }

        /// <summary>
        /// Accepts every action.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            FuelHealTime = profile.FuelHealTime;
            return true;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            profile.HealFuel(this.Amount, this.Date, this.DeductMoney);
        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Amount = data.Amount;
            this.DeductMoney = data.DeductMoney;
            this.Date = data.Date;
            this.Description = data.Description;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { Amount = this.Amount, DeductMoney = this.DeductMoney, Date = this.Date, Description = this.Description}), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {

            return Description + Amount + " Date : " + Date + " ( Fuel Heal Every " + FuelHealTime + ")";

        }
    }
}
