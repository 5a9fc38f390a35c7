using System;
using System.Collections.Generic;
using System.IO;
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

        // A market as the server's tool makes it (V0_MarketDB, from the built-in sheet with the FJ Cruiser at 2500),
        // where WizardManager writes the markets it downloads.
        static void DownloadedMarket(int id, ProfileV0 profile)
        {
            string sheet = ((TextAsset)Resources.Load("Market/market", typeof(TextAsset))).text
                .Replace(",FJCruiser,FJ Cruiser,A tough starter,1,10,3000,", ",FJCruiser,FJ Cruiser,A tough starter,1,10,2500,");
            Assert.True(V0_MarketDB.ImportMarketToSqlite(Manager.Instance.marketPath + id + ".sql", 2, sheet,
                Blob(profile.MarketPlace.EventsSheet), Blob(profile.Achievements.achievements)));
        }

        // The server's diff naming the market, applied as WizardManager applies a sync reply.
        static string ServerSetsMarket(Wizard w, int id)
        {
            int n = w.Profile.LastRevision;
            Wizard.Diff.Action action = new Wizard.Diff.Action { id = n + 1, type = "V0_SetMarket", data = "{\"MarketID\":" + id + "}", version = 1, stamp = DateTime.UtcNow.ToOADate() };
            w.ApplyDiff(new Wizard.Diff { name = w.Profile.Name, revision = n, actions = new[] { action } }, true);
            return w.LastError;
        }

        static Wizard Boot()
        {
            Program.LoadFirstScene();
            Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
            return WizardManager.Current;
        }

        [Fact]
        public void DownloadedMarketReplacesTheBuiltInOneAndIsKeptAfterARestart()
        {
            Wizard w = Boot();
            Assert.Equal(0, w.MarketPlace.ID);
            Assert.Equal(3000, w.MarketPlace.GetItem("FJCruiser").Price);

            DownloadedMarket(7, w.Profile);
            Assert.Null(ServerSetsMarket(w, 7));
            Assert.Equal(7, w.MarketPlace.ID);
            Assert.Equal(2500, w.MarketPlace.GetItem("FJCruiser").Price);
            Assert.True(w.SetMoney(2500));
            Assert.True(w.BuyItem(w.MarketPlace.GetItem("FJCruiser"), false));

            Application.Quit();
            NewProcess();
            w = Boot();
            Assert.Equal(7, w.MarketPlace.ID);
            Assert.Equal(0, w.Profile.Money);
            Assert.Equal("FJCruiser", w.Profile.Garage.Cars[0].Key);
        }

        [Fact]
        public void MarketNumberZeroIsRefused()
        {
            Wizard w = Boot();
            int revision = w.Profile.LastRevision;
            Assert.Contains("Wrong market number", ServerSetsMarket(w, 0));
            Assert.False(w.SetMarket(-1));
            Assert.Equal(0, w.MarketPlace.ID);
            Assert.Equal(revision, w.Profile.LastRevision);
        }
    }
}
