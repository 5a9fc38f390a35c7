using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FuelTests : Engine
    {
        static Wizard Garage()
        {
            return StartInGarage();
        }

        static GameObject TopMenu()
        {
            GameObject top = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("topMenu"));
            PlayerLoop.Step();
            return top;
        }

        static void Click(GameObject root, string path)
        {
            root.transform.Find(path).gameObject.SendMessage("OnClick");
            PlayerLoop.Step();
        }

        static string OkTitle()
        {
            return GameObject.Find("OKmessageButton").GetComponent<OkmessageButton>().titleLabel.text;
        }

        // WizardManager's timer gives back a unit every FuelHealTime (20) minutes; the top menu's fuel button
        // fills the rest of the tank at once for a gold a unit ("Fill Now").
        [Fact]
        public void FuelComesBackOverTimeAndWithGoldFromTheTopMenu()
        {
            Wizard w = Garage();
            Assert.True(w.SetFuel(3));
            // 61 minutes is three 20-minute units, so 3 + 3 = 6; the extra minute keeps the third
            // unit due.
            w.Profile.LastHealFuelDate = DateTime.UtcNow.AddMinutes(-61);
            PlayerLoop.Run(70);
            Assert.Equal(6, w.Profile.Fuel);
            // The date moves forward by the units given, leaving only the odd minute behind now.
            Assert.True(DateTime.UtcNow - w.Profile.LastHealFuelDate < TimeSpan.FromMinutes(1));

            Assert.True(w.SetGems(5));
            Click(TopMenu(), "addFuel");
            Click(GameObject.Find("DeliveryVideoMessage"), "Button2");
            Assert.Equal(10, w.Profile.Fuel);
            // Filling from 6 to 10 is four units, paid at a gold each: 5 - 4 = 1.
            Assert.Equal(1, w.Profile.Gems);
            Assert.Null(GameObject.Find("DeliveryVideoMessage"));
        }

        [Fact]
        public void TheTimerStopsAtAFullTankAndDistrustsAClockSetBack()
        {
            Wizard w = Garage();
            Assert.True(w.SetFuel(8));
            // Three hours would be nine units, but the tank stops at 10.
            w.Profile.LastHealFuelDate = DateTime.UtcNow.AddHours(-3);
            PlayerLoop.Run(70);
            Assert.Equal(10, w.Profile.Fuel);

            Assert.True(w.SetFuel(4));
            // A last-heal date in the future is taken as a clock set back: no fuel is given, the
            // date is brought back to no later than now, and a "Time" dialog is shown.
            w.Profile.LastHealFuelDate = DateTime.UtcNow.AddHours(2);
            PlayerLoop.Run(70);
            Assert.Equal(4, w.Profile.Fuel);
            Assert.True(w.Profile.LastHealFuelDate <= DateTime.UtcNow);
            Assert.Equal("Time", OkTitle());
        }

        [Fact]
        public void AFullTankOrTooLittleGoldFillsNothing()
        {
            Wizard w = Garage();
            GameObject top = TopMenu();
            // A new profile's tank is already full.
            Click(top, "addFuel");
            Assert.Null(GameObject.Find("DeliveryVideoMessage"));
            Assert.Equal("fuel is full", OkTitle());

            Assert.True(w.SetFuel(3));
            Assert.True(w.SetGems(6));
            // Seven units are missing but there are only six gold, so nothing changes and a
            // two-button dialog is shown instead.
            Click(top, "addFuel");
            Click(GameObject.Find("DeliveryVideoMessage"), "Button2");
            Assert.Equal(3, w.Profile.Fuel);
            Assert.Equal(6, w.Profile.Gems);
            Assert.NotNull(GameObject.Find("messageTowButtons"));
        }

        // Special fuel is bought on the team screen (1 race for 5 gold) while the gold lasts; it is paid by its price,
        // whatever the number of races (the race screen sells 5 for 1 gold).
        [Fact]
        public void SpecialFuelIsPaidByItsPrice()
        {
            Wizard w = Garage();
            Assert.True(w.SetGems(8));
            TeamVSTeam team = TeamVSTeam.Create();
            PlayerLoop.Step();
            Click(team.gameObject, "specialFuel");
            Assert.Equal(1, w.Profile.SpecialFuel);
            // 8 - 5 = 3; the second buy needs 5 and is refused.
            Assert.Equal(3, w.Profile.Gems);
            Click(team.gameObject, "specialFuel");
            Assert.Equal(1, w.Profile.SpecialFuel);
            Assert.Equal("no gold", OkTitle());

            // 5 races for 1 gold: special fuel 1 + 5 = 6, gold 3 - 1 = 2; 1 race for 5 gold is
            // refused with 2 left.
            Assert.True(w.BuySpecialFuel(5, DateTime.UtcNow, 1));
            Assert.False(w.BuySpecialFuel(1, DateTime.UtcNow, 5));
            Assert.Equal(6, w.Profile.SpecialFuel);
            Assert.Equal(2, w.Profile.Gems);
        }
    }
}
