/*
 * Plays its clips one after another, one per click of the Action on the same object, and wraps
 * back to the first clip after the last.
 */
using UnityEngine;

public class MechanicsSound : MonoBehaviour
{
    public AudioClip[] sounds;
    int currentSound = 0;
    // Use this for initialization
    void Start ()
    {
        Action act = GetComponent<Action>();

        if (act)
        {
            act.OnClicked += onClicked;         
        }
    }

    void onClicked(Action sender, object data)
    {
        doSound();
    }

    void doSound()
    {
        if (sounds == null || sounds.Length == 0 || sounds[currentSound] == null)
            return;
        Manager.PlayOneShotSound(sounds[currentSound]);
        currentSound++;
        // With three clips the index runs 0, 1, 2, then back to 0.
        if (currentSound >= sounds.Length)
            currentSound = 0;
    }


}
