/*
 * Records and replays a smoke choice for one garage car. The version 1 JSON payload holds CarIndex
 * and SmokeIndex. Validate bounds SmokeIndex by the car's SmokeItems count. Apply sets
 * PrimarySmoke, marks that smoke item delivered and raises the smoke event. No upgrade time is
 * recorded.
 */
using LitJson;
using System;

namespace LorleMex
{
	//Base pour tout les changement de smoke color
	public class V0_ChangeCarSmoke : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int SmokeIndex;
		}		
		
		private const int Version = 1;
		public int CarIndex;
		public int SmokeIndex;		
		public V0_ChangeCarSmoke () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// With five smoke items, SmokeIndex 0 to 4 passes, while 5 sets "Not valid smoke" and
			// returns false.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].SmokeItems.Count <= SmokeIndex)
			{
				Error = "Not valid smoke";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimarySmoke = SmokeIndex;
		profile.Garage.Cars [CarIndex].SmokeItems [SmokeIndex].IsDelivered = true;

			profile.OnCarSmokeChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			CarIndex = data.CarIndex;
			SmokeIndex = data.SmokeIndex;			
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				CarIndex = CarIndex,
				SmokeIndex = SmokeIndex,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Smoke To : " + SmokeIndex;
		}
	}
}
