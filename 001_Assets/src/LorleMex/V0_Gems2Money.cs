/*
 * Converts gems into money at a fixed rate of 100 money per gem. Validate checks the balance and
 * the rate before Apply moves the amounts, and JSON carries both values.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_Gems2Money : ActionV0
    {
        const int Version = 1;

        class DataV1
        {
            public int Gems;
            public double Money;
        }

        public int Gems;

        public double Money;

        public V0_Gems2Money()
        {

        }

        /// <summary>
        /// Rejects the action when the player has fewer gems than requested, or when Money is not
        /// exactly Gems times 100. For 5 gems only 500 money passes. The Error text says which
        /// check failed.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            if (profile.Gems < Gems)
            {
                Error = "Not enough gems";
                return false;
            }
            else
            {
                if (this.Money != Gems * 100)
                {
                    Error = "ALERT! CHITTING";
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Neither change fires a change event.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            profile.Gems -= this.Gems;
            profile.Money += this.Money;
            
        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Money = data.Money;
            this.Gems = data.Gems;
  
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { Gems = this.Gems, Money = this.Money }), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {
            return "Gems :" + Gems + " Money :" + Money;
        }
    }
}
