// Stand-in of Edy's Vehicle Physics CarSettings: holds the car's settings; no simulation.
using UnityEngine;

public class CarSettings : MonoBehaviour
{
    public bool externalInput;

    // 0: front axle, 1: rear axle, otherwise both.
    public int tractionAxle;
}
