using UnityEngine;
using System.Collections;

public class ConnectingTesting : MonoBehaviour
{
	/// <summary>
	/// The message reporting various infomation (like game status, etc) in a few seconds
	/// </summary>
	public UILabel message;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnEnable()
	{
		// Started by name so that OnDisable's StopAllCoroutines ends it.
		StartCoroutine("testConnection");
	}
	
	IEnumerator testConnection()
	{
		NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		lobby.NextState("InitState");
		
		message.text = "checking connection";
	
		// Start/Poll the connection test, report the results in a label and 
		// react to the results accordingly
		ConnectionTesterStatus result = Network.TestConnection();
		// Polled once per frame until the result is known.
		while (result == ConnectionTesterStatus.Undetermined)
		{
			yield return null;
			result = Network.TestConnection();
		}
		
		yield return new WaitForSeconds(0.1f);
		message.text = result.ToString();
		
		Debug.Log("ConnectingTesting : " + result.ToString());
		
		yield return new WaitForSeconds(0.9f);
		
		// This runs OnDisable. Enabling the object again reruns the test.
		gameObject.SetActive(false);
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
