/*
 * Holds a named set of car paint colors parsed from strings of four dash-separated channels in the
 * 0-255 range; the name-only constructor leaves every color at its default.
 */
using UnityEngine;

public class CarColorStock
{

	public string name;
	public Color primaryColor;
	public Color secondaryColor;
	public Color reflectionColor;
	public Color lodReflectionColor;
	
	public CarColorStock(string Name, string PrimaryColor, string SecondaryColor, string ReflectionColor, string LodReflectionColor)
	{
		// A name equal to the separator is logged as an error, but the stock is still built.
		if (Name == CarColors.SeparatorStr) { 
			Debug.LogError("Wrong Separator Arguments!!");
		} 
		name = Name;
		primaryColor = TryColorFromStr(PrimaryColor);
		secondaryColor = TryColorFromStr(SecondaryColor);
		reflectionColor = TryColorFromStr(ReflectionColor);
		lodReflectionColor = TryColorFromStr(LodReflectionColor);
	}
	
	public CarColorStock(string Name)
	{
		name = Name;
	}

	private Color TryColorFromStr(string value)
	{
		Vector4 result = Vector4.zero;
		
		// "255-128-0-255" gives (1, 0.502, 0, 1); any value that does not split into exactly four
		// numbers logs an error and returns blue, and since the dash splits, no channel can carry
		// a minus sign.
		string[] vs = value.Split("-"[0]);
		
		// must split into four parts, each convertible to float
		if (vs.Length == 4 &&
		    float.TryParse(vs[0], out result.x) &&
		    float.TryParse(vs[1], out result.y) &&
		    float.TryParse(vs[2], out result.z) &&
		    float.TryParse(vs[3], out result.w))
		{
			return new Color(result.x / 255.0f, result.y / 255.0f, result.z / 255.0f, result.w / 255.0f);
		}
		
		Debug.LogError("Invalid Color Value[" + value + "]");
		
		return Color.blue;
	}
	
	private void DrawQuad(Rect position, Color color)
	{
	}
	
	public bool OnGUI(Material gotmaterial)
	{
		return false;
	}
	
	private void drawColors()
	{
	}
	
	private bool isSelected(Material gotmaterial)
	{
		// Only the primary, secondary and reflection colors are compared; lodReflectionColor is
		// ignored.
		if (gotmaterial.GetColor("_Color") != primaryColor)
			return false;
		if (gotmaterial.GetColor("_SecondaryColor") != secondaryColor)
			return false;
		if (gotmaterial.GetColor("_ReflectColor") != reflectionColor)
			return false;
		return true;
	}
}
