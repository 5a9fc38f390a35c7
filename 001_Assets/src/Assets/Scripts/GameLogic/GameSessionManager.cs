/*
 * Holds the one active game session for a scene, builds it from the wizard profile and runs
 * replays. `InitializeGameSession` either adopts the profile's stored replay session or creates a
 * new `GameSession` around the profile's current game and spawns the `GameLogic` prefab. `Current`
 * builds the session lazily through any manager it finds, and `Start` builds it when nothing has
 * yet. In replay mode `Update` advances game time each frame and applies the recorded actions
 * whose time has passed, with `currentAction` as the cursor.
 */
using UnityEngine;
using System;
using LorleMex;
using PelriVio;

public class GameSessionManager : MonoBehaviour {
    /// <summary>
    /// Set in `Awake` to the newest manager, and handed to another manager by `Start` when a
    /// duplicate destroys itself.
    /// </summary>
    static GameSessionManager instanse = null;
    public static GameSessionManager Instanse
    {
        get { return GameSessionManager.instanse; }
    }

    /// <summary>
    /// Index of the next replay action to apply; reads 0 and ignores writes when no manager exists.
    /// </summary>
    public static int CurrentAction {
        get { return Instanse ? Instanse.currentAction : 0; }
        set { if (Instanse) Instanse.currentAction = value; }
    }

	public AudioClip[] maleWinClips;
	public AudioClip[] femaleWinClips;
	public AudioClip[] enemyMaleWinClips;
	public AudioClip[] enemyFemaleWinClips;
	
	private bool testCareerMode = false;
	
	private static GameSession current = null;
	public static GameSession Current {
		get {
			// The first read with no session finds any manager in the scene and builds the session
			// through it; with no manager it stays null.
			if(current == null) {
				GameSessionManager s = FindObjectOfType(typeof(GameSessionManager)) as GameSessionManager;
				if(s)
					s.InitializeGameSession();
			}
			return current;
		}
		// Assignments through this property are ignored; the session only changes through
		// `InitializeGameSession` or `OnDestroy`.
		set { }
	}

    private void Awake()
    {
        instanse = this;

		// Requires `WizardManager.Current` and its profile to exist before this component wakes.
		profile = WizardManager.Current.Profile;
        if(profile.DeveloperLog &&
		   !Manager.FinalRelease) {
			gameObject.AddComponent<GameSessionManagerGUI>();
		}

        GameObject mouseGesture = GameObject.Find("Mouse Gestures");
        if (mouseGesture != null)
        {
            DestroyImmediate(mouseGesture);
            Debug.LogWarning("why we have mouse gesture in this scene");
        }
    }

    void OnDestroy() {
		if(!WizardManager.ApplicationIsQuiting) {
		}
		// Only the manager registered in `instanse` clears the shared session, so a duplicate
		// being destroyed leaves it in place.
		if(instanse == this)
			current = null;
	}
	
	int currentAction = 0;
	LorleMex.ProfileV0 profile;
	public void InitializeGameSession() {
		current = null;
		
		profile = WizardManager.Current.Profile;
		GamePropertyV0 gp = profile.LocalCurrentGame;
		// With neither a game nor a replay, a default timed career game (120 time, 5 cones) is
		// built and stored on the profile, and this component is disabled so `Update` stops
		// running.
		if(gp == null && profile.ReplaySession == null) {
			gp = new GamePropertyV0();
			gp.profile = profile;
			gp.Scene = Application.loadedLevelName;
			gp.Logic = LorleMex.GameLogic.TimeBased;
			gp.Time = 120;
			gp.ConeNumber = 5;
			gp.Mode = GameMode.Career;
			Debug.LogError("Unknown Game Logic : CurrentGame Is Null and replay session is null");
			this.enabled = false;
			profile.LocalCurrentGame = gp;
		}
		// A stored replay takes priority over the profile's current game, and the replay's own
		// property becomes the profile's current game.
		if(profile.ReplaySession != null) {
			current = (GameSession)profile.ReplaySession;
			current.IsReplay = true;
			current.profile = profile;
			current.manager = this;
			current.Property.ToLastVersion().profile = profile;

            if (current.Property.ToLastVersion().Mode == GameMode.Career)
            {
                current.Property.ToLastVersion().SetupCareerAI();
            }

			if(string.IsNullOrEmpty(current.Viewer))
				current.Viewer = profile.Name;
			profile.LocalCurrentGame = current.Property;
			
			current.InitializeSaveMe();
		} else {
			current = new GameSession();
			current.property = gp;
			current.IsReplay = false;
			current.profile = profile;
			current.manager = this;
			current.Date = DateTime.UtcNow;
			current.MarketID = profile.MarketPlace.ID;
			current.Viewer = profile.Name;
			current.Attacker = profile.Name;
			
			
			GameObject GameLogicPrefab = (GameObject)Resources.Load("GameLogic", typeof(GameObject));
			// In multiplayer only the server spawns the prefab, through the network in group 9,
			// and `current.Logic` is not assigned in this branch.
			if(NetworkSystem.IsMultiplayer()) {
				if(Network.isServer) {
					Network.Instantiate(GameLogicPrefab, Vector3.zero, Quaternion.identity, 9);
				}
			} else {
				GameObject gogl = (GameObject)Instantiate(GameLogicPrefab);
				gogl.name = "GameLogic";
				current.Logic = gogl.GetComponent<PelriVio.GameLogic>();
			}
			
			if(testCareerMode) {
				// Integer division on the ConeNumber: for example 5 cones become 1, while a time
				// of 120 becomes 40.
				current.Property.ToLastVersion().Time /= 3;
				current.Property.ToLastVersion().ConeNumber /= 3;
			}
			
			current.InitializeSaveMe();
		}
	}
	
	// Use this for initialization
	void Start () {
		if(current == null) {
			InitializeGameSession();
		} else {
			// A session already exists here, so when more than one manager is present this one
			// points `instanse` at another and destroys its own object.
			GameSessionManager[] gogm = FindObjectsOfType(typeof(GameSessionManager)) as GameSessionManager[];
			if(gogm.Length > 1) {
				Debug.LogError("another game session manager is creaeted");
				foreach(GameSessionManager m in gogm) {
					if(m != this) {
						instanse = m;
						break;
					}
				}
				DestroyImmediate(gameObject, true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(current == null)
			return;
		
		if(current.IsReplay && current.replayPaused)
			return;
		// Scaled by the session speed: at 0.02 seconds per frame and speed 2, game time grows by
		// 0.04.
		current.GameTime += Time.deltaTime * current.GameTimeSpeed;
		if(current.IsReplay && currentAction < current.GameActionsCount) {
			while(currentAction < current.GameActionsCount) {
				GameAction action = current.GetAction(currentAction);
				float at = action.Time;
				// Actions are taken in stored order and stop at the first one not strictly earlier
				// than game time, so several can fire in one frame.
				if(at < current.GameTime) {
					try {
						bool defaultFirstTimeExecution = profile.FirstTimeExecution;
						// Each replayed action runs with `FirstTimeExecution` forced true, and the
						// profile's own value is put back afterwards.
						profile.FirstTimeExecution = true;
						action.Apply(ref current);
						profile.FirstTimeExecution = defaultFirstTimeExecution;
					} catch(System.Exception e) {
						Debug.LogException(e);
					}
					// The cursor advances even when the action threw, so a failing action is
					// logged once and skipped.
					currentAction++;
				} else {
					break;
				}
			}
		}
	}
	
	void OnLevelWasLoaded() {
	}
}
