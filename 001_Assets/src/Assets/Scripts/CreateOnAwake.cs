using UnityEngine;

public class CreateOnAwake: MonoBehaviour {

// editor accesible stuff
[System.Serializable] public class prefabRef {
	public GameObject  prefab;
	public bool        toMainRoot;
	public GameObject  instance;
	public Vector3     localPosition =  Vector3.zero;
	public Vector3     localRotation =  Vector3.zero;
	public Vector3     localScale    =  Vector3.one;
}
public      prefabRef[]   prefabs = new prefabRef[0];
// end:  editor accesible stuff

public void  Awake () {
	if (!enabled) return;

	foreach (prefabRef entry in prefabs) {
		if (entry.instance != null) continue;        // already loaded
		if (entry.prefab   == null) continue;        // missing prefab ref

		entry.instance     = gameObject;             // prevent double instancing - overridden below after instancing

			GameObject  obj = entry.instance = GameObject.Instantiate(entry.prefab) as GameObject;
			obj.name        = entry.prefab.name;

		if (!entry.toMainRoot) {
			obj.transform.parent           = transform;
			obj.transform.localPosition    = entry.localPosition;
			obj.transform.localRotation    = Quaternion.Euler(entry.localRotation);
			obj.transform.localScale       = entry.localScale;
		} else {
			obj.name = "_inst_" + obj.name;
		}
	}
}

// Use this for initialization
void Start () {	
}

// Update is called once per frame
void Update () {
}
}
