/*
 * Replaces the profile's settings and setting version in one step from a JSON payload carried
 * through the action stream; Validate accepts any value.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_SetSettings : ActionV0
	{
		private const int Version = 1;
		
		public ProfileV0.SettingValuesV0 Settings;
		public int SettingVersion;
		
		public V0_SetSettings()
		{
		}
		
		public override bool Validate( ProfileV0 profile )
		{
			return true;
		}
		
		public override void Apply( ref ProfileV0 profile )
		{
			// Both fields are assigned from the action as a pair; nothing is merged with the
			// profile's earlier settings.
			profile.SettingVersion = SettingVersion;
			profile.Settings = Settings;
		}
		
		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
            this.SettingVersion = data.SettingVersion;
			this.Settings = data.Settings;
		}
		
		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push(Version, GetType().Name, 
                JsonMapper.ToJson(new DataV1()
                {
                    Settings = Settings,
                    SettingVersion = SettingVersion,
                }), 
            DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
			// The dump shows only the version number, not the settings values themselves.
			return "SetSettings #" + SettingVersion;
		}

        class DataV1
		{
			public ProfileV0.SettingValuesV0 Settings;
			public int SettingVersion;
		}
    }
}
