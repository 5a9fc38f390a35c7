using UnityEngine;
using ProtoBuf;
 
namespace PelriVio
{
    /// <summary>
    /// player cancel boost game action
    /// </summary>
    [ProtoContract]
    public class CancelBoost : GameAction
    { 

        /// <summary>
        /// index of user
        /// </summary>
        [ProtoMember(1)]
        public byte UserId;
        /// <summary>
        /// index of car
        /// </summary>
        [ProtoMember(2)]
        public byte CarIndex;
        /// <summary>
        ///  the boost multiplier
        /// </summary>
        [ProtoMember(3)]
        public float Value;
        /// <summary>
        /// default constructor
        /// </summary>
        public CancelBoost()
        {
        }
        
        /// <summary>
        /// Apply the specified game session, only in replay mode.
        /// </summary>
        /// <param name='session'>
        /// game session
        /// </param>
        public override void Apply(ref GameSession session)
        {
            // UserId and CarIndex must be valid indices, as in Boost.
            PlayerData player = session.Players[UserId];
            // Unlike Boost, cancelling neither changes UsedNitro nor notifies the current profile.
            player.CarsData[CarIndex].OnCarCancelBoostFire(Value);
        }
    }
}
