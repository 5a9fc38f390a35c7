/*
 * Describes one playable event (career, daily, match-making or similar) as a protobuf-serialisable
 * record, and answers questions about it against the player profile linked in the profile field.
 * Most queries (played count, career index, boss status, restrictions) walk that profile's Areas,
 * Garages, market and history, so profile must be set before they are called. SetupCareerAI turns
 * the CareerAI rows into concrete AI snapshots in Profiles by copying market cars and drivers.
 * IsRestricted chains boss, bought-hood, daily-event, market and progress checks in a fixed order,
 * and the first check that decides ends the call. ToBytes, ToStringData, FromBytes and FromString
 * round-trip the record as raw bytes or Base64 text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using ProtoBuf;

namespace LorleMex
{
    /// <summary>
    /// Current concrete version of GameProperty; ToLastVersion and ToV0 both return this same
    /// instance.
    /// </summary>
    [ProtoContract]
    public class GamePropertyV0 : GameProperty
    {
		#region Data Members
		[ProtoMember(1)]
		public string Name;
		
		[ProtoMember(2)]
		public int Hood;
		
		[ProtoMember(3)]
		public int Garage;
		
		[ProtoMember(4)]
		public int Game;
		
		[ProtoMember(5)]
		public string Scene;
		
		[ProtoMember(6)]
		public string[] Scenes;
		
		[ProtoMember(7)]
		public Profiles Profiles = new List<SnapshotV0>();
		
		/// <summary>
		/// Raw score that GameRules.GetStars turns into stars; a value above 0 counts as played in
		/// GarageOpponentV0.Progress, and above 30 locks a boss game in IsRestricted.
		/// </summary>
		[ProtoMember(8)]
		public double Performance;
		
		[ProtoMember(9)]
		public GameMode Mode;
		
		[ProtoMember(10)]
		public GameLogic Logic;
		
		[ProtoMember(11)]
		public GameLogic[] Logics;
		
		[ProtoMember(12)]
		public int Time;
		
		[ProtoMember(13)]
		public int StartConeNumber;
		
		[ProtoMember(14)]
		public int ConeNumber;
		
		[ProtoMember(15)]
		public int ConeTime;
		
		[ProtoMember(16)]
		public int MatchId;
		
		[ProtoMember(17)]
		public int RewardCash;
		
		[ProtoMember(18)]
		public int RewardGold;
		
		[ProtoMember(19)]
		public int RewardXP;
		
		[ProtoMember(20)]
		public int RewardTrophies;
		
		[ProtoMember(21)]
		public List<string> RewardMarket = new List<string>();
		
		[ProtoMember(22)]
		public int RewardCashFactor = 1;
		
		[ProtoMember(23)]
		public int RewardGoldFactor = 1;
		
		[ProtoMember(24)]
		public int RewardXPFactor = 1;
		
		/// <summary>
		/// Has no ProtoMember attribute, so it is not part of the protobuf contract; Snapshot fills
		/// its PlayedCount from GetPlayedCount instead.
		/// </summary>
		public int PlayedCount;
		
		[ProtoMember(26)]
		public List<ProgressRestriction> ProgressRestrictions = new List<ProgressRestriction>();
		
		[ProtoMember(27)]
		public List<string> MarketRestriction = new List<string>();
		
		[ProtoMember(28)]
		public double FuelConsumption;
		
		[ProtoMember(29)]
		public double GoldConsumption;

		[ProtoMember(30)]
		public double CashConsumption;
		
		[ProtoMember(31)]
		public double HealthConsumption;
		
		[ProtoMember(32)]
		public List<Car> OverrideMyCar = new List<Car>();

		[ProtoMember(33)]
		public List<DriverItem> OverrideMyDriver = new List<DriverItem>();
		
		[ProtoMember(34)]
		public string Key;
		
		[ProtoMember(35)]
		public bool EnableSaveMe = true;
		
		public int MaxSaveMeCount = -1;
		
		/// <summary>
		/// One row per AI slot naming a car and a driver key with their CPI values; row j becomes
		/// car j and driver j in every Profiles entry.
		/// </summary>
		[ProtoMember(36)]
		public List<CareerAIInfo> CareerAI;
		
		public bool FromSheet;
		
		[ProtoMember(37)]
		public NOSInfo Nos = new NOSInfo();

		[ProtoMember(38)]
		public bool IsRevenge;

		[ProtoMember(39)]
		public int RevengeOfMatch = -1;

		/// <summary>
		/// Runtime link to the owning profile, outside the protobuf contract; it must be assigned
		/// before any method that walks Areas, MarketPlace or history.
		/// </summary>
		public ProfileV0 profile;
		#endregion


        public GamePropertyV0()
        {
        }
		

		/// <summary>
		/// Quotes each scene and joins them with commas, e.g. {"a","b"} gives "a","b" with quotes
		/// kept; null or empty gives an empty string.
		/// </summary>
		public string GetScenesString()
		{
			if(Scenes == null || Scenes.Length == 0)
				return string.Empty;
			string result = string.Empty;
			for(int i = 0; i < Scenes.Length; i++)
			{
				result += "\"" + Scenes[i].ToString() + "\"";
				if(i != Scenes.Length -1)
					result += ",";
			}
			return result;
		}
		
		public int GetStars()
		{
			return GameRules.GetStars(Performance);
		}

		/// <summary>
		/// Prefixes each logic name and joins with ", ", e.g. two logics X and Y give "GameLogic.X,
		/// GameLogic.Y".
		/// </summary>
		public string GetLogicsString()
		{
			if(Logics == null || Logics.Length == 0)
				return string.Empty;
			string result = string.Empty;
			for(int i = 0; i < Logics.Length; i++)
			{
				result += "GameLogic." + Logics[i].Name();
				if(i != Logics.Length -1)
					result += ", ";
			}
			return result;
		}
		
		/// <summary>
		/// Counts session-history entries whose Hood, Garage and Game all match this event;
		/// FindMatch events return 0 without reading the profile.
		/// </summary>
		public int GetPlayedCount()
		{
			if(Mode == GameMode.FindMatch)
				return 0;
			
			int result = 0;
			for(int i = 0; i < profile.GameSessionHistory.Count; i++ )
			{
				GamePropertySnapshotV0 h = profile.GameSessionHistory[i].gp;
				if(h.Hood == this.Hood && h.Garage == this.Garage && h.Game == this.Game)
					result ++;
			}

			return result;
		}

		/// <summary>
		/// Position of this garage among only the Career-type garages of its hood, e.g. types
		/// [Career, DailyEvent, Career] with Garage 2 give 1; returns -1 outside Career mode or
		/// when no match is found.
		/// </summary>
		public int GetCareerIndexOfGarage()
		{
			if(Mode != GameMode.Career)
				return -1;
			GarageOpponentV0 g = profile.Areas[Hood].Garages[this.Garage];

			int index = 0;
			for(int i = 0; i < profile.Areas[Hood].Garages.Count; i ++)
			{
				if((GarageOpponentV0)profile.Areas[Hood].Garages[i] == g &&
				   profile.Areas[Hood].Garages[i].Type == GameMode.Career)
					return index;
				if(profile.Areas[Hood].Garages[i].Type == GameMode.Career)
					index ++;
			}
			
			return -1;
		}

		/// <summary>
		/// A career game is the boss game when it is the last entry in its garage's Games list.
		/// </summary>
		public bool IsBossGame()
		{
			if(Mode != GameMode.Career)
				return false;
			GarageOpponentV0 g = profile.Areas[Hood].Garages[this.Garage];
			if(g.Games[g.Games.Count - 1].Game == this.Game)
				return true;
			return false;
		}

		/// <summary>
		/// Only a career event with one fixed Name counts as the final boss.
		/// </summary>
		public bool IsFinalBossGame()
		{
			if(Mode != GameMode.Career)
				return false;
			if(Name == "Event 293")
				return true;
			return false;
		}

		/// <summary>
		/// Picks one random Scene and Logic and cuts CareerAI down to one random row; Scenes,
		/// Logics and CareerAI must all be non-empty.
		/// </summary>
		public void RandomizeGameProperty()
		{
			int mapIndex = UnityEngine.Random.Range(0, Scenes.Length);
			Scene = Scenes[mapIndex];
			mapIndex = UnityEngine.Random.Range(0, Logics.Length);
			Logic = Logics[mapIndex];
			mapIndex = UnityEngine.Random.Range(0, CareerAI.Count);
			List<CareerAIInfo> tmp = new List<CareerAIInfo>();
			tmp.Add(CareerAI[mapIndex]);
			CareerAI = new List<CareerAIInfo>();
			serverUtiles.AddRange<CareerAIInfo>(CareerAI, tmp);
		}

		/// <summary>
		/// In Career mode the rebuild is skipped when the first snapshot already holds exactly the
		/// CareerAI cars and drivers in the same order; other modes always rebuild.
		/// </summary>
		public void SetupCareerAI()
		{
			if(this.Mode == GameMode.Career)
			{
				if(this.Profiles == null || this.Profiles.Count == 0)
				{
					Debug.LogError("Profiles is null");
					return;
				}
				SnapshotV0 p = this.Profiles[0];
				bool needRebuild = false;
				if(p.Cars == null)
					needRebuild = true;
				else if(CareerAI.Count != p.Cars.Length)
					needRebuild = true;
				else if(p.Drivers == null)
					needRebuild = true;
				else if(CareerAI.Count != p.Drivers.Length)
					needRebuild = true;
				else
				{
					// Positional match: car i and driver i of the snapshot must carry
					// CareerAI[i]'s keys, and any difference forces a full rebuild.
					for(int i =0; i < CareerAI.Count; i ++)
					{
						if(p.Cars[i].Key != CareerAI[i].Car)
						{
							needRebuild = true;
							break;
						}
						if(p.Drivers[i].key != CareerAI[i].Driver)
						{
							needRebuild = true;
							break;
						}
					}
				}
				if(!needRebuild)
					return;
			}
			int [] playingCars = null;
			int [] playingDrivers = null;
			for(int i = 0; i < Profiles.Count; i ++)
			{
				// An empty or null CareerAI stops the method before that snapshot is touched,
				// which leaves Profiles as it was.
				if(CareerAI == null || CareerAI.Count == 0)
				{
					playingCars = null;
					return;
				}
				
				playingCars = new int[CareerAI.Count];
				playingDrivers = new int[CareerAI.Count];
				Profiles[i].Photo = "garage/photos/career_hood" + (Hood + 1);
				Profiles[i].Cars = new CarV0[CareerAI.Count];
				Profiles[i].Drivers = new DriverItemV0[CareerAI.Count];
				for(int j = 0; j < CareerAI.Count; j ++)
				{
					#region Driver
					string driverName = CareerAI[j].Driver;
					// A driver key missing from the market falls back to a fixed driver key so the
					// slot is still filled.
					ProfileV0.Market.Item dit = profile.MarketPlace.GetItem(driverName);
					if(dit == null)
					{
						Debug.LogError("Can not find driver " + driverName + " please fix google sheet");
						dit = profile.MarketPlace.GetItem("Sniper_1");
					}
					// The level comes from the market item and the CPI from the sheet row; both
					// are written onto the object that CreateCopy returns.
					DriverItemV0 dI = ((DriverItemV0)dit.Data).CreateCopy();
					dI.level = dit.Level;
					dI.CPI = CareerAI[j].DriverCPI;

					Profiles[i].Drivers[j] = dI;
					#endregion
					
					#region Car
					string carName = CareerAI[j].Car;
					ProfileV0.Market.Item cit = profile.MarketPlace.GetItem(carName);
					if(cit == null)
					{
						Debug.LogError("Can not find car " + carName + " please fix google sheet");
						// A car key missing from the market falls back to the market's default
						// car.
						cit = profile.MarketPlace.GetDefaultCar();
					}
					CarV0 aC = ((CarV0)cit.Data).CreateCopy();

					// Identity mapping: playing slot j uses car j and driver j, and DriverIndex on
					// each car ties it to the driver at the same index.
					playingDrivers[j] = j; 
					playingCars[j] = j;

					Profiles[i].Cars[j] = aC;
					Profiles[i].Cars[j].ToLastVersion().DriverIndex = j;
					// Market item level is stored one lower as the required hood, e.g. level 3
					// gives RequireHood 2.
					Profiles[i].Cars[j].RequireHood = cit.Level -1 ;
					// Cars with fewer than five body colours get every Color-category market item
					// as their palette, skipping null entries, before a primary colour is drawn.
					if(aC.BodyColors == null || aC.BodyColors.Count < 5)
					{
						List<ProfileV0.Market.Item> colors = profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Color);
						aC.BodyColors = new List<ColorItem>();
						for(int k = 0; k < colors.Count; k++)
						{
							ProfileV0.Market.Item ci = colors[k];
							if(ci != null)
							{
								ColorItem col = (ColorItem)ci.Data;
								aC.BodyColors.Add(col);
							}
						}
					}
					aC.PrimaryColor = UnityEngine.Random.Range(0, aC.BodyColors.Count - 1);
					aC.CPI = CareerAI[j].CarCPI;
					#endregion
				}
				Profiles[i].PlayingCars = playingCars;
				Profiles[i].PlayingDrivers = playingDrivers;
			}
		}
		
		/// <summary>
		/// MemberwiseClone shares every reference field with the original; only CareerAI gets a new
		/// list holding a copy of each row, so edits to Profiles, RewardMarket or restrictions are
		/// seen by both objects.
		/// </summary>
		public GamePropertyV0 CreateCopy()
		{
			GamePropertyV0 ret = (GamePropertyV0)this.MemberwiseClone();
			
			
			if(this.CareerAI != null)
			{
				ret.CareerAI = new List<CareerAIInfo>();
				for(int i = 0; i < CareerAI.Count; i ++)
					ret.CareerAI.Add(CareerAI[i].CreateCopy());
			} 
			
			return ret;
		}

		/// <summary>
		/// Builds a fresh summary on each read; RewardMarket becomes a new array, Scenes and Logics
		/// are the same array instances, and PlayedCount is computed now from the profile history.
		/// </summary>
		public GamePropertySnapshotV0 Snapshot
		{
			get{
				return new GamePropertySnapshotV0()
				{
					Mode = this.Mode,
					Time = this.Time,
					Logic = this.Logic,
					Logics = this.Logics,
					Scene = this.Scene,
					Scenes = this.Scenes,
					ConeNumber = this.ConeNumber,
					StartConeNumber = this.StartConeNumber,
					RewardCash = this.RewardCash,
					RewardGold = this.RewardGold,
					RewardXP = this.RewardXP,
					RewardTrophies = this.RewardTrophies,
					RewardMarket = this.RewardMarket.ToArray(),
					RewardCashFactor = this.RewardCashFactor,
					RewardGoldFactor = this.RewardGoldFactor,
					RewardXPFactor = this.RewardXPFactor,
					PlayedCount = this.GetPlayedCount(),
					Hood = this.Hood,
					Garage = this.Garage,
					Game = this.Game,
					FromSheet = this.FromSheet,
					Performance = this.Performance
				};
			}
		}

		public override GamePropertyV0 ToLastVersion()
		{
			return this;
		}

		public override GamePropertyV0 ToV0()
		{
			return this;
		}
		
		/// <summary>
		/// Describes the first opponent snapshot, converting its XP to a level through
		/// GameRules.Calc_Level_SupXP.
		/// </summary>
		public string DumpGarageInfo()
		{
			SnapshotV0 boss = Profiles[0];
			int level, supXP, prevLvlXP;
			GameRules.Calc_Level_SupXP(boss.XP, out level, out supXP, out prevLvlXP);
			
			string result = boss.Name + "\n" + 
				boss.NickName +
					"\nMoney " + boss.Money + 
					" Level = " + level + " trophy = " + boss.Trophy + 
					"\n" + boss.Description;
			
			return result;
		}

		public string DumpGameInfo()
		{
			string result = this.Mode.Name() + "\n" + this.Logic.Name() + "\n" + this.Scene +
				" AI : " + Profiles.Count + " Performance : " + Performance + " Time : "+ Time +
					"\n Cone Number " + ConeNumber + " ConeTime : " + ConeTime;
			return result;
		}

		public string DumpRewardsInfo()
		{
			string result = "Reward Money = " + RewardCash + "  ";
			result += "\n Reward Gold = " + RewardGold + " ";
			result += "\n Reward XP = " + RewardXP ;
			result += "\n Reward Trophies = " + RewardTrophies ;
			
			result += "\n Market Reward = ";
			foreach(string i in RewardMarket)
				result += " " + i;
			return result;
		}
		
		public string DumConsumptionInfo()
		{
			string result = "Fuel Consumption" + FuelConsumption +
				" \n Gold Consumption " + GoldConsumption +
					" \n Cash Consumption " + CashConsumption +
					"\n Health Consumption " + HealthConsumption;
			
			return result;
		}
		
		/// <summary>
		/// Progress restrictions are appended with no separator between them, followed by the
		/// market keys.
		/// </summary>
		public string DumpRestriction()
		{
			string result = string.Empty;
			if(ProgressRestrictions != null)
			{
				foreach(ProgressRestriction pr in ProgressRestrictions)
				{
					result += pr.Name + " >= " + pr.Starts;
				}
			}
			result += "\n Market Restriction = ";
			if(MarketRestriction != null)
			{
				foreach(string m in MarketRestriction)
					result += " " + m; 
			}
			return result;
		}

		#region Restrictions Handling
		/// <summary>
		/// Linear search by area name that returns the first match, or logs and returns null.
		/// </summary>
		public AreaV0 GetHoodByKey(string aName)
		{
			for(int i = 0; i < profile.Areas.Count; i ++)
			{
				AreaV0 a = profile.Areas[i];
				if(a.Name == aName)
					return a;
			}
			Debug.LogError("Cannot find Area " + aName);
			return null;
			
		}
		
		/// <summary>
		/// Searches every garage of every area and returns the first with this name, or logs and
		/// returns null.
		/// </summary>
		public GarageOpponentV0 GetGarageByKey(string gName)
		{
			for(int i = 0; i < profile.Areas.Count; i ++)
			{
				AreaV0 a = profile.Areas[i];
				for(int j = 0; j < a.Garages.Count; j++)
				{
					if(a.Garages[j].Name == gName)
						return a.Garages[j];
				}
			}
			Debug.LogError("Cannot find Garage " + gName);
			return null;

		}
		
		/// <summary>
		/// Returns the first market item in MarketRestriction whose category is Car, skipping keys
		/// the market does not know.
		/// </summary>
		public ProfileV0.Market.Item GetCarRestriction()
		{
			if(MarketRestriction == null || MarketRestriction.Count == 0)
				return null;
			
			for(int i = 0; i < this.MarketRestriction.Count; i++)
			{
				string itemKey = this.MarketRestriction[i];
				ProfileV0.Market.Item itm = profile.MarketPlace.GetItem(itemKey);
				if(itm == null)
				{
					Debug.LogError("Cannot find item " + itemKey);
					continue;
				}
				if(itm.Category == ProfileV0.Market.Category.Car)
					return itm;
			}
			return null;
		}
		
		/// <summary>
		/// Only the first progress restriction is consulted, and -1 means it is absent or of
		/// another type.
		/// </summary>
		public int GetGarageStarsRestriction()
		{
			if(ProgressRestrictions == null || ProgressRestrictions.Count == 0)
				return -1;
			if(ProgressRestrictions[0].Type != ProgressRestriction.ProgressType.Garage)
				return -1;
			return ProgressRestrictions[0].Starts;
		}
		
		public int GetHoodStarsRestriction()
		{
			if(ProgressRestrictions == null || ProgressRestrictions.Count == 0)
				return -1;
			
			if(ProgressRestrictions[0].Type != ProgressRestriction.ProgressType.Hood)
				return -1;
			return ProgressRestrictions[0].Starts;
		}
		
		public ProfileV0.Market.Item GetDriverRestriction()
		{
			
			if(MarketRestriction == null || MarketRestriction.Count == 0)
			{
				return null;
			}
			
			for(int i = 0; i < this.MarketRestriction.Count; i++)
			{
				string itemKey = this.MarketRestriction[i];
				ProfileV0.Market.Item itm = null; 
				itm = profile.MarketPlace.GetItem(itemKey);
				if(itm == null)
				{
					Debug.LogError("Cannot find item " + itemKey);
					continue;
				}
				if(itm.Category == ProfileV0.Market.Category.Driver)
					return itm;
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Walks the daily history from its last entry back and stops at the first match for this
		/// hood, garage and game; with no match lastTime stays DateTime.MinValue, so the span is
		/// huge and TotalDays is far above 1.
		/// </summary>
		public TimeSpan GetLastPlayedOfDailyGame(int hood, int garage, int game)
		{
			DateTime lastTime = DateTime.MinValue;
			for (int i = profile.DailyEventHistory.Count - 1; i >= 0 ; i--)
			{
				if(profile.DailyEventHistory[i].gp.Hood == hood && 
				   profile.DailyEventHistory[i].gp.Game == game && 
				   profile.DailyEventHistory[i].gp.Garage == garage)
				{
					lastTime = profile.DailyEventHistory[i].Time;
					break;
				}
			}
			TimeSpan dif = DateTime.UtcNow - lastTime;
			return dif;
		}

		/// <summary>
		/// Returns true with a reason when the event cannot be played; some false results also
		/// carry a reason, such as the bought-hood case.
		/// </summary>
		public bool IsRestricted(out string reason)
		{
			// A boss game whose Performance is already above 30 is blocked before any other check.
			if(IsBossGame() && Performance > 30)
			{
				reason = "You can not play the Boss game twice.";
				return true; 
			}

			// Bought hood: in the first career garage, every game except the last one opens when
			// the event has no market restriction.
			if(profile.BoughtHoods.Contains(Hood) && GetCareerIndexOfGarage() == 0 &&
			   Game < profile.Areas[Hood].Garages[Garage].Games.Count - 1 && 
			   MarketRestriction.Count == 0)
			{
				reason = "Hood " + Hood + " is bought.";
				return false;
			}
			reason = string.Empty;
			if(profile == null)
			{
				Debug.LogError("Profile is NULL!! ");
				return false;
			}

            if (Mode == GameMode.DailyEvent)
			{
				// Elapsed time since games 0, 1 and 2 of this daily garage were last played; a
				// smaller span means more recent.
				TimeSpan t1 = GetLastPlayedOfDailyGame(Hood, Garage, 0);
				TimeSpan t2 = GetLastPlayedOfDailyGame(Hood, Garage, 1);
				TimeSpan t3 = GetLastPlayedOfDailyGame(Hood, Garage, 2);
				//first time playing daily event and game == 0
				if(t1.TotalDays >= 1)
				{
					if(Game == 0)
						return false;
					else
					{
						reason = "Complete previous event first.";
						return true;
					}
				}
				
				// Game 0 was played within the last day, so it cannot be played again yet.
				if(Game == 0)
				{
					reason = "Daily Event has been played.";
					return true;
				}

				// Game 1 opens only if it has not been played since the latest game 0, e.g. game 0
				// two hours ago and game 1 one hour ago gives t2 < t1, which blocks it.
				if(Game == 1)
				{
					if(t2.TotalDays < t1.TotalDays)
					{
						reason = "Daily Event has been played.";
						return true;
					}
					return false;
				}
				
				// Game 2 needs game 1 played after the latest game 0, and game 2 itself not played
				// since then.
				if(Game == 2)
				{
					if(t3.TotalDays < t1.TotalDays)
					{
						reason = "Daily Event has been played.";
						return true;
					}
					if(t2.TotalDays >= t1.TotalDays)
					{
						reason = "Complete previous event first.";
						return true;	
					}
					return false;
				}
			}




			// Owning any one listed item lifts the restriction; drivers match by category and
			// level, and cars match by key.
			if(MarketRestriction != null && MarketRestriction.Count > 0)
			{
				
				bool restricted = true;
				for(int i = 0; i < MarketRestriction.Count; i ++)
				{
					string restriction = MarketRestriction[i];
					
					ProfileV0.Market.Item itm = profile.MarketPlace.GetItem(restriction);
					// An unknown market key ends the loop unrestricted but leaves its message in
					// reason.
					if(itm == null)
					{
						Debug.LogError("Cannot find item " + restriction + 
						               " ,please fix event sheet or market sheet");
						reason = "Cannot find " + restriction + " in Market";
						restricted = false;
						break;
					}
					if(profile.IsDriver(itm.Key))
					{
						DriverItemV0 driver = (DriverItemV0)itm.Data;
						if(profile.IHaveDriver(driver.category, (int)driver.level))
						{
							restricted = false;
							break;
						}
					}
					else if(profile.IHaveCar(itm.Key))
					{
						restricted = false;
						break; 
					}
				}
				
				// With no reason set yet, the message is built from the first listed item.
				if(restricted)
				{
					if(reason == string.Empty)
					{
						ProfileV0.Market.Item itm = profile.MarketPlace.GetItem(MarketRestriction[0]);
						if(profile.IsDriver(itm.Key))
						{
							reason = "You dont have driver_t " + itm.Name + " t_of upgrade_s " + itm.Level + "s_";
						}
						else 
							reason = "You dont have car_t " + itm.Name + "t_";
					}
					return true;
				}
			}
			if(ProgressRestrictions != null)
			{
				for(int i = 0; i < ProgressRestrictions.Count; i++)
				{
					ProgressRestriction r = ProgressRestrictions[i];
					if(r.Type == ProgressRestriction.ProgressType.Event)
					{
						if(!profile.Events.ContainsKey(r.Name))
						{
							Debug.LogError("Cannot find event " + r.Name);
							continue;
						}
						// Event restriction: the named event must have at least r.Starts stars;
						// events not in the profile are logged and skipped.
						GamePropertyV0 gpV0 = profile.Events[r.Name].ToLastVersion();
						if(gpV0.GetStars() < r.Starts)
						{
							int careerIndex = GetCareerIndexOfGarage();
							
							// The same bought-hood exemption as above waives a star shortfall for
							// the first career garage.
							if(profile.BoughtHoods.Contains(Hood) && careerIndex == 0 &&
							   Game < profile.Areas[Hood].Garages[Garage].Games.Count - 1)
							{}
							else
							{
								reason = "You need atleast _s" + r.Starts + "s_ Star from the previous event.";
								return true;
							}
						}
					}
					else if(r.Type == ProgressRestriction.ProgressType.Garage)
					{
						// Garage restriction: the total stars of the named garage must reach
						// r.Starts; an unknown garage name is skipped.
						GarageOpponentV0 g = GetGarageByKey(r.Name);
						if(g == null)
							continue;
						
						if(g.GetStars() < r.Starts)
						{
							reason = "Your progress in _s" + g.Boss.NickName + "s_ garage is less than expected." +
								"\nYou should have more than _s" + r.Starts + "s_ Stars";
							return true;
						}
					}
					else if(r.Type == ProgressRestriction.ProgressType.Hood)
					{
						// Hood restriction: the named hood must reach r.Starts stars, and for any
						// garage after the first, the last (boss) game of the previous garage must
						// have at least one star.
						AreaV0 h = GetHoodByKey(r.Name);
						if(h != null && h.GetStars() < r.Starts)
						{
							reason = "Your progress in _s" + h.Name + "s_ hood is less than expected." + 
									"\nYou should have more than _s" + r.Starts + "s_ Stars";
							return true;
						}
						if(Garage > 0)
						{	
							GarageOpponentV0 prG = profile.Areas[Hood].Garages[Garage - 1];
							if(prG.Games[prG.Games.Count - 1].GetStars() < 1)
							{
								reason = "Your should defeat Boss " + prG.Boss.NickName + " first";
								return true;
							}
						}
						
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Binary value: 100 when IsRestricted is true, otherwise 0.
		/// </summary>
		public float Progress
		{
			get
			{
				string reason = string.Empty;
				if(IsRestricted(out reason))
					return 100;
				return 0;
			}
		}
		
		/// <summary>
		/// Serialises the whole record through TelvabexSerializer into an in-memory byte array.
		/// </summary>
		public byte[] ToBytes()
		{
			MemoryStream tmp = new MemoryStream();
			TelvabexSerializer.serialize(tmp, this);
			return tmp.ToArray();
		}

		public string ToStringData()
		{
			byte[] data = ToBytes();
			return Convert.ToBase64String(data);
		}
		
		public static GamePropertyV0 FromBytes(byte[] data)
		{
			using(MemoryStream ms = new MemoryStream(data))
			{
				return TelvabexSerializer.deserialize<GamePropertyV0>(ms, null);
			}			
		}
		
		/// <summary>
		/// Inverse of ToStringData: decodes Base64 and then deserialises the bytes.
		/// </summary>
		public static GamePropertyV0 FromString(string data)
		{
			byte[] tmp = Convert.FromBase64String(data);
			return GamePropertyV0.FromBytes(tmp);
		}
    }
}
