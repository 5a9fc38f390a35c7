/*
 * Action that selects the game to play and the cars and drivers taking part. Serialize stamps
 * CreatedAt and writes every field as JSON. Initialize restores them, CreatedAt included, so a
 * replayed action uses its recorded time. Apply either resolves the game through the profile's
 * area, garage and game indices (FromSheet) or takes the carried Property snapshot. It then marks
 * each playing car and its driver as last played at CreatedAt.
 */
using LorleMex;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorleMex
{
    public class V0_SetCurrentGame : ActionV0
    {
        private const int Version = 1;
        public bool FromSheet;
        public int Area;
        public int Garage;
        public int Game;
        public double FuelConsumption;
        public bool SavedToAction;
        
        public DateTime CreatedAt;
        public int[] PlayingCars;
        public int[] PlayingDrivers;
        public GamePropertySnapshotV0 Property;
        string dump_;

        public V0_SetCurrentGame()
        {
        }

        public override bool Validate(ProfileV0 profile)
        {
            return true;
        }

        public override void Apply(ref ProfileV0 profile)
        {
            // Area, Garage and Game must be valid indices into profile.Areas, that area's Garages
            // and that garage's Games. They are used without range checks.
            if (FromSheet)
            {
                profile.CurrentArea = Area;
                profile.Areas[Area].CurrentGarage = Garage;
                profile.Areas[Area].Garages[Garage].CurrentGame = Game;
                profile.CurrentGarageObj = profile.Areas[Area].Garages[Garage];
                profile.CurrentGame = profile.Areas[Area].Garages[Garage].Games[Game].Snapshot;
            }
            else
                profile.CurrentGame = Property;

            // Null arrays leave the profile's existing lists in place, so the stamping below may
            // cover cars from an earlier selection.
            if (PlayingCars != null)
            {
                profile.PlayingCars = serverUtiles.ToList<int>(PlayingCars);
            }

            if (PlayingDrivers != null)
            {
                profile.PlayingDrivers = serverUtiles.ToList<int>(PlayingDrivers);
            }

            List<int> playingCars = profile.PlayingCars;
            if (playingCars != null && playingCars.Count > 0)
            {
                for (int i = 0; i < playingCars.Count; i++)
                {
                    int carIndex = playingCars[i];

                    // An index at or past the car count is logged and skipped rather than thrown.
                    if (carIndex >= profile.Garage.Cars.Count)
                    {
                        Debug.LogError("car index " + carIndex + " is more or equal  " + profile.Garage.Cars.Count);
                        continue;
                    }

                    // -1 is treated as car 0, so that car gets stamped.
                    if (carIndex == -1)
                        carIndex = 0;

                    int driverIndex = profile.Garage.Cars[carIndex].DriverIndex;

                    if(carIndex != -1)
                        profile.Garage.Cars[carIndex].LastPlayed = CreatedAt;

                    // A driver index of -1 means the car has no driver to stamp.
                    if (driverIndex != -1)
                        profile.Garage.Drivers[driverIndex].LastPlayed = CreatedAt;
                }
            }
            // Dump returns dump_, which starts null and is set to empty here after each Apply.
            dump_ = string.Empty;
        }

        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = JsonMapper.ToObject<DataV1>(ac.Payload);

            FromSheet = data.FromSheet;
            Area = data.Area;
            Garage = data.Garage;
            Game = data.Game;
            SavedToAction = data.SavedToAction;
            FuelConsumption = data.FuelConsumption;
            CreatedAt = data.CreatedAt;
            PlayingCars = data.PlayingCars;
            PlayingDrivers = data.PlayingDrivers;
            Property = data.Property;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            // CreatedAt is set only here and in Initialize. Apply stamps whatever value it holds
            // at that moment, so applying a fresh instance before either call stamps
            // default(DateTime).
            CreatedAt = DateTime.UtcNow;
            string payload = JsonMapper.ToJson(new DataV1()
            {
                PlayingCars = PlayingCars,
                PlayingDrivers = PlayingDrivers,
                FromSheet = FromSheet,
                Property = Property,
                Area = Area,
                Garage = Garage,
                Game = Game,
                SavedToAction = SavedToAction,
                FuelConsumption = FuelConsumption,
                CreatedAt = CreatedAt
            });

            acs.Push(Version, GetType().Name, payload, DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return dump_;
        }

        class DataV1
        {
            public bool FromSheet;
            public int Area;
            public int Garage;
            public int Game;
            public bool SavedToAction;

            public DateTime CreatedAt;

            public double FuelConsumption;
            public int[] PlayingCars;
            public int[] PlayingDrivers;
            public GamePropertySnapshotV0 Property;
        }

    }
}
