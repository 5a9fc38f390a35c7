/*
 * Loads Facebook profile pictures as textures, with an optional cache keyed by the request URL;
 * the coroutine reports through the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBUtil
{
    /// <summary>
    /// Keys include width, height and type, so one user at two sizes takes two entries; this class
    /// never removes any.
    /// </summary>
    public static Dictionary<string, Texture2D> cashedImages = new Dictionary<string, Texture2D>();

    static string GetPictureURL(string facebookID, int? width, int? height, string type)
    {
        string url = "http://graph.facebook.com/" + facebookID + "/picture?redirect=true";
        if (width != null)
            url += "&width=" + width.ToString();
        if (height != null)
            url += "&height=" + height.ToString();
        if (type != null)
            url += "&type=" + type;
        return url;
    }

    public static IEnumerator GetPictureTexture(string facebookID, int? width, int? height, string type, bool useCache, System.Action<Texture2D> callback)
    {
        string url = GetPictureURL(facebookID, width, height, type);

        Texture2D texture;
        // A cache hit calls back at once and skips the login check.
        if (useCache && cashedImages.TryGetValue(url, out texture))
        {
            callback(texture);
            yield break;
        }

        // the pictures of Facebook friends come with the player's Facebook session
        if (!FB.IsLoggedIn)
            yield break;

        WWW www = new WWW(url);
        yield return www;

        // On failure the callback is never called, so callers get no signal.
        if (www.error != null || www.texture == null)
        {
            Debug.Log("Can not load picture of " + facebookID + " : " + www.error);
            yield break;
        }

        texture = www.texture;
        if (useCache)
            cashedImages[url] = texture;

        callback(texture);
    }
}
