/*
 * Fades every UIWidget under a GUI object in or out over a real-time duration, then removes the
 * fader component. Callers use showHideGO, which reuses a fader already attached to that GUI
 * object or adds a new one. Each frame alpha moves by elapsed time, and a finished fade-out
 * deactivates the object.
 */
using UnityEngine;

public class FadeInOutWidgets : MonoBehaviour
{
	public UIWidget[] fadeInOutWidgets = new UIWidget[0];

	public float alpha = 0.0f;
	public bool inOutAlpha = false;
	public float inOutAlphaTime = 0.5f;
	public GameObject guiObject;
	private float lastRealTime;
	void Awake ()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}

	public static void showHideGO(GameObject guiObject, GameObject srcObject, bool val, float time)
	{
		// With no source object, all faders share one holder found or created by name, hidden in
		// the hierarchy and not saved.
		if(srcObject == null)  
		{              
			srcObject = GameObject.Find("ObjectsFadderInOut");
			if(srcObject ==null)  
			{
				srcObject = new GameObject("ObjectsFadderInOut"); 
				srcObject.hideFlags = HideFlags.DontSaveInEditor | HideFlags.HideInHierarchy | HideFlags.NotEditable;
			}                    
		}

		FadeInOutWidgets[] scripts = srcObject.GetComponents<FadeInOutWidgets>();
		foreach (FadeInOutWidgets script in scripts) 
		{
			if(script.guiObject == guiObject)
			{
				// Only the direction of a running fade is reversed, so it continues from its
				// current alpha.
				script.inOutAlpha = val;
				return;
			}
		}

		FadeInOutWidgets f = srcObject.AddComponent<FadeInOutWidgets>();
		f.inOutAlphaTime = time;
		f.guiObject = guiObject;
		f.showHideWidgets(val);

		if(val)
			guiObject.SetActive(val);
	}

	void showHideWidgets(bool inOut)
	{
		if(guiObject == null)
			return ;

		inOutAlpha = inOut;   
       
		alpha = inOutAlpha ? 0 : 1;

        fadeInOutWidgets = utiles.GetComponentsBy<UIWidget>(guiObject.transform);
        
		updateWidgets();
	}

	void updateWidgets()
	{
		// Real time is used, so fades still run while Time.timeScale is zero.
		float delta = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;

		if(inOutAlpha)
		{
			if(alpha >= 1)
			{             
				Destroy(this);
				return;
			}

			// Example: with 0.5 s duration and 0.1 s between frames, alpha rises by 0.2 per frame.
			alpha = Mathf.Clamp (alpha + delta / inOutAlphaTime,0, 1);
			for (int i = 0; i < fadeInOutWidgets.Length; i++) 
				fadeInOutWidgets[i].alpha2 = alpha;
		}
		else
		{              
			if(alpha <= 0)
			{          
				
				Destroy(this);            
				
				return;        
			}        
			
			alpha = Mathf.Clamp (alpha - delta / inOutAlphaTime,0, 1);
			for (int i = 0; i < fadeInOutWidgets.Length; i++) 
				fadeInOutWidgets[i].alpha2 = alpha;
			
			if(alpha == 0)
			{
				if(guiObject != null)
					guiObject.SetActive(false);     
				else
					Debug.LogError(" guiObject is null ");
			}
		}               
	}

	void OnDestroy()
	{
		if(fadeInOutWidgets != null)
		{
			for (int i = 0; i < fadeInOutWidgets.Length; i++) 
				fadeInOutWidgets[i].alpha2 = 1;  
		}        
	}

	// Update is called once per frame
	void Update ()
	{           
		updateWidgets();      
	}
}
