using UnityEngine;
using LorleMex;
using PelriVio;

public class CarOwner : MonoBehaviour {

	int carIndex;
	public CarV0 Car;
	public string CarModelName;
	public string CarReadableName;
    PlayerData playerData;
	public string UserId {
		get { return playerData.Profile.Name; }
	}
	public int UserIndex {
		get { return playerData.Index; }
	}

	public int CarIndex {
		get { return carIndex; }
	}
    public bool IsMine
    {
        get { return playerData == GameSessionManager.Current.MainPlayer; }
    }
	
    /// <summary>
    /// Must run before this component's first Update: it resolves the player by id and stores the
    /// car index, or Update disables the component. It registers with a DoorTrigger only if one
    /// exists in the scene.
    /// </summary>
    public void SetData(string userId,int _carIndex)
    {
        playerData = GameSessionManager.Current.GetPlayerData(userId);
       	carIndex = _carIndex;       
       	DoorTrigger trigger = (DoorTrigger)FindObjectOfType (typeof(DoorTrigger));
       	if (trigger != null) {
       		trigger.AddOccupant (this);	
       	}
    }
	GameSession session;
	/// <summary>
	/// Caches the session that Update reads; Unity calls Start before the first Update.
	/// </summary>
	void Start () {
		session=GameSessionManager.Current;	
	}
	float elapsed = 0;
	void Update () 
	{
        // Without player data there is no CarsData entry to write, so the component switches
        // itself off.
        if (playerData == null)
        {
            enabled = false; //self end update logic

            Debug.LogError("Scene contain cars , please delete them from the scene car is " + name);
            return;
        }
		elapsed += Time.deltaTime;
		// Runs the distance work about five times a second: at 60 fps each frame adds about
		// 0.0167, so the check passes on roughly the 13th frame.
		if (elapsed > 0.2f) elapsed = 0;
		else return;

		// When the cone or end object is missing, the stored distance keeps its last value.
		if (session.LastSpawnedCone!=null)
		playerData.CarsData[carIndex].DistanceFromCone = (session.LastSpawnedCone.transform.position
		                                 - transform.position).magnitude;
		if (session.EndObject!=null)
		playerData.CarsData[carIndex].DistanceToEnd = (session.EndObject.transform.position
		                                - transform.position).magnitude;
	}

}
