/*
 * Removes a friend ID from the profile's muted friends. Initialize reads the ID from the JSON
 * payload, and Serialize pushes it as revision 1 with the current UTC time as an OLE Automation
 * date. Validate always passes. Apply removes the ID only when it is present and fires the mute
 * event either way.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace LorleMex
{
    public class V0_UnMuteFriend : ActionV0
    {
        private const int Version = 1;
        public string ID;

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // An ID that is not in the list leaves it unchanged, but listeners are still notified.
            if (profile.MutedFriends.Contains(ID))
            {
                profile.MutedFriends.Remove(ID);
            }
            profile.OnMuteFire();
        }

        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            ID = data.ID;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
            {
                ID = ID,
            }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "UnMute friend : " + ID;
        }

        private class DataV1
        {
            public string ID;
        }
    };
}
