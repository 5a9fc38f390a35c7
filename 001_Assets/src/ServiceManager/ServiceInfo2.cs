/*
 * Holds one service's settings: duration in minutes, service and repair costs, required equipment
 * level and health key, plus the widgets that show them. ServiceCard assigns progressSlider and
 * wires its button to StartTimer. As written, the lifecycle, mode, timer and action methods have
 * empty bodies, and both requirement checks return false.
 */
using UnityEngine;
using System;
using TelvabexGUI_NS;

using LorleMex;

public class ServiceInfo2 : MonoBehaviour {

    private ServiceManager2 serviceManager;
    public float ServiceTimeInMin;
    public float ServiceCost;
    public float RepairCost;
    public int RequiredEquipmentLevel;

    public UISlider progressSlider;
    private DateTime lastDateTime;
    private double expireTime;

    public UIButton serviceButton;
    public UIButton repairButton;
    public UILabelDynamic descLabel;

    public string healthKey;

    private Wizard w;

    // Use this for initialization
    void Awake () {
     
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnServiceRepairDone()
    {

    }

    void OnServiceMode()
    {
    }

    void OnRepairMode()
    {
    }

    /// <summary>
    /// Returns false in every case, so a caller sees no service as due.
    /// </summary>
    public bool isServiceRequired()
    {
            return false;
    }

    /// <summary>
    /// Returns false in every case, so a caller sees no repair as due.
    /// </summary>
    public bool isRepairRequired()
    {
        return false;
    }

    public void ServiceNow()
    {
    }

    public void RepairNow()
    {
    }


    public void StartTimer()
    {
    }

    private void OnTimerExpire()
    {
    }

    // Update is called once per frame
    void Update () {
	
	}
}
