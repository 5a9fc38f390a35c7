/*
 * Supplies AI driver behaviour lists as ScriptableObject assets. CreateInputData wraps an
 * AICarItem's list in a new instance, while LoadDriversData finds a Resources asset named after
 * the car's model (from CarOwner, else the object name) and falls back to DefaultDrivers. A copy
 * of the found asset's list is then given to the car's AI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using AIInputParams;

public class AIDriversBehaviorsData: ScriptableObject
{
	public List<AIDriverBehaviour> AIDriversList = new List<AIDriverBehaviour>();
	
	public static AIDriversBehaviorsData CreateInputData(AICarItem aiCar)
	{
		AIDriversBehaviorsData obj = ScriptableObject.CreateInstance<AIDriversBehaviorsData>();
		// The list is shared by reference, so later edits through either object show up in both.
		obj.AIDriversList = aiCar.AIDriversList;
		return obj;
	}

    private static string getCarName(AI4EdyVehiclePhysics car)
    {
        CarOwner c_owner = car.GetComponent<CarOwner>();
        if (c_owner)
        {
            return c_owner.CarModelName;
        }

        return car.name;
    }
    public static bool LoadDriversData(AI4EdyVehiclePhysics aiCar)
    {
        string car_name = getCarName(aiCar);
        // For a model named "GT", the path is "AIInputData/GTDrivers".
        AIDriversBehaviorsData easyAI0InputData = Resources.Load("AIInputData/" + car_name + "Drivers", typeof(AIDriversBehaviorsData)) as AIDriversBehaviorsData;
        if (easyAI0InputData == null)
        {
            easyAI0InputData = Resources.Load("AIInputData/DefaultDrivers", typeof(AIDriversBehaviorsData)) as AIDriversBehaviorsData; 
        }
        if (easyAI0InputData)
        {
            // The asset is copied so that the car never edits the list held by the loaded
            // Resources asset.
            AIDriversBehaviorsData NewEasyAI0InputData = UnityEngine.Object.Instantiate(easyAI0InputData) as AIDriversBehaviorsData;
            aiCar.AI.AIDriversList = NewEasyAI0InputData.AIDriversList; 
            return true;
        }
        return false;
    }
}
