using System;
using System.IO;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MarketTests : Engine
    {
        static byte[] Blob(object sheet)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                TelvabexSerializer.serialize(stream, sheet);
                return stream.ToArray();
            }
        }

        // A market as the server's tool makes it (V0_MarketDB), from the built-in sheet with the FJ Cruiser at 2500.
        byte[] ServerMarket(ProfileV0 profile)
        {
            // Only the FJ Cruiser's price changes, from 3000 to 2500, so the server's market can
            // be told apart from the built-in one.
            string sheet = ((TextAsset)Resources.Load("Market/market", typeof(TextAsset))).text
                .Replace(",FJCruiser,FJ Cruiser,A tough starter,1,10,3000,", ",FJCruiser,FJ Cruiser,A tough starter,1,10,2500,");
            string path = Path.Combine(DataPath, "server_market.sqlite");
            Assert.True(V0_MarketDB.ImportMarketToSqlite(path, 2, sheet, Blob(profile.MarketPlace.EventsSheet), Blob(profile.Achievements.achievements)));
            return File.ReadAllBytes(path);
        }

        static Wizard Boot()
        {
            return StartInGarage();
        }

        [Fact]
        public void MarketTheServerOffersIsDownloadedWithTheSyncAndKeptAfterARestart()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                Config.ProfileServerUrl = null;
                try
                {
                    Wizard w = Boot();
                    Assert.Equal(0, w.MarketPlace.ID);
                    Assert.Equal(3000, w.MarketPlace.GetItem("FJCruiser").Price);

                    server.Store.OfferMarket(w.Profile.Name, 7, ServerMarket(w.Profile));
                    WizardManager.DoSync();
                    // The wait ends only when the sync lock is released (-1) and market 7 is
                    // active.
                    Assert.True(RunUntil(() => w.LastDiffRevisionLock == -1 && w.MarketPlace.ID == 7));
                    Assert.True(File.Exists(Path.Combine(DataPath, "markets", "7.sql")));
                    Assert.Equal(2500, w.MarketPlace.GetItem("FJCruiser").Price);

                    // Quitting and starting a new process stands for a restart, so Boot must read
                    // market 7 from storage.
                    Application.Quit();
                    NewProcess();
                    w = Boot();
                    Assert.Equal(7, w.MarketPlace.ID);
                    Assert.Equal(2500, w.MarketPlace.GetItem("FJCruiser").Price);
                }
                finally
                {
                    // Both settings are cleared even if an assertion fails, so later tests do not
                    // reach this server.
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                    Config.ProfileServerUrl = null;
                }
            }
        }

        [Fact]
        public void MarketNumberZeroIsRefused()
        {
            Wizard w = Boot();
            int revision = w.Profile.LastRevision;
            // Zero is refused with an error message, and the unchanged revision shows that nothing
            // was recorded in the profile.
            Assert.False(w.SetMarket(0));
            Assert.Equal("Wrong market number", w.LastError);
            Assert.Equal(0, w.MarketPlace.ID);
            Assert.Equal(revision, w.Profile.LastRevision);
        }
    }
}
