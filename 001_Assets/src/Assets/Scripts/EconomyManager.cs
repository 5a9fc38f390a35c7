/*
 * Loads the EconomyDataBase asset from Resources when the lazily created Instance is first used
 * and indexes its entries by key in a static dictionary. GetDataForKey then reads from that
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class EconomyManager {
	private static EconomyManager instance;
	public static Dictionary<string, EconomyDataBase.EconomyData> items;
	
	public EconomyManager(){
		EconomyDataBase database;
	   	database = (EconomyDataBase)Resources.Load("EconomyDataBase", typeof(EconomyDataBase));
		items = new Dictionary<string, EconomyDataBase.EconomyData>();
		
		// A missing asset leaves the dictionary empty rather than null, so every lookup returns a
		// default entry.
		if(database == null){
			return;
		}
		
		for(int i = 0; i < database.items.Count; i++){
			// Dictionary.Add throws on a repeated key, so keys in the asset must be unique.
			items.Add(database.items[i].key, database.items[i]);
		}
	}
	
	public static EconomyManager Instance{
		get {
			if (instance == null) {
				instance = new EconomyManager();
			}
			return instance;
		}
	}
	
	public EconomyDataBase.EconomyData GetDataForKey(string key){
		if(items == null){
			return null;
		}
		if(items.ContainsKey(key)){
			return items[key];
		}
		else {
			// Returns a new default entry for an unknown key.
			return new EconomyDataBase.EconomyData();
		}
	}
}
