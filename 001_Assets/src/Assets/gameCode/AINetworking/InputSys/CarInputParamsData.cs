/*
 * Loads per-car AI input settings from Unity Resources assets and gives them to an AI car, falling
 * back to a shared Default asset when the car has no asset of its own.
 */
using UnityEngine;



public class CarInputParamsData : ScriptableObject {

    public AIInputParams.InputStates InputStatesList = new AIInputParams.InputStates();

    public CarInputParamsData()
    {
    }

    static public CarInputParamsData CreateInputData(AICarItem aiCar)
    {
        CarInputParamsData Instance = (CarInputParamsData)ScriptableObject.CreateInstance(typeof(CarInputParamsData));
        Instance.InputStatesList = aiCar.InputStatesList;
        return Instance;
    }
    
    static string getCarName( AI4EdyVehiclePhysics car)
    {
    	CarOwner co = car.GetComponent<CarOwner>();
    	if(co){
    		return co.CarModelName;
    	}else{
    		return car.name;
    	}
    }
    
    static public bool LoadInputData(AI4EdyVehiclePhysics aiCar)
    {
    	
        // The path uses the CarOwner model name when there is one, else the GameObject name. If
        // neither that asset nor Default loads, the AI keeps its current list and false is
        // returned.
        CarInputParamsData obj = Resources.Load("AIInputData/" + getCarName(aiCar) ,typeof(CarInputParamsData)) as CarInputParamsData;
        
        if (obj == null)
        {
            obj = Resources.Load("AIInputData/Default",typeof(CarInputParamsData)) as CarInputParamsData;
        }
        if (obj)
        {
            aiCar.AI.InputStatesList = ((CarInputParamsData)Instantiate(obj)).InputStatesList;
            
            return true;
        }
        return false;
    }

}
