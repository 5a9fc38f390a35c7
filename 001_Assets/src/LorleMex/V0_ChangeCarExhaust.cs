/*
 * Records and replays an exhaust choice for one garage car, using the same flow as the other part
 * upgrades. The version 1 payload holds ExhaustIndex, UpgradedAt and CarIndex. Validate checks the
 * index against ExhaustItems. Apply makes it primary, records UpgradedAt as the car's
 * LastUpgradeTime, flags the item delivered and fires the exhaust event.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarExhaust : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int ExhaustIndex;
			public DateTime UpgradedAt;		
		}
		
		private const int Version = 1;
		public int CarIndex;
		public int ExhaustIndex;
		public DateTime UpgradedAt;		
		public V0_ChangeCarExhaust () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// With four exhaust items, ExhaustIndex 0 to 3 passes, while 4 or more sets the error
			// text and returns false.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].ExhaustItems.Count <= ExhaustIndex)
			{
				Error = "Not valid exhaust";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryExhaust = ExhaustIndex;
		// The brake, engine, NOS, transmission and wheel actions write this same field, so among
		// them the one applied last decides the value.
		profile.Garage.Cars [CarIndex].LastUpgradeTime = UpgradedAt;
		profile.Garage.Cars [CarIndex].ExhaustItems [ExhaustIndex].IsDelivered = true;

			profile.OnCarExhaustChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			ExhaustIndex = data.ExhaustIndex;
			UpgradedAt = data.UpgradedAt;
			CarIndex = data.CarIndex;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				ExhaustIndex = ExhaustIndex,
				UpgradedAt = UpgradedAt,
				CarIndex = CarIndex,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Exhaust Index : " + ExhaustIndex;
		}
	}
}
