using UnityEngine;

namespace PelriVio {
	/// <summary>
	/// Adds nothing to GameLogic; Start and Update are empty.
	/// </summary>
	internal class PractiseLogic : GameLogic {
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
