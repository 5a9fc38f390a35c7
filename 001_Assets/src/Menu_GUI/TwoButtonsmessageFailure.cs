/*
 * Plays the dialog's child animation over one second of real time by setting its normalized time
 * by hand each frame and sampling it, then disables itself.
 */
using UnityEngine;

public class messageTowButtons : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UITextureDynamic image;
	public UILabelDynamic imageLabel;
	
	public Action button1;
	public Action button2;
	
	Animation anim;
	AnimationState animState;
	
	const float animTime = 1.0f;
	float startTime;
	private float elapsed;
	
	void Start () {
		
		anim = gameObject.GetComponentInChildren<Animation>();
		if(anim)
		{
			anim[anim.clip.name].normalizedTime = 0;
			anim[anim.clip.name].speed = 1000;
		}
		
		startTime = Time.realtimeSinceStartup;
	}
	
	void Update(){
		if(anim == null)
			return;
		
		// Real time since startup is used, so the animation still runs when Time.timeScale is
		// zero.
		elapsed = Time.realtimeSinceStartup - startTime;
		if(elapsed >= animTime){
			elapsed = animTime;
			enabled = false;
		}
		anim[anim.clip.name].normalizedTime = elapsed;
		anim.Sample();
	}
}
