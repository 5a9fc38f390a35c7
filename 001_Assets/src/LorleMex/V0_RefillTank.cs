/*
 * Refills one garage fuel tank to full in exchange for money. Validate requires a garage, a
 * FuelIndex below the tank count, and money at least equal to that tank's refueling cost; it sets
 * no Error when it fails. Apply fills the tank to maxSlots, then subtracts the cost; for example,
 * a cost of 50 with 120 money leaves 70. The index travels in a JSON payload at revision 1.
 */
using System;
using LitJson;


namespace LorleMex
{
	public class V0_RefillTank : ActionV0
	{	
		private const int Version = 1;		
		public int FuelIndex;
        public override bool Validate(ProfileV0 profile)
		{		
            if (profile.Garage != null && profile.Garage.FuelTanks.Count > FuelIndex
                && profile.Garage.FuelTanks[FuelIndex].refuelingCost <= profile.Money )
			{	  
                return true;
			}

			return false;
		}
		
		public override void Apply(ref ProfileV0 profile)
		{
            // Fuel is set to the tank's maximum, not increased by a fixed amount, so the cost is
            // the same however empty the tank was.
            profile.Garage.FuelTanks[FuelIndex].fuelLeft = profile.Garage.FuelTanks[FuelIndex ].maxSlots;
            profile.OnPrimaryFuelChangedFire();
            profile.Money -= profile.Garage.FuelTanks[FuelIndex].refuelingCost;
            profile.OnMoneyChangedFire();

		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.FuelIndex = data.FuelIndex;
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
                                        {
                                            FuelIndex = FuelIndex , 
                                            }), DateTime .UtcNow .ToOADate ());
		}
		
		
		public override string Dump ()
		{
            return "Refill Tank Index : " + FuelIndex.ToString();
		}
        class DataV1
		{	
            public int FuelIndex;
		}
	};
}
