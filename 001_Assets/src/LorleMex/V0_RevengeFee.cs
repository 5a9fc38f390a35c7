/*
 * Pays for a revenge match. Validate refuses it when the profile has zero fuel, setting Error.
 * Apply drops the shield by setting ShieldExpireAt to DateTime.MinValue and flags the battle log
 * entries for ForMatchID as revenged.
 */
using System;
using LitJson;
using static LorleMex.Wizard;

namespace LorleMex
{
	public class V0_RevengeFee : ActionV0
	{
		private const int Version = 1;

		public int MatchID;
		public int ForMatchID;

		public override bool Validate (ProfileV0 profile)
		{
			if(profile.Fuel == 0){
				Error = "ALERT! CHITTING";
				return false;
			}
			
			return true;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			profile.ShieldExpireAt = DateTime.MinValue;
			// Every log entry whose MatchId equals ForMatchID is flagged, not just the first.
			// MatchID itself is only stored, serialized and dumped.
			for (int i = 0; i < profile.BattleLogs.Count; i++) {
				if(profile.BattleLogs[i].MatchId == ForMatchID)
					profile.BattleLogs[i].Revenged = true;
			}
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			MatchID = data.MatchID;
			ForMatchID = data.ForMatchID;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				MatchID = MatchID,
				ForMatchID = ForMatchID
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			return "ForMatchID :" + ForMatchID + " MatchID :" + MatchID;
		}

		private class DataV1
		{
			public int MatchID;
			public int ForMatchID;
		}
	}
}
