/*
 * Holds the garage record, which groups events under a boss, and the list wrappers that hold
 * games, garages and areas through version-neutral base types. Each indexer returns the current
 * version via ToLastVersion. GarageOpponentV0 aggregates the stars, performance and restrictions
 * of its games and reads its profile link to find its career position within a hood. Implicit
 * conversions let plain lists be assigned where a wrapper is expected.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using ProtoBuf;

namespace LorleMex
{
	/// <summary>
	/// Versioned base; ProtoInclude tag 1 lets protobuf restore a GarageOpponentV0 through a
	/// base-typed field.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(1, typeof(GarageOpponentV0))]
	public abstract class GarageOpponent
	{
		public abstract GarageOpponentV0 ToLastVersion();
		public abstract GarageOpponentV0 ToV0();
	}

	[ProtoContract]
	public class GarageOpponentV0: GarageOpponent
	{
		[ProtoMember(1)]
		public Games Games;
		
		public ProfileV0 profile;
		
		[ProtoMember(2)]
		public int CurrentGame;
		
		public SnapshotV0 Boss;
		
		public string Name;


        public GarageOpponentV0()
		{
		}
		
		
		/// <summary>
		/// Restricted only when every game is restricted; the first playable game returns false.
		/// reason keeps whatever the last checked game wrote, and with no games the result is true
		/// with an empty reason.
		/// </summary>
		public bool IsRestricted(out string reason)
		{
			reason = string.Empty;
			for(int i = 0; i< Games.Count; i++)
			{
				GamePropertyV0 g = Games[i];
				if(!g.IsRestricted(out reason))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Mean game Performance; with no games the float division 0/0 yields NaN.
		/// </summary>
		public float Performance
		{
			get
			{
				float result = 0;
				for(int i =0; i < this.Games.Count; i++)
				{
					GamePropertyV0 g = Games[i];
					result += (float)g.Performance; 
				}
				return result / this.Games.Count;
			}
		}

		public int GetStars()
		{
			int result = 0;
			for(int i =0; i < this.Games.Count; i++)
			{
				GamePropertyV0 g = Games[i];
				result += g.GetStars(); 
			}
			return result;
		}

		/// <summary>
		/// Three stars per game, e.g. four games give 12.
		/// </summary>
		public int GetTotalStars()
		{
			int result = 0;
			for(int i =0; i < this.Games.Count; i++)
			{
				result += 3; 
			}
			return result;
		}

		/// <summary>
		/// Percentage of games with Performance above 0, e.g. 3 of 4 gives 75.
		/// </summary>
		public float Progress
		{
			get
			{
				float result = 0;
				for(int i =0; i < this.Games.Count; i++)
				{
					GamePropertyV0 g = Games[i];
					if(g.Performance > 0)
						result++; 
				}
				return result / this.Games.Count * 100f; 
			}
		}
		
		/// <summary>
		/// Mode of the first game stands for the whole garage; with no games it is GameMode.None.
		/// </summary>
		public GameMode Type
		{
			get
			{
				if(Games == null || Games.Count == 0)
					return GameMode.None;
				return Games[0].Mode;
			}
		}
		
		/// <summary>
		/// Needs at least one game and profile set; it counts only Career garages before this one,
		/// matched by reference, in the hood of its first game.
		/// </summary>
		public int GetCareerIndex()
		{
			int hood = Games[0].Hood;
			int index = 0;
			for(int i = 0; i < profile.Areas[hood].Garages.Count; i ++)
			{
				if((GarageOpponentV0)profile.Areas[hood].Garages[i] == this && 
				   profile.Areas[hood].Garages[i].Type == GameMode.Career)
					return index;
				if(profile.Areas[hood].Garages[i].Type == GameMode.Career)
					index ++;
			}
			return -1;
		}

		public override GarageOpponentV0 ToLastVersion()
		{
			return this;
		}
		
		public override GarageOpponentV0 ToV0()
		{
			return this;
		}
	}
	
	[ProtoContract]
	public class Games : IEnumerable
	{
		[ProtoMember(1)]
		public List<GameProperty> games;
		
		public Games()
		{
			games = new List<GameProperty>();
		}
		/// <summary>
		/// Wraps the given list without copying it, so outside changes to that list show through.
		/// </summary>
		public Games(List<GameProperty> list)
		{
			games = list;
		}
		
		public Games(List<GamePropertyV0> list)
		{
			games = new List<GameProperty>();
			for(int i = 0; i < list.Count; i ++ )
			{
				games.Add(list[i]);
			}
		}

		/// <summary>
		/// Getter logs and returns null for a bad index; the setter has no check and stores the
		/// value as given.
		/// </summary>
		public GamePropertyV0 this[int index]
		{
			get { 
				if(index < 0 || index >= games.Count)
				{
					Debug.LogError("Index of game " + index + " out of " + games.Count);
					return null;
				}
				return games[index].ToLastVersion(); }
			set { games[index] = value; }
		}
		
		public int Count
		{
			get { return games.Count; }
		}
		
		public void Add(GameProperty g)
		{
			games.Add(g);
		}
		
		/// <summary>
		/// Yields the stored base objects, not the ToLastVersion results the indexer returns.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			for(int i = 0; i < games.Count; i ++)
			{
				yield return games[i];	
			}
		}
		
		public static implicit operator Games(List<GameProperty> list)
		{
			return new Games(list);
		}
		
		public static implicit operator Games(List<GamePropertyV0> list)
		{
			return new Games(list);
		}
	}
	
	[ProtoContract]
	public class Garages : IEnumerable
	{
		[ProtoMember(1)]
		public List<GarageOpponent> garages;
		
		public Garages()
		{
			garages = new List<GarageOpponent>();
		}
		/// <summary>
		/// Builds its own inner list from the given one, filled through serverUtiles.AddRange.
		/// </summary>
		public Garages(List<GarageOpponent> list)
		{
			garages = new List<GarageOpponent>();
			serverUtiles.AddRange<GarageOpponent>(garages, list);
		}
		
		public Garages(List<GarageOpponentV0> list)
		{
			garages = new List<GarageOpponent>();
			for(int i = 0; i < list.Count; i ++)
			{
				garages.Add(list[i]);
			}
		}
		
		/// <summary>
		/// No bounds check here, unlike the Games and Areas indexers.
		/// </summary>
		public GarageOpponentV0 this[int index]
		{
			get { return garages[index].ToLastVersion(); }
			set { garages[index] = value; }
		}
		
		public int Count
		{
			get { return garages.Count; }
		}
		
		public void Add(GarageOpponent g)
		{
			garages.Add(g);
		}
		
		public IEnumerator GetEnumerator()
		{
			for(int i = 0; i < garages.Count; i ++)
			{
				yield return garages[i];	
			}
		}
		
		public static implicit operator Garages(List<GarageOpponent> list)
		{
			return new Garages(list);
		}
		
		public static implicit operator Garages(List<GarageOpponentV0> list)
		{
			return new Garages(list);
		}
	}

	[ProtoContract]
	public class Areas : IEnumerable
	{
		[ProtoMember(1)]
		public List<Area> areas;
		
		public Areas()
		{
			areas = new List<Area>();
		}
		public Areas(List<Area> list)
		{
			areas = new List<Area>();
			serverUtiles.AddRange<Area>(areas, list);
		}
		
		public Areas(List<AreaV0> list)
		{
			areas = new List<Area>();
			for(int i = 0; i < list.Count; i ++)
			{
				areas.Add(list[i]);
			}
		}
		
		/// <summary>
		/// Returns null with a log for a null list or an out-of-range index.
		/// </summary>
		public AreaV0 this[int index]
		{
			get 
			{ 
				if(areas == null || index < 0 || index >= areas.Count)
				{
					Debug.LogError("out of range Areas Length is " + areas.Count
				               + " index is " + index);
					return null;
				}
				return areas[index].ToLastVersion(); 
			}
			set { areas[index] = value; }
		}
		
		public int Count
		{
			get { return areas.Count; }
		}
		
		public void Add(Area g)
		{
			areas.Add(g);
		}
		
		public IEnumerator GetEnumerator()
		{
			for(int i = 0; i < areas.Count; i ++)
			{
				yield return areas[i];	
			}
		}
		
		public static implicit operator Areas(List<Area> list)
		{
			return new Areas(list);
		}
		
		public static implicit operator Areas(List<AreaV0> list)
		{
			return new Areas(list);
		}
	}

	/// <summary>
	/// Versioned base for areas; ProtoInclude tag 1 maps it to AreaV0.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(1, typeof(AreaV0))]
	public abstract class Area
	{
		public abstract AreaV0 ToLastVersion();
		public abstract AreaV0 ToV0();
	}
}
