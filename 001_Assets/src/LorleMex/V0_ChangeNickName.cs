/*
 * Records and replays a nickname change. The version 1 payload holds only the new name. Validate
 * rejects a name that is null or empty, or longer than 16 characters. Apply stores the name on the
 * profile and raises the name-changed event.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeNickName : ActionV0
	{		
		private class DataV1
		{
			public string Nickname;
		}
		
		private const int Version = 1;
		public string Nickname;
		
		public V0_ChangeNickName () {}
		
		public override bool Validate(ProfileV0 profile)
		{
			if (String.IsNullOrEmpty(Nickname))
			{
				Error = "name could not be empty";
				return false;
			}
			// Length counts UTF-16 code units; a 16-character name still passes and a 17-character
			// name fails.
			if (Nickname.Length > 16)
			{
				Error = "name could not bigger then 16 characters";
				return false;
			}
			return true;
		}
		
	public override void Apply (ref ProfileV0 profile)
	{
		profile.NickName = Nickname;

			profile.OnNameChangedFire();
		}		
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Nickname = data.Nickname;				
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				Nickname = Nickname
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			// Returns the bare name, with no label, unlike the other actions' dumps.
			return Nickname;
		}
	}
}
