/*
 * Records the server revision on the profile and moves the backup mark forward once the revision
 * has run more than 300 past it.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_SetRevision : ActionV0
	{
		private const int Version = 1;
		
		public int Revision;
		
		public V0_SetRevision()
		{
		}
		
		public override bool Validate( ProfileV0 profile )
		{
			return true;
		}
		
		public override void Apply( ref ProfileV0 profile )
		{
			profile.ServerRevision = Revision;
			// With LastBackupRevision 100, revision 401 moves the mark to 401, while 400 leaves it
			// at 100.
			if (profile.ServerRevision > profile.LastBackupRevision + 300)
			{
				profile.LastBackupRevision = profile.ServerRevision;
			}
		}
		
		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Revision = data.Revision;
		}
		
		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() {Revision = Revision}), DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
			return "Revision :" + Revision;
		}

		class DataV1
		{
			public int Revision;
		}
    }
}
