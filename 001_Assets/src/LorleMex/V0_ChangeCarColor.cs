/*
 * Records and replays a body color choice for one garage car, carrying only CarIndex and
 * ColorIndex in its version 1 JSON payload. Validate bounds ColorIndex by the car's BodyColors
 * count. Apply makes that color primary, marks it delivered and raises the color-changed event for
 * the car. No upgrade time is stored or written.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarColor : ActionV0
	{
		private class DataV1
		{
			public int CarIndex;
			public int ColorIndex;
		}
		
		private const int Version = 1;
		public int CarIndex;
		public int ColorIndex;
		public V0_ChangeCarColor () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// An empty BodyColors list rejects every index, since 0 <= ColorIndex holds for 0 and
			// above.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].BodyColors.Count <= ColorIndex)
			{
				Error = "Not valid color";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryColor = ColorIndex;
		profile.Garage.Cars [CarIndex].BodyColors [ColorIndex].IsDelivered = true;

			profile.OnCarColorChangedFire(CarIndex);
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
			return "Change Car Color To : " + ColorIndex; 
		}
	}
}
