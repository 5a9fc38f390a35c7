using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All Garage scores belongs to this board
/// </summary>
public class GarageBoard : MonoBehaviour 
{
	/// <summary>
	/// The Garages.
	/// </summary>
	public List<GarageScore> Garages;
	
	// Use this for initialization
	void Start ()
	{
	
	}
}
