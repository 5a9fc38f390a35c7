/*
 * Tints a GUITexture with visibleColor while the mouse position hits it and with hiddenColor
 * otherwise. This check runs each frame, but only while hideOnTouchEnded is set.
 */
using UnityEngine;

	public class HideUnhide : MonoBehaviour
	{
		public GUITexture guiTexture;

		public bool hideOnTouchEnded;

		public Color hiddenColor ;

		public Color visibleColor ;
    	
    	// Use this for initialization
    	void Start ()
    	{
    	    if (null == guiTexture)
    	    {
    	        // Falls back to the GUITexture on this object; Update assumes one was found.
    	        guiTexture = GetComponent("GUITexture") as GUITexture;
    	    }
    	}
    	
    	// Update is called once per frame
    	void Update ()
    	{
    	    if (hideOnTouchEnded)
    	    {
    	        if (guiTexture.HitTest(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z)))
    	        {
    	            guiTexture.color = visibleColor;
    	        }
    	        else
    	        {
    	            guiTexture.color = hiddenColor;
    	        }
    	    }
    	}
}
