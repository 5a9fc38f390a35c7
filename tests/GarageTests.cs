using System;
using System.Linq;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The garage: performance upgrades, looks, number plates, tuning, service,
    // on the garage scene as it would hold them: the HUD with its mechanic screen and delivery dialog, the car stand.
    public class GarageTests : Engine
    {
        const string Upgrades = "Mechanic/gui/UpgradeJob/";
        const string Tune = "Mechanic/gui/TuneJob/Tune/";
        const string Service = "Mechanic/gui/ServiceJob/Service/";

        Wizard wizard;
        GameObject hud;

        /// <summary>
        /// The first car is the FJ Cruiser that Garage delivers.
        /// </summary>
        CarV0 Car { get { return wizard.Profile.Garage.Cars[0]; } }

        // The game started up to the garage, a profile with money, gold and a delivered FJ Cruiser (price 3000), the HUD
        // and the car stand.
        void Garage(double money = 100000, int gems = 100)
        {
            wizard = StartInGarage();
            Assert.True(wizard.SetMoney(money));
            Assert.True(wizard.SetGems(gems));
            Assert.True(wizard.BuyItem(wizard.Profile.MarketPlace.GetItem("FJCruiser"), false));
            Assert.True(wizard.Delivery(V0_Delivery.ItemType.Car, 0, 0, DateTime.UtcNow));
            hud = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            UnityEngine.Object.Instantiate(Resources.Load("garageCar"));
            PlayerLoop.Step();
            // Opens the mechanic, so every test starts on its screen.
            Get<Action>("MechanicButton/Collider").OnClick();
        }

        T Get<T>(string path) where T : Component
        {
            return hud.transform.Find(path).GetComponent<T>();
        }

        void Click(string path)
        {
            // Unlike FuelTests' Click, this does not step a frame afterwards.
            hud.transform.Find(path).gameObject.SendMessage("OnClick");
        }

        // The two-button dialog the game shows for the screen at the path: its message, if one is shown.
        string Dialog(string sender)
        {
            GameObject dialog = GameObject.Find("messageTowButtons");
            if (dialog == null) return null;
            // Destroyed at once so that a later check does not find this dialog again; the message
            // is read from the sender's command.
            UnityEngine.Object.DestroyImmediate(dialog);
            return hud.transform.Find(sender).GetComponent<ShowMessageTwoButtonsCommand>().message;
        }

        // A new start of the program: the profile as its file replays it.
        ProfileV0 Restart()
        {
            // Quit, then the statics reset, so the profile comes back from its file in DataPath.
            Application.Quit();
            NewProcess();
            return StartInGarage().Profile;
        }

        static int[] Parts(CarV0 car)
        {
            // Same order as the tabs and the asserted arrays.
            return new[] { car.PrimaryEngine, car.PrimaryTransmission, car.PrimaryExhaust, car.PrimaryBrake, car.PrimaryWheel, car.PrimaryNos };
        }

        // Each part's tab in the mechanic, its upgrade (the engine's with "upgrade max"), then "Install Now" in
        // the delivery dialog pays the gold for the delivery time left; the first upgrade earns an achievement's cash.
        [Fact]
        public void PartsAreUpgradedInTheMechanicAndInstalledForGold()
        {
            Garage();
            Get<Action>("Mechanic/gui/upgradeButton").OnClick();
            foreach (string part in new[] { "engine", "transmission", "exhaust", "brake", "wheel", "nos" })
            {
                Get<Action>(Upgrades + part).OnClick();
                Click(Upgrades + (part == "engine" ? "upgradeMaxButton" : "upgradeButton"));
                Get<Action>("deliveryMessage/Button2").OnClick();
            }

            // Cash: 100000 - 3000 for the car = 97000.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Parts(Car));
            // parts 1000 + 700 + 500 + 600 + 800 + 900, achievement +500; gold 3 for 30 minutes, 2 for each 20
            Assert.Equal(97000 - 4500 + 500, wizard.Profile.Money);
            // 13 gold = 3 for the 30-minute part + 5 × 2 for the 20-minute parts.
            Assert.Equal(100 - 13, wizard.Profile.Gems);
            ProfileV0 replayed = Restart();
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Parts(replayed.Garage.Cars[0]));
            // 97000 - 4500 + 500 = 93000, the achievement cash included.
            Assert.Equal(93000, replayed.Money);
        }

        // An upgrade the player waits for is not installed before its delivery time; once the time has
        // passed (the mechanic closed), the garage's clock installs it.
        [Fact]
        public void AWaitedUpgradeIsInstalledByTheGarageClockOnlyOnceDue()
        {
            Garage();
            Get<Action>("Mechanic/gui/upgradeButton").OnClick();
            Get<Action>(Upgrades + "brake").OnClick();
            Click(Upgrades + "upgradeButton");
            Get<Action>("deliveryMessage/Button1").OnClick();
            Get<Action>("Mechanic/gui/closeButton").OnClick();

            Assert.True(RunUntil(() => Car.Tuning.IsDelivered)); // a tick of the clock (it also delivers the stock tune)
            // The stock brake and the waited upgrade; the stock brake stays primary until
            // delivery.
            Assert.Equal(2, Car.BrakeItems.Count);
            Assert.Equal(0, Car.PrimaryBrake);
            Car.BrakeItems[1].DeliverAt = DateTime.UtcNow.AddSeconds(-1); // twenty minutes later
            Assert.True(RunUntil(() => Car.PrimaryBrake == 1));
            Assert.True(Car.BrakeItems[1].IsDelivered);
        }

        // Rule: what the player cannot pay for is refused with the game's dialog, and nothing changes hands.
        [Fact]
        public void UpgradesDeliveriesAndTuningThePlayerCannotPayForAreRefused()
        {
            // 3500 - 3000 for the car leaves 500 cash and no gold.
            Garage(3500, 0);
            Get<Action>("Mechanic/gui/upgradeButton").OnClick();
            Click(Upgrades + "upgradeButton"); // the transmission's tab: 700 of the 500 left
            Assert.Equal("No Money!", Dialog(Upgrades + "transmission"));
            // Only the stock transmission: nothing was bought.
            Assert.Single(Car.TransmissionItems);

            Get<Action>(Upgrades + "exhaust").OnClick();
            Click(Upgrades + "upgradeButton"); // 500: bought, but no gold to install it now
            Get<Action>("deliveryMessage/Button2").OnClick();
            Assert.Equal("Not Enough Gold", Dialog(Upgrades + "exhaust"));
            Assert.Equal(2, Car.ExhaustItems.Count);
            Assert.Equal(0, Car.PrimaryExhaust);
            // 500 - 500: the exhaust is paid for, but it is left waiting because gold is short.
            Assert.Equal(0, wizard.Profile.Money);

            Assert.True(RunUntil(() => Car.Tuning.IsDelivered));
            hud.transform.Find("Mechanic/gui/tuneTab").gameObject.SendMessage("OnPress", true);
            Get<UISlider>(Tune + "height/bar").sliderValue = 0f;
            Get<UISlider>(Tune + "spring/bar").sliderValue = 1f;
            Click(Tune + "tuneButton"); // 1000
            // The command sits on the Tune object itself, hence the path without its trailing
            // slash.
            Assert.Equal("Not Enough Money", Dialog(Tune.TrimEnd('/')));
            // The stock tune stays delivered, since no new tune was started.
            Assert.True(Car.Tuning.IsDelivered);
        }

        // Rule: a part, look or delivery at an index the car does not have is refused with the action's error.
        [Fact]
        public void IndexesTheCarDoesNotHaveAreRefused()
        {
            Garage();
            // The car has only its stock item at index 0 of each kind.
            Assert.False(wizard.ChangeCarEngine(0, 1, DateTime.UtcNow));
            Assert.Equal("Not valid engine", wizard.LastError);
            Assert.False(wizard.ChangeCarSmoke(0, 1));
            Assert.Equal("Not valid smoke", wizard.LastError);
            // Arguments: type, car index, item index; the car has index 1 in neither.
            Assert.False(wizard.UpgradeDelivery(V0_Delivery.ItemType.Nos, 0, 1, 0, DateTime.UtcNow));
            Assert.Equal("car.NosItems.Count 1 Index is 1", wizard.LastError);
            Assert.False(wizard.UpgradeDelivery(V0_Delivery.ItemType.Nos, 1, 0, 0, DateTime.UtcNow));
            Assert.Equal("primary car is 1 but cars count is 1", wizard.LastError);
        }

        // Looks bought (ten minutes' delivery, eleven minutes ago) are put on the car by the garage's clock.
        [Fact]
        public void LooksBoughtArePutOnTheCarOnceDelivered()
        {
            Garage();
            foreach (string look in new[] { "Blue", "neon_Blue", "smoke_Red", "Tire_White" })
                Assert.True(wizard.BuyItem(wizard.Profile.MarketPlace.GetItem(look), false, string.Empty, DateTime.UtcNow.AddMinutes(-11)));

            Assert.True(RunUntil(() => Car.PrimaryColor == 1 && Car.PrimaryNeonColor == 1 && Car.PrimarySmoke == 1 && Car.PrimaryTireColor == 1));
            Assert.Equal("Blue", Car.BodyColors[1].Key);
            // 300 + 400 + 300 + 200 = 1200 off 97000.
            Assert.Equal(97000 - 300 - 400 - 300 - 200, wizard.Profile.Money);
        }

        // The tuning screen's sliders and traction set a new tune; "tune" pays for it, "Tune Now" delivers it for
        // gold, and the car on the stand gets it.
        [Fact]
        public void ATuneIsSetStartedAndDeliveredOntoTheCar()
        {
            Garage();
            // Waits for the stock tune first; a new tune is set only once it is delivered.
            Assert.True(RunUntil(() => Car.Tuning.IsDelivered)); // the stock tune of a new car
            hud.transform.Find("Mechanic/gui/tuneTab").gameObject.SendMessage("OnPress", true);
            Get<UISlider>(Tune + "width/bar").sliderValue = 1f;
            Get<UISlider>(Tune + "height/bar").sliderValue = 0f;
            Get<UISlider>(Tune + "spring/bar").sliderValue = 1f;
            Get<UISlider>(Tune + "damper/bar").sliderValue = 0f;
            Click(Tune + "traction/iconOn");
            Click(Tune + "tuneButton");
            // 97000 - 1000 for the tune.
            Assert.Equal(96000, wizard.Profile.Money);
            Assert.False(Car.Tuning.IsDelivered);

            Get<Action>("deliveryMessage/Button2").OnClick();
            PlayerLoop.Step();
            Assert.Equal(99, wizard.Profile.Gems);
            Assert.True(Car.Tuning.IsDelivered);
            Assert.True(Car.Tuning.TractionControl);
            WheelCollider wheel = GarageCar.visualModel.transform.Find("WheelFL").GetComponent<WheelCollider>();
            // Height 0 gives 0.45, spring 1 gives 40000, damper 0 gives 1000 and width 1 gives
            // -0.1; floats are compared to 3 decimals.
            Assert.Equal(0.45f, wheel.suspensionDistance, 3);
            Assert.Equal(40000f, wheel.suspensionSpring.spring);
            Assert.Equal(1000f, wheel.suspensionSpring.damper);
            Assert.Equal(-0.1f, GarageCar.visualModel.transform.Find("WheelFL").GetComponent<CarWheel>().wheelSpacing, 3);
        }

        // The service of the car's service item is paid (200), then the repair finishes it; closing the screen
        // saves the services, and a new start keeps both.
        [Fact]
        public void TheCarIsServicedAndRepaired()
        {
            Garage();
            hud.transform.Find("Mechanic/gui/serviceTab").gameObject.SendMessage("OnPress", true);
            ServiceItemInfo info = Get<ServiceItemInfo>(Service.TrimEnd('/'));
            Assert.Equal("Service", info.nameLabel.TextKey);
            Assert.Equal("Price: 200", info.descLabel.TextKey);

            Click(Service + "serviceButton");
            // 97000 - 200 for the service.
            Assert.Equal(96800, wizard.Profile.Money);
            Assert.True(info.repairButton.activeSelf);
            Click(Service + "repairButton");
            Assert.Equal(1, Car.ServiceItems[0].health);
            Get<Action>("Mechanic/gui/closeButton").OnClick();

            ProfileV0 replayed = Restart();
            Assert.Equal(96800, replayed.Money);
            Assert.Equal(1, replayed.Garage.Cars[0].ServiceItems[0].health);
        }

        // The mechanic opened again while the service runs shows it running and does not charge it again.
        [Fact]
        public void AServiceRunningIsNotChargedAgainWhenTheMechanicIsOpenedAgain()
        {
            Garage();
            hud.transform.Find("Mechanic/gui/serviceTab").gameObject.SendMessage("OnPress", true);
            ServiceItemInfo info = Get<ServiceItemInfo>(Service.TrimEnd('/'));
            Click(Service + "serviceButton");
            Assert.Equal(96800, wizard.Profile.Money);
            Get<Action>("Mechanic/gui/closeButton").OnClick();

            // The mechanic is opened again and the service tab pressed, as a player would.
            Get<Action>("MechanicButton/Collider").OnClick();
            hud.transform.Find("Mechanic/gui/serviceTab").gameObject.SendMessage("OnPress", true);
            Assert.Equal(96800, wizard.Profile.Money);
            Assert.True(info.repairButton.activeSelf);
        }

        // Rule: a plate's price is set by the length of its number, doubled for a palindrome; a plate is a known
        // country's code and one to five letters or digits.
        [Fact]
        public void NumberPlatePricesAndValidity()
        {
            // Five digits, a palindrome: 200; one digit: 20000; two digits, not a palindrome:
            // 5000.
            Assert.Equal(200, GameRules.NumberPlatePrice("AE_12321", true));
            Assert.Equal(20000, GameRules.NumberPlatePrice("AE_7", true));
            Assert.Equal(5000, GameRules.NumberPlatePrice("SA_12", true));
            // Lower case is accepted; six digits and an unknown country are not.
            Assert.True(GameRules.IsNumberPlateValid("KW_ab1"));
            Assert.False(GameRules.IsNumberPlateValid("AE_123456"));
            Assert.False(GameRules.IsNumberPlateValid("XX_12"));
        }

        // A finger put on a plate of the screen's list, moved dx along the list and lifted (a tap when dx is 0).
        static void Touch(NumberPlateSelect plate, float dx)
        {
            plate.gameObject.SendMessage("OnPress", true);
            PlayerLoop.Step();
            // The drag is sent as -dx, so the list moves by the offset from the touched plate to
            // the target.
            plate.gameObject.SendMessage("OnDrag", new Vector2(-dx, 0f));
            PlayerLoop.Step();
            plate.gameObject.SendMessage("OnPress", false);
            // A lifted finger sends both OnPress(false) and OnClick, as a tap does.
            plate.gameObject.SendMessage("OnClick");
            PlayerLoop.Step();
        }

        static NumberPlateSelect Plate(GameObject plates, string list, string number)
        {
            // Null until the plate is listed, so callers poll with RunUntil.
            return plates.transform.Find(list + "/table").GetComponentsInChildren<NumberPlateSelect>().FirstOrDefault(n => n.NumberPlate == number);
        }

        // On the plate screen the player drags the countries list to a country and types a number, which is suggested
        // when it is free; the plate tapped in the suggestions is bought through the server for its price in cash, and the
        // player's plate tapped is sold back for the same; a plate another profile has bought, or one the player's cash
        // does not pay for, is refused.
        [Fact]
        public void NumberPlatesAreBoughtAndSoldThroughTheServer()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                // Set before Garage starts the game, so it talks to this server; both are reset in
                // finally so no other test reaches it.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                Config.ProfileServerUrl = null;
                try
                {
                    Garage();
                    GameObject plates = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("numberPlateGui"));
                    PlayerLoop.Step();
                    NumberPlateSelect uae = Plate(plates, "countries", "AE_");
                    Touch(uae, Plate(plates, "countries", "SA_").transform.position.x - uae.transform.position.x);
                    plates.transform.Find("input").GetComponent<UIInput>().text = "12321";
                    NumberPlateSelect plate = null;
                    Assert.True(RunUntil(() => (plate = Plate(plates, "suggested", "SA_12321")) != null));
                    Touch(plate, 0f);
                    plates.transform.Find("buyButton").gameObject.SendMessage("OnClick");
                    // Also waits for the revision lock to clear, so the server's answer has been
                    // applied and not just sent.
                    Assert.True(RunUntil(() => wizard.Profile.Garage.NumberPlates.Count == 1 && wizard.LastDiffRevisionLock == -1));
                    Assert.Equal("SA_12321", wizard.Profile.Garage.NumberPlates[0]);
                    // 97000 - 200, the price of a five-digit palindrome.
                    Assert.Equal(96800, wizard.Profile.Money);
                    Assert.Equal("SA_12321", server.Store.UniqueNumbers()["numbers"][0]["number"].GetValue<string>());

                    Touch(Plate(plates, "player", "SA_12321"), 0f);
                    plates.transform.Find("sellButton").gameObject.SendMessage("OnClick");
                    Assert.True(RunUntil(() => wizard.Profile.Garage.NumberPlates.Count == 0 && wizard.LastDiffRevisionLock == -1));
                    // Sold back for the same 200.
                    Assert.Equal(97000, wizard.Profile.Money);
                    Assert.Empty(server.Store.UniqueNumbers()["numbers"].AsArray());

                    Wizard rival = Wizard.LoadIfExistOrCreate(System.IO.Path.Combine(DataPath, "rival.db"), true, "rival");
                    Assert.True(rival.SetMoney(1000));
                    // A null error means the rival now owns the plate the player has just sold.
                    Assert.Null(server.Store.BuyNumber("rival", "SA_12321", rival.LastDiff())["error"]);
                    int revision = wizard.Profile.LastRevision;
                    // The buy is tried again for the same plate, now the rival's.
                    plates.transform.Find("buyButton").gameObject.SendMessage("OnClick");
                    Assert.True(RunUntil(() => wizard.LastDiffRevisionLock == -1));
                    Assert.Empty(wizard.Profile.Garage.NumberPlates);
                    Assert.Equal(97000, wizard.Profile.Money);
                    // The refused buy leaves the revision where it was.
                    Assert.Equal(revision, wizard.Profile.LastRevision);

                    // the server sells no plate the player's cash does not pay for, as the game's rule refuses it
                    Assert.True(wizard.SetMoney(300));
                    // A two-digit plate costs 5000, above the 300 cash; the server holds only the
                    // rival's plate.
                    plates.transform.Find("input").GetComponent<UIInput>().text = "55";
                    Assert.True(RunUntil(() => (plate = Plate(plates, "suggested", "SA_55")) != null));
                    Touch(plate, 0f);
                    plates.transform.Find("buyButton").gameObject.SendMessage("OnClick");
                    Assert.True(RunUntil(() => wizard.LastDiffRevisionLock == -1));
                    Assert.Empty(wizard.Profile.Garage.NumberPlates);
                    Assert.Equal(300, wizard.Profile.Money);
                    Assert.Single(server.Store.UniqueNumbers()["numbers"].AsArray());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                    Config.ProfileServerUrl = null;
                }
            }
        }
    }
}
