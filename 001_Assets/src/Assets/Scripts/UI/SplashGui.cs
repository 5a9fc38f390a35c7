/*
 * Spins progressImage on its z axis one full turn per second of real time, so it keeps turning
 * when timeScale is zero.
 */
using UnityEngine;
using LorleMex;

public class SplashGui : MonoBehaviour
{
    public Transform progressImage;
    float startTime;
    float elapsed;
    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
    }
    void Update()
    {
        Vector3 rotate = progressImage.localEulerAngles;
        rotate.z = -Time.realtimeSinceStartup * 360;
        progressImage.localEulerAngles = rotate;
       
    }
}
