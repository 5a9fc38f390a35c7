using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BuyTests : Engine
    {
        Wizard w;
        DeliveryMessage delivery;

        // The garage with its HUD and market screen, as the garage scene holds them, and a profile with the given cash and gold;
        // the HUD's market button, then the market's tab ("cars", "drivers").
        void OpenMarket(string tab, double money, int gems)
        {
            w = StartInGarage();
            Assert.True(w.SetMoney(money));
            Assert.True(w.SetGems(gems));
            GameObject screen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            PlayerLoop.Step();
            delivery = screen.GetComponent<TelvabexGuiObj>().deliveryMessage;
            screen.transform.Find("marketButton").SendMessage("OnClick");
            screen.transform.Find("topMenu/" + tab).SendMessage("OnClick");
            PlayerLoop.Step();
        }

        // The Buy button of the market item showing this key.
        static T ClickBuy<T>(string name) where T : MarketItemBehav
        {
            foreach (T item in UnityEngine.Object.FindObjectsOfType(typeof(T)))
            {
                if (item.gameObject.activeInHierarchy && item.transform.Find("name").GetComponent<UILabel>().text == name)
                {
                    item.transform.Find("Buy").SendMessage("OnClick");
                    return item;
                }
            }
            throw new Xunit.Sdk.XunitException("no market item " + name);
        }

        static messageTowButtons TwoButtons()
        {
            return (messageTowButtons)UnityEngine.Object.FindObjectOfType(typeof(messageTowButtons));
        }

        [Fact]
        public void CarBoughtInTheMarketWaitsForDeliveryOrArrivesAtOnceForGold()
        {
            OpenMarket("cars", 10000, 10);
            ClickBuy<MarketCarItem>("FJ Cruiser");

            CarV0 car = w.Profile.Garage.Cars[0];
            Assert.Equal(7000, w.Profile.Money);
            Assert.InRange((car.DeliverAt - DateTime.UtcNow).TotalMinutes, 19, 20);
            Assert.True(delivery.gameObject.activeSelf);

            delivery.button2.OnClick(); // "Deliver Now": 2 gold for 20 minutes
            Assert.Equal(8, w.Profile.Gems);
            Assert.True(car.DeliverAt <= DateTime.UtcNow);
            Assert.False(delivery.gameObject.activeSelf);
        }

        // The top menu's deal bar, on the deal the game made at an earlier start (kept in the player's preferences): the
        // deal's car is bought on the deal screen and the bar goes.
        [Fact]
        public void DealCarIsBoughtFromTheDealBar()
        {
            w = StartInGarage();
            PlayerPrefs.SetString(w.Profile.Name + "_DealEndDate", DateTime.Now.AddHours(72).ToString());
            PlayerPrefs.SetString(w.Profile.Name + "_DealCar", "Mustang");
            Assert.True(w.SetMoney(6000));
            Transform top = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform.Find("topMenu");
            PlayerLoop.Step();
            top.Find("dealBar").SendMessage("OnClick");
            PlayerLoop.Step();
            GameObject.Find("DealGui").transform.Find("buy").SendMessage("OnClick");

            Assert.Equal("Mustang", w.Profile.Garage.Cars[0].Key);
            Assert.Equal(0, w.Profile.Money);
            Assert.False(top.Find("dealBar").gameObject.activeSelf);
        }

        [Fact]
        public void DriverHiredInTheMarketArrivesAfterItsWait()
        {
            OpenMarket("drivers", 1000, 0);
            ClickBuy<MarketDriverItem>("Sniper");

            delivery.button1.OnClick(); // "I'll Wait"
            DriverItemV0 driver = w.Profile.Garage.Drivers[1];
            Assert.Equal("Sniper_1", driver.key);
            Assert.Equal(500, w.Profile.Money);
            Assert.InRange((driver.DeliverAt - DateTime.UtcNow).TotalMinutes, 9, 10);
            Assert.False(delivery.gameObject.activeSelf);
        }

        [Fact]
        public void WithoutTheCashNothingIsBoughtAndWithoutTheGoldNothingIsDelivered()
        {
            OpenMarket("cars", 5000, 0);
            ShowMessageTwoButtonsCommand ask = ClickBuy<MarketCarItem>("Mustang").GetComponent<ShowMessageTwoButtonsCommand>();
            Assert.Empty(w.Profile.Garage.Cars);
            Assert.Equal(5000, w.Profile.Money);
            Assert.Equal("Not Enough Cash", ask.message);
            Assert.Equal("InAppBuy", ask.button2Command); // a cash pack the store listed at the start

            MarketCarItem cruiser = ClickBuy<MarketCarItem>("FJ Cruiser");
            delivery.button2.OnClick();
            ask = cruiser.GetComponent<ShowMessageTwoButtonsCommand>();
            Assert.Equal(0, w.Profile.Gems);
            Assert.Contains("no enough gems", w.LastError);
            Assert.True(w.Profile.Garage.Cars[0].DeliverAt > DateTime.UtcNow);
            Assert.Equal("Not Enough Gold", ask.message);
        }

        [Fact]
        public void BuyUtilAsksBeforeSpendingGoldAndRefusesWhatCannotBePaid()
        {
            w = StartInGarage();
            ProfileV0.Market.Item camaro = w.MarketPlace.GetItem("Police_Camaro");
            int succeeded = 0, failed = 0;
            System.Action ok = () => succeeded++, fail = () => failed++;

            BuyUtil.BuyCar(camaro, ok, fail);
            Assert.Equal("Oops!", ((OkmessageButton)UnityEngine.Object.FindObjectOfType(typeof(OkmessageButton))).titleLabel.text);
            Assert.Equal(1, failed);

            Assert.True(w.SetGems(25));
            BuyUtil.BuyCar(camaro, ok, fail);
            TwoButtons().button2.OnClick(); // "Cancel"
            Assert.Equal(2, failed);
            Assert.Empty(w.Profile.Garage.Cars);

            PlayerLoop.Step();
            BuyUtil.BuyCar(camaro, ok, fail);
            TwoButtons().button1.OnClick(); // "OK"
            Assert.Equal(1, succeeded);
            Assert.Equal(5, w.Profile.Gems);
            Assert.Equal("Police_Camaro", w.Profile.Garage.Cars[0].Key);
        }

        // The garage's own items, in the garage level (its set of upgrades and decorations, garageLevel, and its HUD):
        // a player with a car opens the market from the top menu's add-driver button and taps its garage tab; a decoration
        // bought from its card waits for its delivery; the garage's levels, bought from the upgrade card, are delivered at
        // once for gold, the card then offering the next, and the garage shows the upgrade.
        [Fact]
        public void GarageDecorationAndTheGaragesLevelsAreBoughtOnTheMarketsGarageTab()
        {
            w = StartInGarage();
            Assert.True(w.SetMoney(35000));
            Assert.True(w.BuyItem(w.MarketPlace.GetItem("FJCruiser"), false)); // 3000
            Assert.True(w.SetGems(20));
            Transform set = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageLevel"))).transform;
            Transform top = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform.Find("topMenu");
            PlayerLoop.Step();
            top.Find("addDriver").SendMessage("OnClick");
            top.Find("garage").SendMessage("OnClick");
            Transform garage = TelvabexGUI.MainGui.Market.transform.Find("GaragePanel");
            delivery = TelvabexGUI.MainGui.deliveryMessage;

            garage.Find("Table/Page1/Decor_Neon_Sign/Buy").SendMessage("OnClick");
            delivery.button1.OnClick(); // "I'll Wait"
            GarageDecorItem decor = w.Profile.Garage.Decorations[0];
            Assert.Equal("Decor_Neon_Sign", decor.Key);
            Assert.InRange((decor.DeliverAt - DateTime.UtcNow).TotalMinutes, 29, 30);

            garage.Find("GarageUpgrade/Buy").SendMessage("OnClick");
            delivery.button2.OnClick(); // "Deliver Now": 6 gold for an hour
            Assert.Equal("Workshop", garage.Find("GarageUpgrade/name").GetComponent<UILabel>().text);
            garage.Find("GarageUpgrade/Buy").SendMessage("OnClick");
            delivery.button2.OnClick(); // 9 gold for an hour and a half
            Assert.Equal(new[] { "Garage_Level_1", "Garage_Level_2" }, w.Profile.Garage.GarageItems.ConvertAll(g => g.Key));
            Assert.True(w.Profile.Garage.GarageItems[1].DeliverAt <= DateTime.UtcNow);
            Assert.Equal(0, w.Profile.Money);
            Assert.Equal(5, w.Profile.Gems);
            Assert.True(set.Find("Upgrades/garage_1").gameObject.activeSelf);
        }

        // A bundle: the market opened from the top menu's add-driver button and its bundles tab tapped; the bundle,
        // bought from its card for its cars' price, brings its cars and its driver, delivered at once for gold.
        [Fact]
        public void BundleBoughtOnTheBundlesTabBringsItsCarsAndDriver()
        {
            w = StartInGarage();
            Assert.True(w.SetMoney(9000));
            Assert.True(w.SetGems(10));
            Transform top = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform.Find("topMenu");
            PlayerLoop.Step();
            top.Find("addDriver").SendMessage("OnClick");
            top.Find("bundles").SendMessage("OnClick");
            TelvabexGUI.MainGui.Market.transform.Find("BundlePanel/Table/Page1/Bundle_1/Buy").SendMessage("OnClick");
            TelvabexGUI.MainGui.deliveryMessage.button2.OnClick(); // "Deliver Now": 6 gold for an hour

            Assert.Equal("FJCruiser", w.Profile.Garage.Cars[0].Key);
            Assert.Equal("Mustang", w.Profile.Garage.Cars[1].Key);
            DriverItemV0 driver = w.Profile.Garage.Drivers[w.Profile.Garage.Drivers.Count - 1];
            Assert.Equal("Sniper_2", driver.key);
            Assert.True(driver.DeliverAt <= DateTime.UtcNow && w.Profile.Garage.Cars[1].DeliverAt <= DateTime.UtcNow);
            Assert.Equal(0, w.Profile.Money);
            Assert.Equal(4, w.Profile.Gems);
        }

        // The featured tab: it shows a premium car of the player's hood (drawn from the hood's premium cars), the
        // hood's cars by performance and the top menu's bundle offer; a player past the tutorial buys the premium car for gold
        // from its card.
        [Fact]
        public void PremiumCarOnTheFeaturedTabIsBoughtForGold()
        {
            w = StartInGarage();
            Assert.True(w.ChangeTutorial(w.Profile.TotalTutorial, 0, 0));
            Transform top = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform.Find("topMenu");
            PlayerLoop.Step();
            Assert.True(w.SetGems(20));
            top.Find("addDriver").SendMessage("OnClick");
            UnityEngine.Random.seed = 1; // the draw picks the Police Camaro
            top.Find("featured").SendMessage("OnClick");
            PlayerLoop.Step();
            Transform featured = TelvabexGUI.MainGui.Market.transform.Find("FeaturedPanel");
            Assert.Equal("Police Camaro", featured.Find("Featured/name").GetComponent<UILabel>().text);
            Assert.Equal("Mustang", featured.Find("Item1/name").GetComponent<UILabel>().text);
            string deal = PlayerPrefs.GetString(w.Profile.Name + "_DealCar"); // a car on the deal days of the month
            Assert.Equal(deal == "" ? "Starter team" : w.Profile.MarketPlace.GetItem(deal).Name, featured.Find("Offer/name").GetComponent<UILabel>().text);

            featured.Find("Featured/Buy").SendMessage("OnClick");
            TelvabexGUI.MainGui.deliveryMessage.button1.OnClick(); // "I'll Wait"
            CarV0 car = w.Profile.GetCarByKeyInReverseOrder("Police_Camaro");
            Assert.InRange((car.DeliverAt - DateTime.UtcNow).TotalMinutes, 39, 40);
            Assert.Equal(0, w.Profile.Gems);
        }
    }
}
