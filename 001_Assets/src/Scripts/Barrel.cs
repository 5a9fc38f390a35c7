/*
 * Handles a car's first hit on this barrel. It spawns the effect at the contact point, facing
 * against the barrel's forward, and credits "Collide Barrel" only for the main player's main car.
 * Then it disables itself and is destroyed after three seconds.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
	public GameObject effect;
	PelriVio.GameSession session;
	GameObject effectIns;

	void Start() {
		session = GameSessionManager.Current;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(!enabled) return;
		// A spawned effect marks this barrel as already hit.
		if(effectIns != null) return;
		CarOwner owner = null;
		Transform parent = collision.gameObject.transform;
		// Walks up the parents until one has a CarOwner, so hits on child colliders still count.
		while(owner == null && parent != null) 
		{
			owner = parent.GetComponent<CarOwner>();
			parent = parent.transform.parent;
		}
		if(owner == null) return;
		
		effectIns = (GameObject) Instantiate(effect);
		effectIns.name = "effect";
		effectIns.transform.position = collision.contacts [0].point;
		effectIns.transform.forward = -transform.forward;

		if(owner.UserIndex == session.MainPlayer.Index && session.MainPlayer.MainCar.Index == owner.CarIndex) 
		{
			session.AchievementCompleted(owner.UserIndex, owner.CarIndex, "Collide Barrel", 1);
		}
		enabled = false;
		Destroy(gameObject, 3);
	}
}
