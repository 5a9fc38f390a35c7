/*
 * Action that records a hood purchase. Serialize writes Hood and the store transaction fields as a
 * JSON payload into the action stream, and Initialize reads them back. Apply moves the profile's
 * progression to the start of the bought hood, stores the receipt and raises LastUnlockedHood when
 * needed.
 */
using System;
using LitJson;
using LorleMex;

namespace LorleMex
{
    public class V0_BuyHood : ActionV0
    {
        private const int Version = 1;
        public int Hood;
        public string TransactionIdentifier;
        public string TransactionReceipt;

        public V0_BuyHood()
        {
        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        private bool ValidateAction(ActionV0 act)
        {
            V0_BuyHood buyhood = act as V0_BuyHood;
            return buyhood.Hood == Hood;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // A null or empty receipt is not stored.
            if (!string.IsNullOrEmpty(TransactionReceipt))
                profile.InAppCertificates.Add(TransactionReceipt);

            profile.LastOpenedArea = Hood;
            profile.NextAreaToPlay = Hood;
            // Garage and game pointers restart at the hood's beginning. LastOpenedGame becomes -1
            // while NextGameToPlay becomes 0.
            profile.LastOpenedGarage = 0;
            profile.NextGarageToPlay = 0;
            profile.LastOpenedGame = -1;
            profile.NextGameToPlay = 0;
            profile.BoughtHoods.Add(Hood);
            profile.OnBuyHoodFire(Hood);

            // Only ever raises LastUnlockedHood, so buying an earlier hood never lowers it.
            if (profile.LastUnlockedHood < Hood)
                profile.LastUnlockedHood = Hood;
        }

        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            Hood = data.Hood;
            TransactionIdentifier = data.TransactionIdentifier;
            TransactionReceipt = data.TransactionReceipt;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            string payload = JsonMapper.ToJson(new DataV1()
            {
                Hood = Hood,
                TransactionIdentifier = TransactionIdentifier,
                TransactionReceipt = TransactionReceipt
            });

            // The entry carries version 1, the class name as the action type and the current UTC
            // time as an OLE Automation date.
            acs.Push(Version, GetType().Name, payload, DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "Hood = " + Hood;
        }

        class DataV1
        {
            public int Hood;
            public string TransactionIdentifier;
            public string TransactionReceipt;
        }
    }
}
