/*
 * Records and replays an engine choice for one garage car. Serialize pushes EngineIndex,
 * UpgradedAt and CarIndex as version 1 JSON with the current UTC time as stamp, and Initialize
 * copies those fields back. Validate bounds EngineIndex by the car's EngineItems count. Apply sets
 * the primary engine, overwrites LastUpgradeTime with UpgradedAt, marks the engine item delivered
 * and fires the engine-changed event.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarEngine : ActionV0
	{		
		private class DataV1
		{
			public int EngineIndex;
			public DateTime UpgradedAt;
			public int CarIndex;		
		}
		
		private const int Version = 1;
		public int EngineIndex;
		public DateTime UpgradedAt;
		public int CarIndex;				
		public V0_ChangeCarEngine () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// If EngineItems is empty, every index fails, because the count 0 is <= any index from
			// 0 up.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].EngineItems.Count <= EngineIndex)
			{
				Error = "Not valid engine";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryEngine = EngineIndex;
		profile.Garage.Cars [CarIndex].LastUpgradeTime = UpgradedAt;
		profile.Garage.Cars [CarIndex].EngineItems [EngineIndex].IsDelivered = true;

			profile.OnCarEngineChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			EngineIndex = data.EngineIndex;
			UpgradedAt = data.UpgradedAt;
			CarIndex = data.CarIndex;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				EngineIndex = EngineIndex,
				UpgradedAt = UpgradedAt,
				CarIndex = CarIndex,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Engine Index : " + EngineIndex;
		}
	}
}
