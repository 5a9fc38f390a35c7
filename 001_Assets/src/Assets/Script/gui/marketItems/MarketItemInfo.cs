/*
 * Holds label and icon references for one market item, plus a MarketItemsList to look items up in.
 * Apart from getLastItemForGroup, every method only logs an error and returns false, null or -1
 * where it returns anything. getLastItemForGroup returns the first entry whose itemGroup and
 * itemGroupVal match the group and getLastIndexForGroup's result, or null.
 */
using UnityEngine;

public class MarketItemInfo : MonoBehaviour {
	
	
	public UILabelDynamic labelName;
	public UILabelDynamic labelDesc;
	public UITextureDynamic icon; 
	public UITextureDynamic icon_d;
	public UITextureDynamic lockIcon;
	
	public string itemGroup;
	
	MarketItemsList marketItemsList;
	
	public bool debug = false;
	
	
	public string filename = "marketItemsList";
	
	public string bankKey = "Gems";
	public string xpKey   = "Shield";
	
	void Start () {
		
		
		Debug.LogError("fix this");
	}
	
	void reload()
	{
		
		Debug.LogError("fix this");
  
	}
	
	
	
	bool tryPurchase()
	{
		
 
		Debug.LogError("fix this");
		return false;
	}
	
	
	
	
	
	bool unlockNextItemForGroup(string gr)
	{
		
		Debug.LogError("fix this");
		return false;
	}
	
	MarketItemsList.MarketInfoData getNextItemForGroup(string gr)
	{
		
		Debug.LogError("fix this");
		return null;
	}
	
	
	
	
	
	
	MarketItemsList.MarketInfoData getLastItemForGroup(string gr)
	{
		// Because getLastIndexForGroup returns -1, only an entry whose itemGroupVal is -1 can
		// match.
		int index = getLastIndexForGroup(gr);
		
		foreach(MarketItemsList.MarketInfoData item in marketItemsList.list)
		{
			if(item.itemGroup==gr && item.itemGroupVal==index )
				return item;
		}
		
		return null;
		
	}
	
	int getLastIndexForGroup (string gr)
	{
		Debug.LogError("fix this");
		return -1;
	}
	
}
