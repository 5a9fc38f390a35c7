/*
 * Sells a marketplace item identified by Key, and Validate requires that item to exist. Apply
 * calls the item's Buy with the action's Time and removes the first matching entry from
 * purshasedItems. It then resets the primary car to index 0 and fires the money and primary-car
 * events.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_SellItem : ActionV0
	{
		private const int Version = 1;

		public string Key;
		public DateTime Time;

		public override bool Validate (ProfileV0 profile)
		{
			return profile.MarketPlace.GetItem (Key) != null;
		}

		public override void Apply (ref ProfileV0 profile)
		{
			var item = profile.MarketPlace.GetItem (Key);
			item.Buy (profile, Time);

			// Only the first entry with this key is removed, so several entries sharing one key
			// leave one at a time.
			for(int i=0; i<profile.purshasedItems.Count;i++)
			{
				if(profile.purshasedItems[i].Key == Key)
				{
					profile.purshasedItems.RemoveAt(i);
					break;
				}
			}
			// The selection falls back to the first garage slot, whatever car was chosen before.
			profile.Garage.PrimaryCar = 0;
			profile.OnMoneyChangedFire ();
			profile.OnPrimaryCarChangedFire ();
		}

		public override void Initialize (ActionStream.Action ac)
		{
			var data = LitJson.JsonMapper.ToObject<DataV1> (ac.Payload);
			Key = data.Key;
			Time = data.Time;
		}

		public override void Serialize (ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push (Version, GetType().Name, LitJson.JsonMapper.ToJson (new DataV1 () { 
				Key = Key,
				Time = Time
			}), DateTime.UtcNow.ToOADate ());
		}

		public override string Dump ()
		{
			return "Sell Item : " + Key;
		}

		private class DataV1
		{
			public string Key;
			public DateTime Time;
		}
	}
}
