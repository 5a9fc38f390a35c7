/*
 * Sets the profile's league number from a version 1 action payload. Validate always passes, so any
 * integer, zero or negative included, is applied as given.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_SetLeague : ActionV0
	{
		private const int Version = 1;

		public int League;

		public override bool Validate (ProfileV0 profile)
		{

			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			profile.League = League;
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			League = data.League;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType ().Name, LitJson.JsonMapper.ToJson (new DataV1 () {
				League = League
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			// Shows the league after a hash sign, for example SetLeague #3.
			return "SetLeague #" + League;
		}

		private class DataV1
		{
			public int League;
		}
	}
}
