/*
 * Drives a profile-editing panel where the player changes nickname, driver gender, country flag
 * and avatar. Init runs on every enable. It wires the button callbacks and copies the current
 * profile into the last* fields; after that, the click handlers only change those fields and the
 * selection highlights. On confirm, a changed gender, country or photo path is written straight to
 * WizardManager.Current. A changed nickname first goes through the UpdateMessage coroutine, which
 * asks a server whether the name is available, while Update abandons that request after a timeout.
 * The panel closes by deactivating its own GameObject.
 */
using System;
using System.Collections;
using static LorleMex.Wizard;
using LitJson;
using UnityEngine;

public class ProfileGui_EditProfile : MonoBehaviour
{
    /// <summary>
    /// Init runs on every enable rather than once, so reopening the panel reloads the profile and
    /// drops any unconfirmed choices.
    /// </summary>
    private void OnEnable()
    {
        this.Init();
    }

    private void Init()
    {
        this.closeButton = utiles.findChildByName<Action>(base.gameObject, "closeEditButton");
        this.closeButton.Data = this;
        // Unsubscribing before subscribing stops handlers from stacking up when Init runs again on
        // a later enable.
        this.closeButton.OnClicked -= this.onClose;
        this.closeButton.OnClicked += this.onClose;
        this.confirmButton = utiles.findChildByName<Action>(base.gameObject, "confirmButton");
        this.confirmButton.Data = this;
        this.confirmButton.OnClicked -= this.onConfirmClicked;
        this.confirmButton.OnClicked += this.onConfirmClicked;
        this.garageNameInput = utiles.findChildByName<UILabelDynamic>(base.gameObject, "garageNameInput");
        this.garageNameInput.TextKey = WizardManager.Current.Profile.NickName;
        // The last* fields hold the pending edits. They start equal to the profile, so confirm
        // only applies what the player actually changed.
        this.lastNickName = WizardManager.Current.Profile.NickName;
        this.lastGender = WizardManager.Current.Profile.Gender;
        this.lastCountry = WizardManager.Current.Profile.CountryCode;
        this.lastAvatar = WizardManager.Current.Profile.PhotoPath;
        this.driverImageButton = utiles.findChildByName<Action>(base.gameObject, "driverImage");
        if (this.driverImageButton)
        {
            this.driverImageButton.OnClicked -= this.onDriverClicked;
            this.driverImageButton.OnClicked += this.onDriverClicked;
        }
        // Draws the driver image and label for the starting gender.
        this.onDriverGenderChange();
        foreach (object obj in this.flagRoot)
        {
            Transform transform = (Transform)obj;
            Action component = transform.GetComponent<Action>();
            if (component)
            {
                // Each flag's Data is the country code looked up from its flag texture name, so
                // onFlagSelected receives a code rather than a file name.
                component.Data = this.getCountryCode(utiles.findChildByName<UITextureDynamic>(transform, "flagTex").File);
                component.OnClicked -= this.onFlagSelected;
                component.OnClicked += this.onFlagSelected;
            }
            // Every highlight starts off, so the panel opens with nothing marked, not even the
            // current country.
            utiles.enableChildrenByName(transform, false, new string[]
            {
                "selectTex"
            });
        }
        foreach (object obj2 in this.avatarRoot)
        {
            Transform transform2 = (Transform)obj2;
            Action component2 = transform2.GetComponent<Action>();
            if (component2)
            {
                // An avatar's Data is its texture file name, which becomes the PhotoPath if the
                // player confirms.
                component2.Data = utiles.findChildByName<UITextureDynamic>(transform2, "avatarTex").File;
                component2.OnClicked -= this.onAvatarSelected;
                component2.OnClicked += this.onAvatarSelected;
            }
            else
            {
                Debug.LogError("action is null for object " + transform2.gameObject.name);
            }
            utiles.enableChildrenByName(transform2, false, new string[]
            {
                "selectTex"
            });
        }
        // The avatar00 slot shows the profile photo, and its Data is set to "facebook" below
        // whichever branch runs.
        Action action = utiles.findChildByName<Action>(this.avatarRoot, "avatar00");
        UITextureDynamic uitextureDynamic = utiles.findChildByName<UITextureDynamic>(action.transform, "avatarTex");
        // With a photo texture, the UISprite is destroyed and the texture is set directly. Without
        // one, the UITexture is destroyed and a fixed atlas sprite is shown instead.
        if (WizardManager.Current.Profile.FacebookMe.photoTexture)
        {
            UISprite uisprite = uitextureDynamic.gameObject.GetComponent<UISprite>();
            if (uisprite != null)
            {
                UnityEngine.Object.DestroyImmediate(uisprite);
            }
            uitextureDynamic.enabled = false;
            uitextureDynamic.File = string.Empty;
            uitextureDynamic.atlasName = string.Empty;
            uitextureDynamic.SetTexture(WizardManager.Current.Profile.FacebookMe.photoTexture);
            uitextureDynamic.enabled = true;
        }
        else
        {
            UITexture uitexture = uitextureDynamic.gameObject.GetComponent<UITexture>();
            if (uitexture != null)
            {
                UnityEngine.Object.DestroyImmediate(uitexture);
            }
            uitextureDynamic.enabled = false;
            uitextureDynamic.File = "facebook";
            uitextureDynamic.atlasName = "telvabex_atlas1";
            uitextureDynamic.enabled = true;
        }
        action.Data = "facebook";
        action.OnClicked -= this.onAvatarSelected;
        action.OnClicked += this.onAvatarSelected;
        if (this.avatarRoot)
        {
            // The delays order these calls: table reposition and child reload at 0.25 s, then
            // first-item selection at 0.5 s.
            this.avatarRoot.GetComponent<UITable>().Invoke("Reposition", 0.25f);
            utiles.findChildByName<UIGridSelected>(this.avatarRoot.parent.gameObject, "camera").Invoke("ReloadSortedChilds", 0.25f);
            this.avatarRoot.GetComponent<GridScroll>().Invoke("SelectFirstItem", 0.5f);
        }
        if (this.flagRoot)
        {
            utiles.findChildByName<UIGridSelected>(this.flagRoot.parent.gameObject, "camera").Invoke("ReloadSortedChilds", 0.25f);
            this.flagRoot.GetComponent<GridScrollFlagClip>().Invoke("SelectFirstItem", 0.5f);
        }
    }

    private void unselectAllAvatars()
    {
        foreach (object obj in this.avatarRoot)
        {
            Transform transform = (Transform)obj;
            utiles.enableChildrenByName(transform, false, new string[]
            {
                "selectTex"
            });
        }
    }

    private void unselectAllFlags()
    {
        foreach (object obj in this.flagRoot)
        {
            Transform transform = (Transform)obj;
            utiles.enableChildrenByName(transform, false, new string[]
            {
                "selectTex"
            });
        }
    }

    /// <summary>
    /// Returns the Code of the first COUNTRY_INFOS entry whose Flag contains the given name as a
    /// substring, so a short name can match a longer flag. No match logs an error and returns
    /// "unknown", which then becomes that flag's Data.
    /// </summary>
    private string getCountryCode(string flag)
    {
        foreach (LorleMex.GameRules.CountryInfo countryInfo in LorleMex.GameRules.COUNTRY_INFOS)
        {
            if (countryInfo.Flag.Contains(flag))
            {
                return countryInfo.Code;
            }
        }
        Debug.LogError("can not find country for flag " + flag);
        return "unknown";
    }

    private void onClose(Action self, object data)
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gender, country and photo are applied immediately, each only if it differs from the profile.
    /// When the nickname is unchanged, the panel closes through closeButton.OnClick, which reaches
    /// onClose. When it is changed, the panel stays open, and only the coroutine's success path
    /// closes it.
    /// </summary>
    private void onConfirmClicked(Action self, object data)
    {
        if (this.lastGender != WizardManager.Current.Profile.Gender)
        {
            WizardManager.Current.SetGender(this.lastGender);
        }
        if (this.lastCountry != WizardManager.Current.Profile.CountryCode)
        {
            WizardManager.Current.SetCountry(this.lastCountry);
        }
        if (this.lastAvatar != WizardManager.Current.Profile.PhotoPath)
        {
            WizardManager.Current.SetPhotoPath(this.lastAvatar);
        }
        if (WizardManager.Current.Profile.NickName != this.garageNameInput.TextKey)
        {
            this.lastNickName = this.garageNameInput.TextKey;
            // Coroutines can only run on an active GameObject, so this is checked before starting
            // one.
            if (base.gameObject.activeSelf)
            {
                base.StartCoroutine(this.UpdateMessage(this.lastNickName));
            }
        }
        else
        {
            this.closeButton.OnClick();
        }
    }

    /// <summary>
    /// Any value other than "male" switches to "male", so an unexpected stored gender becomes
    /// "male" on the first tap.
    /// </summary>
    private void onDriverClicked(Action self, object data)
    {
        if (this.lastGender == "male")
        {
            this.lastGender = "female";
        }
        else
        {
            this.lastGender = "male";
        }
        this.onDriverGenderChange();
    }

    /// <summary>
    /// For example, "Female" gives the texture "Player_profile/female_profile" and the label
    /// "FEMALE" followed by the tap hint on a new line.
    /// </summary>
    private void onDriverGenderChange()
    {
        if (base.gameObject == null)
        {
            Debug.LogError("edit profile gameObject is null");
            return;
        }
        UITextureDynamic uitextureDynamic = utiles.findChildByName<UITextureDynamic>(base.gameObject, "driverImage");
        uitextureDynamic.File = "Player_profile/" + this.lastGender.ToLower() + "_profile";
        UILabelDynamic uilabelDynamic = utiles.findChildByName<UILabelDynamic>(base.gameObject, "driverName");
        uilabelDynamic.TextKey = this.lastGender.ToUpper() + "\n(tap to change)";
    }

    private void onChangeNameClicked(Action self, object data)
    {
        if (string.IsNullOrEmpty(this.garageNameInput.TextKey))
        {
            GuiManager.ShowOKMessage2("Alert!", "Please enter name", "ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
        }
    }

    private void onFlagSelected(Action self, object data)
    {
        // data is the country code that Init stored from getCountryCode.
        Debug.Log("Flag selected: " + (string)data);
        this.lastCountry = (string)data;
        this.unselectAllFlags();
        utiles.enableChildrenByName(self.transform, true, new string[]
        {
            "selectTex"
        });
    }

    private void onAvatarSelected(Action self, object data)
    {
        string text = (string)data;
        Debug.Log("Avatar selected: " + text);
        // Clearing every highlight before enabling this one keeps exactly one avatar marked.
        this.unselectAllAvatars();
        utiles.enableChildrenByName(self.transform, true, new string[]
        {
            "selectTex"
        });
        this.lastAvatar = text;
    }

    private void deleteMsg()
    {
        // Removes the "Please wait" popup by its object name. GameObject.Find returns only active
        // objects.
        GameObject gameObject = GameObject.Find("PopupMessage");
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void Update()
    {
        // The clock advances only in ConnectionSending or ConnectionRecieving. Idle, Timeout, Fail
        // and Success all stop it. Example: UpdateMessage sets timeout to 5 and elapsedTime to 0.
        // At 60 fps, about 300 frames reach 5 s; the state then becomes ConnectionTimeout, the
        // coroutine is stopped, the request is disposed and the popup removed.
        if (this.currentState != ProfileGui_EditProfile.ConnectionState.ConnectionIdle && this.currentState != ProfileGui_EditProfile.ConnectionState.ConnectionTimeout && this.currentState != ProfileGui_EditProfile.ConnectionState.ConnectionFail && this.currentState != ProfileGui_EditProfile.ConnectionState.ConnectionSuccess)
        {
            this.elapsedTime += Time.deltaTime;
            if (this.elapsedTime >= this.timeout)
            {
                Debug.Log("timeout");
                this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionTimeout;
                base.StopAllCoroutines();
                this.www.Dispose();
                this.www = null;
                this.deleteMsg();
            }
        }
    }

    /// <summary>
    /// Shows the wait popup, pauses one second, then posts the name as the "nickname" field to
    /// IsNickNameAvailable. Only an available reply changes the nickname and closes the panel.
    /// Every other outcome sets ConnectionFail and shows a failure dialog with the panel left open.
    /// </summary>
    private IEnumerator UpdateMessage(string name)
    {
        GuiManager.ShowMessage(base.gameObject, "Please wait");
        yield return new WaitForSeconds(1f);
        WWWForm form = new WWWForm();
        form.AddField("nickname", name);
        // The timeout and the elapsed reset are set together with the Sending state, which is what
        // makes Update start counting.
        this.timeout = 5f;
        this.elapsedTime = 0f;
        this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionSending;
        this.www = new WWW(Config.ProfileServerUrl + "/Api/IsNickNameAvailable", form);
        yield return this.www;
        if (this.www.isDone)
        {
            try
            {
                IsNickNameAvailableReply reply = null;
                // An empty body leaves reply null, which is reported as "No reply from server".
                if (!string.IsNullOrEmpty(this.www.text))
                {
                    reply = JsonMapper.ToObject<IsNickNameAvailableReply>(this.www.text);
                }
                if (reply == null)
                {
                    this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionFail;
                    this.deleteMsg();
                    GuiManager.ShowOKMessage(base.gameObject, "Failure", "Generic/dialogues/pr_manager", "No reply from server", "OK", string.Empty, string.Empty, string.Empty);
                    yield break;
                }
                // The server's message is shown on both the available and the unavailable outcome.
                if (reply.available)
                {
                    this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionSuccess;
                    WizardManager.Current.ChangeNickName(name);
                    this.deleteMsg();
                    GuiManager.ShowOKMessage(base.gameObject, "Success", "Generic/dialogues/pr_manager", reply.message, "OK", string.Empty, string.Empty, string.Empty);
                    this.closeButton.OnClick();
                    yield break;
                }
                this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionFail;
                this.deleteMsg();
                GuiManager.ShowOKMessage(base.gameObject, "Failure", "Generic/dialogues/pr_manager", reply.message, "OK", string.Empty, string.Empty, string.Empty);
                yield break;
            }
            catch (Exception err)
            {
                // JSON mapping errors land here, and their message is shown to the player.
                Debug.LogException(err);
                this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionFail;
                this.deleteMsg();
                GuiManager.ShowOKMessage(base.gameObject, "Failure", "Generic/dialogues/pr_manager", err.Message, "OK", string.Empty, string.Empty, string.Empty);
                yield break;
            }
        }
        // Reached when the request is not done after the yield; the request's error text is shown.
        this.currentState = ProfileGui_EditProfile.ConnectionState.ConnectionFail;
        this.deleteMsg();
        GuiManager.ShowOKMessage(base.gameObject, "Failure", "Generic/dialogues/pr_manager", this.www.error, "OK", string.Empty, string.Empty, string.Empty);
        yield break;
    }

    /// <summary>
    /// Each child is an avatar button holding an "avatarTex" and a "selectTex" highlight. The
    /// parent also needs a "camera" child with a UIGridSelected.
    /// </summary>
    public Transform avatarRoot;

    /// <summary>
    /// Each child holds a "flagTex" whose file name maps to a country, plus a "selectTex"
    /// highlight. The parent needs a "camera" child.
    /// </summary>
    public Transform flagRoot;

    private Action closeButton;

    private Action confirmButton;

    private UILabelDynamic garageNameInput;

    private Action leftAvatarButton;

    private Action rightAfatarButton;

    private Action leftFlagButton;

    private Action rightFlagButton;

    private Action driverImageButton;

    private string lastNickName;

    private string lastGender;

    private string lastCountry;

    private string lastAvatar;

    private float elapsedTime;

    /// <summary>
    /// Starts as ConnectionIdle, the enum's first member, so Update does nothing until a request
    /// begins.
    /// </summary>
    private ProfileGui_EditProfile.ConnectionState currentState;

    private WWW www;

    /// <summary>
    /// UpdateMessage replaces this 3 with 5 before Update compares against it.
    /// </summary>
    private float timeout = 3f;

    private enum ConnectionState
    {
        ConnectionIdle,

        ConnectionTimeout,

        ConnectionSuccess,

        ConnectionFail,

        ConnectionRecieving,

        ConnectionSending
    }
}
