using System.Text.Json.Nodes;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ClanTests : SocialGame
    {
        ClanGui OpenClans()
        {
            Hud();
            ClanGui gui = Screen<ClanGui>("ClanGui");
            Assert.True(RunUntil(() => gui.GotMyClanIdFromServer));
            Click(gui.widget.viewClanTab);
            PlayerLoop.Step();
            return gui;
        }

        // J24: from the garage's clan widget the player creates a clan, sees it with its members and among the top clans,
        // and leaves it; the server stand-in holds the clan while the player is in it.
        [Fact]
        public void ClanIsCreatedShownAmongTheTopAndLeft()
        {
            ClanGui gui = OpenClans();
            Assert.True(gui.page.activeSelf);
            Assert.True(gui.createGui.gameObject.activeSelf);

            gui.createGui.clanNameInput.text = "Racers";
            Click(gui.createGui.clanCreateButton);
            Assert.True(RunUntil(() => gui.GotMyClanFromServer));
            JsonObject clan = Server.Store.ViewClan(gui.myClanId);
            Assert.Equal("Racers", (string)clan["name"]);
            Assert.Equal(Me, (string)clan["leader"]);

            Click(gui.myClanButton);
            Assert.True(gui.membersGui.gameObject.activeSelf);
            Assert.Equal("Racers", gui.membersGui.clanName.TextKey);
            Assert.Equal("1/50", gui.membersGui.clanMembersCount.TextKey);
            Assert.True(gui.membersGui.clanLeaveButton.gameObject.activeSelf);

            Click(gui.clanLeaderboardButton);
            Assert.True(RunUntil(() => gui.topClansList.Items.Count == 1));
            ClanItemGui top = gui.topClansList.GetComponentInChildren<ClanItemGui>();
            Assert.Equal("Racers", top.nameLabel.TextKey);

            Click(gui.myClanButton);
            Click(gui.membersGui.clanLeaveButton);
            Assert.True(RunUntil(() => gui.myClanId == -1));
            Assert.Equal(0, (int)Server.Store.MyClan(Me)["clan_id"]);
            Assert.Empty((JsonArray)Server.Store.GetClans(null)["clans"]);
        }
    }
}
