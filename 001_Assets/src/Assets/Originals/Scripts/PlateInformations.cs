/*
 * Holds the plate shown in one grid cell together with its model object. PlateData arrives either
 * through setPlateData, which copies transform values from the matching platesList entry, or
 * through loadPlateData using plateindex. InstantiatePlate then creates the model as a child of
 * this object, from Resources or from an asset bundle. Children named label or locklabel, compared
 * in lowercase, belong to the cell and are skipped whenever the model is searched for or removed.
 * OnUnSelectItem stops bundle loading, unloads the bundle, destroys the model and asks PlateSystem
 * to recompute the price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Xml.Serialization;

public class PlateInformations : MonoBehaviour{
	
	public int plateindex = -1;

	[HideInInspector]
	public string plateName;
	[HideInInspector]
	public string plateModel;
	PlateData plateData;


	public GameObject modelObject;
	
	public bool isLocked = false;
	public bool unlockAtStart = false;


	public GameObject isLockedLabelObject;
	private Manager m;

	public PlateData getPlateData()
	{
		return plateData;
	}
	public void setPlateData(PlateData pData)
	{
		// Keeps the caller's object and overwrites its pos, rot and scale with those of the first
		// list entry that has the same model; if nothing matches, these values and plateName stay
		// as they were.
		plateData = pData;
		PlateListData plateList = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
		foreach (PlateData data in plateList.plates)
		{
			if (this.plateData.model == data.model)
			{
				plateName = data.name;
				plateModel = data.model;
			
				this.plateData.pos = data.pos;
				this.plateData.rot = data.rot;
				this.plateData.scale = data.scale;
				break;
			}
		}
	}

    
	public void UpdatePlate()
	{
		if (plateData != null)
		{
			// Needs modelObject to have children named label(code) and label(number).
			var codeObj = modelObject.transform.FindChild("label(code)");
			var numberObj = modelObject.transform.FindChild("label(number)");


			UILabelDynamic codeLabel = codeObj.gameObject.GetComponent<UILabelDynamic>();
			UILabelDynamic numberLabel = numberObj.gameObject.GetComponent<UILabelDynamic>();

			codeLabel.type = UILabelDynamic.Type.None;
			codeLabel.TextKey = plateData.code;

			numberLabel.type = UILabelDynamic.Type.None;
			numberLabel.TextKey = plateData.number;

		}
		
	}

	void loadPlateData()
	{
		PlateListData plateData = (PlateListData)Resources.Load("platesList", typeof(PlateListData));
		
        if (this.plateindex>=plateData.plates.Length){

            Debug.LogError("plates index is worng ");
        }
        // plateindex must be a valid index into the list, which the default of -1 is not.
        this.plateData = plateData.plates[this.plateindex];
        
		this.plateName = this.plateData.name;
		this.plateModel = this.plateData.model;
	}

    public void SetPlateCodeInPrefs()
    {
        Debug.LogError("fix this");
    }
    void Start()
	{
		if (!this.enabled) return;
		
		StartCoroutine(fixPos());
	}
    void OnEnable()
    {

       
		
    }
	private IEnumerator fixPos()
	{
		// After a 0.2 s wait, the first child that is not label or locklabel moves to
		// plateData.pos, so plateData must be set by then whenever such a child exists.
		yield return new WaitForSeconds(.2f);

		bool found = false;
		GameObject plate = null;
		//fix position
		foreach (Transform item in this.transform)
		{
			string name = item.name.ToLower();
			if (name == "label") continue;
			if (name == "locklabel") continue; //never removed or added used for locked plates
			found = true;
			plate = item.gameObject;
			break;
		}

		if (found)
		{
			plate.transform.localPosition = plateData.pos;
		}
    }
	
	IEnumerator loadAssetBundle()
	{
		m = FindObjectOfType(typeof(Manager)) as Manager;
		if (m)
        {
			m.ShowLoading("Loading Plate", true, false, false);
        }
        
		// Waits on the manager's request until it finishes, then instantiates the bundle's main
		// asset and hides the loading screen.
		var w = AssetBundleManager.Get(plateData.model);
		yield return w;
       

        GameObject plate =(GameObject)w.assetBundle.mainAsset;
       
		InstantiatePlate(plate);
		if (m)
        {
			m.HideLoading("Loading Plate");
        }
        
	}
	void InstantiatePlate(GameObject baseModel)
	{
		GameObject plate = (GameObject)Instantiate(baseModel);

		// The stored values are applied after parenting, so they act as a transform relative to
		// this cell.
		plate.transform.parent = this.transform;

		plate.transform.localPosition = plateData.pos;
		plate.transform.localRotation = plateData.rot;
		plate.transform.localScale = plateData.scale;
		
		modelObject = plate;
	}

	void checkifLoadingIsRequired()
	{
		bool found = false;
		//search for loaded model in children
		foreach (Transform item in this.transform.transform)
		{
			string name = item.name.ToLower();
			if (name == "label") continue;
			if (name == "locklabel") continue; //never removed or added used for locked plates
			found = true;
			break;
		}
		//where it has never loaded
		if (!found)
		{
			// Loads only when no model child exists; plateData is filled from plateindex if it is
			// not set yet.
			if (plateData == null) loadPlateData();
			InstantiatePlate((GameObject)Resources.Load(plateData.model));
		}
	}
	void OnSelectItem()
	{
        Debug.LogError("fix this");
    }
	void OnUnSelectItem()
	{
		// Stopping by name only affects a loadAssetBundle coroutine that was started by name.
		StopCoroutine("loadAssetBundle");
		
			if (plateData != null&&plateData.model!=string.Empty)
			{
				AssetBundleManager.Unload(plateData.model);
			}
		

		foreach (Transform item in this.transform)
		{
			string name = item.name.ToLower();
			if (name == "label") continue;
			if (name == "locklabel") continue; //never removed or added used for locked plates
			// The second argument also allows assets to be destroyed.
			DestroyImmediate(item.gameObject, true);
		}

		//clear default text
		UILabel dummyText = this.transform.FindChild("Label").GetComponent<UILabel>();
		// FindChild is case-sensitive, so the cell needs a child named exactly Label, which the
		// loop above kept.
		dummyText.text = "--";

		// A GameObject named PlateSystem must exist; its UpdatePrice runs if it has one.
		GameObject.Find("PlateSystem").SendMessage("UpdatePrice", SendMessageOptions.DontRequireReceiver);
	}
	void OnDestroy()
	{

		Manager.Instance.HideLoading("Loading Plate");
    }
}
