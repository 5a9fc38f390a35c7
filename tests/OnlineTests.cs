using System;
using System.IO;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Online attack and defence through the game-server stand-in, with two devices of their own (data folder,
    // PlayerPrefs, profile), each a new start of the program in the garage.
    public class OnlineTests : Engine, IDisposable
    {
        readonly StandInServer server = StandInServer.Start(0);

        public OnlineTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Config.ProfileServerUrl = null;
        }

        void IDisposable.Dispose()
        {
            Dispose();
            server.Dispose();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Config.ProfileServerUrl = null;
        }

        // The program started on a device, in the garage (a race level left first, as the game leaves it).
        Wizard Start(string device)
        {
            Application.LoadLevel("MainmenuGarage");
            PlayerLoop.Step();
            Application.Quit();
            string path = Path.Combine(DataPath, device);
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
            NewProcess();
            return StartInGarage();
        }

        // A new player with a car delivered (it leads its team).
        Wizard Garage(string device)
        {
            Wizard w = Start(device);
            Assert.True(w.SetMoney(10000), w.LastError); Assert.True(w.SetGems(10), w.LastError);
            Assert.True(w.BuyItem(w.Profile.MarketPlace.GetItem("FJCruiser"), false));
            Assert.True(WizardExtender.Delivery(w, V0_Delivery.ItemType.Car, 0, 2, DateTime.UtcNow));
            return w;
        }

        static void Sync(Wizard w)
        {
            WizardManager.DoSync();
            Assert.True(RunUntil(() => w.LastDiffRevisionLock == -1));
        }

        // The race level as it loads (raceLevel, inGameGui): its GameSessionManager starts the session, GameLogic adds the players.
        static PelriVio.GameSession Race()
        {
            UnityEngine.Object.Instantiate(Resources.Load("raceLevel"));
            UnityEngine.Object.Instantiate(Resources.Load("inGameGui"));
            PlayerLoop.Step();
            PlayerLoop.Step();
            return GameSessionManager.Current;
        }

        // Another player races a practice game and syncs: the server keeps its snapshot and team from the result.
        string Opponent()
        {
            Wizard b = Garage("b");
            Practice(b);
            return b.Profile.Name;
        }

        static void Practice(Wizard w)
        {
            GamePropertyV0 practice = w.Profile.Areas[0].Garages[1].Games[0].CreateCopy();
            practice.Mode = GameMode.Practice;
            Assert.True(w.SetCurrentGame(new[] { 0 }, new[] { 0 }, practice, true, DateTime.UtcNow));
            Application.LoadLevel(practice.Scene);
            PlayerLoop.Step();
            Race();
            result_gui.registerResult();
            Sync(w);
        }

        static T Find<T>() where T : UnityEngine.Object
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        static GameObject Screen(string prefab)
        {
            GameObject screen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
            PlayerLoop.Step();
            return screen;
        }

        static void Click(GameObject screen, string button)
        {
            screen.transform.Find(button).GetComponent<Action>().OnClick();
        }

        [Fact]
        public void AttackFoundOnTheServerIsRacedUploadedAndRevengedFromTheBattleLog()
        {
            string defender = Opponent();
            Wizard a = Garage("a");
            Sync(a);
            Assert.True(a.ChangeNickName("Attacker")); // not synced yet when the search starts
            string attacker = a.Profile.Name;
            double money = a.Profile.Money;

            GameObject online = Screen("OnlineGui");
            UnityEngine.Random.seed = 1; // the search draws a hood-0 game raced against the other team
            Click(online, "Gui/Button1");
            Find<OkmessageButton>().button.OnClick(); // the sign-in advice
            findMatchGui search = Find<findMatchGui>();
            Assert.True(RunUntil(() => search.showProfileAnimation.gameObject.activeSelf));
            Assert.Equal(money - a.Profile.GetFindMatchFeeV0(), a.Profile.Money);

            search.challengeButton.OnClick();
            PlayerLoop.Step();
            TeamVSTeam team = Find<TeamVSTeam>();
            Assert.Equal(defender, team.Enemy.Name);
            team.raceButton.OnClick(); // the server starts the match, then the race level loads
            Assert.True(RunUntil(() => a.Profile.LocalCurrentGame != null && Application.loadedLevelName == a.Profile.LocalCurrentGame.Scene));
            GamePropertyV0 game = a.Profile.LocalCurrentGame;
            Assert.Equal(GameMode.FindMatch, game.Mode);

            PelriVio.GameSession race = Race();
            Assert.Equal(new[] { 0 }, race.GetPlayerDataNot(attacker).Profile.PlayingCars);
            FindMatchUploadData result = new FindMatchUploadData { sessionSnap = race.Snapshot, replay = race };
            result.Save(); // as result_gui.ShowResultTitle keeps the result and uploads it
            WizardManager.Instance.UploadFindMatchResult(result);
            Assert.True(RunUntil(() => !result.LocalExists() && a.LastDiffRevisionLock == -1));
            Assert.Equal(1, a.Profile.NumOfAttackLose); // no cone taken by either side
            Assert.Equal(game.MatchId, a.Profile.BattleLogs[0].MatchId);
            Assert.True(a.SetTrophy(250));
            Practice(a); // the server keeps the attacker's snapshot of this race: 250 trophies, attacked today

            Wizard b = Start("b");
            Sync(b);
            Assert.Equal(1, b.Profile.NumOfDefenceWin);
            Assert.Equal(16, b.Profile.Trophy);
            battleLogRow row = Screen("battleLogsGui").GetComponent<battleLogsGui>().logs[0];
            Assert.Equal("Attacker", row.enemyGarageName.text);
            row.revengeButton.OnClick();
            Assert.True(RunUntil(() => Find<TeamVSTeam>() != null));
            TeamVSTeam revenge = Find<TeamVSTeam>();
            Assert.Equal(attacker, revenge.Enemy.Name);
            Assert.True(revenge.overrideGame.IsRevenge);
            Assert.True(b.Profile.BattleLogs[0].Revenged);

            // the revenge raced: its result page shows the attacker in the league of his trophies
            PlayerLoop.Step();
            revenge.raceButton.OnClick();
            Assert.True(RunUntil(() => b.Profile.LocalCurrentGame != null && Application.loadedLevelName == b.Profile.LocalCurrentGame.Scene));
            race = Race();
            for (int i = 0; i < 5; i++) // b drives into five cones
            {
                Assert.True(RunUntil(() => race.GameStarted && race.LastSpawnedCone != null));
                GameObject cone = race.LastSpawnedCone;
                race.MainPlayer.MainCar.Obj.transform.position = cone.transform.position;
                cone.SendMessage("OnTriggerEnter", race.MainPlayer.MainCar.Obj.GetComponentInChildren<Collider>());
                PlayerLoop.Run(6);
            }
            Assert.True(RunUntil(() => race.GameFinished));
            result_gui page = race.inGameGui.resultGui;
            Assert.True(RunUntil(() => page.gameObject.activeInHierarchy && page.oppLeague.File != ""));
            Assert.Equal(GameRules.GetLeagueByID(GameRules.GetLeagueID((int)a.Profile.Trophy)).Icon, page.oppLeague.File);
        }
        // The online screen checks fuel and then the fee before any search: nothing reaches the server.
        [Fact]
        public void WithoutFuelOrTheFeeNoSearchStarts()
        {
            Wizard a = Garage("a");
            int held = server.Store.Actions(a.Profile.Name).Count; // the start's sync
            PlayerPrefs.SetInt("ShowFindMatchLoginWarning", 0); // the sign-in advice was dismissed before
            GameObject online = Screen("OnlineGui");

            Assert.True(a.SetFuel(0));
            Click(online, "Gui/Button1");
            Assert.Equal("No fuel", Find<messageTowButtons>().titleLabel.text);

            Assert.True(a.SetFuel(10) && a.SetMoney(a.Profile.GetFindMatchFeeV0() - 1));
            Click(online, "Gui/Button2");
            Assert.Equal("Not enough money", Find<OkmessageButton>().titleLabel.text);
            PlayerLoop.Step();
            Assert.Null(Find<findMatchGui>());
            Assert.Equal(held, server.Store.Actions(a.Profile.Name).Count);
        }

        // With no other player's snapshot on the server there is no match, and no fee.
        [Fact]
        public void NoOtherPlayerMeansNoMatchAndNoFee()
        {
            Wizard a = Garage("a");
            PlayerPrefs.SetInt("ShowFindMatchLoginWarning", 0);
            Click(Screen("OnlineGui"), "Gui/Button1");
            PlayerLoop.Step();
            Assert.True(RunUntil(() => Find<findMatchGui>() == null));
            Assert.Equal("No match found please try again later", Find<OkmessageButton>().message.text);
            Assert.Equal(7000, a.Profile.Money);
            Assert.Equal(a.Profile.LastRevision, a.Profile.ServerRevision);
        }

        // A shielded player is warned that attacking drops the shield; going on pays the fee and drops it.
        [Fact]
        public void AttackingDropsTheShieldAfterTheWarning()
        {
            Opponent();
            Wizard a = Garage("a");
            PlayerPrefs.SetInt("ShowFindMatchLoginWarning", 0);
            Assert.True(WizardExtender.BuyShield(a, DateTime.UtcNow, ProfileV0.Shield.ShieldType.OneDayShield, 5));
            Click(Screen("OnlineGui"), "Gui/Button1");
            messageTowButtons warning = Find<messageTowButtons>();
            Assert.Equal("Warning", warning.titleLabel.text);
            Assert.True(a.Profile.ShieldExpireAt > DateTime.UtcNow);

            warning.button2.OnClick(); // "OK"
            PlayerLoop.Step();
            findMatchGui search = Find<findMatchGui>();
            Assert.True(RunUntil(() => search.showProfileAnimation.gameObject.activeSelf));
            Assert.Equal(DateTime.MinValue, a.Profile.ShieldExpireAt);
            Assert.Equal(6900, a.Profile.Money);
        }

        // The server refuses to start a match it did not offer; the game stays in the garage.
        [Fact]
        public void AMatchTheServerDidNotOfferDoesNotStart()
        {
            Wizard a = Garage("a");
            WizardManager.StartMatch(a.Profile.Name, 7, new[] { 0 }, null, a.Profile.Areas[0].Garages[1].Games[0].CreateCopy());
            Assert.True(RunUntil(() => Find<OkmessageButton>() != null));
            Assert.Equal("Opps!", Find<OkmessageButton>().titleLabel.text);
            Assert.Null(a.Profile.LocalCurrentGame);
            Assert.Equal("MainmenuGarage", Application.loadedLevelName);
        }
    }
}
