using UnityEngine;

/// <summary>
/// This script is used for setting the scale mask shader
/// for any pair of objects. For usage just attach it to a
/// plane to act as a mask. And assign the target which is the object behind the mask.
/// </summary>
[ExecuteInEditMode]
public class LookAtTheTargetWithDistance : MonoBehaviour
{
    // Target to look at
    public Transform target;

    // Distance var , float for the time been
    public float distance = 10f;
    public float fallOff = 5f;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null)
        {
            Debug.LogError("Target Not Assigned !.");
            return;
        }

        renderer.enabled = Vector3.Distance(transform.position, target.position) < distance + fallOff;

        if (!renderer.enabled)
            return;

        if (Application.isPlaying)
        {
            renderer.material.SetFloat("_Distance", distance);
              renderer.material.SetFloat("_Falloff", fallOff);
        }
        else
        {
            renderer.sharedMaterial.SetFloat("_Distance", distance);
            renderer.sharedMaterial.SetFloat("_Falloff", fallOff);
        }

        transform.LookAt(target);
    }

   

}
