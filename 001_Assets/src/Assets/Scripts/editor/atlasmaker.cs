/*
 * Packs the textures array into a new 4096 by 4096 texture with 1 pixel of padding and a maximum
 * size of 3000. It then draws the result with its size inside a 400 by 400 box.
 */
using UnityEngine;

public class atlasmaker : MonoBehaviour {
	
	public Texture2D[] textures = new Texture2D[0] ;
	public Texture2D texture = new Texture2D( 4096, 4096 );
	
	// Use this for initialization
	void Start () {
		texture = new Texture2D( 4096, 4096 );
		Debug.Log(texture.name);
		texture.PackTextures( textures , 1, 3000 );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		// Rebuilds the atlas whenever no texture exists.
		if(texture==null) Start();
		GUI.DrawTexture(new Rect(0, 0, 400, 400 ), texture);
		GUI.Box(new Rect(0, 0, 400, 400 ), texture.width+ "  "+texture.height);
	}
	
}
