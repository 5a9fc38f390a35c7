/*
 * Animates crowd sprites between idle and attack frame ranges. Each child AnimatedTextureUV is
 * matched to a CrowdPlane by its material's main texture name. Start sets every matched plane to
 * idle, and a trigger enter switches matched planes to attack and tracks them. Update returns a
 * tracked plane to idle once its index reaches endFrame. A trigger exit resets untracked planes to
 * idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrowdsTrigger : MonoBehaviour {

	[System.Serializable]
	public class CrowdPlane{
		public string imageName;
		public int idleStart = 1;
		public int idleEnd =10;
		public int attackStart=11;
		public int attackEnd=15;
	}
	public CrowdPlane[] CrowdsPlane;
	
	List<AnimatedTextureUV> attackedList = new List<AnimatedTextureUV>();
	
	// Use this for initialization
	void Start () {
		refreshPlanes();
	}
	
	// Update is called once per frame
	void Update () {
		for(int i=0; i<attackedList.Count; ++i){
			AnimatedTextureUV plane = attackedList[i];
			// Planes still in their attack range, and planes with no matching entry, stay tracked.
			if(plane.index<plane.endFrame)continue;
			Renderer r = plane.renderer;
			CrowdPlane cPlane = findcp(r.material.mainTexture.name);
			if(cPlane!=null){
				plane.startFrame = cPlane.idleStart;
				plane.endFrame = cPlane.idleEnd;
				attackedList.Remove(plane);
				// Steps back after removing so the next element is not skipped.
				--i;
			}
		}
			
	}
	
	
	/// <summary>
	/// Exact name match on the first entry, or null.
	/// </summary>
	CrowdPlane findcp(string name){
		foreach(CrowdPlane cPlane in CrowdsPlane){
			if(cPlane.imageName .Equals(name)){
				return cPlane;
			}
		}
		return null;
	}
	
	void refreshPlanes(bool attack=false){
		Transform tran = transform;
		if(tran){
			AnimatedTextureUV[] crows = tran.GetComponentsInChildren<AnimatedTextureUV>();
			foreach(AnimatedTextureUV plane in crows){
				// Planes still attacking are skipped, so a repeated enter or an exit does not
				// restart them.
				if(attackedList.IndexOf(plane)>=0) continue;
				Renderer r = plane.renderer;
				CrowdPlane cPlane = findcp(r.material.mainTexture.name);
				if(cPlane!=null){
					plane.startFrame = attack?cPlane.attackStart:cPlane.idleStart;
					plane.endFrame = attack?cPlane.attackEnd:cPlane.idleEnd;
					// Sets the index one below startFrame and clears the timer, then calls Update
					// once at once; frame 11 gives index 10.
					plane.index = plane.startFrame-1;
					plane.lastTime = 0f;
					plane.Update();
					if(attack) attackedList.Add(plane);
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		refreshPlanes(true);
		
	}
	void OnTriggerExit(Collider other)
	{
		refreshPlanes();
	}
	
}
