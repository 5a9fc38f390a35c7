/*
 * Adds a clan reward's nitro count to the profile's ClanRewardNitro and fires its event. The
 * message is only carried through serialization and shown by Dump, and validation always passes.
 */
using System.Text;
using System;

namespace LorleMex
{
    public class V0_ClanReward : ActionV0
    {
        const int Version = 1;

        public int Nos;
        public string Message;

        public V0_ClanReward() { }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Nos is added as is, so a negative value lowers the total.
            profile.ClanRewardNitro += Nos;
            profile.OnClanRewardNitroFire();
        }
        public override void Initialize(ActionStream.Action ac)
        {
            var data1 = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Nos = data1.Nos;
            Message = data1.Message;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            string result = LitJson.JsonMapper.ToJson(new DataV1()
            {
                Nos = Nos,
                Message = Message,
            });
            acs.Push(Version, this.GetType().Name, result,DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            StringBuilder b = new StringBuilder();
            b.Append("V0_ClanReward, nos: ").Append(Nos).Append(" message: ").Append(Message);
            return b.ToString();
        }


        class DataV1
        {
            public int Nos;
            public string Message;
        }
    }
}
