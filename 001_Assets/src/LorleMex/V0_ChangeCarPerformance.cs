/*
 * Records a performance choice for one car as a version 1 action carrying CarIndex and
 * PerformanceIndex. Validate accepts every instance. Apply changes no profile field; it only
 * raises the performance-changed event for CarIndex. PerformanceIndex is carried only in the
 * payload and in Dump.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarPerformance : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int PerformanceIndex;
		}		
		
		private const int Version = 1;
		public int CarIndex;
		public int PerformanceIndex;		
		public V0_ChangeCarPerformance () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
			// CarIndex is passed through unchecked, because Validate returns true for any value.
			profile.OnCarPerformanceChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);									
			PerformanceIndex = data.PerformanceIndex;
			CarIndex = data.CarIndex;							
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				CarIndex = CarIndex,				
				PerformanceIndex = PerformanceIndex,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Performance Index : " + PerformanceIndex;
		}
	}
}
