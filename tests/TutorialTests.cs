using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests : Engine
    {
        /// <summary>The first start with the tutorial on: the LoginScene holds the TutorialManager under the WizardManager.</summary>
        static GameObject StartWithTutorial()
        {
            Program.LoadFirstScene();
            Object.FindObjectOfType<Manager>().showTutorial = true;
            GameObject tutorial = (GameObject)Object.Instantiate(Resources.Load("TutorialManager"));
            tutorial.name = "TutorialManager";
            tutorial.transform.parent = GameObject.Find("WizardManager").transform;
            Assert.True(RunUntil(() => Application.loadedLevelName == "TutorialScene"));
            return tutorial;
        }

        [Fact]
        public void FirstStartShowsTheTutorialWhoseCardStartsTheFirstTutorialRace()
        {
            GameObject tutorial = StartWithTutorial();
            ProfileV0 profile = WizardManager.Current.Profile;
            Assert.Equal(0, profile.CompletedTutorial);
            GameObject card = utiles.findChildByName(tutorial, "startRace");
            Assert.True(card.activeInHierarchy);

            utiles.findChildByName(card, "bgTexture").SendMessage("OnClick");
            Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall"));
            Assert.Equal(1, profile.CompletedTutorial);
            Assert.Equal("Event 1", profile.LocalCurrentGame.Key);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(card.activeInHierarchy);
        }

        [Fact]
        public void OnlyADeveloperCanCloseTheTutorialWhichThenGivesTheStarterTeam()
        {
            GameObject tutorial = StartWithTutorial();
            ProfileV0 profile = WizardManager.Current.Profile;
            GameObject close = utiles.findChildByName(tutorial, "closeButton");
            Assert.False(close.activeSelf);

            profile.DeveloperLog = true;
            Assert.True(close.activeSelf);
            close.SendMessage("OnClick");
            Assert.True(tutorial == null);
            Assert.Equal(profile.TotalTutorial, profile.CompletedTutorial);
            Assert.Equal(WizardManager.Instance.TutorialGems, profile.Gems);
            Assert.Equal("FJCruiser", profile.Garage.Cars[0].Key);
            Assert.Equal("Sniper_1", profile.Garage.Drivers[0].key);
        }

        [Fact]
        public void TutorialStepsCannotGoPastTheLastOne()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            double total = w.Profile.TotalTutorial;
            double money = w.Profile.Money;

            Assert.False(WizardExtender.ChangeTutorial(w, total + 1, 0, 0));
            Assert.True(WizardExtender.ChangeTutorial(w, total - 1, 0, 0));
            Assert.False(w.IncreaseTutorial(2, 1000, 0, 0));
            Assert.Equal(total - 1, w.Profile.CompletedTutorial);
            Assert.Equal(money, w.Profile.Money);
            Assert.True(w.IncreaseTutorial(1, 1000, 0, 0));
            Assert.Equal(total, w.Profile.CompletedTutorial);
            Assert.Equal(money + 1000, w.Profile.Money);
        }

        [Fact]
        public void PastTheThirdStepTheTopMenuMakesUpTheStarterTeamAndPurse()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            Assert.True(WizardExtender.ChangeTutorial(w, 3, 0, 0));
            Assert.Empty(w.Profile.Garage.Cars);

            Object.Instantiate(Resources.Load("topMenu"));
            PlayerLoop.Step();
            ProfileV0 profile = w.Profile;
            ProfileV0.Market.Item car = profile.MarketPlace.GetItem("FJCruiser");
            Assert.Equal("FJCruiser", profile.Garage.Cars[0].Key);
            Assert.Equal(WizardManager.Instance.TutorialMoney - car.Price, profile.Money);
            Assert.Equal(WizardManager.Instance.TutorialGems - car.GoldForDelivery, profile.Gems);
            Assert.Equal(100, profile.Nitro);
            Assert.Equal(3, profile.CompletedTutorial);
        }
    }
}
