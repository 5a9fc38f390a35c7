/*
 * Logs an error when started, on every enable and from its selection and text handlers;
 * UppercaseFirst returns an empty string.
 */
using UnityEngine;
using LorleMex;

public class telvabex_pathdriftSetter : MonoBehaviour
{
	public GameObject root;

	// Use this for initialization
	void Start()
	{
        detectunlocked();
	}

	void OnEnable()
	{
        detectunlocked();
	}
	
    void detectunlocked()
    {
        Debug.LogError("delete this");
    }

	void OnSelectItem(GameObject level)
	{
        Debug.LogError("delete this");
	}

	public string UppercaseFirst(string s)
	{
        Debug.LogError("delete this");
		return string.Empty;
	}
}
