/*
 * Records one race session (players, game property, find-match rules and session flags) and
 * derives placings and rewards from it. Most methods first convert Property to its latest version
 * and branch on its Logic or Mode. The placing checks rely on three rankings rebuilt from Players
 * on each call. CalculateWinPercentage builds on AmIFirst, while the trophy, money, XP, gold and
 * shield helpers find players by profile name through GetPlayer and GetPlayerNot. In find-match
 * sessions the Attacker name decides whose stats drive trophies and money, and the other player's
 * amount is derived by negation.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;


namespace LorleMex
{
	public class GameSessionSnapshot
	{
		public int Version=1;
		
		public ProfileV0 profile;

		public PlayerDataSnapshot[] Players;
		
		/// <summary>
		/// Index into Players used by GetMainPlayer; it must point at a valid entry.
		/// </summary>
		public int MainPlayerIndex;
		
		public GamePropertySnapshotV0 Property;
		public double TotalTimeOfSession;
		/// <summary>
		/// Denominator of the Bonus-logic win fraction; zero gives a fraction of 0 instead of a
		/// division.
		/// </summary>
		public int MaxPoles;

		
		public int SaveMeCount;
		public int TotalSaveMePaid;
		public bool CanceledByUser;
		
		public DateTime Date;
		
		public int MarketID;
	
		public string UserData;
		
		public int MatchId;
		
		public bool IsRevenge;
		/// <summary>
		/// Profile name of the attacking player, compared against PlayerDataSnapshot.Profile.Name.
		/// </summary>
		public string Attacker;
		

		public FindMatchRules FindMatch;
		
		public PlayerDataSnapshot GetMainPlayer()
		{
		  return this.Players[this.MainPlayerIndex]; 
		}	
		public PlayerDataSnapshot GetAttacker()
		{
		  return GetPlayer(Attacker); 
		}
		

		/// <summary>
		/// MemberwiseClone is shallow: Players, profile, Property and FindMatch stay shared, so
		/// editing a player through the copy changes the original too.
		/// </summary>
		public GameSessionSnapshot Copy ()
		{
			GameSessionSnapshot copy = (GameSessionSnapshot)this.MemberwiseClone ();
			return copy;
		}
		
		/// <summary>
		/// Returns the first player whose profile name equals userId, or null when none matches.
		/// </summary>
		public PlayerDataSnapshot GetPlayer(string userId)
		{
			foreach (PlayerDataSnapshot p in this.Players)
			{
				if(p.Profile.Name == userId)
				{
					return p;
				}
			}
			return null;
		}
		
		

		/// <summary>
		/// Returns the first player in array order whose name differs, so with more than two
		/// players it is not a specific opponent; null when every name matches.
		/// </summary>
		public PlayerDataSnapshot GetPlayerNot(string userId)
		{
			foreach (var item in Players)
			{
				if(item.Profile.Name!=userId)
				{
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Same as the name overload but compares by reference.
		/// </summary>
		public PlayerDataSnapshot GetPlayerNot(PlayerDataSnapshot player)
		{
			foreach (var item in Players)
			{
				if(item!=player)
				{
					return item;
				}
			}
			return null;
		}


		/// <summary>
		/// Bonus and ConeTime treat every player as first. Elimination checks the leader of the
		/// cone ranking by UserId; other non-drag logics use the score ranking.
		/// </summary>
		public bool AmIFirst(string userId)
		{
			PlayerDataSnapshot me=GetPlayer(userId);
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			if(gameProperty.Logic==GameLogic.Bonus)
			{
				return true;
			}
			if(gameProperty.Logic==GameLogic.ConeTime)
			{
				return true;
			}
			// DragRace leader is matched by UserId here; the next block matches it again by
			// reference against me's main car.
			if(gameProperty.Logic==GameLogic.DragRace)
			{
				List<CarDataSnapshot> scoreSorted1=GetCarBasedDistanceScoreRanking();
				if(scoreSorted1[0].UserId==userId)
				{
					return true;
				}
			}


             if(gameProperty.Logic==GameLogic.DragRace)
            {
                List<CarDataSnapshot> scoreSorted1=GetCarBasedDistanceScoreRanking();
                if(scoreSorted1.Count == 0)
                {
                    Debug.LogError("scoreSorted1.Count == 0");
                    return false;
                }
                if(scoreSorted1[0] == me.GetMainCar())
                {
                    return true;
                }

                
            }
			else if(gameProperty.Logic==GameLogic.Elimination)
			{
				List<CarDataSnapshot> scoreSorted1=GetCarBasedConeScoreRanking();
                if(scoreSorted1.Count == 0)
                {
                    Debug.LogError("scoreSorted1.Count == 0");
                    return false;
                }

				if(scoreSorted1[0].UserId==userId)
				{
					return true;
				}
			}
		
			else 
			{
				// Score ranking: with one or fewer players everyone is first; otherwise me must
				// lead and have strictly more cones than the runner-up. Example: scores 50 and 40
				// with cone counts 3 and 5 fail the cone test.
				List<PlayerDataSnapshot> scoreSorted1=GetGarageBasedRanking();
				if(scoreSorted1.Count<=1)
				{
					return true;
				}
				if(scoreSorted1[0]==me  && scoreSorted1[1].ConeCollected.Length<scoreSorted1[0].ConeCollected.Length)
				{
					return true;
				}			
			}

			return false;
		}
		
		/// <summary>
		/// Bonus and ConeTime count everyone as second. DragRace compares the second car by
		/// distance to me's main car by reference.
		/// </summary>
		public bool AmISecond(string userId)
		{
			
			PlayerDataSnapshot me=GetPlayer(userId);
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			if(gameProperty.Logic==GameLogic.Bonus)
			{
				return true;
			}
			if(gameProperty.Logic==GameLogic.ConeTime)
			{
				return true;
			}
			if(gameProperty.Logic==GameLogic.DragRace)
			{
				List<CarDataSnapshot> scoreSorted1=GetCarBasedDistanceScoreRanking();
				if(scoreSorted1[1]==me.GetMainCar())
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			if(gameProperty.Logic==GameLogic.Elimination)
			{
				List<CarDataSnapshot> scoreSorted1=GetCarBasedConeScoreRanking();
				// Only a cone-count tie with me's best car is checked, so a player tied with the
				// leader also counts as second.
				if(scoreSorted1.Count>1 && scoreSorted1[1].ConeCollected.Length==me.GetBestCollectedCar().ConeCollected.Length)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			// Score ranking: second when me sits at index 1, or when there are one or fewer
			// players.
			List<PlayerDataSnapshot> scoreSorted=GetGarageBasedRanking();
			
			if(scoreSorted.Count<=1)
			{
				return true;
			}
			
			if(scoreSorted[1]==me)
			{
				return true;
			}


			return false;
		}
		
		/// <summary>
		/// Same rules as AmISecond one place lower; Elimination needs at least three remaining cars
		/// and a cone-count tie with the third.
		/// </summary>
		public bool AmIThird(string userId)
		{
			
			PlayerDataSnapshot me=GetPlayer(userId);
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			if(gameProperty.Logic==GameLogic.Bonus)
			{
				return true;
			}
			if(gameProperty.Logic==GameLogic.ConeTime)
			{
				return true;
			}
			if(gameProperty.Logic==GameLogic.DragRace)
			{
				List<CarDataSnapshot> scoreSorted1=GetCarBasedDistanceScoreRanking();
			
				if(scoreSorted1[2]==me.GetMainCar())
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			if(gameProperty.Logic==GameLogic.Elimination)
			{
				List<CarDataSnapshot> scoreSorted1=GetCarBasedConeScoreRanking();
				if(scoreSorted1.Count>2 && scoreSorted1[2].ConeCollected.Length==me.GetBestCollectedCar().ConeCollected.Length)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			List<PlayerDataSnapshot> scoreSorted=GetGarageBasedRanking();
			
			if(scoreSorted.Count<=1)
			{
				return true;
			}
			
			if(scoreSorted.Count>2 && scoreSorted[2]==me)
			{
				return true;
			}
			
			
			return false;
		}

		/// <summary>
		/// Non-eliminated cars of all players, most cones first, ties broken by smaller
		/// DistanceToEnd. Example: (cones, distance) (3,10), (5,20), (3,4) sort to (5,20), (3,4),
		/// (3,10).
		/// </summary>
		public List<CarDataSnapshot> GetCarBasedConeScoreRanking()
		{
			List<CarDataSnapshot> scoreSorted=new List<CarDataSnapshot>();
			foreach (var player in Players)
			{
				foreach (var car in player.CarsData)
				{
					if(!car.Eliminated)
						scoreSorted.Add(car);
				}
			}
			
			scoreSorted.Sort( 
			                delegate (CarDataSnapshot x,CarDataSnapshot y)
			                {
								if(x.ConeCollected.Length == y.ConeCollected.Length)
								{
									return x.DistanceToEnd.CompareTo(y.DistanceToEnd);
								}
								return y.ConeCollected.Length.CompareTo(x.ConeCollected.Length);
			}
			);
			return scoreSorted;
		}
		
		/// <summary>
		/// Every car, eliminated ones included, in ascending DistanceToEnd; List.Sort is unstable,
		/// so equal distances come back in no set order.
		/// </summary>
		public List<CarDataSnapshot> GetCarBasedDistanceScoreRanking()
		{
			List<CarDataSnapshot> scoreSorted=new List<CarDataSnapshot>();
			foreach (var player in Players)
			{
				foreach (var car in player.CarsData)
				{
					scoreSorted.Add(car);
				}
			}
			
			scoreSorted.Sort(delegate (CarDataSnapshot x,CarDataSnapshot y)
			                 {
								return x.DistanceToEnd.CompareTo(y.DistanceToEnd);
			}
			);

			return scoreSorted;
		}

		/// <summary>
		/// Players in descending Score; equal scores may come back in any order because List.Sort
		/// is unstable.
		/// </summary>
		public List<PlayerDataSnapshot> GetGarageBasedRanking()
		{
			List<PlayerDataSnapshot> scoreSorted=new List<PlayerDataSnapshot>();
			foreach (var item in Players)
			{
				scoreSorted.Add(item);
			}
			
			scoreSorted.Sort( 
				delegate (PlayerDataSnapshot x,PlayerDataSnapshot y)
				{
					return y.Score.CompareTo(x.Score);
				}
				);
			return scoreSorted;
		}
		
		/// <summary>
		/// True only for players with two or more cars and none eliminated; a single-car player
		/// always gets false.
		/// </summary>
		private bool myTeamNotEleminated(PlayerDataSnapshot player)
		{
			if(player.CarsData.Length<2) return false;
			for (int i = 0; i < player.CarsData.Length; i++) {
				if(player.CarsData[i].Eliminated)
				    return false;
			}
			return true;
		}


		/// <summary>
		/// Fills x and y per Logic: in most branches x is 1 or 0 from AmIFirst and y is a
		/// performance fraction multiplied by x. Every handled logic then applies the boss rule,
		/// where y above 0.3 sets both to 1.
		/// </summary>
		public PBVector2 CalculateWinPercentage(string userId)
		{
			bool gameIsBoss = profile.GameIsBoss(this.Property);
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			// A cancelled find-match gives the attacker 0/0 and the other player 1/1; any other
			// cancelled session gives 0/0.
			if(CanceledByUser && gameProperty.Mode == GameMode.FindMatch)
			{
				if(Attacker == userId)
				{
					return new PBVector2(0f,0f);
				}
				else
				{
					return new PBVector2(1f,1f);
				}
			}
			
			if(CanceledByUser)
			{
				return new PBVector2(0f,0f);
			}
			
			PlayerDataSnapshot me=GetPlayer(userId);
			PBVector2 winPercenate=PBVector2.zero;
			List<PlayerDataSnapshot> scoreSorted=GetGarageBasedRanking();
			float first2Time;
			CarDataSnapshot carDataSnapshot;
			float diff;

			// Evaluated once before branching, for the logics that use it.
			bool amIFirst = AmIFirst(userId);

			if(gameProperty.Logic==GameLogic.ConeTime)
			{
				// Example: 6 of 8 cones gives 0.75 for both; 10 of 8 is capped at 1.
				if(gameProperty.ConeNumber==0)
					winPercenate.x=winPercenate.y=0;
				else
					winPercenate.x=winPercenate.y=Math.Min((float)(GetPlayer(userId).ConeCollected.Length)/(float)gameProperty.ConeNumber,1);
				
				if(gameIsBoss)
				{
					// Example: in a boss game y of 0.35 becomes 1 for both, so 0.3 works as a pass
					// mark.
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				return winPercenate;

			}
			else  if(gameProperty.Logic==GameLogic.TimeBased)
			{
				if(amIFirst)
					winPercenate.x=1;
				else
					winPercenate.x=0;
				
				if(gameProperty.ConeNumber==0)
				{
					winPercenate.y=0;
				}
				else
				{
					// Multiplying by x zeroes y for non-winners; a winner is raised to at least
					// 0.4. Example: winner with 2 of 10 cones goes from 0.2 to 0.4.
					winPercenate.y=Math.Min((float)me.ConeCollected.Length/(float)gameProperty.ConeNumber,1)*winPercenate.x;				
				}
				if(amIFirst)
				{
					winPercenate.y=Math.Max(winPercenate.y, 0.4f);
				}


				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				
				return winPercenate;
			}
			else if(gameProperty.Logic==GameLogic.FirstXCones)
			{
				if(amIFirst)
					winPercenate.x=1;
				else
					winPercenate.x=0;
				
				// Time taken to collect StartConeNumber cones; beating Time gives full y,
				// otherwise y drops by twice the relative overrun.
				first2Time=me.GetTimeOfCollecting(gameProperty.StartConeNumber);
				
				
				if(first2Time<gameProperty.Time)
				{
					winPercenate.y=1*winPercenate.x;
				}
				else
				{
					if(gameProperty.Time==0)
						winPercenate.y=0;
					else
						winPercenate.y=Math.Max(1-(first2Time-gameProperty.Time)/(float)gameProperty.Time*2,0)*winPercenate.x;
				}
				if(amIFirst)
				{
					winPercenate.y=Math.Max(winPercenate.y, 0.4f);
				}



				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				
				return winPercenate;
			}
			else if(gameProperty.Logic==GameLogic.Elimination)
			{
				if(amIFirst)
					winPercenate.x=1;
				else
					winPercenate.x=0;
				
				// Elimination scores the player's best car, not the main car.
				carDataSnapshot = me.GetBestCollectedCar();
				if(gameProperty.ConeNumber==0)
				{
					winPercenate.y=0;
				}
				else
				{
					winPercenate.y=Math.Min((float)carDataSnapshot.ConeCollected.Length/(float)gameProperty.ConeNumber,1)*winPercenate.x;				
				}
				if(amIFirst)
				{
					winPercenate.y=Math.Max(winPercenate.y, 0.4f);
				}
				// A team of two or more cars with none eliminated gets y = 1 even when not first.
				if(myTeamNotEleminated(me))
				{
					winPercenate.y=1;
				}
				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				
				return winPercenate;
			}
			else if(gameProperty.Logic==GameLogic.GuardedCones)
			{

				if(gameProperty.ConeNumber==0)
					winPercenate.x=winPercenate.y=0;
				else
					winPercenate.x=winPercenate.y=Math.Min((float)(me.ConeCollected.Length)/(float)gameProperty.ConeNumber,1);
				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				return winPercenate;
				
			}	
			else if(gameProperty.Logic==GameLogic.FearFactor)
			{
				winPercenate.x=winPercenate.y=00;
				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				return winPercenate;
			}		
			else if(gameProperty.Logic==GameLogic.DragRace)
			{
				if(amIFirst)
					winPercenate.x=1;
				else
					winPercenate.x=0;
				
				// Positive when my main car has less DistanceToEnd than the opponent's; dividing
				// by ConeNumber is not clamped, so y can fall outside 0..1. Example: 120 vs 20
				// with ConeNumber 200 gives 0.5 for a winner.
				diff=(float)(GetPlayerNot(me).GetMainCar().DistanceToEnd-me.GetMainCar().DistanceToEnd);
				if(gameProperty.ConeNumber==0)
					winPercenate.y=0;
				else
					winPercenate.y=diff/gameProperty.ConeNumber*winPercenate.x;
				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				return winPercenate;
			}
			else if(gameProperty.Logic==GameLogic.Bonus)
			{
				// Bonus reports x as -1 and y as the main car's CollectedPole over MaxPoles,
				// capped at 1.
				winPercenate.x=-1;
				if(MaxPoles==0)
				{
					winPercenate.y=0;
				}
				else
				{
				winPercenate.y=Math.Min((float)me.GetMainCar().CollectedPole/(float)MaxPoles,1);
				}
				if(gameIsBoss)
				{
					if(winPercenate.y>0.3)
					{
						winPercenate.x=winPercenate.y=1;
					}
				}
				return winPercenate;
				
			}
			else
			{
				// Logics with no branch report -1 for both values.
				winPercenate.x=winPercenate.y=-1;
				return winPercenate;
			}
		}

		/// <summary>
		/// Tier chosen by the trophy gap attacker minus defender: at least TrophyMax gives
		/// TrophyMaxWin, at most TrophyMin gives TrophyMinWin, otherwise TrophyWin. Example:
		/// TrophyMax 200 and gap 250 picks the max tier.
		/// </summary>
		public static double  GetWinTrophyGain(SnapshotV0 attacker,SnapshotV0 defencer,FindMatchRules f)
		{
			double win=0f;
			if(attacker.Trophy-defencer.Trophy>=f.TrophyMax)
			{
				win=f.TrophyMaxWin;	
			}
			else if(attacker.Trophy-defencer.Trophy<=f.TrophyMin)
			{	
				win=f.TrophyMinWin;
			}
			else
			{
				win=f.TrophyWin;
			}
			return win;

		}
		/// <summary>
		/// Same tiers as GetWinTrophyGain but with the lose amounts, held in an int.
		/// </summary>
		public static double  GetLoseTrophyGain(SnapshotV0 attacker,SnapshotV0 defencer,FindMatchRules f)
		{
			int lose=0;
			if(attacker.Trophy-defencer.Trophy>=f.TrophyMax)
			{
				lose=f.TrophyMaxLose;
			}
			else if(attacker.Trophy-defencer.Trophy<=f.TrophyMin)
			{	
				lose=f.TrophyMinLose;
			}
			else
			{
				lose=f.TrophyLose;
			}
			return lose;
			
		}
		
		/// <summary>
		/// Only find-match sessions change trophies. An attacker with WinPercentage of at least 0.5
		/// gets the win tier times BonusPercentage, otherwise the lose tier; any other user gets
		/// the negated amount, truncated toward zero.
		/// </summary>
		public int GetTrophyGain(string user)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			

			if(gameProperty.Mode == GameMode.FindMatch)
			{
				if(String.IsNullOrEmpty(Attacker))
				{
						Debug.LogError("Attacker is null");
						return 0;
				}
				PlayerDataSnapshot attacker = GetPlayer(Attacker);
				PlayerDataSnapshot defencer = GetPlayerNot(Attacker);
				if(attacker == null || defencer == null )
				{
					return 0;
				}

				double trophyGain = 0f;
				if(attacker.WinPercentage >= 0.5)
				{
					trophyGain = GetWinTrophyGain(attacker.Profile,defencer.Profile,this.FindMatch)*attacker.BonusPercentage;
				}
				else
				{
					trophyGain = GetLoseTrophyGain(attacker.Profile,defencer.Profile,this.FindMatch);
				}
				if(user != Attacker)
				{
					trophyGain = -trophyGain;
				}
				return (int)trophyGain;
				
			}
			
			return 0;
		}
		
		/// <summary>
		/// Sums XP times Count over achievements, each cast to int first; RewardXPFactor applies
		/// only when positive, so 0 leaves the sum unchanged.
		/// </summary>
		public int GetXPGainAchievementOnly(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			double xpGain=0;
			
			Achievement[] achivements=GetPlayer(userId).Achievements;
			
			if(achivements==null)
			{
				Debug.LogWarning("No Achievment for "+userId);
			}
			else
			{
				foreach (var item in achivements)
				{
					xpGain+=(int)item.XP*(int)item.Count;
				}
			}

			if(gameProperty.RewardXPFactor>0)
				xpGain*=gameProperty.RewardXPFactor;

			return (int)xpGain;
		}
		/// <summary>
		/// Race XP only: RewardXP times BonusPercentage, with no achievements and no
		/// RewardXPFactor.
		/// </summary>
		public double GetOnlyRaceXPGain(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			double xpGain=0;
			PlayerDataSnapshot player = GetPlayer(userId);
			xpGain+=gameProperty.RewardXP*player.BonusPercentage;
			
			return xpGain;
		}

		/// <summary>
		/// Achievements add their XP once each, ignoring Count; race XP is added before the factor,
		/// so the factor scales both.
		/// </summary>
		public double GetXPGain(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			double xpGain=0;
			PlayerDataSnapshot player = GetPlayer(userId);
			Achievement[] achivements=player.Achievements;

			if(achivements==null)
			{
				Debug.LogWarning("No Achievment for "+userId);
			}
			else
			{
				foreach (var item in achivements)
				{
					xpGain+=(int)item.XP;
				}
			}
			
			xpGain+=gameProperty.RewardXP*player.BonusPercentage;
			
			if(gameProperty.RewardXPFactor>0)
				xpGain*=gameProperty.RewardXPFactor;
			
			return xpGain;
		}
		/// <summary>
		/// Takes the fraction at index LastUnlockedHood of the defender in MoneyWinHoodAttaker
		/// times the defender's money, capped by GetCapMoney. Example: 10000 times 0.1 with cap 800
		/// gives 800.
		/// </summary>
		public static int  GetWinMoney(SnapshotV0 attacker,SnapshotV0 defencer,FindMatchRules f)
		{
			int hood=defencer.LastUnlockedHood;
			double win=f.MoneyWinHoodAttaker[hood];
			int money=(int)(defencer.Money*win);
			int cap=f.GetCapMoney(defencer);
			return Math.Min(money,cap);
		}
		/// <summary>
		/// Negative amount: attacker's money times the attacker's hood fraction, bounded below by
		/// minus the cap. Example: 5000 times 0.05 gives -250; with cap 200 the result is -200.
		/// </summary>
		public static int  GetLoseMoney(SnapshotV0 attacker,SnapshotV0 defencer,FindMatchRules f)
		{
			int hood=attacker.LastUnlockedHood;
			double win=f.MoneyLoseHoodAttaker[hood];
			int money=(int)(-attacker.Money*win);
			int cap=-f.GetCapMoney(attacker);
			return Math.Max(money,cap);
		}
		/// <summary>
		/// BonusPercentage is what this method calls the win percentage.
		/// </summary>
		public int GetOnlyRaceMoneyGain(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			double winPercenate=GetPlayer(userId).BonusPercentage;
			
			float cashGain=0;
			
			if(gameProperty.Mode == GameMode.Career)
			{
				// Career splits RewardCash into thirds: stars up to the Performance-based star
				// count pay a quarter third each, stars beyond it pay a full third. Example:
				// RewardCash 300, winStars 1, currentStars 3 gives 25 + 200 = 225.
				int winStars=gameProperty.GetStars((float)(gameProperty.Performance/100));
				int currentStars=gameProperty.GetStars((float)winPercenate);
				
				float onceStarCash=(float)gameProperty.RewardCash/3f;
				
				if(currentStars>winStars)
				{
					cashGain+=(winStars) * onceStarCash*0.25f;
					cashGain+=(currentStars-winStars)*onceStarCash;
				}
				else
				{
					cashGain+=((currentStars)* onceStarCash*0.25f);
				}
			}
			else if(gameProperty.Mode == GameMode.DailyEvent || gameProperty.Mode == GameMode.Sponsor || gameProperty.Mode == GameMode.Mystery || gameProperty.Mode == GameMode.CalendarEvent)
			{
				// Event modes pay the whole RewardCash for any positive BonusPercentage.
				if(winPercenate > 0)
				{
					cashGain = gameProperty.RewardCash;
				}
				else
				{
					cashGain = 0;
				}
			}
			else if(gameProperty.Mode == GameMode.FindMatch)
			{
				// A missing Attacker is logged and replaced with the main player's name, changing
				// this snapshot.
				if(String.IsNullOrEmpty(Attacker))
				{
					Debug.LogError("Attacker is null for match of date "+ this.Date);
					Attacker=GetMainPlayer().Profile.Name;
				}
				PlayerDataSnapshot attacker = GetPlayer(Attacker);
				PlayerDataSnapshot defencer = GetPlayerNot(attacker);
				if(attacker.WinPercentage >= 0.5)
				{
					cashGain=(float)(GetWinMoney(attacker.Profile,defencer.Profile,this.FindMatch)*attacker.BonusPercentage);
				}
				else
				{
					cashGain=GetLoseMoney(attacker.Profile,defencer.Profile,this.FindMatch);
				}
				// Amounts are computed from the attacker's side; other users get the sign flipped,
				// then negatives are floored at 0, so losses pay nothing here.
				if(userId != attacker.Profile.Name)
				{
				  cashGain = -cashGain;
				}	
				if( cashGain < 0)
					cashGain = 0;
			}


            return (int)cashGain;
		}
		public int GetOnlyLeageMoneyGain(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			int leagueCash=0;	

			if(gameProperty.Mode==GameMode.DailyEvent)
			{
				return 0;
			}

			PlayerDataSnapshot player = GetPlayer(userId);
			// League cash goes only to a find-match attacker whose WinPercentage is above 0.5;
			// every other case returns 0.
			if(gameProperty.Mode == GameMode.FindMatch && player.WinPercentage > 0.5)
			{
				if(Attacker != userId)
				{
					return 0;
				}
				
				if(player.WinPercentage < 0.5)
				{
					return 0;
				}
                
				leagueCash = FindMatch.GetLeagueBonus(player.Profile);
			}

			return leagueCash;
		}

		/// <summary>
		/// Sums Money times Count over achievements; no reward factor is applied here.
		/// </summary>
		public int GetAchievementMoneyGain(string userId)
		{
			int cashGain=0;

			Achievement[] achivements=GetPlayer(userId).Achievements;
			
			if(achivements==null)
			{
				Debug.LogWarning("No Achievment for "+userId);
			}
			else
			{
				foreach (var item in achivements)
				{
					cashGain+=(int)item.Money*(int)item.Count;
				}
			}
			return cashGain;
		}

		/// <summary>
		/// Race, league and achievement cash are added first, then multiplied by RewardCashFactor,
		/// so a factor of 0 yields 0.
		/// </summary>
		public double GetMoneyGain(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			int cashGain=0;
			
			cashGain+=GetOnlyRaceMoneyGain(userId);
			cashGain+=GetOnlyLeageMoneyGain(userId);
			cashGain+=GetAchievementMoneyGain(userId);

            cashGain *= gameProperty.RewardCashFactor;

			return cashGain;
		}
		/// <summary>
		/// Career only: RewardGold when WinPercentage exceeds 0.9, times RewardGoldFactor; any
		/// other mode gives 0.
		/// </summary>
		public int GetGoldGain(string userId)
		{
			GamePropertySnapshotV0 gameProperty=Property.ToLastVersion();
			
			int goldGain=0;
			if(gameProperty.Mode == GameMode.Career)
			{  
				PlayerDataSnapshot player=GetPlayer(userId);
				if(player.WinPercentage > 0.9)
				{
					goldGain=gameProperty.RewardGold;
				}
				goldGain*=gameProperty.RewardGoldFactor;
			}
			return goldGain;
		}

		/// <summary>
		/// Star count of the first other player picks OneStarShield, TowStarShield or
		/// ThreeStarShield; any other count gives 0.
		/// </summary>
		public int GetShield(string userId)
		{
			PlayerDataSnapshot attacker=GetPlayerNot(userId);
			
			int starts=attacker.GetStars();
			int shield=0;
			if(starts==1)
				shield=FindMatch.OneStarShield;
			else if(starts==2)
				shield=FindMatch.TowStarShield;
			else if(starts==3)
				shield=FindMatch.ThreeStarShield;

			return shield;
		}
	}
}
