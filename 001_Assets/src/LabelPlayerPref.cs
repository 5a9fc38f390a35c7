using UnityEngine;

public class LabelPlayerPref : MonoBehaviour 
{
	public string key;
	public string defaultValue;

	private UILabel label;
	private string oldText;

	// Use this for initialization
	void Start () 
	{
		Debug.LogError ("delete this");
	}

	void OnEnable()
	{
		Debug.LogError ("delete this");
	}
	
	// Update is called once per frame
	void Update () 
	{
		Debug.LogError ("delete this");
	}
}
