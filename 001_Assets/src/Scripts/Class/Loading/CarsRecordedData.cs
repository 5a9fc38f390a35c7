/*
 * Keeps one CarsRecordData recording inside a ScriptableObject singleton that is created on first
 * use. StartRecording makes a new record with the given frame rate. AddCar and AddCone register
 * objects, and UpdateRecord or UpdatePlay are passed on to the record each frame. The float
 * properties read its playback values. ToLines draws each car's path, and two static helpers write
 * any object to a MemoryStream with BinaryFormatter and read it back.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ProtoBuf;
using System.Runtime.Serialization;

using tBinaryFormatter = System.Runtime.Serialization.Formatters.Binary.BinaryFormatter;

public class CarsRecordedData : ScriptableObject
{
	/// <summary>
	/// Every property and forwarding method reads this field, so it must be set first, either by
	/// StartRecording or by assigning the public field.
	/// </summary>
	public CarsRecordData recordedData ;
	
	private static CarsRecordedData mInstance;
	
	static string mlPath = "Assets/Resources";
	static string mlFileName = "CarsRecordedDatas";
	
	static string mlFullFileName = mlPath + "/" + mlFileName;
	
	
	public float Speed{
		get{return (float)recordedData.playSpeed;}
		set{recordedData.playSpeed=value;}
	}
	
	public float Length{
		get{return (float)recordedData.Length;}
	}
	
	public float FrameRate{
		get{return (float)recordedData.mFrameRate;}
	}
	
	
	
	public float Position{
		get{return (float)recordedData.Position;}
		set{recordedData.Position=value;}
	}
	
	public float FullTime{
		get{return (float)recordedData.FullTime;}
	}
	
	
	public void StartRecording(float frameRate){
		recordedData = new CarsRecordData();
		recordedData.mFrameRate = frameRate;
	}
	
	public void AddCar(CarControl m_CarControl,string prefabName){
		recordedData.AddCar(m_CarControl,prefabName);
	}
	public void AddCone(Transform coneTrans){
		recordedData.AddCone(coneTrans);
	}
	
	public void UpdateRecord(){
		recordedData.UpdateRecord();
	}
	public void UpdatePlay(){
		recordedData.UpdatePlay();
	}
	
	public void LinkToReference(){
		recordedData.LinkToReference();
	}
	
	public Vector3 getConePosition(){
		return  recordedData.getConePosition();
	}
	
	/// <summary>
	/// Replaces any existing mainLinesParent with a new one that holds a green copy of line for
	/// each car, with each point raised one unit. endTime is reassigned inside the loop, so the
	/// smallest sample count so far also caps later cars: with 50 and 80 samples and the default
	/// bounds, both lines get 50 points.
	/// </summary>
	public void ToLines(LineRenderer line,int startTime = 0,int endTime = int.MaxValue){
		GameObject parent =  GameObject.Find("mainLinesParent");
		DestroyImmediate(parent,true);
		
		parent = new GameObject("mainLinesParent");
		startTime = Mathf.Max(0,startTime);
		
		foreach(CarsRecordData.CarRecordData rData in recordedData.Datas){
			GameObject obj = Instantiate(line.gameObject) as GameObject;
			obj.transform.parent = parent.transform ;
			
			LineRenderer lr = obj.GetComponent<LineRenderer>();
			lr.SetColors(Color.green,Color.green);
			lr.SetWidth(0.05f, 0.05f);
			
			
			endTime = Mathf.Min(rData.CarSampleDatas.Count,endTime);
			
			lr.SetVertexCount(endTime - startTime);
			
			
			for(int i =startTime ; i <endTime ; i++){
				lr.SetPosition(i-startTime, rData.CarSampleDatas[i].pos.ToVector()+Vector3.up);
			}
		}
	}
	
	public static MemoryStream SerializeToStream(object o)
	{
	    MemoryStream stream = new MemoryStream();
	    IFormatter formatter = new tBinaryFormatter();
	    formatter.Serialize(stream, o);
	    return stream;
	}
	
	public static object DeserializeFromStream(MemoryStream stream)
	{
		IFormatter formatter = new tBinaryFormatter();
		// Rewinds to the start first, so a stream just returned by SerializeToStream, whose
		// position is at its end, can be read back directly.
		stream.Seek(0, SeekOrigin.Begin);
		object o = formatter.Deserialize(stream);
		return o;
	}
	
	
	public static CarsRecordedData Instance
    {
        get
        {
            // Creates an empty instance in memory on first access; nothing is loaded from the path
            // fields here.
            if (mInstance == null)
            {
				mInstance = (CarsRecordedData)CarsRecordedData.CreateInstance(typeof(CarsRecordedData));
            }
            return mInstance;
        }
    }
	
	public void save(){
	}
}
