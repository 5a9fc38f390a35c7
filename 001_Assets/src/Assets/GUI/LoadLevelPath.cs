/*
 * Unlocks one starting path under a key built from this object's name, then walks every path
 * object. Each path whose key reports unlocked gets its LockLabel text cleared, hover and press
 * scaling set, and its click message component enabled. Start unlocks before checking so that the
 * initial path is treated as unlocked in the same pass.
 */
using System;
using UnityEngine;

public class LoadLevelPath : MonoBehaviour {

		public GameObject[] paths;
		public String initialUnlockedPath = "Curve";

		// Use this for initialization
		void Start () {
					string unlockString = gameObject.name + "_" + initialUnlockedPath + " Path_Status";
                    PlayerProgress.UnlockLevel(unlockString);
				checkPlayerProgress();
		}
	
		public void checkPlayerProgress()
		{
				for(int i=0;i<paths.Length;i++)
				{
						// this.name is the owning GameObject's name, so the key matches the one
						// built in Start; for example, object "World1" and path "Curve" give
						// "World1_Curve Path_Status".
						string prString = this.name + "_"+paths[i].name+" Path_Status";
                        if (PlayerProgress.IsUnlocked(prString))
						{
							Debug.Log("unlockpath: " +prString);
							foreach (Transform child in paths[i].transform) 
							{
								if(child.name == "LockLabel")
								{
									UILabel uiLabel =	child.GetComponent<UILabel>() as UILabel;
									uiLabel.text = string.Empty;
									// Only the first child named LockLabel is cleared; that path
									// needs a UILabel on it.
									break;
								}		
							}
							
							// Each unlocked path must carry a UIButtonScale, because the result is
							// used without a null check.
							UIButtonScale buttonScale=  paths[i].GetComponent<UIButtonScale>() as UIButtonScale;
							buttonScale.hover = new Vector3(1.1f,1.1f,1.1f);
							buttonScale.pressed = new Vector3(1.05f,1.05f,1.05f);
							
							UIButtonMessageParam msg = paths[i].GetComponent<UIButtonMessageParam>() as UIButtonMessageParam;
							if(msg)
							{
								msg.enabled = true;	
							}
						}
				}
		}
}
