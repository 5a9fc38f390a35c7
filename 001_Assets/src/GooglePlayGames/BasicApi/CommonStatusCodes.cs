/*
 * Declares leaderboard query options, the fetch data-source choice and the callback signature for
 * incoming multiplayer invitations.
 */
namespace GooglePlayGames.BasicApi
{
		public enum LeaderboardStart {
			TopScores = 1,
				PlayerCentered = 2,
		}

		public enum LeaderboardTimeSpan {
			Daily = 1,
				Weekly = 2,
				AllTime = 3
		}
	
		public enum LeaderboardCollection {
			Public = 1,
				Social = 2
		}

		public enum DataSource {
			/// <summary>
			/// Zero is the enum's default value, so an unset DataSource reads cache or network.
			/// </summary>
			ReadCacheOrNetwork = 0,
				ReadNetworkOnly = 1,
		}

		public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
