/*
 * Records that news was viewed: Apply clears the profile's news notification count. The Date field
 * round-trips through the JSON payload, but Apply does not use it. SceneInfo pairs a scene with a
 * name.
 */
using System;
using LitJson;
using UnityEngine;

namespace LorleMex
{
	public class V0_ViewNews : ActionV0
	{
		const int Version = 1;

		public string Date;

		public V0_ViewNews()
		{
		}

		public override bool Validate( ProfileV0 profile )
		{
            return true;
		}

		public override void Apply( ref ProfileV0 profile )
		{
		    // The count is set to zero, not decremented, so one view clears every pending
		    // notification however many there are.
		    profile.NewsNotificationsCount = 0;
		}

		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>( ac.Payload );

			Date = data.Date;
		}

		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push( Version, GetType().Name, JsonMapper.ToJson( new DataV1 { Date = Date } ), DateTime.UtcNow.ToOADate() );
		}

		public override string Dump()
		{
			return string.Empty;
		}

		class DataV1
		{
			public string Date;
		}
	}


    public class SceneInfo
    {
        public string Scene;
        public string Name;
    }
}
