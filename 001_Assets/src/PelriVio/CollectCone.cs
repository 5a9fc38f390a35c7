/*
 * Applies a serialized "cone collected" action to a GameSession. Apply rejects the action before
 * start, after finish or for an out-of-range player or car. Otherwise it records the collection in
 * the session history, awards main-car achievements, updates scores and labels, and hides the
 * collected cone. Outside replays it starts the spawnCone coroutine for the next cone and checks
 * the end-of-game rule for the session's GameLogic mode. It finishes by raising the session's
 * cone-collected event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using UnityEngine;

namespace PelriVio
{
    /// <summary>
    /// Protobuf-serializable action naming the collecting player and car by index into
    /// session.Players and that player's CarsData.
    /// </summary>
    [ProtoContract]
    public class CollectCone : GameAction
    {
        [ProtoMember(1)]
        public int UserId;
        [ProtoMember(2)]
        public int CarIndex;

        /// <summary>
        /// Each guard below logs and returns before anything in the session is changed, so a
        /// rejected action leaves no partial state behind.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            if (session.GameFinished)
            {
                Debug.LogError("can not collect cone after game finished ");
                return;
            }

            if (!session.GameStarted)
            {
                Debug.LogError("can not collect cone before game start ");
                return;
            }

            // UserId is an int, so both bounds are checked; a negative index would otherwise throw
            // on the list access.
            if (UserId < 0 || UserId >= session.Players.Count)
            {
                Debug.LogError("unknown player " + UserId);
                return;
            }

            PlayerData player = session.Players[UserId];
            if (player == null)
            {
                Debug.LogError("unknown player " + UserId);
                return;
            }

            if (CarIndex < 0 || CarIndex >= player.CarsData.Count)
            {
                Debug.LogError("unknown car " + CarIndex);
                return;
            }
          

            CarData cardata = player.CarsData[CarIndex];

            // The entry is appended before the chain count below, so the newest history entry is
            // always this car and a streak is at least 1.
            session.CollectHistory.Add(cardata);

            // Stop then Play restarts the face animation even if it was still running from an
            // earlier collect.
            if (cardata.playerScore != null)
            {
                cardata.playerScore.face.animation.Stop();
                cardata.playerScore.face.animation.Play();
            }
           
            
            // Achievements are only awarded when the collecting car is the main player's main car;
            // other cars still score below.
            if(cardata == session.MainPlayer.MainCar)
            {
                int playerIndex = player.Index;
                int carIndex = player.MainCar.Index;

                
                session.AchievementCompleted(playerIndex, carIndex, "SilverCone");
                session.AchievementCompleted(playerIndex, carIndex, "GoldCone");
                session.AchievementCompleted(playerIndex, carIndex, "DiamondCone");

             
                if (session.Property.Logic == LorleMex.GameLogic.GuardedCones)
                    session.AchievementCompleted(playerIndex, carIndex, "Unstoppable");

               
                // A history of exactly one entry means this is the first cone collected by any car
                // in the session.
                if (session.CollectHistory.Count == 1)
                    session.AchievementCompleted(playerIndex, carIndex, "FirstBlood");
                else
                {
                    // count all consecutives cones
                    int chainSize = 0;

                    // Walks back from the newest entry and counts identical car entries until the
                    // first different one; for history [A, B, A, A] collected by A, chainSize is
                    // 2.
                    for (int i = session.CollectHistory.Count - 1 ; i >= 0 ; i--)
                    {
                        if (session.CollectHistory[i] != cardata)
                            break;

                        chainSize++;
                    }

                    // Only streaks of exactly 2 to 5 award anything, so a sixth consecutive cone
                    // gives no streak achievement.
                    if (chainSize == 2)
                    {
                        session.AchievementCompleted(playerIndex, carIndex, "DoubleTrouble");
                        session.AchievementCompleted(playerIndex, carIndex, "DoubleTroubleAchievement1");
                        session.AchievementCompleted(playerIndex, carIndex, "DoubleTroubleAchievement2");
                        session.AchievementCompleted(playerIndex, carIndex, "DoubleTroubleAchievement3");
                    }
                    else if (chainSize == 3)
                    {
                        session.AchievementCompleted(playerIndex, carIndex, "TripleStriker");
                        session.AchievementCompleted(playerIndex, carIndex, "TripleStrikerAchievement1");
                        session.AchievementCompleted(playerIndex, carIndex, "TripleStrikerAchievement2");
                        session.AchievementCompleted(playerIndex, carIndex, "TripleStrikerAchievement3");
                    }
                    else if (chainSize == 4)
                    {
                        session.AchievementCompleted(playerIndex, carIndex, "LikeABoss");
                        session.AchievementCompleted(playerIndex, carIndex, "LikeABossAchievement1");
                        session.AchievementCompleted(playerIndex, carIndex, "LikeABossAchievement2");
                        session.AchievementCompleted(playerIndex, carIndex, "LikeABossAchievement3");
                    }
                    else if (chainSize == 5)
                    {
                        session.AchievementCompleted(playerIndex, carIndex, "Legendary");
                        session.AchievementCompleted(playerIndex, carIndex, "LegendaryAchievement1");
                        session.AchievementCompleted(playerIndex, carIndex, "LegendaryAchievement2");
                        session.AchievementCompleted(playerIndex, carIndex, "LegendaryAchievement3");
                    }
                }

                if (session.LastSpawnedCone != null)
                {
                    var conePos = session.LastSpawnedCone.transform;
                    var playerCarTransform = cardata.Obj.transform;
                    Vector3 v1 = playerCarTransform.forward;
                    Vector3 v2 = conePos.position - playerCarTransform.position;
                    // The rotation turning the car's forward vector onto the direction to the
                    // cone; its yaw (eulerAngles.y) is where the cone lies relative to the car's
                    // heading, 0 being straight ahead.
                    Quaternion rotation = Quaternion.FromToRotation(v1, v2.normalized);
                    float angle = rotation.eulerAngles.y;
                    while (angle > 360) angle -= 360;

                    // Angles under 35 or over 325 count as a plain frontal collect and award
                    // nothing here.
                    if (angle <= 325 && angle >= 35)
                    {
                        // Between 145 and 215 degrees the cone was behind the car; for example,
                        // yaw 180 gives BackCollect.
                        if (angle < 215 && angle > 145)
                        {
                            session.AchievementCompleted(playerIndex, carIndex, "BackCollect");
                            session.AchievementCompleted(playerIndex, carIndex, "BackCollectAchievement1");
                            session.AchievementCompleted(playerIndex, carIndex, "BackCollectAchievement2");
                            session.AchievementCompleted(playerIndex, carIndex, "BackCollectAchievement3");
                        }
                        else
                        {
                            // In Unity's left-handed yaw, 215 to 325 degrees is the car's left
                            // side; both sides earn SlideFresh, but only the left side also earns
                            // SouthPaw.
                            if (angle < 325 && angle > 215)
                            {
                                session.AchievementCompleted(playerIndex, carIndex, "SouthPaw");
                            }
                            session.AchievementCompleted(playerIndex, carIndex, "SlideFresh");
                            session.AchievementCompleted(playerIndex, carIndex, "SlideFreshAchivement1");
                            session.AchievementCompleted(playerIndex, carIndex, "SlideFreshAchivement2");
                            session.AchievementCompleted(playerIndex, carIndex, "SlideFreshAchivement3");
                        }
                    }
                }
            }

            // Every car's boost counter is cleared on each collection, not only the collecting
            // car's.
            for (int i = 0; i < session.Players.Count; i++)
            {
                for (int j = 0; j < session.Players[i].CarsData.Count; j++)
                {
                    session.Players[i].CarsData[j].boostCountOfLastCone = 0;
                }
            }

            if (player == session.MainPlayer)
                Manager.PlayOneShotSound(session.collectDingClip);

            // The timestamp comes from the main player's time; if that is still 0, the other
            // player's time is used instead.
            float distracedTime = session.MainPlayer.Time;
            if (distracedTime == 0)
            {
                PlayerData a = session.GetPlayerDataNot(session.MainPlayer.Profile.Name);
                distracedTime = a.Time;
            }

            // The same CollectConeData instance goes into both the player's and the car's list, so
            // the car label shows that car's own count.
            var coneData = new LorleMex.CollectConeData()
            {
                time = distracedTime
            };

            player.ConeCollected.Add(coneData);
            cardata.ConeCollected.Add(coneData);


            player.Score++;
            session.LastPlayerCollectCone = player;

            // Score and LastPlayerCollectCone are set before the rank label is refreshed, so the
            // ranking reflects this collection.
            session.updateRankLabel();
            
            cardata.ConeCountLabel.text = cardata.ConeCollected.Count.ToString();

            // The collected cone is hidden, not destroyed; a missing cone or component only logs
            // an error.
            if (session.LastSpawnedCone != null)
            {
                var cone = session.LastSpawnedCone.GetComponent<pickableObject>();
                if (cone == null)
                {
                    Debug.LogError("pickableObject is null ");
                }
                else
                {
                    cone.visible = false;
                }
               
            }
            else
            {
                Debug.LogError("collect cone error , last cone is null");
            }


            // In replays no new cone is spawned and no end-of-game rule runs.
            if (!session.IsReplay)
            {
                session.Logic.StartCoroutine(spawnCone(session));

                switch (session.Property.Logic)
                {
                    // Ends the game once this player's collected-cone count reaches the configured
                    // ConeNumber.
                    case LorleMex.GameLogic.FirstXCones:
                        if (player.ConeCollected.Count >= session.Property.ConeNumber)
                        {
                            session.PreFinishGame();
                        }
                        break;

                    // In ConeTime mode each cone adds the configured ConeTime to the collector's
                    // time.
                    case LorleMex.GameLogic.ConeTime:
                        session.IncreasePlayerTime(player.Index, session.Property.ConeTime);
                        break;

                    // In TimeBased mode a pending KillerCone is cleared and the game ends on this
                    // collect.
                    case LorleMex.GameLogic.TimeBased:
                        if (session.KillerCone != null)
                        {
                            session.KillerCone = null;
                            session.PreFinishGame();
                        }
                        break;
                    default:
                        break;
                }

                
            }

            // The event fires in replays too, after all session state above has been updated.
            session.OnConeCollectedFire(UserId, CarIndex);
        }



        /// <summary>
        /// Waits two end-of-frame yields before placing the next cone, then picks one of the four
        /// model names at random and spawns it at the located position and up vector.
        /// </summary>
        IEnumerator spawnCone(GameSession session)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            Vector3 conePos = Vector3.zero;
            Vector3 coneUp = Vector3.zero;
            session.LocateNewConeCone(ref conePos, ref coneUp);

            string[] coneModels = { "ConeMulti", "ConeEasy", "ConeMedium", "ConeHard" };
            session.SpawnCone(conePos, coneUp, coneModels[UnityEngine.Random.Range(0, coneModels.Length)]);

            yield break;
        }
    }
}
