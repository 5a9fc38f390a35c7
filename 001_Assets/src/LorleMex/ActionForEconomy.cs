/*
 * Admin actions that each overwrite one profile value: money, gems, trophies, XP, level or fuel.
 * Each action travels through the action stream. Serialize pushes a version number, the class
 * name, a JSON payload built from a nested DataV1 and the current UTC time as an OLE Automation
 * date, and Initialize reads the same DataV1 shape back from the payload. Apply assigns the stored
 * value to the profile and then fires the matching change event, so listeners run after the new
 * value is in place. Validate accepts every value.
 */
using System;
using LitJson;
using UnityEngine;

namespace LorleMex
{
    public class V0_SetMoney : ActionV0
	{
		/// <summary>
		/// Written into every pushed entry as the payload version; DataV1 is the payload shape that
		/// goes with it.
		/// </summary>
		private const int Version = 1;
		
		public double Money;
		
		public V0_SetMoney()
		{
		}
		
		public override bool Validate( ProfileV0 profile )
		{
			return true;
		}
		
		public override void Apply( ref ProfileV0 profile )
		{
			profile.Money = Money;
            profile.OnMoneyChangedFire();
		}

		public override void Initialize( ActionStream.Action ac )
		{
			// Deserializes the payload written by Serialize; the field name Money in DataV1 must
			// match on both sides for the value to come back.
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Money = data.Money;
		}
		
		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			// The class name from GetType().Name is pushed alongside the payload, so renaming this
			// class changes what the stream entry carries.
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() {Money = Money}), DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
            return "Admin set " + Money + " cash.";
		}

		/// <summary>
		/// Payload shape for JSON; Initialize and Serialize both use it, so a field added here has
		/// to be set in both.
		/// </summary>
		class DataV1
		{
			public double Money;
		}
	}
	
	public class V0_SetGems : ActionV0
	{
		private const int Version = 1;
		
		public int Gems;
		
		public V0_SetGems()
		{
		}
		
		public override bool Validate( ProfileV0 profile )
		{
			return true;
		}
		
		public override void Apply( ref ProfileV0 profile )
		{
			profile.Gems = Gems;
            profile.OnGemsChangedFire();
		}

		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Gems = data.Gems;
		}
		
		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() { Gems = Gems }), DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
			return "Admin set " + Gems + " gems.";
		}

		class DataV1
		{
			public int Gems;
		}
	}

	public class V0_SetTrophy : ActionV0
	{
		private const int Version = 1;
		
		public double Trophy;
		
		public V0_SetTrophy()
		{
		}
		
		public override bool Validate( ProfileV0 profile )
		{
			return true;
		}
		
		public override void Apply( ref ProfileV0 profile )
		{
            profile.Trophy = Trophy;
            profile.OnTrophyChangedFire();
		}

		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
            Trophy = data.Trophy;
		}
		
		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() { Trophy = Trophy }), DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
            return "Admin set " + Trophy + " trophies.";
		}

		class DataV1
		{
			public double Trophy;
		}
	}

	public class V0_SetXP : ActionV0
	{
		private const int Version = 1;

		public double XP;

		public V0_SetXP()
		{
		}

		public override bool Validate(ProfileV0 profile)
		{
			return true;
		}

		public override void Apply(ref ProfileV0 profile)
		{
            // Level is read before and after the XP change and its event, so the difference counts
            // the levels gained; for example, Level 3 before and 5 after gives lvlDiff 2.
            int oldLevel = profile.Level;
			profile.XP = XP;
            profile.OnXPChangedFire();
			int lvlDiff = profile.Level - oldLevel;
			// Only a rise is rewarded: one gem per level gained, then the gem event, then the
			// level-up event with the count. Lowering XP leaves Gems unchanged.
			if (lvlDiff > 0)
			{
				profile.Gems += lvlDiff;
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(lvlDiff);
			}
		}

		public override void Initialize(ActionStream.Action ac)
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			XP = data.XP;
		}

		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() { XP = XP }), DateTime.UtcNow.ToOADate());
		}

		public override string Dump()
		{
            return "Admin set " + XP + " xp.";
		}

		class DataV1
		{
			public double XP;
		}
	}

	public class V0_SetLevel : ActionV0
	{
		private const int Version = 1;

		public int Level;

		public V0_SetLevel()
		{
		}

		public override bool Validate(ProfileV0 profile)
		{
			return true;
		}

		public override void Apply(ref ProfileV0 profile)
		{
		}

		public override void Initialize(ActionStream.Action ac)
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Level = data.Level;
		}

		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() { Level = Level }), DateTime.UtcNow.ToOADate());
		}

		public override string Dump()
		{
			return "Admin set level to " + Level + ".";
		}

		class DataV1
		{
			public int Level;
		}
	}

	public class V0_SetFuel : ActionV0
	{
		private const int Version = 1;

		public double Fuel;

		public V0_SetFuel()
		{
		}

		public override bool Validate(ProfileV0 profile)
		{
			return true;
		}

		public override void Apply(ref ProfileV0 profile)
		{
			profile.Fuel = Fuel;
            profile.OnFuelChangedFire();
		}

		public override void Initialize(ActionStream.Action ac)
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Fuel = data.Fuel;
		}

		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() { Fuel = Fuel }), DateTime.UtcNow.ToOADate());
		}

		public override string Dump()
		{
            return "Admin set fuel to " + Fuel + ".";
		}

		class DataV1
		{
			public double Fuel;
		}
	}
}
