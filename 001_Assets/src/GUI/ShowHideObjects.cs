/*
 * Reveals a group of objects when the main button is clicked and hides them again after
 * showDuration seconds. While they are shown, the button's collider object is deactivated. The
 * timer uses realtimeSinceStartup, so pausing time scale does not extend it.
 */
using UnityEngine;

	public class ShowHideObjects : MonoBehaviour
	{
		public GameObject mainButtonCollider;
		private float lastTime = 0;
		public GameObject[] allObjects;

		public float showDuration = 5f;

		private bool mouseWasDown = false;

		public bool enableOnStart = false;
		void Start ()
		{
		    foreach (GameObject obj in allObjects)
			{
				obj.SetActive(enableOnStart);
			}
		    if (enableOnStart)
			{
				OnMouseDown();
			}
		}
		
		void Update ()
		{
		    if (mouseWasDown)
		    {
		        var currentTime = Time.realtimeSinceStartup;
		        var diff = currentTime - lastTime;
		        // For example, with showDuration 5 and a click at 12.0 s, the objects are hidden
		        // on the first frame after 17.0 s and the button collider comes back.
		        if (diff > showDuration)
		        {
		            foreach (GameObject obj in allObjects)
		            {
		                obj.SetActive(false);
		            }
		            mouseWasDown = false;
		            mainButtonCollider.SetActive(true);
		            lastTime = Time.realtimeSinceStartup;
		        }
		    }
		}
    	
		public void OnMouseDown() {
			lastTime = Time.realtimeSinceStartup;
			mainButtonCollider.SetActive(false);
			mouseWasDown = true;
			foreach (GameObject obj in allObjects)
			{
				obj.SetActive(true);
			}
		}

}
