/*
 * Records and replays a claimed gift request, which grants one fuel or one nitro and logs the
 * request on the profile. Initialize takes the fields from the JSON payload, Date from the entry's
 * Stamp via FromOADate, and Version from the entry's Revision. Validate runs the reward checks
 * only for a first-time execution of a revision other than 1. Apply then grants by Type, appends
 * to the matching received list and logs the request in RecievedRequests.
 */
using LitJson;
using System;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_ClaimGift : ActionV0
	{		
		private class DataV1
		{
			public int RequestID;
			public int Type;
			public string SenderName;
			public string Payload;
			public bool Accepted; //pour savoir si on a refusé le gift
		}
		
		/// <summary>
		/// Starts at 2 for newly created claims. Initialize replaces it with the entry's Revision,
		/// and Serialize pushes whatever value it then holds.
		/// </summary>
		private int Version = 2;
		public int RequestID;
		public int Type;
		public string SenderName;
		public string Payload;		
		public bool Accepted;
		/// <summary>
		/// Static, so the message copied from profile.LastError in Validate is shared by every
		/// instance of this class.
		/// </summary>
		public static string Error;
		
		/// <summary>
		/// Not part of the payload. Initialize rebuilds it from the stream stamp, so an instance
		/// that has not been initialized keeps the default DateTime.
		/// </summary>
		public DateTime Date;
		
		
		public V0_ClaimGift () {
		
		}
		
		public override bool Validate(ProfileV0 profile)
		{
			// When the profile is not on its first execution, or the entry is revision 1, the
			// claim is accepted without the reward checks.
			if(!profile.FirstTimeExecution ||  Version == 1)
				return true;
			
			bool lReturnValue = true;
			switch(Type)
			{
				case (int)RequestType.Need_Fuel:
					lReturnValue = profile.CanIRewardFuel(Date);
					break;
				case (int)RequestType.Need_Nos:
					lReturnValue = profile.CanIRewardNos(Date);
					break;
				// Any other Type returns false before Error is refreshed, so Error keeps its
				// previous message.
				default:
					return false;
			}
			// Copied after either check so callers can read why CanIRewardFuel or CanIRewardNos
			// refused.
			Error = profile.LastError;
			return lReturnValue;
		}			
		public override void Apply(ref ProfileV0 profile)
		{						
			if (Type == (int)RequestType.Need_Fuel)
		  {
				profile.HealFuel(1, Date, 0);
				profile.RecievedFuels.Add(new Wizard.RecievedFuel(){amount = 1, Date = Date} );
			}
			else if (Type == (int)RequestType.Need_Nos)
			{
			    profile.Nitro += 1;
				profile.OnNitroChangedFire();
				profile.RecievedNos.Add(new Wizard.RecievedNos(){amount = 1, Date = Date} );
			}
			// Runs for every Type, so each applied claim adds one entry to RecievedRequests,
			// including when Accepted is false.
			profile.RecievedRequests.Add(new Wizard.RecievedRequest(){ID = RequestID, Type = Type, SenderName = SenderName, Payload = Payload, Accepted = Accepted, Date = Date} );
		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
			RequestID = data.RequestID;
			Type = data.Type;
			SenderName = data.SenderName;
			Payload = data.Payload;
			Accepted = data.Accepted;			
			Date = DateTime.FromOADate(ac.Stamp);
			Version = ac.Revision;
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				RequestID = RequestID,
				Type = Type,
				SenderName = SenderName,
				Payload = Payload,								
				Accepted = Accepted,									
			};
			// Push receives the current UTC time as an OLE Automation date, and Initialize turns
			// the entry's Stamp back into Date with FromOADate.
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			string lDump = "ClaimGift RequestID=" + RequestID +
						   ", Type=" + Type +
						   ", SenderName= " + SenderName + 
						   ", Payload=" + Payload + 
						   ", Accepted=" + Accepted;
			return lDump;
		}
		
	}
}
