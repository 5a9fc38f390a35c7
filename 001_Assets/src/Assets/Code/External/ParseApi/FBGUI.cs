/*
 * Runs a tabbed social panel with five tab objects. Start subscribes each tab button's OnClicked,
 * hides every tab, then calls OnClick on DefaultTab, or on InviteButton when DefaultTab is unset,
 * to pick the first tab; each handler shows its own tab and hides the other four. The drag camera
 * of a child FacebookInviteManager stays off until the tutorial button is dismissed, which stores
 * a PlayerPrefs flag so later opens skip it. Closing asks CheckFBRequests to reload from the
 * server, refreshes the top_menu_gui notification, re-enables camera rotation and destroys the
 * panel.
 */
using UnityEngine;

public class FBGUI : MonoBehaviour
{

    public Action Close;
    public Action InviteButton;
    public Action ChallengeButton;
    public Action GiftButton;
    public Action FriendsLogButton;
    public Action RecieveGiftButton;
    public GameObject InviteFriendsTab;
    public GameObject ChallengeFriendsTab;
    public GameObject GiftFriendsTab;
    public GameObject FriendsLogTab;
    public GameObject RecieveGiftsTab;
    public Action DefaultTab;
    public Action TutorialButton;
    FacebookInviteManager inviteManager;

    /// <summary>
    /// Handlers are attached before the OnClick call below, so any handler that call reaches is
    /// already subscribed.
    /// </summary>
    void Start()
    {
        Close.OnClicked += new Action.OnClickedHandler(HandleCloseOnClicked);
        InviteButton.OnClicked += new Action.OnClickedHandler(HandleInviteButtonOnClicked);
        ChallengeButton.OnClicked += new Action.OnClickedHandler(HandleChallengeButtonOnClicked);
        GiftButton.OnClicked += new Action.OnClickedHandler(HandleGiftButtonOnClicked);
        FriendsLogButton.OnClicked += new Action.OnClickedHandler(HandleFriendsLogButtonOnClicked);
        RecieveGiftButton.OnClicked += new Action.OnClickedHandler(HandleRecieveGiftButtonOnClicked);
        // Starting from all tabs off matters because the Gift and Invite handlers return early
        // when their tab is already active and would then leave other tabs visible.
        InviteFriendsTab.SetActive(false);
        GiftFriendsTab.SetActive(false);
        FriendsLogTab.SetActive(false);
        RecieveGiftsTab.SetActive(false);
        ChallengeFriendsTab.SetActive(false);

        if (DefaultTab != null)
            DefaultTab.OnClick();
        else
            InviteButton.OnClick();

        inviteManager = gameObject.GetComponentInChildren<FacebookInviteManager>();
        // The camera stays disabled while the tutorial is up; onTutorialsClicked turns it back on.
        inviteManager.DragCamera.camera.enabled = false;
        int isTutorialViewed = PlayerPrefs.GetInt("SocialTutorialsViewed", 0);
        // A stored 1 means the tutorial was seen, so it is dismissed at once through a direct call
        // and the click handler is never attached.
        if (isTutorialViewed == 1)
        {
            onTutorialsClicked(TutorialButton, null);
            return;
        }

        TutorialButton.OnClicked += new Action.OnClickedHandler(onTutorialsClicked);
    }

    /// <summary>
    /// Hides whichever Action it receives, which is TutorialButton in both callers, and sets the
    /// flag Start reads.
    /// </summary>
    void onTutorialsClicked(Action self, object data)
    {
        self.gameObject.SetActive(false);
        PlayerPrefs.SetInt("SocialTutorialsViewed", 1);
        inviteManager.DragCamera.camera.enabled = true;
    }

    void HandleChallengeButtonOnClicked(Action self, object data)
    {
        InviteFriendsTab.SetActive(false);
        ChallengeFriendsTab.SetActive(true);
        GiftFriendsTab.SetActive(false);
        FriendsLogTab.SetActive(false);
        RecieveGiftsTab.SetActive(false);
    }

    void HandleRecieveGiftButtonOnClicked(Action self, object data)
    {
        InviteFriendsTab.SetActive(false);
        ChallengeFriendsTab.SetActive(false);
        GiftFriendsTab.SetActive(false);
        FriendsLogTab.SetActive(false);
        RecieveGiftsTab.SetActive(true);
    }

    void HandleFriendsLogButtonOnClicked(Action self, object data)
    {
        InviteFriendsTab.SetActive(false);
        ChallengeFriendsTab.SetActive(false);
        GiftFriendsTab.SetActive(false);
        RecieveGiftsTab.SetActive(false);
        FriendsLogTab.SetActive(true);
    }

    void HandleGiftButtonOnClicked(Action self, object data)
    {
        // Repeat clicks on the open tab do nothing here, while the Challenge, FriendsLog and
        // RecieveGift handlers redo the switch every time.
        if (GiftFriendsTab.activeSelf) return;
        InviteFriendsTab.SetActive(false);
        ChallengeFriendsTab.SetActive(false);
        FriendsLogTab.SetActive(false);
        RecieveGiftsTab.SetActive(false);
        GiftFriendsTab.SetActive(true);
    }

    void HandleInviteButtonOnClicked(Action self, object data)
    {
        if (InviteFriendsTab.activeSelf) return;
        GiftFriendsTab.SetActive(false);
        ChallengeFriendsTab.SetActive(false);
        FriendsLogTab.SetActive(false);
        RecieveGiftsTab.SetActive(false);
        InviteFriendsTab.SetActive(true);
    }

    /// <summary>
    /// Public so CloseCurrent can call it with both arguments null, which this method never reads.
    /// </summary>
    public void HandleCloseOnClicked(Action self, object data)
    {
        CheckFBRequests checkRequests = FindObjectOfType(typeof(CheckFBRequests)) as CheckFBRequests;
        if (checkRequests != null)
        {
            checkRequests.StartCoroutine("LoadRequestsFromServer");
        }

        top_menu_gui gui = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (gui != null)
        {
            gui.UpdateFacebookInviteNotification();
        }

        if (TelvabexGUI.MainGui.cameraRotate)
        {
            TelvabexGUI.MainGui.cameraRotate.EnableAll(this);
        }
        // Destroying the whole object removes all tabs and handlers together.
        Destroy(gameObject);
    }

    /// <summary>
    /// Closes the first FBGUI that FindObjectOfType returns and does nothing when none is found.
    /// </summary>
    public static void CloseCurrent()
    {
        FBGUI gui = FindObjectOfType<FBGUI>();
        if (gui != null)
        {
            gui.HandleCloseOnClicked(null,null);
        }
    }

    void Update()
    {

    }
}
