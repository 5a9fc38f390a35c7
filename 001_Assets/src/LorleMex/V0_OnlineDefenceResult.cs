/*
 * Applies a recorded match in which the profile owner was attacked. In the session, the main
 * player is the attacker and the other player is this profile's owner. Trophy change is the
 * attacker's gain negated. A win percentage of at least 0.5 counts as a defence loss. Results go
 * to the same battle log as attacks, and a shield granted to the defender can push the shield
 * expiry later. Apply attaches the profile to the session, and Serialize detaches it before
 * writing JSON.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_OnlineDefenceResult : ActionV0
	{
		private const int Version = 1;
		
		public GameSessionSnapshot Session;
		public int MatchId;
		public DateTime Time;
		
		private class DataV1
		{
			public GameSessionSnapshot Session;
			public int MatchId;
			public DateTime Time;
		};

        public V0_OnlineDefenceResult()
        {
        }
        public override bool Validate(ProfileV0 profile)
		{
			return true;
		}
		
		public override void Apply(ref ProfileV0 profile)
		{	
			Session.profile = profile;
            PlayerDataSnapshot mainD = Session.GetMainPlayer();
            string mainN = mainD.Profile.Name;
            PlayerDataSnapshot notD = Session.GetPlayerNot(mainN);
            string notN = notD.Profile.Name;
			string title = string.Empty ;
			
			
			if(Session.FindMatch == null)
			{
				Session.FindMatch = new FindMatchRules();
                Session.FindMatch.Initialize();
			}

            // For example, an attacker gaining 30 trophies gives this profile -30, clamped so
            // trophies never go below zero. The title shows the negated gain.
            double gain = -Session.GetTrophyGain(mainN);
            profile.Trophy += gain;
            if (profile.Trophy < 0)
                profile.Trophy = 0;
            profile.OnTrophyChangedFire();
            // Fires the XP event although nothing in this method changes XP.
            profile.OnXPChangedFire();

            // WinPercentage here belongs to the attacker, so a win for them is a loss for this
            // profile.
            if (mainD.WinPercentage >= 0.5)//win
            {
                title = "you were attacked by " + mainD.Profile.NickName + " : and you losed " + gain + " trophy ";

                profile.NumOfLosses++;
                profile.NumOfDefenceLose++;
            }
            else
            {
                title = "you were attacked by " + mainD.Profile.NickName + " : and you won " + gain + " trophy ";

                profile.NumOfWins++;
                profile.NumOfDefenceWin++;
            }

            // Money is looked up under this profile's own name, not the attacker's.
            profile.Money += Session.GetMoneyGain(profile.Name);
            profile.OnMoneyChangedFire();

            // Logs are trimmed to the 10 newest, the same rule as for attacks.
            profile.BattleLogs.Add(new BattleLog()
            {
                Title = title,
                Session = Session,
                MatchId = MatchId,
                Time = Time,
            });
            // clear battlelogs ;
            while (profile.BattleLogs.Count > 10)
                profile.BattleLogs.RemoveAt(0);

            profile.OnBattleLogsCountChangedFire();


            // Shield
            int shield = Session.GetShield(notN);
            // Shield hours are counted from the match time, not from now, and can only extend the
            // expiry; for example, a match at 10:00 with 8 hours gives 18:00, but an existing
            // 20:00 expiry is kept.
            if (shield > 0)
            {
                DateTime shieldTime = Time.AddHours(shield);
                if (profile.ShieldExpireAt < shieldTime)
                    profile.ShieldExpireAt = shieldTime;
            }
		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
			MatchId = data.MatchId;
			Time = data.Time;
			Session = data.Session;
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			Session.profile = null;
			acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
                {
                    Session = Session,
                    MatchId = MatchId,
                    Time = Time,
                }) ,DateTime.UtcNow.ToOADate()) ;
		}
		
		public override string Dump ()
		{
			// Match id -1 marks a tutorial match and returns before the session is read.
			if(MatchId == -1)
				return "Tutorial";
			string report;
			
            PlayerDataSnapshot mainD = Session.GetMainPlayer();
            string mainN = mainD.Profile.Name;
            PlayerDataSnapshot notD = Session.GetPlayerNot(mainN);
			GamePropertySnapshotV0 gamePropsV0 = Session.Property.ToLastVersion();
			
			
			report =  "Online Deffence\n";
			report += "Scene: " + gamePropsV0.Scene + "\n";
			report += "GameMode: " + gamePropsV0.Mode.Name() + "\n";
			report += "WinPercentage: " + mainD.WinPercentage + "\n";
			report += "BonusPercentage: " + mainD.BonusPercentage + "\n";
			report += "Players:\n";
			
			
			foreach(PlayerDataSnapshot player in Session.Players)
			{
				report += "{\n";
				
				report += "Name: " + player.Profile.Name + "\n";
				report += "Nickname: " + player.Profile.NickName + "\n";
				report += "Cones: " + player.ConeCollected.Length + "\n";
				report += "GainedXP: " + Session.GetXPGain(player.Profile.Name) + "\n";
				report += "GainedCash: " + Session.GetMoneyGain(player.Profile.Name) + "\n";
				report += "GainedGold: " + Session.GetGoldGain(player.Profile.Name) + "\n";
				report += "GainedTrophy: " + Session.GetTrophyGain(player.Profile.Name) + "\n";
				
				if(player.Profile.PlayingCars != null && player.Profile.PlayingCars.Length > 0)
				{
					report += "PlayingCars: [";
					
					
					foreach(int carIndex in player.Profile.PlayingCars)
					{
						var car = player.Profile.Cars[carIndex].ToLastVersion();
						report += "{Model: " + car.Model + "(CPI:" + car.GetTotalCPI() + ")},";
					}
					
					report += "]\n";
				}
				
				if(player.Profile.PlayingDrivers != null && player.Profile.PlayingDrivers.Length > 0)
				{
					report += "PlayingDrivers: [";
					
					
					foreach(int driverIndex in player.Profile.PlayingDrivers)
					{
						if(driverIndex == -1)
						{
							// so player himself
							report += "{Category: Me, Gender: " + player.Profile.Gender + "},";
						}
						else
						{
							var driver = player.Profile.Drivers[driverIndex].ToLastVersion();
							report += "{Category: " + driver.category + ", Level: " + driver.level + ", CPI: " + driver.CPI + "},";
						}
					}
					
					report += "]\n";
				}
				
				report += "}\n";
			}
			
			return report;
		}
		
		/// <summary>
		/// Defence results spend no gold on save-me or nitro, so both report 0.
		/// </summary>
		public int GoldSpendBySaveMe(ProfileV0 profile)
		{
			return 0;
		}
		
		public int GoldSpendByNitro(ProfileV0 profile)
		{
			return 0;
		}
	};
}
