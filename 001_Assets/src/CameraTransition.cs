/*
 * Animates a hand-over from one set of cameras to another. The list overload of Trans creates a
 * GameObject with this component, sets its fields and calls Init. Init then acts by type: Direct
 * swaps the cameras at once, Moving copies the first source's settings onto a camera on this
 * object, and each Squish type saves every camera's rect and projection matrix. Update adds scaled
 * time each frame and either moves this camera along the waypoint list or resizes the source and
 * destination viewports, reporting progress through OnTransition. When time runs out, doDone
 * restores the saved rects, destroys the GameObject and raises OnTransition(1) and OnDone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraTransition : MonoBehaviour
{
	public delegate void OnTransitionDoneHandler();
	public delegate void OnTransitionHandler(float dt);
	public event OnTransitionDoneHandler OnDone;
	public event OnTransitionHandler OnTransition;
	
	public List<Camera> Sources;
	public List<Camera> Dists;
	public float Period;
	public CameraTransitionType type = CameraTransitionType.Direct;
	
	/// <summary>
	/// Multiplies Time.deltaTime in Update; only the list overload of Trans sets it.
	/// </summary>
	private float speed = 1.0f;
	/// <summary>
	/// These four lists are filled only for Squish types and are indexed in step with Sources and
	/// Dists, so those camera lists must keep their size after Init.
	/// </summary>
	private List<Rect> originalSourcesRect = new List<Rect>(5);
	private List<Rect> originalDistRect = new List<Rect>(5);
	private List<Matrix4x4> sourcesMatrix = new List<Matrix4x4>(5);
	private List<Matrix4x4> distsMatrix = new List<Matrix4x4>(5);
		
	/// <summary>
	/// Trans overwrites this with its argument, which may be null; for Moving, Init then makes the
	/// source the first entry and the destination the last.
	/// </summary>
	private List<Transform> way = new List<Transform>(5);
	private Vector3 position1, position2;
	private Quaternion rotation1, rotation2;
	private Vector3 scale1, scale2;
	private float size1, size2;
	private float fov1, fov2;
	/// <summary>
	/// elapsed is scaled total time, index is the current waypoint segment, and dtElapsed is the
	/// 0..1 fraction within that segment.
	/// </summary>
	private float elapsed = 0.0f;
	private int index = 0;
	private float dtElapsed = 0.0f;
	
	public void Init()
	{
		// The moving camera stays disabled until the first Update, which enables it and turns off
		// the sources in the same frame.
		if(type == CameraTransitionType.Moving)
		{
			if(this.camera == null)
			{
				this.gameObject.AddComponent<Camera>();
			}
			this.camera.enabled = false;
		}
		
		// 직접 행위는 즉시 시행준다.
		if(type == CameraTransitionType.Direct)
		{
			foreach(Camera c in Dists)
			{
				c.enabled = true;
			}
			
			foreach(Camera s in Sources)
			{
				s.enabled = false;
			}
			
			// Trans subscribes OnDone before calling Init, so Direct fires it during Trans;
			// nulling it stops doDone, which Update still reaches once elapsed passes Period, from
			// firing it again.
			if(OnDone != null)
			{
				OnDone();
				OnDone = null;
			}
		}
		else if(type == CameraTransitionType.Moving)
		{	
			// 카메라의 속성을 복사한다.  SRC에서 DST로 보낸다.
				
			this.camera.orthographic = Sources[0].orthographic;
			this.camera.nearClipPlane = Sources[0].nearClipPlane;
			this.camera.farClipPlane = Sources[0].farClipPlane;
			this.camera.clearFlags = Sources[0].clearFlags;
			this.camera.fieldOfView = Sources[0].fieldOfView;
		
		
			// Passed waypoints end up between source and destination, for example way [A] becomes
			// [source, A, dest], giving two segments.
			if(way == null)
				way = new List<Transform>();
			way.Add(Dists[0].transform);
			way.Insert(0, Sources[0].transform);

			// Source행위
			this.transform.position = Sources[0].transform.position;
			this.transform.rotation = Sources[0].transform.rotation;
			this.transform.localScale = Sources[0].transform.localScale;
		}
		else if(type == CameraTransitionType.SquishRight 
			|| type == CameraTransitionType.SquishLeft
			|| type == CameraTransitionType.SquishUp
			|| type == CameraTransitionType.SquishDown)
		{
			// 원래 상태를 저장한다.
			foreach(Camera c in Sources)
			{
				originalSourcesRect.Add(c.rect);
				sourcesMatrix.Add(c.projectionMatrix);
			}
			
			foreach(Camera c in Dists)
			{
				originalDistRect.Add(c.rect);
				distsMatrix.Add(c.projectionMatrix);
			}
		}
	}
	
	void Awake()
	{
	
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDistroy()
	{
	
	}
	
	void OnDisable()
	{
		
	}
	
	// 트랜지션의 종결
	void doDone()
	{	
		// Stops any further Update calls on this component.
		enabled = false;
		
		if(type == CameraTransitionType.SquishRight 
			|| type == CameraTransitionType.SquishLeft
			|| type == CameraTransitionType.SquishUp
			|| type == CameraTransitionType.SquishDown)
		{
			for(int i = 0; i < Sources.Count; ++i)
			{
				Camera c = Sources[i];
				c.rect = originalSourcesRect[i];
			}
			
			for(int i = 0; i < Dists.Count; ++i)
			{
				Camera c = Dists[i];
				c.rect = originalDistRect[i];
			}
		}
		
		// 일단 삭제
		GameObject.DestroyImmediate(this.gameObject, true);
		
		if(OnTransition != null)
		{
			OnTransition(1.0f);
		}
		
		if(OnDone != null)
		{
			OnDone();
		}
		
	}

	// Update is called once per frame
	void Update ()
	{
		// Camera is enabled here rather than in Init, and sources are turned off in the same
		// frame.
		if(this.camera)
		{
			if(this.camera.enabled == false)
			{
				this.camera.enabled = true;
				
				if(type == CameraTransitionType.Moving)
				{
					foreach(Camera c in Sources)
					{
						c.enabled = false;
					}
				}
			}
		}
		
		if(type == CameraTransitionType.SquishRight 
			|| type == CameraTransitionType.SquishLeft
			|| type == CameraTransitionType.SquishUp
			|| type == CameraTransitionType.SquishDown)
		{
			// Only the first destination is checked; if it is off, all destinations are turned on
			// while the sources shrink.
			if(Dists != null && Dists.Count > 0)
			{
				if(Dists[0].enabled == false)
				{
					foreach(Camera c in Dists)
					{
						c.enabled = true;
					}
				}
			}
		}
		
		// With waypoints both values are divided by the segment count, so realdt/perdt is overall
		// progress from 0 to 1; for example Period 2 and three waypoints give realdt 0.25 and
		// perdt 0.5 after 1 second, which is progress 0.5.
		elapsed += Time.deltaTime * speed;
		float realdt =  elapsed / Period;
		float perdt = 1.0f;
		
		// 이동이 있을경우 시간을 자른다.
		if(way != null && way.Count > 1)
		{
			realdt /= (way.Count - 1);
			perdt /= (way.Count - 1);
		}
			
		// Ends once elapsed reaches Period, whatever the segment index.
		if(realdt >= perdt)
		{			
			// 끝!~
			foreach(Camera c in Sources)
			{
				c.enabled = false;
			}
			
			if(type == CameraTransitionType.Moving)
			{
				// Destination Camera를 활성화 시킨다.
				foreach(Camera c in Dists)
				{
					c.enabled = true;
				}
			
				// 현제 카메라는 비활성화 시킨다.
				this.camera.enabled = false;
			}
			else if(type == CameraTransitionType.SquishRight 
				|| type == CameraTransitionType.SquishLeft
				|| type == CameraTransitionType.SquishUp
				|| type == CameraTransitionType.SquishDown)
			{
				// 카메라의 원래 상태로 되돌린다.
				for(int i = 0; i < Sources.Count; ++i)
				{
					Sources[i].rect = originalSourcesRect[i];
				}
				
				for(int i = 0; i < Dists.Count; ++i)
				{
					Dists[i].rect = originalDistRect[i];
				}
			}
			
			doDone();
		}
		else
		{
			// 트랜지션 과정중~
			if(type == CameraTransitionType.Moving)
			{
				if(way != null)
				{
					// Each segment lasts Period/(way.Count-1); with Period 2 and three waypoints,
					// dtElapsed gains 1 per second.
					dtElapsed += Time.deltaTime * speed * (way.Count - 1) / Period;
				}
				else
				{
					dtElapsed += Time.deltaTime * speed / Period;
				}
				
			
				
				// Moving to the next segment resets dtElapsed to 0, so time past 1.0 is dropped.
				if(dtElapsed >= 1.0f)
				{
					++index;					
					dtElapsed = 0.0f;
					
					if(index >= way.Count - 1)
					{
						// 마지막 까지 다왔다.
						doDone();
						return;
					}
				}
				
				// Each waypoint's own Camera supplies its size and field of view, so every
				// waypoint needs a Camera. Background colour instead follows overall progress from
				// the first source to the first destination.
				if(way != null && way.Count > index + 1)
				{
					position1 = way[index].position;
					rotation1 = way[index].transform.rotation;
					scale1 = way[index].transform.localScale;
					
					size1 = way[index].camera.orthographicSize;
					fov1 = way[index].camera.fieldOfView;

					position2 = way[index + 1].transform.position;
					rotation2 = way[index + 1].transform.rotation;
					scale2 = way[index + 1].transform.localScale;
					
					size2 = way[index + 1].camera.orthographicSize;
					fov2 = way[index + 1].camera.fieldOfView;
					
					this.transform.position = Vector3.Lerp(position1, position2, dtElapsed);
					this.transform.rotation = Quaternion.Lerp(rotation1, rotation2, dtElapsed);
					this.transform.localScale = Vector3.Lerp(scale1, scale2, dtElapsed);
					this.camera.backgroundColor =  Color.Lerp(Sources[0].backgroundColor, Dists[0].backgroundColor, realdt / perdt);
					
					this.camera.orthographicSize = size1 + (size2 - size1) * dtElapsed;
					this.camera.fieldOfView = fov1 + (fov2 - fov1) * dtElapsed;
				}
				else
				{
					Debug.LogError("way is null");
				}
				
				
			}
			else if(type == CameraTransitionType.SquishRight)
			{
				for(int i = 0; i < Sources.Count; ++i)
				{
					// At realdt 0.3 the source rect starts at x 0.3 and the destination is 0.3
					// wide from the left. The projection saved in Init is reassigned every frame
					// while the rect changes.
					Sources[i].rect = new Rect(realdt, 0.0f, 1.0f, 1.0f);
					Sources[i].projectionMatrix = sourcesMatrix[i];
				}
				
				for(int i = 0; i < Dists.Count; ++i)
				{
					Dists[i].rect = new Rect(0.0f, 0.0f, realdt, 1.0f);
					Dists[i].projectionMatrix = distsMatrix[i];
				}
			}
			else if(type == CameraTransitionType.SquishLeft)
			{
				for(int i = 0; i < Sources.Count; ++i)
				{
					// Mirror of SquishRight: the source narrows from the right while the
					// destination grows in from x 1-realdt.
					Sources[i].rect = new Rect(0.0f, 0.0f, 1.0f - realdt, 1.0f);
					Sources[i].projectionMatrix = sourcesMatrix[i];
				}
				
				for(int i = 0; i < Dists.Count; ++i)
				{
					Dists[i].rect = new Rect(1.0f - realdt, 0.0f, 1.0f, 1.0f);
					Dists[i].projectionMatrix = distsMatrix[i];
				}
			}
			else if(type == CameraTransitionType.SquishUp)
			{
				for(int i = 0; i < Sources.Count; ++i)
				{
					// Vertical form of SquishRight: the source's rect starts at y realdt and the
					// destination is realdt tall from the bottom.
					Sources[i].rect = new Rect(0.0f, realdt, 1.0f, 1.0f);
					Sources[i].projectionMatrix = sourcesMatrix[i];
				}
				
				for(int i = 0; i < Dists.Count; ++i)
				{
					Dists[i].rect = new Rect(0.0f, 0.0f, 1.0f, realdt);
					Dists[i].projectionMatrix = distsMatrix[i];
				}
			}
			else if(type == CameraTransitionType.SquishDown)
			{
				for(int i = 0; i < Sources.Count; ++i)
				{
					// Mirror of SquishUp: the source's height is 1-realdt from the bottom and the
					// destination starts at y 1-realdt.
					Sources[i].rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f - realdt);
					Sources[i].projectionMatrix = sourcesMatrix[i];
				}
				
				for(int i = 0; i < Dists.Count; ++i)
				{
					Dists[i].rect = new Rect(0.0f, 1.0f - realdt, 1.0f, 1.0f);
					Dists[i].projectionMatrix = distsMatrix[i];
				}
			}
		}
		
		if(OnTransition != null)
		{
			// On the final frame this also runs after doDone, with a value of at least 1.
			OnTransition(realdt / perdt);
		}
	
	}
	
	/// <summary>
	/// Only this overload takes speed; on a null list it logs and returns null without calling
	/// ondone.
	/// </summary>
	public static CameraTransition Trans(List<Camera> sources,List<Camera> dists,float period,CameraTransitionType type,OnTransitionHandler onupdate, OnTransitionDoneHandler ondone,List<Transform> way = null, float speed = 1.0f)
	{	
		if(sources == null || dists == null)
		{
			Debug.LogError("null camera");
			return null;
		}
		
		GameObject trans = new GameObject();
		trans.name = "CameraTransition";
		CameraTransition comp = trans.AddComponent<CameraTransition>();
		
		comp.type = type;
		comp.Sources = sources;
		comp.Dists = dists;
		comp.Period = period;
		comp.OnDone += ondone;
		comp.OnTransition += onupdate;
		comp.way = way;
		comp.speed = speed;
		comp.Init();
		
		return comp;
	}
	
	// 카메라 이름으로 트랜지션을 만들어낸다.
	public static CameraTransition Trans(string SourceCamera,string DestCamera,float period,CameraTransitionType type,OnTransitionHandler onupdate, OnTransitionDoneHandler ondone,List<Transform> way = null)
	{
		
		// Cameras are looked up by GameObject name; a failed lookup calls ondone at once so the
		// caller's chain goes on, then returns null.
		GameObject SourceCameraObj = GameObject.Find(SourceCamera);
		
		if(SourceCameraObj == null)
		{
			Debug.LogError("Can not find Source Camera " + SourceCamera);
			
			if(ondone != null)
				ondone();
				
			return null;
		}
		
		GameObject DestCameraObj = GameObject.Find(DestCamera);
		if(DestCameraObj == null)
		{
			Debug.LogError("Can not find Dest Camera " + DestCamera);
			
			if(ondone != null)
				ondone();
				
			return null;
		}
		
		// Each found object's Camera component is wrapped in a one-item list for the list
		// overload.
		Camera src =  SourceCameraObj.camera;
		Camera dst = DestCameraObj.camera;
		
        return Trans(mathUtiles.ToList(src),mathUtiles.ToList(dst),period,type,onupdate,ondone,way);
	}
	
	
	// 실제 인스턴스로 트랜지션을 만들어 낸다.
	public static CameraTransition Trans(Camera SourceCamera,Camera DestCamera,float period,CameraTransitionType type,OnTransitionHandler onupdate, OnTransitionDoneHandler ondone,List<Transform> way = null)
	{
		// On a null camera, ondone is called at once and null is returned, as in the name
		// overload.
		if(SourceCamera == null)
		{
			Debug.LogError("Source Camera is null");
			
			if(ondone != null)
				ondone();
				
			return null;
		}
		
		if(DestCamera == null)
		{
			Debug.LogError("Dest Camera is null");
			
			if(ondone != null)
				ondone();
				
			return null;
		}
        return Trans(mathUtiles.ToList(SourceCamera), mathUtiles.ToList(DestCamera), period, type, onupdate, ondone, way);
	}
	
}
