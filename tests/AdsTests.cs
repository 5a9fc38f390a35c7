/*
 * Checks the fuel top-up dialog when no video ad is available. Its watch button is switched off
 * and shows a disabled texture. Tapping it closes the dialog, gives no fuel and logs why.
 */
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdsTests : Engine
    {
        [Fact]
        public void WithNoVideoAdTheFuelDialogsWatchButtonIsOffAndGivesNoFuel()
        {
            Wizard w = StartInGarage();
            // the game captures its log from the start (InGameLog): the log is seen there
            ((InGameLog)Object.FindObjectOfType(typeof(InGameLog))).OnLog += (condition, stackTrace, type) => Log.Add(condition);
            // Fuel is set 5 below the maximum, so any fuel given would show in the final check.
            Assert.True(w.SetFuel(w.Profile.MaxFuel - 5));
            GameObject hud = (GameObject)Object.Instantiate(Resources.Load("topMenu"));
            PlayerLoop.Step();

            utiles.findChildByName(hud, "addFuel").SendMessage("OnClick");
            PlayerLoop.Step();
            GameObject dialog = GameObject.Find("DeliveryVideoMessage");
            GameObject watch = utiles.findChildByName(dialog, "Button3");
            Assert.False(watch.GetComponent<Collider>().enabled);
            Assert.Equal("generic_btn_d", utiles.findChildByName<UITextureDynamic>(watch, "texture").File);

            watch.SendMessage("OnClick");
            PlayerLoop.Step();
            // Unity's overloaded == reports a destroyed GameObject as null, so this checks that
            // the dialog was destroyed.
            Assert.True(dialog == null);
            Assert.Equal(w.Profile.MaxFuel - 5, w.Profile.Fuel);
            Assert.Contains("No video ad to show for Fuel", Log);
        }
    }
}
