/*
 * Runs a tutorial as a sequence of GameObjects shown one at a time, using currentIndex to track
 * the active step. Each step is activated and sent an "Init" message. Init sets the camera clear
 * flags, resets the index and, unless waitForMessage is set, shows the first step. When NextEvent
 * runs past the last step, a coroutine resumes time, tops up resources based on the profile's
 * CompletedTutorial stage, calls IncreaseTutorial, and asks the TutorialManager three parents up
 * to load the tutorial for the new stage.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
    public enum ResultCondition {
        Win,
        Loose,
        Draw
    };

    public CameraClearFlags clearFlag = CameraClearFlags.Nothing;

    public ResultCondition resultOutcome;

    public GameObject[] tutorialObjects;
    public string[] ExecuteInScene;

    /// <summary>
    /// -1 means no step is shown yet, so the first NextEvent call moves to index 0.
    /// </summary>
    int currentIndex = -1;

    public enum ExecuttionType {
        None,
        Immediate,
        LevelLoad
    }

    public ExecuttionType executeIn = ExecuttionType.Immediate;
    public bool waitForMessage = false;


    public void Init() {
        TutorialManager tm = (TutorialManager)FindObjectOfType(typeof(TutorialManager));

        if (tm)
        {
            tm.tutorialCamera.clearFlags = clearFlag;

            if (clearFlag == CameraClearFlags.SolidColor || clearFlag == CameraClearFlags.SolidColor)
            {
                tm.tutorialCamera.backgroundColor = Color.black;
            }
        }

        currentIndex = -1;

        // With waitForMessage set, the first step appears only when something else calls
        // NextEvent.
        if (waitForMessage == false) {
            NextEvent();
        }
    }

    private void PauseTime() {
        Time.timeScale = 0;
    }

    private void ResumeTime() {
        Time.timeScale = 1;
    }

    public void NextEvent() {
        // Every step is hidden first, so at most one step is active after this call.
        foreach (GameObject go in tutorialObjects) {
            go.SetActive(false);
        }

        // With 3 objects, calls show indices 0, 1 and 2 in turn, and a fourth call finishes the
        // tutorial.
        if (currentIndex < tutorialObjects.Length - 1) {
            currentIndex++;
            tutorialObjects[currentIndex].SetActive( true );
            tutorialObjects[currentIndex].SendMessage("Init", SendMessageOptions.DontRequireReceiver);
        }
        else {
            FinishTutorial();
        }
    }

    public void FinishTutorial() {
        StartCoroutine(  _FinishTutorial() );
    }

    public IEnumerator _FinishTutorial() {
        yield return new WaitForEndOfFrame();

        // Restores the time scale to 1, so play continues even if it was paused.
        ResumeTime();

        foreach (GameObject go in tutorialObjects) {
            go.SetActive(false);
        }

        double currentMoney = WizardManager.Current.Profile.Money;
        int currentGems = WizardManager.Current.Profile.Gems;
        double currentNitro = WizardManager.Current.Profile.Nitro;
        double addMoneyAmount = 0;
        int addGemsAmount = 0;
        double addNitroAmount = 0;

        if (WizardManager.Current.Profile.CompletedTutorial == 1)
        {
            GameSessionManager.Current.rlInput.ShowControls = GameSessionManager.Current.MainPlayer.MainCar.EnableControl;
            GameSessionManager.Current.inGameGui.showNOS();
            if (currentMoney < WizardManager.Instance.TutorialMoney)
            {
                // Money is cast to int before subtracting, so its fraction is dropped: 300.7
                // against 500 adds 200.
                addMoneyAmount = WizardManager.Instance.TutorialMoney - (int)currentMoney;
            }
            if (currentGems < WizardManager.Instance.TutorialGems)
            {
                addGemsAmount = WizardManager.Instance.TutorialGems - currentGems;
            }
        }
        if(WizardManager.Current.Profile.CompletedTutorial == 2)
        {
            if (currentNitro < 100)
            {
                // Nitro is topped up to 100: 40 adds 60.
                addNitroAmount = 100 - currentNitro;
            }
        }

        WizardManager.Current.IncreaseTutorial(1, addMoneyAmount, addGemsAmount, addNitroAmount);

        // CompletedTutorial is read here after IncreaseTutorial, but the checks above read it
        // before that call.
        if (WizardManager.Current.Profile.CompletedTutorial == 2 && WizardManager.Current.Profile.Garage.Drivers.Count == 0)
        {
            var newItem = WizardManager.Current.Profile.MarketPlace.GetItem("Sniper_1");
            WizardManager.Current.BuyItem(newItem, false);
            WizardManager.Current.Delivery(LorleMex.V0_Delivery.ItemType.Driver, 0, 0, System.DateTime.UtcNow);
        }

        // If the hierarchy changes and no TutorialManager sits three parents up, tm is null and
        // the next line throws.
        TutorialManager tm = transform.parent.parent.parent.gameObject.GetComponent<TutorialManager>();

        tm.LoadTutorial((int)WizardManager.Current.Profile.CompletedTutorial);
    }
}
