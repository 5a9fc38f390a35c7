/*
 * Aggregates an area's career garages into restriction state, star counts, average performance and
 * a completion percentage, and every loop skips garages whose Type is not career. Only Garages and
 * CurrentGarage carry ProtoMember tags, so protobuf-net stores just those two. The profile and
 * Name fields are not part of that serialized form. Both version-conversion overrides return the
 * same instance.
 */
using ProtoBuf;
using System;
using UnityEngine;

namespace LorleMex
{
    [ProtoContract]
    public class AreaV0 : Area
    {
        public ProfileV0 profile;
        public string Name;
        [ProtoMember(1)]
        public Garages Garages;
        [ProtoMember(2)]
        public int CurrentGarage;

        public AreaV0()
        {
        }

        /// <summary>
        /// Returns false at the first career garage that reports itself unrestricted. Returns true
        /// when every career garage is restricted or there are none. Each call overwrites reason,
        /// so on true it holds the last career garage's reason, or stays empty when there is no
        /// career garage.
        /// </summary>
        public bool IsRestricted(out string reason)
        {
            reason = string.Empty;
            for (int i = 0; i < Garages.Count; i++)
            {
                GarageOpponentV0 garage = Garages[i];
                if (garage.Type == GameMode.Career)
                {
                    if (!garage.IsRestricted(out reason))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mean Performance over career garages only. With none, the float division is 0/0 and
        /// yields NaN.
        /// </summary>
        public float Performance
        {
            get
            {
                float performance = 0;
                int garageCount = 0;

                for (int i = 0; i < Garages.Count; i++)
                {
                    GarageOpponentV0 garage = Garages[i];
                    if (garage.Type == GameMode.Career)
                    {
                        performance += garage.Performance;
                        garageCount++;
                    }
                }

                return performance / garageCount;
            }
        }

        public int GetStars()
        {
            int stars = 0;

            for (int i = 0; i < Garages.Count; i++)
            {
                GarageOpponentV0 garage = Garages[i];
                if (garage.Type == GameMode.Career)
                    stars += garage.GetStars();
            }
            return stars;
        }

        public int GetTotalStars()
        {
            int stars = 0;

            for (int i = 0; i < Garages.Count; i++)
            {
                GarageOpponentV0 garage = Garages[i];
                if (garage.Type == GameMode.Career)
                    stars += garage.GetTotalStars();
            }
            return stars;
        }

        /// <summary>
        /// Percentage of career garages with Performance above zero. For example, 3 of 4 gives
        /// 3/4*100 = 75. Because counter is a float, the division is not integer. With no career
        /// garages it is 0/0, which gives NaN.
        /// </summary>
        public float Progress
        {
            get
            {
                float counter = 0;
                int garageCount = 0;
                for (int i = 0; i < Garages.Count; i++)
                {
                    GarageOpponentV0 garage = Garages[i];
                    if (garage.Type == GameMode.Career)
                    {
                        if (garage.Performance > 0)
                            counter++;

                        garageCount++;
                    }
                }

                return counter / garageCount * 100f;
            }
        }

        public string GetIcon()
        {
            return "unknown";
        }

        /// <summary>
        /// Scans from the end, so the highest career index wins. Returns -1 when there is no career
        /// garage.
        /// </summary>
        public int LatCareerGarageIndex()
        {
            for (int i = Garages.Count - 1; i >= 0; i--)
            {
                if (Garages[i].Type == GameMode.Career)
                {
                    return i;
                }
            }

            return -1;
        }

        public override AreaV0 ToLastVersion()
        {
            return this;
        }

        public override AreaV0 ToV0()
        {
            return this;
        }
    }
}
