/*
 * Records a change to the profile's money with a free-text reason. Apply adds the signed Money
 * amount to profile.Money and raises the money event. Validate accepts every amount.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeMoney : ActionV0
	{
		private class DataV1
		{
			public int Money;
			public string Reason;
		}
		
		private const int Version = 1;
		public int Money;
		public string Reason;
		public V0_ChangeMoney () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		// The amount is added, not assigned; Money 100 plus -40 leaves 60. Reason has no effect on
		// the profile and is only serialized and dumped.
		profile.Money += Money;

			profile.OnMoneyChangedFire();
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			Money = data.Money;	
			Reason = data.Reason;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				Money = Money,
				Reason = Reason,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Money : " + Money + " Reason : " + Reason; 
		}
	}
}
