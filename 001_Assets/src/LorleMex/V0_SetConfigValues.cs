/*
 * Stores a ProfileV0.ConfigValues object from the action stream in the profile's AdConfigValues,
 * replacing the previous object. Validate always passes, and the payload is a version 1 JSON
 * object holding just that value.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_SetConfigValues : ActionV0
	{
		
		private const int Version = 1;
		public ProfileV0.ConfigValues ConfigValues;

		public override bool Validate (ProfileV0 profile)
		{
			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			profile.AdConfigValues = ConfigValues;
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			ConfigValues = data.ConfigValues;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType ().Name, LitJson.JsonMapper.ToJson (new DataV1 () {
				ConfigValues = ConfigValues
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			// The values are serialized to JSON so the whole object appears in the log line.
			return "V0_SetConfigValues: " + JsonMapper.ToJson (ConfigValues);
		}

		private class DataV1
		{
			public ProfileV0.ConfigValues ConfigValues;
		}
	}
}
