/*
 * Records and applies a change of the profile's current language. Serialize pushes the action onto
 * an ActionStream as version 1, the class name, a JSON payload holding the language, and a UTC OLE
 * Automation date. Initialize reads the language back from that payload. Apply then sets it on the
 * profile.
 */
using System;
using LitJson;

namespace LorleMex
{
    public class V0_ChangeLanguage : ActionV0
    {
        private class DataV1
        {
            public string Language;
        }

        private const int Version = 1;

        public string Language;

        public V0_ChangeLanguage()
        {

        }

        /// <summary>
        /// Every language is accepted.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        /// <summary>
        /// The language-changed event fires only when the value actually differs, so applying the
        /// same language again does nothing.
        /// </summary>
        public override void Apply(ref ProfileV0 profile)
        {
            if (Language != profile.CurrentLanguage)
            {
                profile.CurrentLanguage = Language;
                profile.OnLanguageChangedFire();
            }
        }

        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 p = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.Language = p.Language;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1 { Language = Language }), DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "CurrentLanguage = " + Language;
        }
    }
}
