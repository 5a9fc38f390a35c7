/*
 * Each time this component is enabled, it calls the named method on the target's scripts, ignoring
 * a missing receiver.
 */
using UnityEngine;

public class CarHeightInfo : MonoBehaviour {

    public GameObject target;
    public string funcName;


    void OnEnable()
    {
        target.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }
}
