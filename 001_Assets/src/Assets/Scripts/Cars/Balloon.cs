/*
 * A balloon that reacts once to being hit by a car: it finds the car's owner, stops its animation,
 * and credits an achievement if the main player's main car hit it.
 */
using System;
using UnityEngine;

public class Balloon : MonoBehaviour {

    private PelriVio.GameSession session;

	void Start () {
        session = GameSessionManager.Current;
	}
	
    void OnCollisionEnter(Collision collision)
    {
        if (!this.enabled) { return; }

        CarOwner owner = null;
        // Walks from the hit object up through its parents until one has a CarOwner.
        for (Transform current = collision.gameObject.transform; owner == null && current != null; owner = current.GetComponent<CarOwner>(), current = current.transform.parent)
        {
        }
        if (owner == null)
        {
            return;
        }

        Animation animation = this.gameObject.GetComponentInChildren<Animation>();
        if (animation)
        {
            animation.enabled = false;
        }

        if (owner.UserIndex == session.MainPlayer.Index && session.MainPlayer.MainCar.Index == owner.CarIndex) {
            session.AchievementCompleted(owner.UserIndex, owner.CarIndex, "Collide Balloon", 1);
        }

        // Disabling the balloon makes the check above ignore any later collisions.
        this.enabled = false;
    }
}
