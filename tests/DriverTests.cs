using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DriverTests : Engine
    {
        /// <summary>
        /// Path under garageGui to the drivers screen's buttons; the names below are appended to
        /// it.
        /// </summary>
        const string Panel = "garageDriversGui/GarageDrivers/gui/";

        static Wizard Garage()
        {
            return StartInGarage();
        }

        static void Click(GameObject root, string path)
        {
            // A frame follows each OnClick so the click's effects are in place before the next
            // assertion.
            root.transform.Find(path).gameObject.SendMessage("OnClick");
            PlayerLoop.Step();
        }

        // The garage (its HUD with the drivers screen) and a delivered car.
        static GameObject GarageWithCar(Wizard w)
        {
            ProfileV0.Market.Item car = w.Profile.MarketPlace.GetItem("FJCruiser");
            Assert.True(w.SetMoney(car.Price));
            Assert.True(w.SetGems(car.GoldForDelivery));
            Assert.True(w.BuyItem(car, false));
            Assert.True(w.Delivery(V0_Delivery.ItemType.Car, 0, car.GoldForDelivery, DateTime.UtcNow));
            GameObject gui = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            PlayerLoop.Step();
            return gui;
        }

        // The drivers screen opened from the garage's driver button, on the given driver.
        static void OpenDrivers(GameObject gui, int driver)
        {
            Click(gui, "garageDriversGui/driverButton");
            PlayerLoop.Run(2);
            // Driver buttons are numbered from 1, so driver index 0 is "driver1".
            Click(gui, Panel + "camera/root/driver" + (driver + 1));
        }

        // The drivers screen open on the first driver, with money and gold to spend.
        static GameObject DriversScreen(Wizard w, double money, int gems)
        {
            GameObject gui = GarageWithCar(w);
            OpenDrivers(gui, 0);
            // Set after the screen opens, replacing whatever buying and delivering the car left.
            Assert.True(w.SetMoney(money));
            Assert.True(w.SetGems(gems));
            return gui;
        }

        // A driver hired from the market's driver card (the top menu's "+ driver") and delivered at once, trained on the
        // drivers screen to level 2 and on to level 3, each finished at once for gold, then put in the car and taken out again.
        [Fact]
        public void HireTrainAndAssignADriverFromTheGarage()
        {
            Wizard w = Garage();
            GameObject gui = GarageWithCar(w);
            Assert.True(w.SetMoney(5000));
            Assert.True(w.SetGems(6));
            Click(gui, "topMenu/addDriver");
            MarketDriverItem card = Array.Find(gui.GetComponentsInChildren<MarketDriverItem>(), d => d.Name.text == w.Profile.MarketPlace.GetItem("Sniper_1").Name);
            Click(card.gameObject, "Buy");
            Click(gui, "deliveryMessage/Button2");
            DriverItemV0 hired = w.Profile.Garage.Drivers[1];
            Assert.True(hired.DeliverAt <= DateTime.UtcNow);
            // 5000 less the driver's price gives 4500; delivering at once took 1 of the 6 gold.
            Assert.Equal(4500, w.Profile.Money);
            Assert.Equal(5, w.Profile.Gems);

            OpenDrivers(gui, 1);
            double money = w.Profile.Money;
            Click(gui, Panel + "upgradeButton");
            Assert.True(hired.wasUpgradeStarted);
            // Training to level 2 costs 1500.
            Assert.Equal(money - 1500, w.Profile.Money);
            Click(gui, "deliveryMessage/Button2");
            Assert.Equal(2, hired.level);
            Assert.Equal(40, hired.CPI);
            Assert.Equal(3, w.Profile.Gems);

            Click(gui, Panel + "upgradeButton");
            Click(gui, "deliveryMessage/Button2");
            Assert.Equal(3, hired.level);
            Assert.Equal(60, hired.CPI);
            // Level 3 costs 3000 more (4500 in all); finishing level 2 at once took 2 gold (5 to
            // 3) and level 3 the last 3.
            Assert.Equal(money - 4500, w.Profile.Money);
            Assert.Equal(0, w.Profile.Gems);

            Click(gui, Panel + "assignButton");
            Assert.Equal(1, w.Profile.Garage.Cars[0].DriverIndex);
            Click(gui, Panel + "unassignButton");
            // -1 is a car with no driver.
            Assert.Equal(-1, w.Profile.Garage.Cars[0].DriverIndex);
        }

        // Training the player waits for ends on WizardManager's timer, also after a restart of the game.
        [Fact]
        public void AWaitedTrainingEndsOnTheClockAfterARestart()
        {
            Wizard w = Garage();
            GameObject gui = DriversScreen(w, 1500, 0);
            Click(gui, Panel + "upgradeButton");
            // Button1 waits rather than paying gold; the end falls more than 29 minutes ahead.
            Click(gui, "deliveryMessage/Button1");
            DateTime due = w.Profile.Garage.Drivers[0].StartUpgradeLevelDate;
            Assert.True(due > DateTime.UtcNow.AddMinutes(29));
            Application.Quit();

            NewProcess();
            w = Garage();
            DriverItemV0 driver = w.Profile.Garage.Drivers[0];
            Assert.True(driver.wasUpgradeStarted);
            Assert.Equal(due, driver.StartUpgradeLevelDate);
            Assert.Equal(1, driver.level);
            // A due date in the past lets the timer end the training within the 70 frames run.
            driver.StartUpgradeLevelDate = DateTime.UtcNow.AddSeconds(-1);
            PlayerLoop.Run(70);
            Assert.Equal(2, driver.level);
            Assert.False(driver.wasUpgradeStarted);
            // The 1500 paid to start is not given back.
            Assert.Equal(0, w.Profile.Money);
        }

        // A degraded driver keeps the level he reached and gets it back for nothing; below level 1 he cannot go.
        [Fact]
        public void ADroppedLevelComesBackFree()
        {
            Wizard w = Garage();
            GameObject gui = DriversScreen(w, 1500, 2);
            GameObject drivers = gui.transform.Find("garageDriversGui/GarageDrivers").gameObject;
            DriverItemV0 driver = w.Profile.Garage.Drivers[0];
            Click(gui, Panel + "upgradeButton");
            Click(gui, "deliveryMessage/Button2");
            Assert.Equal(2, driver.level);

            drivers.SendMessage("DowngradeDriver");
            Assert.Equal(1, driver.level);
            // reachedLevel stays 2, so the next upgrade restores level 2 with no money or gold
            // spent.
            Assert.Equal(2, driver.reachedLevel);
            Click(gui, Panel + "upgradeButton");
            Assert.Equal(2, driver.level);
            Assert.Equal(0, w.Profile.Money);
            Assert.Equal(0, w.Profile.Gems);

            drivers.SendMessage("DowngradeDriver");
            int revision = w.Profile.LastRevision;
            drivers.SendMessage("DowngradeDriver");
            Assert.Equal(1, driver.level);
            // At level 1 a further downgrade changes nothing and writes no revision.
            Assert.Equal(revision, w.Profile.LastRevision);
        }

        // Training starts only with the money for it, and ends at once only with the gold for it.
        [Fact]
        public void TrainingNeedsMoneyAndTrainingNowNeedsGold()
        {
            Wizard w = Garage();
            // 1499 is one short of the 1500 price, so the two-button message shows and nothing
            // starts.
            GameObject gui = DriversScreen(w, 1499, 1);
            DriverItemV0 driver = w.Profile.Garage.Drivers[0];
            Click(gui, Panel + "upgradeButton");
            Assert.False(driver.wasUpgradeStarted);
            Assert.Equal(1499, w.Profile.Money);
            Assert.NotNull(GameObject.Find("messageTowButtons"));

            Assert.True(w.SetMoney(1500));
            Click(gui, Panel + "upgradeButton");
            // With 1 gold, Button2 cannot finish the training: it stays started at level 1 and the
            // gold stays 1.
            Click(gui, "deliveryMessage/Button2");
            Assert.True(driver.wasUpgradeStarted);
            Assert.Equal(1, driver.level);
            Assert.Equal(1, w.Profile.Gems);
        }

        // The profile screen's Sniper button (opened from the garage's player name) lists the player's Sniper drivers
        // (MyDrivers); the picked driver goes in the car in front; a driver moved there leaves the car he drove.
        [Fact]
        public void ADriverPutInAnotherCarLeavesTheFirst()
        {
            Wizard w = Garage();
            Assert.True(w.SetMoney(9500));
            foreach (string key in new[] { "FJCruiser", "Mustang", "Sniper_1" })
                Assert.True(w.BuyItem(w.Profile.MarketPlace.GetItem(key), false));
            LorleMex.Garage garage = w.Profile.Garage;
            // The driver bought goes into car 0, while car 1 is the one in front.
            Assert.Equal(1, garage.PrimaryCar);
            Assert.Equal(0, garage.Cars[0].DriverIndex);

            GameObject gui = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            PlayerLoop.Step();
            Click(gui, "topMenu/playerNameButton");
            Click(GameObject.Find("profile_gui"), "Panel/AnchorCenterProfile/page/Sniper");
            GameObject list = GameObject.Find("MyDrivers");
            Assert.Equal("Sniper", list.GetComponent<Profile_MyDrivers>().onlyCategory);
            Click(list, "camera/root/driver1");
            Assert.Equal(0, garage.Cars[1].DriverIndex);
            Assert.Equal(-1, garage.Cars[0].DriverIndex);
            // Unity's == null is true for a destroyed object: the list closes once a driver is
            // picked.
            Assert.True(list == null);
        }
    }
}
