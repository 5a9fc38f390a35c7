/*
 * Runs an info panel with two tabs. Start wires the close button and both tab buttons to their
 * handlers, then opens the about tab by default. At most one tab page exists at a time, tracked in
 * currentPage. Each tab handler destroys the previous page before it loads and instantiates its
 * own prefab from Resources. Closing destroys the current page and then the panel itself.
 */
using UnityEngine;
using System;

public class InfoGui : MonoBehaviour 
{
    /// <summary>
    /// The tab page shown now. Instantiate without a parent makes it a root object, so it is not
    /// destroyed along with the panel and must be destroyed explicitly when the tab changes or the
    /// panel closes.
    /// </summary>
    public GameObject currentPage = null;
    private Action AboutTabBtn = null;
    private Action leaugesTabBtn = null;

    void Start()
    {
        Action closeButton = utiles.findChildByName<Action>(gameObject, "close");
        closeButton.Data = this;
        closeButton.OnClicked += onClose;

        AboutTabBtn = utiles.findChildByName<Action>(gameObject, "AboutTabButton");
        AboutTabBtn.Data = this;
        AboutTabBtn.OnClicked += onAboutTabClick;

        leaugesTabBtn = utiles.findChildByName<Action>(gameObject, "LeaugesTabButton");
        leaugesTabBtn.Data = this;
        leaugesTabBtn.OnClicked += onLeaugesTabClick;

        // The handler ignores its sender and data, so calling it with nulls opens the about tab
        // just as a click would.
        onAboutTabClick(null, null);
    }

    /// <summary>
    /// Lets other code close the panel the same way the close button does.
    /// </summary>
    public void DoClose()
    {
        onClose(null, null);
    }

    void onClose(Action self, object data)
    {
        if (currentPage)
        {
            DestroyImmediate(currentPage, true);
        }

        // The current page goes first because it is not a child of this object and would otherwise
        // outlive the panel.
        DestroyImmediate(gameObject, true);
    }

    void onAboutTabClick(Action self, object data)
    {
        if (currentPage)
        {
            DestroyImmediate(currentPage, true);
        }

        currentPage = Instantiate(Resources.Load("InfoAboutTabPage")) as GameObject;
    }

    void onLeaugesTabClick(Action self, object data)
    {
        if (currentPage)
        {
            DestroyImmediate(currentPage, true);
        }

        currentPage = Instantiate(Resources.Load("ProfileLeaugesTabPage")) as GameObject;

    }
}
