/*
 * One-button message box: clicking the button immediately destroys the whole root object, and
 * Update plays the child animation over one second of real time by setting and sampling its
 * normalized time, then disables itself.
 */
using UnityEngine;

public class OkmessageButton : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel message;
	public UITextureDynamic image;
	public UILabelDynamic imageLabel;
	
	public Action button;
	
	Animation anim;
	AnimationState animState;
	
	const float animTime = 1.0f;
	float startTime;
	private float elapsed;
	void Start () {
		button.OnClicked += new Action.OnClickedHandler(onClicked);
		anim = gameObject.GetComponentInChildren<Animation>();
		if(anim)
		{
			anim[anim.clip.name].normalizedTime = 0;
			anim[anim.clip.name].speed = 5;
		}
		
		startTime = Time.realtimeSinceStartup;
	}
	
	void onClicked(Action self, object data){
		DestroyImmediate(transform.root.gameObject,true);
	}
	
	void Update(){
		if(anim == null)
			return;
		
		elapsed = Time.realtimeSinceStartup - startTime;
		if(elapsed >= animTime){
			elapsed = animTime;
			enabled = false;
		}
		anim[anim.clip.name].normalizedTime = elapsed;
		anim.Sample();
	}
}
