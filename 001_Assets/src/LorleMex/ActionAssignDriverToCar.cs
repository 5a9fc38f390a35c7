/*
 * Records and replays the action that puts a driver into a car, as a JSON payload in an action
 * stream. Validate checks both indices against the garage lists before Apply changes the profile.
 * Initialize and Serialize mirror each other through the private DataV1 shape, so the fields of
 * both must stay in step.
 */
using UnityEngine;
using LitJson;
using LorleMex;
using System;

namespace LorleMex
{
    public class V0_AssignDriverToCar : LorleMex.ActionV0
    {
        const int Version = 1;
        public int DriverIndex;
        public int CarIndex;

        public V0_AssignDriverToCar() { }

        public override bool Validate(LorleMex.ProfileV0 profile)
        {
			// The driver check runs first, so when both indices are out of range only the driver
			// message ends up in Error, with the index next to the list count.
			if(DriverIndex >= profile.Garage.Drivers.Count)
			{
				Error = "out of range DriverIndex = " + DriverIndex + " profile.Garage.Drivers.Count = " 
								+ profile.Garage.Drivers.Count;
				return false;
			}
			
			if(CarIndex >= profile.Garage.Cars.Count)
			{
				Error = "out of range CarIndex = " + CarIndex + " profile.Garage.Cars.Count = " 
								+ profile.Garage.Cars.Count;
				return false;
			}
			
            return true;
        }

        public override void Apply(ref LorleMex.ProfileV0 profile)
        {
            // Unseats this driver from every other car first, so afterwards only car CarIndex
            // holds them; each unseated car gets -1 and its own change event. Example: driver 2 in
            // car 0, assigned to car 3, leaves car 0 at -1 and car 3 at 2.
            for (int i = 0; i < profile.Garage.Cars.Count; i++)
            {
                if (i != CarIndex && profile.Garage.Cars[i].DriverIndex == DriverIndex)
                {
                    profile.Garage.Cars[i].DriverIndex = -1;
                    profile.OnCarDriverChangedFire(i, -1);
                }
            }
            profile.Garage.Cars[CarIndex].DriverIndex = DriverIndex;
            profile.OnCarDriverChangedFire(CarIndex, DriverIndex);
        }

        public override void Initialize(LorleMex.ActionStream.Action ac)
        {
            DataV1 payload = JsonMapper.ToObject<DataV1>(ac.Payload);
            DriverIndex = payload.DriverIndex;
            CarIndex = payload.CarIndex;
        }

        public override void Serialize(LorleMex.ActionStream acs, ref LorleMex.ProfileV0 profile)
        {
            string payload = JsonMapper.ToJson(new DataV1
            {
                DriverIndex = DriverIndex,
                CarIndex = CarIndex
            });

            // The class name travels with the payload, and the stamp is the current UTC time as an
            // OLE Automation day count.
            acs.Push(Version, this.GetType().Name, payload, DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return ("DriverIndex = " + DriverIndex + "" + "CarIndex = " + CarIndex);
        }

        private class DataV1
        {
            public int DriverIndex;
            public int CarIndex;
        }
    }
}
