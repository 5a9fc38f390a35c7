/*
 * Grants one unit of fuel or nitro from a gift request and records the request in the profile.
 * Validate checks eligibility for the request's date. Apply clears the request type from the
 * active list, grants the item and logs both the grant and the request. Initialize and Serialize
 * move the request fields through JSON, while the date travels as the action's stamp.
 */
using System.Collections.Generic;
using System;
using static LorleMex.Wizard;

namespace LorleMex
{
    public class V0_ClaimRequest: ActionV0
	{
        /// <summary>
        /// Set from the stored revision in Initialize; revision 1 actions skip the eligibility
        /// checks.
        /// </summary>
        int Version = 2;

        public int RequestID;
        public int Type;
        public string SenderName;
        public string Payload;
        public bool Accepted;
        /// <summary>
        /// Static, so one message is shared by every instance and overwritten by the last Validate
        /// that reaches its end.
        /// </summary>
        public static string Error;
        public DateTime Date;

        public V0_ClaimRequest () { }

        /// <summary>
        /// Checks run only on a profile's first-time execution and for revisions other than 1. In
        /// that case any type other than fuel or nitro is rejected without setting Error.
        /// </summary>
        public override bool Validate (ProfileV0 profile)
        {
            if(!profile.FirstTimeExecution || Version == 1)
                return true;

            bool isValid = true;
            switch (Type)
            {
                case (int)RequestType.RequestFuel:
                    isValid = profile.CanIRewardFuel(Date);
                    break;
                case (int)RequestType.RequestNitro:
                    isValid = profile.CanIRewardNos(Date);
                    break;
                default:
                    return false;
            }
            Error = profile.LastError;
            return isValid;
        }

		public override void  Apply (ref ProfileV0 profile)
		{
			// The type is taken off ActiveRequests, if present, before anything is granted.
			if(profile.ActiveRequests.Contains(Type))
			{
				profile.ActiveRequests.Remove(Type);
			}

            if (Type == (int)RequestType.RequestFuel)
            {
                profile.HealFuel(1, Date);
                profile.RecievedFuels.Add(new RecievedFuel()
                {
                    amount = 1,
                    Date = Date
                });
            }
            else if (Type == (int)RequestType.RequestNitro)
            {
                profile.Nitro++;
                profile.OnNitroChangedFire();
                profile.RecievedNos.Add(new RecievedNos()
                {
                    amount = 1
                    ,
                    Date = Date
                });
            }

            // Every applied request is recorded, whatever its Type.
            profile.RecievedRequests.Add(new RecievedRequest()
            {
                ID=RequestID,
                Type=Type,
                SenderName=SenderName,
                Payload=Payload,
                Accepted=Accepted,
                Date = Date
            });
		}
		/// <summary>
		/// Date is not part of the payload; it is rebuilt from the action's Stamp as an OLE
		/// Automation date.
		/// </summary>
		public override void Initialize(ActionStream.Action ac)
		{
			var data1 = LitJson.JsonMapper.ToObject <DataV1>(ac.Payload);
            RequestID = data1.RequestID;
            Type = data1.Type;
            SenderName = data1.SenderName;
            Payload = data1.Payload;
            Accepted = data1.Accepted;
            Date = DateTime.FromOADate(ac.Stamp);
            Version = ac.Revision;
		}
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			string result = LitJson.JsonMapper.ToJson(new DataV1()
			{
                RequestID = RequestID,
                Type=Type,
                SenderName=SenderName,
                Payload=Payload,
                Accepted=Accepted
			});
			acs.Push(Version, this.GetType().Name, result,DateTime.UtcNow.ToOADate());
		}

		public override string Dump ()
		{
			var dump = "ClaimGift RequestID=" + RequestID + ", Type=" + Type + ", SenderName= " + SenderName + ", Payload=" + Payload + ", Accepted=" + Accepted;
			return dump;
		}

		class DataV1
		{
            public int RequestID;
            public int Type;
            public string SenderName;
            public string Payload;
            public bool Accepted;

            public DataV1() { }
		}
	}
}
