#define prefab_file
using UnityEngine;
using System.Collections;
using System;
using LorleMex;

public class NumbersPlatesPrefabs : MonoBehaviour
{
    [Serializable]
    public class NPPrefab
    {
        public string Code;
        public GameObject InGamePrefab;
        public GameObject UIPrefab;
    }

    public NPPrefab[] NumbersPlates = new NPPrefab[0];

    private static NumbersPlatesPrefabs mInstance;
    
#if prefab_file	
    public bool LinkToCar( GameObject car, string number)
    {	string code = GameRules.NumberPlateCode( number );
        NPPrefab prefab = NumbersPlates[0];
        foreach( NPPrefab p in NumbersPlates ){
            if( p.Code.Equals( code )){
                prefab = p;
                break;
            }
        }
        return LinkToCar(car, prefab, number);
    }
    
    void cleanNP( GameObject cRoot, GameObject go ){
        GameObject gMain = GameObject.Find( "MAIN" );
        go.collider.isTrigger = true;
        if( gMain != null && gMain.GetComponent<CarMain>() != null ){
            Destroy( go.collider );
            Destroy( go.GetComponent<NumberPlateClass>() );
            DestroyObject(utiles.findChildByName<Transform>(go, "FoucsArea").gameObject);
        }
    }
	
    public bool LinkToCar(GameObject car, NPPrefab prefab, string number)
    {	string pureNumber = GameRules.NumberPlateNumber(number);
		Transform npTransform = utiles.findChildByName<Transform>(car, "NumplateFW");
        GameObject child = prefab.InGamePrefab;
        if (npTransform == null) {
            npTransform = utiles.findChildByName<Transform>(car, "NumplateFT");
            child = prefab.InGamePrefab;
        }
        if (npTransform)
        {   utiles.ClearChildren(npTransform);
            GameObject go = (GameObject)GameObject.Instantiate(child);
            cleanNP( car, go );
            go.name = child.name;
            utiles.findChildByName<UILabel>(go, "label(number)").text = pureNumber;
            StartCoroutine(AttachToCar(npTransform.gameObject, go));
        }
		npTransform = utiles.findChildByName<Transform>(car, "NumplateBW");
		child = prefab.InGamePrefab;
        if (npTransform == null) {
            npTransform = utiles.findChildByName<Transform>(car, "NumplateBT");
            child = prefab.InGamePrefab;
        }
        if (npTransform)
        {   utiles.ClearChildren(npTransform);
            GameObject go = (GameObject)GameObject.Instantiate(child);
            cleanNP( car, go );
            go.name = child.name;
            utiles.findChildByName<UILabel>(go, "label(number)").text = pureNumber;
            StartCoroutine(AttachToCar(npTransform.gameObject, go));
        }
        return true;
    }

    IEnumerator AttachToCar(GameObject go1, GameObject go2)
    {	yield return new WaitForEndOfFrame();
        utiles.AddAsRoot(go2, go1);
    }
#endif

    void Start()
    {
        mInstance = this;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static NumbersPlatesPrefabs Instance 
	{ 
		get 
		{ 
			if (mInstance == null)
			{
				GameObject prefabResource = Resources.Load("NumberPlate/NumbersPlates") as GameObject;
				prefabResource = GameObject.Instantiate(prefabResource) as GameObject;
				mInstance = prefabResource.GetComponent<NumbersPlatesPrefabs>();
			}
        	return mInstance; 
        } 
	} 
	
	void OnDestroy()
	{
		if(mInstance == this)
			mInstance = null;
	}
}
