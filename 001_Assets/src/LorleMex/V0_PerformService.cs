/*
 * Sets which service a garage car uses and when it was serviced. Validate checks that the garage
 * exists and that ServiceIndex is below the car's service item count, and sets Error when it is
 * not. Apply stores the index and the recorded time on the car and fires the service event with
 * the car index. Initialize and Serialize move the three fields through a JSON payload at revision
 * 1.
 */
using System;
using LitJson;


namespace LorleMex
{
	public class V0_PerformService : ActionV0
	{	
		private const int Version = 1;		
		public int CarIndex;
		public int ServiceIndex;
		public DateTime ServicedAt;
        public override bool Validate(ProfileV0 profile)
		{		
            // CarIndex is used directly to index Cars; only ServiceIndex is compared against a
            // count.
            if (profile.Garage != null && profile.Garage.Cars[CarIndex].ServiceItems .Count > ServiceIndex )
			{	  
                return true;
			}
            Error = "Not valid service" ;
			return false;
		}
		
		public override void Apply(ref ProfileV0 profile)
		{                        
            // The stored ServicedAt is used instead of the current time, so replaying the action
            // gives the same result.
            profile.Garage.Cars[CarIndex].PrimaryService = ServiceIndex;
            profile.Garage.Cars[CarIndex].LastServiceTime = ServicedAt;
                        
            // The car index is boxed and passed to the service event's listeners.
            profile.OnPerformServiceFire((object)CarIndex);
		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);		      
            this.ServiceIndex = data.ServiceIndex;
            ServicedAt = data.ServicedAt;
            CarIndex = data.CarIndex;
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
                                        {
                                            CarIndex = CarIndex , 
                                            ServiceIndex = ServiceIndex , 
                                            ServicedAt = ServicedAt,
                                            }), DateTime .UtcNow .ToOADate ());
		}
		
		
		public override string Dump ()
		{
            return "Perform Service : " + ServiceIndex.ToString();
		}
        class DataV1
		{	
			public int CarIndex;
            public int ServiceIndex;
            public DateTime ServicedAt;
		}
	};
}
