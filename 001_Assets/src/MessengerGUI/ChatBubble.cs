/*
 * Fills one chat row with either a player chat message (Setup) or a support post (SetupSupport),
 * keeps its speaker icon in step with the profile's mute list, and hands clicks to the enclosing
 * ChatGui. Start subscribes to the user-info button and to the profile's OnMute event, and
 * OnDestroy removes the mute subscription again. Setup keeps a copy of the message in
 * MessageObject, which the mute handler and the user-info click read later. Both setup paths label
 * the message's age as "Now", minutes ago, clock time, or clock time plus date.
 */
using UnityEngine;
using LorleMex;
using static LorleMex.Wizard;
using System.Linq;

public class ChatBubble : MonoBehaviour {
                              public UITextureDynamic Image;
                              public UITextureDynamic LeagueImage;
                              public UILabel Name;
                              public UILabel Message;
                              public UILabel TimeLabel;
                              /// <summary>
                              /// Button that opens the user info panel for this row. It is hidden
                              /// for the player's own messages and for every support row.
                              /// </summary>
                              public Action UserInfo;

                              /// <summary>
                              /// Set only by Setup. It stays null for support rows, so
                              /// OnMuteChanged returns early for them.
                              /// </summary>
                              private MessageReply MessageObject;
                              /// <summary>
                              /// Becomes true only once Start has subscribed. This keeps OnDestroy
                              /// from unsubscribing on an object that was destroyed before Start
                              /// ran.
                              /// </summary>
                              private bool listenerInitialized = false;

                              void Start() {
                                     UserInfo.OnClicked += HandleUserInfoOnClicked;

                                     WizardManager.Current.Profile.OnMute += OnMuteChanged;

                                     listenerInitialized = true;
                              }

                              void OnDestroy() {
                                     // While the application is quitting, the profile event is
                                     // left alone rather than reached through
                                     // WizardManager.Current.
                                     if( listenerInitialized && !WizardManager.ApplicationIsQuiting ) {
                                            WizardManager.Current.Profile.OnMute -= OnMuteChanged;
                                     }
                              }

                              /// <summary>
                              /// Runs after any mute change, not just this sender's. It rechecks
                              /// the stored sender Name against MutedFriends and sets the icon to
                              /// match.
                              /// </summary>
                              void OnMuteChanged() {
                                     if( MessageObject == null ) {
                                            return;
                                     }
                                     if( WizardManager.Current.Profile.MutedFriends.Contains( MessageObject.Name ) ) {
                                            Image.File = "chat/speaker_disable";
                                     } else {
                                            Image.File = "chat/speaker";
                                     }
                              }
                              /// <summary>
                              /// Moves the parent's user info panel level with this row and fills
                              /// it from the stored message. Only y changes: the row's local y plus
                              /// its parent's local y, minus 0.1. For example, a row at 0.4 under a
                              /// list at -1.2 puts the panel at -0.9, keeping its own x and z.
                              /// </summary>
                              private void HandleUserInfoOnClicked(Action self, object data) {
                                     ChatGui chatGui = gameObject.GetComponentInParent<ChatGui>();

                                     chatGui.UserInfo.transform.localPosition = new Vector3(chatGui.UserInfo.transform.localPosition.x, transform.localPosition.y + transform.parent.localPosition.y - 0.1f, chatGui.UserInfo.transform.localPosition.z);
                                     chatGui.SetupUserInfo(MessageObject);
                              }

                              public void Setup(MessageReply ms) {

                                     // Copies the fields one by one. League is not copied; it is
                                     // used only below to pick the icon.
                                     MessageObject = new MessageReply() {
                                            FacebookID = ms.FacebookID,
                                            ID = ms.ID,
                                            Message = ms.Message,
                                            Name = ms.Name,
                                            Nickname = ms.Nickname,
                                            Time = ms.Time,
                                            ClanID = ms.ClanID
                                     };

                                     Name.text = ms.Nickname;
                                     Message.text = ms.Message;

                                     Image.gameObject.SetActive(true);
                                     // Resets the icon to the unmuted default first, so the mute
                                     // check further down only has to override it.
                                     Image.File = "chat/speaker";


                                     GameRules.Leauge league = LorleMex.GameRules.GetLeagueByID(ms.League);

                                     // The league is looked up before this check. A missing
                                     // LeagueImage is only logged, and the rest of the row is
                                     // still filled.
                                     if (LeagueImage == null) {
                                            Debug.LogError("League Image is null");
                                     }
                                     else {
                                            LeagueImage.gameObject.SetActive(true);
                                            LeagueImage.File = league.Icon;

                                     }

                                     ProfileV0 profile = WizardManager.Current.Profile;
                                     
                                     // For the player's own message, the nickname is replaced by
                                     // the name from GetMyFacebookName.
                                     if( profile.Name.Equals(ms.Name)) {
                                            Name.text = profile.GetMyFacebookName();
                                     }

                                     if( profile.MutedFriends.Contains( ms.Name ) ) {
                                            Image.File = "chat/speaker_disable";
                                     }

                                     System.DateTime date = System.DateTime.UtcNow;

                                     // The age is UtcNow minus ms.Time, so Time is treated as UTC;
                                     // it is converted to local time only for display. Examples:
                                     // 26 h old gives time and date; 3 h 20 m gives local time
                                     // only; 1 m 40 s gives "1 min ago"; 45 s gives "Now". A time
                                     // in the future gives negative parts and falls through to
                                     // "Now".
                                     var time = date.Subtract(ms.Time);
                                     if (time.Days > 0) {
                                            TimeLabel.text = ms.Time.ToLocalTime().ToShortTimeString() + ", " + ms.Time.ToLocalTime().ToShortDateString();
                                     } else if (time.Hours > 0) {
                                            TimeLabel.text = ms.Time.ToLocalTime().ToShortTimeString();
                                     } else if (time.Minutes > 0) {
                                            if (time.Minutes > 1) {
                                                   TimeLabel.text = time.Minutes.ToString() + " mins ago";
                                            }
                                            else {
                                                   TimeLabel.text = time.Minutes.ToString() + " min ago";
                                            }
                                     } else {
                                            TimeLabel.text = "Now";
                                     }

                                     // Hides the user info button on the player's own messages.
                                     if (ms.Name.CompareTo(profile.Name) == 0) {
                                            UserInfo.gameObject.SetActive(false);
                                     }
                              }

                              /// <summary>
                              /// An empty or null AnsweredBy marks the player's own post. That
                              /// shows "You", the player's league icon and profile photo. Otherwise
                              /// the responder's name and the support icon are shown. MessageObject
                              /// is not set here.
                              /// </summary>
                              public void SetupSupport(PostReply ms) {

                                     Image.gameObject.SetActive(true);
                                     // The league icon is hidden first and shown again only on the
                                     // player's-own-post branch. This way responder rows never
                                     // show a league.
                                     if (LeagueImage != null) {
                                            LeagueImage.gameObject.SetActive(false);
                                     }


                                     if (string.IsNullOrEmpty(ms.AnsweredBy)) {
                                            Name.text = "You";

                                            GameRules.Leauge league = LorleMex.GameRules.GetLeagueByID(WizardManager.Current.Profile.League);

                                            if (LeagueImage != null) {
                                                   LeagueImage.File = league.Icon;
                                                   LeagueImage.gameObject.SetActive(true);
                                            }

                                            WizardManager.Current.Profile.SetPhotoTo(Image);
                                     }
                                     else {
                                            Name.text = ms.AnsweredBy;
                                            Image.File = "chat/support";
                                     }
                                     Message.text = ms.Message;

                                     System.DateTime date = System.DateTime.UtcNow;

                                     var time = date.Subtract(ms.Time);
                                     // Same age rules as in Setup. For example, 2 m 5 s old shows
                                     // "2 mins ago".
                                     if (time.Days > 0) {
                                            TimeLabel.text = ms.Time.ToLocalTime().ToShortTimeString() + ", " + ms.Time.ToLocalTime().ToShortDateString();
                                     }
                                     else if (time.Hours > 0) {
                                            TimeLabel.text = ms.Time.ToLocalTime().ToShortTimeString();
                                     }
                                     else if (time.Minutes > 0) {
                                            if (time.Minutes > 1) {
                                                   TimeLabel.text = time.Minutes.ToString() + " mins ago";
                                            }
                                            else {
                                                   TimeLabel.text = time.Minutes.ToString() + " min ago";
                                            }

                                     }
                                     else {
                                            TimeLabel.text = "Now";
                                     }

                                     // Support rows never offer the user info panel.
                                     UserInfo.gameObject.SetActive(false);
                              }

                              /// <summary>
                              /// Pressing the row closes the parent ChatGui's user info panel if it
                              /// is open. It also calls DisableGUI on the main GUI's cameraRotate
                              /// when that is set.
                              /// </summary>
                              private void OnPress() {
                                     ChatGui chatGui = gameObject.GetComponentInParent<ChatGui>();

                                     if(chatGui.UserInfo.activeSelf) {
                                            chatGui.UserInfo.SetActive(false);
                                     }

                                     if(TelvabexGUI.MainGui.cameraRotate) {
                                            TelvabexGUI.MainGui.cameraRotate.DisableGUI();
                                     }
                              }
                              void Update() {

                              }

}
