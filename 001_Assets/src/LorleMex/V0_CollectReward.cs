/*
 * Makes a daily reward the profile's current reward. Apply looks the reward up by Key and copies
 * its details, together with the action's own ExpiryDate, into a new CurrentReward, replacing any
 * previous one. Key and ExpiryDate are the whole payload.
 */
using System;

namespace LorleMex
{
    public class V0_CollectReward : ActionV0
    {
        const int Version = 1;
        public string Key;
        /// <summary>
        /// Comes from the payload, not from the daily reward definition.
        /// </summary>
        public DateTime ExpiryDate;
        public V0_CollectReward() { }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            var reward = profile.GetDailyRewardByKey(Key);

            profile.CurrentReward = new ProfileV0.Reward()
            {
                Key = Key,
                Name = reward.Name,
                Desc = reward.Desc,
                CarKey = reward.CarKey,
                ArenaKey = reward.ArenaKey,
                GameTypeKey = reward.GameTypeKey,
                Level = reward.Level,
                XP = reward.XP,
                Trophy = reward.Trophy,
                ExpiryDate = ExpiryDate
            };
        }

        public override void Initialize(ActionStream.Action ac)
        {
            var data1 = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            Key = data1.Key;
            ExpiryDate = data1.ExpiryDate;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            string result = LitJson.JsonMapper.ToJson(new DataV1()
            {
                Key = Key,
                ExpiryDate = ExpiryDate
            });
            acs.Push(Version, this.GetType().Name, result, DateTime.UtcNow.ToOADate());
        }

        /// <summary>
        /// Dump shows only the key.
        /// </summary>
        public override string Dump()
        {
            return Key;
        }


        class DataV1
        {
            public string Key;
            public DateTime ExpiryDate;
        }
    }
}
