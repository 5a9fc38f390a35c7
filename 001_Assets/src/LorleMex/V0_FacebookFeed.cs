/*
 * Records that a Facebook feed post of a given kind has been made by setting the matching flag on
 * the profile. The kind travels as an int holding a FacebookFeedTypes value. Initialize and
 * Serialize carry that int through a one-field JSON payload.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_FacebookFeed : ActionV0
    {
        /// <summary>
        /// The values run from 0 to 8 in the order listed, and FeedType is compared with them as
        /// ints. Reordering or inserting members would change which flag stored actions set.
        /// </summary>
        public enum FacebookFeedTypes
        {
            UnlockBadgeTier1,UnlockBadgeTier2,UnlockBadgeTier3,UnlockBadgeTier4,UnlockBadgeTier5,UnlockBadgeTier6,UnlockBadgePolice,UnlockBadgeBoss,UnlockBadgeOneCarFromEachTier,
        }

        const int Version = 1;

        class DataV1
        {
            public int FeedType;
        }

        public int FeedType;
        

        public V0_FacebookFeed()
        {
        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }
        /// <summary>
        /// Sets exactly one flag and returns. A FeedType outside 0 to 8 matches no branch and
        /// leaves the profile unchanged. Setting a flag that is already true has no further effect.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {

            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeTier1)
            {
                profile.FBFeedUnlockBadgeTier1 = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeTier2)
            {
                profile.FBFeedUnlockBadgeTier2 = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeTier3)
            {
                profile.FBFeedUnlockBadgeTier3 = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeTier4)
            {
                profile.FBFeedUnlockBadgeTier4 = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeTier5)
            {
                profile.FBFeedUnlockBadgeTier5 = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeTier6)
            {
                profile.FBFeedUnlockBadgeTier6 = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgePolice)
            {
                profile.FBFeedUnlockPoliceBadge = true;
                return;
            }
            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeBoss)
            {
                profile.FBFeedUnlockBossBadge = true;
                return;
            }

            if (this.FeedType == (int)FacebookFeedTypes.UnlockBadgeOneCarFromEachTier)
            {
                profile.FBFeedUnlockOneCarFromEachTierBadge = true;
                return;
            }
        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.FeedType = data.FeedType;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1(){FeedType=this.FeedType}), System.DateTime.UtcNow.ToOADate());
        }
        /// <summary>
        /// Returns the same text whatever the feed type.
        /// </summary>
        public override string Dump()
        {
            return "Feed to facebook";
        }
    }
}
