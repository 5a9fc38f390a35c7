using UnityEngine;
/*
<summary>
this class is moves its own object along side with parent object local transform 
it spawns sparks on impacts on ground 
</summary>
*/
public class sparkEffect : MonoBehaviour {
	public Vector3 offset = Vector3.zero;
	public Vector2 size = Vector2.one;
	
	Vector3 lastPos;
	void Start () 
	{
		lastPos = transform.position;
	}
	
	bool notTheCar (GameObject obj)
	{
		for(Transform t = obj.transform; t!=null; t = t.parent)
		{
			if(t.GetComponent<AI4EdyVehiclePhysics>()!=null)
				return false;
		}
		return true;
	}

	void Update () 
	{
		transform.position = transform.parent.position + offset;
		transform.eulerAngles = Vector3.zero;
		int count = (int)(( Vector3.Distance( transform.position, lastPos))*100);
		RaycastHit hit = new RaycastHit();
		
		
		if(Physics.Raycast( new Ray(transform.parent.position, Vector3.down), out hit, .5f) && notTheCar(hit.collider.gameObject))
		{
			GetComponent<sparkMesh>().Emit(hit.point, count);
		}
		
		
		lastPos = transform.position;
	}
}
