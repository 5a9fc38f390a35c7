using UnityEngine;

public class PageInfo : MonoBehaviour {

    private string title;
	// Use this for initialization
	void Start () {
	
	}
	
	public string Title{
		get{return title;}
		set{title = value;}
	}
}
