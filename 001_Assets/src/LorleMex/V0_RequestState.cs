/*
 * Changes the state of a stored request and, when an offer is canceled or rejected, gives the
 * offered goods back to the sender. Validate requires the request id to exist, which Apply depends
 * on since it reads the request without a null check. Gifted cars are rebuilt from the marketplace
 * item into GiftingCars and fuel and nitro are added back. Rented cars or drivers have RentedAt
 * cleared.
 */
using System.Text;
using System;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_RequestState : ActionV0
	{
		private const int Version = 1;

		public int RequestID;
		public int State;
		public string Who;

		public override bool Validate (ProfileV0 profile)
		{
			var req = profile.GetRequest (RequestID);
			if(req == null)
				return false;
			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			var reqSt = (RequestState)State;

			var req = profile.GetRequest (RequestID);

			// The new state is stored for every request type. Only a canceled or rejected offer
			// triggers the return of goods below.
			req.State = State;
			switch((RequestType)req.RequestType) {
			case RequestType.OfferClanGift:
			case RequestType.OfferPrivateGift:
				if(reqSt == RequestState.Canceled || reqSt == RequestState.Rejected){
					if(!String.IsNullOrEmpty(req.Gift.CarItemPrdID)){
						var x = profile.MarketPlace.GetItem(req.Gift.CarItemPrdID);
						var carV0 = (CarV0) x.Data;
						carV0 = carV0.CreateCopy();
						CarItem.setupTune(profile, carV0, -1);
						profile.Garage.GiftingCars.Add(carV0);
					}
					if(req.Gift.Fuel > 0){
						// Returned fuel is added in full only while below MaxFuel. At or above
						// MaxFuel, the gifted fuel is not given back.
						if(profile.Fuel < profile.MaxFuel){
							profile.Fuel += req.Gift.Fuel;
							profile.OnFuelChangedFire();
						}
					}
					if(req.Gift.Nos > 0){
						profile.Nitro += req.Gift.Nos;
						profile.OnNitroChangedFire();
					}
				}
				break;
			case RequestType.OfferClanRent:
			case RequestType.OfferPrivateRent:
				if(reqSt == RequestState.Canceled || reqSt == RequestState.Rejected){
					if(req.Rent.Car != null){
							var car = profile.Garage.Cars.GetById(req.Rent.Car.Index);
							// DateTime.MinValue undoes the RentedAt stamp that V0_Request set when
							// the offer was made.
							car.RentedAt = DateTime.MinValue;
					}
					if(req.Rent.Driver!= null){
							var dri = profile.Garage.Drivers.GetById(req.Rent.Driver.Index);
							dri.RentedAt = DateTime.MinValue;
					}
				}
				break;
			}
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			RequestID = data.RequestID;
			State = data.State;
			Who = data.Who;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				RequestID = RequestID,
				State = State,
				Who = Who
			}), DateTime.UtcNow.ToOADate ());
		}
			

		public override string Dump ()
		{
			var x = new StringBuilder ();
			x.Append ("V0_RequestState ReqID : ").Append (RequestID).Append (", State: ").Append ((RequestState)State).Append (", Who: ").Append (Who);
			return x.ToString ();
		}

		/// <summary>
		/// JSON shape read by Initialize and written by Serialize.
		/// </summary>
		public class DataV1
		{
			public int RequestID;
			public int State;
			public string Who;
		}

	}
}
