/*
 * Carries a generic log entry made of a type, a message, a string and an int. Only the
 * "NewSession" type changes the profile, by recording when the session started. All other entries
 * are kept for Dump only.
 */
using UnityEngine;
using System;
using LorleMex;
using LitJson;

namespace LorleMex
{
    public class V0_Log : ActionV0
    {
        const int Version = 1;

        public class DataV1
        {
            public string Type;
            public string Msg;
            public string Str;
            public int Int;
        }

        public string Type;

        public string Msg;

        public string Str;

        public int Int;

        public V0_Log()
        {
        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            // The type string must match "NewSession" exactly, including case.
            if (this.Type == "NewSession")
            {
                try
                {
                    // The session start comes from the action's own ActionStamp, read as an OLE
                    // automation date. FromOADate throws for values outside its range, and the
                    // empty catch drops that entry without failing the replay.
                    profile.Sessions.Add(DateTime.FromOADate(this.ActionStamp));
                }
                catch
                {

                }
            }
        }
        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Type = data.Type;
            this.Msg = data.Msg;
            this.Str = data.Str;
            this.Int = data.Int;
        }
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
            {
                Type = this.Type,
                Msg = this.Msg,
                Str = this.Str,
                Int = this.Int
            }), System.DateTime.UtcNow.ToOADate());
        }
        public override string Dump()
        {
            return "Typ : " + Type + ", Msg: " + Msg + ", Str: " + Str + ", Int: " + Int;
        }
    }
}
