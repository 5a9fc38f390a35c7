/*
 * Drives the current wizard's achievement flow in the garage: completing achievements with a
 * count, claiming their gold from the PDA screen, levelling up through the XP they give, and
 * buying hoods. Two helpers load the garage HUD prefab and send OnClick to named children. Each is
 * followed by one loop step so the UI reacts before the next assertion.
 */
using System.Collections.Generic;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AchievementsTests : Engine
    {
        /// <summary>The garage's HUD, with its top menu and its PDA.</summary>
        static GameObject Garage(out GameObject top)
        {
            GameObject gui = (GameObject)Object.Instantiate(Resources.Load("garageGui"));
            top = gui.transform.Find("topMenu").gameObject;
            // Steps the loop once so the HUD's start-up runs before any label is read.
            PlayerLoop.Step();
            return gui;
        }

        static void Click(GameObject root, string child)
        {
            utiles.findChildByName(root, child).SendMessage("OnClick");
            PlayerLoop.Step();
        }

        [Fact]
        public void ACompletedAchievementIsClaimedFromThePdaForItsGold()
        {
            Wizard w = StartInGarage();
            GameObject top;
            GameObject gui = Garage(out top);
            int gems = w.Profile.Gems;

            // Completing the achievement makes the top menu's notification count read 1 before the
            // PDA is opened.
            Assert.True(w.AchievementCompleted("SlideFreshAchivement1", 500));
            Assert.Equal("1", utiles.findChildByName<UILabel>(top, "notificationLabel").text);
            Click(top, "pda");
            Click(gui, "AchievementsButton");
            GameObject item = utiles.findChildByName(gui, "item1");
            Assert.Equal("SlideFreshAchivement1", item.GetComponent<AchievementInfo>().key);

            Click(item, "ClaimButton");
            Assert.True(w.Profile.GetAchievement("SlideFreshAchivement1").Claimed);
            // Claiming adds 3 gold, shows an OK message and disables the claim button's collider,
            // so it cannot be tapped twice.
            Assert.Equal(gems + 3, w.Profile.Gems);
            Assert.NotNull(GameObject.Find("OKmessageButton"));
            Assert.False(utiles.findChildByName(item, "ClaimButton").GetComponent<Collider>().enabled);
        }

        [Fact]
        public void AnAchievementCountsUntilDoneAndIsClaimedOnceWhenDone()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            double money = w.Profile.Money;
            int gems = w.Profile.Gems;

            // An unknown key returns false. SlideFresh completes on its first count and refuses a
            // second, paying 5 cash and 1 XP only once.
            Assert.False(w.AchievementCompleted("NoSuchAchievement", 1));
            Assert.True(w.AchievementCompleted("SlideFresh", 1));
            Assert.False(w.AchievementCompleted("SlideFresh", 1));
            Assert.Equal(money + 5, w.Profile.Money);
            Assert.Equal(1, w.Profile.XP);

            // A count of 999 is accepted but leaves the achievement unfinished, as the failed
            // claim shows. One more count finishes it, and only the first claim pays its 5 gold.
            Assert.True(w.AchievementCompleted("SlideFreshAchivement2", 999));
            Assert.False(w.ClaimAchievement("SlideFreshAchivement2"));
            Assert.True(w.AchievementCompleted("SlideFreshAchivement2", 1));
            Assert.True(w.ClaimAchievement("SlideFreshAchivement2"));
            Assert.False(w.ClaimAchievement("SlideFreshAchivement2"));
            Assert.Equal(gems + 5, w.Profile.Gems);
        }

        [Fact]
        public void EachLevelReachedGivesAGem()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            int level, xp, next;
            Assert.True(w.SetXP(109));
            int gems = w.Profile.Gems;
            // Worked case: 109 XP is level 1, with 110 needed for level 2. The 1 XP from
            // SlideFresh makes 110, which reaches level 2 and adds one gem.
            GameRules.Calc_Level_SupXP(w.Profile.XP, out level, out xp, out next);
            Assert.Equal(1, level);
            Assert.Equal(110, next); // the XP level 2 needs, as the level bar's share

            Assert.True(w.AchievementCompleted("SlideFresh", 1));
            GameRules.Calc_Level_SupXP(w.Profile.XP, out level, out xp, out next);
            Assert.Equal(2, level);
            Assert.Equal(gems + 1, w.Profile.Gems);
        }

        [Fact]
        public void ABoughtHoodIsUnlockedOnTheTopMenuAndTheHighestStaysUnlocked()
        {
            Wizard w = StartInGarage();
            GameObject top;
            GameObject gui = Garage(out top);
            GameObject locked = utiles.findChildByName(gui, "lockedHood");
            locked.SetActive(true);

            Assert.True(w.BuyHood(2, "t1", "r1"));
            Assert.False(locked.activeSelf);
            Assert.Equal(2, gui.GetComponent<TelvabexGuiObj>().guiHood);
            // The second purchase, a lower hood with empty certificates, moves LastOpenedArea to 1
            // but leaves LastUnlockedHood at 2. It also records no empty certificate.
            Assert.True(w.BuyHood(1, string.Empty, string.Empty));
            Assert.Equal(1, w.Profile.LastOpenedArea);
            Assert.Equal(2, w.Profile.LastUnlockedHood);
            Assert.Equal(new List<int> { 2, 1 }, w.Profile.BoughtHoods);
            Assert.Equal(new List<string> { "r1" }, w.Profile.InAppCertificates);
        }
    }
}
