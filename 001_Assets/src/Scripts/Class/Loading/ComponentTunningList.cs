/*
 * Keeps a singleton list of tunable component entries, each keyed by a component name and an
 * object path. Static lookups go through Instance, which is seeded on first use from a resource
 * asset named componentTunningList. Each ObjectCompnent finds its live Component lazily from the
 * path. Its indexer reads and writes float values by name, but only for properties first
 * registered with addProperty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class ComponentTunningList : ScriptableObject   {

	private static ComponentTunningList mInstance;
	
	
	static string mlPath = "Assets/Resources";
	
	static string mlFileName = "componentTunningList";
	
	
	static string mlFullFileName = mlPath + "/" + mlFileName + ".asset";
	
	
	public bool liveUpdate = true;
	
	public List<ObjectCompnent> objectsComponents = new List<ObjectCompnent>();
		
	public static int getObjectComponent(string cName,string fName){
		return Instance.iGetObjectComponent(cName,fName);
	}
	
	/// <summary>
	/// Linear search for the first entry whose name and path both match exactly, case included;
	/// returns -1 when none matches.
	/// </summary>
	public int iGetObjectComponent(string cName,string fName){
		for(int i=0 ; i<objectsComponents.Count;++i){
			if(cName.Equals(objectsComponents[i].name) && fName.Equals(objectsComponents[i].fullPathObject) ){
				return i;
			}
		}
		return -1;
	}
	
	public static int setObjectComponent(string cName,string fName){
		return Instance.iSetObjectComponent(cName,fName);
	}
	/// <summary>
	/// Same search, but a miss appends a new entry and returns its index: with 3 entries the result
	/// is 3. The same pair is never added twice by this method.
	/// </summary>
	int iSetObjectComponent(string cName,string fName){
		for(int i=0 ; i<objectsComponents.Count;++i){
			if(cName.Equals(objectsComponents[i].name) && fName.Equals(objectsComponents[i].fullPathObject) ){
				return i;
			}
		}
		objectsComponents.Add(new ObjectCompnent(cName,fName));
		return objectsComponents.Count-1;
	}
	
	
	[System.Serializable]
	public class ComponentProperty{
		public string	name;
		public float 	initValue;
		public float	startValue;
		public float	endValue;
		public float 	slidValue;
		
		/// <summary>
		/// Reads the component's current value into all three fields, then sets end one higher: a
		/// value of 2.5 gives start 2.5 and end 3.5. slidValue stays 0.
		/// </summary>
		public ComponentProperty(Component comp, string pName){
			name = pName;
			initValue = startValue = endValue =utiles.GetComponentFValue(comp,name);
			endValue++;
		}
		
		public ComponentProperty(ComponentProperty src){
			name = src.name ;
			initValue = src.initValue;
			startValue = src.startValue;
			endValue = src.endValue;
			slidValue = src.slidValue;
		}
	}
	
	[Serializable]
	public class ObjectCompnent{
		public bool		isFloaded=false;
		
		public int		selectedProp=0;
		public string	name;
		public string	fullPathObject;
		
		public Component	objectComponent;
		
		public string[]	floatProperies=new string[]{};
		public List<ComponentProperty> propertys;
		
		public ObjectCompnent(string Name,string FPathObject){
			name = Name;
			fullPathObject = FPathObject;
			
			propertys = new List<ComponentProperty>();
			isFloaded = false;
			selectedProp = 0;
			
		}
		
		
		/// <summary>
		/// Tries to resolve the component on every read and may return null.
		/// </summary>
		public Component component{
			get{
				getcomp();
				return objectComponent;
			}
		}
		
		/// <summary>
		/// A cached component returns true at once. In the editor, while nothing is cached,
		/// Random.Range(0,10) gives 0 to 9, so 8 of 10 calls return false without searching. A
		/// dotted name such as "UnityEngine.Light" is cut to "Light" before GetComponent. On
		/// success floatProperies is refilled from the component.
		/// </summary>
		bool getcomp(){

			if(objectComponent!= null) return true;
			if(Application.isEditor && UnityEngine.Random.Range(0,10) >1) return false;
			
			
			Transform tran = utiles.Find(fullPathObject);
			if(tran==null) return false;
			
			string compName = name;
			if(compName.IndexOf(".")>=0){
				string[] ss;
				ss= compName.Split('.');
				compName = ss[ss.Length-1];
			}
			
			objectComponent = tran.GetComponent(compName);
			
			if(objectComponent){
				floatProperies = utiles.GetAllFloats(objectComponent);
			}
			return objectComponent != null;
		}
		
		/// <summary>
		/// Both accessors need a resolved component and a registered property; otherwise they log
		/// an error and return 0 or change nothing. The getter returns the live component value,
		/// not a stored one.
		/// </summary>
		public float this[string pname]{
			get{
				if(!getcomp()){
					Debug.LogError("objetc is null");
					return 0.0f;
				}
				ComponentProperty cP = propertys.Find((ComponentProperty x)=> {return x.name.Equals(pname);});
				if(cP ==null){
					Debug.LogError("property not added");
					return 0.0f;
				}
				return utiles.GetComponentFValue(objectComponent,pname);
			}
			set{
				if(!getcomp()){
					Debug.LogError("objetc is null");
					return;
				}
				ComponentProperty cP = propertys.Find((ComponentProperty x)=> {return x.name.Equals(pname);});
				if(cP ==null){
					Debug.LogError("property not added");
					return;
				}
				utiles.SetComponentFValue(objectComponent,pname,value);
			}
		}
		
		/// <summary>
		/// Reads through component, which may still be null. Duplicate names are not checked, and
		/// the result is always true.
		/// </summary>
		public bool addProperty (string pName){
			propertys.Add(new ComponentProperty(component,pName));
			return true;
		}
		
		/// <summary>
		/// Copies name, path and deep copies of the properties only; the clone finds its component
		/// again and starts with selection 0.
		/// </summary>
		public ObjectCompnent Clone(){
			ObjectCompnent n = new ObjectCompnent(name,fullPathObject);
			foreach(ComponentProperty cp in propertys){
				n.propertys.Add(new ComponentProperty(cp));
			}
		
			return n;
		}
	}
	
	
	/// <summary>
	/// The singleton is a new instance, not the loaded asset; the asset's entries are added into it
	/// once through serverUtiles.AddRange. Without the asset the list starts empty.
	/// </summary>
	public static ComponentTunningList Instance
    {
        get
        {
            if (mInstance == null)
            {
				mInstance = (ComponentTunningList)ComponentTunningList.CreateInstance(typeof(ComponentTunningList));
				
				
				ComponentTunningList temp= (ComponentTunningList) Resources.Load(mlFileName, typeof(ComponentTunningList));
				if (temp)
				{
					serverUtiles.AddRange(mInstance.objectsComponents,temp.objectsComponents);
				}
			}
            return mInstance;
        }
    }
}
