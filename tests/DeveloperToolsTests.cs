using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LorleMex;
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
            ProfileV0 profile = w.Profile;
            Application.RegisterLogCallback((condition, stackTrace, type) => Log.Add(condition));
            profile.DeveloperLog = true;
            PlayerLoop.Run(2);
            Assert.NotNull(WizardManager.Instance.GetComponent<WizardManagerGUI>());
            Assert.DoesNotContain(Log, line => line.Contains("Exception"));

            // "Buy All Cars": the panel raises money and gold by the cars' prices, then buys and delivers each car
            List<ProfileV0.Market.Item> cars = profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Car);
            double price = 0, gold = 0;
            foreach (ProfileV0.Market.Item car in cars)
            {
                price += car.Price;
                gold += car.Gold;
            }
            Assert.True(w.SetMoney(profile.Money + price));
            Assert.True(w.SetGems(profile.Gems + (int)gold));
            foreach (ProfileV0.Market.Item car in cars)
            {
                Assert.True(w.BuyItem(car, true));
                Assert.True(WizardExtender.Delivery(w, V0_Delivery.ItemType.Car, profile.Garage.Cars.Count - 1, 0, DateTime.UtcNow));
            }
            Assert.Equal(cars.Count, profile.Garage.Cars.Count);
            for (int i = 0; i < cars.Count; i++) Assert.Equal(cars[i].Key, profile.Garage.Cars[i].Key);

            // "Load" with event number 2
            GamePropertyV0 game = profile.Events["Event 2"].ToLastVersion();
            Assert.True(w.SetCurrentGame(null, null, game.Hood, game.Garage, game.Game, true, DateTime.UtcNow));
            LoadingGui.Load(LoadingGui.Type.GameLoading);
            Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall_backyard"));
        }

        [Fact]
        public void AdminActionsSetTheProfileAndTheAdminViewsReplayItsStream()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            int gems = w.Profile.Gems;
            Assert.True(w.SetMoney(123));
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
            Assert.Equal("7", statement[statement.Count - 1]["gold"]);
            ProfileDetail details = w.Details;
            Assert.Equal(w.Profile.LastRevision, details.Actions.Count);
            Assert.Equal(gems + 7, details.Actions[details.Actions.Count - 1].Gems);

            Application.Quit();
            NewProcess();
            PlayerLoop.SetLevel("MainmenuGarage");
            ProfileV0 replayed = WizardManager.Current.Profile;
            Assert.Equal(123, replayed.Money);
            Assert.Equal(9, replayed.Settings.Whales.MinSessionToDisplayAd);
        }

        [Fact]
        public void TheBalancingAutoplayBuildsItsGarageAndLoadsTheFirstEvent()
        {
            string folder = Directory.GetCurrentDirectory();
            // the simulator splits its events between its running copies: here it is the only one
            FieldInfo copies = typeof(TelvabexSimulator).GetField("processCount", BindingFlags.NonPublic | BindingFlags.Static);
            copies.SetValue(null, 1);
            Directory.SetCurrentDirectory(DataPath);
            try
            {
                PlayerLoop.SetLevel("MainmenuGarage");
                new GameObject("WizardManager").AddComponent<WizardManager>();
                new GameObject("TelvabexSimulator").AddComponent<TelvabexSimulator>();
                Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall"));

                ProfileV0 profile = WizardManager.Current.Profile;
                Assert.Equal("SimTester", profile.NickName);
                Assert.Equal("Event 1", profile.LocalCurrentGame.Key);
                Assert.Equal("FJCruiser", profile.Garage.Cars[0].Key);
                Assert.Equal("Sniper_1", profile.Garage.Drivers[0].key);
                Assert.True(File.Exists(Path.Combine(DataPath, "simulator_profile1.db")));
            }
            finally
            {
                Application.Quit();
                Directory.SetCurrentDirectory(folder);
                copies.SetValue(null, 0);
                WizardManager.SimulatorWizard = false;
                WizardManager.InilializedSim = false;
            }
        }
    }
}
