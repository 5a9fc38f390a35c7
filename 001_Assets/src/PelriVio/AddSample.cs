using UnityEngine;
using System;
using ProtoBuf;
 
namespace PelriVio
{
    /// <summary>
    /// player add sample game action
    /// </summary>
    [ProtoContract]
    public class AddSample : GameAction
    { 
        
        
        /// <summary>
        /// map all player cars detection
        /// </summary>
        public RecordCarData Owner;
        
        /// <summary>
        /// index of user
        /// </summary>
        [ProtoMember(1)]
        public byte UserIndex;
        /// <summary>
        /// a player may own multiple cars
        /// </summary>
        [ProtoMember(2)]
        public int CarIndex;
        /// <summary>
        /// sample for position X
        /// </summary>
        [ProtoMember(3)]
        public float PositionX;
        /// <summary>
        /// sample for position Y
        /// </summary>
        [ProtoMember(4)]
        public float PositionY;
        /// <summary>
        /// sample for position Z
        /// </summary>
        [ProtoMember(5)]
        public float PositionZ;
        /// <summary>
        /// sample for rotation X
        /// </summary>
        [ProtoMember(6)]
        public float RotationX;
        /// <summary>
        /// sample for rotation Y
        /// </summary>
        [ProtoMember(7)]
        public float RotationY;
        /// <summary>
        /// sample for rotation Z
        /// </summary>
        [ProtoMember(8)]
        public float RotationZ;
        /// <summary>
        /// sample for rotation W
        /// </summary>
        [ProtoMember(9)]
        public float RotationW;
        /// <summary>
        /// sample for steering
        /// </summary>
        [ProtoMember(10)]
        public float Steering;
        /// <summary>
        /// sample for throttle
        /// </summary>
        [ProtoMember(11)]
        public float Throttle;
        /// <summary>
        /// sample for brake
        /// </summary>
        [ProtoMember(12)]
        public float Brake;
        /// <summary>
        /// sample for handbreak
        /// </summary>
        [ProtoMember(13)]
        public float HandBreak;
        
        public AddSample()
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
            // Both indexes come from the stream, so they are checked before any list access.
            if (UserIndex >= session.Players.Count ||
                CarIndex >= session.Players[UserIndex].CarsData.Count)
            {
                Debug.LogError("add sample out of range UserIndex = " + UserIndex + " Players.Count = " + session.Players.Count + 
                               " CarIndex = " + CarIndex);
                return;
            }
            var sample = new PlayerSample();
            // The sample time is the local time since level load when applied, not a time carried
            // in the action.
            sample.Time = UnityEngine.Time.timeSinceLevelLoad;
            sample.Position.x = PositionX;
            sample.Position.y = PositionY;
            sample.Position.z = PositionZ;
            sample.Rotation.x = RotationX;
            sample.Rotation.y = RotationY;
            sample.Rotation.z = RotationZ;
            sample.Rotation.w = RotationW;
            sample.Steering = Steering;
            sample.Throttle = Throttle;
            sample.Brake = Brake;
            sample.HandBreak = HandBreak;

            // The lookup happens only once. A cached Owner skips the car lookup entirely.
            if (Owner == null)
            {
                GameObject car = session.Players[UserIndex].CarsData[CarIndex].Obj;
                if (car == null)
                {
                    Debug.LogError("can not find object for user " + UserIndex + " index is " + CarIndex);
                    return;
                }
                Owner = car.GetComponent<RecordCarData>();
            }
            // This catches a car object that has no RecordCarData component.
            if(Owner == null)
            {
                Debug.LogError("owner not found");
                return;
            }
            Owner.Samples.Add(sample);
        }
    }
}
