/*
 * ScriptableObject asset holding the plate list that PlateInformations loads as platesList.
 */
using UnityEngine;

public class PlateListData:ScriptableObject {

	public PlateData[] plates;
}
