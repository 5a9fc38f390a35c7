using UnityEngine;
using ProtoBuf;
 
namespace PelriVio
{
    /// <summary>
    /// player boost game action
    /// </summary>
    [ProtoContract]
    public class Boost : GameAction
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
         
        public Boost()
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
            // UserId and CarIndex index directly into Players and CarsData, so both must be in
            // range.
            PlayerData player = session.Players[UserId];
            player.CarsData[CarIndex].OnCarBoostFire(Value);
            ++player.UsedNitro;
            
            // The current profile is matched by name, so any player sharing that name also
            // triggers the notification.
            if(player.Profile.Name == WizardManager.Current.Profile.Name)
            {
                // FirstTimeExecution is true only while the nitro change is raised, then reset to
                // false.
                WizardManager.Current.Profile.FirstTimeExecution = true;
                WizardManager.Current.Profile.OnNitroChangedFire();
                WizardManager.Current.Profile.FirstTimeExecution = false;
            }
        }
    }
}
