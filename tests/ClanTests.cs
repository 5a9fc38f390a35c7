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
        static string Dialog()
        {
            GameObject dialog = GameObject.Find("OKmessageButton");
            return dialog == null ? null : dialog.GetComponent<OkmessageButton>().message.text;
        }

        void FindAndJoin(ClanGui gui, string search)
        {
            Object.Destroy(GameObject.Find("OKmessageButton"));
            Click(gui.clanSearchButton);
            gui.searchGui.searchClanInput.text = search;
            Click(gui.searchGui.searchClanButton);
            ClanItemGui found = gui.searchGui.searchClansList.GetComponentInChildren<ClanItemGui>(true);
            Assert.True(RunUntil(() => found.gameObject.activeSelf && found.nameLabel.TextKey.StartsWith(search)));
            Click(found);
            Assert.True(RunUntil(() => gui.membersGui.gameObject.activeSelf && gui.membersGui.clanName.TextKey.StartsWith(search)));
            Click(gui.membersGui.clanJoinButton);
        }

        // The clan name follows the game's rule (GameRules.IsClanNameValid) on the server; a full clan is refused on the
        // device; an invitation-only clan refuses the player until a member invites it.
        [Fact]
        public void BadNameFullClanAndInvitationOnlyClanAreRefused()
        {
            Wizard bob = Player("bob", "Bob");
            Server.Store.CreateClan(bob.Profile.Name, "Rivals", "teamsymbol2", "", "1", 0);
            Server.Store.CreateClan("racer0", "Full", "teamsymbol1", "", "0", 0);
            for (int i = 1; i < 50; i++) Server.Store.JoinClan("racer" + i, 2);
            ClanGui gui = OpenClans();

            gui.createGui.clanNameInput.text = "R!";
            Click(gui.createGui.clanCreateButton);
            Assert.True(RunUntil(() => Dialog() != null));
            Assert.Equal("a clan name is 3 to 20 letters or digits", Dialog());
            Assert.Equal(2, ((JsonArray)Server.Store.GetClans(null)["clans"]).Count);

            FindAndJoin(gui, "Full");
            Assert.Equal("Clan is full.", Dialog());
            Assert.Equal(0, (int)Server.Store.MyClan(Me)["clan_id"]);

            FindAndJoin(gui, "Riv");
            Assert.True(RunUntil(() => Dialog() != null));
            Assert.Equal("this clan takes invited players only", Dialog());

            Server.Store.InviteToMyClan(bob.Profile.Name, Me);
            Click(gui.membersGui.clanJoinButton);
            Assert.True(RunUntil(() => gui.myClanId == 1));
            Assert.Equal(2, ((JsonArray)Server.Store.ViewClan(1)["members"]).Count);
        }
    }
}
