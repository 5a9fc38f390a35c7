/*
 * Plays or stops the "NosEffect" animation on a camera for a boost. Boost remembers the camera so
 * that Booststop stops the same one. Both do nothing when there is no Animation component or no
 * such clip.
 */
using UnityEngine;

public class ApplyBoosteffect : MonoBehaviour
{
    private Camera camera;

    private float inPeroid;

    private float outPeroid;

    private float waitPeriod;

    private float oldFieldOfView;

    private float amount;

    private void Awake()
    {
        // The component starts disabled, since its Update does no work.
        base.enabled = false;
    }

    private void Update()
    {
    }
   
    public void Boost(Camera camera)
    {
        if(camera.animation)
        {
            AnimationState boostEffect = camera.animation["NosEffect"];
            if(boostEffect != null)
            {
                camera.animation.Play("NosEffect");
            }
        }
        this.camera = camera;
    }
    

    /// <summary>
    /// Call Boost first, because the camera field is only set there.
    /// </summary>
    public void Booststop()
    {
         if(camera.animation)
		 {
			AnimationState boostEffect = camera.animation["NosEffect"];
			if(boostEffect != null)
			{
			    camera.animation.Stop("NosEffect");
			}
		 }
    }
    
}
