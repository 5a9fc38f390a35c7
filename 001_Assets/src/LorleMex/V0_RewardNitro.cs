/*
 * Grants nitro as a daily reward. Apply adds Amount to Nitro, records the time of the last daily
 * reward and fires the nitro change event, and Validate always passes.
 */
using System;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_RewardNitro : ActionV0
	{
		private const int Version = 1;

		public int Amount;

		public override bool Validate (ProfileV0 profile)
		{
			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			profile.Nitro += Amount;
			// The reward time comes from ActionStamp, converted from an OA date, not from the
			// current clock.
			profile.LastDailyRewardGivenAt = DateTime.FromOADate (ActionStamp);
			profile.OnNitroChangedFire ();
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			Amount = data.Amount;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				Amount = Amount,
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			return "Rewarded Nitro Amount : " + Amount; 
		}

		private class DataV1
		{
			public int Amount;
		}
	}
}
