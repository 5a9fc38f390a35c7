using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NitroTests : Engine
    {
        static Wizard Garage()
        {
            return StartInGarage();
        }

        static void Click(GameObject root, string path)
        {
            root.transform.Find(path).gameObject.SendMessage("OnClick");
            PlayerLoop.Step();
        }

        // NOS bought on the team screen (NitroCountEveryBuy = 5 for NitroPrice = 1 gold), and the daily reward's
        // NOS claimed (3 days in a row: 6), as the screen that shows the reward sets it up.
        [Fact]
        public void NosIsBoughtOnTheTeamScreenAndGivenDaily()
        {
            Wizard w = Garage();
            Assert.True(w.SetGems(3));
            TeamVSTeam team = TeamVSTeam.Create();
            PlayerLoop.Step();
            Click(team.gameObject, "nitro");
            // From 100 NOS, one buy adds 5 for 1 gold: 105 NOS, and gems go from 3 to 2.
            Assert.Equal(105, w.Profile.Nitro);
            Assert.Equal(2, w.Profile.Gems);
            Assert.Equal("x105", team.transform.Find("nitro/label").GetComponent<UILabel>().text);

            GameObject daily = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("DailyReward"));
            // Three days in a row give 6, so 105 + 6 = 111.
            daily.SendMessage("SetupReward", 3);
            PlayerLoop.Step();
            Click(daily, "claim");
            Assert.Equal(111, w.Profile.Nitro);
            Assert.True(DateTime.UtcNow - w.Profile.LastDailyRewardGivenAt < TimeSpan.FromMinutes(1));
            // Unity's == reports a destroyed object as null: claiming closes the dialog.
            Assert.True(daily == null);
        }

        // NOS costs its price in gold: without it the team screen offers gold instead, and the verb refuses.
        [Fact]
        public void NosNeedsTheGoldOfItsPrice()
        {
            Wizard w = Garage();
            TeamVSTeam team = TeamVSTeam.Create();
            PlayerLoop.Step();
            Click(team.gameObject, "nitro");
            Assert.Equal(100, w.Profile.Nitro);
            // With no gold, the offer of gold appears and the NOS stays at 100.
            Assert.NotNull(GameObject.Find("messageTowButtons"));

            Assert.True(w.SetGems(3));
            Assert.False(w.BuyNitro(1, DateTime.UtcNow, 5));
            Assert.Equal(100, w.Profile.Nitro);
            Assert.Equal(3, w.Profile.Gems);
        }
    }
}
