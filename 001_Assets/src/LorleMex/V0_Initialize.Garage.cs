/*
 * Builds a new garage on the given profile with empty car, driver, decoration and plate lists,
 * fixed limits, a default character and one starting fuel tank, replacing any garage already
 * assigned.
 */
using System.Collections.Generic;
using System;
namespace LorleMex
{
	public partial class V0_Initialize : ActionV0
	{
		private void InitializeGarage(ref ProfileV0 profile)
		{
			profile.Garage = new Garage();
			// Gives the garage a link back to the profile that owns it.
			profile.Garage.profile = profile;
			profile.Garage.GarageItems = new List<GarageItem>();
			profile.Garage.MaxCars = 10;
			profile.Garage.MaxLevel = 4;
			profile.Garage.Cars = new List<CarV0>();
			profile.Garage.RentedCars = new List<CarV0>();
			profile.Garage.GiftingCars = new List<CarV0>();
			profile.Garage.Decorations = new List<GarageDecorItem>();
			// Set to -1 while Cars is still empty, unlike PrimaryFuelTank below.
			profile.Garage.PrimaryCar = -1;
			profile.Garage.NumberPlates = new List<string>();
			profile.Garage.Me = new Character
			{
				Body = "body1",
				Helmet = "helmet"
			};
			profile.Garage.MaxDrivers = 3;
			profile.Garage.Drivers = new List<DriverItemV0>();
			profile.Garage.RentedDrivers = new List<DriverItemV0>();
			// 0 matches the position of the only tank added just below.
			profile.Garage.PrimaryFuelTank = 0;
			profile.Garage.FuelTanks = new List<FuelItem>();
			profile.Garage.FuelTanks.Add(new FuelItem
			{
				Prefab = "FuelTank01",
				dateTime = DateTime.MinValue,
				fuelLeft = 10.0,
				maxSlots = 10.0,
				refuelingCost = 100.0,
				refuelingTime = 1.0
			});
		}
	}
}
