/*
 * Page tabs of a market list. The buttons come from Actions, or else from children named Page1,
 * Page2 and so on until a name is missing, and each carries its index as click data. A click marks
 * its page active and the others inactive, then sends OnPageSelection with the index up the
 * hierarchy; SetupPages shows only the first count buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageButtons : MonoBehaviour
{
    public List<Action> Actions = new List<Action>();

    int currentPage = 0;

    void Awake()
    {
        if (Actions.Count == 0)
        {
            // The search stops at the first missing name, so with Page1, Page2 and Page4 only two
            // buttons are found.
            for (int i = 1; ; i++)
            {
                Action page = utiles.findChildByName<Action>(gameObject, "Page" + i);
                if (page == null)
                    break;
                Actions.Add(page);
            }
        }

        for (int i = 0; i < Actions.Count; i++)
        {
            Actions[i].Data = i;
            Actions[i].OnClicked += onPageClicked;
        }
    }

    public void BuildPages(int count)
    {
        ResetPage();
        SetupPages(count);
    }

    public void SetupPages(int count)
    {
        for (int i = 0; i < Actions.Count; i++)
        {
            Actions[i].gameObject.SetActive(i < count);
        }
    }

    public void ResetPage()
    {
        currentPage = 0;
        selectPage(0);
    }

    void onPageClicked(Action self, object data)
    {
        currentPage = (int)data;
        selectPage(currentPage);
        gameObject.SendMessageUpwards("OnPageSelection", currentPage, SendMessageOptions.DontRequireReceiver);
    }

    void selectPage(int page)
    {
        for (int i = 0; i < Actions.Count; i++)
        {
            Actions[i].gameObject.SendMessage(i == page ? "Activate" : "DeActivate", SendMessageOptions.DontRequireReceiver);
        }
    }
}
