/*
 * Delivers an accepted gift or rent offer into the receiving profile. Initialize reads the sender
 * and the full RequestInfo, and stores the action's revision in Version. Apply uses that revision
 * to choose how a rented car is charged in gems, and Serialize writes it back. Validate only
 * checks that an offer carries its Rent or Gift, and other request types pass with nothing
 * applied.
 */
using UnityEngine;
using System;
using System.Text;
using LorleMex;
using static LorleMex.Wizard;

using LitJson;
namespace LorleMex
{
		public class V0_RequestApply : ActionV0
		{
				/// <summary>
				/// Not a constant, because Initialize overwrites it with the stored action's
				/// revision. A freshly constructed instance serializes as revision 2.
				/// </summary>
				private
			int Version = 2;
		public string Who;
		public RequestInfo RequestInfo;

		
		public V0_RequestApply (){
		}

		public override bool Validate (ProfileV0 profile)
		{
			switch ((RequestType)RequestInfo.RequestType) {
			case RequestType.OfferClanRent:
			case RequestType.OfferPrivateRent:
				if (RequestInfo.Rent == null)
					return false;
				break;
			case RequestType.OfferClanGift:
			case RequestType.OfferPrivateGift:
				if (RequestInfo.Gift == null)
					return false;
				break;
			}
			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			switch ((RequestType)RequestInfo.RequestType) {
			case RequestType.OfferClanRent:
			case RequestType.OfferPrivateRent:
				// A rented car is delivered at once, detached from any driver, and given default
				// tuning if it has no body colours. It is then added to both Cars and RentedCars.
				// Revision 1 charges HoodNumber gems, while revision 2 charges Car.Hood plus one,
				// so Hood 2 costs 3 gems.
				if (RequestInfo.Rent.Car != null) {
					RequestInfo.Rent.CarV0.DeliverAt = DateTime.UtcNow;
					RequestInfo.Rent.CarV0.DriverIndex = -1;
					if (RequestInfo.Rent.CarV0.BodyColors == null) {
						CarItem.setupTune (profile, RequestInfo.Rent.CarV0, -1);
					}
					profile.Garage.Cars.Add (RequestInfo.Rent.CarV0);
					profile.Garage.RentedCars.Add (RequestInfo.Rent.CarV0);
					if(Version == 1){
						profile.Gems -= RequestInfo.Rent.CarV0.HoodNumber;
					}else if(Version == 2){
						profile.Gems -= (RequestInfo.Rent.Car.Hood + 1);
					}
					profile.OnGemsChangedFire ();
					profile.OnCarCountChangedFire ();
				}

				if (RequestInfo.Rent.Driver != null) {
					// A copy of the marketplace driver of the same category and level is added.
					// The gem cost follows the first category name that matches, from 1 for Sniper
					// to 5 for Hunter, and other categories cost nothing.
					var dri = profile.MarketPlace.GetDriverOfLevel (RequestInfo.Rent.Driver.GetCategory(), RequestInfo.Rent.Driver.Level);
					dri = dri.CreateCopy();
					profile.Garage.Drivers.Add (dri);
					profile.Garage.RentedDrivers.Add (dri);
					if(dri.category.Contains("Sniper"))
						profile.Gems-=1;
					else if(dri.category.Contains("Scorpion"))
						profile.Gems-=2;
					else if(dri.category.Contains("Wolfpack"))
						profile.Gems-=3;
					else if(dri.category.Contains("Venom"))
						profile.Gems-=4;
					else if(dri.category.Contains("Hunter"))
						profile.Gems-=5;
				}
				break;
			case RequestType.OfferClanGift:
			case RequestType.OfferPrivateGift:
				// A gifted car is a copy of the marketplace item's car, given default tuning. It
				// becomes deliverable WaitingTime minutes after the action stamp.
				if (!String.IsNullOrEmpty (RequestInfo.Gift.CarItemPrdID)) {

					var mkit = profile.MarketPlace.GetItem (RequestInfo.Gift.CarItemPrdID);
					var gift = (CarV0)mkit.Data;
					gift = gift.CreateCopy ();
					gift.DeliverAt = DateTime.FromOADate (ActionStamp).AddMinutes (mkit.WaitingTime);
					CarItem.setupTune (profile, gift, -1);
					profile.Garage.Cars.Add (gift);
					profile.OnCarCountChangedFire ();
				}
				if (RequestInfo.Gift.Fuel > 0) {
					// Fuel is added in full only while below MaxFuel, so the total can pass the
					// cap. For example, 90 of 100 plus a 20 gift gives 110.
					if(profile.Fuel < profile.MaxFuel){
						profile.Fuel += RequestInfo.Gift.Fuel;
						profile.OnFuelChangedFire ();
					}
				}
				if (RequestInfo.Gift.Nos > 0) {
					profile.Nitro += RequestInfo.Gift.Nos;
					profile.OnNitroChangedFire ();
				}
				break;
			}

		}

		/// <summary>
		/// The same DataV1 shape is read for every revision, and only the revision number is kept
		/// in Version.
		/// </summary>
		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			Version = ac.Revision;
			Who = data.Who;
			RequestInfo = data.RequestInfo;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				Who = Who,
				RequestInfo = RequestInfo
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			var x = new StringBuilder ();
			x.Append ("V0_RequestApply, Who: ").Append (Who).Append ("RequestInfo: ").Append (JsonMapper.ToJson (RequestInfo));
			return x.ToString ();
		}

		private class DataV1
		{
			public string Who;
			public RequestInfo RequestInfo;
		}
	}
}
