/*
 * Attaches a plate model under this object and writes a code and a number onto it. Plate data
 * comes from a random catalog pick, a catalog index, or a "code number" string. setPlateData
 * copies name, model and pos/rot/scale from the matching "platesList" entry.
 * checkifLoadingIsRequired then instantiates the model, but only when the only children are ones
 * named label or locklabel. UpdatePlate then fills the model's labels, so it depends on
 * modelObject having been set first. After Start, fixPos waits 0.2 seconds and repositions the
 * first plate child.
 */
using UnityEngine;
using System.Collections;

public class AttachPlate : MonoBehaviour
{
	/// <summary>
	/// Index into the catalog's plates array; loadPlateData reads it, and setRandomPlateData
	/// overwrites it.
	/// </summary>
	public int plateindex;
	PlateData plateData;
    [HideInInspector]
	public string plateName;
    [HideInInspector]
	public string plateModel;
	public string PurchasedPlatesKey="PurchasedPlates";
	/// <summary>
	/// The instantiated plate clone; UpdatePlate looks up its "label(code)" and "label(number)"
	/// children.
	/// </summary>
	public GameObject modelObject;
	Manager m ;

	public PlateData getPlateData(){
		return plateData;	
	}
	/// <summary>
	/// If no catalog entry has the same model, pos, rot and scale stay unchanged and plateName
	/// keeps its old value.
	/// </summary>
	public void setPlateData(PlateData pData){
		plateData = pData;
		PlateListData plateListData = Resources.Load("platesList", typeof(PlateListData)) as PlateListData;
		foreach (PlateData data in plateListData.plates) {
			if(plateData.model == data.model){
				plateName = data.name;
				plateModel = data.model;
				plateData.pos = data.pos;
				plateData.rot = data.rot;
				plateData.scale = data.scale;
				break;
			}
		}
    }
    
	/// <summary>
	/// Does nothing while plateData is null; both labels get type None so TextKey is shown as
	/// given.
	/// </summary>
	public void UpdatePlate(){
		if(plateData != null){
			
			Transform lbCode = modelObject.transform.FindChild("label(code)");
			Transform lbNumber = modelObject.transform.FindChild("label(number)");
			UILabelDynamic codeLabel = lbCode.gameObject.GetComponent<UILabelDynamic>();
			UILabelDynamic numberLabel = lbNumber.gameObject.GetComponent<UILabelDynamic>();
			codeLabel.type = UILabelDynamic.Type.None;
			codeLabel.TextKey = plateData.code ;
			
			numberLabel.type = UILabelDynamic.Type.None;
			numberLabel.TextKey = plateData.number;
			
		}
    }
	/// <summary>
	/// Fallback used by checkifLoadingIsRequired when no plate data has been set yet.
	/// </summary>
	void loadPlateData(){
		PlateListData plateListData = Resources.Load("platesList" , typeof(PlateListData)) as PlateListData;
		if(plateindex >= plateListData.plates.Length){
			Debug.LogError("plates index is worng ");
		}
		
		plateData = plateListData.plates[plateindex];
		plateName = plateData.name;
		plateModel = plateData.model;
    }


	void Start ()
	{
        if (!enabled)
        {
            return;
        }
        StartCoroutine(fixPos());
    }
	/// <summary>
	/// Changes only localPosition; rotation and scale are left as they are.
	/// </summary>
	IEnumerator fixPos ()
	{
		yield return new WaitForSeconds (0.2f);

		bool found = false;
        GameObject plate = null;

        foreach(Transform t in transform)
		{
			// Names are lowercased, so a child called "Label" is skipped as well.
			string name=t.name.ToLower();
			// check for name
			
			if(name=="label")
			{
				continue;
			}
			
			if(name=="locklabel")
			{
				continue;
			}
			found = true;
			plate = t.gameObject;
			
			break;
		}
		if(found){
			plate.transform.localPosition = plateData.pos;
		}
    }
	/// <summary>
	/// Asset-bundle route: shows the "Loading Plate" indicator, waits for the bundle, clones its
	/// main asset, then hides the indicator.
	/// </summary>
	IEnumerator loadAssetBundle ()
	{
        m = FindObjectOfType( typeof ( Manager ) ) as Manager;
       
        if (m)
		{
            m.ShowLoading("Loading Plate", true, false, false);
        }
		
		// wait for AB to load
		WWW w = AssetBundleManager.Get(plateData.model);
		yield return w;
		
		GameObject g = (GameObject)w.assetBundle.mainAsset;
		InstantiatePlate (g);
        if (m)
		{
            m.HideLoading("Loading Plate");
        }


	}
	void InstantiatePlate(GameObject baseModel){
		GameObject clone = (GameObject) Instantiate(baseModel);
		clone.transform.parent = transform;
		clone.transform.localPosition = plateData.pos;
		clone.transform.localRotation = plateData.rot;
		clone.transform.localScale = plateData.scale;
		
		modelObject = clone;
	}    
    /// <summary>
    /// If a plate child already exists, nothing is instantiated and modelObject keeps its previous
    /// value.
    /// </summary>
    public void checkifLoadingIsRequired()
	{
		bool isPlateAttached = false;
		foreach(Transform t in transform){
			string name=t.name.ToLower();
			// check for name
			
			if(name=="label")
			{
				continue;
			}
			
			if(name=="locklabel")
			{
				continue;
			}
			
			isPlateAttached = true;
			break;
		}
		if(!isPlateAttached){
			if(plateData == null)
				loadPlateData();
			
			// plateData.model doubles as the Resources path of the prefab.
			InstantiatePlate( Resources.Load( plateData.model ) as GameObject );
		}
	}
    public void LoadPlateNow()
    {
        Debug.LogError("fix this");
    }
    /// <summary>
    /// Removes every child except label and locklabel, so the next checkifLoadingIsRequired call
    /// instantiates a fresh model.
    /// </summary>
    void UnLoadPlateNow()
	{
		StopCoroutine("loadAssetBundle");
        if (plateData != null && plateData.model!= string.Empty)
		{
            AssetBundleManager.Unload(plateData.model);
        }
        foreach(Transform t in transform){
			string name=t.name.ToLower();
			// check for name
			
			if(name=="label")
			{
				continue;
			}
			
			if(name=="locklabel")
			{
				continue;
			}
			
            GameObject.DestroyImmediate(t.gameObject, true);
        }
		
		
		UILabel label= transform.FindChild("Label").GetComponent<UILabel>();
		label.text = "--";
	}
    private PlateData setRandomPlateData()
    {
        PlateListData plateListData = Resources.Load("platesList", typeof(PlateListData)) as PlateListData;
        
        // The integer overload excludes the maximum, so with 12 plates the index is 0 to 11.
        plateindex = Random.Range(0, plateListData.plates.Length);
        plateModel = plateListData.plates[plateindex].model;
        setPlateData(plateListData.plates[plateindex]);
        return plateListData.plates[plateindex];
    }
	public PlateData SetRandomPlate()
	{
		setRandomPlateData();
		
		string code = string.Empty;
        // Random.Range(1, 2) always returns 1, so the code is a single letter.
        for (int i = 0; i < Random.Range(1, 2); i++)
        {
			code+=GetLetter();
        }
		plateData.code = code ;
        
		string  number= string.Empty;
        // The bound is redrawn on every pass. For example, draws of 3 then 1 stop after one digit,
        // and since no draw exceeds 4 the number has 1 to 4 digits.
        for (int i = 0; i < Random.Range(1, 5); i++)
        {
			number+=GetNumber().ToString();
        }
		plateData.number =number ;
		
		checkifLoadingIsRequired();
		UpdatePlate();
        return plateData;
        
    }
    /// <summary>
    /// plateNumber needs at least one space; "AB 123" gives code "AB" and number "123". Text after
    /// a second space is ignored, and with no space the [1] index throws.
    /// </summary>
    public PlateData SetPlate(string plateNumber, string _model)
	{
		string[] codeNumber=plateNumber.Split(new char[]{' '});
		
		PlateData newData = new PlateData();
		
		newData.model = _model;
		newData.code = codeNumber[0];
		newData.number =codeNumber[1];
		setPlateData(newData);
		
		checkifLoadingIsRequired();
		UpdatePlate();
		return newData;
    }
    /// <summary>
    /// Keeps the given text but takes the model from a random catalog entry.
    /// </summary>
    public PlateData SetPlate(string plateNumber)
    {
        string[] codeNumber = plateNumber.Split(new char[] { ' ' });
        setRandomPlateData();
        plateData.code = codeNumber[0];
        plateData.number = codeNumber[1];

        checkifLoadingIsRequired();
        UpdatePlate();
        return plateData;
    }
    public PlateData SetRandomPlate(string _model)
	{
		PlateData newPlateData = new PlateData();
		
		newPlateData.model = _model;
		
		string code = string.Empty;
		for (int i = 0; i < Random.Range(1, 2); i++)
		{
			code+=GetLetter();
		}
		
		string  number= string.Empty;
		for (int i = 0; i < Random.Range(1, 5); i++)
		{
			number+=GetNumber().ToString();
		}
		newPlateData.code = code ;
		newPlateData.number = number;
		
		setPlateData(newPlateData);
		
		checkifLoadingIsRequired();
		UpdatePlate();
        return newPlateData;
    }
    int GetNumber()
	{
		// The integer overload excludes 9, so each digit is 0 to 8.
		int number = Random.Range(0, 9);
        return number;
    }
    string GetLetter()
	{
		int assci = Random.Range(0, 26);
		// Offsets 0 to 25 map to the lowercase letters a to z.
		char a = (char)('a' + assci);
		return a.ToString();
        
    }
    /// <summary>
    /// Hides the loading indicator in case this object is destroyed while loadAssetBundle is still
    /// waiting.
    /// </summary>
    void OnDestroy()
	{
        if (Manager.Instance)
		{
            Manager.Instance.HideLoading("Loading Plate");
        }
    }
}
