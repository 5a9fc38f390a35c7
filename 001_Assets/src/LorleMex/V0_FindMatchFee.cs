/*
 * Charges the fee for finding a match and ends the player's shield. MatchID is only stored in the
 * payload and shown by Dump. Apply does not read it.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;
namespace LorleMex
{
    public class V0_FindMatchFee : ActionV0
    {
        const int Version = 1;

        class DataV1
        {
            public int MatchID;
        }

        public int MatchID;

        public V0_FindMatchFee()
        {
        }

        /// <summary>
        /// Never rejects the action. Instead it raises Fuel to 1 when it is zero or below, and
        /// raises Money to the current fee when Money is lower. With Money 30 and a fee of 50,
        /// Money becomes 50, which leaves 0 after Apply charges the same fee.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            if (profile.Fuel <= 0d)
                profile.Fuel = 1d;

            double errand = profile.GetFindMatchFeeV0();

            if (profile.Money < errand)
                profile.Money = errand;

            return true;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            // The fee is computed again from the profile at apply time, not stored in the payload.
            double fee = profile.GetFindMatchFeeV0();
            profile.Money -= fee;
            profile.OnMoneyChangedFire();

            // DateTime.MinValue is the earliest possible date, so the shield's expiry lies in the
            // past.
            profile.ShieldExpireAt = DateTime.MinValue;
        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.MatchID = data.MatchID;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { MatchID = this.MatchID }), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {
            return " MatchID :" + MatchID;
        }
    }
}
