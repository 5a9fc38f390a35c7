/*
 * Marks one car as eliminated and freezes it at its current local pose, with full brake and
 * handbrake and zero steering and motor input, while turning off stuck respawn, external input and
 * its label updates. It records the elimination time, makes the car blink and refreshes the rank
 * labels. When the eliminated car is the main player's MainCar, it switches to the best car not
 * yet eliminated, if one remains.
 */
using UnityEngine;
using System;

namespace PelriVio
{
    [ProtoBuf.ProtoContract]
    public class EliminateCar : GameAction
    {
        /// <summary>
        /// Both indexes are bytes, so they range from 0 to 255. They index Players and CarsData
        /// directly and must be valid there.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public byte PlayerIndex;
        [ProtoBuf.ProtoMember(2)]
        public byte CarIndex;

        public EliminateCar()
        {
        }

        public override void Apply(ref GameSession session)
        {
            LorleMex.GamePropertyV0 property = session.Property.ToLastVersion();
            // CarIndex matches CarData.Index, which CreateCar sets to the car's position in
            // CarsData.
            CarData car = session.Players[PlayerIndex].CarsData[CarIndex];

            // Respawn on stuck is switched off so that the frozen car is not moved back onto the
            // track.
            car.ai.AI.respawn.respawnOnStuck = false;
            car.eliminated = true;
            car.eliminatedAt = session.GameTime;
            car.Freez = true;
            car.freezPos = car.Obj.transform.localPosition;
            car.freezRot = car.Obj.transform.localRotation;

            car.carControl.brakeInput = 1f;
            car.carControl.handbrakeInput = 1f;
            car.carControl.steerInput = 0f;
            car.carControl._motorInput = 0f;

            car.carSettings.externalInput = false;

            // Stop label from update
            car.ConeCountLabel.enabled = false;

            // The game's time goes to the main player, except during a replay watched by someone
            // other than the player the session names, where that named player's record gets it.
            if (session.IsReplay && session.MainPlayer.Profile.Name != session.Attacker)
            {
                PlayerData attackerPlayerData = session.GetPlayerData(session.Attacker);
                attackerPlayerData.Time = property.Time;
            }
            else
            {
                session.MainPlayer.Time = property.Time;
            }

            car.Obj.AddComponent<BlinkCar>();
            session.updateRankLabel();
            
            // The switch happens only for the main player's MainCar; eliminating any other car
            // leaves the view as it is.
            if (this.PlayerIndex == session.MainPlayer.Index && this.CarIndex == session.MainPlayer.MainCar.Index)
            {
                CarData remainCar = session.MainPlayer.GetBestUnEliminatedCar();
                if (remainCar != null)
                {
                    session.SwitchToCar(this.PlayerIndex, remainCar.Index, false);
                }
            }
        }
    }
}
