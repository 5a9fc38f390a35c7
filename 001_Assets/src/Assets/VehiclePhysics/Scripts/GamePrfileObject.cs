/*
 * Keeps per-object fold state and property-enable settings for Unity objects in a list of
 * ObjectFold entries, which are looked up by reference to the object. Getters create an unfolded
 * entry the first time an object is queried. Setters create a missing entry, but only for
 * UnityEngine.Object values. applyProfile replays stored properties for a profile index across
 * every entry, across one of the three registries, or by a profile name mapped through the
 * profiles array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GamePrfileObject : MonoBehaviour {
	
	[HideInInspector]
	public List<Component> componentsLST=new List<Component> ();
	[HideInInspector]
	public List<GameObject> objectsLST=new List<GameObject> ();
	[HideInInspector]
	public List<Material> materialsLST=new List<Material> ();
	[HideInInspector]
	public List<ObjectFold> objectsFoldsState=new List<ObjectFold> ();
	
	public static string[] profiles = new string[] {"Windows","Mobile","Web"};
	
	/// <summary>
	/// Each registry starts with a single null slot.
	/// </summary>
	public GamePrfileObject()
	{
		componentsLST.Add (null);
		objectsLST.Add (null);
		materialsLST.Add(null);
	}
	
	
	private ObjectFold getFoldState(object obj)
	{
	
		for(int i=0;i<objectsFoldsState.Count;i++)
		{
			// The cast to object makes this a reference comparison that bypasses
			// UnityEngine.Object's overloaded equality, so an entry still matches its object after
			// that object is destroyed.
			if((object)objectsFoldsState[i].objectId==obj)
			{
				return objectsFoldsState[i];
			}
		}			
		return null;
	}
	
	public bool remFoldState(object obj)
	{
		// Removing state for a Transform also removes the entries recorded for its GameObject.
		if(obj is Transform )
		{
		   remFoldState((obj as Transform).gameObject);
		}
		for(int i=0;i<objectsFoldsState.Count;i++)
		{
			if((object)objectsFoldsState[i].objectId==obj)
			{
				objectsFoldsState.RemoveAt(i);
				// Stepping back after RemoveAt keeps the shifted next entry from being skipped, so
				// every duplicate entry is removed.
				i--;
			}
		}	
		return false;
		
	}
	
	public bool getObjectFold(object obj)
	{
		
		ObjectFold state=getFoldState(obj);
		if(state!=null)
		{
		  return state.foldValue;
		}
		
		// The first query of an unknown object records it as unfolded (true); a non-Unity object
		// is not recorded but still reports true.
		setObjectFold(obj,true);
		
		return true;
	}
	public ObjectFold setObjectFold(object obj,bool val)
	{
		if(!(obj is UnityEngine.Object))
		{
			return null;
		}
		ObjectFold state=getFoldState(obj);
		if(state!=null)
		{
			 state.foldValue=val;
			 return state;
		}
		
		state=new ObjectFold();
		
		state.objectId=(obj as UnityEngine.Object);
		state.foldValue=val;
			
		objectsFoldsState.Add(state);
		
		return state;
		
	}
	
	public bool getPropertyEnable(object obj,string pname,object pvalue,System.Type ptype)
	{
		ObjectFold state=getFoldState(obj);
		
		if(state!=null)
		{
		  return state.getPropertyEnable(pname,pvalue,ptype);
		}
		return false;		
	}
	
	public void setPropertyEnable(object obj,string pname,object pvalue,System.Type ptype,bool val)
	{
		if(!(obj is UnityEngine.Object))
		{
			return;
		}
		
		ObjectFold state=getFoldState(obj);
		
		if(state!=null)
		{
		  state.setPropertyEnable(pname,pvalue,ptype,val);
			return;
		}	
		
		// A missing entry is created with fold value true before the property is stored on it.
		state=setObjectFold(obj,true);
		
		if(state!=null)
		{
			state.setPropertyEnable(pname,pvalue,ptype,val);
		}	
		
	}
	
	
	public void applyProfile(int profileId)
	{
		for(int i=0;i<objectsFoldsState.Count;i++)
		{
			if(objectsFoldsState[i].objectId!=null)
			{   
				objectsFoldsState[i].applyProperties(profileId);
			}			
		}	
	}
	
	public void applyProfile(int profileId,int type)
	{
		// type selects the registry: 0 for components, 1 for materials, 2 for game objects; any
		// other value does nothing.
		if(type==0)
		{
			for(int i=0;i<componentsLST.Count;i++)
			{
				ObjectFold state=getFoldState(componentsLST[i]);
				if(state!=null)
				{
					state.applyProperties(profileId);
				}
			}
				return;
		}
		if(type==1)
		{
			for(int i=0;i<materialsLST.Count;i++)
			{
				ObjectFold state=getFoldState(materialsLST[i]);
				if(state!=null)
				{
					state.applyProperties(profileId);
				}
			}
				return;
		}
		if(type==2)
		{
			for(int i=0;i<objectsLST.Count;i++)
			{
				ObjectFold state=getFoldState(objectsLST[i]);
				if(state!=null)
				{
					state.applyProperties(profileId);
				}
			}
			return;
		}
	}
	
	public void applyProfile(string name)
	{
		// Names must match the profiles array exactly, so "Mobile" applies profile 1; an unknown
		// name does nothing.
		for (int i=0; i<profiles.Length; i++) {
		
			if(name==profiles[i])
			{
				applyProfile(i);
				return;
			}
		}
		
	}
	
	
	// Use this for initialization
	void Start () {
	
	}
		
}
