/*
 * Records and replays a NOS part choice for one garage car. Serialize pushes CarIndex, NosIndex
 * and UpgradedAt as version 1 JSON stamped with the current UTC time, and Initialize restores
 * them. Validate bounds NosIndex by the car's NosItems count. Apply sets PrimaryNos, copies
 * UpgradedAt into LastUpgradeTime, marks the item delivered and fires the NOS event for the car.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarNos : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int NosIndex;
			public DateTime UpgradedAt;		
		}
		
		private const int Version = 1;
	public int CarIndex;
	public int NosIndex;
	public DateTime UpgradedAt;		
		public V0_ChangeCarNos () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// An index equal to NosItems.Count is already out of range and is rejected here.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].NosItems.Count <= NosIndex)
			{
				Error = "Not valid nos";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryNos = NosIndex;
		profile.Garage.Cars [CarIndex].LastUpgradeTime = UpgradedAt;
		profile.Garage.Cars [CarIndex].NosItems [NosIndex].IsDelivered = true;

			profile.OnCarNosChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			NosIndex = data.NosIndex;
			UpgradedAt = data.UpgradedAt;
			CarIndex = data.CarIndex;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				CarIndex = CarIndex,				
				NosIndex = NosIndex,
				UpgradedAt = UpgradedAt,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Nos Index : " + NosIndex;
		}
	}
}
