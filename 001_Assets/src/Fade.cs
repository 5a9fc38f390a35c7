/*
 * Sets the alpha of the cached textures, labels, sliced sprites and renderer materials gathered
 * from its object, leaving each color's RGB unchanged. Components are collected once in Awake, so
 * ones added later are not affected.
 */
using UnityEngine;

public class Fade : MonoBehaviour
{
	private UITextureDynamic[] textures;
	private UILabelDynamic[] labels;
	private UISlicedSprite[] ssprites;
	private Renderer[] renderers;
	
	void Awake()
	{
		textures = utiles.getAllComponents<UITextureDynamic>(this.gameObject);
		labels = utiles.getAllComponents<UILabelDynamic>(this.gameObject);
		ssprites = utiles.getAllComponents<UISlicedSprite>(this.gameObject);
		renderers = utiles.getAllComponents<Renderer>(this.gameObject);
	}
	
	public void Set(float alpha)
	{
		for (int i = 0; i < textures.Length; ++i)
		{
			UITextureDynamic td = textures[i];
			Color color = td.TextureColor;
			color.a = alpha;
			td.TextureColor = color;
		}
		
		for(int i = 0; i < labels.Length; ++i)
		{
			UILabelDynamic ld = labels[i];
			Color color = ld.color;
			color.a = alpha;
			ld.color = color;
		}
		
		for(int i = 0; i < ssprites.Length; ++i)
		{
			UISlicedSprite ss = ssprites[i];
			Color color = ss.color;
			color.a = alpha;
			ss.color = color;
		}
		
		for(int i = 0; i < renderers.Length; ++i)
		{
			// This edits the shared material, so every renderer using that material changes alpha
			// too. Materials without a "_Color" property are skipped.
			Material mat = renderers[i].sharedMaterial;
			if(mat.HasProperty("_Color"))
			{
				Color color = mat.color;
				color.a = alpha;
				mat.color = color;
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public static void SetFadeTo(GameObject obj,float alpha)
	{
		if(obj == null)
		{
			Debug.LogError("SetFadeTo nul obj");
			return;
		}
		
		// A Fade is added on first use, so callers need not attach one beforehand.
		Fade f = obj.GetComponent<Fade>();
		if(f == null)
		{
			f = obj.AddComponent<Fade>();
		}
		f.Set(alpha);
	}
}
