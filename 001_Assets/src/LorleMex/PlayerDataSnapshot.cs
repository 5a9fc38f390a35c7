/*
 * Holds one player's game result: each car's cone-collection times and state, score, timing,
 * achievements and percentages. Each ConeCollected array has one entry per collected cone with its
 * time. The methods count, index or compare those arrays and filter achievements.
 */
using System.Collections.Generic;

namespace LorleMex
{
    public class CollectConeData
    {
        public double time;
    }

    public class CarDataSnapshot
    {
        public string UserId;
        public CollectConeData[] ConeCollected;
        public double DistanceFromCone;
        public double DistanceToEnd;
        public int CollectedPole;
        public bool Eliminated;
        public double EliminatedAt;
    }

    public class PlayerDataSnapshot
    {
        public SnapshotV0 Profile;
        public CarDataSnapshot[] CarsData;
        public int MainCarIndex;
        public CollectConeData[] ConeCollected;
        public double LastAttackAt;
        public double Score;
        public double Time;
        public Achievement[] Achievements;
        public double WinPercentage;
        public double BonusPercentage;
        public int UsedSpecialFuel;
        public int UsedNitro;
        public int BoughtNitro;

        /// <summary>
        /// Counts cones collected strictly before time, so an entry exactly at time is excluded.
        /// </summary>
        public int GetCollectedConeBefore(float time)
        {
            int res = 0;
            for (int i = 0; i < ConeCollected.Length; i++)
            {
                if (ConeCollected[i].time < time)
                    res++;
            }
            return res;
        }

        /// <summary>
        /// cones is 1-based, so cones = 3 reads ConeCollected[2].time. Zero, negative or
        /// past-the-end counts return 10000000 instead of throwing.
        /// </summary>
        public float GetTimeOfCollecting(int cones)
        {
            if (cones - 1 >= ConeCollected.Length || cones <= 0)
                return 10000000;

            return (float)ConeCollected[cones - 1].time;
        }

        /// <summary>
        /// Keeps an achievement when either XP or Money is positive. Only those with neither are
        /// dropped.
        /// </summary>
        public List<Achievement> GetInGameRewards()
        {
            List<Achievement> res = new List<Achievement>();


            for (int i = 0; i < Achievements.Length; i++)
            {
                if (Achievements[i].XP <= 0 && Achievements[i].Money <= 0)
                    continue;

                res.Add(Achievements[i]);
            }

            return res;
        }

        public CarDataSnapshot GetMainCar()
        {
            return CarsData[MainCarIndex];
        }

        /// <summary>
        /// Returns the car with the most collected cones. Because the comparison is strict, ties
        /// keep the earlier index.
        /// </summary>
        public CarDataSnapshot GetBestCollectedCar()
        {
            int maxIndex = 0;
            if (CarsData.Length == 1)
                return CarsData[0];

            for (int i = 1; i < CarsData.Length; i++)
            {
                if (CarsData[maxIndex].ConeCollected.Length < CarsData[i].ConeCollected.Length)
                    maxIndex = i;
            }
            return CarsData[maxIndex];
        }

        /// <summary>
        /// BonusPercentage is multiplied by 100 before GameRules.GetStars receives it.
        /// </summary>
        public int GetStars()
        {
            return GameRules.GetStars(BonusPercentage * 100);
        }
    }
}
