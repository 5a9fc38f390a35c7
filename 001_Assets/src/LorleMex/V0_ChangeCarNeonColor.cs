/*
 * Records and replays a neon color choice for one garage car. The version 1 JSON payload holds
 * CarIndex and ColorIndex. Validate bounds ColorIndex by the car's NeonColorItems count. Apply
 * sets PrimaryNeonColor, marks that item delivered and raises the neon event. It leaves
 * LastUpgradeTime untouched.
 */
using LitJson;
using System;

namespace LorleMex
{
	//Base pour tout les changement de neon color
	public class V0_ChangeCarNeonColor : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int ColorIndex;
		}		
		
		private const int Version = 1;
		public int CarIndex;
		public int ColorIndex;		
		public V0_ChangeCarNeonColor () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// For example, two neon items accept ColorIndex 0 or 1; 2 fails, with "Not valid neon
			// color" stored in Error.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].NeonColorItems.Count <= ColorIndex)
			{
				Error = "Not valid neon color";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryNeonColor = ColorIndex;
		profile.Garage.Cars [CarIndex].NeonColorItems [ColorIndex].IsDelivered = true;

			profile.OnCarNeonColorChangedFire(CarIndex);
		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			CarIndex = data.CarIndex;
			ColorIndex = data.ColorIndex;							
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
			return "Change Neon Color To : " + ColorIndex;
		}
	}
}
