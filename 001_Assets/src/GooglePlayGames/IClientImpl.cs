/*
 * Declares platform-specific client hooks: building the native platform configuration and a token
 * client, and loading player stats through a native API client pointer with a status callback.
 */
using UnityEngine;
using System;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using Types = GooglePlayGames.Native.Cwrapper.Types;
using C = GooglePlayGames.Native.Cwrapper.TurnBasedManager;

namespace GooglePlayGames
{
		internal interface IClientImpl
		{
				GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
				TokenClient CreateTokenClient(string playerId, bool reset);
				void GetPlayerStats(IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
		}

		/// <summary>
		/// Progress is a double, and the outcome comes back through the bool callback.
		/// </summary>
		internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

		internal interface TokenClient
		{
				string GetEmail();
				/// <summary>
				/// This overload delivers the email later with a status code; the other returns it
				/// directly.
				/// </summary>
				void GetEmail(Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);
				string GetAccessToken();
				/// <summary>
				/// The ID token for the given server client ID arrives only through the callback,
				/// since the method returns nothing.
				/// </summary>
				void GetIdToken(string serverClientId, Action<string> idTokenCallback);
				void SetRationale(string rationale);
		};
}
