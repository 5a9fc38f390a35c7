/*
 * Serializable description of one plate: its model names, the typed code and number, its price and
 * the local transform used to place the model, plus string helpers for its type and an identifier.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlateData {
	
	public PlateType type;
	public string name = string.Empty;
	public string model = string.Empty;
	public string previewModel = string.Empty;

	public string code = string.Empty;
	public string number = string.Empty;
	public int price = 0;

	//position, rotation , scale
	public Vector3 pos;
	public Quaternion rot;
	public Vector3 scale;

	public string bodyMeshName;
	#region helper functions
	public	string getUniqueCode()
	{
		
		// Lowercases both parts and then joins them, so AB/12 and ab/12 share an id, and so do
		// a/b12 and ab/12.
		int code=(this.code.ToLower()+this.number.ToLower()).GetHashCode();
		return Mathf.Abs(code).ToString();
	}
	public string getPlateType()
	{
		// Special reports as Short, and setPlateType turns any text other than Long into Short.
		if (type == PlateType.Long) return "Long";
		return "Short";
	}
	public void setPlateType(string t)
	{
		if (t=="Long") type = PlateType.Long;
		else type= PlateType.Short;
	}
	#endregion
	public enum PlateType
	{
		Short=0,
		Long,
		Special
	}
}
