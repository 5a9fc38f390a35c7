/*
 * Drives the tutorial from the first start through the tutorial race to the garage, checking the
 * profile's tutorial step, money, gems, cars and drivers along the way. The tests tap tutorial
 * cards through Tap, run the player loop for set frame counts, and restart the game in a new
 * process to see where a half-finished tutorial resumes. Further tests cover the developer-only
 * close button and the bounds on ChangeTutorial and IncreaseTutorial.
 */
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests : Engine
    {
        /// <summary>The first start: a new player is taken to the tutorial scene, where the TutorialManager of the LoginScene shows its first step.</summary>
        static GameObject StartWithTutorial()
        {
            Program.LoadFirstScene();
            Assert.True(RunUntil(() => Application.loadedLevelName == "TutorialScene"));
            return GameObject.Find("TutorialManager");
        }

        /// <summary>
        /// Finds the named card under the tutorial object, asserts that it is visible, sends
        /// OnClick to its bgTexture child, and then runs two frames so the click can take effect.
        /// </summary>
        static void Tap(GameObject tutorial, string card)
        {
            GameObject shown = utiles.findChildByName(tutorial, card);
            Assert.True(shown.activeInHierarchy);
            utiles.findChildByName(shown, "bgTexture").SendMessage("OnClick");
            PlayerLoop.Run(2);
        }

        [Fact]
        public void NewPlayerPlaysTheTutorialRaceGetsTheStarterTeamAndEndsTheTutorial()
        {
            GameObject tutorial = StartWithTutorial();
            ProfileV0 profile = WizardManager.Current.Profile;
            // A new profile starts at tutorial step 0.
            Assert.Equal(0, profile.CompletedTutorial);

            // the first card starts the tutorial race in a car the game lends
            Tap(tutorial, "startRace");
            // Tapping startRace loads the tutorial race scene, counts step 1 and sets the current
            // game's key to Tutorial.
            Assert.True(RunUntil(() => Application.loadedLevelName == "JBRDrifting_tutorial"));
            Assert.Equal(1, profile.CompletedTutorial);
            Assert.Equal("Tutorial", profile.LocalCurrentGame.Key);
            // The race level and in-game GUI prefabs are instantiated here from Resources before
            // GameSessionManager.Current is read.
            Object.Instantiate(Resources.Load("raceLevel"));
            Object.Instantiate(Resources.Load("inGameGui"));
            PelriVio.GameSession session = GameSessionManager.Current;

            // before the start's lights the race's steps show: controls, then nitro
            Assert.True(RunUntil(() => utiles.findChildByName(tutorial, "steer").activeInHierarchy));
            Tap(tutorial, "steer");
            // Tapping steer pays TutorialMoney and TutorialGems and gives the driver Sniper_1.
            Assert.Equal(WizardManager.Instance.TutorialMoney, profile.Money);
            Assert.Equal(WizardManager.Instance.TutorialGems, profile.Gems);
            Assert.Equal("Sniper_1", profile.Garage.Drivers[0].key);
            Tap(tutorial, "nitro");
            // After the nitro card the profile is at step 3 and the time scale is 1.
            Assert.Equal(3, profile.CompletedTutorial);
            Assert.Equal(1f, Time.timeScale);

            Assert.True(RunUntil(() => session.GameStarted && session.LastSpawnedCone != null));
            // Each of the five passes moves the player's car onto the newest cone, sends
            // OnTriggerEnter with the car's collider, and runs six frames so the next cone can
            // appear; after the fifth cone the session is finished.
            for (int i = 0; i < 5; i++)
            {
                GameObject cone = session.LastSpawnedCone;
                session.MainPlayer.MainCar.Obj.transform.position = cone.transform.position;
                cone.SendMessage("OnTriggerEnter", session.MainPlayer.MainCar.Obj.GetComponentInChildren<Collider>());
                PlayerLoop.Run(6);
            }
            Assert.True(session.GameFinished);
            // The frames run here let the result screen play out, and OnShowAchievments is then
            // sent directly before performance is read from the first game of the first garage in
            // the first area.
            PlayerLoop.Run(210);
            session.inGameGui.resultGui.SendMessage("OnShowAchievments");
            PlayerLoop.Run(180);
            Assert.Equal(100, profile.Areas[0].Garages[0].Games[0].Performance);

            // the result's next goes to the garage, whose top menu makes up the starter team; the last step ends it
            session.inGameGui.resultGui.nextButton.OnClick();
            Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
            // In the garage, the topMenu prefab and a single step give the car FJCruiser, and
            // tapping welcome marks the tutorial finished.
            Object.Instantiate(Resources.Load("topMenu"));
            PlayerLoop.Step();
            Assert.Equal("FJCruiser", profile.Garage.Cars[0].Key);
            Tap(tutorial, "welcome");
            Assert.True(profile.TutorialFinished);
        }

        [Fact]
        public void ARestartHalfWayGoesBackToTheTutorialScene()
        {
            Tap(StartWithTutorial(), "startRace");
            Assert.True(RunUntil(() => Application.loadedLevelName == "JBRDrifting_tutorial"));
            Application.Quit();

            // Even though startRace counted step 1, the restart lands back on the tutorial scene
            // at step 0 with the startRace card showing.
            NewProcess();
            StartWithTutorial();
            Assert.Equal(0, WizardManager.Current.Profile.CompletedTutorial);
            Assert.True(utiles.findChildByName(GameObject.Find("TutorialManager"), "startRace").activeInHierarchy);
        }

        [Fact]
        public void OnlyADeveloperCanCloseTheTutorialWhichThenGivesTheStarterTeam()
        {
            GameObject tutorial = StartWithTutorial();
            ProfileV0 profile = WizardManager.Current.Profile;
            GameObject close = utiles.findChildByName(tutorial, "closeButton");
            // The close button stays hidden until DeveloperLog is set, which shows it without
            // running a frame.
            Assert.False(close.activeSelf);

            profile.DeveloperLog = true;
            Assert.True(close.activeSelf);
            close.SendMessage("OnClick");
            // Unity's overloaded == reports a destroyed GameObject as null, which Assert.Null
            // would not detect.
            Assert.True(tutorial == null);
            // Closing marks every step complete and gives the gems, the car FJCruiser and the
            // driver Sniper_1.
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

            // Setting a step past TotalTutorial is refused, while total - 1 is accepted; from
            // there, adding 2 steps would overshoot, so the call fails and the 1000 money is not
            // paid, but adding 1 reaches the total and pays it.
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
            // a player who left the tutorial race past its third step starts again: the game goes to the garage
            StartWithTutorial();
            // The profile is left at step 3 before the restart, which then starts in the garage
            // with no cars.
            Assert.True(WizardExtender.ChangeTutorial(WizardManager.Current, 3, 0, 0));
            Application.Quit();
            NewProcess();
            Program.LoadFirstScene();
            Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage"));
            Wizard w = WizardManager.Current;
            Assert.Empty(w.Profile.Garage.Cars);

            // The topMenu buys FJCruiser out of the tutorial purse, so money drops by the car's
            // Price and gems by its GoldForDelivery; nitro is set to 100 and the step stays at 3.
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
