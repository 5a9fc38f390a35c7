/*
 * Plays a voice clip when the attached Action is clicked. The male or female clip set is chosen
 * from the category of the driver in the player's primary car. Clips in the chosen set play in
 * turn, with currentSound wrapping back to 0.
 */
using UnityEngine;
using LorleMex;

public class DriverSound : MonoBehaviour
{
    public AudioClip[] maleSounds;
    public AudioClip[] femaleSounds;

    private int currentSound = 0;

	void Start ()
	{
        // Without an Action on the same object, no handler is registered and no clip ever plays.
        Action action = GetComponent<Action>();
        if (action) action.OnClicked += onClicked;
	}

    void onClicked(Action sender, object data)
    {
        doSound();
    }

    void doSound()
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        AudioClip[] currentSounds = null;

        // Nothing plays when no primary car is set (index -1) or the garage holds no cars.
        int primaryCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
        if (primaryCarIndex == -1 || WizardManager.Current.Profile.Garage.Cars.Count == 0) return;
        CarV0 primaryCar = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex];
        DriverItemV0 driver = null;
        // A driver index of -1, or one at or beyond the driver count, falls back to the profile's
        // own driver from GetMeDriverItem.
        if (primaryCar.DriverIndex == -1 || primaryCar.DriverIndex >= profile.Garage.Drivers.Count)
        {
            driver = profile.GetMeDriverItem();
        }
        else
        {
            driver = profile.Garage.Drivers[primaryCar.DriverIndex];
        }

        // The category picks the set, e.g. "FemaleVenom" gives femaleSounds and "me_male" gives
        // maleSounds. Any category not listed leaves currentSounds null, and nothing plays.
        if (driver.category == "Sniper")
        {
            currentSounds = maleSounds;
        }
        else if (driver.category == "Hunter")
        {
            currentSounds = maleSounds;
        }
        else if (driver.category == "Venom")
        {
            currentSounds = maleSounds;
        }
        else if (driver.category == "Scorpion")
        {
            currentSounds = maleSounds;
        }
        else if (driver.category == "Wolfpack")
        {
            currentSounds = maleSounds;
        }
        else if (driver.category == "FemaleSniper")
        {
            currentSounds = femaleSounds;
        }
        else if (driver.category == "FemaleHunter")
        {
            currentSounds = femaleSounds;
        }
        else if (driver.category == "FemaleVenom")
        {
            currentSounds = femaleSounds;
        }
        else if (driver.category == "FemaleScorpion")
        {
            currentSounds = femaleSounds;
        }
        else if (driver.category == "FemaleWolfpack")
        {
            currentSounds = femaleSounds;
        }
        else if (driver.category == "me_male")
        {
            currentSounds = maleSounds;
        }
        else if (driver.category == "me_female")
        {
            currentSounds = femaleSounds;
        }

        if (currentSounds == null || currentSounds.Length == 0)
            return;

        // One index serves both sets, so it is reset when it is past the end; e.g. index 3 with a
        // two-clip set plays clip 0.
        if (currentSound >= currentSounds.Length)
            currentSound = 0;

        Manager.PlayOneShotSound(currentSounds[currentSound]);

        // Advances and wraps; with three clips the order is 0, 1, 2, 0.
        currentSound++;
        if (currentSound >= currentSounds.Length)
            currentSound = 0;
    }

}
