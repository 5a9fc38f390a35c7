/*
 * Drives the developer tools from the garage or main menu by stepping frames: the panel shown when
 * the profile's DeveloperLog is on, with its buy-all and event-load buttons; the Wizard's admin
 * setters and the views that rebuild past states from the profile's actions; and the balancing
 * simulator, which autoplays events and writes a results table. The simulator test changes statics
 * and the working folder, and its finally block puts them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LorleMex;
using PelriVio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DeveloperToolsTests : Engine
    {
        [Fact]
        public void TheDeveloperPanelRunsWithTheDeveloperLogAndItsBuyAllCarsAndLoadEventActionsWork()
        {
            Wizard w = StartInGarage();
            // Instantiated so the garage's message label exists for the failed load check below.
            GuiManager garage = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).GetComponent<GuiManager>();
            ProfileV0 profile = w.Profile;
            // Collects engine log lines into Log again now that the game has started, so
            // exceptions logged while the panel runs reach the check below.
            Application.RegisterLogCallback((condition, stackTrace, type) => Log.Add(condition));
            profile.DeveloperLog = true;
            // Two frames after DeveloperLog is set, the WizardManager's object carries a
            // WizardManagerGUI.
            PlayerLoop.Run(2);
            Assert.NotNull(WizardManager.Instance.GetComponent<WizardManagerGUI>());
            Assert.DoesNotContain(Log, line => line.Contains("Exception"));

            // "Buy All Cars": the panel raises money and gold by the cars' prices, then buys and delivers each car
            GUIInput.Tap("Buy All Cars");
            PlayerLoop.Step();
            // Every market item in the Car category must have a garage car with the same key.
            foreach (ProfileV0.Market.Item car in profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Car))
                Assert.Contains(car.Key, profile.Garage.Cars.Cast<CarV0>().Select(c => c.Key));

            // "Load" with an event number the profile has not: the garage's message says so
            GUIInput.Type("Buy All Cars", "99");
            // A frame lets the typed number reach the field before Load is tapped.
            PlayerLoop.Step();
            GUIInput.Tap("Load");
            PlayerLoop.Step();
            Assert.True(garage.message.enabled);
            Assert.Equal("Event 99 not found", garage.message.TextKey);

            // "Load" with event number 2 typed into the field beside it
            GUIInput.Type("Buy All Cars", "2");
            PlayerLoop.Step();
            GUIInput.Tap("Load");
            PlayerLoop.Step();
            Assert.Equal("Event 2", profile.LocalCurrentGame.Key);
            // Waits up to twenty seconds of real time for the event's level to load.
            Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall_backyard"));
        }

        [Fact]
        public void AdminActionsSetTheProfileAndTheAdminViewsReplayItsStream()
        {
            Wizard w = StartInGarage();
            int gems = w.Profile.Gems;
            Assert.True(w.SetMoney(123));
            // Taken after the money set and before the gold set, so the profile at this revision
            // has money 123 and the old gems.
            int revision = w.Profile.LastRevision;
            Assert.True(w.SetGems(gems + 7));
            Assert.True(w.SetLeague(2));
            Assert.Equal(0, w.Profile.League); // a league set drops back when the player has not attacked lately
            ProfileV0.SettingValuesV0 settings = new ProfileV0.SettingValuesV0
            {
                Whales = new ProfileV0.SettingValuesV0.ConfigVariables { MinSessionToDisplayAd = 9 }
            };
            Assert.True(w.SetSettings(settings, 3));
            Assert.Equal(3, w.Profile.SettingVersion);
            Assert.Equal(9, w.Profile.Settings.Whales.MinSessionToDisplayAd);

            ProfileV0 before = w.GetProfileAt(revision);
            Assert.Equal(123, before.Money);
            Assert.Equal(gems, before.Gems);
            List<Dictionary<string, string>> statement = w.Statment;
            // The last statement row holds the change, 7 (gems + 7 minus gems), as a string, not
            // the new total.
            Assert.Equal("7", statement[statement.Count - 1]["gold"]);
            ProfileDetail details = w.Details;
            // One action per revision, so the count equals the last revision number.
            Assert.Equal(w.Profile.LastRevision, details.Actions.Count);
            Assert.Equal(gems + 7, details.Actions[details.Actions.Count - 1].Gems);

            Application.Quit();
            NewProcess();
            // The profile read back after a restart keeps the money and the settings set above.
            ProfileV0 replayed = StartInGarage().Profile;
            Assert.Equal(123, replayed.Money);
            Assert.Equal(9, replayed.Settings.Whales.MinSessionToDisplayAd);
        }

        // The race level holds the race's objects (raceLevel, inGameGui); with no physics, the car reaching a cone
        // is the cone's trigger getting the car's collider, here every two seconds until the game is over.
        static void PlayEvent()
        {
            Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall"));
            UnityEngine.Object.Instantiate(Resources.Load("raceLevel"));
            UnityEngine.Object.Instantiate(Resources.Load("inGameGui"));
            GameSession session = GameSessionManager.Current;
            Assert.True(RunUntil(() => session.GameStarted));
            // A do-while, so a cone is touched at least once before GameFinished is checked.
            do
            {
                PlayerLoop.Run(120);
                session.LastSpawnedCone.SendMessage("OnTriggerEnter", session.MainPlayer.MainCar.Obj.GetComponentInChildren<Collider>());
            } while (!session.GameFinished);
        }

        [Fact]
        public void TheBalancingAutoplayPlaysItsEventsAndRecordsTheirResults()
        {
            string folder = Directory.GetCurrentDirectory();
            // the simulator splits its events between its running copies: here it is the only one
            FieldInfo copies = typeof(TelvabexSimulator).GetField("processCount", BindingFlags.NonPublic | BindingFlags.Static);
            // processCount is private and static, so it is set through reflection and put back to
            // 0 in the finally block.
            copies.SetValue(null, 1);
            // The simulator's files land in DataPath, where the results are read below; the old
            // folder is kept to be restored.
            Directory.SetCurrentDirectory(DataPath);
            try
            {
                PlayerLoop.SetLevel("MainmenuGarage");
                new GameObject("WizardManager").AddComponent<WizardManager>();
                UnityEngine.Object.Instantiate(Resources.Load("TelvabexSimulator")); // the autoplay scene's simulator
                PlayEvent();
                // Between the two events the simulator passes through EmptyScene.
                Assert.True(RunUntil(() => Application.loadedLevelName == "EmptyScene"));
                PlayEvent();
                PlayerLoop.Step();

                ProfileV0 profile = WizardManager.Current.Profile;
                Assert.Equal("SimTester", profile.NickName);
                Assert.Equal("Sniper_1", profile.Garage.Drivers[0].key);
                Assert.True(File.Exists(Path.Combine(DataPath, "simulator_profile1.db")));
                string[] results = File.ReadAllLines(Path.Combine(DataPath, "Events", "EventsTableExcel.txt"));
                Assert.Equal(2, results.Length);
                // Rows are tab-separated: level, driver, car, then a field whose first number is 0
                // for the first event and 1 for the second.
                Assert.StartsWith("DubaiMall\tSniper_1\tFJCruiser\t0 0 0 0 0\t", results[0]);
                Assert.StartsWith("DubaiMall\tSniper_1\tFJCruiser\t1 0 0 0 0\t", results[1]);
                // The fifth column, parsed with the invariant culture, must be above zero for the
                // second event.
                Assert.True(double.Parse(results[1].Split('\t')[4], CultureInfo.InvariantCulture) > 0);
            }
            finally
            {
                Application.Quit();
                Directory.SetCurrentDirectory(folder);
                copies.SetValue(null, 0);
                // The simulator flags are static, so they are cleared for the tests that follow.
                WizardManager.SimulatorWizard = false;
                WizardManager.InilializedSim = false;
            }
        }
    }
}
