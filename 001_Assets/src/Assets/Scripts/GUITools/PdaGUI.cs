/*
 * Drives a PDA-style panel whose tabs are an inbox, achievements, battle logs and a more-games
 * view, each opened by a button Action. Show finds any unassigned buttons by child name, rebinds
 * every click handler, hides the lower part of the top menu and reopens the last used tab, or the
 * inbox on first use. Each tab handler hides the other tabs before showing its own, so only one is
 * visible at a time. Badge counts for achievements and unseen defence battles are refreshed on
 * Show and whenever the profile's gems change. Hide, the close button and OnDestroy all tear the
 * panel down and restore the top menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

 //-----------------------------------------------------

 /// <summary>
 /// PDA Player gui functions
 /// </summary>

public class PdaGUI : MonoBehaviour
{
    //buttons controllers
    public Action inboxButton ;
    public Action acheivementButton ;
    public Action logsButton ;
    public Action newsLog ;

    public GameObject loadingObject;

    /// <summary>
    /// Holds the battle log panel instance created by onLogsClicked, so the close button can
    /// destroy it.
    /// </summary>
    battleLogsGui _battleLogsGui;
    /// <summary>
    /// Cached by Show. It stays null if Show was never called, which is why Hide and onCloseClicked
    /// check it.
    /// </summary>
    top_menu_gui topGui ;

    public UITable AchievmentTable;
    public Camera AchievmentDragabbleCamera;
    public UIDraggableCamera InboxDragabbleCamera;
    public Inbox InboxTab;
    public UIAnchor MoreGamesTab;
    public Action MoreGamesAction;    

    /// <summary>
    /// The tab button to reopen on the next Show. It is set by each tab handler and replayed
    /// through OnClick.
    /// </summary>
    private Action lastClickedAction;

    #region Unity-Callbacks
    // Use this for initialization
    void Awake() { loadingObject.SetActive(false); }

    void Start() { }


    #endregion
    
    public void Show()
    {
		// Buttons left unassigned in the inspector are found by child name on first Show and kept
		// for later calls.
		if(inboxButton == null){
            inboxButton = utiles.findChildByName<Action>(gameObject, "Inbox");
        }

        if(acheivementButton == null){
            acheivementButton = utiles.findChildByName<Action>(gameObject, "AchievementsButton");
        }

        if(logsButton == null){
            logsButton = utiles.findChildByName<Action>(gameObject, "BattlelogButton");
        }

        if(newsLog == null){
            newsLog = utiles.findChildByName<Action>(gameObject, "MoreGames");
        }

        Action closeButton = utiles.findChildByName<Action>(gameObject, "closeButton");

        // Handlers are removed before being added so that repeated Show calls never attach a
        // handler twice.
        WizardManager.Current.Profile.OnGemsChanged -= UpdateAchievementNotification;
        inboxButton.OnClicked -= HandleInboxButtonOnClicked;
        acheivementButton.OnClicked -= onAcheivmentClicked;
        logsButton.OnClicked -= onLogsClicked;
        newsLog.OnClicked -= onNewsClicked;
        closeButton.OnClicked -= onCloseClicked;
        MoreGamesAction.OnClicked -= onMoreGamesButtonClicked;

        WizardManager.Current.Profile.OnGemsChanged += UpdateAchievementNotification;
        inboxButton.OnClicked += HandleInboxButtonOnClicked;
        acheivementButton.OnClicked += onAcheivmentClicked;
        logsButton.OnClicked += onLogsClicked;
        newsLog.OnClicked += onNewsClicked;
        closeButton.OnClicked += onCloseClicked;
        MoreGamesAction.OnClicked += onMoreGamesButtonClicked;

        topGui = FindObjectOfType(typeof (top_menu_gui)) as top_menu_gui;
        topGui.HideLowerPart();

        if(lastClickedAction == null){
            lastClickedAction = inboxButton;
        }

        // The panel is activated before the last tab is replayed, because onAcheivmentClicked only
        // fills the list while the object is active.
        gameObject.SetActive(true);

        lastClickedAction.OnClick();
        UpdateAchievementNotification();
        UpdateBattleNotificationCount();
    }

    public GameObject AchievementNotificationObject;

    public void UpdateAchievementNotification()
    {
        // The badge is hidden first and shown only when the count is positive, so a count of zero
        // or less leaves it hidden.
        if(AchievementNotificationObject != null)
            AchievementNotificationObject.SetActive(false);

        var topGUI = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if(topGUI == null)
            return;

        int count = topGUI.checkAchievementNotification();
        if (count > 0)
        {
            AchievementNotificationObject.SetActive(true);
            utiles.findChildByName<UILabel>(AchievementNotificationObject, "notificationLabel").text = count.ToString();
        }
    }

    public GameObject BattleNotificationObject;

    public void UpdateBattleNotificationCount()
    {
        if(BattleNotificationObject != null)
            BattleNotificationObject.SetActive(false);

        var topGUI = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if(topGUI == null)
            return;

        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        // Unseen battles are the defence battle total minus the count already noted. For example,
        // 7 battles with 4 noted shows "3", while 4 and 4 leaves the badge hidden.
        var count = profile.GetDefenceBattleCount() - profile.BattleLogsNotificationsCount;
        if (count > 0)
        {
            BattleNotificationObject.SetActive(true);
            utiles.findChildByName<UILabel>(BattleNotificationObject, "notificationLabel").text = count.ToString();
        }
    }
    
//----------------------------------------------------------
//----------------------------------------------------------

    public void Hide()
    {
        // Hides every tab and clears any message before the top menu's lower part is restored and
        // the panel is deactivated.
        loadingObject.SetActive(false);
        GuiManager.DestroyMessage();
        hideEvents();
        hideAchievment();
        hideLogs();
        hideNews();
        hideInbox();
        
        if(topGui != null)
            topGui.ShowLowerPart();

        gameObject.SetActive(false);
    }

	private void onMoreGamesButtonClicked(Action self, object data)
    {
        AdManager.ShowMoreGames();
    }

    private void HandleInboxButtonOnClicked(Action self, object data)
    {
        hideEvents();
        hideLogs();
        hideNews();
        hideAchievment();

        InboxTab.gameObject.SetActive(true);

        // The inbox's button becomes the tab to restore before the inbox content is loaded.
        lastClickedAction = self;
        InboxTab.Load();            
    }
    
    public void onCloseClicked (Action self, object data){
        if(_battleLogsGui != null ){
            Destroy(_battleLogsGui.gameObject);
        }

        if(topGui != null){
            // Resets the top menu's PDA badge to zero and brings back its lower part. The camera
            // rotation is then re-enabled with this panel as the argument.
            topGui.updatePDANotifications(0);
            topGui.ShowLowerPart();
        }

        if (TelvabexGUI.MainGui.cameraRotate != null) TelvabexGUI.MainGui.cameraRotate.EnableAll(this);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Orders achievements so that ready ones come first, where ready means the count has reached
    /// the target and the reward is unclaimed. Remaining ties are ordered by progress ratio,
    /// highest first. For example, with 5 of 5 done and unclaimed, an achievement sorts ahead of a
    /// 9 of 10 one.
    /// </summary>
    static System.Comparison<LorleMex.Achievement> achievementComparison = delegate(LorleMex.Achievement p1, LorleMex.Achievement p2) {
        float progression1 = (float)(p1.Count / p1.CountToDo);
        float progression2 = (float)(p2.Count / p2.CountToDo);
        
        bool ready1 = p1.Count >= p1.CountToDo && p1.Claimed == false;
        bool ready2 = p2.Count >= p2.CountToDo && p2.Claimed == false;

        if(ready1 && !ready2)
            return -1;
        
        if(ready2 && !ready1)
            return 1;
        
        return progression2.CompareTo(progression1);
    };

    private void onAcheivmentClicked(Action self, object data)
    {
        lastClickedAction = self;

        hideEvents();
        hideLogs();
        hideNews();
        hideInbox();
        
        if (gameObject.activeSelf)
        {
            var achievements = WizardManager.Current.Profile.Achievements.achievements;
            List<LorleMex.Achievement> trimmedAchievements = new List<LorleMex.Achievement>();
            
            for(int i = 0; i < achievements.Count; i++)
            {
                // Achievements with a Gold value of zero are left out of the list.
                if(achievements[i].Gold == 0)
                    continue;

                trimmedAchievements.Add(achievements[i]);
            }

            #region Sorting
            //sorting achievments            
            trimmedAchievements.Sort(achievementComparison);
            #endregion
            #region Setting achievements in Gui
            UIDraggableRoot itemsRoot = utiles.findChildByName<UIDraggableRoot>(gameObject, "offset");
			// Hands the sorted list to the draggable root under the "offset" child, and the
			// achievements camera is then turned on to display it.
			itemsRoot.Items = trimmedAchievements;
            #endregion

            //activate gui

            AchievmentDragabbleCamera.gameObject.camera.enabled = true;
        }
    }

    private void onLogsClicked(Action self, object data){
        // A battle log panel is created only when none exists in the scene. Clicking again while
        // one is open does nothing, not even a change of the remembered tab.
        _battleLogsGui = FindObjectOfType(typeof(battleLogsGui)) as battleLogsGui;
        if(_battleLogsGui == null ){
            
            lastClickedAction = self;
            
            hideEvents();
            hideAchievment();
            hideNews();
            hideInbox();
            
            // Loads the "battleLogsGui" prefab from Resources and renames the new instance so that
            // it matches the prefab name.
            GameObject b = (GameObject)Resources.Load("battleLogsGui", typeof(GameObject));	
            GameObject ba = (GameObject)Instantiate(b);
            ba.name = "battleLogsGui";
            _battleLogsGui = ba.GetComponent<battleLogsGui>();
        }
    }

    private void onNewsClicked(Action self, object data){
        lastClickedAction = self;
        
        hideEvents();
        hideAchievment();
        hideLogs();
        hideInbox();

        MoreGamesTab.gameObject.SetActive(true);
        // Opening the news tab also triggers the more-games action, which calls
        // AdManager.ShowMoreGames through its handler.
        MoreGamesAction.OnClick();
    }

    #region Hiding Work
    void hideEvents(){}
    
    void hideInbox(){
        InboxTab.gameObject.SetActive(false);
    }
    
    void hideAchievment()
    {
        loadingObject.SetActive(false);
        GuiManager.DestroyMessage();
        
        AchievmentDragabbleCamera.gameObject.camera.enabled = false;
        // Stops, by its name string, any coroutine started as "LoadItems" on this component.
        StopCoroutine("LoadItems");
    }
    
    void hideLogs(){
        battleLogsGui blogs = FindObjectOfType(typeof(battleLogsGui)) as battleLogsGui;
        if(blogs != null){            
            // Uses immediate destruction, so a later FindObjectOfType in the same frame no longer
            // finds the panel.
            DestroyImmediate(blogs.gameObject , true);
        }
    }
    
    void hideNews(){
        MoreGamesTab.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Running Hide on destroy restores the top menu even when the panel is removed without being
    /// closed.
    /// </summary>
    void OnDestroy() { Hide(); }

    IEnumerator LoadItems()
    {
        // Ends at once without yielding a value.
        yield break ; 
    }
}
