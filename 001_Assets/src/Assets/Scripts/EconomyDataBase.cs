/*
 * Serializable asset type holding a list of economy entries, each pairing a string key with star,
 * money and xp counts and an extra string.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EconomyDataBase : ScriptableObject {
	[System.Serializable]
	public class EconomyData {
		public string key;
		public int star;
		public int money;
		public int xp;
		public string extra;
		/// <summary>
		/// Key and extra default to "nil" and the counts to zero; EconomyManager hands out such an
		/// entry for unknown keys.
		/// </summary>
		public EconomyData(){
			key = "nil";
			star = 0;
			money = 0;
			xp = 0;
			extra = "nil";
		}
	}
	/// <summary>
	/// The list of game's items.
	/// </summary>
	public List<EconomyData> items;
}
