/*
 * Builds a team selection panel by copying the teamDummy template under teams, tagging each copy
 * and its car checkboxes with index data, and reloading the teamsCamera grid. Start hides the
 * dummy page, wires the close Action to destroy the panel, builds the list and subscribes to the
 * profile's driver level event. OnDestroy removes that subscription unless the application is
 * quitting. onCarClicked spawns the MyCars prefab from Resources with a team index as its insert
 * slot.
 */
using UnityEngine;
using System.Collections.Generic;
using TelvabexGUI_NS;

public class TeamGui : MonoBehaviour {
    public GameObject dummyPage;
    public float pageOffset = 0.4f;
    /// <summary>
    /// Set by OnApplicationQuit so that OnDestroy skips touching the profile during shutdown.
    /// </summary>
    private bool ApplicationIsQuiting = false;

    private List<GameObject> gamesObj = new List<GameObject>();


    void Start ()
    {
        dummyPage.SetActive(false);
        
        Action close = utiles.findChildByName<Action>(gameObject,"close");
        close.Data = this;
        close.OnClicked += onClose;


        CreateTeamList();
        WizardManager.Current.Profile.OnDriverLevelChanged += onDriverLevelChanged;
    }

    void OnDestroy()
    {
        if(!ApplicationIsQuiting)
        {
            WizardManager.Current.Profile.OnDriverLevelChanged -= onDriverLevelChanged;
        }
    }

    void OnApplicationQuit()
    {
        ApplicationIsQuiting = true;
    }



    void onDriverLevelChanged(object data)
    {

    }

    public void onClose(Action self , object data)
    {
        // Destroying the panel immediately also runs OnDestroy, which drops the driver level
        // subscription.
        DestroyImmediate(gameObject,true);

    }

    public void CreateTeamList()
    {
        // Earlier copies are removed first, so calling CreateTeamList again does not stack
        // duplicates.
        foreach(GameObject i in gamesObj)
        {
            DestroyImmediate(i, true);
        }
        gamesObj.Clear();
        GameObject  dummy = utiles.findChildByName<Transform>(gameObject,"teamDummy").gameObject;
       
        Vector3 pos = dummy.transform.localPosition;
        Vector3 scl = dummy.transform.localScale;
        GameObject parent = utiles.findChildByName<Transform>(gameObject, "teams").gameObject;
        LorleMex.ProfileV0 source = WizardManager.Current.Profile;
        // The loop makes one entry, index 0, named team1 and placed at the dummy's own position;
        // pos.x would move 0.4 for each further entry.
        for (int i = 0; i < 1; i++)
        {
           
            GameObject temp = (GameObject)Instantiate(dummy);
            temp.name = "team" + (i + 1);
            temp.transform.parent = parent.transform;
            temp.transform.localPosition = pos;
            temp.transform.localScale = scl;
            pos.x += 0.4f;



            Action act = temp.GetComponent<Action>();
            act.Data = i;

            // A copy takes the dummy's active flag, which is false after the first build, so each
            // copy is activated explicitly.
            temp.SetActive(true);
            gamesObj.Add(temp);
            GameObject selected = utiles.findChildByName<Transform>(temp, "selected").gameObject;
            // Disabling the label, texture and collider on each child of selected shows the entry
            // as unselected and stops those children from receiving clicks.
            foreach(Transform child in selected.transform)
            {
                UILabel label = child.GetComponent<UILabel>();
                if (label)
                    label.enabled = false;
                UITextureDynamic texture = child.GetComponent<UITextureDynamic>();
                if (texture)
                    texture.enabled = false;
                BoxCollider collider = child.GetComponent<BoxCollider>();
                if (collider)
                    collider.enabled = false;
            }

            // Each playing car gets the checkbox named Checkbox1, Checkbox2 and so on, tagged with
            // (team, car); with three cars, team 0 gets (0,0), (0,1) and (0,2).
            for (int j = 0; j < source.PlayingCars.Count; j++)
            {
                Action action = utiles.findChildByName<Action>(temp, "Checkbox" + (j + 1));
                action.Data = new Vector2(i, j);
            }
        }

        UIGridSelected grid = utiles.findChildByName<UIGridSelected>(gameObject, "teamsCamera");
        grid.selectNearestOnStart = false;
        // Reload runs after all copies exist so the grid includes them, with selectNearestOnStart
        // already turned off.
        grid.Reload();
        // The template is hidden last, after its position and scale have been read for the copies.
        dummy.SetActive(false);
    }

    private void onDriverClicked(Action self , object data)
    {

    }

    private void onCarClicked(Action self , object data)
    {
        // data is taken as the team index and becomes the slot that the new MyCars object inserts
        // into.
        int team = (int)data;
        GameObject prefab = (GameObject)Resources.Load("MyCars", typeof(GameObject));
        GameObject cars = (GameObject)Instantiate(prefab);
        cars.name = "MyCars";
        MyCars mc = cars.GetComponent<MyCars>();
        mc.insertToSlot = team; 
    }
}
