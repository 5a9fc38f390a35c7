/*
 * Holds lists of garage entries grouped by kind, plus a hood texture, all set in the inspector; it
 * has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class area_gui : MonoBehaviour
{
    public List<CareerGarage> careerGarages;
    public List<GameObject> sponsersGarages;
    public List<GameObject> dailyGarages;
    public List<GameObject> mysteryGarage;
    public List<GameObject> practiseGarages;

    public UITextureDynamic hoodTexture;

    void Start()
    {
    }
}
