/*
 * Drives the in-game pause menu: Start wires the quit, resume, settings and video buttons.
 * Enabling the menu shows pause-screen ads, sets FBUploadImage's pause flag and forces a garbage
 * collection; disabling clears the flag. OnQuit picks between a network disconnect, finishing the
 * session and loading the garage from the session's state. OnResume hides this menu and calls
 * GUIManager and RelayGUIInput in that order.
 */
using UnityEngine;
using PelriVio;

public class PauseMenu : MonoBehaviour
{
    public Action QuitButton;
    public Action ResumeButton;
	public Action SettingsButton;
	public Action WatchVideo;

    void Start()
    {
        QuitButton.OnClicked += this.OnQuit;
        ResumeButton.OnClicked += this.OnResume;
        SettingsButton.OnClicked += this.OnSettings;
		WatchVideo.OnClicked += this.HandleWatchVideoOnClicked;

		// With no video ad available the button gets a different icon and loses its collider, so
		// it no longer takes clicks.
		if (AdManager.isVideoAd() == false) {
			utiles.findChildByName<UITextureDynamic> (WatchVideo, ("icon")).File = "mechanic/upgrade_button04";
			WatchVideo.collider.enabled = false;
		}
    }
	
	void OnEnable()
    {
        AdManager.ShowPauseScreenAds();
        FBUploadImage.Instance.pause = true;
        System.GC.Collect();
    }

    void OnDisable()
    {
        FBUploadImage.Instance.pause = false;
    }

	void HandleWatchVideoOnClicked(Action self, System.Object data){

		AdManager.ShowVideoAd(LorleMex.V0_WatchVideoReward.VideoRewardType.Nos);
	}

    public void OnQuit(Action self, System.Object data)
    {
        // In multiplayer every case disconnects. In single player, a game not started, already
        // finished, or a replay clears the appointment and loads the garage; only a running game
        // is resumed first and then finished by the session.
        GameSession session = GameSessionManager.Current;
        if (session.GameStarted == false)
        {
            if (NetworkSystem.IsMultiplayer())
            {
                Network.Disconnect();
            }
            else
            {
                WizardManager.Current.Profile.CurrentAppointment = null;
                LoadingGui.Load(LoadingGui.Type.GarageLoading);
            }
        }
        else
        {
            if (session.GameFinished == false && session.IsReplay == false)
            {
                if (NetworkSystem.IsMultiplayer())
                {
                    Network.Disconnect();
                }
                else
                {
                    // let the UI resume game so we don't get timeScale bug.
                    OnResume(null, null);

                    session.FinishGame(true);
                }
            }
            else
            {
                if (NetworkSystem.IsMultiplayer())
                {
                    Network.Disconnect();
                }
                else
                {
                    WizardManager.Current.Profile.CurrentAppointment = null;
                    LoadingGui.Load(LoadingGui.Type.GarageLoading);
                }
            }
        }
    }
    void OnSettings(Action self, System.Object data)
    {
        // Exact float equality matches only when the returned aspect is the very same quotient,
        // e.g. 960/640 = 1.5.
        float aspect = UILayout.GetNearestAspect();
        string prefabName = "SettingsUI";
        if (aspect == 16.0f / 9.0f || aspect == 960.0f / 640.0f)
            prefabName = "SettingsUI_iphone";

        GameObject GameObj = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        GameObject gameObjInstant = (GameObject)Instantiate(GameObj);
        gameObjInstant.name = "SettingsUI";

        // Activated here in case the prefab was saved inactive.
        if (!gameObjInstant.activeSelf)
            gameObjInstant.SetActive(true);
    }

    public void OnResume(Action self, System.Object data)
    {
        // Deactivating this object runs OnDisable, which clears FBUploadImage's pause flag.
        this.gameObject.SetActive(false);

        // show UI
        GUIManager gui = GameObject.FindObjectOfType(typeof(GUIManager)) as GUIManager;
        gui.ShowHidePauseMenu();

        // resume GAME.
        RelayGUIInput relay = GameObject.FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
        relay.PauseGame();
    }
}
