/*
 * Holds per-car tuning values in one ScriptableObject shared through a static Instance. Each
 * CarTuningsData gives a car name and its motor, lowering, spacing, grip and stiffness values.
 * Instance tries the CarTuningsDB asset from Resources first and, if it is missing, falls back to
 * an empty in-memory object, so GetCarData still works without the asset but then returns null for
 * every name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CarTunningDataBase : ScriptableObject
{
    [Serializable]
    public class CarTuningsData
    {
        public String CarName;
        public Single StockMotorMax;
        public Single DriftMotorMax;
        public Single DragMotorMax;
        public Single ManualMotorMax;

        public Single StockMotorPerformance;
        public Single DriftMotorPerformance;
        public Single DragMotorPerformance;
        public Single ManualMotorPerformance;

        public Single LoweringStock;
        public Single LoweringMin;
        public Single LowringMax;

        public Single SpacingStock;
        public Single SpacingMin;
        public Single SpacingMax;

        public Single GripStock;
        public Single GripMin;
        public Single GripMax;

        public Single StiffnessStock;
        public Single StiffnessMin;
        public Single StiffnessMax;


    }

    public List<CarTuningsData> CarTuningsDatas = new List<CarTuningsData>();

    public static string ctdbPath = "Assets/Resources";
    public static string ctdbFileName = "CarTuningsDB";
    public static string ctdbFullFileName = ctdbPath + "/" + ctdbFileName + ".asset";

    public void AddCarData(CarTuningsData f)
    {
        this.CarTuningsDatas.Add(f);
    }

    /// <summary>
    /// The first entry whose CarName equals carName exactly (ordinal, case-sensitive) wins. No
    /// match, including a null carName, returns null.
    /// </summary>
    CarTuningsData getCarData(string carName)
    {
        foreach (CarTuningsData data in CarTuningsDatas)
        {
            if (data.CarName.Equals(carName))
            {
                return data;
            }
        }
        return null;
    }

    public static CarTuningsData GetCarData(String carName)
    {
        return Instance.getCarData(carName);
    }

    private static CarTunningDataBase mInstance = null;
    public static CarTunningDataBase Instance
    {
        get
        {
            // Both checks are needed: the first loads once, and the second covers a failed load,
            // so later calls reuse the empty object instead of retrying Resources.
            if (mInstance == null)
            {
                mInstance = loadInstance();
            }
            if (mInstance == null)
            {
                mInstance = (CarTunningDataBase)ScriptableObject.CreateInstance(typeof(CarTunningDataBase));
            }
            return mInstance;
        }
    }

    public static CarTunningDataBase loadInstance()
    {
        return Resources.Load(ctdbFileName, typeof(CarTunningDataBase)) as CarTunningDataBase;
    }

}
