using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SettingsTests : Engine
    {
        static SettingsUI OpenSettings()
        {
            new GameObject("GUIManager").AddComponent<GUIManager>().onSettingsClicked(null, null);
            PlayerLoop.Step();
            return GameObject.Find("SettingsUI").GetComponent<SettingsUI>();
        }

        static void Click(SettingsUI settings, string child)
        {
            utiles.findChildByName(settings.gameObject, child).SendMessage("OnClick");
        }

        [Fact]
        public void ControlsVolumeAndRateUsAreKeptAfterClosing()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            ProfileV0 profile = WizardManager.Current.Profile;
            double money = profile.Money;

            SettingsUI settings = OpenSettings();
            Click(settings, "TiltControl");
            Click(settings, "RightHandControl");
            settings.musicSlider.sliderValue = 0.2f;
            Click(settings, "RateButton");
            Click(settings, "RateButton");
            Click(settings, "backButton");

            Assert.False(settings.gameObject.activeSelf);
            Assert.True(profile.RateUs);
            Assert.Equal(money + 100, profile.Money);

            Application.Quit();
            NewProcess();
            PlayerLoop.SetLevel("MainmenuGarage");
            profile = WizardManager.Current.Profile;
            Assert.Equal(0.2f, profile.MusicVolume);
            Assert.Equal("Accelerometer", profile.ControlType);
            Assert.True(profile.ControlFlip);
            Assert.Equal(money + 100, profile.Money);
        }

        [Fact]
        public void SocialRewardsAreGivenOnceOrAfterTheirDaysAndSmsFallsBackToEmail()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            double money = w.Profile.Money;
            int gems = w.Profile.Gems;

            SettingsUI settings = OpenSettings();
            Click(settings, "SMSButton");
            GameObject dialog = GameObject.Find("messageTowButtons");
            utiles.findChildByName(dialog, "Button2").SendMessage("OnClick");
            Click(settings, "EmailButton");
            Assert.Equal(money + 100, w.Profile.Money);
            Assert.True(w.SocialReward(V0_SocialReward.SocialRewardTypes.Email, DateTime.UtcNow.AddDays(w.Profile.EmailRewardDays + 1)));
            Assert.Equal(money + 200, w.Profile.Money);

            w.SocialReward(V0_SocialReward.SocialRewardTypes.LoginFacebook, DateTime.UtcNow);
            w.SocialReward(V0_SocialReward.SocialRewardTypes.LoginFacebook, DateTime.UtcNow);
            Assert.Equal(2, w.Profile.FBLoginCount);
            Assert.Equal(gems + 10, w.Profile.Gems);
        }

        [Fact]
        public void DeveloperLogSwitchAddsAndRemovesTheDeveloperPanel()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            ProfileV0 profile = WizardManager.Current.Profile;
            SettingsUI settings = OpenSettings();
            GameObject wizardManager = WizardManager.Instance.gameObject;

            Click(settings, "iconOn");
            Assert.True(profile.DeveloperLog);
            Assert.NotNull(wizardManager.GetComponent<WizardManagerGUI>());
            Assert.True(settings.SendLogNow.gameObject.activeSelf);

            Click(settings, "iconOff");
            Assert.False(profile.DeveloperLog);
            Assert.Null(wizardManager.GetComponent<WizardManagerGUI>());
            Assert.False(settings.SendLogNow.gameObject.activeSelf);
            Assert.False(global::Debug.Enable);
        }

        [Fact]
        public void LanguageIsKeptAndAnUnknownCountryBecomesTheDefaultOne()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            Assert.True(w.SetLanguage("AR"));
            Assert.True(w.SetCountry("AE"));
            Assert.Equal("AE", w.Profile.CountryCode);
            Assert.True(w.SetCountry("XX"));
            Assert.Equal("CG", w.Profile.CountryCode);

            Application.Quit();
            NewProcess();
            PlayerLoop.SetLevel("MainmenuGarage");
            Assert.Equal("AR", WizardManager.Current.Profile.CurrentLanguage);
            Assert.Equal("CG", WizardManager.Current.Profile.CountryCode);
        }
    }
}
