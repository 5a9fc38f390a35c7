/*
 * Records several cars' inputs and poses at a fixed sample rate and plays them back, along with
 * the positions of placed cones. During recording, UpdateRecord is called repeatedly and appends
 * one sample per car once at least 1/mFrameRate seconds have passed. During playback, UpdatePlay
 * turns elapsed game time, scaled by playSpeed, into a fractional frame index that each
 * CarRecordData wraps and blends between samples. The scene references in CarRecordData are not
 * serialized, so a loaded record needs LinkToReference before it is played or recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



[Serializable]
public class CarsRecordData {
	
	/// <summary>
	/// Samples per second; every time/frame conversion below multiplies or divides by it, e.g. 2
	/// seconds at 15 is frame 30.
	/// </summary>
	public double mFrameRate =  15f;
	
	
	double currentTime = 0f;
	
	
	double lastUpdateTime=0;
	
	double lastPlayTime=0;
	
	[Serializable]
	public class InputParameters
	{
		public double steering;
		public double throttle;
		public double brake;
		public double handBreak;
	}
	
	
	[Serializable]
	public class DoubleVector
	{		
		public double x ;
		public double y ;
		public double z ;
		
		/// <summary>
		/// Private, so values come in only through the implicit conversion below, which lets fields
		/// be assigned straight from transform.position.
		/// </summary>
		private DoubleVector(Vector3 vec)
		{		
			x = vec.x;
			y = vec.y;
			z = vec.z;
		}
		
		public Vector3 ToVector()
		{
			return new Vector3((float)x, (float)y, (float)z);
		}
		
		public static implicit operator DoubleVector(Vector3 value)
		{
			return new DoubleVector(value);
		}
	}
	
	[Serializable]
	public class DoubleQuat
	{		
		public  double x;
		public  double y;
		public  double z;
		public  double w;
		
		private DoubleQuat(Quaternion quat)
		{		
			x = quat.x;
			y = quat.y;
			z = quat.z;
			w = quat.w;
		}
		
		public Quaternion ToQuaternion()
		{
			return new Quaternion((float)x, (float)y, (float)z, (float)w);
		}
		
		public static implicit operator DoubleQuat(Quaternion value)
		{
			return new DoubleQuat(value);
		}
	}
	
	[Serializable]
	public class CarSampleData{
        public InputParameters p = new InputParameters();
        
        public DoubleVector pos;
		public DoubleQuat rot;
        
        public CarSampleData(CarControl m_CarControl)
        {
            
            p.steering = m_CarControl.steerInput;
            p.throttle = m_CarControl.motorInput;
            p.brake = m_CarControl.brakeInput;
            p.handBreak = m_CarControl.handbrakeInput;
			
			pos = m_CarControl.transform.position;
			rot = m_CarControl.transform.rotation;
			
        }
        
        public void applyInput(CarControl m_CarControl, bool inOnly = false)
        {
            m_CarControl.steerInput = (float)p.steering;
			m_CarControl.motorInput = (float)p.throttle;
			m_CarControl.brakeInput = (float)p.brake;
			m_CarControl.handbrakeInput = (float)p.handBreak;
			
			if(inOnly)
			{
				m_CarControl.transform.position = pos.ToVector();
				
				m_CarControl.transform.rotation = rot.ToQuaternion();
				
			}
        }
        
         public void BlendInput(CarControl m_CarControl, CarSampleData next, float percentage)
        {
           
            m_CarControl.steerInput =  Mathf.Lerp((float)p.steering, (float)next.p.steering,percentage) ;
			m_CarControl.motorInput = Mathf.Lerp((float)p.throttle, (float)next.p.throttle,percentage);
			m_CarControl.brakeInput = Mathf.Lerp((float)p.brake, (float)next.p.brake,percentage);
			m_CarControl.handbrakeInput = Mathf.Lerp((float)p.handBreak, (float)next.p.handBreak,percentage);
			
			m_CarControl.transform.position = Vector3.Lerp(pos.ToVector(), next.pos.ToVector(), percentage);
			m_CarControl.transform.rotation = Quaternion.Lerp(rot.ToQuaternion(), next.rot.ToQuaternion(), percentage);
        }
    }
    
	[Serializable]
	public class CarRecordData
	{
		/// <summary>
		/// Skipped by serialization, so a deserialized record has these null until LinkToReference
		/// finds the car again by mPrefabName.
		/// </summary>
		[NonSerialized]
		CarControl mCarControl;
		
		[NonSerialized]
		RelayGUIInput m_CarRelay;
		
		[NonSerialized]
		AI4EdyVehiclePhysics m_CarAI;
		
		public string mPrefabName;
		
		public CarRecordData(CarControl m_CarControl, string prefabName)
		{
			mCarControl = m_CarControl ;
			
			mPrefabName = prefabName ;

			m_CarAI = mCarControl.GetComponent<AI4EdyVehiclePhysics>();
			
			m_CarRelay = UnityEngine.Object.FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
		}
		
		
		double lastUpdateTime=0;
		
		
		public List<CarSampleData> CarSampleDatas = new List<CarSampleData>();

		public CarSampleData this[int index]
		{
		    get { return CarSampleDatas[index]; }
		}
		
		public int Count
		{
			get { return CarSampleDatas.Count; }
		}
		
		/// <summary>
		/// Re-enables the AI component, or the shared RelayGUIInput when the car has none, then
		/// captures the current state as a new sample.
		/// </summary>
		public void UpdateRecord()
		{
			if(m_CarAI != null)
				m_CarAI.enabled = true;
			else
				m_CarRelay.enabled = true;

			
			CarSampleDatas.Add( new CarSampleData(mCarControl));
		}
		
		int readIndex = 0;
		
		/// <summary>
		/// Steps readIndex by framesCount, wraps it into the list and applies inputs only. It needs
		/// at least one sample, since the modulo divides by the count.
		/// </summary>
		public void FixedUpdate(int framesCount, float timeDiff)
		{
			readIndex += framesCount;
			lastUpdateTime+=timeDiff;
			
			int index = readIndex%CarSampleDatas.Count;
			
			CarSampleDatas[index].applyInput(mCarControl);
			
			
		}
		
		/// <summary>
		/// Receives the frame index from getFrameIndex. With 10 samples and 23.4, the wrap gives
		/// 3.4, so samples 3 and 4 are blended at 0.4. In the last frame, 9.x, there is no next
		/// sample, so sample 9 is applied with its pose.
		/// </summary>
		public void UpdatePlay(float currentTime)
		{
			if (m_CarAI != null)
				m_CarAI.enabled =false;
			else
				m_CarRelay.enabled = false;
			
			
			if(CarSampleDatas.Count >0)
			{
				float currentFrame = currentTime%CarSampleDatas.Count;
				int realCurrentFrame = (int)currentFrame;
				
				
				if(realCurrentFrame < CarSampleDatas.Count -1)
				{
					float  percentage = currentFrame-realCurrentFrame;
				
					 CarSampleDatas[realCurrentFrame].BlendInput(mCarControl, CarSampleDatas[realCurrentFrame+1], percentage);
				}
				else
				{
					 CarSampleDatas[realCurrentFrame].applyInput(mCarControl, true);
				}
			}
			

		}
		
		
		public void LinkToReference()
		{
			if(mCarControl == null)
			{
				CarControl[] CarControls = UnityEngine.Object.FindObjectsOfType(typeof(CarControl)) as CarControl[];
				
				mCarControl = utiles.Find<CarControl>(CarControls,mPrefabName);
				
				m_CarAI = mCarControl.GetComponent<AI4EdyVehiclePhysics>();

				m_CarRelay = UnityEngine.Object.FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
			}
		}
	}
	
	/// <summary>
	/// Adds the real time since the last call, scaled by playSpeed; the first call adds nothing
	/// because lastPlayTime is still 0. Each read of Position or CurrentTime passes through here,
	/// but a second read in the same frame adds 0 because Time.time is unchanged.
	/// </summary>
	double getFrameIndex()
	{
		double timeDiff = Time.time - lastPlayTime;
		if(lastPlayTime == 0)
			timeDiff =0;
		
		currentTime += timeDiff * playSpeed;
		lastPlayTime = Time.time;
		return currentTime * mFrameRate;
	}
	
	public double Length
	{
		get{ 
			// Uses the first car's sample count, so at least one car must be added before this is
			// read.
			return Datas[0].Count ;
			}
	}
	
	public double Position// of current frame
	{
		get{ 
			// Wraps the frame index into the recording: with 300 samples, an index of 310.5 gives
			// 10.5.
			double currentFrame =  getFrameIndex() % Length;
			
			return currentFrame;
			}
		set{ 
			
			// Converts frames back to seconds: setting 45 at 15 frames per second puts the clock
			// at 3 seconds.
			currentTime = value/mFrameRate;
			
			}
	}
	
	public double CurrentTime
	{
		get{ 
			return Position/mFrameRate;
			}
		set{
			 Position = value * mFrameRate;
			}
	}
	
	public double FullTime
	{
		get{ 
			return Length/mFrameRate;
			}
	}
	
	
	
	public List<CarRecordData> Datas = new List<CarRecordData>();
	[Serializable]
	public class ConeSampleData{

		public DoubleVector position;
		public double creationTime;
		
		public ConeSampleData(Transform cone, double creatime)
		{
			position = cone.position;
			creationTime = creatime;
		}
		
	}
	
	public List<ConeSampleData> conesData = new List<ConeSampleData>();
	
	
	public void AddCar( CarControl m_CarControl, string prefabName)
	{
		Datas.Add(new CarRecordData(m_CarControl, prefabName));
	}
	
	public void AddCone( Transform coneTrans)
	{
		// Stamps the cone with the first car's current sample count, a frame index comparable with
		// Position in getConePosition.
		conesData.Add(new ConeSampleData(coneTrans, Length));
	}
	
	public double playSpeed = 1.0;
	
	
	public void UpdateRecord()
	{
		double duration = Time.time - lastUpdateTime;
		
		// At 15 frames per second this is about 0.067 s, so calling more often records no extra
		// samples.
		if(duration*mFrameRate >=1f)
		{
			lastUpdateTime = Time.time;
			foreach(CarRecordData crd in Datas )
			{
				crd.UpdateRecord();
			}
		}
		
	
		
	}
	
	public void UpdatePlay()
	{
		double currentTme = getFrameIndex();
			
		foreach(CarRecordData crd in Datas )
		{
			crd.UpdatePlay((float)currentTme);
		}
	}
	
	
	public void LinkToReference()
	{
		foreach(CarRecordData crd in Datas )
		{
			crd.LinkToReference();
		}
	}
	
	
	public Vector3 getConePosition()
	{
		if(conesData == null || conesData.Count == 0)
			return Vector3.zero;

		// Returns the cone stamped most recently before the current frame: with stamps 0, 50 and
		// 120 at frame 70, it returns the cone from 50, and past 120 it returns the last one.
		double currentFrame = Position;
		for (int i=1; i<conesData.Count; i++)
		{
			if(conesData[i].creationTime > currentFrame)
			{
				return conesData[i-1].position.ToVector();
			}
		}
		
		return conesData[conesData.Count-1].position.ToVector();
	}
	
	/// <summary>
	/// Builds a fresh object whose car and cone lists are filled from value.recordedData through
	/// serverUtiles.AddRange, and copies its frame rate. The playback clock and playSpeed start at
	/// their defaults.
	/// </summary>
	public static implicit operator CarsRecordData(CarsRecordedData value)
	{
		CarsRecordData crd = new CarsRecordData();
		serverUtiles.AddRange<CarRecordData>(crd.Datas, value.recordedData.Datas);
		serverUtiles.AddRange<ConeSampleData>(crd.conesData, value.recordedData.conesData);
		crd.mFrameRate = value.recordedData.mFrameRate;
		
		return crd;
	}
	
}
