using System;
using System.Collections.Generic;
using System.IO;
using GameServerStandIn;
using LorleMex;
using PelriVio;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Races: picking and starting one, the race session, its result and rewards, calendar
    // events and replays. The garage and race levels are empty (no scenes ship): what they hold comes
    // from the prefabs the levels would contain (careerGarageInfo, prManager, eventInfo; raceLevel and inGameGui).
    // No physics: a car that reaches a cone gets the trigger message a collision would send. No animation: the
    // result page gets the animation event that ends its animation.
    public class RaceTests : Engine
    {
        Wizard w;
        ProfileV0 p;

        public RaceTests()
        {
            PRManager.PRNotifications = null;   // a new process has no PR manager notifications yet
        }

        // The game started up to the garage, and a player who owns one car, delivered.
        void GarageWithACar()
        {
            w = StartInGarage();
            p = w.Profile;
            ProfileV0.Market.Item car = p.MarketPlace.GetItem("FJCruiser");
            // Exactly the car's price and its delivery gold, so both run out on purchase. The low
            // money is what the sponsor test relies on to bring the appointment.
            w.SetMoney(car.Price);
            w.SetGems(car.GoldForDelivery);
            Assert.True(w.BuyItem(car, false));
            // Car 0 is the car just bought.
            Assert.True(w.Delivery(V0_Delivery.ItemType.Car, 0, car.GoldForDelivery, DateTime.UtcNow));
        }

        // The career screen of the garage level, opened on the garage's HUD from its race button and the area's pin of the garage.
        CareerGarageInfo CareerScreen(int hood, int garage)
        {
            GameObject hud = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            // One frame so the HUD has started before its buttons are clicked.
            PlayerLoop.Step();
            Click(hud, "raceButton");
            // The pin for hood 0, garage 1 is "areaGui/hood0/garage1"; the screen found below uses
            // the same numbers under "career".
            hud.transform.Find("areaGui/hood" + hood + "/garage" + garage).SendMessage("OnClick");
            PlayerLoop.Step();
            return hud.transform.Find("career/hood" + hood + "/garage" + garage).GetComponentInChildren<CareerGarageInfo>();
        }

        static void Click(GameObject root, string button)
        {
            root.transform.Find(button).GetComponent<Action>().OnClick();
        }

        // The loading screen takes the game to the race level (one of the game's scenes), which holds the race's objects.
        GameSession RaceStarted(params string[] scenes)
        {
            // Takes several scenes because some games draw theirs, as the daily battle does
            // between "WTC_Day" and "JBRDrifting".
            Assert.True(RunUntil(() => Array.IndexOf(scenes, Application.loadedLevelName) >= 0));
            // The levels are empty, so the race's objects come from these prefabs, instantiated by
            // hand.
            UnityEngine.Object.Instantiate(Resources.Load("raceLevel"));
            UnityEngine.Object.Instantiate(Resources.Load("inGameGui"));
            GameSession session = GameSessionManager.Current;
            // A drag race never spawns a cone, so for it only the start is awaited.
            Assert.True(RunUntil(() => session.GameStarted && (session.LastSpawnedCone != null || session.Property.Logic == LorleMex.GameLogic.DragRace)));
            return session;
        }

        // The race level loaded again, for a replay: its session is the recorded one, there is no game logic.
        GameSession RaceStartedAgain(string scene)
        {
            // A replay leaves through "EmptyScene" and then loads the race's scene again.
            Assert.True(RunUntil(() => Application.loadedLevelName == "EmptyScene"));
            Assert.True(RunUntil(() => Application.loadedLevelName == scene));
            UnityEngine.Object.Instantiate(Resources.Load("raceLevel"));
            UnityEngine.Object.Instantiate(Resources.Load("inGameGui"));
            return GameSessionManager.Current;
        }

        // A career game as the team screen starts it: the verb, then the loading screen.
        GameSession Race(int garage, int game)
        {
            // Hood 0; the cars and drivers are the ones the team screen would pass.
            Assert.True(w.SetCurrentGame(new[] { 0 }, new[] { -1 }, 0, garage, game, true, DateTime.UtcNow));
            LoadingGui.Load(LoadingGui.Type.GameLoading);
            return RaceStarted(p.LocalCurrentGame.Scene);
        }

        // The first career game played under other rules, as an event that brings its own game does.
        GameSession Race(LorleMex.GameLogic logic, int time, GameMode mode = GameMode.Career)
        {
            // A copy, so the profile's own career game keeps its rules; the copy is given the
            // profile by hand.
            GamePropertyV0 game = p.Areas[0].Garages[1].Games[0].CreateCopy();
            game.profile = p;
            game.Mode = mode;
            game.Logic = logic;
            game.Time = time;
            Assert.True(w.SetCurrentGame(new[] { 0 }, new[] { -1 }, game, true, DateTime.UtcNow));
            LoadingGui.Load(LoadingGui.Type.GameLoading);
            return RaceStarted(game.Scene);
        }

        static void Frames(float seconds)
        {
            // At 60 frames a second, with the count truncated: 0.1 s is 6 frames and 3.5 s is 210.
            PlayerLoop.Run((int)(seconds * 60));
        }

        // The car drives into the cone: the cone's trigger gets the car's collider.
        static void Collect(GameSession session, CarData car)
        {
            GameObject cone = session.LastSpawnedCone;
            // The car is put on the cone first, where a real collision would have it.
            car.Obj.transform.position = cone.transform.position;
            cone.SendMessage("OnTriggerEnter", car.Obj.GetComponentInChildren<Collider>());
            // Lets the collection be processed before the next call reads LastSpawnedCone.
            Frames(0.1f);
        }

        static CarData Opponent(GameSession session)
        {
            // With two players, the one that is not the main player is the opponent.
            return session.GetPlayerDataNot(session.MainPlayer.Profile.Name).MainCar;
        }

        // The result page's animation ends with the event OnShowAchievments, after which the result is registered.
        static void ResultShown(GameSession session)
        {
            // 3.5 s for the result page to come up; after the event, 3 s for the result to be
            // registered.
            Frames(3.5f);
            result_gui result = session.inGameGui.resultGui;
            Assert.True(result.gameObject.activeInHierarchy);
            result.SendMessage("OnShowAchievments");
            Frames(3f);
        }

        // The PR manager's button on the garage HUD, then a day of the PDA's calendar, shown (Setup) as the calendar
        // page would show it, with the events of the day's appointments.
        EventInfo CalendarToday()
        {
            ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("prManager"))).name = "prManager";
            // Lets the PR manager start before the day is built.
            Frames(0.1f);
            EventInfo day = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("eventInfo"))).GetComponent<EventInfo>();
            List<ProfileV0.CalendarEvent> events = new List<ProfileV0.CalendarEvent>();
            // Calendar events are keyed by the appointment type's name.
            foreach (ProfileV0.Appointment appointment in p.CurrentAppointments) events.Add(p.AllCalendarEvents[appointment.Type.ToString()]);
            day.Setup(events, DateTime.UtcNow, day.Pages);
            Frames(0.1f);
            return day;
        }

        List<string> Records()
        {
            List<string> classes = new List<string>();
            using (FileStream file = File.OpenRead(Path.Combine(DataPath, "my_profile.db")))
            using (ActionStream actions = new ActionStream(file))
            {
                ActionStream.Action action;
                for (int id = 0; (action = actions.Next(id)) != null; id = action.ID) classes.Add(action.Class);
            }
            return classes;
        }

        [Fact]
        public void CareerScreenStartsTheChosenGameThroughTheTeamScreenAndTheLoadingScreen()
        {
            GarageWithACar();
            ProfileV0.Market.Item mustang = p.MarketPlace.GetItem("Mustang");
            w.SetMoney(mustang.Price);
            Assert.True(w.BuyItem(mustang, false));
            // The Mustang is delivered with no gold, dated a day back.
            Assert.True(w.Delivery(V0_Delivery.ItemType.Car, 1, 0, DateTime.UtcNow.AddDays(-1)));
            CareerGarageInfo info = CareerScreen(0, 1);
            info.games[0].GetComponent<Action>().OnClick();
            Click(info.gameObject, "careerRace");
            PlayerLoop.Step();
            TeamVSTeam team = (TeamVSTeam)UnityEngine.Object.FindObjectOfType(typeof(TeamVSTeam));
            // the team takes the car of the highest CPI; its slot lists the garage's other cars, the first is picked
            team.myTeam1.slots[0].carImage.GetComponent<Action>().OnClick();
            PlayerLoop.Step();
            // Only one other car is listed: there is no Car2.
            Assert.Null(GameObject.Find("MyCars/camera/root/Car2"));
            GameObject.Find("MyCars/camera/root/Car1").GetComponent<Action>().OnClick();
            // Picking a car closes the list.
            Assert.Null(GameObject.Find("MyCars"));
            team.raceButton.OnClick();

            Assert.True(RunUntil(() => Application.loadedLevelName == "DubaiMall"));
            Assert.Equal("Event 1", p.LocalCurrentGame.Name);
            Assert.Equal("DubaiMall", p.CurrentGame.Scene);
            Assert.Equal(new List<int> { 0 }, p.PlayingCars);
            Assert.Equal(new List<int> { -1 }, p.PlayingDrivers);
            Application.Quit();
            Assert.Contains("V0_SetCurrentGame", Records());
        }

        [Fact]
        public void RaceButtonStopsAtALockedGameAndAtAnEmptyTank()
        {
            GarageWithACar();
            CareerGarageInfo info = CareerScreen(0, 1);
            // Only SetFuel(0) below may add a record; neither refused race writes one, hence
            // revision + 1 at the end.
            int revision = p.LastRevision;

            // the boss game needs a star from the first game
            info.games[1].GetComponent<Action>().OnClick();
            Click(info.gameObject, "careerRace");
            OkmessageButton locked = GameObject.Find("OKmessageButton").GetComponent<OkmessageButton>();
            Assert.Equal("Locked", locked.titleLabel.text);
            Assert.Contains("Star from the previous event", locked.message.text);

            // not enough fuel: the mechanic offers to wait, to fill the tank with gold or to watch a video
            w.SetFuel(0);
            info.games[0].GetComponent<Action>().OnClick();
            Click(info.gameObject, "careerRace");
            GameObject message = GameObject.Find("DeliveryVideoMessage(Clone)");
            Assert.Equal("Not Enough Fuel", message.transform.Find("title").GetComponent<UILabelDynamic>().TextKey);
            Assert.Equal("10", message.transform.Find("deliveryGold").GetComponent<UILabelDynamic>().TextKey);

            Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TeamVSTeam)));
            Assert.Null(p.LocalCurrentGame);
            Assert.Equal(revision + 1, p.LastRevision);
        }

        [Fact]
        public void OpponentDrivesToTheConeAndTheFirstToCollectTheConesWins()
        {
            GarageWithACar();
            GameSession s = Race(1, 0);
            CarData opponent = Opponent(s);
            Frames(1f);
            Assert.Equal(2, s.Players.Count);
            Assert.IsType<ConeCollectingAI>(opponent.ai.AI);
            Assert.Same(opponent.ai.AI.AIDriversList.Find(d => d.name == "Sniper").InputStatesList, opponent.ai.AI.InputStatesList);
            // The AI heads for the last spawned cone.
            Assert.Same(s.LastSpawnedCone.transform, opponent.ai.AI.OvrideDest);
            Assert.True(opponent.carControl.motorInput > 0);

            // One cone goes to the opponent and five to the player: 5 against 1, with 6
            // CollectCone actions recorded.
            Collect(s, opponent);
            for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);

            Assert.True(s.GameFinished);
            Assert.Equal(new[] { 5, 1 }, new[] { s.MainPlayer.ConeCollected.Count, opponent.ConeCollected.Count });
            Assert.Same(s.MainPlayer, s.GetGarageBasedRanking()[0]);
            Assert.Equal(6, s.gameActions.FindAll(a => a is CollectCone).Count);
            ResultShown(s);
            Assert.Equal("You Won", s.inGameGui.resultGui.victory_label.text);
        }

        [Fact]
        public void TimeBasedRaceEndsWhenTheTimeIsUpAndATieBringsTheKillerCone()
        {
            GarageWithACar();
            // A 3-second race: at 2 s the clock is inside (0, 3). At 4 s time is up with a 0–0
            // tie, so a killer cone comes and the race goes on until it is taken.
            GameSession s = Race(LorleMex.GameLogic.TimeBased, 3);
            Frames(2f);
            Assert.True(s.MainPlayer.Time > 0 && s.MainPlayer.Time < 3);
            Frames(2f);
            Assert.NotNull(s.KillerCone);
            Assert.False(s.GameFinished);

            Collect(s, s.MainPlayer.MainCar);
            Assert.True(s.GameFinished);
            Assert.Same(s.MainPlayer, s.GetGarageBasedRanking()[0]);
        }

        // A game picked on the career screen, its race button, then the team screen's.
        GameSession RaceFromCareerScreen(CareerGarageInfo info, int game)
        {
            info.games[game].GetComponent<Action>().OnClick();
            Click(info.gameObject, "careerRace");
            PlayerLoop.Step();
            ((TeamVSTeam)UnityEngine.Object.FindObjectOfType(typeof(TeamVSTeam))).raceButton.OnClick();
            return RaceStarted(p.LocalCurrentGame.Scene);
        }

        // The first hood's career games, won from the career screens of its two garages, give the stars the
        // next hood asks for; that hood's drag race and its elimination start from its garage's career screen. The drag
        // race has no cone and ends at the end line; the elimination takes out the car with fewer cones when the round's
        // time is up.
        [Fact]
        public void FinishingTheFirstHoodOpensTheNextWhoseDragRaceAndEliminationStartFromTheCareerScreen()
        {
            GarageWithACar();
            // Pairs of {garage, game}: games 0 and 1 of garages 1 and 2 in hood 0.
            foreach (int[] game in new[] { new[] { 1, 0 }, new[] { 1, 1 }, new[] { 2, 0 }, new[] { 2, 1 } })
            {
                GameSession won = RaceFromCareerScreen(CareerScreen(0, game[0]), game[1]);
                for (int i = 0; i < 5; i++) Collect(won, won.MainPlayer.MainCar);
                ResultShown(won);
            }
            Assert.Equal(1, p.LastUnlockedHood);
            Assert.Equal(1, p.GetLastUnlockedHood());
            Assert.Equal(1, p.GetAchievement("Hood1Leader").Count); // the whole hood led, not only half of it

            // the area's pins show the stars won in each garage of the hoods reached
            CareerGarageInfo info = CareerScreen(1, 0);
            Transform area = info.transform.root.Find("areaGui");
            // Two games at 3 stars each give "6 / 6".
            Assert.Equal("6 / 6", area.Find("hood0/garage2/stars/label").GetComponent<UILabel>().text);
            Assert.Equal("0 / 6", area.Find("hood1/garage0/stars/label").GetComponent<UILabel>().text);

            GameSession s = RaceFromCareerScreen(info, 0);
            Assert.Equal(LorleMex.GameLogic.DragRace, s.Property.Logic);
            Assert.Null(s.LastSpawnedCone);
            Assert.IsType<DragRaceAI>(Opponent(s).ai.AI);
            GameObject end = GameObject.Find("EndTrigger");
            s.MainPlayer.MainCar.Obj.transform.position = end.transform.position;
            Frames(0.3f);
            end.SendMessage("OnTriggerEnter", s.MainPlayer.MainCar.Obj.GetComponentInChildren<Collider>());
            Assert.True(s.GameFinished);
            // The drag race counts as won at a win percentage of 0.5 or more.
            Assert.True(s.Snapshot.GetPlayer(p.Name).WinPercentage >= 0.5);
            ResultShown(s);
            Assert.Equal(3, p.Areas[1].Garages[0].Games[0].GetStars()); // the lead over the car behind gives the stars

            s = RaceFromCareerScreen(CareerScreen(1, 0), 1);
            Assert.StartsWith("Elimination ", utiles.findChildByName<UILabel>(s.inGameGui.gameObject, "logicLabel").text);
            Collect(s, s.MainPlayer.MainCar);
            // The player has one cone and the opponent none when the round's time plus a second
            // has passed.
            Frames(s.Property.Time + 1);
            Assert.True(Opponent(s).eliminated);
            Assert.False(s.MainPlayer.MainCar.eliminated);
            Assert.True(s.GameFinished);
        }

        [Fact]
        public void WonCareerRaceRegistersTheRewardsAndOpensTheNextGame()
        {
            GarageWithACar();
            double money = p.Money;
            GameSession s = Race(1, 0);
            for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);
            ResultShown(s);

            GamePropertyV0 first = p.Areas[0].Garages[1].Games[0];
            string reason;
            Assert.True(p.Money > money);
            Assert.True(p.XP >= first.RewardXP);
            // A race costs one fuel of the 10 a new profile starts with.
            Assert.Equal(9, p.Fuel);
            Assert.Equal(1, p.NumOfWins);
            Assert.Equal(3, first.GetStars());
            Assert.False(p.Areas[0].Garages[1].Games[1].IsRestricted(out reason));
            double gained = p.Money;
            Application.Quit();

            Assert.Contains("V0_CareerResult", Records());
            // A new start replays the file and must reach the same money and wins.
            NewProcess();
            Wizard replayed = Wizard.LoadIfExistOrCreate(Path.Combine(DataPath, "my_profile.db"), true, p.Name);
            Assert.Equal(gained, replayed.Profile.Money);
            Assert.Equal(1, replayed.Profile.NumOfWins);
            replayed.Release();
        }

        [Fact]
        public void LostCareerRaceCostsFuelAndOpensNothing()
        {
            GarageWithACar();
            GameSession s = Race(1, 0);
            CarData opponent = Opponent(s);
            for (int i = 0; i < 5; i++) Collect(s, opponent);
            // a career garage offers to save the race; the player declines
            Click(((SaveMeMessage)UnityEngine.Object.FindObjectOfType(typeof(SaveMeMessage))).gameObject, "Button1");
            Assert.True(s.GameFinished);
            ResultShown(s);

            string reason;
            Assert.Equal("You Lost", s.inGameGui.resultGui.victory_label.text);
            Assert.Equal(1, p.NumOfLosses);
            Assert.Equal(0, p.NumOfWins);
            Assert.Equal(9, p.Fuel);
            Assert.True(p.Areas[0].Garages[1].Games[1].IsRestricted(out reason));
            // The game's opponent profile counts the win.
            Assert.Equal(1, p.Areas[0].Garages[1].Games[0].Profiles[0].NumOfWins);
        }

        [Fact]
        public void BeatingTheGarageBossPaysItsGoldAndClosesTheBossGame()
        {
            GarageWithACar();
            // Game 0, then the boss game, which needs the first game's star.
            for (int game = 0; game < 2; game++)
            {
                GameSession s = Race(1, game);
                for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);
                ResultShown(s);
            }

            string reason;
            Assert.Equal(p.Areas[0].Garages[1].Games[1].RewardGold, p.Gems);
            Assert.NotNull(GameObject.Find("boss_popup"));
            Assert.True(p.Areas[0].Garages[1].Games[1].IsRestricted(out reason));
            Assert.Equal("You can not play the Boss game twice.", reason);
            // Two races: 10 − 2.
            Assert.Equal(8, p.Fuel);
        }

        [Fact]
        public void PracticeRaceSettlesTheNitroBoughtAndUsedInTheRaceAndGivesNoCareerReward()
        {
            GarageWithACar();
            // With 3 gems, one nitro bought costs NitroPrice gems and adds NitroCountEveryBuy; one
            // is used in the race.
            w.SetGems(3);
            double money = p.Money;
            // the practice garage's cone-time game, started from the career screen: no opponent, each cone adds time
            CareerGarageInfo info = CareerScreen(0, 5);
            // The practice garage's race button starts its game directly, with no team screen.
            Click(info.gameObject, "careerRace");
            GameSession s = RaceStarted("DubaiMall_backyard_3");
            Assert.Equal(LorleMex.GameLogic.ConeTime, s.Property.Logic);
            Assert.Single(s.Players);
            s.inGameGui.nitroButton[0].OnClick();
            Assert.Equal(1, s.MainPlayer.BoughtNitro);
            s.inGameGui.boostButton[0].SendMessage("OnPress", true);
            Assert.Equal(1, s.MainPlayer.UsedNitro);
            for (int i = 0; i < 2; i++) Collect(s, s.MainPlayer.MainCar);
            Assert.True(RunUntil(() => s.GameFinished));
            ResultShown(s);

            Assert.Equal(3 - p.NitroPrice, p.Gems);
            Assert.Equal(100 + p.NitroCountEveryBuy - 1, p.Nitro);
            Assert.Equal(money, p.Money);
            Assert.Equal(0, p.NumOfWins);
            Assert.Equal(0, p.Areas[0].Garages[1].Games[0].Performance);
            Application.Quit();
            Assert.Contains("V0_EventResult", Records());
            Assert.DoesNotContain("V0_CareerResult", Records());
        }

        [Fact]
        public void SponsorAppointmentComesWhenMoneyRunsLowAndItsRaceIsPlayedFromTheCalendar()
        {
            GarageWithACar();
            // Appointments come only once the tutorial is finished.
            w.ChangeTutorial(p.TotalTutorial, 0, 0);
            EventInfo day = CalendarToday();
            ProfileV0.Appointment sponsor = p.GetScheduledAppointment("AppointmentEvent1");
            Assert.NotNull(sponsor);
            GameObject button = GameObject.Find("prManager");
            // The button's badge shows the number of current appointments.
            Assert.Equal(p.CurrentAppointments.Count.ToString(), button.transform.Find("notificationLabel").GetComponent<UILabel>().text);
            UnityEngine.Object.Instantiate(Resources.Load("garageGui"));
            button.SendMessage("OnClick");
            PlayerLoop.Step();
            Assert.Contains(GameObject.Find("PRManagerGUI").GetComponentsInChildren<PRNotification>(), n => n.Text.TextKey == p.AllCalendarEvents["AppointmentEvent1"].Message);
            // The second click closes the PR manager again.
            button.SendMessage("OnClick");

            day.eventDetail.EnterButton.OnClick();
            PlayerLoop.Step();
            TeamVSTeam team = (TeamVSTeam)UnityEngine.Object.FindObjectOfType(typeof(TeamVSTeam));
            Assert.Equal("Event 5", team.overrideGame.Name);
            team.raceButton.OnClick();
            GameSession s = RaceStarted("AirportDrifting");
            Assert.Equal(GameMode.Sponsor, s.Property.Mode);
            for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);
            ResultShown(s);

            Assert.True(sponsor.Played);
            Assert.Equal(1, p.LastSponseredEventSession);
            Assert.Equal(3, p.Areas[0].Garages[3].Games[0].GetStars());
        }

        // The sponsor appointment brings the sponsor race of the last unlocked hood (here a bought one); the opponent
        // drives a car of the hood of the player's last race (here the next hood, set as the team screen sets it).
        [Fact]
        public void SponsorAppointmentOfTheNextHoodIsRacedFromTheCalendar()
        {
            GarageWithACar();
            Assert.True(w.BuyHood(1, string.Empty, string.Empty));
            // The last race is set in hood 1, which decides the opponent's car tier.
            Assert.True(w.SetCurrentGame(new[] { 0 }, new[] { -1 }, 1, 0, 0, true, DateTime.UtcNow));
            w.ChangeTutorial(p.TotalTutorial, 0, 0);
            EventInfo day = CalendarToday();
            Assert.NotNull(p.GetScheduledAppointment("AppointmentEvent1"));
            day.eventDetail.EnterButton.OnClick();
            PlayerLoop.Step();
            TeamVSTeam team = (TeamVSTeam)UnityEngine.Object.FindObjectOfType(typeof(TeamVSTeam));
            Assert.Equal("Event 8", team.overrideGame.Name);
            team.raceButton.OnClick();
            GameSession s = RaceStarted("MOE_backyard_2");
            Assert.Equal(GameMode.Sponsor, s.Property.Mode);
            Assert.Equal(1, s.Property.Hood);
            // Hood index 1 matches car tier 2, as hood 0 matches tier 1 in the daily battle test.
            Assert.Contains(p.MarketPlace.GetCarsFromTier(2), car => car.Key == Opponent(s).car.Key);
        }

        [Fact]
        public void DeniedAppointmentStaysDeniedAndDoesNotComeBackWithinItsGracePeriod()
        {
            GarageWithACar();
            w.ChangeTutorial(p.TotalTutorial, 0, 0);
            EventInfo day = CalendarToday();
            day.eventDetail.DenyButton.OnClick();
            Assert.True(p.GetScheduledAppointment("AppointmentEvent1").Denied);
            Assert.Equal("You've denied this event", day.eventDetail.EventCountDown.text);

            int revision = p.LastRevision;
            // Money runs low again; one frame later only this record is new, and there is still a
            // single AppointmentEvent1.
            w.SetMoney(10);
            Frames(0.1f);
            Assert.Equal(revision + 1, p.LastRevision);
            Assert.Single(p.CurrentAppointments.FindAll(a => a.Type == ProfileV0.AppointmentsType.AppointmentEvent1));
        }

        [Fact]
        public void DailyBattleIsRacedInARentedPremiumCarAndThenWaitsForTheNextDay()
        {
            GarageWithACar();
            CareerGarageInfo info = CareerScreen(0, 4);
            Click(info.gameObject, "careerRace");
            GameSession s = RaceStarted("WTC_Day", "JBRDrifting");
            Assert.Equal(GameMode.DailyEvent, s.Property.Mode);
            Assert.Contains(p.MarketPlace.GetPremiumCarsOfTier(1), car => car.Key == s.MainPlayer.MainCar.car.Key);
            for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);
            // The day's rules are drawn from the game's: five cones win a first-to-cones race, the time ends a time-based one.
            if (s.Property.Logic == LorleMex.GameLogic.TimeBased) Assert.True(RunUntil(() => s.GameFinished, 60));
            ResultShown(s);

            string reason;
            Assert.Single(p.DailyEventHistory);
            Assert.True(p.Money >= 200);
            Assert.True(p.Areas[0].Garages[4].Games[0].IsRestricted(out reason));
            Assert.Equal("Daily Event has been played.", reason);
            // The garage's other game stays open.
            Assert.False(p.Areas[0].Garages[4].Games[1].IsRestricted(out reason));
        }

        // With the next hood unlocked, the daily battle rents a premium car of that hood and races one of its cars.
        [Fact]
        public void DailyBattleOfTheNextHoodIsRacedInThatHoodsCars()
        {
            GarageWithACar();
            Assert.True(w.BuyHood(1, string.Empty, string.Empty));
            CareerGarageInfo info = CareerScreen(0, 4);
            Click(info.gameObject, "careerRace");
            GameSession s = RaceStarted("WTC_Day", "JBRDrifting");
            Assert.Contains(p.MarketPlace.GetPremiumCarsOfTier(2), car => car.Key == s.MainPlayer.MainCar.car.Key);
            Assert.Contains(p.MarketPlace.GetCarsFromTier(2), car => car.Key == Opponent(s).car.Key);
        }

        // A mystery driver asks for a car of the last unlocked hood the player does not own yet.
        [Fact]
        public void MysteryAppointmentOfTheNextHoodAsksForAnUnownedCarOfThatHood()
        {
            GarageWithACar();
            Assert.True(w.BuyHood(1, string.Empty, string.Empty));
            // Low money, so the mystery appointment comes.
            w.SetMoney(100);
            w.ChangeTutorial(p.TotalTutorial, 0, 0);
            CalendarToday();
            string car = p.GetScheduledAppointment("AppointmentEvent40").Restrictions[0];
            Assert.Contains(p.MarketPlace.GetCarsFromTier(2), item => item.Key == car);
        }

        [Fact]
        public void ReplayOfTheRaceIsPlayedBackFromItsRecordedActions()
        {
            GarageWithACar();
            GameSession s = Race(1, 0);
            for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);
            ResultShown(s);
            // Watching a replay must write no profile record.
            int revision = p.LastRevision;

            s.inGameGui.resultGui.viewReplayButton.OnClick();
            // Button1 confirms leaving for the replay.
            Click(GameObject.Find("messageTowButtons"), "Button1");
            GameSession replay = RaceStartedAgain("DubaiMall");
            Assert.True(replay.IsReplay);
            // The replay ends when every recorded action has been played.
            Assert.True(RunUntil(() => GameSessionManager.CurrentAction == replay.GameActionsCount));
            Assert.True(replay.GameFinished);
            Assert.Equal(5, replay.MainPlayer.ConeCollected.Count);
            Assert.Equal(revision, p.LastRevision);
        }

        [Fact]
        public void ReplayGoesUpToTheGameServerAndAMatchReplayComesDownToBeWatched()
        {
            using (StandInServer server = StandInServer.Start(0))
            {
                List<string> requests = new List<string>();
                // The server logs while the test reads the list, so both sides lock it.
                server.Log = line => { lock (requests) requests.Add(line); };
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                Config.ProfileServerUrl = null;
                try
                {
                    GarageWithACar();
                    GameSession s = Race(1, 0);
                    for (int i = 0; i < 5; i++) Collect(s, s.MainPlayer.MainCar);
                    Frames(3.5f);
                    // Uploaded directly, once the result page is up, rather than through a button.
                    WizardManager.Instance.StartCoroutine(WizardManager.Instance.UploadReplay(s));
                    Assert.True(RunUntil(() => { lock (requests) return requests.Contains("POST /Api/PostReplay 200"); }));

                    // the server holds the replay of an online match (uploaded with its result)
                    server.Store.MatchResult("rival", 7, "{}", null, s.SerializeToBytes());
                    WizardManager.Instance.StartCoroutine(WizardManager.Instance.replay(7));
                    GameSession replay = RaceStartedAgain("DubaiMall");
                    Assert.Contains("POST /Api/GetMatchResult 200", requests);
                    Assert.True(replay.IsReplay);
                    Assert.True(RunUntil(() => GameSessionManager.CurrentAction == replay.GameActionsCount));
                    Assert.Equal(5, replay.MainPlayer.ConeCollected.Count);
                }
                finally
                {
                    // Cleared in finally, so a failure does not leave the address for other tests.
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                    Config.ProfileServerUrl = null;
                }
            }
        }
    }
}
