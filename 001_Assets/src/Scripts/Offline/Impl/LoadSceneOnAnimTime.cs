/*
 * Plays a child shutter animation, loads LevelName once it finishes, and survives the scene change
 * to release the shutter.
 */
using UnityEngine;

public class LoadSceneOnAnimTime : MonoBehaviour
{
	public string LevelName; 
	ShutterClass shutter;
	bool levelLoaded;

	// Use this for initialization
	void Start ()
	{       
		shutter = GetComponentInChildren<ShutterClass>();
		if(shutter == null)
		{
			// Update reads shutter every frame, so the object goes away when none exists.
			Destroy(gameObject);
			return;
		}
		
		shutter.back_Anim = true;

		DontDestroyOnLoad(gameObject);
	}

	public void LoadTheLevel()
	{              
		// animFinished stays true over many frames; the flag keeps the load to one call.
		if(!levelLoaded)
		{          
			LoadingGui.Load(LevelName);   
			levelLoaded = true;
		}        
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(shutter.animFinished)
		{
			LoadTheLevel();
		}
	}

	void OnLevelWasLoaded()
	{              
		if(levelLoaded)
		{             
			shutter.back_Anim = false;                 
			shutter.isPaused = false;                 
		}
	}
}
