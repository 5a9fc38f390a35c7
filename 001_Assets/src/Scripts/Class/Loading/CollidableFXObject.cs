/*
 * Destroys its own object when a trigger collider enters it. It first spawns CollisionEffect at
 * its position and rotation, removes that effect after EffectLifeTime seconds, and optionally
 * vibrates the phone for 100 ms. The Android vibrator service is looked up once in the first Start
 * and shared by every instance through static fields.
 */
using UnityEngine;

public class CollidableFXObject : MonoBehaviour {
	
	public GameObject CollisionEffect;
	public float EffectLifeTime = 1f;
	public bool VibrateOnCollision = true;
	
	private static bool VibratorInited = false;
	static AndroidJavaObject Vibrator = null;
	
	// Use this for initialization
	void Start () {
	    if (!VibratorInited)
		{
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			Vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
		
			VibratorInited = true;
		}
	}
	
	void Dummy()
	{
		Handheld.Vibrate();
	}

	/// <summary>
	/// Vibrator is null until some instance's Start has run; the argument is a duration in
	/// milliseconds.
	/// </summary>
	static void Vibrate(long time)
	{
		Vibrator.Call("vibrate", time);	
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (CollisionEffect)
		{
			GameObject effectInst = Instantiate(CollisionEffect) as GameObject;
			
			effectInst.transform.position = transform.position;
			effectInst.transform.rotation = transform.rotation;
			
			Destroy(effectInst, EffectLifeTime);
		}
		
		if (VibrateOnCollision)
		{
			Vibrate(100);
		}
		
		Destroy(gameObject);
	}
}
