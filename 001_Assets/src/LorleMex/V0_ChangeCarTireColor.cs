/*
 * Records and replays a tire color choice for one garage car. The version 1 JSON payload holds
 * CarIndex and ColorIndex. Validate bounds ColorIndex by the car's TireColors count. Apply makes
 * that tire color primary, flags it delivered and raises the tire color event. LastUpgradeTime is
 * not touched.
 */
using LitJson;
using System;

namespace LorleMex
{
	//Base pour tout les changement de tire color
	public class V0_ChangeCarTireColor : ActionV0
	{
		private class DataV1
		{
			public int CarIndex;
			public int ColorIndex;
		}		
		
		private const int Version = 1;
		public int CarIndex;
		public int ColorIndex;		
		public V0_ChangeCarTireColor () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// The <= comparison rejects an index equal to the count; for example, three tire
			// colors allow only 0, 1 and 2.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].TireColors.Count <= ColorIndex)
			{
				Error = "Not valid tire color";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryTireColor = ColorIndex;
		profile.Garage.Cars [CarIndex].TireColors [ColorIndex].IsDelivered = true;

			profile.OnCarTireColorChangedFire(CarIndex);
		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			ColorIndex = data.ColorIndex;
			CarIndex = data.CarIndex;			
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {				
				CarIndex = CarIndex,
				ColorIndex = ColorIndex,
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Car Tire To : " + ColorIndex;
		}
	}
}
