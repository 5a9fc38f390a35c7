/*
 * Handles a car's first hit on this object, like a barrel but without spawning an effect. It
 * credits "Collide Name" for the main player's main car, plays the parent's audio unless it is
 * already playing, and destroys this object after eight seconds.
 */
using UnityEngine;

public class Name_Obstacle : MonoBehaviour 
{
	public GameObject effect;
	public AudioClip sound;
	PelriVio.GameSession session;

	void Start() {
		session = GameSessionManager.Current;
	}

	void OnCollisionEnter(Collision collision)
	{
		if(!enabled) return;
		CarOwner owner = null;
		Transform parent = collision.gameObject.transform;
		while(owner == null && parent != null) 
		{
			owner = parent.GetComponent<CarOwner>();
			parent = parent.transform.parent;
		}
		if(owner == null) return;
		
		if(owner.UserIndex == session.MainPlayer.Index && session.MainPlayer.MainCar.Index == owner.CarIndex) 
		{
			session.AchievementCompleted(owner.UserIndex, owner.CarIndex, "Collide Name", 1);
		}
		
		if(!transform.parent.audio.isPlaying) {
			transform.parent.audio.Play ();
		}
		
		enabled = false;
		Destroy(gameObject, 8);
	}
}
