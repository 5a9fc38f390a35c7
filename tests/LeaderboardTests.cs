using System.Linq;
using LitJson;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LeaderboardTests : SocialGame
    {
        /// <summary>A player who played an online match: its game uploaded the match, its profile's snapshot with it.</summary>
        Wizard Played(string name, string nickname, double trophies, string country, int match)
        {
            Wizard w = Player(name, nickname);
            // A refused setter fails the test here rather than leaving the player with wrong
            // trophies or country.
            Assert.True(w.SetTrophy(trophies));
            Assert.True(w.SetCountry(country));
            // The match holds this player alone, with its profile snapshot at the current trophies
            // and country.
            GameSessionSnapshot session = new GameSessionSnapshot { Players = new[] { new PlayerDataSnapshot { Profile = w.Profile.Snapshot } } };
            Server.Store.MatchResult(name, match, JsonMapper.ToJson(session), null, null);
            return w;
        }

        /// <summary>
        /// Highscore rows give their UILabel text and league rows their UILabelDynamic TextKey,
        /// highscore rows first, each in child order.
        /// </summary>
        static string[] Names(Component list)
        {
            return list.GetComponentsInChildren<ProfileGui_HighscoreMenuItem>().Select(i => utiles.findChildByName<UILabel>(i.gameObject, "Label").text)
                .Concat(list.GetComponentsInChildren<ProfileGui_LeaugeMenuItem>().Select(i => utiles.findChildByName<UILabelDynamic>(i.gameObject, "Label").TextKey))
                .ToArray();
        }

        ProfileGui OpenProfile()
        {
            Click(Hud().playerNameButton);
            return Object.FindObjectOfType<ProfileGui>();
        }

        // The profile screen's edit panel: a nickname typed and erased is refused with the server's message; the player types a
        // new nickname, picks a country and confirms; the server finds the name free, the profile takes both and the
        // server holds the name after the next sync.
        [Fact]
        public void NicknameAndCountryAreChangedFromTheProfileScreen()
        {
            ProfileGui profile = OpenProfile();
            Click(utiles.findChildByName<Action>(profile.gameObject, "editProfileButton"));
            ProfileGui_EditProfile edit = profile.GetComponentInChildren<ProfileGui_EditProfile>();
            UIInput nameInput = utiles.findChildByName<UIInput>(edit.gameObject, "garageNameInput");
            // A name is typed for one frame and then erased, so the confirm sends an empty
            // nickname and the server's "no nickname" is shown.
            nameInput.text = "R";
            PlayerLoop.Step();
            nameInput.text = "";
            Click(utiles.findChildByName<Action>(edit.gameObject, "confirmButton"));
            OkmessageButton refused = null;
            Assert.True(RunUntil(() => (refused = Object.FindObjectOfType<OkmessageButton>()) != null));
            Assert.Equal("Failure", refused.titleLabel.text);
            Assert.Equal("no nickname", refused.message.text);
            // The refusal is dismissed before the second try.
            Click(refused.button);
            nameInput.text = "Racer";
            Click(utiles.findChildByName<Action>(edit.gameObject, "flagAE"));
            Click(utiles.findChildByName<Action>(edit.gameObject, "confirmButton"));
            // The nickname is applied only once the server answers, hence the wait.
            Assert.True(RunUntil(() => Game.Profile.NickName == "Racer"));
            Assert.Equal("AE", Game.Profile.CountryCode);
            Assert.False(edit.gameObject.activeSelf);
            // The server counts "Racer" as taken after this sync.
            Sync();
            Assert.False((bool)Server.Store.IsNickNameAvailable("Racer")["available"]);
        }

        // The profile screen opened from the garage shows the player's own trophies and league, the leaders of its
        // league and the top players, all, of its country and of its Facebook friends, from the players the server holds.
        [Fact]
        public void OwnProfileLeagueLeadersAndTopPlayers()
        {
            Played("bob", "Bob", 300, "AE", 1);
            Played("carl", "Carl", 120, "SA", 2);
            // This player's country is AE, so the local list keeps Bob (AE) and drops Carl (SA).
            Assert.True(Game.SetCountry("AE"));
            ProfileGui profile = OpenProfile();
            ProfileGui_Profile own = profile.GetComponentInChildren<ProfileGui_Profile>();
            // With 0 trophies this player has no league.
            Assert.Equal("0", own.trophyLabel.TextKey);
            Assert.Equal("NO LEAGUE", own.league_rankLabel.TextKey);

            Click(own.league_rankTexture);
            ProfileGui_LeaugesTab leagues = profile.GetComponentInChildren<ProfileGui_LeaugesTab>();
            // League leaders are ordered by trophies: Bob at 300 before Carl at 120.
            Assert.True(RunUntil(() => Names(leagues.PlayerList).SequenceEqual(new[] { "Bob", "Carl" })));
            // This player is below the 200 trophies a league needs, so Info tells how to enter and
            // the league panel stays hidden.
            Assert.Equal("To Enter League\nget atleast _s 200 s_ trophies", utiles.findChildByName<UILabelDynamic>(leagues.Info, "league_curr_name").TextKey);
            Assert.False(leagues.Leauge.gameObject.activeSelf);

            Click(profile.topplayerTabBtn);
            ProfileGui_LoadTopPlayers top = profile.GetComponentInChildren<ProfileGui_LoadTopPlayers>();
            Assert.True(RunUntil(() => Names(top.PlayerList).Length == 2));
            Assert.Equal(new[] { "Bob", "Carl" }, Names(top.PlayerList));
            Click(utiles.findChildByName<Action>(top.gameObject, "localButton"));
            // The local list is filtered to this player's country.
            Assert.True(RunUntil(() => Names(top.PlayerList).SequenceEqual(new[] { "Bob" })));
            Click(utiles.findChildByName<Action>(top.gameObject, "friendButton"));
            // This player has no friends, so the friends list is empty.
            Assert.True(RunUntil(() => Names(top.PlayerList).Length == 0));
        }

        // The profile screen's badges and driver kinds: the tier 1 badge says what earns it; with no Wolfpack
        // driver its button offers to buy one and "Yes" closes the screen on the market's drivers.
        [Fact]
        public void ProfileScreensBadgeTellsItsTierAndADriverKindLeadsToTheMarket()
        {
            ProfileGui profile = OpenProfile();
            Click(utiles.findChildByName<Action>(profile.gameObject, "Tier1Badge"));
            OkmessageButton badge = Object.FindObjectOfType<OkmessageButton>();
            Assert.Equal("Tier 1 Badge", badge.titleLabel.text);
            Assert.Equal("Buy all the cars from tier 1", badge.message.text);
            Click(badge.button);

            Click(utiles.findChildByName<Action>(profile.gameObject, "Wolfpack"));
            messageTowButtons offer = Object.FindObjectOfType<messageTowButtons>();
            Assert.Equal("You don't have _tWolfpackt_ drivers, Do you want to buy one?", offer.messageLabel.text);
            // button1 is "Yes". It closes the dialog and the profile screen and opens the market's
            // driver panel.
            Click(offer.button1);
            Assert.Null(Object.FindObjectOfType<messageTowButtons>());
            Assert.False(profile.gameObject.activeSelf);
            Assert.True(TelvabexGUI.MainGui.Market.GetComponent<MarketTabManager>().DriverPanel.activeInHierarchy);
        }

        // A league lasts the season of the player's last attack: with a league's trophies but no attack this season the
        // player has no league, and the league tab shows no league, its range and the players the server holds in it.
        [Fact]
        public void LeagueDropsWithoutAnAttackThisSeason()
        {
            Played("bob", "Bob", 300, "AE", 1);
            // The trophies and league are set, yet League reads 0 because there has been no attack
            // this season.
            Assert.True(Game.SetTrophy(250));
            Assert.True(Game.SetLeague(1));
            Assert.Equal(0, Game.Profile.League);
            ProfileGui profile = OpenProfile();
            Click(profile.leaguesTabBtn);
            ProfileGui_LeaugesTab leagues = profile.GetComponentInChildren<ProfileGui_LeaugesTab>();
            // The league panel shows only after the server's answer.
            Assert.True(RunUntil(() => leagues.Leauge.gameObject.activeSelf));
            Assert.Equal(GameRules.GetLeagueByID(0).Name, utiles.findChildByName<UILabelDynamic>(leagues.Leauge, "league_curr_name").TextKey);
            // League 0 covers 0 to 199, one below the 200 needed to enter a league.
            Assert.Equal("0 - 199", utiles.findChildByName<UILabelDynamic>(leagues.Leauge, "league_curr_division").TextKey);
            Assert.True(leagues.leagueAction.gameObject.activeSelf);
            Assert.True(RunUntil(() => Names(leagues.PlayerList).SequenceEqual(new[] { "Bob" })));
        }

        /// <summary>
        /// Finds the member row by its nickname label.
        /// </summary>
        static ClanPlayerItemGui Member(UIDraggableRoot list, string nickname)
        {
            return InList<ClanPlayerItemGui>(list, v => v.nameLabel.TextKey == nickname);
        }

        // Another player's profile from the clan's member list: shown from the snapshot the server holds; a member the
        // server holds none of is not shown.
        [Fact]
        public void ClanMatesProfileIsShownFromItsSnapshot()
        {
            Played("bob", "Bob", 300, "AE", 1);
            // Dave uploads no match, so the server holds no snapshot of him.
            Player("dave", "Dave");
            Server.Store.CreateClan("bob", "Rivals", "teamsymbol2", "", "0", 0);
            // Clan 1 is taken to be the clan created just above, the only one.
            Server.Store.JoinClan(Me, 1);
            Server.Store.JoinClan("dave", 1);
            Hud();
            ClanGui gui = Screen<ClanGui>("ClanGui");
            Assert.True(RunUntil(() => gui.GotMyClanFromServer));
            Wizard.ViewClanReply loaded = gui.myClan;
            Click(gui.widget.viewClanTab);
            // The tab reloads the clan. Waiting for a new viewClan makes the clicks below hit the
            // fresh member list.
            Assert.True(RunUntil(() => gui.membersGui.viewClan != loaded));

            Click(Member(gui.membersGui.clanMembersList, "Dave"));
            Click(gui.player_Popup.viewProfileButton);
            // For Dave the progress dialog closes and the profile stays hidden.
            Assert.True(RunUntil(() => Object.FindObjectOfType<ProgressGui>() == null));
            Assert.False(gui.profileGui.gameObject.activeSelf);

            Click(Member(gui.membersGui.clanMembersList, "Bob"));
            Click(gui.player_Popup.viewProfileButton);
            Assert.True(RunUntil(() => gui.profileGui.gameObject.activeSelf));
            Assert.Equal("Bob", gui.profileGui.playerNameLabel.TextKey);
            // These values come from Bob's uploaded snapshot: 300 trophies.
            Assert.Equal("300", gui.profileGui.trophyLabel.TextKey);
        }
    }
}
