using System;
using System.Collections.Generic;
using GameServerStandIn;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NotificationsTests : Engine, IDisposable
    {
        readonly string m_Zone = Environment.GetEnvironmentVariable("TZ");

        /// <summary>The device's clock reads the given hour: no notification is shown from midnight to 6 am.</summary>
        static void ClockAt(int hour)
        {
            int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>The garage with its top menu and the notification manager, the player's tank short of fuel.</summary>
        static GameObject Garage()
        {
            PlayerLoop.SetLevel("MainmenuGarage");
            Wizard w = WizardManager.Current;
            w.SetFuel(w.Profile.MaxFuel - 2);
            new GameObject("NotificationManager").AddComponent<NotificationManager>();
            GameObject hud = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("topMenu"));
            PlayerLoop.Step();
            return hud;
        }

        static void WaitForFuel(GameObject hud)
        {
            utiles.findChildByName(hud, "addFuel").SendMessage("OnClick");
            PlayerLoop.Step();
            utiles.findChildByName(GameObject.Find("DeliveryVideoMessage"), "Button1").SendMessage("OnClick");
            PlayerLoop.Step();
        }

        static List<string> Scheduled()
        {
            return NotificationManager.scheduledNotifications.ConvertAll(n => n.type);
        }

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
            Assert.Equal(new List<string> { "Weekly", "Monthly", "Refill" }, Scheduled());
            Assert.Contains("Refill", PlayerPrefs.GetString("scheduledNotifications"));

            Application.Quit();
            NewProcess();
            Garage();
            Assert.Equal(new List<string> { "Refill", "Weekly", "Monthly" }, Scheduled());
        }

        [Fact]
        public void NothingIsScheduledForTheNight()
        {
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
            Assert.Equal(new List<string> { "Weekly", "Monthly", "CarUpgrade", "CarUpgrade" }, Scheduled());

            NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade,
                new NotificationManager.NotificationPayload { Key = "Mustang", Index = 1 });
            Assert.Equal("FJCruiser", NotificationManager.scheduledNotifications[2].notificationPayload.Key);
            Assert.Equal(3, Scheduled().Count);
        }

        [Fact]
        public void TheInboxAndTheOffersAreAskedOfTheGameServer()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                List<string> requests = new List<string>();
                server.Log = line => { lock (requests) requests.Add(line); };
                Func<string, int> asked = line => { lock (requests) return requests.FindAll(r => r == line).Count; };
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                Config.ProfileServerUrl = null;
                try
                {
                    PlayerLoop.SetLevel("MainmenuGarage");
                    Wizard w = WizardManager.Current;
                    Assert.True(WizardExtender.ChangeTutorial(w, w.Profile.TotalTutorial, 0, 0));
                    GameObject top = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform.Find("topMenu").gameObject;
                    PlayerLoop.Step();
                    top.transform.Find("pda").gameObject.SendMessage("OnClick");
                    Assert.True(RunUntil(() => asked("GET /Api/GetNotifications 200") == 2));
                    Assert.True(RunUntil(() => PlayerPrefs.HasKey(w.Profile.Name + "_LastInboxNotificationID")));
                    Assert.Equal(0, PlayerPrefs.GetInt(w.Profile.Name + "_LastInboxNotificationID"));
                    Assert.Equal("0", top.transform.Find("pda/notificationLabel").GetComponent<UILabel>().text);

                    GameObject offer = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("OfferGui"));
                    Assert.True(RunUntil(() => Log.Contains("No offers")));
                    Assert.Equal(1, asked("POST /Api/GetOffers 200"));
                    Assert.False(offer.transform.Find("root").gameObject.activeSelf);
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
