/*
 * Sells a number plate owned by the garage, and Validate requires Number to be in NumberPlates.
 * Apply removes the plate, credits Price to Money and clears the plate from the car that carries
 * it.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace LorleMex
{
	public class V0_SellNumberPlate : ActionV0
	{
		private const int Version = 1;

		public string Number;
		public double Price;

		public override bool Validate (ProfileV0 profile)
		{
			return profile.Garage.NumberPlates.Contains (Number);
		}

		public override void Apply (ref ProfileV0 profile)
		{
			profile.Garage.NumberPlates.Remove (Number);
			profile.Money += Price;
			// The loop stops at the first car with this plate. That car's plate becomes
			// string.Empty, not null.
			foreach (CarV0 car in profile.Garage.Cars) {
				if (car.NumberPlate == Number) {
					car.NumberPlate = string.Empty;
					break;
				}
			}
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			Number = data.Number;
			Price = data.Price;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType ().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				Number = Number,
				Price = Price
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			return "Selling number: " + Number + " for " + Price;
		}

		private class DataV1
		{
			public string Number;
			public double Price;
		}
	}
}
