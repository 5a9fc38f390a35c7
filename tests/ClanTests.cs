using System.Linq;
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
            // A clan ID of 0 or less means no clan, so there is no clan to wait for.
            Assert.True(RunUntil(() => gui.GotMyClanIdFromServer && (gui.myClanId <= 0 || gui.GotMyClanFromServer)));
            Click(gui.widget.viewClanTab);
            PlayerLoop.Step();
            return gui;
        }

        // From the garage's clan widget the player creates a clan and sees it with its members (a new member on the
        // next tap of "My clan") and among the top clans, and leaves it; the server stand-in holds the clan and its members.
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

            Assert.True(RunUntil(() => gui.membersGui.gameObject.activeSelf));
            Assert.False(gui.createGui.gameObject.activeSelf);
            Assert.Equal("Racers", gui.membersGui.clanName.TextKey);
            // A clan holds at most 50 members.
            Assert.Equal("1/50", gui.membersGui.clanMembersCount.TextKey);
            Assert.True(gui.membersGui.clanLeaveButton.gameObject.activeSelf);
            Assert.False(gui.membersGui.clanBackButton.gameObject.activeSelf);

            Player("bob", "Bob");
            Server.Store.JoinClan("bob", gui.myClanId);
            Click(gui.myClanButton);
            Assert.True(RunUntil(() => gui.membersGui.clanMembersCount.TextKey == "2/50"));

            Click(gui.clanLeaderboardButton);
            Assert.True(RunUntil(() => gui.topClansList.Items.Count == 1));
            ClanItemGui top = gui.topClansList.GetComponentInChildren<ClanItemGui>();
            Assert.Equal("Racers", top.nameLabel.TextKey);

            Click(gui.myClanButton);
            Click(gui.membersGui.clanLeaveButton);
            // After leaving, the device holds -1 and the server holds 0.
            Assert.True(RunUntil(() => gui.myClanId == -1));
            Assert.Equal(0, (int)Server.Store.MyClan(Me)["clan_id"]);
            // Bob stays on as the only member.
            Assert.Equal("bob", (string)Server.Store.ViewClan(1)["members"][0]["name"]);
        }
        static string Dialog()
        {
            GameObject dialog = GameObject.Find("OKmessageButton");
            return dialog == null ? null : dialog.GetComponent<OkmessageButton>().message.text;
        }

        void FindAndJoin(ClanGui gui, string search)
        {
            // The old dialog is removed, so Dialog() reads the next one.
            Object.Destroy(GameObject.Find("OKmessageButton"));
            Click(gui.clanSearchButton);
            gui.searchGui.searchClanInput.text = search;
            Click(gui.searchGui.searchClanButton);
            // Inactive items are searched too, because the item exists before the results come in.
            // StartsWith also covers a partial search such as "Riv".
            ClanItemGui found = gui.searchGui.searchClansList.GetComponentInChildren<ClanItemGui>(true);
            Assert.True(RunUntil(() => found.gameObject.activeSelf && found.nameLabel.TextKey.StartsWith(search)));
            Click(found);
            Assert.True(RunUntil(() => gui.membersGui.gameObject.activeSelf && gui.membersGui.clanName.TextKey.StartsWith(search)));
            Click(gui.membersGui.clanJoinButton);
        }

        // The clan name follows the game's rule (GameRules.IsClanNameValid) on the server; a full clan is refused on the
        // device (and "back" returns to the search); an invitation-only clan refuses the player until a member invites it.
        [Fact]
        public void BadNameFullClanAndInvitationOnlyClanAreRefused()
        {
            Wizard bob = Player("bob", "Bob");
            Server.Store.CreateClan(bob.Profile.Name, "Rivals", "teamsymbol2", "", "1", 0);
            Server.Store.CreateClan("racer0", "Full", "teamsymbol1", "", "0", 0);
            // Rivals is clan 1 and Full is clan 2. racer0 and racer1 to racer49 make 50 members,
            // the cap.
            for (int i = 1; i < 50; i++) Server.Store.JoinClan("racer" + i, 2);
            ClanGui gui = OpenClans();

            // "R!" has 2 characters and one of them is not a letter.
            gui.createGui.clanNameInput.text = "R!";
            Click(gui.createGui.clanCreateButton);
            Assert.True(RunUntil(() => Dialog() != null));
            Assert.Equal("a clan name is 3 to 20 letters or digits", Dialog());
            // Still 2 clans: nothing was created.
            Assert.Equal(2, ((JsonArray)Server.Store.GetClans(null)["clans"]).Count);

            FindAndJoin(gui, "Full");
            Assert.Equal("Clan is full.", Dialog());
            // The device refuses the join, so the server holds no clan for the player.
            Assert.Equal(0, (int)Server.Store.MyClan(Me)["clan_id"]);
            Assert.True(gui.membersGui.clanBackButton.gameObject.activeSelf);
            Click(gui.membersGui.clanBackButton);
            Assert.True(gui.searchGui.gameObject.activeSelf);

            FindAndJoin(gui, "Riv");
            Assert.True(RunUntil(() => Dialog() != null));
            Assert.Equal("this clan takes invited players only", Dialog());

            // Once the player is invited, the same join button succeeds.
            Server.Store.InviteToMyClan(bob.Profile.Name, Me);
            Click(gui.membersGui.clanJoinButton);
            Assert.True(RunUntil(() => gui.myClanId == 1));
            // The two members are Bob and the player.
            Assert.Equal(2, ((JsonArray)Server.Store.ViewClan(1)["members"]).Count);
        }
        static ChatItemGui Message(UIDraggableRoot list, System.Func<ChatItemGui, bool> match)
        {
            return InList(list, match);
        }

        Wizard InClanWithBob()
        {
            Wizard bob = Player("bob", "Bob");
            Server.Store.CreateClan(bob.Profile.Name, "Rivals", "teamsymbol2", "", "0", 0);
            Server.Store.JoinClan(Me, 1);
            return bob;
        }

        // Clan gifts: the player offers fuel to the clan and asks it for fuel (V0_Request, through the next sync) and
        // claims the fuel a member offered from the clan chat; the server applies the offer to the player
        // (V0_RequestApply) and tells the member (V0_RequestState).
        [Fact]
        public void FuelOfferedAndAskedInTheClanAndAMembersOfferClaimed()
        {
            Wizard bob = InClanWithBob();
            // One fuel is offered to clan 1 for two hours. Bob's sync posts the offer.
            Assert.True(WizardExtender.OfferClanGift(bob, 1, new Wizard.Gift { Fuel = 1 }, System.DateTime.UtcNow.AddHours(2)));
            Sync(bob);
            ClanGui gui = OpenClans();

            Click(gui.chatGui.offerButton);
            Click(gui.clanOfferPopup.offerFuelButton);
            Click(gui.chatGui.requestButton);
            Click(gui.clanRequestPopup.requestFuelButton);
            // The player's offer takes a fuel at once: 10 - 1 = 9. Claiming Bob's fuel brings it
            // back to 10.
            Assert.Equal(9, Game.Profile.Fuel);

            ChatItemGui offer = null;
            // Only another member's offer shows a claim button; the player's own show a cancel
            // button.
            Assert.True(RunUntil(() => (offer = Message(gui.chatGui.chatList, m => m.claimButton.gameObject.activeSelf)) != null));
            Assert.Equal("Bob", offer.nameLabel.TextKey);
            Click(offer.claimButton);
            Sync();
            Assert.Equal(10, Game.Profile.Fuel);

            Sync(bob);
            Assert.Equal((int)Wizard.RequestState.Accepted, bob.Profile.Requests[0].State);
            JsonArray clanChat = (JsonArray)Server.Store.GetMessage(bob.Profile.Name, "{\"Clan\":true}")["Messages"];
            // Newest first: the player's request, the player's offer, then Bob's offer.
            Assert.Equal(new[] { (int)Wizard.RequestType.RequestClanGift, (int)Wizard.RequestType.OfferClanGift, (int)Wizard.RequestType.OfferClanGift },
                System.Linq.Enumerable.Select(clanChat, m => (int)m["Payload"]["RequestType"]));
        }
        // An offer to the clan canceled before anyone claims it comes back (V0_RequestState from the server); an offer of
        // fuel the player does not have is refused on the device.
        [Fact]
        public void CanceledOfferComesBackAndFuelNotHeldCannotBeOffered()
        {
            InClanWithBob();
            ClanGui gui = OpenClans();
            // a car is offered as a gift or for rent, or not at all
            Click(gui.chatGui.offerButton);
            Click(gui.clanOfferPopup.offerCarButton);
            GameObject how = GameObject.Find("OfferMessage(Clone)");
            Assert.Equal("Rent this to your clan team", utiles.findChildByName<UILabelDynamic>(how, "message2").TextKey);
            // Button3 neither gifts nor rents; it closes the question.
            Click(utiles.findChildByName<Action>(how, "Button3"));
            Assert.Null(GameObject.Find("OfferMessage(Clone)"));
            Assert.False(gui.clanOfferPopup.gameObject.activeSelf);

            Click(gui.chatGui.offerButton);
            Click(gui.clanOfferPopup.offerNosButton);
            // Offering nitro takes one at once, and cancelling gives it back: 99, then 100.
            Assert.Equal(99, Game.Profile.Nitro);
            Sync();

            ChatItemGui mine = null;
            Assert.True(RunUntil(() => (mine = Message(gui.chatGui.chatList, m => m.cancelButton.gameObject.activeSelf)) != null));
            Click(mine.cancelButton);
            Sync();
            Assert.Equal(100, Game.Profile.Nitro);
            Assert.Equal((int)Wizard.RequestState.Canceled, Game.Profile.Requests[0].State);

            Assert.True(Game.SetFuel(0));
            Click(gui.chatGui.offerButton);
            Click(gui.clanOfferPopup.offerFuelButton);
            Assert.Equal("You don't have enough fuel", Dialog());
            // The refused fuel offer adds no request; only the cancelled nitro offer remains.
            Assert.Single(Game.Profile.Requests);
        }

        /// <summary>Chat, offer, car, then "Gift it" (Button1) or "Rent it" (Button2).</summary>
        static void OfferCar(ClanGui gui, string how)
        {
            Click(gui.chatGui.offerButton);
            Click(gui.clanOfferPopup.offerCarButton);
            Click(utiles.findChildByName<Action>(GameObject.Find("OfferMessage(Clone)"), how));
        }

        /// <summary>The member claims the newest offer of the clan chat, as its claim button does, and syncs twice.</summary>
        void ClaimNewestOffer(Wizard member)
        {
            // The player syncs first so its offer is on the server. The member then needs two
            // syncs before the claimed item is in its garage.
            Sync();
            JsonArray chat = (JsonArray)Server.Store.GetMessage(member.Profile.Name, "{\"Clan\":true}")["Messages"];
            Assert.True(WizardExtender.RequestAccepted(member, (int)chat[0]["Payload"]["RequestId"], true));
            Sync(member);
            Sync(member);
        }

        // Clan cars: "Gift it" lists the cars kept to gift and "add" buys one for gold; "Rent it" lists the garage's cars.
        // A member claims both offers: the gift becomes its car, the rented car is lent to it for a gem (V0_RequestApply),
        // and the player's own car stays in its garage, rented out.
        [Fact]
        public void CarsGiftedAndRentedToTheClanAreClaimedByAMember()
        {
            Wizard bob = InClanWithBob();
            // Renting costs the member its single gem.
            Assert.True(bob.SetGems(1));
            // The 20 gold buys the gift car and the 6000 buys the Mustang.
            Assert.True(Game.SetGems(20));
            Assert.True(Game.SetMoney(6000));
            Assert.True(Game.BuyItem(Game.Profile.MarketPlace.GetItem("Mustang"), false));
            ClanGui gui = OpenClans();

            OfferCar(gui, "Button1");
            // No cars are kept for gifting yet.
            Assert.Null(gui.offerCar.carsList.GetComponentInChildren<ClanProfileCarGui>());
            Click(gui.offerCar.addButton);
            GiftingCarItem toBuy = gui.buyGiftingCar.carssList.GetComponentInChildren<GiftingCarItem>();
            Assert.Equal("Police Camaro", toBuy.name.TextKey);
            Click(toBuy);
            Click(((messageTowButtons)Object.FindObjectOfType(typeof(messageTowButtons))).button1); // "OK"
            Click(gui.offerCar.carsList.GetComponentInChildren<ClanProfileCarGui>());
            // The gift car leaves GiftingCars once it is offered.
            Assert.Empty(Game.Profile.Garage.GiftingCars);
            ClaimNewestOffer(bob);
            Assert.Equal("Police_Camaro", bob.Profile.Garage.Cars[0].Key);

            OfferCar(gui, "Button2");
            ClanProfileCarGui mine = gui.offerCar.carsList.GetComponentInChildren<ClanProfileCarGui>();
            Assert.Equal("Mustang", mine.name.TextKey);
            Click(mine);
            ClaimNewestOffer(bob);
            // Bob's Cars[0] is the gifted Police_Camaro, so the rented car is at index 1.
            Assert.Equal("Mustang", bob.Profile.Garage.Cars[1].Key);
            Assert.Equal("Mustang", bob.Profile.Garage.RentedCars[0].Key);
            Assert.Equal(0, bob.Profile.Gems);

            Sync();
            Assert.All(Game.Profile.Requests, r => Assert.Equal((int)Wizard.RequestState.Accepted, r.State));
            // The player's Mustang stays in its garage, marked as rented.
            Assert.True(Game.Profile.Garage.Cars[0].IsRented());
        }

        // Clan drivers: the chat's offer of a driver lists the garage's drivers, and the one tapped is rented to the clan; a
        // member who claims it gets a driver of its category and level for gems (V0_RequestApply), and the player's is rented out.
        [Fact]
        public void DriverRentedToTheClanIsClaimedByAMember()
        {
            Wizard bob = InClanWithBob();
            Assert.True(bob.SetGems(1));
            ClanGui gui = OpenClans();

            Click(gui.chatGui.offerButton);
            Click(gui.clanOfferPopup.offerDriverButton);
            ClanProfileDriverGui mine = gui.offerDriver.driversList.GetComponentInChildren<ClanProfileDriverGui>();
            Assert.Equal("Sniper_1", mine.driver.key);
            Click(mine);
            Assert.False(gui.offerDriver.gameObject.activeSelf);
            ClaimNewestOffer(bob);
            Assert.Equal("Sniper_1", bob.Profile.Garage.RentedDrivers[0].key);
            // The rented driver is also among Bob's drivers.
            Assert.Contains(bob.Profile.Garage.RentedDrivers[0], bob.Profile.Garage.Drivers.Cast<DriverItemV0>());
            Assert.Equal(0, bob.Profile.Gems);

            Sync();
            Assert.Equal((int)Wizard.RequestState.Accepted, Game.Profile.Requests[0].State);
            // Drivers[0] is the starting driver, Sniper_1, that was offered.
            Assert.True(Game.Profile.Garage.Drivers[0].IsRented());
        }

        // Asking the clan for a driver lists the market's drivers; a member sends one of its own for the request (as the
        // chat's send does: a private rent), and the player claims it from the gifts tab for a gem.
        [Fact]
        public void DriverAskedOfTheClanIsSentByAMemberAndClaimed()
        {
            Wizard bob = InClanWithBob();
            Assert.True(Game.SetGems(1));
            ClanGui gui = OpenClans();

            Click(gui.chatGui.requestButton);
            Click(gui.clanRequestPopup.requestDriverButton);
            ClanProfileDriverGui asked = gui.offerDriver.driversList.GetComponentInChildren<ClanProfileDriverGui>();
            Assert.Equal("Sniper_1", asked.driver.key);
            Click(asked);
            Sync();
            JsonObject request = (JsonObject)Server.Store.GetMessage(bob.Profile.Name, "{\"Clan\":true}")["Messages"][0];
            Assert.Equal((int)Wizard.RequestType.RequestClanRent, (int)request["Payload"]["RequestType"]);
            Assert.Equal("Sniper_1", (string)request["Payload"]["Rent"]["Driver"]["Key"]);
            Assert.True(WizardExtender.RequestAccepted(bob, (int)request["Payload"]["RequestId"], true));
            // Bob's own Drivers[0] is rented privately to the player for two hours.
            Assert.True(WizardExtender.OfferPrivateRent(bob, Me, new Wizard.Rent { Driver = bob.Profile.Garage.Drivers[0].GetSnapshot() }, System.DateTime.UtcNow.AddHours(2)));
            Sync(bob);
            Sync();

            Click(gui.clanGiftButton);
            ChatItemGui sent = null;
            Assert.True(RunUntil(() => (sent = Message(gui.privateChatGui.chatList, m => m.goldClaimButton.gameObject.activeSelf)) != null));
            Click(sent.goldClaimButton);
            // One sync sends the claim; the driver is in the garage only after the second.
            Sync();
            Sync();
            Assert.Equal("Sniper_1", Game.Profile.Garage.RentedDrivers[0].key);
            Assert.Equal(0, Game.Profile.Gems);
        }

        // The clan season's reward the server gives (V0_ClanReward) is shown on the clan leaderboard and claimed once.
        [Fact]
        public void ClanSeasonRewardIsClaimedOnce()
        {
            ClanGui gui = OpenClans();
            Server.Store.Give(Me, "V0_ClanReward", "{\"Nos\":5,\"Message\":\"Rivals: second of the season\"}");
            Sync();
            Assert.True(gui.leaderBoardGui.claimObject.activeSelf);
            // The label counts the rewards not yet claimed.
            Assert.Equal("1", gui.clanLeaderboardNotificationLabel.TextKey);

            Click(gui.clanLeaderboardButton);
            Click(gui.leaderBoardGui.claimButton);
            // 100 + 5 = 105, and the unclaimed reward returns to 0.
            Assert.Equal(105, Game.Profile.Nitro);
            Assert.Equal(0, Game.Profile.ClanRewardNitro);
            Assert.False(gui.leaderBoardGui.claimObject.activeSelf);
            Assert.False(gui.clanLeaderboardNotification.activeSelf);
            // Another sync does not give the reward again.
            Sync();
            Assert.Equal(105, Game.Profile.Nitro);
        }
        static ProfileGui_ClanMenuItem Listed(Transform panel, string clan)
        {
            // The match is on the label's text, and FirstOrDefault stays null until the clan is
            // listed.
            return panel.GetComponentsInChildren<ProfileGui_ClanMenuItem>().FirstOrDefault(i => utiles.findChildByName<UILabel>(i.gameObject, "Label").text == clan);
        }

        // The chat's "join a clan" leads to the profile screen's clans: the player finds a clan, joins it, leaves it, and
        // sees it among the top clans.
        [Fact]
        public void ClanJoinedAndLeftFromTheProfileScreen()
        {
            Player("bob", "Bob");
            Server.Store.CreateClan("bob", "Rivals", "teamsymbol2", "", "0", 0);
            ChatGui chat = Hud().chatGui.GetComponent<ChatGui>();
            PlayerLoop.Run(40);
            Click(chat.Slider);
            Click(chat.Clan);
            Click(chat.JoinClan);
            ProfileGui_ClanTab clans = Object.FindObjectOfType<ProfileGui>().GetComponentInChildren<ProfileGui_ClanTab>();
            Assert.True(RunUntil(() => clans.createPanel.gameObject.activeSelf));

            Click(utiles.findChildByName<Action>(clans.gameObject, "SearchClanTabButton"));
            Assert.True(RunUntil(() => Listed(clans.searchPanel, "Rivals") != null));
            Click(Listed(clans.searchPanel, "Rivals"));
            Assert.True(RunUntil(() => clans.clanPanel.gameObject.activeSelf));
            Action button = utiles.findChildByName<Action>(clans.clanPanel.gameObject, "LeaveBtn");
            // The same button joins and leaves; its label tells which.
            Assert.Equal("JOIN", button.GetComponentInChildren<UILabel>().text);
            Click(button);
            Assert.True(RunUntil(() => button.GetComponentInChildren<UILabel>().text == "LEAVE"));
            Assert.Equal(1, (int)Server.Store.MyClan(Me)["clan_id"]);

            Click(button);
            Assert.True(RunUntil(() => clans.createPanel.gameObject.activeSelf));
            Assert.Equal(0, (int)Server.Store.MyClan(Me)["clan_id"]);

            Click(utiles.findChildByName<Action>(clans.gameObject, "TopClansTabButton"));
            Assert.True(RunUntil(() => Listed(clans.topPanel, "Rivals") != null));
        }
    }
}
