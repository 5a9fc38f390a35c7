/*
 * Declares a class named Debug that takes precedence over UnityEngine.Debug for project code, so
 * calls to Debug reach these forwards. The logging, drawing and Break methods pass their call on
 * to Unity only while the static Enable flag is true. The two properties read Unity's values
 * directly, whatever the flag holds.
 */
using UnityEngine;

public class Debug
{
	/// <summary>
	/// Setting this to false at runtime silences every logging, drawing and Break call made through
	/// this class.
	/// </summary>
	public static bool Enable = true;

	public static bool isDebugBuild{
		get{ return UnityEngine.Debug.isDebugBuild;}
	}

	public static bool developerConsoleVisible{
		get{ return UnityEngine.Debug.developerConsoleVisible;}
	}

	/// <summary>
	/// With System not imported, Object here is UnityEngine.Object, the Unity object the console
	/// entry is tied to.
	/// </summary>
	public static void Log(object message, Object context)
	{
		if(Enable)
		{
			UnityEngine.Debug.Log(message, context);
		}
	}

	public static void Log(object message)
	{
		if(Enable)
		{
			UnityEngine.Debug.Log(message);
		}     
	}

	public static void LogWarning(object message)
	{
		if(Enable)
		{
			UnityEngine.Debug.LogWarning(message);
		}     
	}

	public static void LogWarning(object message, Object context)
	{
		if(Enable)
		{
			UnityEngine.Debug.LogWarning(message, context);
		}     
	}

	public static void LogError(object message)
	{
		if(Enable)
		{
			UnityEngine.Debug.LogError(message);
		}
	}

	public static void LogError(object message, Object context)
	{
		if(Enable)
		{
			UnityEngine.Debug.LogError(message, context);
		}
	}

	public static void LogException(System.Exception e)
	{
		if(Enable)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	public static void LogException(System.Exception e, Object context)
	{
		if(Enable)
		{
			UnityEngine.Debug.LogException(e, context);
		}
	}

	public static void Assert(bool condition)
	{
		if(Enable)
		{
		}
	}

	public static void DrawLine(Vector3 p1, Vector3 p2, Color c)
	{
		if(Enable)
		{
			UnityEngine.Debug.DrawLine(p1,p2,c);
		}
	}
	
	public static void Break()
	{
		if(Enable)
		{
			UnityEngine.Debug.Break ();
		}
	}

	public static void DrawRay(Vector3 p, Vector3 n)
	{
		if(Enable)
		{
			UnityEngine.Debug.DrawRay(p,n);
		}
	}

	public static void DrawRay(Vector3 p, Vector3 n, Color c)
	{
		if(Enable)
		{
			UnityEngine.Debug.DrawRay(p,n,c);
		}
	}
}
