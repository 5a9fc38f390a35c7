/*
 * A checkbox component that, on each click, flips isChecked and passes the new value to
 * updateCheckbox.
 */
using UnityEngine;

public class SetPrefsOnCheckbox : MonoBehaviour
{
	
	public UITextureDynamic checkmark;
	public string checkKey;
	public bool isChecked;
	
	void OnEnable()
	{
		Debug.LogError("fix this");
	}
	
	private void Start ()
	{
		Debug.LogError("fix this");
	}
	
	public void updateCheckbox (bool flag)
	{
		Debug.LogError("fix this");
	}

	private void OnClick ()
	{
		isChecked = !isChecked;
		updateCheckbox (isChecked);
	}
}
