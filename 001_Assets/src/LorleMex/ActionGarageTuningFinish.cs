/*
 * Marks a car's running tuning as delivered. Validate needs an index inside the car list and an
 * existing Tuning object, and Apply then records UpgradedAt as the car's last tune time, sets
 * IsDelivered and fires the tuning-finished event. The payload carries the index and time so a
 * replay sets the same stamp.
 */
using UnityEngine;
using LitJson;
using System;

namespace LorleMex
{
	public class V0_FinishTuning : LorleMex.ActionV0
	{
		const int Version = 1;
		public int CarIndex;	
		public DateTime UpgradedAt;

		public V0_FinishTuning() { }
		
		public override bool Validate(LorleMex.ProfileV0 profile)
		{
			if(CarIndex >= profile.Garage.Cars.Count)
				return false;
			if(profile.Garage.Cars[CarIndex].Tuning == null)
				return false;
			return true;
		}
		
		public override void Apply(ref LorleMex.ProfileV0 profile)
		{
			// Uses the time carried by the action, not the clock, so replays agree.
			profile.Garage.Cars[CarIndex].LastTuneTime = UpgradedAt;
			profile.Garage.Cars[CarIndex].Tuning.IsDelivered = true;
			
			profile.OnCarTuningFinishedFire(CarIndex);
		}

		public override void Initialize(LorleMex.ActionStream.Action ac)
		{
			DataV1 payload = JsonMapper.ToObject<DataV1>(ac.Payload);
			CarIndex = payload.CarIndex;
			UpgradedAt = payload.UpgradedAt;
		}

		public override void Serialize(LorleMex.ActionStream acs, ref LorleMex.ProfileV0 profile)
		{
			string payload = JsonMapper.ToJson(new DataV1
			{
				CarIndex = CarIndex,
				UpgradedAt = UpgradedAt
			});

			acs.Push(Version, this.GetType().Name, payload, DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
			return ("CarIndex: " + CarIndex + " UpgradedAt: " + UpgradedAt.ToString());
		}
		
		private class DataV1
		{
			public int CarIndex;	
			public DateTime UpgradedAt;
		}
	}
}
