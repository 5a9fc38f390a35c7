using UnityEngine;

public class AirTime : MonoBehaviour {
	public CarControl carControl;
	// This stores the players's air time
	public float airTime = 0;
	
	// This stores the time ythe player started her/his airtime
	private float lastTime = 0;
	
	// If the airTime counter has started - don't start it again
	private bool airTimeStarted = false;
	
	private FearManager fearManager;

	// Use this for initialization
	void Start () {
		carControl = GetComponent("CarControl") as CarControl;
		fearManager = FindObjectOfType(typeof(FearManager)) as FearManager;
	}
	
	// Update is called once per frame
	void Update () {
		if(fearManager == null)
		{
			return;
		}
		if(!carControl.isOnGround)
		{
			StartAirtime();
		}
		else
		{
			StopAirtime();
		}
		if(airTimeStarted)
		{
			fearManager.airtime = Time.time - lastTime;
		}
		else
		{
			fearManager.airtime = 0;
		}
	}
	
	/* Called while the car is off the ground */
	public void StartAirtime()
	{
		/* If the player has already started her/his airtime, - ignore */
		if(airTimeStarted)
			return;

		/* Update time */
		lastTime = Time.time;
		
		/* Set the flag to avoid starting airTime over again */
		airTimeStarted = true;
	}
	
	/* Called while the car is on the ground */
	public void StopAirtime()
	{
		/* If the player is not in the air - ignore */
		if(!airTimeStarted)
			return;
		
		/* Update airTime */
		airTime = Time.time - lastTime;
		
		/* Reset the flag so the air time can be started again */
		airTimeStarted = false;
	}
}
