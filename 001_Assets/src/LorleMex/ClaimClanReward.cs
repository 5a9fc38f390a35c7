/*
 * Turns the profile's pending clan reward nitro into spendable nitro as a recorded action.
 * Serialize pushes an empty JSON object under the class name. Apply needs no payload data, so
 * Initialize only parses the payload.
 */
using System;
using LitJson;
using System.Text;

namespace LorleMex
{
	public class ClaimClanReward : ActionV0
	{			
		private const int Version = 1;
		
		public ClaimClanReward () 
		{
		}
		
		public override bool Validate(ProfileV0 profile)
		{
			return true;
		}
		
		public override void Apply (ref ProfileV0 profile)
		{			
			profile.Nitro += profile.ClanRewardNitro;
			// Cleared after the transfer so that a second Apply adds nothing more; for example,
			// Nitro 5 and ClanRewardNitro 3 become 8 and 0.
			profile.ClanRewardNitro = 0;
			
			profile.OnClanRewardNitroFire();
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			StringBuilder lBuilder = new StringBuilder();
			lBuilder.Append("V0_ClaimClanReward, nos: ");
			return lBuilder.ToString();
		}
		
		private class DataV1
		{
		}
	}
}
