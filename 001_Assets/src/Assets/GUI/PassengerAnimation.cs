/*
 * Switches a passenger between calm and scared animations by reading the scene's FearManager each
 * frame. Fear above zero while its sound plays picks a scared clip, and anything else picks a calm
 * clip. A new clip is cross-faded only when no clip of the same group is already playing.
 */
using System;
using UnityEngine;

public class PassengerAnimation : MonoBehaviour
{
	public FearManager fearManager;
	public string[] pAnimations;
	public string animName;
	
	void Start ()
	{
		fearManager=(FearManager)FindObjectOfType(typeof(FearManager));
		
		animName = pAnimations[0];
	}
	
	void Update ()
	{
		if(fearManager==null)
		{
			return;
		}
		if(fearManager.fearLevel>0f && fearManager.thisSource.isPlaying)
		{
			// The integer Random.Range excludes its upper bound, so this yields index 2 or 3. The
			// check below also watches index 4, so pAnimations needs at least five entries.
			animName = pAnimations[UnityEngine.Random.Range(2,4)];
			
			if(animation[animName] && !animation.IsPlaying(pAnimations[2]) && !animation.IsPlaying(pAnimations[3]) && !animation.IsPlaying(pAnimations[4]))
			{
				animation.clip.name = animName;	
				animation.CrossFade(animName);
			}
		}
		else
		{
			// Random.Range(0,1) on integers always returns 0.
			animName = pAnimations[UnityEngine.Random.Range(0,1)];
			if(animation[animName]&& !animation.IsPlaying(pAnimations[0]) && !animation.IsPlaying(pAnimations[1]))
			{
				
				animation.clip.name = animName;
				animation.CrossFade(animName);
			}
		}
		
	}
}
