/*
 * Records and replays a wheel choice for one garage car. The version 1 payload holds CarIndex,
 * WheelIndex and UpgradedAt, pushed with the current UTC time as stamp. Validate bounds WheelIndex
 * by the car's WheelItems count. Apply sets PrimaryWheel, records UpgradedAt as LastUpgradeTime,
 * marks the wheel item delivered and fires the wheel event.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarWheel : ActionV0
	{
		private class DataV1
		{
			public int WheelIndex;
			public DateTime UpgradedAt;
			public int CarIndex;
		}
		
		private const int Version = 1;
		public int CarIndex;
		public int WheelIndex;
		public DateTime UpgradedAt;		
		public V0_ChangeCarWheel () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// With two wheels, WheelIndex 0 and 1 pass, while 2 or more sets "Not valid wheel" and
			// returns false.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].WheelItems.Count <= WheelIndex)
			{
				Error = "Not valid wheel";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryWheel = WheelIndex;
		profile.Garage.Cars [CarIndex].LastUpgradeTime = UpgradedAt;
		profile.Garage.Cars [CarIndex].WheelItems [WheelIndex].IsDelivered = true;

			profile.OnCarWheelChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			WheelIndex = data.WheelIndex;
			UpgradedAt = data.UpgradedAt;
			CarIndex = data.CarIndex;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				CarIndex = CarIndex,
				WheelIndex = WheelIndex,
				UpgradedAt = UpgradedAt,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Wheel Index : " + WheelIndex;
		}
	}
}
