/*
 * Holds the car paint presets as static tables and looks them up by name. Body, tire, neon and
 * smoke presets each sit in their own array. Each entry is built from a name and four
 * dash-separated strings of four numbers, which the CarColorStock or CarColorStock2 constructor
 * receives. Each of the four getters scans one table from start to end and returns the first entry
 * whose name equals the given string exactly, or null when none does. The tables and fields are
 * public static, so every caller shares and can change the same copies.
 */
using UnityEngine;



public static class CarColors
{
	public static bool Switch = false;
   	public static bool didMatch=false;
   	public static bool didMatch2=false;
   	
   	/// <summary>
   	/// Static field initializers run in textual order, so this string is already set when the
   	/// separator entries in CarColorStocks are built. Declared after that array, those entries
   	/// would receive null instead.
   	/// </summary>
   	public static string SeparatorStr="Separator";
   	/// <summary>
   	/// new Color() is the all-zero struct, so the tire color starts as black with zero alpha until
   	/// something assigns it.
   	/// </summary>
   	public static Color TireColor = new Color();
	/// <summary>
	/// Unity colors take components from 0 to 1, so each byte-style value is divided by 255: 50/255
	/// gives about 0.196 for red, green, blue and alpha alike.
	/// </summary>
	public static Color Matt = new Color(50f/ 255f, 50f/ 255f, 50f/ 255f, 50f/ 255f);
	
	/// <summary>
	/// Main body presets, searched by getCarColorStock. Names are matched exactly and
	/// case-sensitively, and only the first entry with a given name is ever returned, so a new
	/// preset needs a name not used above it. The separator entries are built from SeparatorStr
	/// alone, and a lookup of that name returns the first of them.
	/// </summary>
	public static CarColorStock[] CarColorStocks =
	new CarColorStock[]{
		new CarColorStock( "Red" , "180-0-0-255" ,  "180-0-0-255" ,  "140-140-140-0",  "140-140-140-128" ),	
		new CarColorStock( "Blue" , "0-50-220-255"  , "0-50-220-255"  , "140-140-140-0",   "140-140-140-128" ),
		new CarColorStock( "Green" , "0-200-0-255"  , "0-200-0-255"  , "140-140-140-0",  "140-140-140-128"  ) ,
		new CarColorStock( "Yellow" , "220-200-0-255"  ,"220-200-0-255"  , "140-140-140-0" ,  "140-140-140-128" ) ,	
		new CarColorStock( "Orange" , "250-100-0-255"  , "250-100-0-255"  , "140-140-140-0",  "140-140-140-128"   ) ,
		new CarColorStock( "Magenta" , "225-0-175-255"  , "225-0-175-255"  , "250-250-250-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Purple" , "90-35-125-255"  , "90-35-125-255"  , "180-180-180-0",  "140-140-140-128"   ) ,
		new CarColorStock( "Grey" , "90-90-90-255"  , "90-90-90-255"  , "250-250-250-0",  "140-140-140-128"  ) ,
		new CarColorStock( "Black" , "5-5-5-255"  , "5-5-5-255"  , "140-140-140-0",  "140-140-140-128"  ) ,
		new CarColorStock( "White" , "210-210-210-255"  , "210-210-210-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "BloodRed" , "95-0-0-255"  , "95-0-0-255"  , "140-140-140-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "RoyalBlue" , "0-40-80-255"  , "0-40-80-255"  , "160-160-160-0",  "140-140-140-128"  ) ,
		new CarColorStock( "InkBlue" , "11-16-81-255"  , "11-16-81-255"  , "250-250-250-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "RoyalGreen" , "0-60-25-255"  , "0-60-25-255"  , "250-250-250-0",  "140-140-140-128" ) ,
		new CarColorStock( "Lime" , "100-200-0-255"  , "100-200-0-255"  , "200-200-0-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "DarkYellow" , "230-175-0-255"  , "230-175-0-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,		
		new CarColorStock( "OrangeRed" , "250-50-0-255"  , "250-50-0-255"  , "180-180-180-0",  "140-140-140-128"  ) ,	
		new CarColorStock( "HotPink" , "250-60-90-255"  , "250-60-90-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,	
		new CarColorStock( "SmokeGrey" , "40-40-40-255"  , "40-40-40-255"  , "140-140-140-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "BlackMatt" , "25-25-25-255"  , "25-25-25-255"  , "20-20-20-20",  "140-140-140-128"  ) ,
		new CarColorStock( "BlackGloss" , "5-5-5-255"  , "5-5-5-255"  , "250-250-250-250",  "140-140-140-128" ) ,
		new CarColorStock( "Pearl" , "185-175-160-255"  , "185-175-160-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		
		//Retros
		new CarColorStock( "Retro1" , "10-30-100-255" , "230-175-0-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Retro2" , "220-200-0-255" , "95-0-0-255"  , "180-180-180-0",  "140-140-140-128"  ) ,
		new CarColorStock( "Retro3" , "10-30-100-255" , "250-100-0-255"  , "180-180-180-0" ,  "140-140-140-128" ) ,
		new CarColorStock( "Retro4" , "55-120-110-255" , "255-100-20-255"  , "250-250-255-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Retro5" , "50-25-0-255" , "230-175-0-255"  , "250-250-255-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Retro6" , "35-40-0-255" , "230-175-0-255"  , "250-250-255-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Retro7" , "165-140-100-255" , "130-1-1-255"  , "250-250-255-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Retro8" , "70-70-70-255" , "0-125-185-255"  , "250-250-255-0" ,  "140-140-140-128"  ) ,
		//Swiss Colors
		new CarColorStock( "SwissWhite" , "200-190-175-255" , "95-0-0-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "SwissBlack" , "5-5-5-255" , "95-0-0-255"  , "140-140-140-0",  "140-140-140-128"  ) ,
		new CarColorStock( "SwissBlue" , "0-40-80-255" , "95-0-0-255"  , "140-140-140-0" ,  "140-140-140-128"  ) ,
		
		//Original ToxSmoke  Colors
		new CarColorStock( "BlacknWhite" , "5-5-5-255" , "220-220-220-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "WhitenBlack" , "210-210-210-255" , "5-5-5-255"  , "180-180-180-0" ,  "140-140-140-128" ) ,
		new CarColorStock( "BlacknGreen" , "5-5-5-255" , "110-240-0-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "BlacknOrange" , "5-5-5-255" , "250-100-0-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "BlacknYellow" , "5-5-5-255" , "230-175-0-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "BlacknBlue" , "5-5-5-255" , "0-150-255-255"  , "180-180-180-0",  "140-140-140-128"  ) ,
		new CarColorStock( "BlacknPink" , "5-5-5-255" , "250-60-90-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "ToxicGreen" , "110-240-0-255" , "5-5-5-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "ToxicOrange" , "250-100-0-255" , "5-5-5-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "ToxicYellow" , "230-175-0-255" , "5-5-5-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "ToxicBlue" , "0-150-255-255" , "5-5-5-255"  , "180-180-180-0",  "140-140-140-128"  ) ,
		new CarColorStock( "ToxicPink" , "250-60-90-255" , "5-5-5-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		
		//Chrome and Gold
		new CarColorStock( "Chrome" , "40-40-40-255" , "40-40-40-255"  , "255-255-255-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Gold" , "120-85-0-255" , "120-85-0-255"  , "230-175-0-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "ChromeBlue" , "0-35-100-255" , "0-35-100-255"  , "0-255-255-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Dragonfly" , "0-35-100-255" , "0-35-100-255" , "0-200-0-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Orb" , "0-35-100-255" , "0-35-100-255"  , "220-0-0-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Wine" , "5-5-5-255" , "5-5-5-255" , "255-0-0-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Maybelline" , "255-0-0-255" , "255-0-0-255"  , "0-50-255-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Emerald" , "0-60-110-255" , "0-60-110-255"  , "230-175-0-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "Venom" , "0-60-25-255" , "0-60-25-255"  , "230-175-0-255" ,  "140-140-140-128"  ) ,
		new CarColorStock( "SwissBlackFlipped" , "95-0-0-255" , "5-5-5-255" , "140-140-140-0",  "140-140-140-128"  ) ,
		
		
		
		//Needs to be here to watch For spacing word not to be Car Value Setter
		new CarColorStock(SeparatorStr), //Separator
		new CarColorStock(SeparatorStr), //Separator
		new CarColorStock(SeparatorStr), //Separator
		
		new CarColorStock( "Police" , "205-195-180-255" ,  "205-195-180-255" ,  "180-180-180-0",  "140-140-140-128" ),
		new CarColorStock( "PoliceChrome" , "40-40-40-255" ,  "0-40-0-255" ,  "255-255-255-255",  "140-140-140-128" ),	
		new CarColorStock( "PoliceGold" , "120-85-0-255" ,  "0-40-0-255" ,  "230-175-0-255",  "140-140-140-128" ),	
		
		//Needs to be here to watch For spacing word not to be Car Value Setter
		new CarColorStock(SeparatorStr), //Separator
	};
	
	
	/// <summary>
	/// Tire presets use CarColorStock2 rather than CarColorStock and are found only through
	/// getCarColorStock2. Every name here carries the tire_ prefix, so a lookup must include it,
	/// e.g. "tire_Chrome".
	/// </summary>
	public static CarColorStock2[] CarColorStocks2 =
	new CarColorStock2[]{
		//Tire
		new CarColorStock2( "tire_Grey" , "90-90-90-255"  , "90-90-90-255"  , "250-250-250-0",  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_SmokeGrey" , "40-40-40-255"  , "40-40-40-255"  , "140-140-140-0" ,  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_BlackGloss" , "5-5-5-255"  , "5-5-5-255"  , "250-250-250-250",  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_BlackGloss2" , "5-5-5-255"  , "5-5-5-255"  , "200-200-200-250",  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_BlackMatt" , "25-25-25-255"  , "25-25-25-255"  , "20-20-20-20",  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_White" , "240-240-240-255"  , "240-240-240-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_Chrome" , "40-40-40-255"  , "40-40-40-255" , "255-255-255-255",  "140-140-140-128"  ) ,
		new CarColorStock2( "tire_Gold" , "120-85-0-255" , "120-85-0-255"  , "230-175-0-255" ,  "140-140-140-128"  )
	};
	
	
	
	/// <summary>
	/// Neon presets, searched by getNeonColorStocks. Names carry the neon_ prefix, so the
	/// same-named body entries in CarColorStocks, such as "Red", are separate objects that a neon
	/// lookup never reaches.
	/// </summary>
	public static CarColorStock[] NeonColorStocks =
	new CarColorStock[]{
		new CarColorStock( "neon_Black" , "5-5-5-255"  , "5-5-5-255"  , "140-140-140-0",  "140-140-140-128" ),
		new CarColorStock( "neon_Red" , "180-0-0-255"  , "180-0-0-255"  , "140-140-140-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "neon_Blue" , "0-50-220-255"  , "0-50-220-255"  , "140-140-140-0",  "140-140-140-128"  ) ,
		new CarColorStock( "neon_Green" , "0-200-0-255"  , "0-200-0-255"  , "140-140-140-0",  "140-140-140-128" ) ,
		new CarColorStock( "neon_Yellow" , "220-200-0-255"  , "220-200-0-255"  , "140-140-140-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "neon_Orange" , "250-100-0-255"  , "250-100-0-255"  , "140-140-140-0",  "140-140-140-128"  )
	};
	
	
	/// <summary>
	/// Smoke presets, searched by getSmokeColorStocks; names carry the smoke_ prefix.
	/// </summary>
	public static CarColorStock[] SmokeColorStocks =
	new CarColorStock[]{
		new CarColorStock( "smoke_White" , "210-210-210-255"  , "210-210-210-255"  , "180-180-180-0" ,  "140-140-140-128"  ) ,
		new CarColorStock( "smoke_Red" , "180-0-0-255"  , "180-0-0-255"  , "140-140-140-0" ,  "140-140-140-128" ) ,
		new CarColorStock( "smoke_Blue" , "0-50-220-255"  , "0-50-220-255"  , "140-140-140-0" ,  "140-140-140-128" ) ,
		new CarColorStock( "smoke_Green" , "0-200-0-255"  , "0-200-0-255"  , "140-140-140-0",  "140-140-140-128"  ) ,
		new CarColorStock( "smoke_Yellow" , "220-200-0-255"  , "220-200-0-255"  , "140-140-140-0",  "140-140-140-128" ) ,
		new CarColorStock( "smoke_Orange" , "250-100-0-255"  , "250-100-0-255"  , "140-140-140-0",  "140-140-140-128" ) ,
		new CarColorStock( "smoke_Purple" , "90-35-125-255"  , "90-35-125-255"  , "180-180-180-0",  "140-140-140-128"  )
	};
	
	/// <summary>
	/// Linear scan with C# string ==, which is ordinal and case-sensitive. "smoke_White" returns
	/// the first entry, while "White", "smoke_white" and a null argument all fall through to null,
	/// which callers must handle.
	/// </summary>
	public static CarColorStock getSmokeColorStocks( string n)
	{
		// Returns from inside the loop at the first match, so later entries with the same name are
		// never examined.
		foreach(CarColorStock c in SmokeColorStocks)
		{	
			if(c.name == n)
			{
				return c;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same first-match scan over NeonColorStocks: "neon_Red" returns the second entry, while
	/// "neon_Purple" has no entry and gives null.
	/// </summary>
	public static CarColorStock getNeonColorStocks( string n)
	{
		foreach(CarColorStock c in NeonColorStocks)
		{	
			if(c.name == n)
			{
				return c;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Scans the body table in order, so with duplicate names the earliest wins. "Separator"
	/// returns the first separator entry, and any unlisted name gives null, which callers must
	/// check before use.
	/// </summary>
	public static CarColorStock  getCarColorStock(string n)
	{
		foreach(CarColorStock c in CarColorStocks)
		{	
			if(c.name == n)
			{
				return c;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same scan over the tire table. It returns CarColorStock2, so a tire preset is never found by
	/// getCarColorStock and a body preset is never found here.
	/// </summary>
	public static CarColorStock2  getCarColorStock2(string n)
	{
		foreach(CarColorStock2 c in CarColorStocks2)
		{	
			if(c.name == n)
			{
				return c;
			}
		}
		return null;
	}
}
