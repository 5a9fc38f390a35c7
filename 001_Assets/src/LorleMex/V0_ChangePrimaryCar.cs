/*
 * Records and replays which garage car is primary, carrying only the car index in its version 1
 * payload. Validate checks that a garage exists and that Car is below Cars.Count. Apply assigns
 * Garage.PrimaryCar and raises the primary-car event.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangePrimaryCar : ActionV0
	{
		private class DataV1
		{
			public int Car;
		}
		
		private const int Version = 1;
		public int Car;		
		public V0_ChangePrimaryCar () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// This failure leaves Error untouched, unlike the part actions; for example, three
			// cars accept Car 0 to 2.
			if (profile.Garage == null || profile.Garage.Cars.Count <= Car)
			{				
				return false;
			}		
			return true;
		}
		
		public override void Apply (ref ProfileV0 profile)
		{																						
			profile.Garage.PrimaryCar = Car;
			profile.OnPrimaryCarChangedFire();									
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Car = data.Car;				
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				Car = Car
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Primary Car : " + Car;
		}
	}
}
