/*
 * Replaces the service items of the profile's primary car with a list carried in the action.
 * Validate only checks that the garage exists and the primary car already has a service list,
 * setting Error otherwise. Initialize copies the payload array into a new list, and Serialize
 * writes it back as an array.
 */
using System;
using System.Collections.Generic;
using LitJson;

using System.Linq;

namespace LorleMex
{
	public class V0_SaveService : ActionV0
	{
		private const int Version = 1;

		public List<ServiceItem> ServiceItems;

		public override bool Validate (ProfileV0 profile)
		{
			// Cars is indexed by PrimaryCar, so PrimaryCar must be a valid position in the car
			// list.
			if (profile.Garage != null && profile.Garage.Cars[profile.Garage.PrimaryCar].ServiceItems != null)
				return true;

			Error = "Not valid services";
			return false;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			profile.Garage.Cars [profile.Garage.PrimaryCar].ServiceItems = ServiceItems;
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			ServiceItems = new List<ServiceItem> (data.ServiceItems);
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType ().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				ServiceItems = ServiceItems.ToArray(),
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			return "Save Services : " + ServiceItems.ToString ();
		}

		private class DataV1
		{
			public ServiceItem[] ServiceItems;
		}
	}
}
