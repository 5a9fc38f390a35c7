/*
 * Applies a serialized action that adds Count collected poles to one car, shows the new total on
 * the session's count label and reports it towards the Opportunist achievement.
 */
using ProtoBuf;
using UnityEngine;

namespace PelriVio
{
    [ProtoContract]
    public class CollectPole : GameAction
    {
        [ProtoMember(1)]
        public byte UserId;
        [ProtoMember(2)]
        public byte CarIndex;
        [ProtoMember(3)]
        public int Count;

        public override void Apply(ref GameSession session)
        {
            // The indices are bytes, so they cannot be negative and only the upper bounds and a
            // null player are checked.
            if (UserId >= session.Players.Count || session.Players[UserId] == null)
            {
                Debug.LogError("unknown player " + UserId);
                return;
            }

            if (CarIndex >= session.Players[UserId].CarsData.Count)
            {
                Debug.LogError("unknown car " + CarIndex);
                return;
            }

            var cardata = session.Players[UserId].CarsData[CarIndex];

            // Count is added as given, so the total accumulates across actions.
            cardata.CollectedPole += Count;
            session.countLabel.TextKey = cardata.CollectedPole.ToString();

            session.AchievementCompleted(UserId, CarIndex, "Opportunist", Count);
        }
    }
}
