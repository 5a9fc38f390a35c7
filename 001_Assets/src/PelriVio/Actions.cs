/*
 * Defines serializable game actions, each applied to a GameSession through Apply(ref session);
 * several of them check session.IsReplay, so they also run during replays. Cone spawning reuses
 * one cone object held in session.LastSpawnedCone, moving it on later spawns and pointing the
 * session's look-at camera and FollowCone at it. StartDrive and StartGame unlock car inputs, and a
 * replay skips that input and AI setup. The save-me pair pauses the session and shows the shared
 * SaveMeObject panel; on acceptance it extends the race and records the gold price.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using LorleMex;


namespace PelriVio{
	/// <summary>
	/// The ProtoMember numbers are each field's protobuf tag; keeping them stable lets earlier
	/// serialized actions still read back into the same fields.
	/// </summary>
	[ProtoContract()]
	public class ShowEvent:GameAction{
		[ProtoMember(1)]
		public byte UserIndex;
		[ProtoMember(2)]
		public byte CarIndex;
		[ProtoMember(3)]
		public bool Win;
		[ProtoMember(4)]
		public string Id;
		public ShowEvent(){}
		public override void Apply(ref GameSession session){
			// Rejects a player index outside the player list, or a car index outside that player's
			// car list, before any lookup, so a bad action logs and does nothing.
			if(UserIndex>=session.Players.Count||CarIndex>=session.Players[UserIndex].CarsData.Count){
				Debug.LogError("add sample out of range UserIndex = "+UserIndex+" Players.Count = "+session.Players.Count+" CarIndex = "+CarIndex);
				return;
			}

			// The animation is looked up on and played through the main player's car, while the
			// voice category below comes from the car at UserIndex and CarIndex.
			GameObject driverObj=session.MainPlayer.MainCar.driverObj;
			DriverItemV0 mydriver=session.MainPlayer.MainCar.driver;



			CarData enemyCar=session.MainPlayer.MainCar;
			DriverItemV0 enemydriver=session.Players[UserIndex].CarsData[CarIndex].driver;


			// Each check passes on to the next only when it succeeds: a missing driver object, an
			// unknown animation Id or a missing prepRacer just logs, and the sound step runs
			// either way.
			if(driverObj==null){
				Debug.LogError("driver Obj is null");
			}else if( driverObj.animation[Id]==null){
				Debug.LogWarning("Animation "+Id+" not found in driver "+mydriver.category+" of level "+(int)mydriver.level);
			}else if(enemyCar.prepRacer!=null){
				enemyCar.prepRacer.PlayTheAnimation(Id,session.GameTimeSpeed);
			}else{
				Debug.LogError("prepRacer is null for "+mydriver.category);
			}
			
			
			AudioClip[] clips=null;
			// A win picks from the win clip sets and a loss from the enemy win sets. Categories
			// starting with Female, plus me_female, map to the female set and the other listed
			// categories to the male set. An unlisted category or a null driver leaves clips null,
			// so no sound plays.
			if(Win){
				if(enemydriver==null){
					Debug.LogError("driver is null");
				}else if(enemydriver.category=="Sniper"){
					clips=session.manager.maleWinClips;
				}else if(enemydriver.category=="Scorpion"){
					clips=session.manager.maleWinClips;
				}else if(enemydriver.category=="Hunter"){
					clips=session.manager.maleWinClips;
				}else if(enemydriver.category=="Wolfpack"){
					clips=session.manager.maleWinClips;
				}else if(enemydriver.category=="me_male"){
					clips=session.manager.maleWinClips;
				}else if(enemydriver.category=="Venom"){
					clips=session.manager.maleWinClips;
				}else if(enemydriver.category=="FemaleSniper"){
					clips=session.manager.femaleWinClips;
				}else if(enemydriver.category=="FemaleScorpion"){
					clips=session.manager.femaleWinClips;
				}else if(enemydriver.category=="FemaleHunter"){
					clips=session.manager.femaleWinClips;
				}else if(enemydriver.category=="FemaleWolfpack"){
					clips=session.manager.femaleWinClips;
				}else if(enemydriver.category=="FemaleVenom"){
					clips=session.manager.femaleWinClips;
				}else if(enemydriver.category=="me_female"){
					clips=session.manager.femaleWinClips;
				}else{
					Debug.LogError("can not find sound for "+enemydriver.category);
				}
				if(clips!=null){
					// The integer overload of Random.Range excludes its upper bound, so with 4
					// clips the index is 0 to 3.
					int clipNumer=UnityEngine.Random.Range(0,clips.Length);
					Manager.PlayOneShotSound(clips[clipNumer]);
				}
				
			}else{
				
				if(enemydriver==null){
					Debug.LogError("driver is null");
				}else if(enemydriver.category=="Sniper"){
					clips=session.manager.enemyMaleWinClips;
				}else if(enemydriver.category=="Scorpion"){
					clips=session.manager.enemyMaleWinClips;
				}else if(enemydriver.category=="Hunter"){
					clips=session.manager.enemyMaleWinClips;
				}else if(enemydriver.category=="Wolfpack"){
					clips=session.manager.enemyMaleWinClips;
				}else if(enemydriver.category=="Venom"){
					clips=session.manager.enemyMaleWinClips;
				}else if(enemydriver.category=="me_male"){
					clips=session.manager.enemyMaleWinClips;
				}else if(enemydriver.category=="FemaleSniper"){
					clips=session.manager.enemyFemaleWinClips;
				}else if(enemydriver.category=="FemaleScorpion"){
					clips=session.manager.enemyFemaleWinClips;
				}else if(enemydriver.category=="FemaleHunter"){
					clips=session.manager.enemyFemaleWinClips;
				}else if(enemydriver.category=="FemaleWolfpack"){
					clips=session.manager.enemyFemaleWinClips;
				}else if(enemydriver.category=="FemaleVenom"){
					clips=session.manager.enemyFemaleWinClips;
				}else if(enemydriver.category=="me_female"){
					clips=session.manager.enemyFemaleWinClips;
				}
				else{
					Debug.LogError("can not find sound for "+enemydriver.category);
				}
				if(clips!=null){
					int clipNumer=UnityEngine.Random.Range(0,clips.Length);
					Manager.PlayOneShotSound(clips[clipNumer]);
				}


			}
		}
	}
	
	[ProtoContract()]
	public class ShowSaveMe:GameAction{
		[ProtoMember(2)]
		public byte UserId;
		[ProtoMember(3)]
		public byte CarIndex;
		public ShowSaveMe(){}
		public override void Apply(ref GameSession session){
			int price=session.GetSaveMeGoldPrice();
			// session.Paused stays true until HideSaveMe clears it.
			session.Paused=true;
			
			// The panel is the single SaveMeObject held by the session, so each show overwrites
			// its UserId, CarIndex and labels with the current price and message.
			SaveMeMessage message=session.SaveMeObject;
			message.UserId=UserId;
			message.CarIndex=CarIndex;
			message.gameObject.SetActive(true);
			
			message.cashLabel.text=price.ToString();
			message.addLabel.text=session.GetSaveMeMessage();
			
			if(!session.IsReplay){
			}
		}
	}
	[ProtoContract()]
	public class HideSaveMe:GameAction{		
		[ProtoMember(1)]
		public bool Save;
		[ProtoMember(2)]
		public int Price;
		public HideSaveMe(){}
		public override void Apply(ref GameSession session){
			GamePropertyV0 property=session.Property.ToLastVersion();
			session.Paused=false;
			// On acceptance the bonus is added to the target cone count in FirstXCones logic and
			// to the main player's time in every other logic; e.g. an amount of 5 turns a 20-cone
			// goal into 25.
			if(Save){
				//Increase the score ; first x cones ? + cone : + time
				int amount=session.GetSaveMeAddAmount();
				if(property.Logic==LorleMex.GameLogic.FirstXCones){
					property.ConeNumber+=amount;
				}else{
					session.MainPlayer.Time+=amount;
				}
				//TotalSaveMePaid
				int priceToBePaid=session.GetSaveMeGoldPrice();
				session.TotalSaveMePaid+=priceToBePaid;
				session.SaveMeCount++;
				session.updateRankLabel();
			}else{
			}
			// Input variables are reset whether or not the player saved, and the panel is hidden
			// last; a missing or destroyed panel logs and returns.
			session.rlInput.ResetInputVariables();
			SaveMeMessage message=session.SaveMeObject;
			
			if(!message){
				Debug.LogError("Can not find save me");
				return;
			}
			message.gameObject.SetActive(false);
		}
	}
	[ProtoContract()]
	public class SpawnCone:GameAction{
		[ProtoMember(1)]
		public string Prefab;
		[ProtoMember(2)]
		public float PositionX;
		[ProtoMember(3)]
		public float PositionY;
		[ProtoMember(4)]
		public float PositionZ;
		[ProtoMember(5)]
		public float UpX;
		[ProtoMember(6)]
		public float UpY;
		[ProtoMember(7)]
		public float UpZ;
		public SpawnCone(){}
		public override void Apply(ref GameSession session){
			// All cones are parented to one object named cones, which is created on first use.
			GameObject ConesManager=GameObject.Find("cones");
			if(ConesManager==null){
				ConesManager=new GameObject();
				ConesManager.name="cones";
			}

			// Only the first spawn instantiates the prefab from Resources; later spawns move the
			// same object and set pickableObject.Instance visible again.
			if(session.LastSpawnedCone==null)
			{
				GameObject cone=(GameObject)Resources.Load(Prefab);
				// LookRotation treats the Up vector as the forward direction, with world up as the
				// up axis.
				GameObject obj=(GameObject)GameObject.Instantiate(cone,new Vector3(PositionX,PositionY,PositionZ),Quaternion.LookRotation(new Vector3(UpX,UpY,UpZ)));
				
				// Child LookAtTheTarget components are aimed at the object named MainCamera; if no
				// such object exists they keep their previous target.
				LookAtTheTarget[] look=obj.GetComponentsInChildren<LookAtTheTarget>();
				GameObject mainCam=GameObject.Find("MainCamera");
				if(look.Length>0&&mainCam!=null){
					foreach(LookAtTheTarget lkt in look){
						lkt.target=mainCam.transform;
					}
				}
				session.LastSpawnedCone=obj;
				obj.transform.parent=ConesManager.transform;
			}else{
				session.LastSpawnedCone.transform.position=new Vector3(PositionX,PositionY,PositionZ);
				session.LastSpawnedCone.transform.rotation=Quaternion.LookRotation(new Vector3(UpX,UpY,UpZ));
				pickableObject.Instance.visible=true;
			}
			// The counter names the cone, so the third spawn renames it cone3. The session's
			// look-at camera and FollowCone are retargeted to it on every spawn.
			session.CreatedConeCount++;
			
				session.camLookAt.target=session.LastSpawnedCone.transform;
				session.camLookAt.gameObject.GetComponentInChildren<LookAtTheTarget>().target=session.LastSpawnedCone.transform;
				
				FollowCone.NewCone(session.LastSpawnedCone);
				session.LastSpawnedCone.name="cone"+session.CreatedConeCount;
		}
		
	}
	[ProtoContract()]
	public class SpawnKillerCone:GameAction{
		[ProtoMember(1)]
		public string Prefab;
		[ProtoMember(2)]
		public float PositionX;
		[ProtoMember(3)]
		public float PositionY;
		[ProtoMember(4)]
		public float PositionZ;
		[ProtoMember(5)]
		public float UpX;
		[ProtoMember(6)]
		public float UpY;
		[ProtoMember(7)]
		public float UpZ;
		public SpawnKillerCone(){}
		public override void Apply(ref GameSession session){
			GameObject ConesManager=GameObject.Find("cones");
			if(ConesManager==null){
				ConesManager=new GameObject();
				ConesManager.name="cones";
			}
			
			if(session.LastSpawnedCone==null)
			{
				GameObject cone=(GameObject)Resources.Load(Prefab);
				GameObject obj=(GameObject)GameObject.Instantiate(cone,new Vector3(PositionX,PositionY,PositionZ),Quaternion.LookRotation(new Vector3(UpX,UpY,UpZ)));
				
				LookAtTheTarget[] look=obj.GetComponentsInChildren<LookAtTheTarget>();
				GameObject mainCam=GameObject.Find("MainCamera");
				if(look.Length>0&&mainCam!=null){
					foreach(LookAtTheTarget lkt in look){
						lkt.target=mainCam.transform;
					}
				}
				session.LastSpawnedCone=obj;
				obj.transform.parent=ConesManager.transform;
			}else{
				session.LastSpawnedCone.transform.position=new Vector3(PositionX,PositionY,PositionZ);
				session.LastSpawnedCone.transform.rotation=Quaternion.LookRotation(new Vector3(UpX,UpY,UpZ));
				pickableObject.Instance.visible=true;
			}
			session.CreatedConeCount++;
			
			session.camLookAt.target=session.LastSpawnedCone.transform;
			session.camLookAt.gameObject.GetComponentInChildren<LookAtTheTarget>().target=session.LastSpawnedCone.transform;
			
			FollowCone.NewCone(session.LastSpawnedCone);
			session.LastSpawnedCone.name="cone"+session.CreatedConeCount;
			
			// After the regular cone steps, the same object is recorded as KillerCone, and the GUI
			// banner animation is stopped before Play so it restarts each time.
			session.KillerCone=session.LastSpawnedCone;
			session.inGameGui.timeLabel.text="Killer Cone";
			session.inGameGui.killerCone.SetActive(true);
			session.inGameGui.killerCone.animation.Stop();
			session.inGameGui.killerCone.animation.Play();
		}
		
	}
	[ProtoContract()]
	public class StartDrive:GameAction{
		public StartDrive(){}
		public override void Apply(ref GameSession session){
			// Without a main car nothing happens, not even the rank display or OnStartDriveFire.
			if(session.MainPlayer.MainCar==null){
				Debug.LogError("session.MainPlayer.MainCar is null ");
				return;
			}
			
			GameUtility.Show(session.inGameGui.rankObject);
			session.updateRankLabel();
			
			// In a replay the car's inputs and controllers are left alone and
			// GameSessionManager.Current.StartGame is not called; only the rank label and
			// OnStartDriveFire run.
			if(session.IsReplay){
			}else{
				CarControl car=session.MainPlayer.MainCar.carControl;
				
				car.blockHandbrakeInput=false;
				car.blockBrakeInput=false;
				car.blockMotorInput=false;
				car.rollingFrictionSlip=0;
				
				// With EnableControl set, the car's ai is switched off and stops applying input,
				// and fc is disabled; without it fc is enabled.
				if(session.MainPlayer.MainCar.EnableControl){
					if(session.MainPlayer.MainCar.ai){
						session.MainPlayer.MainCar.ai.enabled=false;
						session.MainPlayer.MainCar.ai.applyInput=false;
					}
					session.MainPlayer.MainCar.fc.enabled=false;
				}else{
					session.MainPlayer.MainCar.fc.enabled=true;
				}
				
				GameSessionManager.Current.StartGame();
			}
			session.OnStartDriveFire();
		}
	}
	[ProtoContract()]
	public class StartGame:GameAction{
		public StartGame(){}
		public override void Apply(ref GameSession session){
			// A second StartGame logs and returns, so GameStarted and gameStartTime keep the
			// values from the first call.
			if(session.GameStarted){
				Debug.LogError("Game Already started");
				return;
			}
			session.GameStarted=true;
			session.gameStartTime=UnityEngine.Time.timeSinceLevelLoad;
			
			GamePropertyV0 property=session.Property.ToLastVersion();
			
			
			if(!session.IsReplay){
				int plCnt=session.Players.Count;
				for(int u=0;u<plCnt;u++)
				{
					PlayerData pl=session.Players[u];
					// Cars without a FollowCone are skipped, so this loop does not unblock their
					// inputs.
					for(int k=0;k<pl.CarsData.Count;k++)
					{
						GameObject followCarObject=pl.CarsData[k].Obj;
						FollowCone follow=followCarObject.GetComponent<FollowCone>();
						if(follow==null){
							Debug.LogError("can not find FollowCone for car "+followCarObject.name);
							continue;
						}
						follow.enabled=true;
						follow.Init();
						
						pl.CarsData[k].carControl.blockHandbrakeInput=false;
						pl.CarsData[k].carControl.blockBrakeInput=false;
						pl.CarsData[k].carControl.blockMotorInput=false;
						pl.CarsData[k].carControl.rollingFrictionSlip=0;
						
						// Only the main player's main car under EnableControl is left to the
						// player. Every other car gets respawnOnStuck on its AI physics, when
						// present, and is sent toward the last spawned cone.
						if(pl==session.MainPlayer&&pl.CarsData[k]==session.MainPlayer.MainCar&&session.MainPlayer.MainCar.EnableControl){
							if(property.Logic==LorleMex.GameLogic.DragRace){
							}
						}else{
							
							if(property.Logic==LorleMex.GameLogic.DragRace){
							}
							AI4EdyVehiclePhysics phy=followCarObject.GetComponent<AI4EdyVehiclePhysics>();
							if(phy!=null){
								phy.AI.respawn.respawnOnStuck=true;
							}
							
							follow.GotoCone(session.LastSpawnedCone);
						}
					}
				}
			}
			session.OnGameStartFire();
		}
	}
	[ProtoContract()]
	public class SwitchToCar:GameAction{ 
		[ProtoMember(1)]
		public byte UserIndex;
		[ProtoMember(2)]
		public byte CarIndex;	
		[ProtoMember(3)]
		public bool EnableControl;
		public SwitchToCar(){ }
		public override void Apply(ref GameSession session){
		}
	}
	[ProtoContract()]
	public class UpdateConeFocus:GameAction{
		public UpdateConeFocus(){}
		public override void Apply(ref GameSession session){
			if(session.LastSpawnedCone==null){
				Debug.LogError("no cone to focus on it");
				return;
			}
			// The look-at camera is placed at the main car and aimed at the current cone, and the
			// ForwardCamera found in the scene is turned off.
			session.camLookAt.enabled=true;
			session.camLookAt.pos=session.MainPlayer.MainCar.Obj.transform;
			session.camLookAt.target=session.LastSpawnedCone.transform;			
			ForwardCamera fwC=UnityEngine.Object.FindObjectOfType(typeof(ForwardCamera)) as ForwardCamera;
			fwC.enabled=false;
		}
	}


}
