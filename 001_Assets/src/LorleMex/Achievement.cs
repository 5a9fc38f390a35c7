/*
 * Defines protobuf-serialized achievement records and a list wrapper for them, plus two profile
 * actions that use them. V0_AchievementCompleted adds progress to an achievement and grants its XP
 * and Money, turning any level gained into gems. V0_ClaimAchievement marks a finished achievement
 * claimed and pays its Gold as gems. Each action reads its key from a JSON payload in Initialize,
 * reports in Validate whether it applies to a profile, changes the profile in Apply, and writes
 * itself back in Serialize with its version, type name and a UTC timestamp.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;

namespace LorleMex
{

    #region Achievements

    /// <summary>
    /// Progress is Count measured against CountToDo. The ProtoMember numbers fix the wire format,
    /// so renumbering them breaks data that is already stored.
    /// </summary>
    [ProtoContract]
    public class Achievement
    {
        [ProtoMember(1)]
        public string Key;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public string Desc; // e.g. "Destroy 5 equipment drops" 
        [ProtoMember(4)]
        public string InGameDesc; // e.g. "Equipment destroyed" (what you see below the completion bar in the recap page)
        [ProtoMember(5)]
        public double Count; // Reached progress
        [ProtoMember(6)]
        public double CountToDo; // How much is needed
        [ProtoMember(7)]
        public string image; // what to show on task
        [ProtoMember(8)]
        public double Gold; // gems given to user
        [ProtoMember(9)]
        public double XP;
        [ProtoMember(10)]
        public double Money;
        [ProtoMember(11)]
        public bool Claimed;

    }

    [ProtoContract]
    public class Achievements : IEnumerable
    {
        [ProtoMember(1)]
        public List<Achievement> achievements;

        public Achievements()
        {
            achievements = new List<Achievement>();
        }
        /// <summary>
        /// The wrapper always holds a new list instance rather than the caller's list.
        /// </summary>
        public Achievements(List<Achievement> list)
        {
            achievements = new List<Achievement>();
            serverUtiles.AddRange(achievements, list);
        }
        public Achievement this[int index]
        {
            get { return achievements[index]; }
            set { achievements[index] = value; }
        }
        public int Count
        {
            get { return achievements.Count; }
        }
        public void Add(Achievement a)
        {
            achievements.Add(a);
        }
        public void Clear()
        {
            achievements.Clear();
        }


        // Default implementation for IEnumerable.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < achievements.Count; i++)
            {
                yield return achievements[i];
            }
        }

        /// <summary>
        /// Lets a List&lt;Achievement&gt; be assigned where an Achievements is expected, which
        /// wraps it through the list constructor.
        /// </summary>
        public static implicit operator Achievements(List<Achievement> list)
        {
            return new Achievements(list);
        }
    }

    #endregion

    #region V0_AchievementCompleted

    public class V0_AchievementCompleted : ActionV0
    {
        private const int Version = 1;

        public string key;
        public double count;

        public V0_AchievementCompleted() { }  // Required by factory

        private class DataV1
        {
            public string key;
            public double count;
        }

        public override bool Validate(ProfileV0 profile)
        {
            return profile.GetAchievement(key) != null;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            // XP and Money are granted on every call, not only when the achievement reaches
            // CountToDo.
            Achievement a = profile.GetAchievement(key);

            // Level is read before and after adding XP. If it goes from 3 to 5, the profile gains
            // 2 gems and OnLevelUpFire receives 2.
            int l1 = profile.Level;
            profile.XP += a.XP;
            int l2 = profile.Level;

            if (l2 > l1)
            {
                profile.Gems += (l2 - l1);
                profile.OnGemsChangedFire();
                profile.OnLevelUpFire(l2 - l1);
            }   // Celebrate new level!

            profile.OnXPChangedFire();

            profile.Money += a.Money;
            profile.OnMoneyChangedFire();
            
            // Count is not capped here, so the completion event fires on every call once Count
            // reaches CountToDo.
            a.Count += count;

            if (a.Count >= a.CountToDo)
            {
                profile.OnAchievmentCompletedFire(a);
            }
            // Fires whenever the achievement carries money, whether or not it is complete.
            if (a.Money > 0)
            {
                profile.OnInGameRewardCompletedFire(a);
            }


        }

        public override void Initialize(ActionStream.Action ac)
        {
            // The payload is JSON holding the key and count fields.
            DataV1 data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);

            key = data.key;
            count = data.count;

        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            // The timestamp is the current UTC time as an OLE Automation date.
            acs.Push(V0_AchievementCompleted.Version, GetType().Name, LitJson.JsonMapper.ToJson(new DataV1 { key = key, count = count }), System.DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "key,progress: " + key + ", count " + count;
        }
    }
    #endregion

    #region V0_ClaimAchievement

    public class V0_ClaimAchievement : ActionV0
    {
        private const int Version = 1;

        public string key;

        public V0_ClaimAchievement() { }  // Required by factory

        private class DataV1
        {
            public string key;

        }

        public override bool Validate(ProfileV0 profile)
        {
            Achievement a = profile.GetAchievement(key);
            return a != null && !a.Claimed;
        }
        public override void Apply(ref ProfileV0 profile)
        {
            Achievement a = profile.GetAchievement(key);
            // Besides repeating the Validate checks, this also requires completion and returns
            // without changes otherwise.
            if (a == null || a.Claimed || a.Count < a.CountToDo)
            {
                return;
            }
            a.Claimed = true;
            // Claimed is set even when Gold is zero. Count is clamped to CountToDo only when gems
            // are paid, and the cast truncates, so a Gold of 2.9 gives 2 gems.
            if (a.Count >= a.CountToDo && a.Gold > 0)
            {
                a.Count = a.CountToDo;
                profile.Gems += (int)(a.Gold);
                profile.OnGemsChangedFire();
            }
            
        }

        public override void Initialize(ActionStream.Action ac)
        {
            DataV1 data = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
            key = data.key;
        }

        public override void Serialize(ActionStream acs, ref ProfileV0 profile)
        {
            acs.Push(V0_ClaimAchievement.Version, GetType().Name, LitJson.JsonMapper.ToJson(new DataV1 { key = key }), System.DateTime.UtcNow.ToOADate());
        }

        public override string Dump()
        {
            return "ClaimAchievement: " + key;
        }
    }
    #endregion
}
