/*
 * Tests selling from the garage. GarageWith gives a profile 10000 money, buys the named cars
 * through the market and shows the garage HUD. Each test then sells through the HUD's sell handler
 * or Wizard.SellItem and checks the garage, the money and, after a restart, what was kept.
 */
using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SellTests : Engine
    {
        // The garage with its HUD, and a profile that has bought these cars from the market.
        static Wizard GarageWith(params string[] cars)
        {
            Wizard w = StartInGarage();
            // 10000 covers both cars bought in the first test, which leave 1000 of it.
            Assert.True(w.SetMoney(10000));
            foreach (string key in cars)
            {
                Assert.True(w.BuyItem(w.MarketPlace.GetItem(key), false));
            }
            UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            // One frame lets the instantiated HUD run before a test calls TelvabexGUI.MainGui.
            PlayerLoop.Step();
            return w;
        }

        static string[] Keys(Cars cars)
        {
            string[] keys = new string[cars.Count];
            for (int i = 0; i < cars.Count; i++) keys[i] = cars[i].Key;
            return keys;
        }

        [Fact]
        public void CarSoldFromTheGarageGivesItsPriceBackAndStaysSoldAfterARestart()
        {
            Wizard w = GarageWith("FJCruiser", "Mustang");
            Assert.Equal(1000, w.Profile.Money);

            // Sells the garage's car at index 0, FJCruiser. Money goes from 1000 to 4000, so the
            // sale returns 3000.
            TelvabexGUI.MainGui.onSellCarClicked(null, 0);
            Assert.Equal(new[] { "Mustang" }, Keys(w.Profile.Garage.Cars));
            Assert.Equal(4000, w.Profile.Money);
            Assert.False(w.Profile.IsPurchased(w.MarketPlace.GetItem("FJCruiser")));

            Application.Quit();
            // The quit and a fresh process make the next StartInGarage load the profile anew, so
            // the asserts below check what was saved.
            NewProcess();
            w = StartInGarage();
            Assert.Equal(new[] { "Mustang" }, Keys(w.Profile.Garage.Cars));
            Assert.Equal(4000, w.Profile.Money);
        }

        [Fact]
        public void DriverSoldLeavesItsCarWithoutADriver()
        {
            Wizard w = GarageWith("FJCruiser");
            // Index 0 shows the car came with a driver. After the driver's sale, -1 marks the car
            // as having none.
            Assert.Equal(0, w.Profile.Garage.Cars[0].DriverIndex);

            Assert.True(w.SellItem("Sniper_1", DateTime.UtcNow));
            Assert.Empty(w.Profile.Garage.Drivers);
            Assert.Equal(-1, w.Profile.Garage.Cars[0].DriverIndex);
            Assert.Equal(7500, w.Profile.Money);
        }

        [Fact]
        public void NothingIsSoldWhenTheMarketDoesNotKnowTheItemOrTheGarageIsEmpty()
        {
            Wizard w = GarageWith();
            int revision = w.Profile.LastRevision;

            Assert.False(w.SellItem("Lamborghini", DateTime.UtcNow));
            TelvabexGUI.MainGui.onSellCarClicked(null, null);
            // An unchanged LastRevision means neither call recorded a profile action.
            Assert.Equal(revision, w.Profile.LastRevision);
            Assert.Equal(10000, w.Profile.Money);
        }
    }
}
