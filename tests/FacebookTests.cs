/*
 * Exercises the friends and gifts screen, FBGUI, opened from the HUD's addFriend action, where
 * Facebook log-in fails and requests between players travel through the server's store. A second
 * player, bob, sends gifts or asks for help. The player claims or helps them from the
 * received-gifts tab, whose items appear only after polling frames. Bob then claims the help, and
 * the store marks the request Used.
 */
using System.Linq;
using LitJson;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FacebookTests : SocialGame
    {
        FBGUI OpenFacebook()
        {
            Click(utiles.findChildByName<Action>(Hud().gameObject, "addFriend"));
            return Object.FindObjectOfType<FBGUI>();
        }

        /// <summary>The received-gifts tab opened, its item showing the request the server holds that matches.</summary>
        static FBRecieveGift Received(FBGUI fb, System.Func<FBRecieveGift, bool> match)
        {
            Click(fb.RecieveGiftButton);
            FBRecieveGift item = null;
            // The lambda stores the matching item as it polls frames, so the one found is
            // returned; it fails after twenty seconds of real time.
            Assert.True(RunUntil(() => (item = fb.RecieveGiftsTab.GetComponentsInChildren<FBRecieveGift>().FirstOrDefault(match)) != null));
            return item;
        }

        static messageTowButtons TwoButtons()
        {
            GameObject dialog = GameObject.Find("messageTowButtons");
            // Null when no two-button dialog is open, which lets the tests check that a button
            // closed it.
            return dialog == null ? null : dialog.GetComponent<messageTowButtons>();
        }

        // Facebook is never logged in: the friends screen asks to log in and the log-in fails, so no friend is
        // listed or invited; a fuel gift another player sent through the server is claimed from the received-gifts tab.
        [Fact]
        public void LogInFailsAndAGiftFromAPlayerIsClaimed()
        {
            FBGUI fb = OpenFacebook();
            Application.RegisterLogCallback((condition, stackTrace, type) => Log.Add(condition));
            Assert.True(fb.InviteFriendsTab.activeSelf);
            Assert.Equal("Login", TwoButtons().titleLabel.text);
            // Pressing the dialog's second button closes it without a popup, and the player stays
            // logged out.
            Click(TwoButtons().button2);
            Assert.Null(TwoButtons());
            PlayerLoop.Step();
            Assert.Null(GameObject.Find("PopupMessage"));
            Assert.False(FB.IsLoggedIn);
            Assert.Empty(Game.Profile.FacebookFriends);
            Assert.Equal(0, fb.InviteFriendsTab.GetComponent<FacebookInviteManager>().Offset.transform.childCount);
            Assert.Empty(Game.Profile.InvitedFriends);
            Click(fb.GiftButton);
            Assert.Equal("Login", TwoButtons().titleLabel.text);
            // On the gift button the same log-in dialog closes on its first button too.
            Click(TwoButtons().button1);
            Assert.Null(TwoButtons());

            Wizard bob = Player("bob", "Bob");
            Assert.True(WizardExtender.RequestAny(bob, new string[0], new[] { Me }, (int)Wizard.RequestType.GiftFuel, "Sent you a slot of Fuel"));
            Sync(bob);
            // Fuel set below full so the claim can add one: 5 becomes 6.
            Assert.True(Game.SetFuel(5));
            FBRecieveGift gift = Received(fb, g => g.Type == (int)Wizard.RequestType.GiftFuel);
            Assert.Equal("Bob", gift.Name.text);
            // the pending gift's notification (none from midnight to 7 am, as the game schedules them)
            Assert.True(System.DateTime.Now.Hour <= 6 || NotificationManager.scheduledNotifications.Exists(n => n.type == NotificationManager.NotificationType.ReceiveGift));
            Assert.Equal("Sent you a slot of Fuel", gift.Text.text);

            Click(gift.Button);
            Assert.Equal(6, Game.Profile.Fuel);
            // The claimed item's button is hidden and a two-button dialog follows the claim.
            Assert.False(gift.Button.gameObject.activeSelf);
            Assert.NotNull(TwoButtons());
            Sync();
            // After the sync the server's first request for the player is marked Used.
            Assert.True((bool)Server.Store.GetRequests(Me)["Requests"][0]["Used"]);
            Assert.DoesNotContain(Log, line => line.Contains("Exception"));
        }
        static string Dialog()
        {
            GameObject dialog = GameObject.Find("OKmessageButton");
            return dialog == null ? null : dialog.GetComponent<OkmessageButton>().message.text;
        }

        // A fuel gift to a full tank is refused; the player helps another player's fuel request, once in a server
        // revision, and that player claims the help (V0_ClaimRequest) when the server answers it.
        [Fact]
        public void GiftToAFullTankIsRefusedAndAPlayersRequestIsHelpedOnce()
        {
            FBGUI fb = OpenFacebook();
            Wizard bob = Player("bob", "Bob");
            Assert.True(WizardExtender.RequestAny(bob, new string[0], new[] { Me }, (int)Wizard.RequestType.GiftFuel, "Sent you a slot of Fuel"));
            Sync(bob);
            FBRecieveGift gift = Received(fb, g => g.Type == (int)Wizard.RequestType.GiftFuel);
            Click(gift.Button);
            // The tank, never set in this test, holds 10, so the gift is refused and nothing is
            // recorded.
            Assert.Equal("Your fuel tank is already full", Dialog());
            Assert.Equal(10, Game.Profile.Fuel);
            Assert.Empty(Game.Profile.RecievedRequests);

            Assert.True(WizardExtender.RequestAny(bob, new string[0], new[] { Me }, (int)Wizard.RequestType.RequestFuel, "Need your help! Give it a Fuel"));
            Assert.True(WizardExtender.RequestAny(bob, new string[0], new[] { Me }, (int)Wizard.RequestType.RequestNos, "Need your help! Give it a Nos"));
            Sync(bob);
            Click(fb.Close);
            // The screen is closed and found again so the new requests are listed.
            fb = Screen<FBGUI>("FBGUI");
            FBRecieveGift request = Received(fb, g => g.Type == (int)Wizard.RequestType.RequestFuel);
            // A request for help shows Help on its button.
            Assert.Equal("Help", request.Button.GetComponentInChildren<UILabel>().text);
            Click(request.Button);
            Assert.Equal("You've helped your friend. I'm sure they won't leave you in need", Dialog());

            request = Received(fb, g => g.Type == (int)Wizard.RequestType.RequestNos);
            Click(request.Button);
            // Only the fuel request is helped; the Nos request gets the error dialog.
            Assert.Equal("Unknown Error!", Dialog());
            Sync();

            Assert.True(bob.SetFuel(5));
            // Bob's requests, read from the store as JSON and mapped to GetRequestsReply, hold
            // exactly one, the accepted help.
            Wizard.Request helped = JsonMapper.ToObject<Wizard.GetRequestsReply>(Server.Store.GetRequests("bob").ToJsonString()).Requests.Single();
            Assert.True(helped.Accepted);
            // Bob's fuel was set to 5, so claiming the help makes it 6.
            Assert.True(WizardExtender.ClaimRequest(bob, helped.ID, helped.Type, helped.SenderName, helped.Payload, true));
            Assert.Equal(6, bob.Profile.Fuel);
            Sync(bob);
            Assert.True((bool)Server.Store.GetRequests("bob")["Requests"][0]["Used"]);
        }
    }
}
