using System.Linq;
using System.Text.Json.Nodes;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ChatTests : SocialGame
    {
        ChatGui OpenChat()
        {
            ChatGui chat = Hud().chatGui.GetComponent<ChatGui>();
            PlayerLoop.Run(40);
            Click(chat.Slider);
            return chat;
        }

        static ChatBubble Bubble(ChatGui chat, string text)
        {
            // Returns null until the bubble is shown, so callers poll with RunUntil.
            return chat.Table.GetComponentsInChildren<ChatBubble>().FirstOrDefault(b => b.Message.text == text);
        }

        // In the garage's chat the player reads what another player posted, answers in the global chat, mutes and
        // reports that player, and writes to support; the server stand-in keeps the messages and posts.
        [Fact]
        public void GlobalMessagesMuteReportAndSupport()
        {
            Player("bob", "Bob");
            // The message is posted before the chat opens, so the chat's first fetch brings it.
            Server.Store.PostMessage("bob", "{\"Message\":\"anyone racing tonight?\"}");
            ChatGui chat = OpenChat();
            Assert.True(RunUntil(() => Bubble(chat, "anyone racing tonight?") != null));

            chat.UserInput.text = "me!";
            Click(chat.Send);
            Assert.True(RunUntil(() => Bubble(chat, "me!") != null));
            // The newest message comes first.
            JsonNode mine = Server.Store.GetMessage(Me, "{\"Global\":true}")["Messages"][0];
            Assert.Equal("me!", (string)mine["Message"]);

            ChatBubble bob = Bubble(chat, "anyone racing tonight?");
            Assert.Equal("Bob", bob.Name.text);
            Click(bob.UserInfo);
            Assert.True(chat.UserInfo.activeSelf);
            Click(chat.Mute);
            Assert.Contains("bob", Game.Profile.MutedFriends);
            Assert.Equal("UnMute", chat.MuteLabel.TextKey);
            // The mute also shows on Bob's bubble.
            Assert.Equal("chat/speaker_disable", bob.Image.File);

            Click(chat.ReportUser);
            Assert.Equal("Bob", Object.FindObjectOfType<ReportGui>().Title.text);

            Click(chat.Support);
            chat.UserInput.text = "my car did not arrive";
            Click(chat.Send);
            Assert.True(RunUntil(() => Bubble(chat, "my car did not arrive") != null));
            Assert.Equal("You", Bubble(chat, "my car did not arrive").Name.text);
            // Support messages are kept as posts, not as messages.
            Assert.Equal("my car did not arrive", (string)Server.Store.GetPosts(Me, "{}")["Posts"][0]["Message"]);
        }
        // Without a clan the clan chat asks to join one; without Facebook the friends' chat asks to log in; neither lets
        // the player send.
        [Fact]
        public void ClanAndFriendsChatsAskForAClanAndForFacebook()
        {
            ChatGui chat = OpenChat();
            Click(chat.Clan);
            Assert.Equal("Please join any clan!", chat.ErrorLabel.text);
            Assert.True(chat.JoinClan.gameObject.activeSelf);
            Assert.False(chat.Send.gameObject.activeSelf);

            Click(chat.Friends);
            Assert.Equal("Please Login with facebook", chat.ErrorLabel.text);
            Assert.False(chat.JoinClan.gameObject.activeSelf);
            Assert.False(chat.Send.gameObject.activeSelf);
        }

        ClanGui OpenClanChat()
        {
            Hud();
            ClanGui gui = Screen<ClanGui>("ClanGui");
            Assert.True(RunUntil(() => gui.GotMyClanFromServer));
            // The reply is kept so that the fresh one from the server can be told apart by
            // reference.
            Wizard.ViewClanReply loaded = gui.myClan;
            Click(gui.widget.viewClanTab);
            // the page opens on "My clan", which shows the clan afresh from the server
            Assert.True(RunUntil(() => gui.membersGui.viewClan != loaded));
            return gui;
        }

        static ChatItemGui Shown(UIDraggableRoot list, string text)
        {
            return list.GetComponentsInChildren<ChatItemGui>().FirstOrDefault(m => m.chatLabel.TextKey == text);
        }

        static int FromBob(ClanGui gui)
        {
            // Messages are counted by the player name "bob", not by the shown "Bob".
            return gui.chatGui.Messages.Count(m => m.Name == "bob");
        }

        // The clan chat: the player writes to the clan and mutes a member from the member's message; a muted member's
        // newest message alone is kept in the list, until the member is unmuted.
        [Fact]
        public void ClanChatWithAMutedMember()
        {
            Player("bob", "Bob");
            // The first clan in the store gets ID 1. "0" lets anyone join; "1" makes the clan
            // invitation-only, as the invitation test shows.
            Server.Store.CreateClan("bob", "Rivals", "teamsymbol2", "", "0", 0);
            Server.Store.JoinClan(Me, 1);
            Server.Store.PostMessage("bob", "{\"Message\":\"clan race at nine\",\"ToClan\":true}");
            Server.Store.PostMessage("bob", "{\"Message\":\"who is in?\",\"ToClan\":true}");
            ClanGui gui = OpenClanChat();
            Assert.True(RunUntil(() => FromBob(gui) == 2));

            gui.chatGui.chatText.text = "me";
            Click(gui.chatGui.chatSendButton);
            Assert.True(RunUntil(() => Shown(gui.chatGui.chatList, "me") != null));
            Assert.Equal(1, (int)Server.Store.GetMessage(Me, "{\"Clan\":true}")["Messages"][0]["ClanID"]);
            Assert.Empty((JsonArray)Server.Store.GetMessage(Me, "{\"Global\":true}")["Messages"]);

            Click(Shown(gui.chatGui.chatList, "who is in?").userInfoAction);
            Assert.True(gui.reportPopup.gameObject.activeSelf);
            Assert.Equal("Bob", gui.reportPopup.playerNameLabel.TextKey);
            Click(gui.reportPopup.muteButton);
            Assert.Contains("bob", Game.Profile.MutedFriends);
            // Muting keeps only Bob's newest message: 2 becomes 1.
            Assert.True(RunUntil(() => FromBob(gui) == 1));
            Assert.Equal("who is in?", gui.chatGui.Messages.First(m => m.Name == "bob").Message);

            Click(Shown(gui.chatGui.chatList, "who is in?").userInfoAction);
            Click(gui.reportPopup.muteButton);
            Assert.DoesNotContain("bob", Game.Profile.MutedFriends);
            Assert.True(RunUntil(() => FromBob(gui) == 2));
        }

        // The private chat: a gift the player offers a clan member from the member list reaches the member, who claims it;
        // both see it in their private chats.
        [Fact]
        public void PrivateOfferToAClanMemberIsClaimed()
        {
            Wizard bob = Player("bob", "Bob");
            Server.Store.CreateClan("bob", "Rivals", "teamsymbol2", "", "0", 0);
            Server.Store.JoinClan(Me, 1);
            ClanGui gui = OpenClanChat();
            ClanPlayerItemGui member = gui.membersGui.clanMembersList.GetComponentsInChildren<ClanPlayerItemGui>().First(m => m.nameLabel.TextKey == "Bob");
            Click(member);
            Click(gui.player_Popup.offerButton);
            Click(gui.player_Popup.offerGui.offerNosButton);
            // The offer takes one nitro at once: 100 - 1 = 99.
            Assert.Equal(99, Game.Profile.Nitro);
            // Sync sends the offer to the server before Bob reads it.
            Sync();

            JsonNode offer = Server.Store.GetMessage("bob", "{\"Private\":true}")["Messages"][0];
            Assert.Equal("Bob", (string)offer["Payload"]["RequestTo"]);
            Assert.True(bob.DefaultActionV0(new V0_RequestAccepted { RequestID = (int)offer["Payload"]["RequestId"], Accepted = true }));
            Sync(bob);
            // Bob's nitro goes from 100 to 101.
            Assert.Equal(101, bob.Profile.Nitro);

            // This sync brings the player the acceptance.
            Sync();
            Click(gui.clanGiftButton);
            Assert.True(RunUntil(() => gui.privateChatGui.Messages.Count == 1 && gui.privateChatGui.Messages[0].Payload.Accepted));
            Assert.Equal((int)Wizard.RequestState.Accepted, Game.Profile.Requests[0].State);
        }
        static string Dialog()
        {
            GameObject dialog = GameObject.Find("OKmessageButton");
            return dialog == null ? null : dialog.GetComponent<OkmessageButton>().message.text;
        }

        void InviteFromTheChat(ChatGui chat, string text)
        {
            // The old dialog is removed, so Dialog() waits for the new one.
            Object.Destroy(GameObject.Find("OKmessageButton"));
            Click(Bubble(chat, text).UserInfo);
            // the user info asks the server for the player's clan first
            System.DateTime asked = System.DateTime.UtcNow.AddSeconds(1);
            RunUntil(() => System.DateTime.UtcNow > asked);
            Click(chat.AddToClan);
            Assert.True(RunUntil(() => Dialog() != null));
        }

        // Inviting a player from the chat needs a clan; the player's invitation lets the other into an invitation-only clan.
        [Fact]
        public void InvitationToTheClanFromTheChat()
        {
            Player("bob", "Bob");
            Server.Store.PostMessage("bob", "{\"Message\":\"looking for a clan\"}");
            ChatGui chat = OpenChat();
            Assert.True(RunUntil(() => Bubble(chat, "looking for a clan") != null));
            InviteFromTheChat(chat, "looking for a clan");
            Assert.Equal("Please join a Clan", Dialog());

            Server.Store.CreateClan(Me, "Racers", "teamsymbol1", "", "1", 0);
            // Before any invitation, a direct join is refused.
            Assert.Equal("this clan takes invited players only", (string)Server.Store.JoinClan("bob", 1)["error"]);
            InviteFromTheChat(chat, "looking for a clan");
            Assert.Equal("Invitation to join the clan is sent.", Dialog());
            // After the invitation the same join passes.
            Assert.Null(Server.Store.JoinClan("bob", 1)["error"]);
        }
    }
}
