using UnityEngine;
/*
<summary>
this class is made to visualize punchered tyres and alloys
and effect of bursted alloy and tyre
</summary>
*/
public class puncherTyre : MonoBehaviour {
	
	public float radius = .85f;
	
	[HideInInspector]
	public Transform wheel;
	
	public Transform tyre;
	public Transform heatVisual;
	public Transform alloy;
	
	public float drift = 250.0f;
	
	[System.Serializable]
	public class heatCtrl
	{
		public float heatValue;
		public float heatUpSpeed = 5f;
		public float coolDownSpeed = 5f;
	}
	
	public heatCtrl heat = new heatCtrl();
	
	public sparkMesh sparks;
	public ParticleSystem sparksParticles;
	public ParticleEmitter roundParticles;
	
	void Start () 
	{


	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!animation.IsPlaying(animation.clip.name))
		{
			animation.Play(animation.clip.name);
		}
		
		animation[animation.clip.name].normalizedTime = heat.heatValue/255f;
		
		animation[animation.clip.name].speed = 0;
		
		if(wheel && tyre)
		{
			
			
			tyre.transform.position = wheel.position;
			tyre.transform.rotation = wheel.rotation;
		}
	}
	

}
