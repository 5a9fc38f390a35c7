/*
 * Records and replays one car's control inputs and pose as a list of samples held in a
 * ScriptableObject. Each CarInputData captures steering, throttle, brake and handbrake from a
 * CarControl, plus its position and rotation. It later writes them back either as a single sample
 * or blended toward the next one. Instance lazily builds one shared object and fills it from a
 * Resources asset when present, and save makes the calling object the shared one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class CarInputRecordedData : ScriptableObject {

	[Serializable]
	public class InputParameters
	{
		public float steering ;
		public float throttle ;
		public float brake;
		public float handBreak ;
	}
	
	[Serializable]
    public class CarInputData{
        public InputParameters p = new InputParameters();
        
        public Vector3 pos;
		public Quaternion rot;
        
        public CarInputData(CarControl m_CarControl)
        {
            
            p.steering = m_CarControl.steerInput;
            p.throttle = m_CarControl.motorInput;
            p.brake = m_CarControl.brakeInput;
            p.handBreak = m_CarControl.handbrakeInput;
			
			pos = m_CarControl.transform.position;
			rot = m_CarControl.transform.rotation;
			

        }
        
        /// <summary>
        /// Always writes the four inputs. The transform is restored only when inOnly is true, so
        /// the default call steers the car without moving it.
        /// </summary>
        public void applyInput(CarControl m_CarControl, bool inOnly = false)
        {
            m_CarControl.steerInput =  p.steering;
			m_CarControl.motorInput = p.throttle;
			m_CarControl.brakeInput = p.brake;
			m_CarControl.handbrakeInput = p.handBreak;
			
			if(inOnly)
			{
				m_CarControl.transform.position = pos;
				m_CarControl.transform.rotation = rot;
			}
        }
        
         /// <summary>
         /// Mathf.Lerp and Quaternion.Lerp clamp percentage to 0..1: 0 gives this sample and 1
         /// gives next, and 0.5 between steering 0.2 and 0.6 gives 0.4. Unlike applyInput, this
         /// always moves the transform.
         /// </summary>
         public void BlendInput(CarControl m_CarControl, CarInputData next, float percentage)
        {
            m_CarControl.steerInput =  Mathf.Lerp(p.steering, next.p.steering,percentage) ;
			m_CarControl.motorInput = Mathf.Lerp(p.throttle, next.p.throttle,percentage);
			m_CarControl.brakeInput = Mathf.Lerp(p.brake, next.p.brake,percentage);
			m_CarControl.handbrakeInput = Mathf.Lerp(p.handBreak, next.p.handBreak,percentage);
			
			m_CarControl.transform.position = Vector3.Lerp(pos, next.pos, percentage);
			m_CarControl.transform.rotation = Quaternion.Lerp(rot, next.rot, percentage);
        }
    }
    
    public List<CarInputData> CarInputDatas = new List<CarInputData>();
	
	

	/// <summary>
	/// Indexes the list directly, so an index outside 0..Count-1 throws.
	/// </summary>
	public CarInputData this[int index]
	{
	    get { return CarInputDatas[index]; }
	}
	
	public int Count
	{
		get { return CarInputDatas.Count; }
	}
	
	public void Add (CarControl m_CarControl)
	{
		CarInputDatas.Add (new CarInputData (m_CarControl));
	}
	
	public void save()
	{
		mInstance = this;
	}
	
	private static string mlPath = "Assets/Resources";
	private static string mlFileName = "CarInputDatas";
	private static string mlFullFileName = mlPath + "/" + mlFileName + ".asset";
	private static CarInputRecordedData mInstance = null;
	public static CarInputRecordedData Instance
	{
		get{
			// A fresh object is created first and then given the asset's entries through
			// serverUtiles.AddRange. When the asset is absent, the shared instance stays empty.
			if(mInstance == null){
				mInstance = (CarInputRecordedData)ScriptableObject.CreateInstance (typeof(CarInputRecordedData));
				CarInputRecordedData obj = Resources.Load(mlFileName,typeof(CarInputRecordedData)) as CarInputRecordedData;
				if(obj){
					serverUtiles.AddRange<CarInputData>(mInstance.CarInputDatas, obj.CarInputDatas);
				}
			}
			return mInstance;
		}
		}
}
