/*
 * Activates each group whose level is at or below controlValue, clamped to 0 to 100, and
 * deactivates the rest, only on frames where the value changed. Newly active objects with an
 * AnimatedTextureUV get their index reset to -1.
 */
using UnityEngine;

public class reactionManager : MonoBehaviour {
	[System.Serializable]
	public class goLevel
	{
		public int level;
		public GameObject[] objects;
	}
	public goLevel[] rectionObjects;
	public int controlValue;
	/// <summary>
	/// -1 lies outside the clamped range, so the first frame always applies.
	/// </summary>
	int l_controlValue = -1;
	
	void update()
	{
		foreach (goLevel gol in rectionObjects)
		{
			bool enabled =  controlValue >= gol.level;
			foreach (GameObject go in gol.objects)
			{
				go.SetActive(enabled);
				if (enabled)
				{
					AnimatedTextureUV ani = go.GetComponent<AnimatedTextureUV>();
					if (ani)
						ani.index = -1;
				}
			}
		}
	}
	void Update () {
		controlValue = Mathf.Clamp(controlValue, 0, 100);
		
		if (l_controlValue != controlValue)
		{
			update ();
		}
		l_controlValue = controlValue;
	}
}
