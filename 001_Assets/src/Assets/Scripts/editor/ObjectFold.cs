/*
 * Stores values per profile for chosen public properties or fields of a Unity object and writes
 * them back by reflection. Each name gets a PropertyEnabled record whose id is the start of a
 * block in the list for its value type; the block has one slot per profile, all seeded with the
 * value given when the name was first registered. setPropertyEnable or getPropertyEnable registers
 * names, getPropertyValue reads slot id plus profileId, and applyProperties copies every enabled
 * entry for one profile onto objectId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class PropertyEnabled
{
	/// <summary>
	/// Member name looked up as a property or field on objectId.
	/// </summary>
	public string pName;
	public bool enabledValue;
	/// <summary>
	/// Start index of this entry's block in the list that matches its type.
	/// </summary>
	public int id;
}

[System.Serializable]
public class ObjectFold
{
	public UnityEngine.Object objectId;
	
	public bool foldValue;
	
	public List<PropertyEnabled> properties = new List<PropertyEnabled>();
	
	public List<Vector2>vector2s = new List<Vector2>();
	public List<Vector3>vector3s = new List<Vector3>();
	public List<Vector4>vector4s = new List<Vector4>();
	public List<float>floats = new List<float>();
	public List<int>ints = new List<int>();
	public List<bool>bools = new List<bool>();
	public List<string>strings = new List<string>();
	public List<Rect>rects = new List<Rect>();
	public List<Color>colors = new List<Color>();
	public List<int>enums = new List<int>();
	public List<UnityEngine.Object>gameobjects = new List<UnityEngine.Object>();
	
	/// <summary>
	/// The profile count sets how many slots each registered value gets.
	/// </summary>
	private string[] profiles { get { return GamePrfileObject.profiles; } }
	
	/// <summary>
	/// Appends one slot per profile to the list for ptype and records where they start. Example:
	/// with 3 profiles and 2 ints already stored, id becomes 2 and slots 2 to 4 hold pvalue. A type
	/// that matches no branch adds nothing and leaves id at 0.
	/// </summary>
	public void getPropertyMemory( ref PropertyEnabled pe, object pvalue, Type ptype)
	{
		int pr_length = profiles.Length;
		if (ptype==typeof(int))
		{
			pe.id = ints.Count;
			for (int i=0; i<pr_length; i++)
			ints.Add((int)pvalue);
		}
		else if (ptype==typeof(bool))
		{
			pe.id=bools.Count;
			for (int i=0; i<pr_length; i++)
			bools.Add((bool)pvalue);
			
		}
		else if (ptype==typeof(float))
		{
			pe.id = floats.Count;
			for (int i=0; i<pr_length; i++)
			floats.Add((float)pvalue);
		}
		else if (ptype == typeof(Color ))
		{
			pe.id = colors.Count;
			for (int i=0; i<pr_length; i++)
			colors.Add((Color )pvalue);
			
		}
		else if (ptype == typeof(string))
		{
			pe.id = strings.Count;
			for (int i=0; i<pr_length; i++)
			strings.Add((string )pvalue);
			
		}
		else if (ptype == typeof(Vector2))
		{
			pe.id = vector2s.Count;
			for (int i=0; i<pr_length; i++)
			vector2s.Add((Vector2 )pvalue);
			
		}
		else if (ptype == typeof(Vector3))
		{
			pe.id = vector3s.Count;
			for (int i=0; i<pr_length; i++)
			vector3s.Add((Vector3 )pvalue);
			
		}
		else if (ptype == typeof(Vector4))
		{
			pe.id = vector4s.Count;
			for (int i=0; i<pr_length; i++)
			vector4s.Add((Vector4 )pvalue);
			
		}
		else if (ptype == typeof(Rect))
		{
			pe.id = rects.Count;
			for (int i=0; i<pr_length; i++)
			rects.Add((Rect )pvalue);
			
		}
		else if (typeof(UnityEngine.Object).IsAssignableFrom(ptype) )
		{
			pe.id = gameobjects.Count;
			for (int i=0; i<pr_length; i++)
			gameobjects.Add((UnityEngine.Object)pvalue);
		}
		else if (typeof(System.Enum).IsAssignableFrom(ptype))
		{
			pe.id = enums.Count;
			for (int i=0; i<pr_length; i++)
			enums.Add((int)pvalue);
		}
	}
	/// <summary>
	/// pname must already be registered, and profileId must be below the profile count used then.
	/// ptype must pick the same list as at registration, or the index lands in another list.
	/// </summary>
	public object getPropertyValue(string pname, int profileId, Type ptype)
	{
		PropertyEnabled pe = getProperty(pname);
		if (ptype==typeof(int))
		{
			return ints[ profileId + pe.id ];
		}
		else if (ptype==typeof(bool))
		{
			return bools[ profileId + pe.id];
			
		}
		else if (ptype==typeof(float))
		{
			return floats[ profileId + pe.id];
		}
		else if (ptype == typeof(Color ))
		{
			return colors[ profileId + pe.id];
			
		}
		else if (ptype == typeof(string))
		{
			return strings[ profileId + pe.id];
			
		}
		else if (ptype == typeof(Vector2))
		{
			return vector2s[ profileId + pe.id];
			
		}
		else if (ptype == typeof(Vector3))
		{
			return vector3s[ profileId + pe.id];
			
		}
		else if (ptype == typeof(Vector4))
		{
			return vector4s[ profileId + pe.id];
			
		}
		else if (ptype == typeof(Rect))
		{
			return rects[ profileId + pe.id];
			
		}
		else if (typeof(UnityEngine.Object).IsAssignableFrom(ptype) )
		{
			return gameobjects[ profileId + pe.id];
		}
		else if (typeof(System.Enum).IsAssignableFrom(ptype))
		{
			return enums[ profileId + pe.id];
		}
		// Types with no list return null.
		return null;
	}
	
	PropertyEnabled getProperty( string pname)
	{
		// Linear search by name; the first match wins.
		for (int i=0; i<properties.Count; i++)
		{
			if (properties[i].pName==pname)
				return properties[i];
		}
		return null;
	}
	
	/// <summary>
	/// An unknown name is registered as disabled, with every profile slot seeded from pvalue.
	/// </summary>
	public bool getPropertyEnable(string pname, object pvalue, Type ptype)
	{
		PropertyEnabled pe = getProperty(pname);
		if (pe != null)
			return pe.enabledValue;
		else
		{
			setPropertyEnable(pname, pvalue, ptype, false);
			return false;
		}
	}
	/// <summary>
	/// For an existing entry only the flag changes; its stored values stay as they are.
	/// </summary>
	public void setPropertyEnable(string pname, object pvalue, Type ptype, bool val)
	{
		PropertyEnabled pe = getProperty(pname);
		if (pe!= null)
		{
			pe.enabledValue = val;
		}
		else
		{
			pe = new PropertyEnabled();
			pe.pName = pname;
			pe.enabledValue = val;
			getPropertyMemory( ref pe, pvalue, ptype );
			properties.Add(pe);
		}
	}
	
	/// <summary>
	/// A property is tried before a field, and an entry that matches neither is skipped. The
	/// member's declared type chooses which list is read.
	/// </summary>
	public void applyProperties( int profileId)
	{
		Type pt = objectId.GetType();
		for (int i=0;i<properties.Count;i++)
		{
			if (properties[i].enabledValue)
			{
				System.Reflection.PropertyInfo pinfo = pt.GetProperty(properties[i].pName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				if (pinfo != null)
				{
					object val = getPropertyValue(properties[i].pName, profileId, pinfo.PropertyType);
					pinfo.SetValue(objectId,val,null);
					
					continue;
				}
				System.Reflection.FieldInfo finfo = pt.GetField(properties[i].pName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				if (finfo!=null)
				{
					object val = getPropertyValue(properties[i].pName, profileId, finfo.FieldType);
					
					finfo.SetValue(objectId,val);
				
				}
			}
		}
	}
}
