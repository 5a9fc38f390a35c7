/*
 * Tests the player profile stored as a file of recorded actions: creating it, replaying it after a
 * reload, and marking it invalid when a record cannot be replayed. Records reads the class name of
 * every stored action in file order. The remaining tests cover decimal parsing under a comma
 * locale, local settings stored through PlayerPrefs, and byte round trips of race actions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LorleMex;
using PelriVio;
using Xunit;

namespace Tests
{
    public class ProfileTests : Engine
    {
        string ProfilePath { get { return Path.Combine(DataPath, "my_profile.db"); } }

        List<string> Records()
        {
            List<string> classes = new List<string>();
            using (FileStream file = File.OpenRead(ProfilePath))
            using (ActionStream actions = new ActionStream(file))
            {
                ActionStream.Action action;
                // Next(id) gives the action after id; the loop feeds each action's ID back in and
                // stops when Next returns null.
                for (int id = 0; (action = actions.Next(id)) != null; id = action.ID) classes.Add(action.Class);
            }
            return classes;
        }

        [Fact]
        public void NewProfileIsInitializedFromTheBuiltInMarket()
        {
            Wizard w = Wizard.LoadIfExistOrCreate(ProfilePath, true, "u1");
            ProfileV0 p = w.Profile;
            // The profile is kept and the wizard released before any file checks run.
            w.Release();

            Assert.True(w.Valid);
            // A new profile holds exactly one record, its initialization; market defaults such as
            // fuel 10 and nitro 100 come from it.
            Assert.Equal(new[] { "V0_Initialize" }, Records());
            Assert.Equal("u1", p.Name);
            Assert.Equal("Player", p.NickName);
            Assert.Equal(10, p.Fuel);
            Assert.Equal(100, p.Nitro);
            Assert.Equal("Sniper_1", p.Garage.Drivers[0].key);
        }

        // On a device whose locale writes decimals with a comma, the built-in market's decimals read as written.
        [Fact]
        public void TheBuiltInMarketKeepsItsDecimalsUnderACommaLocale()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The de-DE culture writes decimals with a comma. The expected 9.5 and 0.5 must not be
            // misread under it.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Wizard w = Wizard.LoadIfExistOrCreate(ProfilePath, true, "u1");
                ProfileV0 p = w.Profile;
                w.Release();

                Assert.Equal(9.5f, ((CarV0)p.MarketPlace.GetItem("FJCruiser").Data).Acceleration);
                Assert.Equal(0.5, p.Garage.Drivers[0].accuracy);
            }
            finally
            {
                // Restored in finally so the changed culture cannot reach later tests even when an
                // assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ProfileIsReplayedFromItsFileAndACorruptRecordMarksItInvalid()
        {
            Wizard w = Wizard.LoadIfExistOrCreate(ProfilePath, true, "u1");
            Assert.True(w.ChangeNickName("Bob"));
            Assert.True(w.SetMoney(500));
            // An empty nickname is refused, returns false, and must leave "Bob" in place.
            Assert.False(w.ChangeNickName(""));
            int revision = w.Profile.LastRevision;
            w.Release();

            w = Wizard.LoadIfExistOrCreate(ProfilePath, true, "u1");
            Assert.True(w.Valid);
            Assert.Equal("Bob", w.Profile.NickName);
            Assert.Equal(500, w.Profile.Money);
            // Replaying the file reaches the same revision as before the release.
            Assert.Equal(revision, w.Profile.LastRevision);
            w.Release();

            using (FileStream file = File.Open(ProfilePath, FileMode.Open))
            using (ActionStream actions = new ActionStream(file))
                actions.Push(1, "V0_NoSuchAction", "{}", DateTime.UtcNow.ToOADate());
            string error = null;
            Action<string, string> onError = (name, message) => error = message;
            Wizard.OnError += onError;
            try
            {
                w = Wizard.LoadIfExistOrCreate(ProfilePath, true, "u1");
            }
            finally
            {
                // Removed in finally so the handler on the static event does not outlive this
                // test.
                Wizard.OnError -= onError;
            }
            w.Release();
            Assert.False(w.Valid);
            // The reported message must name the class of the record that failed.
            Assert.Contains("V0_NoSuchAction", error);
        }

        [Fact]
        public void LocalSettingsRoundTripThroughPlayerPrefs()
        {
            ProfileV0 saved = new ProfileV0 { Name = "u1" };
            saved.LoadFromLocal();
            saved.MusicVolume = 0.2f;
            saved.ControlType = "Accelerometer";
            saved.SaveToLocal();

            ProfileV0 loaded = new ProfileV0 { Name = "u1" };
            loaded.LoadFromLocal();
            Assert.Equal(0.2f, loaded.MusicVolume);
            Assert.Equal("Accelerometer", loaded.ControlType);
        }

        [Fact]
        public void RaceActionsComeBackFromTheirBytes()
        {
            GameAction[] recorded =
            {
                new SpawnCone { Time = 1.5f, Prefab = "ConeEasy", PositionX = 3f, PositionZ = -2f },
                new CollectCone { Time = 4.25f, UserId = 1, CarIndex = 2 },
                new Boost { Time = 5f, UserId = 1, CarIndex = 0 },
            };
            foreach (GameAction action in recorded)
            {
                // Each action must come back from its bytes as the same concrete type with the
                // same Time. The fields particular to one type are checked below for the cone and
                // the collect action.
                GameAction back = GameAction.FromBytes(action.ToBytes());
                Assert.IsType(action.GetType(), back);
                Assert.Equal(action.Time, back.Time);
            }
            SpawnCone cone = (SpawnCone)GameAction.FromBytes(recorded[0].ToBytes());
            Assert.Equal("ConeEasy", cone.Prefab);
            Assert.Equal(-2f, cone.PositionZ);
            CollectCone collect = (CollectCone)GameAction.FromBytes(recorded[1].ToBytes());
            Assert.Equal(2, collect.CarIndex);
        }
    }
}
