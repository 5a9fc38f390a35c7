/*
 * Records and replays a transmission choice for one garage car. Serialize pushes CarIndex,
 * TransmissionIndex and UpgradedAt as version 1 JSON with the current UTC time as stamp, and
 * Initialize copies the three fields back. Validate bounds TransmissionIndex by the car's
 * TransmissionItems count. Apply makes that item primary, overwrites LastUpgradeTime with
 * UpgradedAt, marks it delivered and fires the transmission event.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeCarTransmission : ActionV0
	{		
		private class DataV1
		{
			public int CarIndex;
			public int TransmissionIndex;
			public DateTime UpgradedAt;		
		}
		
		private const int Version = 1;
		public int CarIndex;
		public int TransmissionIndex;
		public DateTime UpgradedAt;				
		public V0_ChangeCarTransmission () {}
		
		public override bool Validate(ProfileV0 profile)
		{		
			// An empty TransmissionItems list fails for every index, since 0 <= TransmissionIndex.
			if (profile.Garage == null || profile.Garage.Cars[CarIndex].TransmissionItems.Count <= TransmissionIndex)
			{
				Error = "Not valid Transmission";
				return false;
			}		
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.Garage.Cars [CarIndex].PrimaryTransmission = TransmissionIndex;
		// UpgradedAt comes from the payload and not from the clock, so replaying the entry later
		// restores the time that was first recorded.
		profile.Garage.Cars [CarIndex].LastUpgradeTime = UpgradedAt;
		profile.Garage.Cars [CarIndex].TransmissionItems [TransmissionIndex].IsDelivered = true;

			profile.OnCarTransmissionChangedFire(CarIndex);
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);						
			TransmissionIndex = data.TransmissionIndex;
			UpgradedAt = data.UpgradedAt;
			CarIndex = data.CarIndex;	
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				CarIndex = CarIndex,
				TransmissionIndex = TransmissionIndex,
				UpgradedAt = UpgradedAt,				
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Change Transmission Index : " + TransmissionIndex;
		}
	}
}
