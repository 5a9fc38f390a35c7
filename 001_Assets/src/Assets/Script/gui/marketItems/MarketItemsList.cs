/*
 * Holds an inspector-editable array of serializable MarketInfoData records, each giving an item's
 * text, icons, group position, price, XP and unlock flag; Refresh only logs an error.
 */
using UnityEngine;

public class MarketItemsList : MonoBehaviour {
	
	public MarketInfoData[] list;
	
	[System.Serializable]
	public class MarketInfoData
	{
		public string itemKey;
		public string itemVal;
		public string itemName;
		public string itemDesc;
		
		public string itemIcon;
		public string itemIcon_d;
		public string itemLockImage;
		
		public string itemGroup;
		public int itemGroupVal;
		
		public int itemPrice;
		public int itemXP;
		
		public bool isUnlocked;
		
	}
	
	
	public void Refresh()
	{
		Debug.LogError("fix this");
		
		
	}
	
	
}
