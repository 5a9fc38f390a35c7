/*
 * Offers a player one of three help dialogs and carries out the chosen one: buy a car or driver
 * the player lacks, race with a stronger owned team, or upgrade one car part or driver level
 * toward a target CPI. Each show method stores its choice (car or driver to buy, market item,
 * delivery gold, team, upgrade plan, price totals) in instance fields, and the matching button
 * handler reads those fields later. A show method must therefore run before its handler, and a
 * later show call overwrites the earlier choice. Nested types hold session, config, appointment
 * and calendar data, and Market answers catalog lookups by key, category, tier and key prefix.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;
using PelriVio;


namespace LorleMex
{
    public partial class ProfileV0
    {

        
        public class GamePlayedSession
        {

            /// <summary>
            /// Paired with Time below to record one played session.
            /// </summary>
            public GamePropertySnapshotV0 gp;
            public DateTime Time;

            public GamePlayedSession()
            {
            }
        }

        /// <summary>
        /// Ad, reward and tutorial-economy settings; the initialised tutorial and fuel fields keep
        /// those defaults unless assigned.
        /// </summary>
        public class ConfigValues
        {
            // POP config
            public int MinSessionToDisplayAd;
            public int MaxSessionToDisplayAd;
            public int TimeDiffBetweenEachAd;
            public int MaxAdsPerDay;
            public int MaxFuelPerDay;
            public int MaxNosPerDay;
            public int MaxCashPerDay;

            public int CashReward;
            public int SkipVideoCashReward;
            public int SessionCountForPauseScreenAds;
            public int SessionCountForAfterMarketAds;
            public int SessionCountForSocialInteractionAds;
            public int SessionCountForAfterWatchingReplayAds;
            public int SessionCountForGiftInteractionsAds;
            public int OneDayNosReward;
            public int TwoDayNosReward;
            public int ThreeDayNosReward;
            public int FourDayNosReward;
            public int FiveDayNosReward;

            /// <summary>
            /// The values given here only apply when an instance is built without overwriting them.
            /// </summary>
            public int FuelHealTime = 20;
            public int TutorialMoney = 66000;
            public int TutorialGems = 40;
            public int TutorialCarPrice = 24000;
            public int TutorialCarGold = 5;
            public int TutorialDriverPrice = 16000;
            public int TutorialDriverGold = 1;
            public int TutorialCarUpgradeMoneyPrice = 1200;
            public int TutorialCarUpgradeGoldPrice = 8;

            // ADs Probability Rates (%)
            public int FlurryAdsProbability;
            public int ChartboostAdsProbability;

            public bool FlurryAdsFlag;
            public bool ChartBoostAds;
            public bool ApplifierImpactAds;
            public bool TapForTapAds;
            public bool AppFloodAds;
            public bool PlayHavenAds;

            /// <summary>
            /// Value equality that compares every field declared in this class, ints and bools
            /// alike, so two configs differing in any single setting are unequal.
            /// </summary>
            public override bool Equals(System.Object obj)
            {
                if (obj == null)
                    return false;
                // If parameter cannot be cast to ConfigValues return false.
                ConfigValues config = obj as ConfigValues;
                // The cast also accepts instances of a derived type, which are then compared on
                // these fields only.
                if (config == null)
                    return false;

                // Return true if the fields match:
                return (this.MinSessionToDisplayAd == config.MinSessionToDisplayAd) &&
                    (this.MaxSessionToDisplayAd == config.MaxSessionToDisplayAd) &&
                    (this.TimeDiffBetweenEachAd == config.TimeDiffBetweenEachAd) &&
                    (this.MaxAdsPerDay == config.MaxAdsPerDay) &&
                    (this.MaxFuelPerDay == config.MaxFuelPerDay) &&
                    (this.MaxNosPerDay == config.MaxNosPerDay) &&
                    (this.MaxCashPerDay == config.MaxCashPerDay) &&
                    (this.CashReward == config.CashReward) &&
                    (this.SkipVideoCashReward == config.SkipVideoCashReward) &&
                    (this.SessionCountForPauseScreenAds == config.SessionCountForPauseScreenAds) &&
                    (this.SessionCountForAfterMarketAds == config.SessionCountForAfterMarketAds) &&
                    (this.SessionCountForSocialInteractionAds == config.SessionCountForSocialInteractionAds) &&
                    (this.SessionCountForAfterWatchingReplayAds == config.SessionCountForAfterWatchingReplayAds) &&
                    (this.SessionCountForGiftInteractionsAds == config.SessionCountForGiftInteractionsAds) &&
                    (this.OneDayNosReward == config.OneDayNosReward) &&
                    (this.TwoDayNosReward == config.TwoDayNosReward) &&
                    (this.ThreeDayNosReward == config.ThreeDayNosReward) &&
                    (this.FourDayNosReward == config.FourDayNosReward) &&
                    (this.FiveDayNosReward == config.FiveDayNosReward) &&
                    (this.FlurryAdsProbability == config.FlurryAdsProbability) &&
                    (this.ChartboostAdsProbability == config.ChartboostAdsProbability) &&
                    (this.FuelHealTime == config.FuelHealTime) &&
                    (this.TutorialMoney == config.TutorialMoney) &&
                    (this.TutorialGems == config.TutorialGems) &&
                    (this.TutorialCarPrice == config.TutorialCarPrice) &&
                    (this.TutorialCarGold == config.TutorialCarGold) &&
                    (this.TutorialDriverPrice == config.TutorialDriverPrice) &&
                    (this.TutorialDriverGold == config.TutorialDriverGold) &&
                    (this.TutorialCarUpgradeMoneyPrice == config.TutorialCarUpgradeMoneyPrice) &&
                    (this.TutorialCarUpgradeGoldPrice == config.TutorialCarUpgradeGoldPrice) &&
                    (this.FlurryAdsFlag == config.FlurryAdsFlag) &&
                    (this.ChartBoostAds == config.ChartBoostAds) &&
                    (this.ApplifierImpactAds == config.ApplifierImpactAds) &&
                    (this.TapForTapAds == config.TapForTapAds) &&
                    (this.AppFloodAds == config.AppFloodAds) &&
                    (this.PlayHavenAds == config.PlayHavenAds);
            }

        }

        public class Appointment
        {
            public ProfileV0.AppointmentsType Type;
            public DateTime CreatedAt;
            public List<string> Restrictions;
            public bool Played;
            public bool Denied;
        }

     
        /// <summary>
        /// A scheduled event bound to a profile; its game property is resolved lazily from
        /// Profile.Events by the Action key.
        /// </summary>
        public class CalendarEvent
        {
            public ProfileV0 Profile;
            public DateTime Date;
            public string ID;
            public string Icon;
            public string Trigger;
            public string Message;
            public string Action;
            public string SpecialRewards;
            public List<string> Restrictions;
            public bool randomized; // randomized interval when true;

            /// <summary>
            /// Backing field for GP; null means not yet resolved or cleared by the setter.
            /// </summary>
            private GamePropertyV0 _gp;

            public int DeliverAfter;
            public int Priority;
            public int GracePeriod;

            
            public bool NotificationInGame;
            public bool NotificationInFacebook;

            /// <summary>
            /// Requires Profile to be set before the first read, because the getter dereferences
            /// it.
            /// </summary>
            public GamePropertyV0 GP
            {
                get
                {
                    // Resolution happens only while nothing is cached and Action is a known event
                    // key; if the key is missing the getter returns null and tries again on the
                    // next read. Once cached, later changes to Profile.Events are not seen until
                    // the setter assigns null.
                    if (_gp == null && Profile.Events.ContainsKey(Action))
                        _gp = Profile.Events[Action].ToLastVersion().CreateCopy();

                    return _gp;
                }
                set
                {
                    _gp = value;
                }
            }

        }

        /// <summary>
        /// Plans the upgrades needed for this player's team to reach the given CPI. For each car it
        /// picks one part to raise, for each non-"me" driver it allows level raises, then raises
        /// car parts first and driver levels second, one step at a time, until the projected CPI
        /// reaches cpi or every candidate is at its cap.
        /// </summary>
        private UpgradesRequired getUpgradesToReachCPI(double cpi)
        {
            UpgradesRequired upgrad = new UpgradesRequired();
            // The plan is built from the current message session's player data, not from the
            // garage directly.
            PelriVio.PlayerData currSessionPlayerData = _releventMessageSession.GetPlayerData(Name);
            for (int i = 0; i < currSessionPlayerData.CarsData.Count; i++)
            {
                // Special cars are never offered for upgrade.
                if (currSessionPlayerData.CarsData[i].car.isSpecialCar())
                    continue;

                CarUpgrade cu = new CarUpgrade();
                cu.sessionCar = currSessionPlayerData.CarsData[i];
                cu.car = currSessionPlayerData.CarsData[i].car;
                // The first part below level 4, in the order Engine, Wheel, Transmission, Brake,
                // Exhaust, Nos, is the only part considered for this car. Both primaryIndex
                // (target) and carPrimaryIndex (current) start at the same value, so an untouched
                // plan means no upgrade.
                if (currSessionPlayerData.CarsData[i].car.PrimaryEngine < 4)
                {
                    cu.upgradeType = ProfileV0.Market.Category.Engine;
                    cu.deliverType = V0_Delivery.ItemType.Engine;
                    cu.primaryIndex = cu.carPrimaryIndex = cu.car.PrimaryEngine;
                }
                else if (currSessionPlayerData.CarsData[i].car.PrimaryWheel < 4)
                {
                    cu.upgradeType = ProfileV0.Market.Category.Wheel;
                    cu.deliverType = V0_Delivery.ItemType.Wheel;
                    cu.primaryIndex = cu.carPrimaryIndex = cu.car.PrimaryWheel;
                }
                else if (currSessionPlayerData.CarsData[i].car.PrimaryTransmission < 4)
                {
                    cu.upgradeType = ProfileV0.Market.Category.Transmission;
                    cu.deliverType = V0_Delivery.ItemType.Transmission;
                    cu.primaryIndex = cu.carPrimaryIndex = cu.car.PrimaryTransmission;
                }
                else if (currSessionPlayerData.CarsData[i].car.PrimaryBrake < 4)
                {
                    cu.upgradeType = ProfileV0.Market.Category.Brake;
                    cu.deliverType = V0_Delivery.ItemType.Brake;
                    cu.primaryIndex = cu.carPrimaryIndex = cu.car.PrimaryBrake;
                }
                else if (currSessionPlayerData.CarsData[i].car.PrimaryExhaust < 4)
                {
                    cu.upgradeType = ProfileV0.Market.Category.Exhaust;
                    cu.deliverType = V0_Delivery.ItemType.Exhaust;
                    cu.primaryIndex = cu.carPrimaryIndex = cu.car.PrimaryExhaust;
                }
                else if (currSessionPlayerData.CarsData[i].car.PrimaryNos < 4)
                {
                    cu.upgradeType = ProfileV0.Market.Category.Nos;
                    cu.deliverType = V0_Delivery.ItemType.Nos;
                    cu.primaryIndex = cu.carPrimaryIndex = cu.car.PrimaryNos;
                }
                else
                {

                }
                // Items are looked up even when no part qualified; such a car is then dropped by
                // the check below.
                cu.items = MarketPlace.GetAllItemsByCar(cu.car.Model, cu.upgradeType);
                // A car whose six parts are all at level 4 or above leaves upgradeType unset and
                // is skipped.
                if (!string.IsNullOrEmpty(cu.upgradeType))
                    upgrad.cars.Add(cu);

                // Drivers whose category contains "me" are never offered a level upgrade.
                if (currSessionPlayerData.CarsData[i].driver.category.Contains("me") == false)
                {
                    DriverUpgrade du = new DriverUpgrade();
                    // PlayingDrivers must line up with CarsData by position, because index i from
                    // the session list is used to find the garage driver.
                    int driverIndex = PlayingDrivers[i];
                    du.sessionCar = currSessionPlayerData.CarsData[i];
                    du.driver = Garage.Drivers[driverIndex];
                    du.level = (int)currSessionPlayerData.CarsData[i].driver.level;
                    // Level 5 is the cap, so drivers already there are left out.
                    if (du.level < 5)
                        upgrad.drivers.Add(du);
                }
            }
            // Baseline CPI; each loop below compares baseline plus the whole plan's improvement
            // against the target.
            double myCPI = getMyTotalCPI();
            for (int i = 0; i < upgrad.cars.Count; i++)
            {

                // The improvement is recomputed after every increment, so cars earlier in the list
                // absorb as much of the gap as they can before later cars get a step. With a
                // baseline of 100 and a target of 110, a car at index 1 climbs until index 4 or
                // until the reported improvement reaches 10.
                for (double imp = upgrad.GetCPIImprovement();
                    upgrad.cars[i].primaryIndex < 4 &&
                    (myCPI + imp) < cpi;
                    imp = upgrad.GetCPIImprovement())
                {
                    upgrad.cars[i].primaryIndex++;
                }
            }
            // Drivers are raised only after all car steps, so they cover only the gap the cars
            // could not close.
            for (int i = 0; i < upgrad.drivers.Count; i++)
            {
                while (
                    upgrad.drivers[i].level < 5 &&
                    (myCPI + upgrad.GetCPIImprovement()) < cpi)
                {
                    upgrad.drivers[i].level++;
                }
            }
            return upgrad;
        }

        /// <summary>
        /// True when every car in myTierMarketCars and every driver in marketDrivers is owned; two
        /// empty lists also give true. Drivers are matched by their item's category here, not by
        /// market key.
        /// </summary>
        private bool allTeamPurshased()
        {
            for (int i = 0; i < this.myTierMarketCars.Count; i++)
            {
                if (!IHaveCar(myTierMarketCars[i].Key))
                    return false;
            }
            for (int i = 0; i < this.marketDrivers.Count; i++)
            {
                if (!IHaveDriver(((DriverItemV0)marketDrivers[i].Data).category))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Collects up to count unowned cars and up to count unowned drivers, in market order,
        /// skipping excluded keys. Owned entries do not count toward the limit. Because the limit
        /// is checked after each entry, a count of zero or less still lets the first non-excluded
        /// entry through if it is unowned.
        /// </summary>
        private TeamRequired getNextBetterTeam(List<string> excludeCars, List<string> excludeDrivers, int count, int hood = -1)
        {
            TeamRequired tm = new TeamRequired();

            for (int i = 0; i < this.myTierMarketCars.Count; i++)
            {
                // Exclusion is by exact market key, so callers can ask for alternatives after an
                // offer was declined.
                if (excludeCars.Contains(this.myTierMarketCars[i].Key))
                    continue;
                if (!IHaveCar(this.myTierMarketCars[i].Key))
                {
                    tm.cars.Add((CarV0)this.myTierMarketCars[i].Data);
                }
                if (tm.cars.Count >= count)
                    break;
            }

            for (int i = 0; i < marketDrivers.Count; i++)
            {
                if (excludeDrivers.Contains(marketDrivers[i].Key))
                    continue;
                if (!IHaveDriver(marketDrivers[i].Key))
                {
                    tm.drivers.Add((DriverItemV0)marketDrivers[i].Data);
                }
                if (tm.drivers.Count >= count)
                    break;

            }
            return tm;
        }

        /// <summary>
        /// Offers the first car of the team, or if there are no cars, its first driver. The chosen
        /// item and its delivery gold are kept in fields for onBuyTeamClicked and onBuySucceed. An
        /// empty team resets the selection and shows nothing.
        /// </summary>
        private void showBuyMessage(TeamRequired team)
        {
            // Both are cleared first so onBuyTeamClicked can tell which kind of offer is showing.
            carToBuy = null;
            driverToBuy = null;
            this.team = team;
            string message = "_t Don't worry about the defeat. t__s\ns_";
            if (team.cars.Count > 0)
            {
                carToBuy = team.cars[0];
                itemToBuy = MarketPlace.GetItem(team.cars[0].Key);
                // TimeSpan(hours, minutes, seconds): WaitingTime is read as whole minutes.
                System.TimeSpan wait = new System.TimeSpan(0, (int)itemToBuy.WaitingTime, 0);
                // One gold per started GoldForDeliveryInMin block of waiting. With 120 minutes and
                // 10-minute blocks, 119/10 floors to 11, plus 1 gives 12 gold. A wait of 0 gives 1
                // gold and then becomes free below.
                goldForDelivery = (int)Mathf.Floor(((int)wait.TotalMinutes - 1) / Config.GoldForDeliveryInMin) + 1;
                // Totals under 10 become free delivery, and larger ones are halved: 12 becomes 6,
                // and 60 minutes at 10-minute blocks gives 6, which becomes 0.
                if (goldForDelivery < 10)
                    goldForDelivery = 0;
                else {
                    goldForDelivery = goldForDelivery / 2;
                }
                string goldMessage = string.Empty;
                if (goldForDelivery == 0)
                {
                    goldMessage = "_t You can get it delivered for free, if you buy it now. t_";
                }
                else
                {
                    goldMessage = "_t You can get it delivered for t_ " + goldForDelivery + " _t gold, if you buy it now. t_";
                }
                

                message += "_t I have good offer for you buy t__t " + team.cars[0].ReadableName + " t_";
                message += "\n";
                // In-app cars show only the delivery line. Other cars show their gold price if
                // they have one, otherwise their cash price.
                if (carToBuy.BuyFromInApp)
                {
                    message += goldMessage;
                }
                else if (itemToBuy.Gold > 0)
                {
                    message += " _t with t__s " + itemToBuy.Gold + " s__t gold t__s\ns_" + goldMessage;
                }
                else
                {
                    message += " _t with t__s " + itemToBuy.Price + " s__t cash t__s\ns_" + goldMessage;
                }

                // Buy goes to onBuyTeamClicked and Cancel to onCancelClicked; both read the fields
                // set above.
                GuiManager.ShowMessageTwoButtons2("Help!", message, "Buy", "Cancel", onBuyTeamClicked, onCancelClicked, "Generic/dialogues/pr_manager");
            }
            else if (team.drivers.Count > 0)
            {
                driverToBuy = team.drivers[0];
                itemToBuy = MarketPlace.GetItem(team.drivers[0].key);
                System.TimeSpan wait = new System.TimeSpan(0, (int)itemToBuy.WaitingTime, 0);
                // Same gold-for-delivery rule as the car branch, applied to the driver's waiting
                // time.
                goldForDelivery = (int)Mathf.Floor(((int)wait.TotalMinutes - 1) / Config.GoldForDeliveryInMin) + 1;
                if (goldForDelivery < 10)
                    goldForDelivery = 0;
                else
                {
                    goldForDelivery = goldForDelivery / 2;
                }
                string goldMessage = string.Empty;
                if (goldForDelivery == 0)
                {
                    goldMessage = " _t You can get it delivered for free, if you buy it now. t_";
                }
                else
                {
                    goldMessage = " _t You can get it delivered for t_ " + goldForDelivery + " _t gold, if you buy it now. t_";
                }
                

                message += "_t I have good offer for you buy t__s " + team.drivers[0].category + " s_ ";
                message += "\n";
                message += " _t with t_ " + itemToBuy.Price + " _t cash t_ " + goldMessage;
                GuiManager.ShowMessageTwoButtons2("Help!", message, "Buy", "Cancel", onBuyTeamClicked, onCancelClicked, "Generic/dialogues/pr_manager");
            }
        }

        /// <summary>
        /// Acts on the offer stored by showBuyMessage, then destroys the whole dialog hierarchy
        /// whatever the purchase outcome.
        /// </summary>
        private void onBuyTeamClicked(Action self, object data)
        {
            if (carToBuy != null)
            {
                // Only car purchases pass success and failure callbacks, so onBuySucceed runs for
                // cars through this path.
                BuyUtil.BuyCar(itemToBuy, onBuySucceed, onFailed, false);
            }
            else
            {
                // Drivers are bought directly, charging gold when the item has a gold price.
                WizardManager.Current.BuyItem(itemToBuy, itemToBuy.Gold > 0);
            }
            // self is the pressed button; its root object is the dialog.
            UnityEngine.Object.DestroyImmediate(self.transform.root.gameObject, true);
        }
        /// <summary>
        /// Runs after a successful car purchase: schedules delivery with the gold computed when the
        /// offer was shown, then re-picks and switches to the best team so the new car can be used.
        /// </summary>
        private void onBuySucceed()
        {
            if (carToBuy != null)
            {
                V0_Delivery.ItemType iType = V0_Delivery.ItemType.Car;
                // Assumes the purchase appended the car at the end of the garage list, so the last
                // index is the new car.
                int carIndex = WizardManager.Current.Profile.Garage.Cars.Count - 1;
                WizardExtender.Delivery(WizardManager.Current, iType, carIndex, goldForDelivery, System.DateTime.UtcNow);
                // The team size equals the number of cars currently playing, in the current
                // session's hood.
                ProfileV0.TeamRequired currentTeam = getMyBestTeam(PlayingCars.Count, _releventMessageSession.Property.Hood, false);
                currentTeam.Switch(WizardManager.Current.Profile);
            }
            else if (driverToBuy != null)
            {
                V0_Delivery.ItemType iType = V0_Delivery.ItemType.Driver;
                // Same assumption for drivers: the newest driver is taken to be the last one in
                // the garage list.
                int driverIndex = WizardManager.Current.Profile.Garage.Drivers.Count - 1;
                WizardExtender.Delivery(WizardManager.Current, iType, driverIndex, goldForDelivery, System.DateTime.UtcNow);
            }
        }

        private void onFailed()
        {

        }

        /// <summary>
        /// Lists every car and driver of the given team in one dialog; Use calls team.Switch
        /// through onUseTeamClicked. The team is stored in a field because the handler has no other
        /// way to reach it.
        /// </summary>
        private void showUseMessage(TeamRequired team)
        {
            this.team = team;
            string message = "_t You are not racing with your best team. \n Drive with t_ ";
            for (int i = 0; i < team.cars.Count; i++)
            {
                message += " _t " + team.cars[i].ReadableName + " t_ ";
            }
            if (team.drivers.Count > 0)
                message += " _t with t_ \n";
            for (int i = 0; i < team.drivers.Count; i++)
            {
                message += " _t " + team.drivers[i].category + " t_ ";
            }
            message += "\n";
            message += " _t This will put you in a better position. t_";
            GuiManager.ShowMessageTwoButtons2("Help!", message, "Use", "Cancel", onUseTeamClicked, onCancelClicked, "Generic/dialogues/pr_manager");
        }
        /// <summary>
        /// Switches to the team stored by the last showUseMessage or showBuyMessage, then closes
        /// the dialog.
        /// </summary>
        private void onUseTeamClicked(Action self, object data)
        {
            team.Switch(WizardManager.Current.Profile);
            UnityEngine.Object.DestroyImmediate(self.transform.root.gameObject, true);
        }

        /// <summary>
        /// Turns the first planned car upgrade, or else the first driver upgrade, into an offer. It
        /// totals cash price and waiting time over all steps, converts the wait to delivery gold,
        /// and stores everything in fields for onUpgradeClicked.
        /// </summary>
        private void showUpgradesMessage(UpgradesRequired upgrades)
        {
            this.upgrades = upgrades;
            priceToUpgrade = 0;
            waitToUpgrade = 0;
            goldToUpgrade = 0;
            string message = "_t Don't give up now, Upgrade your t_";
            carUpgrade = null;
            driverUpgrade = null;


            // Only one upgrade is ever offered: a car is preferred over any driver.
            if (upgrades.cars.Count > 0)
            {
                carUpgrade = upgrades.cars[0];
                message += "_t " + carUpgrade.car.ReadableName + " t_";
                // A car whose target never rose above its current level gets no dialog; the method
                // logs an error and returns with carUpgrade still set.
                if (carUpgrade.primaryIndex > carUpgrade.carPrimaryIndex)
                {
                    itemToUpgrade = carUpgrade.items[carUpgrade.primaryIndex];
                    // Sums every step from the level after the current one up to the target,
                    // inclusive. For current 1 and target 3, items[2] and items[3] are added.
                    for (int i = carUpgrade.carPrimaryIndex + 1; i <= carUpgrade.primaryIndex; i++)
                    {
                        priceToUpgrade += carUpgrade.items[i].Price;
                        waitToUpgrade += carUpgrade.items[i].WaitingTime;
                    }
                    // primaryIndex is 0-based, so target index 3 is shown as level 4.
                    message += "_t" + carUpgrade.upgradeType.Replace("Item", string.Empty) + "t__t to level t__s" + (carUpgrade.primaryIndex + 1) + "\ns_";
                }
                else
                {
                    // The price and gold fields stay at 0 when leaving here.
                    Debug.LogError("No upgrade found");
                    return;
                }
            }
            else if (upgrades.drivers.Count > 0)
            {
                driverUpgrade = upgrades.drivers[0];
                // Driver items are looked up by category plus "_" plus level number, one per step
                // from the garage driver's level up to the planned level.
                for (int i = (int)driverUpgrade.driver.level + 1; i <= driverUpgrade.level; i++)
                {
                    ProfileV0.Market.Item item = MarketPlace.GetItem(driverUpgrade.driver.category + "_" + i);
                    priceToUpgrade += item.Price;
                    waitToUpgrade += item.WaitingTime;
                }
                upgradeDriverIndex = Garage.Drivers.IndexOf(driverUpgrade.driver);
                // The level line is added only when the plan raised the level, but the dialog is
                // still shown otherwise, with the totals left at zero.
                if (driverUpgrade.level > driverUpgrade.driver.level)
                {
                    message += driverUpgrade.driver.category + " " + " _t to level t__s" + driverUpgrade.level + "\ns_";
                }
            }
            else
            {
                Debug.LogError("No upgrade found");
                return;
            }
            // Delivery gold uses the same formula as purchases, applied to the summed waiting time
            // of all steps.
            System.TimeSpan wait = new System.TimeSpan(0, (int)waitToUpgrade, 0);
            goldToUpgrade = (int)Mathf.Floor(((int)wait.TotalMinutes - 1) / Config.GoldForDeliveryInMin) + 1;
            if (goldToUpgrade < 10)
                goldToUpgrade = 0;
            else
            {
                goldToUpgrade = goldToUpgrade / 2;
            }
            string goldMessage = string.Empty;
            if (goldToUpgrade == 0)
            {
                goldMessage = "_t You can get it delivered for free, if you buy it now. t_ ";
            }
            else
            {
                goldMessage = " _t You can get it delivered fort__s" + goldToUpgrade + "s__tgold, if you buy it now.t_";
            }

            message += "_t I have a great offer for you to upgrade for t__s" + priceToUpgrade + "s__t cash t__s\ns_" + goldMessage;
            GuiManager.ShowMessageTwoButtons2("Help!", message, "Upgrade", "Cancel", onUpgradeClicked, onCancelClicked, "Generic/dialogues/pr_manager");
        }
        /// <summary>
        /// Buys the offer stored by showUpgradesMessage. It checks cash and gems first, then
        /// schedules each step and applies the final level, and updates the session's car or driver
        /// so the current session sees the change.
        /// </summary>
        private void onUpgradeClicked(Action self, object data)
        {
            // On a failed check the upgrade dialog stays open and a separate notice is shown on
            // top.
            if (priceToUpgrade > WizardManager.Current.Profile.Money)
            {
                GuiManager.ShowOKMessage2("No Money!", "You don't have enough money.", "Cancel", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
                return;
            }
            if (goldToUpgrade > WizardManager.Current.Profile.Gems)
            {
                GuiManager.ShowOKMessage2("No Gold!", "You don't have enough gold.", "Cancel", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
                return;
            }
            if (carUpgrade != null)
            {
                // Index of the car in this profile's garage; the later part changes and the
                // session refresh both use it.
                int carIndex = Garage.Cars.IndexOf(carUpgrade.car);
                double wait = 0;
                // Each step is bought with a start time shifted by the waiting time of the steps
                // before it, so they queue up. Steps of 30 and 45 minutes start at now and at now
                // + 30.
                for (int i = carUpgrade.carPrimaryIndex + 1; i <= carUpgrade.primaryIndex; i++)
                {
                    WizardManager.Current.BuyItem(carUpgrade.items[i], false, string.Empty, System.DateTime.UtcNow.AddMinutes(wait));
                    wait += carUpgrade.items[i].WaitingTime;
                }

                // Delivery gold is charged once here, for the whole chain, not per step.
                WizardExtender.UpgradeDelivery(WizardManager.Current, carUpgrade.deliverType, carIndex, carUpgrade.primaryIndex, goldToUpgrade, System.DateTime.UtcNow);
                // Installs the target level on the part category that was planned; only the six
                // part categories are handled.
                if (carUpgrade.upgradeType == ProfileV0.Market.Category.Engine)
                {
                    WizardManager.Current.ChangeCarEngine(carIndex, carUpgrade.primaryIndex, System.DateTime.UtcNow);
                }
                else if (carUpgrade.upgradeType == ProfileV0.Market.Category.Wheel)
                {
                    WizardManager.Current.ChangeCarWheel(carIndex, carUpgrade.primaryIndex, System.DateTime.UtcNow);
                }
                else if (carUpgrade.upgradeType == ProfileV0.Market.Category.Transmission)
                {
                    WizardManager.Current.ChangeCarTransmission(carIndex, carUpgrade.primaryIndex, System.DateTime.UtcNow);
                }
                else if (carUpgrade.upgradeType == ProfileV0.Market.Category.Brake)
                {
                    WizardManager.Current.ChangeCarBrake(carIndex, carUpgrade.primaryIndex, System.DateTime.UtcNow);
                }
                else if (carUpgrade.upgradeType == ProfileV0.Market.Category.Exhaust)
                {
                    WizardManager.Current.ChangeCarExhaust(carIndex, carUpgrade.primaryIndex, System.DateTime.UtcNow);
                }
                else if (carUpgrade.upgradeType == ProfileV0.Market.Category.Nos)
                {
                    WizardManager.Current.ChangeCarNos(carIndex, carUpgrade.primaryIndex, System.DateTime.UtcNow);
                }
                // The session car is replaced with the garage entry so the running session uses
                // the upgraded part.
                carUpgrade.sessionCar.car = WizardManager.Current.Profile.Garage.Cars[carIndex];
            }
            else if (driverUpgrade != null)
            {
                // Driver steps are not chained: each completion time is now plus that step's own
                // waiting time.
                int driverIndex = Garage.Drivers.IndexOf(driverUpgrade.driver);
                for (int i = (int)driverUpgrade.driver.level + 1; i <= driverUpgrade.level; i++)
                {
                    ProfileV0.Market.Item item = MarketPlace.GetItem(driverUpgrade.driver.category + "_" + i);
                    WizardManager.Current.StartUpgradeDriverLevel(driverIndex, (int)item.Price, System.DateTime.UtcNow.AddMinutes(item.WaitingTime));
                    // Gold is passed only on the last step, so delivery gold is charged once for
                    // the whole chain.
                    if (i == driverUpgrade.level)
                        WizardManager.Current.UpgradeDriverLevel(driverIndex, goldToUpgrade);
                    else
                        WizardManager.Current.UpgradeDriverLevel(driverIndex, 0);
                }
                // The session gets a copy, so later changes to the session driver do not touch the
                // garage driver.
                driverUpgrade.sessionCar.driver = WizardManager.Current.Profile.Garage.Drivers[driverIndex].CreateCopy();
            }
            UnityEngine.Object.DestroyImmediate(self.transform.root.gameObject, true);
        }
        /// <summary>
        /// Closes the dialog without changing the stored selection fields.
        /// </summary>
        private void onCancelClicked(Action self, object data)
        {
            UnityEngine.Object.DestroyImmediate(self.transform.root.gameObject, true);
        }

        [ProtoContract]
        public partial class Market
        {
            /// <summary>
            /// Only Items carries a ProtoMember attribute in this part of the class; the lookup
            /// cache next to it has none.
            /// </summary>
            [ProtoMember(1)]
            public List<Item> Items;

            /// <summary>
            /// Key-to-item cache that GetItem searches; while it is empty every GetItem call
            /// returns null.
            /// </summary>
            public Dictionary<string, Item> cachedItems = new Dictionary<string, Item>();

            public Areas EventsSheet;
            public Achievements AchievementSheet;

            public int ID { get; set; }

            /// <summary>
            /// Returns the lowest level of a driver, keys key_1 to key_5, whose CPI reaches cpi.
            /// For key "X", cpi 50, X_1 at CPI 30 and X_2 at 55, it returns X_2 with Level set to
            /// 1.
            /// </summary>
            public Item GetDriverItem(string key, double cpi)
            {

                Item item1 = null;
                // Five levels are probed; each found item has its 0-based Level written back onto
                // the shared cached item.
                for (int i = 0; i < 5; i++)
                {
                    item1 = GetItem(key + "_" + (i + 1));
                    if (item1 != null)
                    {
                        item1.Level = i;
                    }

                    if (item1 != null && item1.CPI >= cpi)
                    {
                        return item1;
                    }
                }
                // item1 holds only the key_5 result here. When no level reaches cpi, the top level
                // is returned if key_5 exists, even if lower levels were found.
                if (item1 != null)
                    return item1;
                // Fallback when key_5 is missing; this can still return null if that key is not
                // cached either.
                return GetItem("Sniper_1");
            }

            /// <summary>
            /// Linear, case-insensitive lookup over the cache keys, so "sniper_1" and "Sniper_1"
            /// find the same entry. A null key throws once the cache has any entry.
            /// </summary>
            public Item GetItem(string key)
            {
                foreach (string keyWord in cachedItems.Keys)
                {
                    // Each comparison lowercases both strings, so a lookup costs one pass over all
                    // keys.
                    if (keyWord.ToLower() == key.ToLower())
                        return cachedItems[keyWord];
                }
                return null;
            }

            public int GetItemsCountByCategory(string cat)
            {
                return GetItemsCountByCategory(cat, false);
            }

            /// <summary>
            /// With onlyPurchased, the count comes from the current profile's purchased items by
            /// exact category. Otherwise it comes from this catalog, using GetAllItemsByCategory's
            /// filtering, so boss and level-0 cars are not counted.
            /// </summary>
            public int GetItemsCountByCategory(string cat, bool onlyPurchased)
            {
                if (onlyPurchased)
                {
                    int count = 0;
                    for (int i = 0; i < WizardManager.Current.Profile.purshasedItems.Count; i++)
                    {
                        if (WizardManager.Current.Profile.purshasedItems[i].Category == cat)
                            count++;
                    }
                    return count;
                }
                else
                    return GetAllItemsByCategory(cat).Count;
            }

            /// <summary>
            /// First car in catalog order after filtering; an empty result throws on index 0.
            /// </summary>
            public Item GetDefaultCar()
            {
                List<Item> kk = GetAllItemsByCategory(Category.Car);
                return kk[0];
            }

            public List<Item> GetAllItemsByCategory(string cat)
            {
                return GetAllItemsByCategory(cat, Items);
            }
            /// <summary>
            /// Exact category match over the given list. For cars only, keys containing "boss" in
            /// any case and cars with Level 0 or below are dropped; Premium and Police cars stay.
            /// </summary>
            public List<Item> GetAllItemsByCategory(string cat, List<Item> myItems)
            {
                List<Item> itemsoutput = new List<Item>();
                for (int i = 0; i < myItems.Count; i++)
                {
                    if (myItems[i].Category == cat)
                    {
                        // These filters apply to the Car category only; other categories return
                        // every match.
                        if (myItems[i].Category == Category.Car)
                        {
                            if (myItems[i].Key.ToLower().Contains("boss"))
                                continue;
                            if (myItems[i].Level <= 0)
                                continue;
                        }
                        itemsoutput.Add(myItems[i]);
                    }
                }

                return itemsoutput;
            }

            /// <summary>
            /// Regular cars of exactly one level. Unlike the other level queries, tier 0 is not
            /// excluded here.
            /// </summary>
            public List<Item> GetCarsFromTier(int tier)
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Category.Equals(Category.Car) &&
                        Items[i].Key.Contains("Premium_") == false &&
                        Items[i].Key.Contains("Police_") == false &&
                        Items[i].Key.Contains("Boss_") == false &&
                        Items[i].Level == tier)
                    {
                        output.Add(Items[i]);
                    }
                }
                return output;
            }

            /// <summary>
            /// Regular cars from level 1 up to tier inclusive; the prefix checks are
            /// case-sensitive.
            /// </summary>
            public List<Item> GetAllCarsTillTier(int tier)
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Category.Equals(Category.Car) &&
                        Items[i].Key.Contains("Premium_") == false &&
                        Items[i].Key.Contains("Police_") == false &&
                        Items[i].Key.Contains("Boss_") == false &&
                        Items[i].Level > 0 &&
                        Items[i].Level <= tier)
                    {
                        output.Add(Items[i]);
                    }
                }
                return output;
            }

            /// <summary>
            /// Combines Premium, Police and Boss cars up to level 6, then all Police and all Boss
            /// cars, in that order into one list.
            /// </summary>
            public List<Item> GetAllSpecialCars()
            {
                List<Item> output = new List<Item>();
                serverUtiles.AddRange(output, GetPremiumCarsTillTier(6));
                serverUtiles.AddRange(output, GetAllPoliceCars());
                serverUtiles.AddRange(output, GetAllBossCars());
                return output;
            }

            /// <summary>
            /// Cars whose key contains any of the three special prefixes, from level 1 up to tier.
            /// </summary>
            public List<Item> GetPremiumCarsTillTier(int tier)
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Category.Equals(Category.Car))
                    {
                        if (
                            Items[i].Key.Contains("Premium_") == true ||
                            Items[i].Key.Contains("Police_") == true ||
                            Items[i].Key.Contains("Boss_") == true)
                        {
                            if (Items[i].Level > 0 && Items[i].Level <= tier)
                            {
                                output.Add(Items[i]);
                            }
                        }
                    }
                }
                return output;
            }

            /// <summary>
            /// Same three special prefixes as above, limited to exactly one level.
            /// </summary>
            public List<Item> GetPremiumCarsOfTier(int tier)
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Category.Equals(Category.Car))
                    {
                        if (
                            Items[i].Key.Contains("Premium_") == true ||
                            Items[i].Key.Contains("Police_") == true ||
                            Items[i].Key.Contains("Boss_") == true)
                        {
                            if (Items[i].Level == tier)
                            {
                                output.Add(Items[i]);
                            }
                        }
                    }
                }
                return output;
            }

            /// <summary>
            /// Every car with a level above 0, special or not.
            /// </summary>
            public List<Item> GetAllCars()
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Level > 0 && Items[i].Category.Equals(Category.Car))
                    {
                        output.Add(Items[i]);
                    }
                }
                return output;
            }

            public List<Item> GetAllPoliceCars()
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Level > 0 && Items[i].Category.Equals(Category.Car) && Items[i].Key.Contains("Police_"))
                    {
                        output.Add(Items[i]);
                    }
                }
                return output;
            }

            public List<Item> GetAllBossCars()
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Level > 0 && Items[i].Category.Equals(Category.Car) && Items[i].Key.Contains("Boss_"))
                    {
                        output.Add(Items[i]);
                    }
                }
                return output;
            }

            /// <summary>
            /// Prefix match on the key is case-sensitive, unlike GetItem; an empty prefix returns
            /// every item.
            /// </summary>
            public List<Item> GetItemStartWith(string key)
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Key.StartsWith(key))
                    {
                        output.Add(Items[i]);
                    }
                }
                return output;
            }

            /// <summary>
            /// Filters the list passed in, not the catalog, keeping its order.
            /// </summary>
            public List<Item> GetFeaturedItems(List<Item> items)
            {
                List<Item> output = new List<Item>();
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].IsFeatured)
                    {
                        output.Add(items[i]);
                    }
                }
                return output;
            }
        }
    }
}
