using System;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Local multiplayer on the engine's legacy networking (one local player, no peers), the hosts list from
    // the game-server stand-in.
    public class MultiplayerTests : Engine, IDisposable
    {
        readonly StandInServer server = StandInServer.Start(0);
        NetworkSystem lobby;
        MultiplayerGui gui;

        public MultiplayerTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Config.ProfileServerUrl = null;
        }

        void IDisposable.Dispose()
        {
            // The engine is torn down before the server is stopped and the URL settings are
            // cleared.
            Dispose();
            server.Dispose();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Config.ProfileServerUrl = null;
        }

        // A player with a car, in the garage with its HUD (the lobby's NetworkSystem lives on the Manager), and the
        // multiplayer screen opened from the online screen; it opens on the list of hosts to join.
        Wizard OpenLobby()
        {
            Wizard w = StartInGarage();
            // A car is needed to play. 10000 covers the FJ Cruiser, and BuyItem's result is
            // asserted.
            Assert.True(w.SetMoney(10000) && w.BuyItem(w.Profile.MarketPlace.GetItem("FJCruiser"), false));
            lobby = (NetworkSystem)UnityEngine.Object.FindObjectOfType(typeof(NetworkSystem));
            UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            GameObject online = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("OnlineGui"));
            PlayerLoop.Step();
            online.transform.Find("Gui/Button6").GetComponent<Action>().OnClick();
            PlayerLoop.Step();
            gui = (MultiplayerGui)UnityEngine.Object.FindObjectOfType(typeof(MultiplayerGui));
            return w;
        }

        void Host()
        {
            gui.createButton.OnClick();
            // Hosting is ready once the lobby is in CreateHostState with this player as its only
            // member.
            Assert.True(RunUntil(() => lobby.state == "CreateHostState" && lobby.PlayerList.Count == 1));
            PlayerLoop.Step();
        }

        [Fact]
        public void HostedDeathMatchListsThisPlayerLoadsTheLevelAndRunsWithIt()
        {
            Wizard w = OpenLobby();
            Host();
            Assert.True(Network.isServer);
            Assert.True(lobby.PlayerList[0].isServer);
            GameObject players = GameObject.Find("multiplayer_players");
            TelvabexGUI_NS.MultiplayerPlayerInformation listed = players.GetComponent<NetworkPlayersFiller>().Players[0];
            Assert.True(RunUntil(() => listed.nameLabel.TextKey == w.Profile.Name, 2));
            Assert.True(listed.icon.enabled); // the server's mark

            players.transform.Find("start").SendMessage("OnClick");
            Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall"));
            Assert.Equal("ready", lobby.PlayerList[0].state);

            UnityEngine.Object.Instantiate(Resources.Load("raceLevel")); // what the race level holds
            UnityEngine.Object.Instantiate(Resources.Load("inGameGui"));
            PlayerLoop.Step();
            PlayerLoop.Step();
            PelriVio.GameSession match = GameSessionManager.Current;
            Assert.Equal(GameMode.DeathMatch, match.Property.Mode);
            Assert.Equal(new[] { w.Profile.Name }, match.Players.ConvertAll(p => p.Profile.Name).ToArray());
            Assert.NotNull(match.Logic); // GameLogic instantiated over the network by the server

            result_gui.registerResult();
            Assert.Equal(GameMode.DeathMatch, w.Profile.GameSessionHistory[0].gp.Mode);
            Application.LoadLevel("MainmenuGarage"); // the race level is left, its session ends
            PlayerLoop.Step();
        }

        // The join list polls the hosts the server knows: its master server, and no game of another player.
        [Fact]
        public void JoiningFindsNoHostWhereNoPeerExists()
        {
            OpenLobby();
            // Joining is ready once the lobby polls in JointHostState and the master list has
            // arrived.
            Assert.True(RunUntil(() => lobby.state == "JointHostState" && lobby.allMasters != null, 5));
            // The result is ignored. This only waits out the limit so any host would have time to
            // appear.
            RunUntil(() => false, 3);
            Assert.Equal(0, lobby.gamesCount);
            Assert.Null(lobby.currentHost);
            Assert.Equal(0, GameObject.Find("multiplayer_hosts").transform.Find("grid").childCount);
            Assert.False(Network.isServer);
        }

        // Closing the lobby stops the hosted server and the lobby starts over.
        [Fact]
        public void ClosingTheLobbyStopsTheHostedServer()
        {
            OpenLobby();
            Host();
            gui.closeButton.OnClick();
            Assert.False(Network.isServer);
            Assert.Null(GameObject.Find("multiplayer_players"));
            // The lobby starts over in InitState with no players.
            Assert.True(RunUntil(() => lobby.state == "InitState" && lobby.PlayerList.Count == 0, 2));
        }
    }
}
