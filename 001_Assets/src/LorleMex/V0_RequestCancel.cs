/*
 * Records cancellation of a request by id as a version 1 action. Validate always passes and Apply
 * leaves the profile unchanged, so the action only carries the id through the stream and into
 * Dump.
 */
using System.Text;
using System;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_RequestCancel : ActionV0
	{
		private const int Version = 1;

		public int RequestID;

		public override bool Validate (ProfileV0 profile)
		{
			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			RequestID = data.RequestID;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				RequestID = RequestID
			}), DateTime.UtcNow.ToOADate ());
		}
			

		public override string Dump ()
		{
			var x = new StringBuilder ();
			x.Append ("V0_RequestCancel ReqID : ").Append (RequestID);
			return x.ToString ();
		}

		/// <summary>
		/// JSON shape read by Initialize and written by Serialize.
		/// </summary>
		public class DataV1
		{
			public int RequestID;
		}

	}
}
