/*
 * Records a death match result. Apply only drops rented drivers and cars from the garage, while
 * Result is kept in the action and serialized.
 */
using System;

namespace LorleMex
{
	public class V0_DeathMatchResult: ActionV0
	{
        const int Version = 1;

		public double Result;
		public V0_DeathMatchResult () {}

		public override bool Validate (ProfileV0 profile)
		{            

			return true;
        }

        public override void  Apply (ref ProfileV0 profile)
		{
            // Remove Rented Drivers & Cars
            profile.Garage.RemoveRentedDrivers();
            profile.Garage.RemoveRentedCars();
       
        }
		public override void Initialize(ActionStream.Action ac)
		{
            DataV1 data1 = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            
            this.Result = data1.Result;
		}
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			DataV1 newData = new DataV1()
			{
				Result = this.Result,
			};

			acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(newData),DateTime.UtcNow.ToOADate());
		}

		/// <summary>
		/// Returns an empty string, so dumps of this action show no details.
		/// </summary>
		public override string Dump ()
		{
			return string.Empty;
		}

		class DataV1
		{
			public double Result;
		}
	}
}
