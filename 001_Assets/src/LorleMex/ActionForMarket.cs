/*
 * Switches the profile to a market loaded from a per-ID database file and moves the player's event
 * games and achievements onto it. Validate rejects IDs of zero or below. Apply loads the market
 * through a static cache guarded by a lock and replaces the profile's event games with copies from
 * the market's events sheet, carrying over the player's results. It re-points the current game
 * when that game came from the sheet, and it merges achievement progress by key. Initialize and
 * Serialize carry only the ID through the action stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorleMex;
using LitJson;
using UnityEngine;


namespace LorleMex
{
	public class V0_SetMarket : ActionV0
	{
		/// <summary>
		/// Shared by every instance and keyed by database path; all reads and writes happen inside
		/// lock(cache) in Apply.
		/// </summary>
		static Dictionary<string, ProfileV0.Market> cache = new Dictionary<string, ProfileV0.Market> ();
		private const int Version = 1;

		public int MarketID;

		public V0_SetMarket()
		{
		}
		
		public override bool Validate( ProfileV0 profile )
		{
			if (MarketID <= 0)
			{
				Error = "Wrong market number";
				return false;
			}
			return true;
		}
		/// <summary>
		/// Linear search that returns the first achievement whose Key equals aKey, or null if none
		/// does.
		/// </summary>
		public Achievement getAchievement(string aKey,List<Achievement>achievement){
			for (int i=0; i<achievement.Count; i++) {
				if(achievement[i].Key==aKey)
					return achievement[i];
			}
			return null;
		}
		public override void Apply( ref ProfileV0 profile )
		{
			lock(cache)
			{
				// For MarketID 7 this is the file 7.sql under Wizard.MarketRootPath.
				string DBPath = Path.Combine(Wizard.MarketRootPath, MarketID + ".sql");
			
				ProfileV0.Market market = null;
			
				if (cache.ContainsKey(DBPath))
				{
					market = cache[DBPath];
				}
				else
				{
					// A load exception is logged and market stays null; the null is still stored
					// under the path, so later calls for the same path skip the load.
					try
					{
						market = ProfileV0.Market.CreateFromDB(DBPath, MarketID);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					cache[DBPath] = market;				
				}
			
				if (market != null)
				{

					profile.MarketPlace = market;
				
					// Areas and sheet entries are matched by index, so the sheet is used only when
					// it has exactly one entry per area; garages and games beyond the shorter list
					// are skipped.
					if (market.EventsSheet != null && market.EventsSheet.Count == profile.Areas.Count)
					{
						for (int i = 0; i < profile.Areas.Count; i++)
						{
							var a = profile.Areas[i];
							var ea = market.EventsSheet[i];
						
							for (int j = 0; j < a.Garages.Count; j++)
							{
								if (j >= ea.Garages.Count)
									continue;
							
								var go = a.Garages[j];
								var c = ea.Garages[j];
								var eego = c.ToLastVersion();
								profile.EventGarages[go.Name] = eego.Boss;

								if (eego.Games != null && eego.Games.Count > 0)
								{
									GamePropertyV0 gamep = eego.Games[0];
									if (gamep.Profiles != null && gamep.Profiles.Count > 0)
									{										
										profile.EventGarages[go.Name] = gamep.Profiles[0];
										go.Boss = gamep.Profiles[0];
									}
								}

								for (int k = 0; k < go.Games.Count; k++)
								{
									if (k >= c.Games.Count)
										continue;
									
									var g1 = go.Games[k];
									// The game is replaced by a copy from the sheet, but
									// performance and the first profile's wins, losses, XP and
									// money are carried over from the player's old game, so
									// progress survives the switch.
									var g2 = c.Games[k].CreateCopy();
									g2.profile = profile;
									g2.Performance = g1.Performance;
							
									var p2 = g2.Profiles[0];
									var p1 = g1.Profiles[0];
									p2.NumOfWins = p1.NumOfWins;
									p2.NumOfLoses = p1.NumOfLoses;
									p2.XP = p1.XP;
									p2.Money = p1.Money;
							
									go.Games[k] = g2;
									profile.Events[g2.Name] = g2;
								}
							}
						}
					
						if (profile.CurrentGame != null && profile.CurrentGame.FromSheet)
						{
							int aidx = profile.CurrentArea;
							var a = profile.Areas[aidx];
							int gidx = a.CurrentGarage;
							var g = a.Garages[gidx];
							int cidx = g.CurrentGame;
							var c = g.Games[cidx];
							var cs = c.Snapshot;
						
							profile.CurrentGame = cs;
						}
					}

					if (market.AchievementSheet == null)
					{
						Debug.LogError("Achievement is null");
					}
					else
					if (market.AchievementSheet != null)
					{
						var newAchievements = ProfileV0.Market.CreateFromDB(DBPath, MarketID).AchievementSheet.achievements;
						var oldAchievements = profile.Achievements.achievements;

						for(int i=0; i<newAchievements.Count; i++){
						Achievement old =getAchievement(newAchievements[i].Key,oldAchievements);
							if(old==null){
								continue;
							}
						}

						// Progress moves from old to new by Key: Count and Claimed are copied onto
						// the new entry, and old achievements with no new counterpart are dropped
						// when the profile takes the new list.
						for (int i = 0; i < oldAchievements.Count; i++)
						{
							var oldAch = oldAchievements[i];
							Achievement newAch=getAchievement(oldAchievements[i].Key,newAchievements);
							if(newAch==null){
								continue;
							}
							newAch.Count 	= oldAch.Count;
							newAch.Claimed 	= oldAch.Claimed;
						}
					
						profile.Achievements = (Achievements)newAchievements;

					}
				
					Debug.Log("V0_SetMarket successfuly load :" + DBPath);
				
				}
				else
				{
					Debug.Log("V0_SetMarket fail to load :" + DBPath);
				}
			}
		}

		public override void Initialize( ActionStream.Action ac )
		{
			var data = JsonMapper.ToObject<DataV1>(ac.Payload);
			MarketID = data.MarketID;
		}
		
		public override void Serialize( ActionStream acs, ref ProfileV0 profile )
		{
			acs.Push(Version, GetType().Name, JsonMapper.ToJson(new DataV1() {MarketID = MarketID}), DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
			return "MarketID :" + MarketID;
		}

		public class DataV1
		{
			public int MarketID;
		}
    }
}
