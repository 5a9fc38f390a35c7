/*
 * Records a whole-profile snapshot and the market ID as one action in the action stream. Serialize
 * pushes Version, the type name, a JSON DataV1 payload and the current UTC time as an OLE
 * Automation date, and Initialize reads the same payload back. Apply runs the base step, switches
 * the market, then applies the snapshot, in that order.
 */
using System;
using LitJson;
using UnityEngine;

namespace LorleMex
{
	public class V0_ProfileSnapshot : V0_Initialize
	{
		const int Version = 1;

		public int MarketID;
		public ProfileV0.SnapshotV1 Snapshot;

		public V0_ProfileSnapshot()
		{
		}

		public V0_ProfileSnapshot( ProfileV0 profile )
		{
			MarketID = profile.MarketID;
			Snapshot = profile.CreateSnapshotV1();
		}

		public override bool Validate( ProfileV0 profile )
		{
            // This check always accepts, so the snapshot applies to whatever profile it is given.
            return true;
		}

		public override void Apply( ref ProfileV0 profile )
		{
			base.Apply( ref profile );

			// A V0_SetMarket action is built and applied in place rather than pushed to the
			// stream.
			new V0_SetMarket { MarketID = MarketID }.Apply( ref profile );
			profile.ApplySnapshotV1( Snapshot );
		}

		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>( ac.Payload );
			MarketID = data.MarketID;
			Snapshot = data.Snapshot;
		}

		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push( Version, GetType().Name, JsonMapper.ToJson( new DataV1 { Snapshot = Snapshot, MarketID = MarketID } ), DateTime.UtcNow.ToOADate() );
		}

		public override string Dump()
		{
			return "V0_ProfileSnapshot: " + JsonMapper.ToJson( Snapshot );
		}

		public class DataV1
		{
			public int MarketID;
			public ProfileV0.SnapshotV1 Snapshot;
		}
	}
}
