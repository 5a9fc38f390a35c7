using UnityEngine;
using System.Collections.Generic;

public class ColorPickerButton : MonoBehaviour {
	
	public string colorPrefKey;
	public GameObject colorPicker;
	public Color color;
	private List<CameraState> allCamerasStates;
	
	// Use this for initialization
	void Start () {
		Debug.LogError("delete this");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnClick()
	{
		Debug.LogError("delete this");
	}
	
	public void onColorChanged()
	{
		Debug.LogError("delete this");
	}
	
	private class CameraState {
	}
}
