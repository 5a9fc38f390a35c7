using UnityEngine;

public class DifficultyDetector : MonoBehaviour {
	
	[System.Serializable]
	public class CarsInluded
	{
		public Transform[] cars;
	}

	public CarsInluded[] Levels;
	
	// Use this for initialization
	void Start () {
		Debug.LogError("fix this");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
