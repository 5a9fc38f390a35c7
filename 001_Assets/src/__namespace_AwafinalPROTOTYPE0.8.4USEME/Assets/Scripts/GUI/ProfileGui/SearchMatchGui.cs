/*
 * Spins a progress image continuously and records a close click in canceled for other code to
 * poll.
 */
using System;
using UnityEngine;

public class SearchMatchGui : MonoBehaviour
{
	public Action close;
	
	public bool canceled;

	public UITextureDynamic progressImage;

	Vector3 angle;

	private void Start ()
	{
		close.OnClicked+=onClicked;
		angle = progressImage.transform.localEulerAngles;
	}
	
	private void onClicked (Action self,object data)
	{
		canceled=true;
	}
	
	private void Update ()
	{
		// One full turn per second, with z decreasing each frame.
		angle.z -= Time.deltaTime * 360.0f;
		progressImage.transform.localEulerAngles = angle;
	}

	/// <summary>
	/// Marks every UISprite and UILabel under this object as changed once the animation ends.
	/// </summary>
	void OnAnimationDone ()
	{
		UISprite[] temp = utiles.getAllComponents <UISprite>(transform);
		
		for (int inx = 0; inx < temp.Length; inx++)
		{
			temp [inx].MarkAsChanged ();
		}
		
		UILabel[] templ = utiles.getAllComponents <UILabel>(transform);
		
		for (int inx = 0; inx < templ.Length; inx++)
		{
			templ [inx].MarkAsChanged ();
		}
	}

}
