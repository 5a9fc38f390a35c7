/*
 * Advances the tutorial and grants its rewards of money, gems and nitro. Validate keeps the
 * completed count within TotalTutorial. Apply adds every value and then fires change events for
 * the positive ones.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_IncreaseTutorial : ActionV0
    {
        const int Version = 1;

        class DataV1
        {
            public double Amount;
            public double AddMoney;
            public int AddGems;
            public double AddNitro;
        }

        public double Amount;

        public double AddMoney;

        public int AddGems;

        public double AddNitro;

        public V0_IncreaseTutorial()
        {

        }

        /// <summary>
        /// Rejects the step when the new completed count would pass TotalTutorial. With 3 completed
        /// of 5, an Amount of 2 passes and an Amount of 3 fails.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            bool ret = profile.CompletedTutorial + this.Amount <= profile.TotalTutorial;

            return ret;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            // All four values are added unconditionally, so negative amounts also change the
            // profile.
            profile.Money += this.AddMoney;
            profile.Gems += this.AddGems;
            profile.Nitro += this.AddNitro;
            profile.CompletedTutorial += this.Amount;

            // Events fire only for positive values, so a zero or negative change is applied
            // without notifying listeners.
            if (Amount > 0)
                profile.OnTutorialIncreasedFire();
            
            if (AddMoney > 0)
                profile.OnMoneyChangedFire();

            if (AddGems > 0)
                profile.OnGemsChangedFire();

            if (AddNitro > 0)
                profile.OnNitroChangedFire();

        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Amount = data.Amount;
            this.AddMoney = data.AddMoney;
            this.AddGems = data.AddGems;
            this.AddNitro = data.AddNitro;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { Amount = this.Amount, AddMoney = this.AddMoney, AddGems = this.AddGems, AddNitro = this.AddNitro }), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {
            return "Tutorial index : " + this.Amount.ToString() + "\nTutorial money: " + this.AddMoney.ToString() + "\nTutorial gems: " + this.AddGems.ToString() + "\nTutorial nitro: " + this.AddNitro.ToString();
        }
    }
}
