/*
 * Defines the serialisable game actions that drive a race session, each a subclass of one abstract
 * action that carries its own protobuf fields and applies itself to the shared GameSession.
 * ToBytes and FromBytes round-trip an action through the base type, and the ProtoInclude tags on
 * the base list which concrete subclasses can come back. SetupGame wires scene objects,
 * start-light sprites, count sounds and trigger handlers onto the session, which ShowCount and
 * PreFinishGame later read. ShowCount drives the start lights, sounds, camera and controls for
 * each count value. PreFinishGame picks, by game logic, between finishing, offering a save-me or
 * eliminating a car, and FinishGame stops the cars, plays win or lose animations and shows results
 * through two chained coroutines.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ProtoBuf;
using System.Linq;
using System.Linq.Expressions;

using LorleMex;

namespace PelriVio
{
    // Normal messages
    [ProtoContract, ProtoInclude(7, typeof(AddPlayer)), ProtoInclude(8, typeof(RemovePlayer)), ProtoInclude(9, typeof(AddSample)), ProtoInclude(10, typeof(CollectCone)), ProtoInclude(11, typeof(CreateCar)), ProtoInclude(14, typeof(FinishGame)), ProtoInclude(15, typeof(PauseGame)), ProtoInclude(16, typeof(ResumeGame)), ProtoInclude(17, typeof(SetupGame)), ProtoInclude(21, typeof(SpawnCone)), ProtoInclude(22, typeof(UpdateConeFocus)), ProtoInclude(23, typeof(ShowCount)), ProtoInclude(24, typeof(StartDrive)), ProtoInclude(25, typeof(StartGame)), ProtoInclude(26, typeof(IncreasePlayerTime)), ProtoInclude(27, typeof(SetPlayerTime)), ProtoInclude(28, typeof(CollectPole)), ProtoInclude(29, typeof(ShowSaveMe)), ProtoInclude(30, typeof(HideSaveMe)), ProtoInclude(33, typeof(EliminateCar)), ProtoInclude(45, typeof(SwitchToCar)), ProtoInclude(47, typeof(Boost)), ProtoInclude(48, typeof(GearUp)), ProtoInclude(49, typeof(GearDown)), ProtoInclude(50, typeof(ReachEnd)), ProtoInclude(51, typeof(PreFinishGame)), ProtoInclude(53, typeof(ShowEvent)), ProtoInclude(54, typeof(AchievmentCompleted)), ProtoInclude(56, typeof(CancelBoost)), ProtoInclude(57, typeof(ChangeCar)), ProtoInclude(58, typeof(SpawnKillerCone))]
    public abstract class GameAction
    {
        /// <summary>
        /// Base fields use tags 1 and 2, and subclasses also number their own fields from 1;
        /// protobuf-net keeps subclass fields in a nested message under the ProtoInclude tag, so
        /// they don't clash. Include tags on the base must stay clear of 1 and 2 and of each other.
        /// </summary>
        [ProtoMember(1)]
        public float Time;
        /// <summary>
        /// Serialised with the action; RemovePlayer reads it to clear a player's score and cones
        /// without destroying the player's object or list entry.
        /// </summary>
        [ProtoMember(2)]
        public bool IsRemoteCall = false;

        protected GameAction()
        {
        }

        /// <summary>
        /// Writes this action into a fresh memory stream and returns only the bytes written, since
        /// ToArray copies the used length and not the buffer's capacity.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream m = new MemoryStream();
            TelvabexSerializer.serialize(m, this);
            return m.ToArray();
        }

        /// <summary>
        /// Reads the data as the abstract base type, so the concrete subclass has to be recoverable
        /// from the bytes, which the ProtoInclude list on the base declares.
        /// </summary>
        public static GameAction FromBytes(byte[] data)
        {
            using (MemoryStream m = new MemoryStream(data))
            {
                return TelvabexSerializer.deserialize<GameAction>(m, null);
            }
        }

        /// <summary>
        /// Takes the session by ref, but the overrides shown only change the session's members and
        /// never assign a new session.
        /// </summary>
        public abstract void Apply(ref GameSession session);
    }

    [ProtoContract]
    public class RemovePlayer : GameAction
    {
        [ProtoMember(1)]
        public string UserId;

        /// <summary>
        /// Matches the player by Profile.Name against UserId and handles only the first match.
        /// Score and cones are cleared on every call. Only a local call destroys the player's
        /// object under "players/" and removes the list entry.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            for (int i = 0; i < session.Players.Count; i++)
            {
                if (session.Players[i].Profile.Name == UserId)
                {
                    session.Players[i].ConeCollected.Clear();
                    session.Players[i].Score = 0;
                    
                    if (!IsRemoteCall)
                    {
                        GameObject gameObject = GameObject.Find("players/" + UserId);
                        if (gameObject != null)
                        {
                            GameObject.DestroyImmediate(gameObject, true);
                        }
                        session.Players.RemoveAt(i);
                    }
                    break;
                }
            }

            // Reindexes every player to its list position, because other actions index Players by
            // a byte id. Example: removing index 1 of three players moves the former index 2 to
            // index 1. The byte cast wraps beyond 255.
            for (int i = 0; i < session.Players.Count; i++)
            {
                session.Players[i].Index = (byte)i;
            }
            session.updateRankLabel();
        }
    }

    [ProtoContract]
    public class FinishGame : GameAction
    {
        [ProtoMember(1)]
        public bool CanceledByUser = false;

        /// <summary>
        /// Records the finish and starts the result coroutine first; that coroutine waits before
        /// showing anything, so the car stopping below runs before the result appears.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            session.CanceledByUser = CanceledByUser;
            session.GameFinished = true;
            session.gameFinishTime = UnityEngine.Time.timeSinceLevelLoad;
            showResult(session);

            // Live play only: hides the touch controls, turns off AI input, cone following and
            // recording on every car. A car whose object is missing is logged and skipped for the
            // component steps.
            if (!session.IsReplay)
            {
                RelayGUIInput relayinput = (RelayGUIInput)UnityEngine.Object.FindObjectOfType(typeof(RelayGUIInput));
                relayinput.ShowControls = false;

                /** Stop All cars */
                for (int i = session.Players.Count, k = 0; k < i; k++)
                {
                    // ElementAt on the list gives the same item as indexing by k; the loop bound i
                    // holds the player count taken at loop start.
                    PlayerData player = session.Players.ElementAt(k);
                    for (int j = 0; j < player.CarsData.Count; j++)
                    {
                        CarAI ai = player.CarsData[j].ai;
                        ai.applyInput = false;

                        GameObject obj = player.CarsData[j].Obj;
                        if (obj == null)
                        {
                            Debug.LogError("Car is null");
                            continue;
                        }

                        FollowCone cone = obj.GetComponent<FollowCone>();
                        if (cone)
                        {
                            cone.enabled = false;
                        }

                        RecordCarData recorder = obj.GetComponent<RecordCarData>();
                        if (recorder)
                        {
                            recorder.Stop();
                        }

                        if (player == session.MainPlayer && player.CarsData[j] == player.MainCar)
                            continue;
                    }
                }
            }
           
            // Runs in replays too: each car gets zero motor and steer input and full brake, then a
            // win or lose animation chosen by that player's snapshot win percentage.
            LorleMex.GameSessionSnapshot snapshot = session.Snapshot;
            for ( int i = 0; i < session.Players.Count; i++ )
            {
                PlayerData player = session.Players.ElementAt(i);
                for (int j=0 ; j<player.CarsData.Count; j++ )
                {
                    if (player.CarsData[j].carControl != null)
                    {
                        player.CarsData[j].carControl.motorInput = 0.0f;
                        player.CarsData[j].carControl.steerInput = 0.0f;
                        player.CarsData[j].carControl.brakeInput = 1.0f;
                    }
                }

                LorleMex.PlayerDataSnapshot playersnapshot = snapshot.GetPlayer(player.Profile.Name);
                // A percentage of 0.5 or more counts as a win, so 0.5 plays "Winning_V1" and 0.49
                // plays "Loosing_V1". Both branches then freeze every position and rotation axis
                // of the car's rigidbody, which pins it in place.
                if (playersnapshot.WinPercentage >= 0.5)
                {
                   
                    for (int j = 0; j < player.CarsData.Count; j++)
                    { 
                        if (player.CarsData[j].prepRacer)
                        {
                            player.CarsData[j].prepRacer.PlayTheAnimation("Winning_V1", session.GameTimeSpeed);
                        }
                        player.CarsData[j].Obj.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
                    }
                }
                else
                {

                    for (int j = 0; j < player.CarsData.Count; j++)
                    {
                        if (player.CarsData[j].prepRacer)
                        {
                            player.CarsData[j].prepRacer.PlayTheAnimation("Loosing_V1", session.GameTimeSpeed);
                        }
                        player.CarsData[j].Obj.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
                    }
                }
            }

            // Listeners are notified only after every car has been stopped and frozen.
            session.OnGameFinishedFire();
        }

        /// <summary>
        /// Reads the current session from GameSessionManager rather than taking one as a parameter.
        /// The pause is divided by GameTimeSpeed, so speed 2 waits 0.5 s and speed 0.5 waits 2 s. A
        /// finish cancelled by the user skips the pause.
        /// </summary>
        IEnumerator onShowResult()
        {
            GameSession session = GameSessionManager.Current;
            if (!session.CanceledByUser)
            {
                yield return new WaitForSeconds(1.0f / session.GameTimeSpeed);
            }

            result_gui result_gui = session.inGameGui.resultGui;
            result_gui.ShowResultTitle();
            
            session.StartCoroutine(onTransCameraDone2());
        }

        /// <summary>
        /// Waits a further 2 s scaled by GameTimeSpeed before opening the full result panel. At
        /// speed 1 with no cancel, the panel opens about 3 s after the finish.
        /// </summary>
        IEnumerator onTransCameraDone2()
        {
            GameSession session = GameSessionManager.Current;
            yield return new WaitForSeconds(2.0f / session.GameTimeSpeed);
            session.inGameGui.resultGui.Show();
        }

        void showResult(GameSession session)
        {
            session.StartCoroutine(onShowResult());
        }

        /// <summary>
        /// Click handler shaped like the Action delegate: it destroys the whole root object of the
        /// clicked component, then starts the result sequence for the session passed as data.
        /// </summary>
        void onWinCarSkip(Action self, object data)
        {
            GameObject.DestroyImmediate(self.transform.root.gameObject, true);
            showResult((GameSession)data);
        }

    }

    [ProtoContract]
    public class GearDown : GameAction
    {
        [ProtoMember(1)]
        public byte UserId;
        [ProtoMember(2)]
        public byte CarIndex;

        /// <summary>
        /// Only fires the session's gear-down event, with a null argument.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            session.OnGearDownFire(null);
        }
    }

    [ProtoContract]
    public class GearUp : GameAction
    {
        [ProtoMember(1)]
        public byte UserId;
        [ProtoMember(2)]
        public byte CarIndex;

        /// <summary>
        /// Only fires the session's gear-up event, with a null argument.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            session.OnGearUpFire(null);
        }
    }

    [ProtoContract]
    public class IncreasePlayerTime : GameAction
    {
        [ProtoMember(1)]
        public byte UserId;
        [ProtoMember(2)]
        public float IncTime;

        /// <summary>
        /// Uses UserId as a list position, which relies on RemovePlayer keeping Index equal to
        /// position. The time is added, not set: 30 plus IncTime 5 gives 35. Listeners are then
        /// told of the change.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            PlayerData p = session.Players[UserId];
            if (p == null)
            {
                Debug.LogError("Can not find garage " + UserId);
                return;
            }
            p.Time += IncTime;
            p.OnPlayerTimeChangedFire();
        }
    }

    [ProtoContract]
    public class PauseGame : GameAction
    {
        [ProtoMember(1)]
        public byte UserIndex;

        /// <summary>
        /// Sets the paused flag and then runs the memory manager's cleanup step.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            session.Paused = true;
            MemoryManager.DoCleanup();
        }
    }

    [ProtoContract]
    public class PreFinishGame : GameAction
    {
        /// <summary>
        /// Decides straight away in live play; in a replay the action changes nothing, so a
        /// replayed pre-finish leaves the outcome to the recorded actions that follow.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            if (!session.IsReplay)
            {
                detectWhatToDo(session);                
            }
        }

        /// <summary>
        /// Time in these coroutines is the action's inherited field, not UnityEngine.Time. Each
        /// coroutine polls GameTime every 0.25 s until it reaches its offset. With Time 60, this
        /// one fires at 61, playing clip 2 and showing all three light sprites.
        /// </summary>
        IEnumerator count3(GameSession session)
        {

            while (session.GameTime < Time + 1.0f)
            {
                yield return new WaitForSeconds(0.25f);
            }
            Manager.PlayOneShotSound(session.CountClip[2]);
            session.CountSprite[0].enabled = true;
            session.CountSprite[1].enabled = true;
            session.CountSprite[2].enabled = true;
        }
        /// <summary>
        /// With Time 60 this fires at 62 and plays count clip 1.
        /// </summary>
        IEnumerator count2(GameSession session)
        {

            while (session.GameTime < Time + 2.0f)
            {
                yield return new WaitForSeconds(0.25f);
            }
            Manager.PlayOneShotSound(session.CountClip[1]);
        }
        /// <summary>
        /// With Time 60 this fires at 63 and plays count clip 0.
        /// </summary>
        IEnumerator count1(GameSession session)
        {
            while (session.GameTime < Time + 3.0f)
            {
                yield return new WaitForSeconds(0.25f);
            }
            Manager.PlayOneShotSound(session.CountClip[0]);
        }
        /// <summary>
        /// Fires as soon as GameTime reaches the action's Time and plays the session's stop clip.
        /// </summary>
        IEnumerator showredSign(GameSession session)
        {
            while (session.GameTime < Time)
            {
                yield return new WaitForSeconds(0.25f);
            }
            Manager.PlayOneShotSound(session.stopClip);
        }

        /// <summary>
        /// One second after Time, hides the three light sprites and then runs the same decision as
        /// Apply.
        /// </summary>
        IEnumerator finish(GameSession session)
        {
            while (session.GameTime < Time + 1.0f)
            {
                yield return new WaitForSeconds(0.25f);
            }
            session.CountSprite[0].enabled = false;
            session.CountSprite[1].enabled = false;
            session.CountSprite[2].enabled = false;
            detectWhatToDo(session);
        }

        /// <summary>
        /// The branch depends on the property's game logic. Logics with no branch change nothing
        /// except the closing reset of PrefinishIsShowing, which runs on every path.
        /// </summary>
        void detectWhatToDo(GameSession session)
        {
            LorleMex.GameProperty gameProperty = session.Property;
            LorleMex.GamePropertyV0 property = gameProperty.ToLastVersion();

            PlayerData mainplayer = session.MainPlayer;

            // Finishes only when the main player's cone count equals the leader's, meaning a tie
            // or the lead: leader 7, main 7 finishes, while main 5 gets the save-me offer.
            if (property.Logic == LorleMex.GameLogic.FirstXCones)
            {
                List<PlayerData> rank = session.GetGarageBasedRanking();
                if (rank[0].ConeCollected.Count == mainplayer.ConeCollected.Count)
                {
                    session.FinishGame(false);
                    session.PrefinishIsShowing = false;                    
                }
                else
                {
                    session.ShowSaveMeMessage(-1, -1);
                    session.PrefinishIsShowing = false;
                }
            }
            else if (property.Logic == LorleMex.GameLogic.TimeBased
                || property.Logic == LorleMex.GameLogic.ConeTime
                || property.Logic == LorleMex.GameLogic.Bonus
                || property.Logic == LorleMex.GameLogic.GuardedCones
                || property.Logic == LorleMex.GameLogic.FearFactor
                || property.Logic == LorleMex.GameLogic.CatchMeIfYouCan
                || property.Logic == LorleMex.GameLogic.AssignmentCone
                )
            {
                // The main player's win percentage comes from the snapshot indexed by
                // MainPlayer.Index. Below 0.95, Career, FindMatch, Sponsor and Mystery modes get a
                // save-me offer and other modes finish; 0.95 or more always finishes. Example: 0.9
                // in Career offers save-me, 0.9 in Practice finishes.
                LorleMex.GameSessionSnapshot snapshot = session.Snapshot;
                double winpercentage = snapshot.Players[session.MainPlayer.Index].WinPercentage;
                if (winpercentage < 0.95)
                {
                    if (property.Mode == LorleMex.GameMode.Career || property.Mode == LorleMex.GameMode.FindMatch || property.Mode == GameMode.Sponsor
                        || property.Mode == GameMode.Mystery)
                    {
                        session.ShowSaveMeMessage(-1, -1);
                    }
                    else
                    {
                        session.FinishGame(false);
                    }
                }
                else
                {
                    session.FinishGame(false);
                }
            }
            else if (property.Logic == LorleMex.GameLogic.Elimination)
            {
                    // The vector's x is used as a player index and its y as a car index in the
                    // calls below. The order of the checks matters. The race finishes when at most
                    // one car is left or an enemy was eliminated. Otherwise a save-me is offered
                    // when the car to drop belongs to the main player. Otherwise the race finishes
                    // if the main player has no car left. Otherwise the car is eliminated.
                    UnityEngine.Vector2 carDesc = session.CalculateLastNotEliminatedCar();
                    List<CarData> ranking = session.GetRankingOfNotEliminated();
                    if (ranking.Count <= 1 || session.EnemyEliminated)
                    {
                        session.FinishGame(false);
                    }
                    else if (session.IsSaveMeEnabled && carDesc.x == session.MainPlayer.Index)
                    {
                        session.ShowSaveMeMessage((int)carDesc.x, (int)carDesc.y);
                    }
                    else if (session.MainPlayer.GetBestUnEliminatedCar() == null)
                    {
                        session.FinishGame(false);
                    }
                    else
                    {
                        session.EliminateCar((int)carDesc.x, (int)carDesc.y);
                    }
            }
            else if (property.Logic == LorleMex.GameLogic.DragRace)
            {
                // A drag race always ends here, whatever the positions.
                session.FinishGame(false);
            }

            session.PrefinishIsShowing = false;
        }
    }

    [ProtoContract]
    public class ReachEnd : GameAction
    {
        [ProtoMember(1)]
        public byte UserId;
        [ProtoMember(2)]
        public byte CarIndex;

        /// <summary>
        /// Logs the arrival as a cone entry stamped with the elapsed game time on the car. Every
        /// car that arrives gets the entry, but only the main player's main car ends the race.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            PlayerData playerData = session.Players[UserId];
            CarData carData = playerData.CarsData[CarIndex];
            carData.ConeCollected.Add(new LorleMex.CollectConeData { time = session.TimeSinceGameStarted });
            if (playerData == session.MainPlayer && carData == playerData.MainCar)
            {
                session.FinishGame(false);
            }
        }
    }

    [ProtoContract]
    public class ResumeGame : GameAction
    {
        [ProtoMember(1)]
        public byte UserIndex;

        /// <summary>
        /// Clears the pause flag; it does not undo the cleanup that PauseGame ran.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            session.Paused = false;
        }
    }

    [ProtoContract]
    public class SetPlayerTime : GameAction
    {
        [ProtoMember(1)]
        public byte UserId;
        [ProtoMember(2)]
        public float PlayerTime;

        /// <summary>
        /// Overwrites the time instead of adding to it, then fires the same change event as
        /// IncreasePlayerTime. UserId is a list position here too.
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            PlayerData p = session.Players[UserId];
            if (p == null)
            {
                Debug.LogError("Can not find garage " + UserId);
                return;
            }
            Debug.Log(" Set Time To " + PlayerTime);
            p.Time = PlayerTime;
            p.OnPlayerTimeChangedFire();
        }
    }

    [ProtoContract]
    public class SetupGame : GameAction
    {
        public override void Apply(ref GameSession session)
        {

            LorleMex.GameProperty gameProperty = session.Property;
            LorleMex.GamePropertyV0 property = gameProperty.ToLastVersion();

            // Resets the cone target to its start value before any label below shows ConeNumber.
            property.ConeNumber = property.StartConeNumber;

            if (session.inGameGui == null)
                session.inGameGui = UnityEngine.Object.FindObjectOfType(typeof(InGameGui)) as InGameGui;

            // Input stays disabled and its controls hidden until the countdown: ShowCount's case 0
            // enables input and case 4 shows the controls.
            session.rlInput = (RelayGUIInput)UnityEngine.Object.FindObjectOfType(typeof(RelayGUIInput));
            session.rlInput.ShowControls = false;
            session.rlInput.enabled = false;

            // Replays reuse the two replay buttons with the session as their data, so their
            // handlers can cast it back. Live games hide both buttons.
            if (session.IsReplay)
            {
                session.inGameGui.replayButton.Data = session;
                session.inGameGui.replayButton.OnClicked += new Action.OnClickedHandler(this.onReplayButtonClicked);
                session.inGameGui.closeReplayButton.Data = session;
                session.inGameGui.closeReplayButton.OnClicked += new Action.OnClickedHandler(this.onCloseReplayButtonClicked);
            }
            else
            {
                session.inGameGui.replayButton.gameObject.SetActive(false);
                session.inGameGui.closeReplayButton.gameObject.SetActive(false);

            }


            session.camLookAt = (ConeCamera)UnityEngine.Object.FindObjectOfType(typeof(ConeCamera));
            // Camera height comes from the main car, so MainPlayer and its MainCar must already be
            // set when setup runs.
            session.camLookAt.positionY = session.MainPlayer.MainCar.carCameras.viewHeight;



            if (session.mainCamera == null)
            {
                GameObject obj = GameObject.Find("MainCamera");
                if (obj != null)
                {
                    session.mainCamera = obj.camera;
                }
            }

            if (session.inGameGui.rankObject == null)
            {
                Debug.LogError("Can not find rank gui");
            }
            else
            {
                GameUtility.Hide(session.inGameGui.rankObject);
                if (property.Mode == GameMode.Practice)
                {
                    session.inGameGui.rankObject.SetActive(false);
                }
                else
                {
                    session.inGameGui.rankObject.SetActive(true);
                }
            }


            // Three light sprites are found by object name and start hidden; ShowCount and
            // PreFinishGame later switch them on and change their images.
            session.CountSprite = new UITextureDynamic[3];
            session.CountSprite[0] = GameObject.Find("1_red").GetComponent<UITextureDynamic>();
            session.CountSprite[1] = GameObject.Find("2_orange").GetComponent<UITextureDynamic>();
            session.CountSprite[2] = GameObject.Find("3_green").GetComponent<UITextureDynamic>();
            session.CountSprite[0].enabled = false;
            session.CountSprite[1].enabled = false;
            session.CountSprite[2].enabled = false;

            // The four clips line up with the countdown: ShowCount plays index 3 at count 3 down
            // to index 0 at count 0.
            session.CountClip = new AudioClip[4];
            session.CountClip[0] = (AudioClip)Resources.Load("count0", typeof(AudioClip));
            session.CountClip[1] = (AudioClip)Resources.Load("count1", typeof(AudioClip));
            session.CountClip[2] = (AudioClip)Resources.Load("count2", typeof(AudioClip));
            session.CountClip[3] = (AudioClip)Resources.Load("count3", typeof(AudioClip));


            // The end trigger gets an Action component if it lacks one, so arrival callbacks work
            // for any scene with an "EndTrigger". Only drag races log an error when the trigger is
            // missing.
            session.EndObject = GameObject.Find("EndTrigger");
            if (session.EndObject != null)
            {

                Action action = session.EndObject.GetComponent<Action>();
                if (action == null)
                {
                    action = session.EndObject.gameObject.AddComponent<Action>();
                }

                action.OnTriggerEntered += new Action.OnClickedHandler(this.onReachEnd);

            }
            else if (property.Logic == LorleMex.GameLogic.DragRace)
            {
                Debug.LogError("EndTrigger is not found ... :) ");
            }


             // The debug top-view camera is switched off when the scene has one.
             GameObject DebugTopviewCamera = GameObject.Find("DebugTopviewCamera");
             if (DebugTopviewCamera)
             {
                 DebugTopviewCamera.camera.enabled = false;
             }

             // Death match hides the single-player scoreboard; every other mode hides the
             // multiplayer one, so only one board shows.
             if (property.Mode == LorleMex.GameMode.DeathMatch)
             {
                 session.inGameGui.scoreBoards.gameObject.SetActive(false);
             }
             else
             {
                 session.inGameGui.multiplayerScoreBoards.gameObject.SetActive(false);
             } 
            
             
             // The label text holds marker tokens around the numbers and is assigned only for
             // FirstXCones, Elimination and TimeBased. Example: ConeNumber 10 and Time 60 give
             // "Collect _s 10 s_in_s 60 s_Sec".
             if (property.Logic == LorleMex.GameLogic.FirstXCones)
             {
                 session.inGameGui.timeLabel.text = "Collect _s " + property.ConeNumber + " s_in_s " + property.Time + " s_Sec";
             }
             else if (property.Logic == LorleMex.GameLogic.Elimination)
             {
                 session.inGameGui.timeLabel.text = "Collect _s " + property.ConeNumber + " s_Cones";
             }
             else if (property.Logic == LorleMex.GameLogic.TimeBased)
             {
                 session.inGameGui.timeLabel.text = "Collect _s " + property.ConeNumber + " s_in_s " + property.Time + " s_Sec";
             }

             // The drag manager object is removed whatever the logic; the fear manager is kept
             // only for FearFactor games.
             GameObject dragManager = GameObject.Find("DragManager");
             if (dragManager)
             {
                 GameObject.DestroyImmediate(dragManager, true);
             }

             if (property.Logic != LorleMex.GameLogic.FearFactor)
             {
                 GameObject fearManager = GameObject.Find("FearManager");
                 if (fearManager)
                 {
                     GameObject.DestroyImmediate(fearManager, true);
                 }
             }


             // For bonus games the count and time labels are taken from under "PoleDance", and
             // MaxPoles is the number of child objects under "Bonus Round". Without that object
             // both labels are hidden.
             if (property.Logic == LorleMex.GameLogic.Bonus)
             {
                 GameObject Bonus = GameObject.Find("Bonus Round");
                 GameObject Pole = GameObject.Find("PoleDance");

                 session.countLabel = utiles.findChildByName<UILabelDynamic>(Pole, "countLabel");
                 session.timeLabel = utiles.findChildByName<UILabelDynamic>(Pole, "timeLabel");

                 session.countLabel.TextKey = "0";

                 if (Bonus != null)
                 {
                     session.Bonus = Bonus.transform;
                 }

                 if (session.Bonus != null)
                 {
                     session.MaxPoles = session.Bonus.childCount;
                 }
                 else
                 {
                     session.countLabel.gameObject.SetActive(false);
                     session.timeLabel.gameObject.SetActive(false);
                 }
             }
             else
             {
                 // Other logics remove the pole object and only deactivate the bonus round, so the
                 // bonus round stays in the scene but inactive.
                 GameObject Pole = GameObject.Find("PoleDance");
                 if (Pole != null)
                 {
                     GameObject.DestroyImmediate(Pole, true);
                 }

                 GameObject Bonus = GameObject.Find("Bonus Round");
                 if (Bonus != null)
                 {
                     Bonus.SetActive(false);
                 }
             }

             session.updateRankLabel();

             //debug
             var aiDebugObject = new GameObject("AIDebug", typeof(AIDebugController));
             session.aiDebugController = aiDebugObject.GetComponent<AIDebugController>();
        }

        /// <summary>
        /// The data argument is the collider that entered the trigger. Only a collider named
        /// "Carcolider" counts, and its owner is read two levels up its parent chain. The arrival
        /// goes through GameSessionManager.Current.ReachEnd with the owner's player and car
        /// indices.
        /// </summary>
        void onReachEnd(Action self, object data)
        {
            UnityEngine.Collider arg = (UnityEngine.Collider)data;
            if (arg.name == "Carcolider")
            {
                CarOwner carOwner = arg.transform.parent.parent.gameObject.GetComponent<CarOwner>();
                if ( carOwner  )
                {
                    GameSessionManager.Current.ReachEnd(carOwner.UserIndex, carOwner.CarIndex);
                }

            }

           
        }

        /// <summary>
        /// Cycles replay speed 0.5 → 1 → 2 → 4 → 0.5; any other value stays unchanged. Exact float
        /// comparison works because each of these values is exact in binary.
        /// </summary>
        void onReplayButtonClicked(Action self, object data)
        {

            GameSession session = (GameSession)data;

            string outputformat = string.Empty;
            if (session.GameTimeSpeed == 0.5f)
            {
                session.GameTimeSpeed = 1.0f;
            }

            else if (session.GameTimeSpeed == 1.0f)
            {
                session.GameTimeSpeed = 2.0f;
            }

            else if (session.GameTimeSpeed == 2.0f)
            {
                session.GameTimeSpeed = 4.0f;
            }

            else if (session.GameTimeSpeed == 4.0f)
            {
                // Only the wrap to 0.5 sets a format: default formatting shows "1", "2" and "4",
                // while "0.0" shows "0.5".
                outputformat = "0.0";
                session.GameTimeSpeed = 0.5f;
            }

            // The speed label is a child named "speedLabel" of the clicked button.
            GameObject btn = ((Component)self).gameObject;
            UILabel lbl = utiles.findChildByName<UILabel>(btn, "speedLabel");
            lbl.text = session.GameTimeSpeed.ToString(outputformat);
        }

        void onCloseReplayButtonClicked(Action self, object data)
        {
            // Leaves the replay by loading the profile's garage scene. When the nearest aspect
            // returned is 1.7777778 or 1.5, the "_IPhone" variant of the scene is loaded instead.
            string sceneName = WizardManager.Current.Profile.GarageScene;

            float aspect = UILayout.GetNearestAspect((float)Screen.width / (float)Screen.height);
            if (aspect == 1.7777778f || aspect == 1.5f)
            {
                sceneName += "_IPhone";
            }

            LoadingGui.Load(sceneName);
        }
    }

    [ProtoContract]
    public class ShowCount : GameAction
    {
        [ProtoMember(1)]
        public byte Count;

        public override void Apply(ref GameSession session)
        {
            // The starter animation plays at count 3 for drag races and at count 1 for other
            // logics. Random.Range with int arguments excludes the upper bound, so Range(1, 3)
            // picks "StartRace_V1" or "StartRace_V2".
            LorleMex.GamePropertyV0 property = session.Property.ToLastVersion();
            GameObject Starter = GameObject.Find("Starter");
                if (Starter != null)
                {
                    if (property.Logic == LorleMex.GameLogic.DragRace)
                    {
                        if (Count == 3)
                        {
                            string strState = "StartDrag_V" + UnityEngine.Random.Range(1, 2).ToString();
                            Starter.animation.Play(strState);
                        }
                    }
                    else if (Count == 1)
                    {
                        string strState = "StartRace_V" + UnityEngine.Random.Range(1, 3).ToString();
                        Starter.animation.Play(strState);
                    }
                }

            #region new Code

            // If the GUI, rank object or count label is missing, the method returns before the
            // switch, so the lights, sounds and controls for this count are skipped.
            if (session.inGameGui == null)
            {
                Debug.LogError("session.inGameGui is null");
                return;
            }

            if (session.inGameGui.rankObject == null)
            {
                Debug.LogError(" ShowCount " + Count + " : rankObject is null");
                return;
            }

            UILabel countLabel = session.inGameGui.rankObject.transform.FindChild("Panel/count").GetComponent<UILabel>();

            if (countLabel == null)
            {
                Debug.Log("countLabel is null.");
                return;
            }

            #endregion

            switch (Count)
            {
                #region 4 ==> Goo!
                // Cancels any intro camera animation still playing and hands the main camera from
                // look-at to player control. It opens the door, starts the main car's engine sound
                // and shows the controls.
                case 4:
                    {
                        CameraSetup cameraSetup = UnityEngine.Object.FindObjectOfType(typeof(CameraSetup)) as CameraSetup;
                        if (cameraSetup && cameraSetup.animation && cameraSetup.animation.isPlaying)
                        {
                            cameraSetup.CancelIntrol();
                        }

                        GameObject mainCamera = GameObject.Find("Main Camera");
                        ((LookAtTheTarget)mainCamera.GetComponentInChildren<LookAtTheTarget>()).enabled = false;
                        ((CameraControl)mainCamera.GetComponent<CameraControl>()).enabled = true;
                        mainCamera.SendMessage("SwitchToDefaultCam", SendMessageOptions.DontRequireReceiver);

                        // A replay that is recording also simulates clicks on the upload slider
                        // and video button.
                        if ((session.IsReplay) && (session.IsRecording)&& (FBUploadImage.Instance != null))
                        {
                            FBUploadImage.Instance.Slider.OnClick();
                            FBUploadImage.Instance.VideoButton.OnClick();
                        }

                        DoorTrigger doorTrigger = (DoorTrigger)UnityEngine.Object.FindObjectOfType(typeof(DoorTrigger));
                        if (doorTrigger != null)
                        {
                            doorTrigger.OpenDoor();
                        }

                        if (session.MainPlayer.MainCar != null && session.MainPlayer.MainCar.sound)
                        {
                            session.MainPlayer.MainCar.sound.DoStartup(true);
                        }

                        // In Tutorial mode with CompletedTutorial equal to 1, the tutorial's next
                        // event runs instead of the controls and NOS appearing; CompletedTutorial
                        // also serves as the index into tutorials.
                        if (property.Mode == GameMode.Tutorial)
                        {
                            int completedTutorial = (int)session.profile.CompletedTutorial;
                            if (completedTutorial == 1)
                            {
                                TutorialManager tutorialManager = UnityEngine.Object.FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
                                if (tutorialManager)
                                {
                                    tutorialManager.tutorials[completedTutorial].NextEvent();
                                }
                            }
                            else
                            {
                                session.rlInput.ShowControls = session.MainPlayer.MainCar.EnableControl;
                                session.inGameGui.showNOS();
                            }
                        }
                        else
                        {
                            session.rlInput.ShowControls = session.MainPlayer.MainCar.EnableControl;
                            session.inGameGui.showNOS();
                        }


                    }
                    break;
                #endregion

                #region 3 ==> Redlight
                // Shows the three lights for the first time, with only the first lit red, and
                // plays clip 3.
                case 3:
                    {
                        session.CountSprite[0].enabled = true;
                        session.CountSprite[1].enabled = true;
                        session.CountSprite[2].enabled = true;
                        session.CountSprite[0].File = "InGame_gui/red_light";
                        session.CountSprite[1].File = "InGame_gui/black_light";
                        session.CountSprite[2].File = "InGame_gui/black_light";
                        Manager.PlayOneShotSound(session.CountClip[3]);
                    }
                    break;
                #endregion

                #region 2 ==> Red+Orange
                case 2:
                    {
                        // Starts the engine sound of every car except the main player's main car,
                        // whose sound case 4 starts; null entries are skipped.
                        for (int i = 0; i < session.Players.Count; i++)
                        {
                            for (int j = 0; j < session.Players[i].CarsData.Count; j++)
                            {
                                if (session.Players[i] == session.MainPlayer && session.MainPlayer.MainCar == session.MainPlayer.CarsData[j])
                                {
                                    continue;
                                }

                                if (session.Players[i].CarsData[j] != null && session.Players[i].CarsData[j].sound)
                                {
                                    session.Players[i].CarsData[j].sound.DoStartup(true);
                                }
                            }
                        }
                        session.CountSprite[0].File = "InGame_gui/red_light";
                        session.CountSprite[1].File = "InGame_gui/red_light";
                        session.CountSprite[2].File = "InGame_gui/black_light";
                        Manager.PlayOneShotSound(session.CountClip[2]);
                    }
                    break;
                #endregion

                #region 1 ==> Redlight
                // All three lights turn red and clip 1 plays.
                case 1:
                    {
                        session.CountSprite[0].File = "InGame_gui/red_light";
                        session.CountSprite[1].File = "InGame_gui/red_light";
                        session.CountSprite[2].File = "InGame_gui/red_light";
                        Manager.PlayOneShotSound(session.CountClip[1]);
                    }
                    break;
                #endregion

                #region 0 ==> Greenlight - Start Trafficlight-timer
                // Green on all lights, then input is enabled to match the main car's
                // EnableControl. The hide timer is restarted so the lights disappear one second
                // later.
                case 0:
                    {
                        session.CountSprite[0].File = "InGame_gui/green_light";
                        session.CountSprite[1].File = "InGame_gui/green_light";
                        session.CountSprite[2].File = "InGame_gui/green_light";
                        Manager.PlayOneShotSound(session.CountClip[0]);
                        session.rlInput.enabled = session.MainPlayer.MainCar.EnableControl;
                        session.StopCoroutine("hideCountLabels");
                        session.StartCoroutine(hideCountLabels());
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Reads the current session after the wait rather than holding one from the call, then
        /// hides all three light sprites.
        /// </summary>
        IEnumerator hideCountLabels()
        {
            yield return new WaitForSeconds(1.0f);
            GameSession session = GameSessionManager.Current;
            session.CountSprite[0].enabled = false;
            session.CountSprite[1].enabled = false;
            session.CountSprite[2].enabled = false;


        }

    }
}
