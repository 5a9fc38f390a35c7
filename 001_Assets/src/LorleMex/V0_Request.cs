/*
 * Records an outgoing gift or rent request or offer as a replayable action. Initialize reads a
 * revision 1 or revision 2 JSON payload, and Validate checks the offer against the profile. Apply
 * appends a RequestInfo to the profile and then takes the offered goods out of it or marks them
 * rented. Serialize always writes the revision 2 shape back to the stream. Apply reads Gift or
 * Rent directly for offer types, and any exception there is caught and dropped after the
 * RequestInfo is already stored.
 */
using System;
using System.Text;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_Request : ActionV0
	{
		/// <summary>
		/// Written by Serialize as the action revision. Initialize understands revisions 1 and 2.
		/// </summary>
		private const int Version = 2;

		public int Type;
		public DateTime ExpiresAt;
		public string MyFacebookID;
		public string[] Friends;
		public string[] Profiles;
		public int ClanID;
		public int ParentRequestID;

		public Rent Rent;
		public Gift Gift;

		public string Payload;

		/// <summary>
		/// Picks the first available source in order: an explicit Payload string, then Gift as
		/// JSON, then Rent as JSON. With none set it returns an empty string, never null.
		/// </summary>
		public string GetPayload ()
		{
			if (Payload != null)
				return Payload;
			if (Gift != null)
				return JsonMapper.ToJson (Gift);
			if (Rent != null)
				return JsonMapper.ToJson (Rent);
			return string.Empty;
		}

		/// <summary>
		/// Plain request types pass without checks, and any exception raised while checking yields
		/// false.
		/// </summary>
		public override bool Validate (ProfileV0 profile)
		{
			try{
				switch ((RequestType)Type) {
				case RequestType.RequestClanGift:
				case RequestType.RequestPrivateGift:
				case RequestType.RequestClanRent:
				case RequestType.RequestPrivateRent:
					break;
				case RequestType.OfferClanGift:
				case RequestType.OfferPrivateGift:
					// An offer is refused when GetRequestByParrent finds a request for a positive
					// ParentRequestID. A zero or negative parent id skips this lookup.
					if (ParentRequestID > 0) {
						if (profile.GetRequestByParrent (ParentRequestID) != null)
							return false;
					}
					if (Gift == null)
						return false;
					// When Fuel is positive, the result rests on fuel alone and the Nos check is
					// skipped. For example, profile Fuel 10 and Gift.Fuel 5 gives true.
					if (Gift.Fuel > 0) {
						return (profile.Fuel >= Gift.Fuel);
					}
					if (Gift.Nos > 0) {
						return (profile.Nitro >= Gift.Nos);
					}
					break;
				case RequestType.OfferClanRent:
				case RequestType.OfferPrivateRent:
					if (ParentRequestID > 0) {
						if (profile.GetRequestByParrent (ParentRequestID) != null)
							return false;
					}
					// A rent offer is valid only if the referenced car exists in the garage at
					// that index with a matching key, or the driver when no car is set. A null
					// Rent falls through to true.
					if (Rent != null) {
						if (Rent.Car != null) {
							var car = profile.Garage.Cars.GetById (Rent.Car.Index);
							if (car == null)
								return false;
							return (car.Key == Rent.Car.Key);
						} else if (Rent.Driver != null) {
							var dri = profile.Garage.Drivers.GetById (Rent.Driver.Index);
							if (dri == null)
								return false;
							return (dri.key == Rent.Driver.Key);
						}
					}
					break;
				}
			} catch (Exception) {
				return false;
			}

			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			// ActiveRequests holds each request type once, so a repeated request of the same type
			// adds nothing here.
			if (!profile.ActiveRequests.Contains (Type))
				profile.ActiveRequests.Add (Type);

			// The counter is raised first so the new record takes the next ID. For example,
			// LastRequest 7 becomes 8 and the record is stored with RequestID 8.
			profile.LastRequest++;

			profile.Requests.Add (new RequestInfo () {
				RequestID = profile.LastRequest,
				RequestType = Type,
				ToClanID = ClanID,
				ToProfiles = Profiles,
				ToFacebook = Friends,
				Payload = Payload,
				Rent = Rent,
				Gift = Gift,
				ExpiresAt =  ExpiresAt,
			});

			// Offers remove the goods from the sender. A gifted car leaves GiftingCars, fuel and
			// nitro are subtracted with their change events fired, and rented cars or drivers get
			// RentedAt.
			try{
				switch ((RequestType)Type) {
				case RequestType.OfferClanGift:
				case RequestType.OfferPrivateGift:
					if (!String.IsNullOrEmpty (Gift.CarItemPrdID))
						profile.Garage.GiftingCars.RemoveByKey (Gift.CarItemPrdID);
					if (Gift.Fuel > 0) {
						profile.Fuel -= Gift.Fuel;
						profile.OnFuelChangedFire ();
					}
					if (Gift.Nos > 0) {
						profile.Nitro -= Gift.Nos;
						profile.OnNitroChangedFire ();
					}
					break;
				case RequestType.OfferClanRent:
				case RequestType.OfferPrivateRent:
					if (Rent.Car != null) {
						var car = profile.Garage.Cars.GetById (Rent.Car.Index);
						// ActionStamp holds an OLE Automation date, so FromOADate turns it back
						// into a DateTime.
						car.RentedAt = DateTime.FromOADate (ActionStamp);
					}
					if (Rent.Driver != null) {
						var dri = profile.Garage.Drivers.GetById (Rent.Driver.Index);
						dri.RentedAt = DateTime.FromOADate (ActionStamp);
					}
					break;
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Revision 1 payloads carry only the ids, recipients, type and Payload, so ClanID, Gift,
		/// Rent, ExpiresAt and ParentRequestID keep their defaults. Revision 2 fills every field,
		/// and any other revision leaves the object unchanged.
		/// </summary>
		public override void Initialize (ActionStream.Action ac)
		{
			if (ac.Revision == 1) {
				var data = JsonMapper.ToObject<DataV1> (ac.Payload);

				MyFacebookID = data.MyFacebookID;
				Friends = data.Friends;
				Profiles = data.Profiles;
				Type = data.Type;
				Payload = data.Payload;
			} else 	if (ac.Revision == 2) {
				var data = JsonMapper.ToObject<DataV2> (ac.Payload);

				MyFacebookID = data.MyFacebookID;
				Friends = data.Friends;
				Profiles = data.Profiles;
				Type = data.Type;
				Payload = data.Payload;
				ClanID = data.ClanID;
				Gift = data.Gift;
				Rent = data.Rent;
				ExpiresAt = data.ExpiresAt;
				ParentRequestID = data.ParentRequestID;
			}
		}

		/// <summary>
		/// Re-serializing a revision 1 action writes it as revision 2, stamped with the current UTC
		/// time as an OA date.
		/// </summary>
		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, JsonMapper.ToJson (new DataV2 () { 
				MyFacebookID = MyFacebookID,
				Friends = Friends,
				Type = Type,
				Profiles = Profiles,
				Payload = Payload,
				ClanID = ClanID,
				Gift = Gift,
				Rent = Rent,
				ExpiresAt = ExpiresAt,
				ParentRequestID = ParentRequestID
			}), DateTime.UtcNow.ToOADate ());
		}
			
		/// <summary>
		/// Every friend and profile id is followed by a comma, the last one included. ExpiresAt is
		/// appended even when unset.
		/// </summary>
		public override string Dump ()
		{
			var x = new StringBuilder ();
			x.Append ("V0_Request Type: ").Append((RequestType)Type);
			if (Friends != null) {
				x.Append ("; to friends: ");
				foreach (var someFriend in Friends) {
					x.Append (someFriend + ",");
				}			
			}
			if (Profiles != null) {
				x.Append ("; to profiles: ");
				foreach (var someProfile in Profiles) {
					x.Append (someProfile + ",");
				}			
			} 
			if (ClanID != 0) {
				x.Append ("; to clan : ").Append (ClanID);
			}
			if (Payload != null) {
				x.Append ("; Payload: ").Append (Payload);
			}
			if(Gift != null)
				x.Append ("; Gift: ").Append (JsonMapper.ToJson(Gift));
			if(Rent != null)
				x.Append ("; Rent: ").Append (JsonMapper.ToJson(Rent));
			x.Append ("; ExpiresAt: ").Append (ExpiresAt);
			return x.ToString ();
		}

		/// <summary>
		/// JSON shape of revision 1 payloads.
		/// </summary>
		private class DataV1
		{
			public string MyFacebookID;
			public string[] Friends;
			public string[] Profiles;
			public int Type;
			public string Payload;
		}


		/// <summary>
		/// JSON shape of revision 2 payloads, also written by Serialize.
		/// </summary>
		private class DataV2
		{
			public int Type;
			public string MyFacebookID;
			public string[] Friends;
			public string[] Profiles;
			public int ClanID;
			public int ParentRequestID;
			public string Payload;
			public Rent Rent;
			public Gift Gift;
			public DateTime ExpiresAt;
		}
	}
}
