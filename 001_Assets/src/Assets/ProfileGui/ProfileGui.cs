/*
 * Drives a tabbed profile window. Awake looks up the close button, the tab buttons and the content
 * panels among this object's children by name, and hooks each button it finds to a handler. Each
 * tab handler destroys any open currentPage, hides the other panels and shows its own, so after a
 * switch at most one tracked panel is active. The settings tab hands off to TelvabexGUI.MainGui
 * instead. Closing hides every panel, removes the MyCars and MyDrivers objects, deactivates this
 * window and re-enables camera rotation. OpenTab and ViewClan let other code jump to the leagues
 * tab or load a clan into the clans tab.
 */
using UnityEngine;

public class ProfileGui:MonoBehaviour {

	/// <summary>
	/// Whatever object is stored here is destroyed with DestroyImmediate on close and on every tab
	/// switch that shows a panel.
	/// </summary>
	public GameObject currentPage ;

	public Action profileTabBtn ;

	public Action teamsTabBtn ;

	public Action leaguesTabBtn ;

	public Action clansTabBtn ;
	
	public Action settingsTabBtn ;
	
	public Action topplayerTabBtn;
	
	/// <summary>
	/// Panels are looked up by name in Awake and every handler null-checks them, so a missing panel
	/// is skipped rather than shown or hidden.
	/// </summary>
	private Transform profilePanel ;

	private Transform topplayerPanel;
	
	private Transform facebookPanel;
	
	private Transform teamsPanel ; 
	
	private Transform clansPanel ;
	
	private Transform leaguesPanel ;
	

	private void Awake() {
		// Unlike the tab buttons, the close button is not null-checked, so a child named
		// closeButton is required here.
		Action closeBtn = utiles.findChildByName<Action>(gameObject, "closeButton");
		closeBtn.Data = this;
		// Removing the handler before adding it keeps it attached only once, even if this wiring
		// runs again for the same button.
		closeBtn.OnClicked -= onClose;
		closeBtn.OnClicked += onClose;
		// Each tab button gets Data set to this window and its own click handler; a button that is
		// not found stays null and is simply not wired.
		profileTabBtn = utiles.findChildByName<Action>(gameObject, "0ProfileButton");
		if(profileTabBtn != null) {
			profileTabBtn.Data = this;
			profileTabBtn.OnClicked -= onProfileTabClick;
			profileTabBtn.OnClicked += onProfileTabClick;
		}
		profilePanel = utiles.findChildByName<Transform>(gameObject, "AnchorCenterProfile");
		
		
		teamsTabBtn = utiles.findChildByName<Action>(gameObject, "1TeamsButton");
		if(teamsTabBtn != null) {
			teamsTabBtn.Data = this;
			teamsTabBtn.OnClicked -= onTeamsTabClick;
			teamsTabBtn.OnClicked += onTeamsTabClick;
		}
		teamsPanel = utiles.findChildByName<Transform>(gameObject, "AnchorCenterTeams");
		
		leaguesTabBtn = utiles.findChildByName<Action>(gameObject, "2LeaguesButton");
		if(leaguesTabBtn != null) {
			leaguesTabBtn.Data = this;
			leaguesTabBtn.OnClicked -= onLeaguesTabClick;
			leaguesTabBtn.OnClicked += onLeaguesTabClick;
		}
		leaguesPanel = utiles.findChildByName<Transform>(gameObject, "AnchorCenterLeagues");
		
		
		clansTabBtn = utiles.findChildByName<Action>(gameObject, "3ClansButton");
		if(clansTabBtn != null) {
			clansTabBtn.Data = this;
			clansTabBtn.OnClicked -= onClansTabClick;
			clansTabBtn.OnClicked += onClansTabClick;
		}
		clansPanel = utiles.findChildByName<Transform>(gameObject, "AnchorCenterClans");
		
		// The settings button has no panel of its own; its click is forwarded to the main GUI.
		settingsTabBtn = utiles.findChildByName<Action>(gameObject, "3SettingsButton");
		if(settingsTabBtn != null) {
			settingsTabBtn.Data = this;
			settingsTabBtn.OnClicked -= onSettingsTabClick;
			settingsTabBtn.OnClicked += onSettingsTabClick;
		}
		
		topplayerTabBtn = utiles.findChildByName<Action>(gameObject, "4TopPlayerButton");
		if(topplayerTabBtn != null) {
			topplayerTabBtn.Data = this;
			topplayerTabBtn.OnClicked -= onTopPlayerTabClick;
			topplayerTabBtn.OnClicked += onTopPlayerTabClick;
		}
		
			
		topplayerPanel = utiles.findChildByName<Transform>(gameObject, "AnchorCenterTopPlayer");
	}

	private void OnEnable() {
	
	}
	
	private void OnDisable() {
		
	}

	public void DoClose () {
		// The check uses Unity's object equality, so after DestroyImmediate the onClose call below
		// sees currentPage as gone and does not destroy it a second time.
		if(currentPage) DestroyImmediate(currentPage,true);
		onClose(null, null);
	}

	public void OpenTab (string tabName) {
		// Only the name LeagueTab is recognised; any other string does nothing.
		if(tabName == "LeagueTab") {
			// DontRequireReceiver lets any component on the button react to Activate without an
			// error when none does, before OnClick fires the button's click.
			leaguesTabBtn.gameObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			leaguesTabBtn.OnClick();
		}
	}
	
	public void ViewClan (int clanID) {
		// Loading is delegated to the ProfileGui_ClanTab found under the clans panel; this call
		// does not itself switch to the clans tab.
		ProfileGui_ClanTab clansTab = clansPanel.GetComponentInChildren<ProfileGui_ClanTab>();
		clansTab.LoadClan(clanID);
	}
	

	
	private void onClose(Action self, object data) {
		if(currentPage) DestroyImmediate(currentPage,true);
		if(profilePanel != null) {
			profilePanel.gameObject.SetActive(false);
		}
		
		if(topplayerPanel != null) {
			topplayerPanel.gameObject.SetActive(false);
		}
		
		if(facebookPanel != null)
			facebookPanel.gameObject.SetActive(false);
		
		if(teamsPanel != null) {
			teamsPanel.gameObject.SetActive(false);
		}
		
		if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(false);
		}
		
		if(clansPanel != null) {
			clansPanel.gameObject.SetActive(false);
		}
		
		// GameObject.Find searches by name across the whole scene, so these objects are removed
		// wherever they were created; Destroy takes effect at the end of the frame.
		GameObject myCars = GameObject.Find("MyCars");
		if(myCars) Destroy(myCars);
		
		GameObject myDrivers = GameObject.Find("MyDrivers");
		if(myDrivers) Destroy(myDrivers);
		
		// The window is deactivated first, then camera rotation is handed back through EnableAll
		// with this window as the argument.
		gameObject.SetActive(false);
		if(TelvabexGUI.MainGui.cameraRotate!=null)
		TelvabexGUI.MainGui.cameraRotate.EnableAll(this);
	}

	private void onProfileTabClick(Action self, object data) {
	// Every tab handler follows the same order: drop the current page, hide every other panel,
	// then show this tab's panel last.
	if(currentPage) DestroyImmediate(currentPage,true);
	
	if(teamsPanel != null) {
			teamsPanel.gameObject.SetActive(false);
	}
		
	if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(false);
	}
		
	if(clansPanel != null) {
		clansPanel.gameObject.SetActive(false);
	}

	if(topplayerPanel != null) {
		topplayerPanel.gameObject.SetActive(false);
	}

	if(facebookPanel != null) {
		facebookPanel.gameObject.SetActive(false);
	}
	if(profilePanel != null) {
		profilePanel.gameObject.SetActive(true);
	}


	
	}

	private void onTeamsTabClick(Action self, object data) {
		if(currentPage) DestroyImmediate(currentPage,true);
		
		if(profilePanel != null) {
			profilePanel.gameObject.SetActive(false);
		}

		if(topplayerPanel != null) {
			topplayerPanel.gameObject.SetActive(false);
		}
	
		if(facebookPanel != null) {
			facebookPanel.gameObject.SetActive(false);
		}

		if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(false);
		}
		
		if(clansPanel != null) {
			clansPanel.gameObject.SetActive(false);
		}

		if(teamsPanel != null) {
			 teamsPanel.gameObject.SetActive(true);
			
		}
		
	}

	private void onLeaguesTabClick(Action self, object data) {
		if(currentPage) DestroyImmediate(currentPage,true);
		if(profilePanel != null) {
			profilePanel.gameObject.SetActive(false);
		}

		if(topplayerPanel != null) {
			topplayerPanel.gameObject.SetActive(false);
		}
		
		if(facebookPanel != null)
			facebookPanel.gameObject.SetActive(false);

		if(teamsPanel != null) {
			teamsPanel.gameObject.SetActive(false);
		}
		if(clansPanel != null) {
			clansPanel.gameObject.SetActive(false);
		}

		if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(true);

		}
	}
	
	public void onClansTabClick(Action self, object data) {
		if(currentPage) DestroyImmediate(currentPage,true);
		if(profilePanel != null) {
			profilePanel.gameObject.SetActive(false);
		}

		if(topplayerPanel != null) {
			topplayerPanel.gameObject.SetActive(false);
		}
		
		if(facebookPanel != null)
			facebookPanel.gameObject.SetActive(false);
		
		if(teamsPanel != null) {
			teamsPanel.gameObject.SetActive(false);
		}
		
		if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(false);
		}

		if(clansPanel != null) {
			clansPanel.gameObject.SetActive(true);
			
		}
	}
	
	public void onSettingsTabClick(Action self, object data) {
		// Unlike the other tabs, this leaves the current page and the panels as they are.
		TelvabexGUI.MainGui.onSettingsClicked(null, null);
	}
	
	private void onTopPlayerTabClick(Action self, object data) {
		if(currentPage) DestroyImmediate(currentPage,true);
		
		if(teamsPanel != null) {
			teamsPanel.gameObject.SetActive(false);
		}
		
		if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(false);
		}
		
		if(clansPanel != null) {
			clansPanel.gameObject.SetActive(false);
		}
		
		if(profilePanel != null) {
			profilePanel.gameObject.SetActive(false);
		}
		
		if(facebookPanel != null) {
			facebookPanel.gameObject.SetActive(false);
		}
			
		if(topplayerPanel != null) {
			topplayerPanel.gameObject.SetActive(true);
		}
		
	}
	
	private void onFacebookTabClick(Action self, object data) {
		if(currentPage) DestroyImmediate(currentPage,true);
		
		if(teamsPanel != null) {
			teamsPanel.gameObject.SetActive(false);
		}
		
		if(leaguesPanel != null) {
			leaguesPanel.gameObject.SetActive(false);
		}
		
		if(clansPanel != null) {
			clansPanel.gameObject.SetActive(false);
		}
		
		if(profilePanel != null) {
			profilePanel.gameObject.SetActive(false);
		}
		
		if(topplayerPanel != null) {
			topplayerPanel.gameObject.SetActive(false);
		}
			
		if(facebookPanel != null) {
			facebookPanel.gameObject.SetActive(true);
		}
		
	}

}
