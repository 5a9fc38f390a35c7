/*
 * Places this object's camera viewport in one screen corner, with size given as a fraction of the
 * screen, once in Start.
 */
using UnityEngine;

public class SpeedoHUD : MonoBehaviour {
	public enum SpeedoMeterAlighn
	{
		TopLeft= 0,
		TopRight,
		BottomLeft,
		BottomRight
	}
	
	public SpeedoMeterAlighn alighnment = SpeedoMeterAlighn.BottomRight;
	public Vector2 size ;
	Vector2 offset;
	
	void Start(){
		// Viewport y runs up from the bottom, so the top corners use 1 minus the height; for
		// example, size.y 0.3 gives y 0.7.
		switch (alighnment) {
			case SpeedoMeterAlighn.TopLeft:
				offset.x = 0f;
				offset.y = 1-size.y;
				break;
			case SpeedoMeterAlighn.TopRight:
				offset.x = 1-size.x;
				offset.y = 1-size.y;
				break;
			case SpeedoMeterAlighn.BottomLeft:
				offset.x = 0f;
				offset.y = 0f;						
				break;
			case SpeedoMeterAlighn.BottomRight:
				offset.x = 1-size.x;
				offset.y = 0f;						
				break;
		}
		camera.rect = new Rect(offset.x,offset.y,size.x,size.y);		
	}
	
	void Update () {
	  
	}
}
