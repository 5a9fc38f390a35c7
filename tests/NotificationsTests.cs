/*
 * Tests local notification scheduling, setting the device clock's hour by rewriting the TZ
 * variable, and tests the server-fed inbox. Each test reaches the garage with a fuel shortfall and
 * may tap the fuel wait to schedule the refill notice. It then reads NotificationManager's
 * scheduled list with SuperDeal entries filtered out. Dispose puts back the time zone read at
 * construction, so a changed clock does not carry into later tests.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NotificationsTests : Engine, IDisposable
    {
        /// <summary>
        /// Captured when the test instance is built, before any ClockAt call changes it.
        /// </summary>
        readonly string m_Zone = Environment.GetEnvironmentVariable("TZ");

        /// <summary>The device's clock reads the given hour: no notification is shown from midnight to 6 am.</summary>
        static void ClockAt(int hour)
        {
            // Picks a whole-hour offset in -12..11 that moves the current UTC hour to the
            // requested hour: at 09 UTC, ClockAt(12) gives (12-9+36)%24-12 = 3. Etc zone names
            // flip the sign, so +3 is written Etc/GMT-3.
            int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            // Without clearing the cache, DateTime.Now would keep using the earlier zone.
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>The garage reached from the start, with its HUD; its top menu, the player's tank short of fuel.</summary>
        static GameObject Garage()
        {
            StartInGarage();
            GameObject hud = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform.Find("topMenu").gameObject;
            // the HUD's first second: the fuel clock has started, as before a player's first tap
            Assert.True(RunUntil(() => WizardManager.Current.Profile.LastHealFuelDate > DateTime.MinValue));
            Wizard w = WizardManager.Current;
            // Leaving the tank two below MaxFuel gives it something to refill, so a wait for fuel
            // has a refill notice to schedule.
            w.SetFuel(w.Profile.MaxFuel - 2);
            PlayerLoop.Step();
            return hud;
        }

        static void WaitForFuel(GameObject hud)
        {
            utiles.findChildByName(hud, "addFuel").SendMessage("OnClick");
            PlayerLoop.Step();
            // Taps Button1 of the delivery prompt that the fuel button opened.
            utiles.findChildByName(GameObject.Find("DeliveryVideoMessage"), "Button1").SendMessage("OnClick");
            PlayerLoop.Step();
        }

        // (without the super deal's, which the top menu schedules on the deal days of the month)
        static List<string> Scheduled()
        {
            return NotificationManager.scheduledNotifications.ConvertAll(n => n.type).FindAll(type => type != "SuperDeal");
        }

        /// <summary>
        /// Listing IDisposable again on this class maps the interface to this method, which hides
        /// the base one and still calls it after restoring TZ.
        /// </summary>
        public new void Dispose()
        {
            Environment.SetEnvironmentVariable("TZ", m_Zone);
            TimeZoneInfo.ClearCachedData();
            base.Dispose();
        }

        [Fact]
        public void WaitingForFuelSchedulesTheRefillNotificationWhichIsKeptOverARestart()
        {
            ClockAt(12);
            WaitForFuel(Garage());
            // At noon the wait adds Refill after the Weekly and Monthly entries and saves it to
            // the preferences.
            Assert.Equal(new List<string> { "Weekly", "Monthly", "Refill" }, Scheduled());
            Assert.Contains("Refill", PlayerPrefs.GetString("scheduledNotifications"));

            Application.Quit();
            NewProcess();
            Garage();
            // After a new process the refill entry is read back from the preferences and placed
            // ahead of the Weekly and Monthly entries scheduled again.
            Assert.Equal(new List<string> { "Refill", "Weekly", "Monthly" }, Scheduled());
        }

        [Fact]
        public void NothingIsScheduledForTheNight()
        {
            // At 3 am, inside the midnight to 6 am window, nothing is scheduled, Weekly and
            // Monthly included.
            ClockAt(3);
            WaitForFuel(Garage());
            Assert.Empty(Scheduled());
        }

        [Fact]
        public void AnItemsNotificationIsKeptOnceAndCancelledByItsItem()
        {
            ClockAt(12);
            Garage();
            DateTime at = DateTime.Now.AddHours(1);
            NotificationManager.NotificationPayload fj = new NotificationManager.NotificationPayload { Key = "FJCruiser", Index = 0 };
            NotificationManager.NotificationPayload mustang = new NotificationManager.NotificationPayload { Key = "Mustang", Index = 1 };
            NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, fj, at);
            NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, fj, at);
            NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, mustang, at);
            NotificationManager.ScheduleNotification("NoSuchType", fj, at);
            // The repeated FJCruiser payload is stored once and the unknown type not at all, which
            // leaves two CarUpgrade entries.
            Assert.Equal(new List<string> { "Weekly", "Monthly", "CarUpgrade", "CarUpgrade" }, Scheduled());

            // A new payload with the same Key and Index cancels the Mustang entry, so matching is
            // by value.
            NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade,
                new NotificationManager.NotificationPayload { Key = "Mustang", Index = 1 });
            Assert.Equal("FJCruiser", NotificationManager.scheduledNotifications.Find(n => n.type == "CarUpgrade").notificationPayload.Key);
            Assert.Equal(3, Scheduled().Count);
        }

        // The inbox shows the notifications the server's operator wrote; the garage's offer sells the offered car.
        [Fact]
        public void TheInboxShowsTheServersNotificationsAndTheOfferedCarIsBought()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                server.Store.Notify(new JsonObject { ["Message"] = "Welcome to the garage" });
                server.Store.Notify(new JsonObject { ["Message"] = "New cars in the market" });
                server.Store.Offer("FJCruiser", "/Offers/FJCruiser.png", new byte[] { 1 });
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                Config.ProfileServerUrl = null;
                try
                {
                    GameObject top = Garage();
                    Wizard w = WizardManager.Current;
                    Assert.True(WizardExtender.ChangeTutorial(w, w.Profile.TotalTutorial, 0, 0));
                    GameObject gui = top.transform.parent.Find("pdaGui").gameObject;
                    UILabel count = top.transform.Find("pda/notificationLabel").GetComponent<UILabel>();
                    // The two server messages show as a count of 2, which opening the PDA clears
                    // to 0.
                    Assert.True(RunUntil(() => count.text == "2"));
                    top.transform.Find("pda").gameObject.SendMessage("OnClick");
                    Assert.True(RunUntil(() => count.text == "0"));
                    List<string> rows = new List<string>();
                    foreach (Transform row in utiles.findChildByName(gui, "table").transform)
                    {
                        if (row.gameObject.activeInHierarchy) rows.Add(row.GetComponent<InboxNotification>().Text.TextKey);
                    }
                    Assert.Equal(new List<string> { "Welcome to the garage", "New cars in the market" }, rows);

                    ProfileV0.Market.Item car = w.Profile.MarketPlace.GetItem("FJCruiser");
                    // Setting cash equal to the price makes the balance after the offer's purchase
                    // exactly 0.
                    w.SetMoney(car.Price);
                    GameObject offer = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("OfferGui"));
                    Assert.True(RunUntil(() => offer.transform.Find("root").gameObject.activeSelf));
                    offer.transform.Find("root/buy").gameObject.SendMessage("OnClick");
                    utiles.findChildByName(GameObject.Find("messageTowButtons"), "Button1").SendMessage("OnClick");
                    Assert.Equal("FJCruiser", w.Profile.Garage.Cars[0].Key);
                    Assert.Equal(0, w.Profile.Money);
                }
                finally
                {
                    // Runs even if an assertion fails, so the server address does not reach later
                    // tests.
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                    Config.ProfileServerUrl = null;
                }
            }
        }
    }
}
