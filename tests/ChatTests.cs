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
            ChatGui chat = Screen<ChatGui>("ChatGui");
            Hud(chat.gameObject);
            PlayerLoop.Run(40);
            Click(chat.Slider);
            return chat;
        }

        static ChatBubble Bubble(ChatGui chat, string text)
        {
            return chat.Table.GetComponentsInChildren<ChatBubble>().FirstOrDefault(b => b.Message.text == text);
        }

        // J25: in the garage's chat the player reads what another player posted, answers in the global chat, mutes and
        // reports that player, and writes to support; the server stand-in keeps the messages and posts.
        [Fact]
        public void GlobalMessagesMuteReportAndSupport()
        {
            Player("bob", "Bob");
            Server.Store.PostMessage("bob", "{\"Message\":\"anyone racing tonight?\"}");
            ChatGui chat = OpenChat();
            Assert.True(RunUntil(() => Bubble(chat, "anyone racing tonight?") != null));

            chat.UserInput.text = "me!";
            Click(chat.Send);
            Assert.True(RunUntil(() => Bubble(chat, "me!") != null));
            JsonNode mine = Server.Store.GetMessage(Me, "{\"Global\":true}")["Messages"][0];
            Assert.Equal("me!", (string)mine["Message"]);

            ChatBubble bob = Bubble(chat, "anyone racing tonight?");
            Assert.Equal("Bob", bob.Name.text);
            Click(bob.UserInfo);
            Assert.True(chat.UserInfo.activeSelf);
            Click(chat.Mute);
            Assert.Contains("bob", Game.Profile.MutedFriends);
            Assert.Equal("UnMute", chat.MuteLabel.TextKey);
            Assert.Equal("chat/speaker_disable", bob.Image.File);

            Click(chat.ReportUser);
            Assert.Equal("Bob", Object.FindObjectOfType<ReportGui>().Title.text);

            Click(chat.Support);
            chat.UserInput.text = "my car did not arrive";
            Click(chat.Send);
            Assert.True(RunUntil(() => Bubble(chat, "my car did not arrive") != null));
            Assert.Equal("You", Bubble(chat, "my car did not arrive").Name.text);
            Assert.Equal("my car did not arrive", (string)Server.Store.GetPosts(Me, "{}")["Posts"][0]["Message"]);
        }
    }
}
