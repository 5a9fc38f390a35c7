/*
 * Adds a friend ID to the profile's muted friends. Initialize reads the ID from the JSON payload.
 * Serialize pushes it as revision 1 under the class name, with the current UTC time as an OLE
 * Automation date. Validate accepts every action. Apply adds the ID and fires the mute event.
 */
using System;
using LitJson;

namespace LorleMex
{
    public class V0_MuteFriend : ActionV0
    {
        private const int Version = 1;
        public string ID;

        public override bool Validate(ProfileV0 profile)
        {
            // well anycase it should be valid
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // A null list is left alone, but the mute event still fires.
            if (profile.MutedFriends != null)
                profile.MutedFriends.Add(ID);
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
            return "Mute friend : " + ID;
        }

        private class DataV1
        {
            public string ID;
        }
    };
}
