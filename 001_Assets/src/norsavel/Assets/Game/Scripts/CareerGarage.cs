/*
 * Drives one career garage tile. FillInfo shows star progress, or hides the progress widgets when
 * the garage is restricted. It hooks the Facebook badge to the hood leaderboard and starts a
 * coroutine that cycles friend photos every two seconds. It compares the profile's last opened
 * hood and garage with this garage's first game to decide whether to play an unlock animation.
 * That unlock can run here directly or begin as a travel clip on the previous garage, after which
 * onTravelAnimationDone starts UnlockGarage01 on next.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CareerGarage : MonoBehaviour
{
    public UIDragCamera draggableCamera;
	public UISlider progress;
	public UILabel progress_label;
	public UILabel starLabel;
	public UITextureDynamic location_active;
	public UILabel hood_name;
	public UITextureDynamic avatar;
	public UITextureDynamic locked;
	public UITextureDynamic facebookBack;
	public UITextureDynamic facebookPhoto;
	public UILabel facebookOrder;

    // unlock animation
    public GameObject travelObject;
    public UITextureDynamic RingGlow;
    public UITextureDynamic RingGlow2;
    public UITextureDynamic UnlockGlow;
    // ---------------

    public HoodLeaderboardGui hoodLeaderBoard;
    public LorleMex.GarageOpponentV0 g;
    /// <summary>
    /// Index of the friend that updateFacebook shows next; it wraps to 0 once it reaches the sorted
    /// list's count.
    /// </summary>
    int currentFacebookShow = 0;

    public AudioClip unlockSound;

    public Transform center;

    public CareerGarage previous;
    public CareerGarage next;

    public int CareerIndex;
    public int IndexInHood;
    public TelvabexGuiObj gui;

	void Start()
	{
		// The badge stays hidden until updateFacebook finds at least one friend.
		facebookBack.gameObject.SetActive(false);
		facebookPhoto.gameObject.SetActive(false);
		facebookOrder.gameObject.SetActive(false);
	}

	public void FillInfo()
    {
        if (g == null)
        {
            Debug.LogError("g is null"); 
            return;
        }
        // Later steps read g.Games[0], so an empty list must stop here.
        if (g.Games == null || g.Games.Count == 0)
        {
            Debug.LogError("g.Games is null"); return; 
        }

        string txt = string.Empty;
        // A restricted garage hides the slider and the star label's parent instead of showing a
        // star count.
        bool isRestricted = g.IsRestricted(out txt);
        if (isRestricted)
        {
            if (progress.gameObject.activeSelf)
                progress.gameObject.SetActive(false);
            if (starLabel!= null)
            {
                if (starLabel.transform.parent.gameObject.activeSelf)
                    starLabel.transform.parent.gameObject.SetActive(false);
            }

        }
        else
        {
            // Each game is worth up to three stars, so five games show, for example, "7 / 15".
            starLabel.text = g.GetStars() + " / " + (g.Games.Count * 3);
        }


        facebookBack.GetComponent<Action>().OnClicked += facebookClicked;
        StartCoroutine(updateFacebook());

        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        // When the last opened garage is this one, the first unlock clip plays directly.
        if (profile.LastOpenedArea == g.Games[0].Hood && profile.LastOpenedGarage == g.Games[0].Garage)
        {

            animation.Play("UnlockGarage01");
        }

        // Unrestricted career garages that come right after the last opened garage run the full
        // unlock sequence.
        if (g.Type == LorleMex.GameMode.Career && !g.IsRestricted(out txt) && profile.LastOpenedArea == getPrevHood(g) && profile.LastOpenedGarage == getPrevGarage(g))
        {
            playUnlockAnimation();
        }

       
    }

    /// <summary>
    /// Garage 0 continues from the previous hood, so hood 2 garage 0 gives hood 1, and hood 0
    /// garage 0 gives -1.
    /// </summary>
    int getPrevHood(LorleMex.GarageOpponentV0 g)
    {
        int garage = g.Games[0].Garage;
        int hood = g.Games[0].Hood;

        if (garage == 0)
            return hood - 1;
        return hood;
    }
    /// <summary>
    /// For garage 0 in hood 2 this returns the last garage index of hood 1; for the very first
    /// garage it returns -1.
    /// </summary>
    int getPrevGarage(LorleMex.GarageOpponentV0 g)
    {
        int garage = g.Games[0].Garage;
        int hood = g.Games[0].Hood;

        if (garage > 0)
            return garage - 1;

        if (hood <= 0)
            return -1;

        LorleMex.Garages garages = WizardManager.Current.Profile.Areas[hood - 1].Garages;
        return garages.Count - 1;
    }
    /// <summary>
    /// Steps back one game, crossing into the previous garage's last game when this garage is at
    /// game 0; it returns -1 when there is nothing before.
    /// </summary>
    int getPrefGame(LorleMex.GarageOpponentV0 g)
    {
        if (g.CurrentGame > 0)
            return g.CurrentGame - 1;

        int hood = getPrevHood(g);
        if (hood < 0)
            return -1;

        int garage = getPrevGarage(g);
        if (garage < 0)
            return -1;

        return WizardManager.Current.Profile.Areas[hood].Garages[garage].Games.Count - 1;

    }
    public void stopUnlockAnimation()
    {
        animation.Stop();
        RingGlow.enabled = false;
        RingGlow2.enabled = false;
    }
    /// <summary>
    /// Without a previous garage the unlock plays here with sound. Otherwise the previous garage's
    /// name must be two space-separated words ending in a number, such as "X 3", which selects clip
    /// "GarageTravel_3" at half speed.
    /// </summary>
    void playUnlockAnimation()
    {
        if (previous == null)
        {
            animation.Play("UnlockGarage01");
            Manager.PlayOneShotSound(unlockSound);
        }
        else
        {
            previous.travelObject.SetActive(true);
            string[] names = previous.transform.name.Split(' ');
            if (names.Length != 2)
            {
                Debug.LogError("str problem"); return;
            }
            int id = -1;
            if (!int.TryParse(names[1], out id))
            {
                Debug.LogError("id problem");
            }
            if (previous.animation["GarageTravel_" + id] != null)
            {
                previous.animation["GarageTravel_" + id].speed = 0.5f;
                RingGlow.enabled = false;
                RingGlow2.enabled = false;
                previous.animation.Stop();
                previous.animation.Play("GarageTravel_" + id);
            }

        }

    }
    /// <summary>
    /// Ends the travel step by clearing this garage's glows and travel object, then starts the
    /// unlock clip on next.
    /// </summary>
    void onTravelAnimationDone() // from prefious animation
    {
        stopUnlockAnimation();
        if (next)
        {
            next.animation.Stop();
            next.animation.Play("UnlockGarage01");
        }
        Manager.PlayOneShotSound(unlockSound);
        travelObject.SetActive(false);

    }
    void facebookClicked(Action self, object data)
    {
        LorleMex.GamePropertyV0 property = g.Games[0];
        hoodLeaderBoard.Show(HoodLeaderboardGui.Type.Garage, property.Garage);
    }
    IEnumerator updateFacebook()
    {
        while (true)
        {
            LorleMex.ProfileV0 profile = WizardManager.Current.Profile;

            // The list is re-read every tick, so friends added later appear without a restart.
            List<LorleMex.FacebookFriend> sorted = profile.GetSortedByGaragePerformance(gui.guiHood, IndexInHood);

            if (sorted.Count == 0) // no facebook friend or not yet show
            {
                if (facebookBack.gameObject.activeSelf)
                {
                    facebookBack.gameObject.SetActive(false);
                    facebookPhoto.gameObject.SetActive(false);
                    facebookOrder.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!facebookBack.gameObject.activeSelf)
                {
                    facebookBack.gameObject.SetActive(true);
                    facebookPhoto.gameObject.SetActive(true);
                    facebookOrder.gameObject.SetActive(true);
                }

                // With three friends the badge shows 1, 2, 3 and then returns to 1; the label is
                // one-based.
                if (currentFacebookShow >= sorted.Count)
                    currentFacebookShow = 0;

                LorleMex.FacebookFriend friend = sorted[currentFacebookShow];
                friend.SetPhotoTo(facebookPhoto);

                facebookOrder.text = (currentFacebookShow + 1).ToString();

                currentFacebookShow++;
            }
            yield return new WaitForSeconds(2);
        }
    }
    void firstAnimationStarted()
    {
        UnlockGlow.enabled = true;
    }
    /// <summary>
    /// Hands over from the first clip to UnlockGarage02 with the ring glows lit;
    /// stopUnlockAnimation turns those glows off again.
    /// </summary>
    void firstAnimationDone()
    {
        UnlockGlow.enabled = false;
        RingGlow.enabled = true;
        RingGlow2.enabled = true;
        animation.Stop();
        animation.Play("UnlockGarage02");
    }
    void secondAnimationDone()
    {

    }
}
