/*
 * Carries a driver-training request by driver index through validation and serialization.
 * Validation requires an existing driver whom the profile can afford to train.
 */
using System;

namespace LorleMex
{
	public class V0_DriverTraining: ActionV0
	{
        const int Version = 1;

        public int DriverIndex;

        public V0_DriverTraining() { }

        /// <summary>
        /// Valid only when a garage exists, DriverIndex is below the driver count and the driver's
        /// trainingCost does not exceed Money. Any failure sets the same message in Error.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            if (profile.Garage!=null&&profile.Garage.Drivers.Count > DriverIndex && profile.Garage.Drivers[DriverIndex].trainingCost <= profile.Money)
                return true;

            Error = "Not valid driver or not enough money";
            return false;
        }
        public override void  Apply (ref ProfileV0 profile)
		{
			
		}

		public override void Initialize (ActionStream.Action ac)
		{
            DataV1 data1 = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            this.DriverIndex = data1.DriverIndex;
		}
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			DataV1 newData = new DataV1()
			{
				DriverIndex = this.DriverIndex,
			};

			acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(newData),DateTime.UtcNow.ToOADate());
		}

		public override string Dump ()
		{
			return "Perform Training : " + DriverIndex;
		}

		class DataV1
		{
			public int DriverIndex;
		}
	}
}
