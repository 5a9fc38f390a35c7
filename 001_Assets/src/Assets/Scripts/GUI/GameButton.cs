/*
 * Hides its UITextureDynamic at start, logs an error when clicked, and hides the "find match"
 * loading indicator when destroyed. GetGame looks up areaName and garageName in the current
 * profile's areas and returns that garage's current game.
 */
using UnityEngine;
using LorleMex;

public class GameButton : MonoBehaviour {
    public string areaName;
    public string garageName;
    public int garageIndex;

	
	[HideInInspector]
	void Start ()
	{
        UITextureDynamic sprite = gameObject.GetComponent<UITextureDynamic>();
        sprite.enabled = false;
	}

    
	
	void Update () {
	
	}

    
    void OnClick()
    {
        Debug.LogError("is this used?");
    }

    void OnDestroy()
    {
        if (Manager.Instance)
        {
            Manager.Instance.HideLoading("find match");
        }
    }

    /// <summary>
    /// Takes the first area and the first garage whose names match, and stores the garage's
    /// position in garageIndex. It returns null after logging if either one is not found. Otherwise
    /// it returns Games[CurrentGame] of that garage.
    /// </summary>
    GamePropertyV0 GetGame()
    {
        AreaV0 area = null;
        foreach (AreaV0 a in WizardManager.Current.Profile.Areas)
        {
            if (a.Name == areaName)
            {
                area = a;
                break;
            }
        }
        if (area == null)
        {
            Debug.LogError("Can not find area " + areaName );
            return null;
        }

        GarageOpponentV0 garage = null;
        for (int i = 0; i < area.Garages.Count; ++i)
        {
            GarageOpponentV0 g = area.Garages[i];
            if (g.Name == garageName)
            {
                garage = g;
                garageIndex = i;
                break;
            }
        }
        if (garage == null)
        {
            Debug.LogError("Can not find garage " + garageName + " of area " + areaName);
            return null;
        }

        return garage.Games[garage.CurrentGame];
    }

    
}
