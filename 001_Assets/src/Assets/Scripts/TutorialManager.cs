/*
 * Runs a numbered sequence of Tutorial steps that follows the profile's CompletedTutorial counter.
 * On each level load, OnLevelWasLoaded does one of four things: it destroys the manager once every
 * step is done, starts step 0 on a fresh profile, replays a step that was held back, or lets the
 * current step's execution type and scene list decide whether it runs now or goes through
 * LoadTutorial. executeTutorial starts a step only when the loaded scene's name is in that step's
 * ExecuteInScene list, and LevelLoad steps wait in the execute list until the next level load.
 * Outside final release, the close button skips the whole sequence: it marks every step complete,
 * tops up money and gems, gives a starter car and driver if the garage has none, and destroys the
 * manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
	
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Its OnClicked event is subscribed in OnEnable, and the button is hidden when
    /// Manager.FinalRelease is set.
    /// </summary>
    public Action closeButton;
    public Tutorial[] tutorials;
    /// <summary>
    /// Index of a step to jump to in Start. A value of -1, or any value outside 0..TotalTutorial-1,
    /// leaves the profile's progress alone.
    /// </summary>
    public int loadTutorial = -1;
    public bool ranFromLoginScene = true;

    /// <summary>
    /// Holds at most one step that is waiting for the next level load, because
    /// AddToExecuteOnLevelLoaded clears the list before adding and executeTutorial clears it after
    /// starting a step.
    /// </summary>
    private List<Tutorial> execute;
    public Camera tutorialCamera;

    void Awake()
    {
        // Created in Awake so the list already exists when LoadTutorial or OnLevelWasLoaded reads
        // it.
        execute = new List<Tutorial>();
    }

    public void OnEnable()
    {
        if (Manager.FinalRelease)
        {
            closeButton.gameObject.SetActive(false);
        }
        else
        {
            closeButton.OnClicked += onCloseTutorial;
        }
    }

    public void OnDisable()
    {
        // Sets the global time scale back to normal whenever the manager is disabled or destroyed,
        // so a changed time scale cannot outlive it.
        Time.timeScale = 1;
        closeButton.OnClicked -= onCloseTutorial;
    }

    public void HideCloseButton()
    {
        if (closeButton != null)
            closeButton.gameObject.SetActive(false);
    }

    public void ShowCloseButton()
    {
        if (Manager.FinalRelease)
            return;

        if (closeButton != null)
            closeButton.gameObject.SetActive(true);
    }

    public void Start()
    {
        // When a TelvabexSimulator is present, the manager removes its own object and does nothing
        // more.
        if (FindObjectOfType(typeof(TelvabexSimulator)))
        {
            DestroyObject(this.gameObject);
            return;
        }

        if (!WizardManager.HasCurrent)
            return;

        // Jump to a chosen step. That step is forced to run immediately in "MainmenuGarage", its
        // index goes to WizardExtender.ChangeTutorial with zero money and gems, and then whatever
        // CompletedTutorial now holds is loaded. ExecuteInScene must have at least one entry.
        if (loadTutorial >= 0 && loadTutorial < WizardManager.Current.Profile.TotalTutorial)
        {
            ranFromLoginScene = true;
            tutorials[loadTutorial].executeIn = Tutorial.ExecuttionType.Immediate;
            tutorials[loadTutorial].ExecuteInScene[0] = "MainmenuGarage";
            WizardExtender.ChangeTutorial(WizardManager.Current, loadTutorial, 0, 0);
            LoadTutorial((int)WizardManager.Current.Profile.CompletedTutorial);
        }
    }

    public void OnLevelWasLoaded()
    {
        // Splash, login and empty scenes never start or finish a tutorial step.
        if (Application.loadedLevelName == "SplashScene" ||
                Application.loadedLevelName == "LoginScene" ||
                Application.loadedLevelName == "EmptyScene")
            return;

        if (!WizardManager.HasCurrent)
            return;

        // Once the counter reaches the total, the manager restores normal time, sets the camera to
        // clear only depth, and destroys itself for good.
        if (WizardManager.Current.Profile.CompletedTutorial >= WizardManager.Current.Profile.TotalTutorial)
        {
            Time.timeScale = 1;
            tutorialCamera.clearFlags = CameraClearFlags.Depth;
            GameObject.DestroyImmediate(this.gameObject, true);
            return;
        }

        // With Depth clear flags, the tutorial camera draws over the scene cameras instead of
        // wiping their image.
        tutorialCamera.clearFlags = CameraClearFlags.Depth;

        if (WizardManager.Current.Profile.CompletedTutorial == 0)
        {
            executeTutorial(tutorials[0]);
        }
        else if (execute.Count > 0)
        {
            // A step held back by a LevelLoad request takes priority. Every step object is hidden
            // first, then the last queued step is run, which still passes the scene check.
            foreach (Tutorial t in tutorials) t.gameObject.SetActive(false);
            executeTutorial(execute[execute.Count - 1]);

        }
        else
        {
            // The progress counter is used as the step index and must be inside both the profile
            // total and the array. Example: counter 2, step 2 is LevelLoad and lists this scene,
            // so it runs now. If step 2 is Immediate or the scene is not listed, it goes through
            // LoadTutorial(2).
            int index = (int)WizardManager.Current.Profile.CompletedTutorial;
            if (index < WizardManager.Current.Profile.TotalTutorial && index < tutorials.Length)
            {
                bool found = false;

                foreach (string e in tutorials[index].ExecuteInScene)
                {
                    if (e == Application.loadedLevelName)
                    {
                        found = true;
                        break;
                    }
                }

                if (tutorials[index].executeIn == Tutorial.ExecuttionType.LevelLoad && found)
                {
                    executeTutorial(tutorials[index]);
                }
                else
                {
                    LoadTutorial(index);
                }

            }
        }


    }

    private void AddToExecuteOnLevelLoaded(Tutorial t)
    {
        execute.Clear();
        execute.Add(t);
    }

    private void onCloseTutorial(Action self, object data)
    {
        Time.timeScale = 1;

        // Tops the balance up to the tutorial amounts. Example: TutorialMoney 5000 and Money
        // 1200.7 give 5000 - 1200 = 3800, because the cast truncates. TutorialGems 10 with 4 gems
        // gives 6. Balances already at or above target get 0.
        double currentMoney = WizardManager.Current.Profile.Money;
        int currentGems = WizardManager.Current.Profile.Gems;
        double amountMoney = 0;
        int amountGems = 0;

        if (currentMoney < WizardManager.Instance.TutorialMoney)
        {
            amountMoney = WizardManager.Instance.TutorialMoney - (int)currentMoney;
        }

        if (currentGems < WizardManager.Instance.TutorialGems)
        {
            amountGems = WizardManager.Instance.TutorialGems - currentGems;
        }

        // Passing TotalTutorial as the new progress marks every step as finished, so later level
        // loads take the destroy path.
        WizardExtender.ChangeTutorial(WizardManager.Current, WizardManager.Current.Profile.TotalTutorial,
            amountMoney, amountGems);

        // The starter car and driver are granted only when the garage has none, so repeated skips
        // never add duplicates.
        if (WizardManager.Current.Profile.Garage.Cars.Count == 0)
        {
            addCar();
        }

        if (WizardManager.Current.Profile.Garage.Drivers.Count == 0)
        {
            addDriver();
        }

        tutorialCamera.clearFlags = CameraClearFlags.Depth;
        // The second argument of DestroyImmediate allows asset destruction. The manager is gone
        // after this, and no later code in this handler may touch it.
        GameObject.DestroyImmediate(this.gameObject, true);
    }

    /// <summary>
    /// Starts a step only when the current scene's name appears in its ExecuteInScene list.
    /// Otherwise nothing changes, and any queued step stays queued.
    /// </summary>
    private void executeTutorial(Tutorial t)
    {
        bool found = false;

        foreach (string e in t.ExecuteInScene)
        {
            if (e == Application.loadedLevelName)
            {
                found = true;
                break;
            }
        }

        if (found)
        {
            Debug.Log("***Starting Tutorial: " + WizardManager.Current.Profile.CompletedTutorial);
            t.gameObject.SetActive(true);
            t.Init();
            // Emptying the queue stops the next level load from replaying the step that just
            // started.
            execute.Clear();
        }
    }

    /// <summary>
    /// Hides every step object, then runs an Immediate step at once or queues a LevelLoad step. An
    /// index at or past the array length only hides the steps. The index must not be negative.
    /// </summary>
    public void LoadTutorial(int tutorialIndex)
    {
        foreach (Tutorial t in tutorials) t.gameObject.SetActive(false);

        if (tutorialIndex < tutorials.Length)
        {
            if (tutorials[tutorialIndex].executeIn == Tutorial.ExecuttionType.Immediate)
            {
                executeTutorial(tutorials[tutorialIndex]);
            }
            else if (tutorials[tutorialIndex].executeIn == Tutorial.ExecuttionType.LevelLoad)
            {
                AddToExecuteOnLevelLoaded(tutorials[tutorialIndex]);
            }
        }
    }

    /// <summary>
    /// Buys the "Sniper_1" market item with BuyItem(item, false), then records a driver delivery
    /// with zero values stamped with the current UTC time.
    /// </summary>
    private void addDriver()
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;

        LorleMex.ProfileV0.Market.Item item = profile.MarketPlace.GetItem("Sniper_1");
        WizardManager.Current.BuyItem(item, false);

        WizardExtender.Delivery(WizardManager.Current, LorleMex.V0_Delivery.ItemType.Driver, 0, 0, DateTime.UtcNow);
    }

    private void addCar()
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        // The primary car slot is set to 0 before the purchase and set again through
        // ChangePrimaryCar after the delivery is recorded.
        profile.Garage.PrimaryCar = 0;

        LorleMex.ProfileV0.Market.Item item = profile.MarketPlace.GetItem("FJCruiser");
        WizardManager.Current.BuyItem(item, false);

        WizardExtender.Delivery(WizardManager.Current, LorleMex.V0_Delivery.ItemType.Car, 0, 0, DateTime.UtcNow);
        WizardExtender.ChangePrimaryCar(WizardManager.Current, 0);
    }
}
