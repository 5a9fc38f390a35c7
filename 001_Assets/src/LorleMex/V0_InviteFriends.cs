/*
 * Adds Facebook friend IDs to the profile's invited list without repeating entries. MyFacebookID
 * travels in the payload but Apply does not use it.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_InviteFriends : ActionV0
    {

        const int Version = 1;

        class DataV1
        {
            public string MyFacebookID;
            public string[] Friends;
        }

        public string MyFacebookID;

        public string[] Friends;

        
        public V0_InviteFriends()
        {

        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            // Contains is checked before each Add, so IDs already in the list, or repeated in
            // Friends, are added only once.
            foreach (string fb in Friends)
            {
                if (!profile.InvitedFriends.Contains(fb))
                {
                    profile.InvitedFriends.Add(fb);
                }
            }
            
        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.MyFacebookID = data.MyFacebookID;
            this.Friends = data.Friends;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1() { MyFacebookID = this.MyFacebookID, Friends = this.Friends }), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {
            // Counts every ID in the payload, including ones that were already invited.
            return "Invite Friend : " + this.Friends.Length;
        }
    }
}
