/*
 * Tests the settings screen, reached from the garage's profile screen and from a race's pause
 * menu. Each test starts in the garage, taps the screen's buttons by name with
 * SendMessage("OnClick") and sets sliders directly, then checks the profile. Where a test restarts
 * the process, it also checks that the choices were saved. OpenSettings steps one frame after each
 * tap, so the next screen exists before it is searched for by name.
 */
using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SettingsTests : Engine
    {
        /// <summary>The garage's settings entry, the profile screen's settings tab: "UI Root (2D)(settings)" holds the screen.</summary>
        static SettingsUI OpenSettings()
        {
            GameObject garage = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            PlayerLoop.Step();
            garage.GetComponent<TelvabexGuiObj>().playerNameButton.SendMessage("OnClick");
            PlayerLoop.Step();
            utiles.findChildByName(GameObject.Find("profile_gui"), "3SettingsButton").SendMessage("OnClick");
            PlayerLoop.Step();
            return GameObject.Find("UI Root (2D)(settings)").GetComponentInChildren<SettingsUI>();
        }

        static void Click(SettingsUI settings, string child)
        {
            utiles.findChildByName(settings.gameObject, child).SendMessage("OnClick");
        }

        [Fact]
        public void ControlsVolumeAndRateUsAreKeptAfterClosing()
        {
            StartInGarage();
            ProfileV0 profile = WizardManager.Current.Profile;
            double money = profile.Money;

            SettingsUI settings = OpenSettings();
            Click(settings, "TiltControl");
            Click(settings, "RightHandControl");
            settings.musicSlider.sliderValue = 0.2f;
            utiles.findChildByName<UISlider>(settings.gameObject, "tilt_slider").sliderValue = 0.8f;
            // RateButton is tapped twice, but the money checks show the reward of 100 is paid
            // once.
            Click(settings, "RateButton");
            Click(settings, "RateButton");
            Click(settings, "backButton");

            Assert.False(settings.gameObject.activeSelf);
            Assert.True(profile.RateUs);
            Assert.Equal(money + 100, profile.Money);

            // After the restart, TiltControl reads back as ControlType "Accelerometer", the tilt
            // slider as AccelerometerSensitivity and RightHandControl as ControlFlip.
            Application.Quit();
            NewProcess();
            StartInGarage();
            profile = WizardManager.Current.Profile;
            Assert.Equal(0.2f, profile.MusicVolume);
            Assert.Equal("Accelerometer", profile.ControlType);
            Assert.Equal(0.8f, profile.AccelerometerSensitivity);
            Assert.True(profile.ControlFlip);
            Assert.Equal(money + 100, profile.Money);
        }

        [Fact]
        public void SocialRewardsAreGivenOnceOrAfterTheirDaysAndSmsFallsBackToEmail()
        {
            StartInGarage();
            Wizard w = WizardManager.Current;
            double money = w.Profile.Money;
            int gems = w.Profile.Gems;

            SettingsUI settings = OpenSettings();
            // The SMS tap opens the two-button dialog, whose Button2 is pressed before the email
            // button is tapped. Money rises by 100 for all of it.
            Click(settings, "SMSButton");
            GameObject dialog = GameObject.Find("messageTowButtons");
            utiles.findChildByName(dialog, "Button2").SendMessage("OnClick");
            Click(settings, "EmailButton");
            Assert.Equal(money + 100, w.Profile.Money);
            // A date EmailRewardDays + 1 days ahead lets the email reward be paid again, 100 more.
            Assert.True(w.SocialReward(V0_SocialReward.SocialRewardTypes.Email, DateTime.UtcNow.AddDays(w.Profile.EmailRewardDays + 1)));
            Assert.Equal(money + 200, w.Profile.Money);

            // Two Facebook logins count twice but add 10 gems in all.
            w.SocialReward(V0_SocialReward.SocialRewardTypes.LoginFacebook, DateTime.UtcNow);
            w.SocialReward(V0_SocialReward.SocialRewardTypes.LoginFacebook, DateTime.UtcNow);
            Assert.Equal(2, w.Profile.FBLoginCount);
            Assert.Equal(gems + 10, w.Profile.Gems);
        }

        [Fact]
        public void DeveloperLogSwitchAddsAndRemovesTheDeveloperPanel()
        {
            StartInGarage();
            ProfileV0 profile = WizardManager.Current.Profile;
            SettingsUI settings = OpenSettings();
            // The developer panel component is added to and removed from the WizardManager's
            // object.
            GameObject wizardManager = WizardManager.Instance.gameObject;

            Click(settings, "iconOn");
            Assert.True(profile.DeveloperLog);
            Assert.NotNull(wizardManager.GetComponent<WizardManagerGUI>());
            Assert.True(settings.SendLogNow.gameObject.activeSelf);

            Click(settings, "iconOff");
            Assert.False(profile.DeveloperLog);
            Assert.Null(wizardManager.GetComponent<WizardManagerGUI>());
            Assert.False(settings.SendLogNow.gameObject.activeSelf);
            // Turning the log off also clears global::Debug.Enable.
            Assert.False(global::Debug.Enable);
        }

        [Fact]
        public void LanguageIsKeptAndAnUnknownCountryBecomesTheDefaultOne()
        {
            StartInGarage();
            Wizard w = WizardManager.Current;
            Click(OpenSettings(), "ArabicLanguageButton");
            Assert.True(w.SetCountry("AE"));
            Assert.Equal("AE", w.Profile.CountryCode);
            // A code the game does not know, such as XX, is accepted and stored as CG.
            Assert.True(w.SetCountry("XX"));
            Assert.Equal("CG", w.Profile.CountryCode);

            Application.Quit();
            // After the restart, the language chosen by its button is back both in the profile and
            // in Translations.
            NewProcess();
            StartInGarage();
            Assert.Equal("Arabic", WizardManager.Current.Profile.CurrentLanguage);
            Assert.Equal(LanguageCode.AR, Translations.CurrentLanguage);
            Assert.Equal("CG", WizardManager.Current.Profile.CountryCode);
        }

        // Settings from a race: the pause button's menu opens the same settings screen; the race takes up the controls set there.
        [Fact]
        public void SettingsOpenFromTheRacesPauseMenu()
        {
            StartInGarage();
            Wizard w = WizardManager.Current;
            ProfileV0.Market.Item car = w.Profile.MarketPlace.GetItem("FJCruiser");
            // Money and gems are set to exactly what the car's purchase and delivery cost.
            w.SetMoney(car.Price);
            w.SetGems(car.GoldForDelivery);
            Assert.True(w.BuyItem(car, false));
            Assert.True(w.Delivery(V0_Delivery.ItemType.Car, 0, car.GoldForDelivery, DateTime.UtcNow));
            Assert.True(w.SetCurrentGame(new[] { 0 }, new[] { -1 }, 0, 1, 0, true, DateTime.UtcNow));
            LoadingGui.Load(LoadingGui.Type.GameLoading);
            // Waits until the scene named by the current game is loaded before the race's prefabs
            // are instantiated into it.
            Assert.True(RunUntil(() => Application.loadedLevelName == w.Profile.LocalCurrentGame.Scene));
            UnityEngine.Object.Instantiate(Resources.Load("raceLevel"));
            GameObject race = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("inGameGui"));
            Assert.True(RunUntil(() => GameSessionManager.Current.GameStarted));

            // Paths under the race GUI name the pause button and its menu's entries.
            race.transform.Find("pause").gameObject.SendMessage("OnClick");
            PlayerLoop.Step();
            Assert.True(GameSessionManager.Current.Paused);
            race.transform.Find("pauseMenu/settings").gameObject.SendMessage("OnClick");
            PlayerLoop.Step();
            // Found by object name, the same name that is checked as gone after resume.
            SettingsUI settings = GameObject.Find("SettingsUI").GetComponent<SettingsUI>();
            Click(settings, "SteeringControl");
            utiles.findChildByName<UISlider>(settings.gameObject, "steering_slider").sliderValue = 0.7f;
            Click(settings, "backButton");
            race.transform.Find("pauseMenu/resume").gameObject.SendMessage("OnClick");

            // After back and resume, the screen is destroyed, not just hidden, and the chosen
            // steering control and sensitivity are in the profile.
            Assert.Null(GameObject.Find("SettingsUI"));
            Assert.False(GameSessionManager.Current.Paused);
            Assert.Equal("Steering", w.Profile.ControlType);
            Assert.Equal(0.7f, w.Profile.SteeringSensitivity);
        }
    }
}
