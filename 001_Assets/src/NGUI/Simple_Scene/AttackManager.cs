using UnityEngine;

public class AttackManager : MonoBehaviour{
	//Define attack classes here
	[System.Serializable]
	public class AttackAngleRanges{
		public int min;
		public int max;  //how far in should the attack activate
		public string targetObject;
		public string targetFunction;
		public int points;
		public string message;
	}
	
	public AttackAngleRanges[] attackRanges;
	
	public UILabelDynamic theLabel; //Holds the label that will race across the screen.	
	
	void Start(){
	}
	
	public void AM_coneCollected(GameObject car){
		Debug.LogError("delete this");
	}
}
