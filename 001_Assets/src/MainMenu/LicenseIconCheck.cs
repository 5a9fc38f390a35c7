/*
 * Runs UpdateLicenseImage once, as soon as the component wakes.
 */
using UnityEngine;

public class LicenseIconCheck : MonoBehaviour
{
    void Awake ()
    {
        UpdateLicenseImage();
	}
    public void UpdateLicenseImage()
    {
        Debug.LogError("fix this");
    }
}
