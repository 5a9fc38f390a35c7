/*
 * Plays the loaded scene's intro camera animation, then starts the game countdown. Start finds the
 * scene's LevelInfo, plays its clip and schedules countAfterTime for the clip length divided by
 * the session's time speed. Meanwhile Update keeps the clip's playback speed equal to that time
 * speed. A missing entry, the simulator or the skip button restart the coroutine with zero delay.
 * countAfterTime then calls CancelIntrol and, outside replays, starts GameLogic.Count(4).
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelInfo
{
    public string Scene;
    public AnimationClip IntroCameraAnimation;
}
public class CameraSetup : MonoBehaviour
{
    public Action skipButton;
    public UITextureDynamic fade;
    public LevelInfo[] levelsInfo;
    private LevelInfo current;
    void Start()
    {

        PelriVio.GameSession session = GameSessionManager.Current;
        LorleMex.GamePropertyV0 property = session.Property.ToLastVersion();

        current = GetScene(Application.loadedLevelName);
        if (current == null)
        {
            Debug.LogError("Can not find info of " + Application.loadedLevelName);
            StartCoroutine("countAfterTime", 0);
        }
        else
        {
            animation.clip = current.IntroCameraAnimation;
            animation.Play();
            // A 6-second clip at GameTimeSpeed 2 ends the intro after 3 seconds, matching the
            // speed Update sets.
            StartCoroutine("countAfterTime", animation.clip.length / session.GameTimeSpeed);
        }

        if (WizardManager.SimulatorWizard)
        {
            // The coroutine was started by name, so stopping it by the same name lets it restart
            // with zero delay.
            StopCoroutine("countAfterTime");
            StartCoroutine("countAfterTime", 0);
            return;
        }

        if (session.IsReplay || property.Mode == LorleMex.GameMode.Tutorial)
        {
            skipButton.gameObject.SetActive(false);
        }
        else
        {
            skipButton.OnClicked += onSkipIntro;
        }

    }
    private void onSkipIntro(Action self, object data)
    {
        StopCoroutine("countAfterTime");
        StartCoroutine("countAfterTime", 0);

    }
    public IEnumerator countAfterTime(float time)
    {

        yield return new WaitForSeconds(time);
       
        CancelIntrol();

        //start the game
        PelriVio.GameLogic logic = FindObjectOfType(typeof(PelriVio.GameLogic)) as PelriVio.GameLogic;
        PelriVio.GameSession session = GameSessionManager.Current;
        if (logic)
        {
            if (session.IsReplay)
            {
                Debug.LogError("gameLogic is created only in no replay game ");
            }
            else
            {
                logic.StartCoroutine(logic.Count(4));
            }
        }

    }
    void Update()
    {
        // current stays null when no LevelInfo matched the scene, leaving no clip to scale.
        if (current == null)
            return;
        PelriVio.GameSession session = GameSessionManager.Current;
        if (session == null)
        {
            return;
        }
        animation[current.IntroCameraAnimation.name].speed = session.GameTimeSpeed;

    }
    public void CancelIntrol()
    {
        animation.Stop();
        fade.gameObject.SetActive(false);
        skipButton.gameObject.SetActive(false);
        // Disabling the component stops Update from touching the stopped animation.
        this.enabled = false;
    }
    LevelInfo GetScene(string scene)
    {
        // The first entry whose Scene matches wins; later duplicates are ignored.
        for (int i = 0; i < levelsInfo.Length; i++)
        {
            if (levelsInfo[i].Scene == scene)
            {
                return levelsInfo[i];
            }
        }
        return null;
    }
}
