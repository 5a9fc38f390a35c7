using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine;

public class AllCarsTests : MonoBehaviour 
{
	public float Speedlimit = 100;
	public bool lastTrigger = false;
	public bool Trigger100KM = false;
	public float ApplyBrakeON = 0;
	List<CarsTrigger> carsTriggers = new List<CarsTrigger>();
	List<CarOwner> allCars;
	List<CarBrake> CarBrakes = new List<CarBrake>();
	
	public class CarsTrigger
	{
		public string CarIndex;
		public string CarModelName;
		public string CarReadableName;
		public double CarTime;
		public double CarSpeed;
	}
	
	public class Trigger
	{
		public string TriggerName;
		public CarsTrigger[] carsTriggers;
	}

	public class CarBrake
	{
		public string CarModelName;
		public string CarReadableName;
        internal Vector3 BrakePosition;
		internal Vector3 StopPosition;
		public double BrakeDistance;
		internal Transform CarTrans;
	}
	
	float CurrentTime
	{
		get{
			return Time.timeSinceLevelLoad-GameSessionManager.Current.gameStartTime;
		}
	}
	
	static int CarsCount
	{
		get{
			return (FindObjectsOfType(typeof(CarOwner))).Length;
		}
	}
		
	void Start(){
		if(Trigger100KM) Destroy(collider);
		if(ApplyBrakeON>0) Destroy(collider);
	}
	
	void Update()
	{
		if(Trigger100KM)
		{
			if(allCars == null)
	        {
		        CarOwner[] all_cars = (FindObjectsOfType(typeof(CarOwner)) as CarOwner[]);
		        if(all_cars.Length > 0)
		        {
		            allCars = new List<CarOwner>();
				    allCars.AddRange(all_cars); 
		        }
	        }
			if(allCars == null)	    return;
		
			for(int i=0;i<allCars.Count;i++)
			{
				CarOwner c_owner = allCars[i];
				float speed = Vector3.Dot(c_owner.rigidbody.velocity, c_owner.transform.forward)*3.6f;
		    	if(speed >= Speedlimit)
				{
					LogCarTrigger(this.name , c_owner.CarModelName,c_owner.CarReadableName , speed); 
					allCars.RemoveAt(i);
					i--;
				}
			}
		}
		
		if(ApplyBrakeON>0)
		{
			if(allCars == null)
	        {
		        CarOwner[] all_cars = (FindObjectsOfType(typeof(CarOwner)) as CarOwner[]);
		        if(all_cars.Length > 0)
		        {
		            allCars = new List<CarOwner>();
				    allCars.AddRange(all_cars); 
		        }
	        }
			if(allCars == null)	    return;
		    
		        for(int i=0;i<allCars.Count;i++)
			    {
				    CarOwner c_owner = allCars[i];
				    float speed = Vector3.Dot(c_owner.rigidbody.velocity, c_owner.transform.forward)*3.6f;
		            if(speed >= ApplyBrakeON)
				    {
					    ApplyCarBreak(c_owner.transform);
					    CarBrakes.Add(new CarBrake(){CarModelName = c_owner.CarModelName, CarReadableName=c_owner.CarReadableName, 
					                                 CarTrans=c_owner.transform,  BrakePosition = c_owner.transform.position, StopPosition = Vector3.zero});
					    LogCarTrigger(this.name , c_owner.CarModelName,c_owner.CarReadableName , speed); 
					    allCars.RemoveAt(i);
					    i--;
				    }
			    }
		    
		        for(int i=0;i<CarBrakes.Count;i++)
		        {
			        if(CarBrakes[i].StopPosition != Vector3.zero)
				        continue;
				    float speed = Vector3.Dot(CarBrakes[i].CarTrans.rigidbody.velocity, CarBrakes[i].CarTrans.forward)*3.6f;
				    if(speed<1)
				    {
				        CarBrakes[i].StopPosition = CarBrakes[i].CarTrans.position;
				        CarBrakes[i].BrakeDistance = Vector3.Distance(CarBrakes[i].BrakePosition, CarBrakes[i].StopPosition);
			            Debug.LogError(CarBrakes[i].CarReadableName+"    Stopped !!!!!!!!!");
			        }
		        }
	    }
	}
	
	void LogCarTrigger(string CarId, string CarName, string carReadableName, float cSpeed)
	{
		carsTriggers.Add(new CarsTrigger(){
			CarIndex=CarId,
		    CarModelName = CarName,
			CarReadableName=carReadableName,
		    CarTime = CurrentTime,
		    CarSpeed = cSpeed});
		
		if(lastTrigger && carsTriggers.Count == (CarsCount-1))
		{	
		    writeLogToJson();	
		}
	}
	
	void writeLogToJson()
	{
		List<AllCarsTests> allTriggers = new List<AllCarsTests>();
		allTriggers.AddRange((FindObjectsOfType(typeof(AllCarsTests)) as AllCarsTests[]));
		
		allTriggers.Sort(delegate(AllCarsTests x, AllCarsTests y) {
			return x.name.CompareTo(y.name);
		});
		
		Trigger[] triggers = new Trigger[allTriggers.Count];
		for(int i=0;i<triggers.Length;i++)
		{
		    triggers[i] = new Trigger(){TriggerName=allTriggers[i].name, carsTriggers = allTriggers[i].carsTriggers.ToArray()};
		}
		
		string json_data = LitJson.JsonMapper.ToJson(triggers);
		string p = Application.dataPath + "/.CarsData";

		if (!System.IO.Directory.Exists(p))
		{
		    System.IO.Directory.CreateDirectory(p);
		}

		string path = p + "/" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".txt";

		System.IO.File.WriteAllText(path, json_data);

		Debug.Log("Cars JSON data written to (" + path + ").");
		
	}

	void writeBrakeLogToJson()
	{
		
		string json_data = LitJson.JsonMapper.ToJson(CarBrakes);
		string p = Application.dataPath + "/.CarsData";

		if (!System.IO.Directory.Exists(p))
		{
		    System.IO.Directory.CreateDirectory(p);
		}

		string path = p + "/" + System.DateTime.Now.ToString("Brake yyyy-MM-dd_HH-mm-ss") + ".txt";

		System.IO.File.WriteAllText(path, json_data);

		Debug.Log("Cars JSON data written to (" + path + ").");
		
	}

    private void OnTriggerEnter(Collider collision)
    {
        Transform a_car = collision.transform.parent.parent;
        if (a_car == null)
            return;
        CarOwner c_owner = a_car.GetComponent<CarOwner>();
        if (c_owner == null)
            return;
        float speed = Vector3.Dot(a_car.rigidbody.velocity, a_car.transform.forward) * 3.6f;
        LogCarTrigger(this.name, c_owner.CarModelName, c_owner.CarReadableName, speed);

        if (!lastTrigger)
            return;

        FollowCone c_cone = a_car.GetComponent<FollowCone>();
        if (c_cone == null)
            return;
        if (c_cone.a4evp == null)
            return;

        c_cone.a4evp.DrageRaceMode = AI4EdyVehiclePhysics.DragAppllayType.BURNOUTS_GRIP; 
    }

    private void ApplyCarBreak(Transform car)
    {
        if (car == null)
            return;

        CarOwner c_owner = car.GetComponent<CarOwner>();
        if (c_owner == null)
            return;

        FollowCone c_cone = car.GetComponent<FollowCone>();
        if (c_cone == null)
            return;
        if (c_cone.a4evp == null)
            return;

        c_cone.a4evp.DrageRaceMode = AI4EdyVehiclePhysics.DragAppllayType.BURNOUTS_GRIP; 
    }
    #if true
    void OnGUI()
    {
        if (ApplyBrakeON > 0)
        {
            if (GUILayout.Button("Save To JSON"))
            {
                writeBrakeLogToJson();
            }
        }
    }
    #endif
}
