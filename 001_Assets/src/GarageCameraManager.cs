/*
 * Switches the garage view between named cameras, looked up first among its own children and then
 * in the whole scene. The first switch treats "Main Camera" as current. A target that is already
 * current is left alone; otherwise CameraTransition moves from the current camera to the target
 * over period seconds.
 */
using UnityEngine;

public class GarageCameraManager : MonoBehaviour
{
	private Camera currentCamera;

	public void SwitchToCamera(string cameraName, float period, CameraTransitionType type)
	{
		Camera target = findCamera(cameraName);
		if(target == null)
		{
			Debug.LogError("Can not find camera " + cameraName);
			return;
		}

		if(currentCamera == null)
		{
			currentCamera = findCamera("Main Camera");
		}

		if(currentCamera == target)
		{
			return;
		}

		if(currentCamera == null)
		{
			// With no current camera the target is simply enabled, with no transition.
			target.enabled = true;
		}
		else
		{
			CameraTransition.Trans(currentCamera, target, period, type, null, null);
		}

		currentCamera = target;
	}

	Camera findCamera(string cameraName)
	{
		Camera cam = utiles.findChildByName<Camera>(gameObject, cameraName);
		if(cam != null)
		{
			return cam;
		}

		GameObject go = GameObject.Find(cameraName);
		if(go != null)
		{
			return go.camera;
		}

		return null;
	}
}
