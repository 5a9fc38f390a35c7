/*
 * Builds the table of local notification settings and, after a lost race, picks one piece of
 * advice to show the player. InitializeLocalNotifications replaces
 * NotificationManager.NotificationDetails with a new dictionary of 28 entries, each keyed by the
 * same string as its Type. ShowLoseMessage stores the session in _releventMessageSession and fills
 * marketCars, myTierMarketCars, marketDrivers, myCarsKeys and myDriversKeys, which the private
 * helpers below read. Those helpers and the two dialog callbacks give meaningful results only
 * after ShowLoseMessage has run for the current session. It then walks a fixed chain of conditions
 * and shows the dialog of the first one that matches: add crew, drive tier cars, use the best
 * team, buy upgrades, retry, or buy a better team.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ProtoBuf;
using Newtonsoft.Json.Linq;
using PelriVio;
using System.Linq;

namespace LorleMex
{
    public partial class ProfileV0
    {
        #region Local Notifications

        /// <summary>
        /// Must run before any notification is looked up by key, because it swaps in a new
        /// dictionary and drops whatever entries were there. Since the dictionary is recreated
        /// first, calling it a second time rebuilds the same 28 entries instead of failing on
        /// duplicate keys.
        /// </summary>
        public void InitializeLocalNotifications()
        {
            NotificationManager.NotificationDetails = new Dictionary<string, NotificationManager.NotificationDetail>();
            // One NotificationDetail is filled per entry. After each Add the variable is pointed
            // at a new instance; reusing one object would leave every key holding the same
            // instance, with the last entry's values.
            NotificationManager.NotificationDetail notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "CarDelivery";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = " Car icon";
            notification_details.Message = "Your new car is here! Come tear up the track!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            // Priority takes only the values 1, 2 or 3 across the whole table.
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = true;
            // Only four entries set IsBadge: CarDelivery, UnclaimedAchievementReward, Weekly and
            // Monthly.
            notification_details.IsBadge = true;
            // NotificationInGame and NotificationInFacebook are false for every entry in this
            // table.
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            // GracePeriod in this table is always one of 0, 2, 3, 7 or 30.
            notification_details.GracePeriod = 0;

            // Dictionary.Add throws ArgumentException on a repeated key, so a new entry needs a
            // key not used elsewhere in this method. Each key here matches the entry's Type
            // string.
            NotificationManager.NotificationDetails.Add("CarDelivery", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "CarUpgrade";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Car icon";
            notification_details.Message = "Upgrade is ready! Drop by and check it out! ";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("CarUpgrade", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "CarTuning";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Car icon";
            notification_details.Message = "Tuning is done! Give it a try!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("CarTuning", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Neon";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Neon Icon";
            notification_details.Message = "Show off your new Neon! It looks great.";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;
            NotificationManager.NotificationDetails.Add("Neon", notification_details);

            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Smoke";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Smoke Icon";
            notification_details.Message = "Smoke Em Up!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("Smoke", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Paint";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Paint Icon";
            notification_details.Message = "Wow! New paint is cool! Come and see it for yourself!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("Paint", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "NumberPlate";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Number plate icon";
            notification_details.Message = "Congratulations! The new number plate is here. Which car deserves it?";
            notification_details.Sound = "default";
            notification_details.Sound = " Take me to Assign screen";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("NumberPlate", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "SpecialFuel";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Special fuel icon";
            notification_details.Message = " Performance enhancing fuel is calling for you to give it a try!";
            notification_details.Sound = "default";
            notification_details.Sound = "none";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("SpecialFuel", notification_details);

            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "DriverDelivery";
            notification_details.TriggerCondition = " Waiting";
            notification_details.Image = "Driver icon";
            notification_details.Message = "Your new driver arrived! Waiting your orders...";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the drivers menu";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            // DriverDelivery is one of five entries with IsSound true, together with CarDelivery,
            // Attack, Weekly and Monthly.
            notification_details.IsSound = true;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("DriverDelivery", notification_details);

            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "DriverTraining";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Driver icon";
            notification_details.Message = " My training is over! Shall we show them who is the Boss!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the drivers menu";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("DriverTraining", notification_details);

            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "OtherMarketItems";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Market icon";
            notification_details.Message = "Your new item has been delivered! Come and see it!";
            notification_details.Sound = "default";
            notification_details.Sound = "none";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("OtherMarketItems", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "SuperDeal";
            // TriggerCondition is free text; combined conditions are written with || inside the
            // string rather than as separate entries.
            notification_details.TriggerCondition = "New Deal || Time left 30 minutes";
            notification_details.Image = "Deal icon";
            notification_details.Message = "Don't miss out the super deal..It is expiring soon! Hurry!";
            notification_details.Sound = "default";
            notification_details.Sound = "Launch the super deal page";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("SuperDeal", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "MarketOffers";
            notification_details.TriggerCondition = "New Deal";
            notification_details.Image = " Offer icon";
            notification_details.Message = "Exclusive offer! Check it!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the market tab  where the offers are";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("MarketOffers", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Refill";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Fuel icon";
            notification_details.Message = "Your fuel tank is full! Lets race! ";
            notification_details.Sound = "default";
            notification_details.Sound = "none";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("Refill", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "MysteryDriver";
            notification_details.TriggerCondition = "Not played for 1 day after it became available";
            notification_details.Image = "Driver icon";
            notification_details.Message = "Boss! Mystery driver is challenging everyone in the hood! Let's show him who owns this turf!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the mystery event team vs team page";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("MysteryDriver", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "DailyEvent";
            notification_details.TriggerCondition = "Not played for 3 days";
            notification_details.Image = " Daily icon ";
            notification_details.Message = "Don't miss the daily event! It allows you to try new rides for free! ";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the daily event";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("DailyEvent", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "SponsoredEvent";
            notification_details.TriggerCondition = "Not played for 2 day after it became available";
            notification_details.Image = "Sponsored icon";
            notification_details.Message = " A sponsor is looking for a driver and has offered lots of rewards!  We need it to buy new cool rides!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the sponsored event";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("SponsoredEvent", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "FriendsPassYou";
            notification_details.TriggerCondition = "Everytime pass";
            notification_details.Image = "Friend image";
            notification_details.Message = "Haha! I beat your score!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the hood page";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("FriendsPassYou", notification_details);
            notification_details = new NotificationManager.NotificationDetail();



            notification_details.Type = "WhatFriendsUpto";
            notification_details.TriggerCondition = "Buying Premium cars || Winning the Boss car";
            notification_details.Image = "Friend image";
            notification_details.Message = "Check out what your friend is upto!";
            notification_details.Sound = "default";
            notification_details.Sound = " Take me to check it out screen";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("WhatFriendsUpto", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Attack";
            notification_details.TriggerCondition = "Attack";
            notification_details.Image = "Attack icon";
            notification_details.Message = " Boss! We've been attacked! We need to get them back!!!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to revenge";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = true;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("Attack", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "UnclaimedAchievementReward";
            notification_details.TriggerCondition = "4 days";
            notification_details.Image = "Achievement icon";
            notification_details.Message = "Come and claim your reward!";
            notification_details.Sound = "default";
            notification_details.Sound = " Take me to achievements page";
            notification_details.Priority = 1;
            // UnclaimedAchievementReward is the only entry with IsAlertPopup false, so the badge
            // is the only one of the alert, sound and badge flags it turns on.
            notification_details.IsAlertPopup = false;
            notification_details.IsSound = false;
            notification_details.IsBadge = true;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("UnclaimedAchievementReward", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "ReceiveGift";
            notification_details.TriggerCondition = "Every gift";
            notification_details.Image = "Friend image";
            notification_details.Message = " I sent you a gift! Hope you like it!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the gifts page";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("ReceiveGift", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "GiftHelpRequest";
            notification_details.TriggerCondition = " You didn't answer for 2 days";
            notification_details.Image = "Friend image";
            notification_details.Message = "I need your help! ";
            notification_details.Sound = "default";
            notification_details.Sound = " Take me to the request page";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 0;

            NotificationManager.NotificationDetails.Add("GiftHelpRequest", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Challenge";
            notification_details.TriggerCondition = "You didn't accept for 2 days";
            notification_details.Image = "Friend image";
            notification_details.Message = " Can you beat my score!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take me to the challenge";
            notification_details.Priority = 2;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 2;

            NotificationManager.NotificationDetails.Add("Challenge", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "ScheduleEventReminder";
            notification_details.TriggerCondition = " PR Agent scheduling";
            notification_details.Image = "PR Event icon";
            notification_details.Message = "Your scheduled event is ready in 2 minutes!";
            notification_details.Sound = "default";
            notification_details.Sound = "none";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            NotificationManager.NotificationDetails.Add("ScheduleEventReminder", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Weekly";
            notification_details.TriggerCondition = "Game not played for 7 days";
            notification_details.Image = "PR Event icon";
            notification_details.Message = "Other racers are starting to say you can't handle the heat. Come and prove them wrong!";
            notification_details.Sound = "default";
            notification_details.Sound = "none";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = true;
            notification_details.IsBadge = true;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            // Weekly's GracePeriod of 7 matches the 7 days named in its TriggerCondition text, as
            // Monthly's 30 does below.
            notification_details.GracePeriod = 7;

            NotificationManager.NotificationDetails.Add("Weekly", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Monthly";
            notification_details.TriggerCondition = "Game not played for 30 days";
            notification_details.Image = "PR Event icon";
            notification_details.Message = "Hello, anyone there? Do you realize your team is waiting for you? It's race time!";
            notification_details.Sound = "default";
            notification_details.Sound = "none";
            notification_details.Priority = 3;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = true;
            notification_details.IsBadge = true;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 30;

            NotificationManager.NotificationDetails.Add("Monthly", notification_details);
            notification_details = new NotificationManager.NotificationDetail();

            notification_details.Type = "Tire";
            notification_details.TriggerCondition = "Waiting";
            notification_details.Image = "Paint Icon";
            notification_details.Message = "Wow! New rim paint is cool! Come and see it for yourself!";
            notification_details.Sound = "default";
            notification_details.Sound = "Take him to the car in the garage";
            notification_details.Priority = 1;
            notification_details.IsAlertPopup = true;
            notification_details.IsSound = false;
            notification_details.IsBadge = false;
            notification_details.NotificationInGame = false;
            notification_details.NotificationInFacebook = false;
            notification_details.GracePeriod = 3;

            // Tire is the last entry. Any entry added after it needs its own new instance and a
            // key not used above.
            NotificationManager.NotificationDetails.Add("Tire", notification_details);
        }
        #endregion

        #region MessageWhileLose

        /// <summary>
        /// Chooses one piece of advice after a lost race. The first condition that matches wins,
        /// and if none matches no dialog appears. Every helper reached from here reads
        /// _releventMessageSession and the lists filled at the top of this method, so the order of
        /// these steps matters.
        /// </summary>
        public void ShowLoseMessage(GameSession session)
        {
           
            // Any exception thrown by the helpers is caught and logged at the end, and then no
            // dialog is shown. One example is a null market item once every candidate is excluded.
            try
            {
                // Must be set first: the CPI helpers, the team counts and both dialog callbacks
                // read the session from this member.
                _releventMessageSession = session;
                double myTotalCPI = getMyTotalCPI();
                double myTotalFullUpgradedCPI = getMyFullUpgradedCPI();
                double enemyTotalCPI = getEnemyCPI();

                // serverUtiles.AddRange is given this list and the boss cars. The sort and the
                // tier filter below work on marketCars as it stands after that call.
                marketCars = MarketPlace.GetAllItemsByCategory(Market.Category.Car);
                serverUtiles.AddRange(marketCars, MarketPlace.GetAllBossCars());




                // Orders by Level ascending, then by CPI ascending within a level. For example,
                // (Level 2, CPI 50), (Level 1, CPI 90) and (Level 1, CPI 40) sort to (1, 40), (1,
                // 90), (2, 50).
                marketCars.Sort((Market.Item a, Market.Item b) =>
                {
                    if (a.Level == b.Level)
                        return a.CPI.CompareTo(b.CPI);
                    return a.Level.CompareTo(b.Level);
                });

                // The sort runs before this filter, so the tier list keeps its lowest-level,
                // lowest-CPI-first order. getNextItem relies on that order to return the lowest
                // car not yet owned.
                myTierMarketCars = new List<Market.Item>();
                for (int i = 0; i < marketCars.Count; i++)
                {
                    // Keeps cars up to one level above the hood. With Hood 2, levels up to 3 pass
                    // and a level 4 car is skipped.
                    if (marketCars[i].Level > session.Property.Hood + 1)
                        continue;
                    myTierMarketCars.Add(marketCars[i]);
                }




                marketDrivers = MarketPlace.GetAllItemsByCategory(Market.Category.Driver);
                // Same ordering as the cars, so getNextItem picks the lowest level, lowest CPI
                // driver not already owned.
                marketDrivers.Sort((Market.Item a, Market.Item b) =>
                {
                    if (a.Level == b.Level)
                        return a.CPI.CompareTo(b.CPI);
                    return a.Level.CompareTo(b.Level);
                });

               
                // Keys of what the garage already holds. The buy suggestions use them to exclude
                // owned items.
                myCarsKeys = getMyCarsKeys();
                myDriversKeys = getMyDriversKeys();



                // PlayingCars.Count is compared with the number of cars the other player raced
                // with. When a market restriction is present, this branch and conditions 1, 2 and
                // 5 are all skipped, so only the upgrade or retry messages can appear.
                if (getMyTeamCount() < getEnemyTeamCount() && session.Property.MarketRestriction.Count == 0)
                {
                    // Lists market cars that bring the garage up to two cars, and a driver only
                    // when the garage holds no cars at all.
                    TeamRequired Q = getExtraTeamRequiredToHave2();


                    // A zero Q.Count leads to the crew-help dialog, whose Yes handler is
                    // onCrewHelpClicked. Any other value shows the buy message for Q.
                    if (Q.Count == 0)
                    {
                        GuiManager.ShowMessageTwoButtons2("Help!", "Don't sweat the defeat. Let your crew help you in this race.", "Yes", "No", onCrewHelpClicked, onCancelClicked, "Generic/dialogues/pr_manager");

                    }
                    else
                    {

                        showBuyMessage(Q);
                    }
                }


                #region Condition 1: If I'm Driving Non-My Tier Cars -> Suggestion1: Use My Tier -> Suggestion2: Use Another Tier Cars
                else
                if (!amIDrivingMyTierCar() && session.Property.MarketRestriction.Count == 0)
                {

                    // With onlyCars true, the team holds only owned cars found in the tier list,
                    // highest total CPI first, and at most as many as the opponent raced with.
                    TeamRequired My3TierTeam = getMyBestTeam(getEnemyTeamCount(), _releventMessageSession.Property.Hood, true);
                    if (My3TierTeam.Count < getEnemyTeamCount())
                    {
                        // Too few owned tier cars to match the opponent, so a purchase is
                        // suggested instead. This call passes myCarsKeys and myDriversKeys
                        // themselves, whereas getExtraTeamRequiredToHaveCPI passes copies.
                        My3TierTeam = getNextBetterTeam(myCarsKeys, myDriversKeys, getEnemyTeamCount(), -1);
                        showBuyMessage(My3TierTeam);
                    }
                    else
                    {
                        // The tier shown is Hood + 1, the same upper level used to build
                        // myTierMarketCars. Yes runs onDriveMyTierClicked.
                        GuiManager.ShowMessageTwoButtons2("Help!", "Defeats are temporary. Try driving with Tier _s " + (_releventMessageSession.Property.Hood + 1) + " s_ cars. They are faster.", "Yes", "No", onDriveMyTierClicked, onCancelClicked, "Generic/dialogues/pr_manager");

                    }
                }

                #endregion
                #region Condition 2: If I'm Not Using My Best Team -> Silugestion: Use my Best Team
                else
                if (!amIPlayingBestTeam() && session.Property.MarketRestriction.Count == 0)
                {
                    // A tier argument other than -1 turns on the tier filter. Cars therefore come
                    // from owned tier cars, while drivers come from the whole garage.
                    var bestTeam = getMyBestTeam(getEnemyTeamCount(), _releventMessageSession.Property.Hood);
                    // Members already in the playing team are removed, so the dialog suggests only
                    // swaps. An empty result is logged instead of shown.
                    bestTeam.RemovePlayingTeam(this);
                    if (bestTeam.IsEmpty())
                    {
                        Debug.LogError("recomanded team is empty");
                    }
                    else
                        showUseMessage(bestTeam);
                }
                #endregion

                #region Condition 3: If I Can Win Using Full Upgraded CPIs -> Silugestion1: Buy Upgrades for My Team -> Silugestion2: Buy Upgrades for Enemy Team Members
                else if (
                    myTotalFullUpgradedCPI > myTotalCPI
                    &&
                    myTotalFullUpgradedCPI > enemyTotalCPI
                    )
                {
                    // The CPI target is one above whichever total is higher. With my CPI 100,
                    // enemy 120 and full upgrade 150, the target is 121. With my CPI 130 and enemy
                    // 120, the target is 131.
                    if (myTotalCPI < enemyTotalCPI)
                    {
                        UpgradesRequired Z = getUpgradesToReachCPI(enemyTotalCPI + 1);
                        showUpgradesMessage(Z);
                    }
                    else
                    {
                        UpgradesRequired Z = getUpgradesToReachCPI(myTotalCPI + 1);
                        showUpgradesMessage(Z);

                    }
                }


                #endregion
                #region Condition 4: All Player Team is Bought -> Just try again message
                else if (allTeamPurshased())
                {
                    // Reached only when the upgrade condition fails and allTeamPurshased returns
                    // true, so no purchase is suggested. This is the one branch shown regardless
                    // of any market restriction.
                    GuiManager.ShowOKMessage2("Help", "Don't give up, try racing again. Use NOS to increase your winning chances. ", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
                }


                #endregion
                #region Condition 5: In All Other Cases -> Just buy better team

                else if (session.Property.MarketRestriction.Count == 0)
                {

                    // Passes the enemy total plus one as the target, for example 121 for an enemy
                    // total of 120. The team comes from getNextBetterTeam with owned items
                    // excluded.
                    TeamRequired B = getExtraTeamRequiredToHaveCPI(enemyTotalCPI + 1);
                    showBuyMessage(B);


                }



                #endregion

            }
            catch (Exception exc) { Debug.LogException(exc); }
        }


        /// <summary>
        /// Yes handler of the crew-help dialog. It switches the current profile to at most two of
        /// the best owned tier cars and the two best drivers, then destroys the root GameObject of
        /// self. The count is fixed at 2 and is not taken from the opponent.
        /// </summary>
        void onCrewHelpClicked(Action self, object data)
        {
            TeamRequired help = getMyBestTeam(2, _releventMessageSession.Property.Hood);
            help.Switch(WizardManager.Current.Profile);
            GameObject.DestroyImmediate(self.transform.root.gameObject, true);
        }

        /// <summary>
        /// Yes handler of the tier dialog. It switches to the best owned tier team sized to the
        /// opponent's car count, drivers included, then destroys the root GameObject of self.
        /// </summary>
        void onDriveMyTierClicked(Action self, object data)
        {
            TeamRequired bestTier = getMyBestTeam(getEnemyTeamCount(), _releventMessageSession.Property.Hood);
            bestTier.Switch(WizardManager.Current.Profile);
            GameObject.DestroyImmediate(self.transform.root.gameObject, true);
        }

        /// <summary>
        /// Counts this profile's playing team, not its entry in the session.
        /// </summary>
        int getMyTeamCount()
        {
            return PlayingCars.Count;
        }
        /// <summary>
        /// Reads the other player's entry in the stored session. GetPlayerDataNot is given this
        /// profile's Name, so the result depends on _releventMessageSession being set.
        /// </summary>
        int getEnemyTeamCount()
        {
            PlayerData enemyData = _releventMessageSession.GetPlayerDataNot(this.Name);
            return enemyData.CarsData.Count;
        }

        /// <summary>
        /// Example: with one car owned it returns one car and no driver; with no cars it returns
        /// two cars and one driver. With two or more cars both loops are skipped and T stays empty.
        /// </summary>
        TeamRequired getExtraTeamRequiredToHave2()
        {
            // New lists are filled from the owned keys, so adding the chosen items below leaves
            // myCarsKeys and myDriversKeys unchanged.
            List<string> exclude_cars = new List<string>();
            serverUtiles.AddRange(exclude_cars, myCarsKeys);
            List<string> exclude_drivers = new List<string>();
            serverUtiles.AddRange(exclude_drivers, myDriversKeys);
            TeamRequired T = new TeamRequired();

            int mystate = Mathf.Max(2 - Garage.Cars.Count, 0);
            int mystate2 = Mathf.Max(1 - Garage.Cars.Count, 0);
            for (int i = 0; i < mystate; i++)
            {
                // Each pick is added to the exclusion list so the next pass returns a different
                // car. If every tier car is excluded, getNextItem returns null, item.Data throws,
                // and ShowLoseMessage logs the exception in its catch.
                Market.Item item = getNextItem(myTierMarketCars, exclude_cars);
                // The cast expects the market item's Data to hold a CarV0. Any other type throws
                // InvalidCastException.
                T.cars.Add((CarV0)item.Data);
                exclude_cars.Add(item.Key);
            }

            for (int i = 0; i < mystate2; i++)
            {
                Market.Item item = getNextItem(marketDrivers, exclude_drivers);
                T.drivers.Add((DriverItemV0)item.Data);
                exclude_drivers.Add(item.Key);
            }
            return T;
        }

        /// <summary>
        /// Returns the first item whose Key is not excluded, so the order of the list decides the
        /// pick. Returns null for an empty list or when every key is excluded. Each Contains call
        /// scans the exclusion list.
        /// </summary>
        Market.Item getNextItem(List<Market.Item> items, List<string> exclude)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (!exclude.Contains(items[i].Key))
                    return items[i];
            }
            return null;
        }

        List<string> getMyCarsKeys()
        {
            List<string> keys = new List<string>();
            for (int i = 0; i < Garage.Cars.Count; i++)
            {
                keys.Add(Garage.Cars[i].Key);
            }
            return keys;
        }

        /// <summary>
        /// Driver keys are read from the lowercase key member, whereas cars use Key.
        /// </summary>
        List<string> getMyDriversKeys()
        {
            List<string> keys = new List<string>();
            for (int i = 0; i < Garage.Drivers.Count; i++)
            {
                keys.Add(Garage.Drivers[i].key);
            }
            return keys;
        }

        /// <summary>
        /// Total CPI of this profile's entry in the stored session, found by Name.
        /// </summary>
        double getMyTotalCPI()
        {
            PlayerData myData = _releventMessageSession.GetPlayerData(this.Name);
            return myData.GetTotalCPI();
        }

        double getEnemyCPI()
        {
            PlayerData enemyData = _releventMessageSession.GetPlayerDataNot(this.Name);
            return enemyData.GetTotalCPI();
        }

        /// <summary>
        /// For each car slot this profile raced with, adds the car's fully upgraded CPI (computed
        /// with this profile) and its driver's. Example: slots of car 80 with driver 20 and car 60
        /// with driver 10 total 170.
        /// </summary>
        double getMyFullUpgradedCPI()
        {
            double total = 0;
            PlayerData myData = _releventMessageSession.GetPlayerData(this.Name);
            for (int i = 0; i < myData.CarsData.Count; i++)
            {
                total += myData.CarsData[i].car.getFullUpgradedCPI(this);
                total += myData.CarsData[i].driver.GetFullUpgradedCPI();
            }
            return total;
        }

        /// <summary>
        /// Returns false as soon as any raced car's total CPI is below the weakest car of the best
        /// tier team of the same size. It also returns false when a raced driver's CPI is below the
        /// weakest best-team driver. Drivers whose category contains "me" are skipped. Example:
        /// best cars of 200 and 150 give a minimum of 150, so a raced car at 140 returns false.
        /// </summary>
        bool amIPlayingBestTeam()
        {
            TeamRequired bestTeam = getMyBestTeam(getMyTeamCount(), _releventMessageSession.Property.Hood);
            PlayerData myData = _releventMessageSession.GetPlayerData(this.Name);
            for (int i = 0; i < myData.CarsData.Count; i++)
            {
                if (myData.CarsData[i].car.GetTotalCPI() < bestTeam.GetMinCarCPI())
                    return false;
            }

            for (int i = 0; i < myData.CarsData.Count; i++)
            {
                if (myData.CarsData[i].driver.category.Contains("me"))
                    continue;
                if (myData.CarsData[i].driver.CPI < bestTeam.GetMinDriverCPI())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only when every raced car's key appears in myTierMarketCars, so it must run after
        /// that list is built. With no raced cars it returns true.
        /// </summary>
        bool amIDrivingMyTierCar()
        {
            PlayerData myData = _releventMessageSession.GetPlayerData(this.Name);
            for (int i = 0; i < myData.CarsData.Count; i++)
            {
                if (myTierMarketCars.FirstOrDefault(x => x.Key == myData.CarsData[i].car.Key) == null)
                    return false;
            }
            return true;
        }

        #region MyBestTeam
        /// <summary>
        /// Any tier other than -1 only turns on the tier filter; its value is not compared with
        /// anything. Cars are ordered by total CPI, highest first, and at most count are taken.
        /// Because the check comes after the Add, a count of 0 or less still yields one car
        /// whenever any pass the filter. Drivers are never tier-filtered.
        /// </summary>
        TeamRequired getMyBestTeam(int count, int tier = -1, bool onlyCars = false)
        {
            TeamRequired T = new TeamRequired();
            List<CarV0> cars = new List<CarV0>();
            for (int i = 0; i < Garage.Cars.Count; i++)
            {
                if (tier != -1 && myTierMarketCars.FirstOrDefault(x => x.Key == Garage.Cars[i].Key) != null)
                {
                    cars.Add(Garage.Cars[i]);
                }
                else if (tier == -1)
                    cars.Add(Garage.Cars[i]);
            }

            // Descending order, because b is compared with a.
            cars.Sort((CarV0 a, CarV0 b) => { return b.GetTotalCPI().CompareTo(a.GetTotalCPI()); });
            for (int i = 0; i < cars.Count; i++)
            {
                T.cars.Add(cars[i]);
                if (T.cars.Count >= count)
                    break;
            }

            if (!onlyCars)
            {
                List<DriverItemV0> drivers = new List<DriverItemV0>();
                for (int i = 0; i < Garage.Drivers.Count; i++)
                {
                    drivers.Add(Garage.Drivers[i]);
                }

                // Drivers are also sorted highest CPI first, so the first count drivers are the
                // strongest owned ones.
                drivers.Sort((DriverItemV0 a, DriverItemV0 b) => { return b.CPI.CompareTo(a.CPI); });
                for (int i = 0; i < drivers.Count; i++)
                {
                    T.drivers.Add(drivers[i]);
                    if (T.drivers.Count >= count)
                        break;
                }
            }
            return T;
        }


        #endregion


        /// <summary>
        /// Copies the owned keys into exclusion lists and asks getNextBetterTeam for a team of one
        /// member with tier -1.
        /// </summary>
        TeamRequired getExtraTeamRequiredToHaveCPI(double cpi, int hood = -1)
        {
            List<string> exclude_cars = new List<string>();
            serverUtiles.AddRange(exclude_cars, myCarsKeys);
            List<string> exclude_drivers = new List<string>();
            serverUtiles.AddRange(exclude_drivers, myDriversKeys);

            TeamRequired T = getNextBetterTeam(exclude_cars, exclude_drivers, 1, -1);

            return T;
        }

        #endregion


    }
}
