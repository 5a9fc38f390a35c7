/*
 * Carries a request id and an accepted flag through the action stream as a version 1 JSON payload.
 * Validate always passes and Apply leaves the profile unchanged, so the action only records the
 * decision.
 */
using System;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_RequestAccepted : ActionV0
	{
		private const int Version = 1;

		public int RequestID;
		public bool Accepted;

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
			Accepted = data.Accepted;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				RequestID = RequestID,
				Accepted = Accepted
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			return "RequestAccepted with RequestID=" + RequestID + ", Accepted=" + Accepted;
		}

		/// <summary>
		/// JSON shape read by Initialize and written by Serialize.
		/// </summary>
		private class DataV1
		{
			public int RequestID;
			public bool Accepted;
		}

	}
}
