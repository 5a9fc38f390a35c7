/*
 * Drives an orthographic top-down camera. Update eases the camera toward cameraNewPosition and
 * shifts that target by the clicked object's movement, so the view follows it. The scroll wheel
 * zooms in steps of 10 within 1 to 105. OnGUI sets the target and selection from left clicks and
 * labels each live FollowCone with its coneChance. OnPostRender draws their GL lines, and every
 * callback returns at once while the camera is disabled.
 */
using UnityEngine;

public class TopViewCamera : MonoBehaviour
{
	Transform selectedObject;
	Vector3 selectObjectPosition;
	Vector3 cameraNewPosition=Vector3.zero;
	static Material lineMaterial ;
	// Use this for initialization
	void Start ()
	{
		cameraNewPosition=transform.position ;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!camera.enabled)
			return ;
		// The step is three times the remaining distance per second, so motion slows near the
		// target: at 60 fps each frame covers 3/60, or 5%, of the gap.
		transform .position= Vector3.MoveTowards (transform.position, cameraNewPosition, Vector3.Distance (cameraNewPosition, transform.position) * 3 * Time.deltaTime);
		if (selectedObject) {
			// Adding the object's movement since last frame keeps the camera's offset to it
			// constant; the stored position is then refreshed for the next frame.
			cameraNewPosition+=(selectedObject.position-selectObjectPosition);
			selectObjectPosition=selectedObject.position;
		}


		if (Input.GetAxis ("Mouse ScrollWheel") < 0) // back
		camera.orthographicSize = Mathf.Max (camera.orthographicSize - 10, 1);

		if (Input.GetAxis ("Mouse ScrollWheel") > 0) // forward
		camera.orthographicSize = Mathf.Min (camera.orthographicSize + 10, 105);

	}
	void OnGUI()
	{

		if (!camera.enabled)
			return ;
		// Only an unclaimed left-button press counts; a nonzero hotControl means a GUI control
		// already owns the mouse.
		if((Event.current.isMouse)&&Event.current.button==0&&Event.current.type==EventType.MouseDown&&GUIUtility.hotControl==0)
		{
			// Mouse z is 0, so the point lies in the plane through the camera across its view, and
			// the camera pans without changing depth.
			cameraNewPosition=camera.ScreenToWorldPoint(Input.mousePosition);
			Ray shootRay = camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit shootHit;
			// A miss keeps the earlier selection, so the camera goes on following it from the new
			// target.
			if (Physics.SphereCast (shootRay, 5, out shootHit)) {
				
				
				selectObjectPosition = shootHit.collider.transform .position;
				selectedObject = shootHit.collider.transform;
				
				
				
			}

		}

		for (int i=0; i<FollowCone.allInstances.Count; i++) {
			if (FollowCone.allInstances [i]) {
				Vector3 pos=camera .WorldToScreenPoint (FollowCone .allInstances [i].transform.position);
				// GUI y runs downward, hence Screen.height minus pos.y; the 100 by 20 box is
				// centred on the cone.
				GUI.Box(new Rect(pos.x-50,Screen.height-pos.y-10,100,20),"("+FollowCone.allInstances [i].coneChance.ToString("0.0")+")");
			}
				
		}
	}
	static void CreateLineMaterial()
	{
		if (!lineMaterial)
		{
			// Unity has a built-in shader that is useful for drawing
			// simple colored things. In this case, we just want to use
			// a blend mode that blends by source alpha.
			lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
			                            "SubShader { Pass { " +
			                            "    Blend SrcAlpha OneMinusSrcAlpha " +
			                            "    ZWrite Off Cull Off Fog { Mode Off } " +
			                            "    BindChannels {" +
			                            "      Bind \"vertex\", vertex Bind \"color\", color }" +
			                            "} } }");
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	void OnPostRender()
	{
		if (!camera.enabled)
			return ;
		CreateLineMaterial();
		// set the current material
		lineMaterial.SetPass( 0 );
		
		// Vertices emitted by DebugDraw and ConeDebugDraw fall inside this one LINES batch,
		// coloured by the GL.Color set just before each call.
		GL.Begin( GL.LINES );
		
		GL.Color( new Color( 1f, 1f, 0, 0.5f ) );
		foreach (FollowCone f in FollowCone.allInstances ) {
			f.DebugDraw();
		}
		GL.Color( new Color( 0f, 1f, 0, 0.5f ) );
		if (FollowCone.allInstances.Count > 0) {
			FollowCone.allInstances [0].ConeDebugDraw ();
		}
		GL.End();
	}
}
