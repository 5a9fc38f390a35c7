/*
 * Applies the result of one career race to a player profile and stores that result as a replayable
 * action. Initialize decodes the stored payload into a CareerGameSessionSnapshotV0. Apply copies
 * that snapshot into the action's own fields, then updates progression, currencies, fuel, nitro,
 * achievements and the opponent's record on the played game. Serialize writes the snapshot back
 * out. Validate checks the Area, Garage and Game indices against the profile. GoldSpendBySaveMe
 * and GoldSpendByNitro read fields that Apply fills from the snapshot, so they give meaningful
 * values only after Apply.
 */
using System;
using static LorleMex.Wizard;
using LitJson;

namespace LorleMex
{
    /// <summary>
    /// Per-car figures of one player in a race, carried inside the session snapshot and serialized
    /// with it.
    /// </summary>
    public class CareerCarDataSnapshotV0
    {
        public int CollectedCone;
        public double EliminatedAt;
    }

    /// <summary>
    /// Per-player figures in a race snapshot, with one entry in Cars for each car.
    /// </summary>
    public class CareerPlayerDataSnapshotV0
    {
        public int TotalCollectCone;
        public CareerCarDataSnapshotV0[] Cars;
    }

    /// <summary>
    /// Everything Apply needs from one race; for revisions above 1 it is the whole payload, nested
    /// under Session.
    /// </summary>
    public class CareerGameSessionSnapshotV0
    {
        /// <summary>
        /// Set by Apply to the profile being changed and cleared by Serialize before the snapshot
        /// is turned into JSON, so the profile is not written into the payload.
        /// </summary>
        public ProfileV0 profile;

        public int Area;
        public int Garage;
        public int Game;
        public CareerPlayerDataSnapshotV0[] Players;
        /// <summary>
        /// A fraction, not a percent: Apply compares it with 0.3 and 0.5 and multiplies it by 100
        /// before storing it as game performance.
        /// </summary>
        public double WinPercentage;
        public int GainedCash;
        public int GainedGold;
        public int GainedTrophy;
        public int GainedXP;
        public Achievement[] Achieved;
        public double UsedSpecialFuel;
        public double UsedNitro;
        public int BoughtNitro;
        public int TotalSaveMePaid;
        public DateTime Time;
    }

    public class V0_CareerResult: ActionV0
    {
        /// <summary>
        /// Mirror of the snapshot's fields; Apply overwrites all of these from Session before using
        /// them.
        /// </summary>
        public int Area;
        public int Garage;
        public int Game;
       
        public double WinPercentage;
        public int GainedXP;
        public int GainedCash;
        public int GainedGold;
        public int GainedTrophy;
        public Achievement[] Achieved;
        public double UsedSpecialFuel;
        public int BoughtNitro;
        public double UsedNitro;
        public int TotalSaveMePaid=0;
        public DateTime Time= DateTime.MinValue;

        /// <summary>
        /// Must be set before Apply, which reads every result value from it; Initialize creates it
        /// from the payload.
        /// </summary>
        public CareerGameSessionSnapshotV0 Session;

        /// <summary>
        /// Overwritten by Initialize with the stored revision; Apply uses it to decide whether the
        /// older free-car rule runs, and Serialize writes it back as the action's revision.
        /// </summary>
        int Version = 3;

        /// <summary>
        /// Unset before Apply and empty after it; Dump returns it as is.
        /// </summary>
        string dump_;

        public V0_CareerResult() { }

        /// <summary>
        /// Rejects the action when Area, Garage or Game is at or past the end of the matching
        /// profile list, or when Game is -1, and leaves a message in Error. Example: with three
        /// areas, Area 3 fails, while Area 2 goes on to the garage check.
        /// </summary>
        public override bool Validate(ProfileV0 profile)
        {
            if (Area >= profile.Areas.Count)
            {
                Error = "V0_EventResult area out of range " + Area;
                return false;
            }

            if (Garage >= profile.Areas[Area].Garages.Count)
            {
                Error = "V0_EventResult garage out of range " + Garage;
                return false;
            }

            if (Game >= profile.Areas[Area].Garages[Garage].Games.Count)
            {
                Error = "V0_EventResult game out of range " + Game;
                return false;
            }
            
            if(Game ==-1)
            {
                Error = "game is -1";
                return false;
            }

            return true;
        }

        public override void  Apply (ref ProfileV0 profile)
		{
            // Fields are copied from Session first because every later step, and the two
            // gold-spend helpers, read the action's own fields rather than the snapshot.
            Session.profile = profile;
            Area = Session.Area;
            Garage = Session.Garage;
            Game = Session.Game;

            WinPercentage = Session.WinPercentage;
            GainedCash = Session.GainedCash;
            GainedGold = Session.GainedGold;
            GainedTrophy = Session.GainedTrophy;
            GainedXP = Session.GainedXP;
            Achieved = Session.Achieved;
            UsedSpecialFuel = Session.UsedSpecialFuel;
            UsedNitro = Session.UsedNitro;
            BoughtNitro = Session.BoughtNitro;
            TotalSaveMePaid = Session.TotalSaveMePaid;
            Time = Session.Time;

            // The played game's override settings become the profile's active car and driver
            // overrides.
            GamePropertyV0 game = profile.Areas[this.Area].Garages[this.Garage].Games[Game];
            profile.OverrideMyCar = game.OverrideMyCar;
            profile.OverrideMyDriver = game.OverrideMyDriver;

            // Each applied result adds one history entry holding a snapshot of the game and the
            // race time.
            var gameSessionHistory = new ProfileV0.GamePlayedSession
            {
                gp = game.Snapshot,
                Time = Time,
            };

            profile.GameSessionHistory.Add(gameSessionHistory);
            // Mystery and sponsored games each keep their own session counter, incremented once
            // per result.
            if (game.Mode == GameMode.Mystery)
            {
                profile.LastMysteryEventSession++;
            }

            if (game.Mode == GameMode.Sponsor)
            {
                profile.LastSponseredEventSession++;
            }

            // game1 resolves the same Areas, Garages and Games entry as game above.
            var area = profile.Areas[this.Area];
            var garage = area.Garages[this.Garage];
            var game1 = garage.Games[this.Game];

            // A garage counts as the last career garage when its index equals
            // LatCareerGarageIndex. Otherwise it counts only when it is the garage named Garage 32
            // in area 5 and the profile name is neither of the two listed.
            bool isLatCareerGarage = (this.Garage == area.LatCareerGarageIndex());
            if (!isLatCareerGarage)
            {
                if (this.Area == 5 && garage.Name == "Garage 32" && profile.Name != "G:1000000001" && profile.Name != "G:1000000002")
                    isLatCareerGarage = true;

            }
            // Runs only for payload revisions 1 and 2, since Version holds the stored revision
            // after Initialize.
            if (Version <= 2)
            {
                // Garage Lose Els
                bool isLoseElsGarage = isLatCareerGarage && Game == garage.Games.Count - 1;
                if (!isLoseElsGarage)
                {
                    if (garage.Name == "Garage Test 1")
                        isLoseElsGarage = true;
                }

                // This check runs before Performance is raised below. So the first result of at
                // least 30 percent on that game still sees the older value under 30 and grants the
                // car of the first career AI; later results see the raised value and grant
                // nothing.
                if (isLoseElsGarage && WinPercentage >= 30.0f / 100.0f)
                {
                    if (game1.Performance < 30)
                    {
                        var item = profile.MarketPlace.GetItem(game1.CareerAI[0].Car);
                        CarItem.AddCar(item, profile,Time);
                    }
                }
            }



            // Performance keeps the best result as a percent and never goes down. Example: stored
            // 40 and WinPercentage 0.72 gives 72; a later 0.5 leaves it at 72.
            if (game1.Performance < WinPercentage * 100)
            {
                game1.Performance = WinPercentage * 100;
            }

            profile.Money += GainedCash;
            profile.OnMoneyChangedFire();

            // Level is read before and after adding XP, and each level gained adds one gem.
            // Example: going from level 4 to 6 adds 2 gems and fires the level-up event with 2.
            var levelBefore = profile.Level;
            profile.XP += GainedXP;
            var levelAfter = profile.Level;

            if (levelAfter > levelBefore)
            {
                profile.Gems += (int)(levelAfter - levelBefore);
                profile.OnLevelUpFire(levelAfter - levelBefore);
            }

            profile.OnXPChangedFire();

            // Gold may be negative, so the gem total is clamped at zero, as is Trophy below.
            profile.Gems += GainedGold;
            if (profile.Gems < 0)
                profile.Gems = 0;
            profile.OnGemsChangedFire();

            profile.Trophy += GainedTrophy;
            if (profile.Trophy < 0)
                profile.Trophy = 0;
            profile.OnTrophyChangedFire();

            // Each race costs the game's FuelConsumption; a shortfall is logged and fuel is
            // clamped to zero.
            profile.Fuel -= game1.FuelConsumption;
            if (profile.Fuel < 0)
            {
                UnityEngine.Debug.LogWarning("fuel is " + profile.Fuel);
                profile.Fuel = 0;
            }
            profile.OnFuelChangedFire();

            profile.SpecialFuel -= UsedSpecialFuel;
            if (profile.SpecialFuel < 0)
                profile.SpecialFuel = 0;
            profile.OnSpecialFuelChangedFire();

            // At least half a win in a Career game counts as a win and moves the unlock markers
            // forward. Any other result, including a high score in a non-career mode, takes the
            // loss branch.
            if (WinPercentage >= 0.5f&& game1.Mode == GameMode.Career)
            {
                // The markers advance from area down to game, and a marker that moves resets the
                // ones below it to -1 so the next checks can move them. Example: last opened 1,4,2
                // with current 2,0,3 ends as 2,0,3.
                if (profile.LastOpenedArea < profile.CurrentArea)
                {
                    profile.LastOpenedArea = profile.CurrentArea;
                    profile.LastOpenedGarage = -1;
                    profile.LastOpenedGame=-1;
                }
                if (profile.LastOpenedArea == profile.CurrentArea&& profile.LastOpenedGarage < profile.CurrentGarage)
                {
                    profile.LastOpenedGarage = profile.CurrentGarage;
                    profile.LastOpenedGame = -1;
                }

                if (profile.LastOpenedArea == profile.CurrentArea && profile.LastOpenedGarage == profile.CurrentGarage && profile.LastOpenedGame < profile.CurrentGameIndex)
                {
                    profile.LastOpenedGame = profile.CurrentGameIndex;
                }

                // Recomputed after the markers move; the NextAreaToPlay read at the end of Apply
                // is the value set by this call.
                profile.CalculateNextGameToPlay();

                profile.NumOfWins++;

                // Save my result in opponent profile
                var opponentProfile = game1;

                // The game's first opponent profile records the mirror result: a loss here, and on
                // the other branch a win plus the game's reward cash and XP.
                opponentProfile.Profiles[0].NumOfLoses++;

            }
            else
            {
                profile.NumOfLosses++;

                var opponentProfile = game1;

                opponentProfile.Profiles[0].NumOfWins++;

                opponentProfile.Profiles[0].Money += opponentProfile.RewardCash;
                opponentProfile.Profiles[0].XP += opponentProfile.RewardXP;
            }

            // Bought nitro is paid in gems at NitroPrice each, with the total clamped at zero.
            // Example: 2 bought at price 5 costs 10 gems.
            if (BoughtNitro > 0)
            {
                profile.Gems -= BoughtNitro * profile.NitroPrice;
                if (profile.Gems < 0)
                {
                    profile.Gems = 0;
                }
                profile.OnGemsChangedFire();
            }

            // Net change is the number bought times NitroCountEveryBuy, minus what was used.
            // Example: 2 buys of 3 with 1 used adds 5; with no purchase this only subtracts usage.
            profile.Nitro += (BoughtNitro * profile.NitroCountEveryBuy) - UsedNitro;

            // Save-me payments are a gem total taken as is and clamped at zero.
            if (TotalSaveMePaid > 0)
            {
                profile.Gems -= TotalSaveMePaid;
                if (profile.Gems < 0)
                    profile.Gems = 0;
                profile.OnGemsChangedFire();
            }

            // Progress is added only for achievements that exist in the profile, give gold and are
            // not already complete. The completion event fires once, when the count first reaches
            // CountToDo. Example: 3 of 5 plus 2 fires it, and a later result for it is skipped.
            if (Achieved != null)
            {
                for (int i = 0; i < Achieved.Length; i++)
                {
                    var achievement = profile.GetAchievement(Achieved[i].Key);
                    if (achievement == null)
                    {
                        UnityEngine.Debug.LogError("Can not find achievement " + Achieved[i].Key);
                        continue;
                    }

                    if (achievement.Gold <= 0)
                    {
                        continue;
                    }

                    if (achievement.Count >= achievement.CountToDo)
                    {
                        continue;
                    }

                    achievement.Count += Achieved[i].Count;
                    if (achievement.Count >= achievement.CountToDo)
                    {
                        profile.OnAchievmentCompletedFire(achievement);
                    }
                }
            }

            // LastUnlockedHood only moves up, toward NextAreaToPlay.
            if (profile.LastUnlockedHood < profile.NextAreaToPlay)
                profile.LastUnlockedHood = profile.NextAreaToPlay;

            dump_ = string.Empty;

            // Remove Rented Drivers & Cars
            profile.Garage.RemoveRentedDrivers();
            profile.Garage.RemoveRentedCars();
        }

        /// <summary>
        /// Revision 1 stores the result as flat fields, which are copied into a new snapshot; later
        /// revisions store the snapshot itself under Session.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
        {
            Version = ac.Revision;

            if (ac.Revision == 1)
            {
                DataV1 data=JsonMapper.ToObject<DataV1>(ac.Payload);

                Session = new CareerGameSessionSnapshotV0();
                Session.Area = data.Area;
                Session.Garage = data.Garage;
                Session.Game = data.Game;
                Session.WinPercentage = data.WinPercentage;
                Session.GainedXP = data.GainedXP;
                Session.GainedCash = data.GainedCash;
                Session.GainedGold = data.GainedGold;
                Session.GainedTrophy = data.GainedTrophy;
                Session.Achieved = data.Achieved;
                Session.UsedSpecialFuel = data.UsedSpecialFuel;
                Session.BoughtNitro = data.BoughtNitro;
                Session.UsedNitro = data.UsedNitro;
                Session.TotalSaveMePaid = data.TotalSaveMePaid;
                Session.Time = data.Time;
            }
            else
            {
                try
                {
                    DataV2 data = JsonMapper.ToObject<DataV2>(ac.Payload);
                    Session = data.Session;
                }
                catch(Exception)
                {
                    // If the first parse throws, every occurrence of the text NaN in the payload
                    // becomes 0 and parsing is retried once. The action's payload keeps the
                    // replacement, and a second failure propagates.
                    ac.Payload = ac.Payload.Replace("NaN", "0");

                    DataV2 data = JsonMapper.ToObject<DataV2>(ac.Payload);

                    Session = data.Session;
                }
            }
        }

        /// <summary>
        /// Always writes the nested Session layout, tagged with the current Version and a UTC time
        /// stamp.
        /// </summary>
        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
            Session.profile = null;

            var data = new DataV2()
            {
                Session = Session,
            };

            acs.Push(Version, GetType().Name, LitJson.JsonMapper.ToJson(data),DateTime.UtcNow.ToOADate());
        }

		public override string Dump ()
		{
            return dump_;
		}

        /// <summary>
        /// Returns TotalSaveMePaid as set by Apply; the profile argument is not read.
        /// </summary>
        public int GoldSpendBySaveMe(ProfileV0 profile)
        {
            return TotalSaveMePaid;
        }

        /// <summary>
        /// Gem cost of bought nitro at the profile's current NitroPrice. Example: 3 buys at price 5
        /// gives 15.
        /// </summary>
        public int GoldSpendByNitro(ProfileV0 profile)
        {
            return BoughtNitro * profile.NitroPrice;
        }

        /// <summary>
        /// Flat payload layout, read only for revision 1.
        /// </summary>
        private class DataV1
        {
            public int Area;
            public int Garage;
            public int Game;

            public double WinPercentage;
            public int GainedXP;
            public int GainedCash;
            public int GainedGold;
            public int GainedTrophy;
            public Achievement[] Achieved;
            public double UsedSpecialFuel;
            public int BoughtNitro;
            public double UsedNitro;
            public int TotalSaveMePaid;
            public DateTime Time = DateTime.MinValue;
        }

        /// <summary>
        /// Payload layout for later revisions and for everything Serialize writes.
        /// </summary>
        private class DataV2
        {
            public CareerGameSessionSnapshotV0 Session;
        }
    }
}
