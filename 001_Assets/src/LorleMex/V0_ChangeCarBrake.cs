/*
 * Records and replays a brake choice for one garage car. Serialize pushes CarIndex, BrakeIndex and
 * UpgradedAt as version 1 JSON, stamped with the current UTC time as an OLE Automation date, and
 * Initialize copies the same fields back from a stream entry. Validate bounds BrakeIndex by the
 * car's BrakeItems count, the same list Apply indexes when it marks the item delivered. Apply also
 * makes the item the primary brake and stamps the upgrade time.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarBrake : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int BrakeIndex;
			public DateTime UpgradedAt;		
		}
		
		private const int Version = 1;
		public int CarIndex;
		public int BrakeIndex;
		public DateTime UpgradedAt;		
		public V0_ChangeCarBrake () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// With three brake items, BrakeIndex 0 to 2 passes, while 3 or more sets the message
			// and returns false.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].BrakeItems.Count <= BrakeIndex)
			{
				Error = "Not valid brake";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryBrake = BrakeIndex;
		profile.Garage.Cars [CarIndex].LastUpgradeTime = UpgradedAt;
		profile.Garage.Cars [CarIndex].BrakeItems [BrakeIndex].IsDelivered = true;

			profile.OnCarBrakeChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			BrakeIndex = data.BrakeIndex;
			UpgradedAt = data.UpgradedAt;
			CarIndex = data.CarIndex;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				CarIndex = CarIndex,
				BrakeIndex = BrakeIndex,
				UpgradedAt = UpgradedAt,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Brake Index : " + BrakeIndex;
		}
	}
}
