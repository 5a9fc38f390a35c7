// Stand-in of the Facebook SDK for Unity (5.x/6.x API: FB, FBResult): never logged in; every call answers with an error
// result, on the next frame, as the SDK answers after its round trip.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}

public class FBResult
{
    readonly string m_Text;
    readonly string m_Error;

    internal FBResult(string text, string error)
    {
        m_Text = text;
        m_Error = error;
    }

    public string Text { get { return m_Text; } }

    public string Error { get { return m_Error; } }
}

public static class FB
{
    const string NotLoggedIn = "not logged in";

    /// <summary>
    /// Always false here, even after Login; in the SDK it turns true once a login succeeds.
    /// </summary>
    public static bool IsLoggedIn { get { return false; } }

    public static string UserId { get { return ""; } }

    public static void Init(Facebook.InitDelegate onInitComplete)
    {
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void Login(string scope, Facebook.FacebookDelegate callback)
    {
        Answer(callback);
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
    {
        Answer(callback);
    }

    public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
    {
        Answer(callback);
    }

    /// <summary>
    /// No request is sent: whatever the query, method or form, the callback gets the same
    /// not-logged-in error, where the SDK sends the query to the Graph API.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, WWWForm formData = null)
    {
        Answer(callback);
    }

    static void Answer(Facebook.FacebookDelegate callback)
    {
        if (callback != null)
        {
            FacebookAnswers.Later(() => callback(new FBResult("{\"error\":{\"message\":\"" + NotLoggedIn + "\",\"error_code\":190}}", NotLoggedIn)));
        }
    }
}

/// <summary>The SDK's own object that hands its answers to the game in a later frame.</summary>
class FacebookAnswers : MonoBehaviour
{
    static FacebookAnswers s_Instance;
    readonly List<System.Action> m_Pending = new List<System.Action>();

    internal static void Later(System.Action answer)
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("FacebookAnswers");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<FacebookAnswers>();
        }
        s_Instance.m_Pending.Add(answer);
    }

    void Update()
    {
        System.Action[] answers = m_Pending.ToArray();
        m_Pending.Clear();
        foreach (System.Action answer in answers) answer();
    }
}
