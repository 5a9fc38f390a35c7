/*
 * Hooks four child buttons, each found by name under this object, so that a click on any of them
 * opens a fixed external web page through Application.OpenURL.
 */
using UnityEngine;

public class InfoGui_AboutTab : MonoBehaviour
{
    Action facebookBtn = null;
    Action twitterBtn = null;
    Action youtubeBtn = null;
    Action istogramBtn = null;

    void Start()
    {
        facebookBtn = utiles.findChildByName<Action>(gameObject, "FacebookButton");
        // The handlers ignore their sender and data arguments, so the Data set on the other
        // buttons is not read by these delegates.
        facebookBtn.OnClicked += delegate(Action self, object d) { Application.OpenURL("http://facebook.com"); };

        twitterBtn = utiles.findChildByName<Action>(gameObject, "TwitterButton");
        twitterBtn.Data = this;
        twitterBtn.OnClicked += delegate(Action self, object d) { Application.OpenURL("http://twitter.com"); };

        youtubeBtn = utiles.findChildByName<Action>(gameObject, "YoutubeButton");
        youtubeBtn.Data = this;
        youtubeBtn.OnClicked += delegate(Action self, object d) { Application.OpenURL("http://youtube.com"); };

        istogramBtn = utiles.findChildByName<Action>(gameObject, "IstogramButton");
        istogramBtn.Data = this;
        istogramBtn.OnClicked += delegate(Action self, object d) { Application.OpenURL("http://instagram.com"); };
    }
}
