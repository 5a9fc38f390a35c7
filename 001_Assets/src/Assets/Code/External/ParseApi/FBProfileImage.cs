/*
 * Shows a Facebook profile picture on the attached UITexture, with the Avatar texture as a
 * fallback after logout. Start caches the UITexture and subscribes to the profile's login-change
 * event, and OnDestroy unsubscribes. Both LoadNow and login changes set PictureURL, then start
 * LoadPicture, which downloads the image and swaps in a new material.
 */
using System.Collections;
using UnityEngine;

public class FBProfileImage : MonoBehaviour
{

    public enum Type
    {
        Me,
        Friend,
    };
    public Type type = Type.Friend;

    private UITexture Image;

    private string PictureURL;

    public Texture2D Avatar;

    void Start()
    {
        Debug.Log("Start FBProfileImage");
        Image = GetComponent<UITexture>();
        // Removing a handler made with new System.Action(OnFBLogInChanged) in OnDestroy works
        // because delegates with the same target and method compare equal.
        WizardManager.Current.Profile.OnFacebookLogInStatusChanged += new System.Action(OnFBLogInChanged);
        if (this.type == Type.Me)
        {
            if (FB.IsLoggedIn)
            {
                LoadNow(FB.UserId);
                // An empty friends list is taken to mean the friends were never fetched in this
                // session.
                if (WizardManager.Current.Profile.FacebookFriends.Count == 0)
                {
                    Debug.Log("QX : Fb has cached and logged in, get friends now");
                    FacebookManager.Instance.GetFriends();
                }
            }
        }

    }

    public void LoadNow(string fbid)
    {
        Debug.Log("Starts loading profile pix : " + fbid);
        PictureURL = "http://graph.facebook.com/" + fbid + "/picture";
        // Coroutines cannot start on an inactive object, so the picture is simply not loaded then.
        if (gameObject.activeSelf)
            StartCoroutine("LoadPicture");
    }

    void OnDestroy()
    {
        if (!WizardManager.ApplicationIsQuiting)
        {
            WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= new System.Action(OnFBLogInChanged);
        }
    }

    public void OnFBLogInChanged()
    {
        if (FB.IsLoggedIn)
        {
            // Only a Me image follows the logged-in user; a logged-out state resets images of
            // every type.
            if (this.type != Type.Me)
                return;
            PictureURL = "http://graph.facebook.com/" + FB.UserId + "/picture";
            if (gameObject.activeSelf)
                StartCoroutine("LoadPicture");
        }
        else
        {
            Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = Avatar;
            Image.material = material;
        }
    }
    IEnumerator LoadPicture()
    {
        WWW loader = new WWW(PictureURL);
        yield return loader;
        // On a failed or empty download the previous material is left in place.
        if (loader.error == null && loader.texture != null)
        {
            Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = loader.texture;
            Image.material = material;
        }

    }
}
