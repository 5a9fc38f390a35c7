using System;
using System.Text.Json.Nodes;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShieldTests : Engine
    {
        // The garage with its HUD, the market's shields opened from the top menu's add-shield button.
        static Wizard Garage()
        {
            Wizard w = StartInGarage();
            GameObject hud = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            PlayerLoop.Step();
            hud.transform.Find("topMenu/addShield").SendMessage("OnClick");
            return w;
        }

        static ShieldItemBehav Card(string key)
        {
            return TelvabexGUI.MainGui.Market.transform.Find("ShieldPanel/" + key).GetComponent<ShieldItemBehav>();
        }

        // A shield's card of the market, its buy button clicked; the answer is an OK message.
        static string Buy(string key)
        {
            // An OK message left by an earlier buy would end the wait at once. DestroyImmediate
            // removes it now, since Destroy would wait for the end of the frame.
            GameObject message = GameObject.Find("OKmessageButton");
            if (message != null) UnityEngine.Object.DestroyImmediate(message);
            Card(key).buy.OnClick();
            Assert.True(RunUntil(() => GameObject.Find("OKmessageButton") != null));
            return GameObject.Find("OKmessageButton").GetComponent<OkmessageButton>().titleLabel.text;
        }

        // A one-day shield bought with gold from its card keeps attackers off for a day; the purchase is synced to
        // the server at once.
        [Fact]
        public void AShieldBoughtWithGoldProtectsForADayAndReachesTheServer()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                Config.ProfileServerUrl = null;
                try
                {
                    Wizard w = Garage();
                    Assert.True(w.SetGems(120));
                    DateTime bought = DateTime.UtcNow;
                    Assert.Equal("Congratz! You're \nShielded now", Buy("Shield_01"));
                    // 120 less 100 for Shield_01.
                    Assert.Equal(20, w.Profile.Gems);
                    // The expiry must lie between one day after the click and one day after the
                    // answer.
                    Assert.InRange(w.Profile.ShieldExpireAt, bought.AddDays(1), DateTime.UtcNow.AddDays(1));
                    JsonArray held = server.Store.Actions(w.Profile.Name);
                    // Found without an explicit DoSync, so the purchase is sent as soon as it is
                    // made.
                    Assert.Contains(held, a => (string)a["type"] == "V0_BuyShield");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                    Config.ProfileServerUrl = null;
                }
            }
        }

        // A shield type cannot be bought again within its cool-down; another type adds its days to the running shield,
        // and once the cool-down is over the first can be bought again. Offline, the shield is kept and the player told.
        [Fact]
        public void EachShieldHasItsCoolDownAndShieldsAddUp()
        {
            Wizard w = Garage();
            Assert.True(w.SetGems(500));
            // Offline, the purchase still goes through and only the message differs: 500 less 100
            // leaves 400.
            Assert.Equal("No Internet!", Buy("Shield_01"));
            DateTime expiry = w.Profile.ShieldExpireAt;

            // Within its cool-down, Shield_01 is neither charged nor extended.
            Assert.Equal("Buy Failed!", Buy("Shield_01"));
            Assert.Equal(expiry, w.Profile.ShieldExpireAt);
            Assert.Equal(400, w.Profile.Gems);

            Assert.Equal("No Internet!", Buy("Shield_02"));
            // Shield_02 costs 150 (400 less 250) and adds its 2 days to the running expiry.
            Assert.Equal(expiry.AddDays(2), w.Profile.ShieldExpireAt);
            Assert.Equal(250, w.Profile.Gems);

            // Moving the creation date six days back ends Shield_01's cool-down. Its day then adds
            // on, giving expiry plus 3.
            w.Profile.OneDayShield.CreationDate = DateTime.UtcNow.AddDays(-6);
            Assert.Equal("No Internet!", Buy("Shield_01"));
            Assert.Equal(expiry.AddDays(3), w.Profile.ShieldExpireAt);
        }

        [Fact]
        public void TooLittleGoldBuysNoShield()
        {
            Wizard w = Garage();
            // One gem short of Shield_01's 100.
            Assert.True(w.SetGems(99));
            Card("Shield_01").buy.OnClick();
            // Two frames let the two-button message appear.
            PlayerLoop.Run(2);
            Assert.NotNull(GameObject.Find("messageTowButtons"));
            Assert.Equal(DateTime.MinValue, w.Profile.ShieldExpireAt);
            Assert.Equal(99, w.Profile.Gems);
        }
    }
}
