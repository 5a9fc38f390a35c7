/*
 * Record of one past battle with its session snapshot, time, revenge flag and replay.
 */
using System;

namespace LorleMex{
	public class BattleLog{
		public string Title;
		public int MatchId;
		public GameSessionSnapshot Session;
		public DateTime Time;
		public bool Revenged;
		public PelriVio.GameSession OfflineReplay;
	}
}
