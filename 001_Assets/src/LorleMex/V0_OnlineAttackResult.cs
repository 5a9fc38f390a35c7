/*
 * Applies a recorded attack match, held as a session snapshot, to the attacker's profile. Apply
 * updates trophies, win/loss counters, money, the battle log, fuel, nitro, gems, special fuel and
 * achievements, then drops rented cars and drivers. Apply must attach the profile to the session
 * before querying it. Serialize detaches the profile before writing JSON, so the payload never
 * contains it. Initialize takes Version from the stored revision, so a replayed action follows the
 * money rule of the revision it was recorded with.
 */
using System;
using LitJson;

namespace LorleMex
{
	public class V0_OnlineAttackResult : ActionV0
	{
		
		private class DataV1
		{
            public int MatchId;
            public DateTime Time;
			public GameSessionSnapshot Session;
		};
		
		/// <summary>
		/// New actions use revision 2. Initialize overwrites this value, and Apply branches on it:
		/// revision 1 takes a cut of the opponent's money on a win, while later revisions add the
		/// session's money gain.
		/// </summary>
		private int Version = 2;
		
		public GameSessionSnapshot Session;
		public int MatchId;
		public DateTime Time;

        public V0_OnlineAttackResult()
        {
        }

        /// <summary>
        /// One static builder is shared by all instances; Apply clears it before each use.
        /// </summary>
        private static System.Text.StringBuilder sb = null;
        public override bool Validate(ProfileV0 profile)
		{
			return true;
		}
		
		public override void Apply(ref ProfileV0 profile)
		{
			
			// Session lookups such as the trophy and money gains below are called only after this
			// profile is attached.
			Session.profile = profile;

            PlayerDataSnapshot mainD = Session.GetMainPlayer();
            string mainN = mainD.Profile.Name;
            PlayerDataSnapshot notD = Session.GetPlayerNot(mainN );
			string title = string.Empty ;
            if( sb == null )
            {
                sb = new System.Text.StringBuilder();
            }
            sb.Length = 0;

            // A session loaded without match rules gets default ones before the trophy gain is
            // read.
            if (Session.FindMatch == null)
            {
                Session.FindMatch = new FindMatchRules();
                Session.FindMatch.Initialize();
            }

            // Gain may be negative. Trophies are clamped at zero, but the title still reports the
            // unclamped gain; for example, 5 trophies and a gain of -8 leave 0, while the title
            // says -8.
            double gain = Session.GetTrophyGain(mainN);
            profile.Trophy += gain;
            if (profile.Trophy < 0)
            {
                profile.Trophy = 0;
            }
            profile.OnTrophyChangedFire();

            // A win percentage of exactly 0.5 counts as a win.
            if (mainD.WinPercentage >= 0.5) //win
            {
                title = sb.AppendFormat("you attacked {0} : and you won {1} trophy",
                    notD.Profile.NickName, gain).ToString();
                profile.NumOfWins++;
                profile.NumOfAttackWin++;

                // Revision 1 only: a win adds 10% of the opponent's money; for example, an
                // opponent with 200 gives 20.
                if (Version == 1 && notD.Profile.Money > 0)
                {
                    profile.Money += notD.Profile.Money * 0.10f;
                }
            }
            else
            {
                title = sb.AppendFormat("you attacked {0} : and you losed {1} trophy",
                    notD.Profile.NickName, gain).ToString();
                profile.NumOfLosses++;
                profile.NumOfAttackLose++;
            }


            // From revision 2 on, money comes from the session's gain for this profile, whether
            // the match was won or lost.
            if (Version > 1)
            {
                profile.Money += Session.GetMoneyGain(profile.Name);
            }
            profile.OnMoneyChangedFire();

            // Only the 10 newest logs are kept; the oldest entries at index 0 are removed first.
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

            // fuel update
            profile.Fuel--;
            // Each attack uses one fuel; the value is not clamped here.
            profile.OnFuelChangedFire();

            // Nitro bought in the match is paid in gems; for example, 2 buys at a price of 5 cost
            // 10. Gems are clamped at zero.
            if (mainD.BoughtNitro > 0)
            {
                profile.Gems -= mainD.BoughtNitro * profile.NitroPrice;
                if (profile.Gems < 0)
                    profile.Gems = 0;
                profile.OnGemsChangedFire();
            }
            // Net nitro change is buys times the amount per buy, minus what was used; for example,
            // 2 × 3 − 4 adds 2. This runs even when nothing was bought, so nitro that was used is
            // always subtracted.
            profile.Nitro += mainD.BoughtNitro * profile.NitroCountEveryBuy - mainD.UsedNitro;

            if (Session.TotalSaveMePaid > 0)
            {
                profile.Gems -= Session.TotalSaveMePaid; //gems
                if (profile.Gems < 0)
                    profile.Gems = 0;
                profile.OnGemsChangedFire();
            }

            profile.SpecialFuel -= mainD.UsedSpecialFuel;
            if (profile.SpecialFuel < 0)
                profile.SpecialFuel = 0;
            profile.OnSpecialFuelChangedFire();

            // Last Attack Time
            profile.LastAttackAt = Time;


            // achievements update
            if (mainD.Achievements != null)
            {
                // Only achievements that reward gold and are not yet complete gain progress. The
                // completion event fires only on the update that reaches CountToDo, and unknown
                // keys are logged and skipped.
                for (int i = 0; i < mainD.Achievements.Length; ++i)
                {
                    Achievement ach = profile.GetAchievement(mainD.Achievements[i].Key);
                    if (ach == null)
                    {
                        UnityEngine.Debug.LogError("Can not find achievement " + mainD.Achievements[i].Key);
                        continue;
                    }

                    if (ach.Gold > 0 && ach.Count < ach.CountToDo)
                    {
                        ach.Count += mainD.Achievements[i].Count;

                        if (ach.Count >= ach.CountToDo)
                        {
                            profile.OnAchievmentCompletedFire(ach);
                        }
                    }
                }
            }

            // Rented drivers and cars last for a single attack and are removed once it is applied.
            profile.Garage.RemoveRentedDrivers();
            profile.Garage.RemoveRentedCars();
		}
		
		public override void Initialize(ActionStream.Action ac)
		{
			Version = ac.Revision;
			DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);
			MatchId = data.MatchId;
			Session = data.Session;
			Time = data.Time;
		}
		
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			// The session stays detached after serialization until Apply attaches a profile again.
			Session.profile = null;
            acs.Push(Version, this.GetType().Name, JsonMapper.ToJson(new DataV1()
                {
                    MatchId = MatchId,
                    Time = Time,
                    Session = Session,
                    }), DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump ()
		{
			// Match id -1 marks a tutorial match; nothing is read from the session in that case.
			if(MatchId == -1)
			{
				return "Tutorial";
			}
			string report;
			
			
            PlayerDataSnapshot mainD = Session.GetMainPlayer();
            string mainN = mainD.Profile.Name;
            PlayerDataSnapshot notD = Session.GetPlayerNot(mainN);
			GamePropertySnapshotV0 gamePropsV0 = Session.Property.ToLastVersion();
			
			
			report =  "Online Attack\n";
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
						// Car indices in PlayingCars point into that player's Cars array.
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
		/// Reports the session's save-me total; the profile argument is not read.
		/// </summary>
		public int GoldSpendBySaveMe(ProfileV0 profile)
		{
			return Session.TotalSaveMePaid;
		}
		
		/// <summary>
		/// Gems spent on nitro: the main player's buys times the profile's nitro price, the same
		/// amount Apply deducts.
		/// </summary>
		public int GoldSpendByNitro(ProfileV0 profile)
		{
            return Session.GetMainPlayer().BoughtNitro * profile.NitroPrice;
		}
	};
}
