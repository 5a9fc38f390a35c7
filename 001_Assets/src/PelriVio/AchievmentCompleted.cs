/*
 * Records one achievement step for a player when the action is applied to a session. It reads the
 * achievement definition from the current profile and finds or adds the player's matching entry.
 * It then fires the profile's reward and completion events, each with FirstTimeExecution forced to
 * true and restored afterwards.
 */
using System;
using UnityEngine;
using ProtoBuf;
using LorleMex;

namespace PelriVio
{
    [ProtoContract]
    public class AchievmentCompleted : GameAction
    {
        [ProtoMember(1)]
        public string Key;
        [ProtoMember(2)]
        public int Count;
        [ProtoMember(3)]
        public byte UserId;
        [ProtoMember(4)]
        public byte CarIndex;

        public override void Apply(ref GameSession session)
        {
            PelriVio.PlayerData data = session.Players[UserId];

            ProfileV0 profile = WizardManager.Current.Profile;

            var defPlayer = profile.GetAchievement(this.Key);
            if (defPlayer == null)
            {
                Debug.LogWarning("Can not find achievement " + Key);
                return;
            }

            // An achievement already at its target in the profile is ignored, so no entry is added
            // or counted.
            if (defPlayer.Count >= defPlayer.CountToDo) return;

            Achievement achiev = null;

       
            // Entries are matched by InGameDesc rather than Key.
            foreach (var item in data.Achievements)
            {
                if (item.InGameDesc == defPlayer.InGameDesc)
                {
                    achiev = item;
                    break;
                }
            }

            if (achiev == null)
            {
                // A new entry starts at 1, whatever the action's Count is.
                achiev = new Achievement()
                {
                    Key = defPlayer.Key,
                    image = defPlayer.image,
                    InGameDesc = defPlayer.InGameDesc,
                    Money = (int)defPlayer.Money,
                    XP = defPlayer.XP,
                    Gold = defPlayer.Gold,
                    Count = 1
                };
                data.Achievements.Add(achiev);
            }
            else
            {
                achiev.Count++;
            }

            if (defPlayer.Money > 0)
            {
                // The flag is saved and restored so the event sees FirstTimeExecution as true
                // without changing it for later callers.
                bool pre = profile.FirstTimeExecution;
                profile.FirstTimeExecution = true;
                profile.OnInGameRewardCompletedFire(achiev);
                profile.FirstTimeExecution = pre;
            }

            // Fires only when Count crosses the target: profile Count 3, CountToDo 5 and action
            // Count 2 give 5, so it fires.
            if (defPlayer.Count < defPlayer.CountToDo && defPlayer.Count + Count >= defPlayer.CountToDo)
            {
                bool pre = profile.FirstTimeExecution;
                profile.FirstTimeExecution = true;
                profile.OnAchievmentCompletedFire(achiev);
                profile.FirstTimeExecution = pre;
            }


        }
    }
}
