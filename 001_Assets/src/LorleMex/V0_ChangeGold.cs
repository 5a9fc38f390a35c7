/*
 * Records a change to the profile's gems balance, together with a free-text reason. Apply adds
 * Gold to profile.Gems and raises the gems event. Validate accepts any amount, so a negative Gold
 * lowers the balance. Reason travels only in the payload and in Dump.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeGold : ActionV0
	{
		private class DataV1
		{
			public int Gold;
			public string Reason;
		}
		
		private const int Version = 1;
		public int Gold;
		public string Reason;
		public V0_ChangeGold () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		// A signed delta: Gems 10 with Gold -3 gives 7.
		profile.Gems += Gold;

		profile.OnGemsChangedFire();
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			Gold = data.Gold;	
			Reason = data.Reason;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				Gold = Gold,
				Reason = Reason,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Gold : " + Gold + " Reason : " + Reason;
		}
	}
}
