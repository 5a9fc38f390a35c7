/*
 * Records tutorial progress together with its money and gem rewards. Validate refuses an Amount
 * above profile.TotalTutorial. Apply adds AddMoney and AddGems and then sets CompletedTutorial to
 * Amount. No change event is raised here.
 */
using LitJson;
using System;

namespace LorleMex
{
	public class V0_ChangeTutorial : ActionV0
	{		
		private class DataV1
		{
			public double Amount;
			public double AddMoney;
			public int AddGems;
		}
		
		private const int Version = 1;
		public double Amount;
		public double AddMoney;
		public int AddGems;		
		public V0_ChangeTutorial () {}
		
		public override bool Validate(ProfileV0 profile)
		{
			// An Amount equal to TotalTutorial passes, so the final tutorial step can still be
			// recorded.
			if (Amount > profile.TotalTutorial)
				return false;
			return true;
		}
		
		public override void Apply (ref ProfileV0 profile)
		{
			profile.Money += AddMoney;
			profile.Gems += AddGems;
			// Assigned rather than added: with Amount 4, CompletedTutorial becomes 4 whatever it
			// held before, while the money and gem rewards accumulate on each Apply.
			profile.CompletedTutorial = Amount;
		}				
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
			Amount = data.Amount;
			AddMoney = data.AddMoney;
			AddGems = data.AddGems;
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{								
			DataV1 data = new DataV1 {
				Amount = Amount,
				AddMoney = AddMoney,
				AddGems = AddGems
			};			
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(data), DateTime.UtcNow.ToOADate());
			return;
		}
		
		public override string Dump()
		{			
			return "Tutorial index : " + Amount + "\nTutorial money: " + AddMoney + "\nTutorial gems: " + AddGems;
		}
	}
}
