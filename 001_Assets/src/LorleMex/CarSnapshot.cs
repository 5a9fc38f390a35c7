/*
 * Holds one car's saved look (index, key, three packed colors, CPI, hood) and paints it onto the
 * first material of a renderer. SetCarImageTo loads base, color-mask and reflection textures from
 * Resources under theme1/<resolution>/Cars/<Key>_..., then picks a shader by checking whether Key
 * is in the marketplace's special-car list. That list is fetched on first use and kept in a static
 * field shared by every instance.
 */
using System;
using System.Collections.Generic;
using LorleMex;
using ProtoBuf.Meta;
using UnityEngine;

namespace LorleMex
{
	/// <summary>
	/// class CarSnapshot
	/// </summary>
	public class CarSnapshot
	{

		/// <summary>
		/// Shared by all instances; it stays null until the first lookup, and a null result from
		/// the marketplace is fetched again on the next call.
		/// </summary>
		static  List<ProfileV0.Market.Item> specialCars = null;
		/// <summary>
		/// Linear scan of the cached list by Key; returns false when the list is null or has no
		/// matching key.
		/// </summary>
		private bool isSpecialCar(string carname)
	{
		if(specialCars == null)
		{
			specialCars = WizardManager.Current.Profile.MarketPlace.GetAllSpecialCars(); 
		}
		bool special = false;
		if(specialCars != null)
		{
			for(int i=0;i<specialCars.Count;i++)
			{
			if(specialCars[i].Key == carname)
				{
					special = true;
					break;
				}
			}
		}
		return special;	
		
	}
	
		public int Index;
		
		public String Key;
		public int Color1;
		public int Color2;
		public int Color3;
		public double CPI;
		public int Hood;
	
	/// <summary>
	/// Setups the car.
	/// </summary>
	/// <param name="carMesh">The Car renderer</param>
	public void SetCarImageTo (Renderer carMesh) {
		// Without a renderer that has at least one material nothing is changed; only materials[0]
		// is touched below.
		if (carMesh != null && carMesh.materials.Length>0) {
	
			Color cc1 = utiles.ToColor(Color1) ;
			Color cc2 = utiles.ToColor(Color2) ;
			Color cc3 = utiles.ToColor(Color3) ;
            var path = "theme1";
            var imageResolution = QualityManager.gui_theme_reselution;
            // Texture names are built as <Key>_base, <Key>_colormask and <Key>_reflection inside
            // the theme and resolution folder.
            Texture2D carBase = (Texture2D)Resources.Load(path + "/" + imageResolution + "/Cars/" + Key + "_base", typeof(Texture2D));
            Texture2D colorMask = (Texture2D)Resources.Load(path + "/" + imageResolution + "/Cars/" + Key + "_colormask", typeof(Texture2D));
            Texture2D reflection = (Texture2D)Resources.Load(path + "/" + imageResolution + "/Cars/" + Key + "_reflection", typeof(Texture2D));
	
			bool isSpecial = false;

			if(isSpecialCar(Key))
			{
				carMesh.materials[0].shader = Shader.Find("Telvabex/GUI_Reflection_Diffuse");
				isSpecial = true;
			}
			else
			{
                carMesh.materials[0].shader = Shader.Find("Telvabex/GUI_Reflection_Diffuse_Colored");
			}
                // A texture that failed to load is skipped, leaving whatever the material already
                // had in that slot.
                if (carBase)
                    carMesh.materials[0].SetTexture("_MainTex", carBase);
                if (colorMask)
                    carMesh.materials[0].SetTexture("_ColorMask", colorMask);
                if (reflection)
                    carMesh.materials[0].SetTexture("_Flat", reflection);
			// Special cars use the shader without color tinting, so Color1 and Color2 are applied
			// only to ordinary cars.
			if(!isSpecial)
			{
					carMesh.materials[0].SetColor("_Color", new Color(cc1.r,cc1.g,cc1.b,cc1.a));
					carMesh.materials[0].SetColor("_SecondaryColor", new Color(cc2.r,cc2.g,cc2.b,cc2.a));
			}
			// Color3 is applied as the reflection color to every car, special or not.
			carMesh.materials[0].SetColor("_ReflectColor", new Color(cc3.r,cc3.g,cc3.b,cc3.a));
		}
		}
	}
}
