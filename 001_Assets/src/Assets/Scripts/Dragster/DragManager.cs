/*
 * Drives the drag-race HUD and the player's shift and boost inputs. Start disables the component
 * unless the session runs drag-race logic, and hooks Init to game start and GearUp to drive start;
 * OnDestroy unhooks both. Init records each car's starting distance to the EndTrigger object and
 * loads the primary NOS settings. Update then turns the remaining distances into progress sliders
 * and shows the elapsed time.
 */
using UnityEngine;
using System;
using PelriVio;

public class DragManager : MonoBehaviour
{	
	/// <summary>
	/// Set by Init from the primary car's NOS slot and cleared by EmptyBoost; Boost does nothing
	/// while it is false.
	/// </summary>
	bool hasBoost;
	
	public GameObject mainCamera;
	public UITextureDynamic infoTexture;
	public UILabelDynamic infoLabel;
	public UILabelDynamic speedLabel;
	public UILabelDynamic shiftLabel;
	public UILabelDynamic timeLabel;
	public UITextureDynamic[] dots;
	public RpmMeter rpmMeter;
	
    [HideInInspector]
	public Dragster dragster;
	
	private speedMeterGUI speedMeter;
	public UISlider p1Slider;
	public UISlider p2Slider;
	public GameObject boostButton;
	
	private GameSession session;
	private GameObject myCar;
	private float myStartDistance;
	private float myCurrentDistance;
	/// <summary>
	/// Air drag of the primary NOS item, read in Init and passed to the session on each Boost.
	/// </summary>
	private float airdrag;
	private GameObject enemyCar;
	private float aiStartDistance;
	private float aiCurrentDistance;
	
	public GameObject RacePanel;
	/// <summary>
	/// Lets OnDestroy skip unhooking session events during shutdown.
	/// </summary>
	private bool ApplicationIsQuiting = false;
	private GameObject EndTrigger;	// the end trigger position object
	
	void OnApplicationQuit()
	{
		ApplicationIsQuiting = true;
	}
	
	void Start()
	{
		var property = GameSessionManager.Current.Property.ToLastVersion();
		// In any other mode the component disables itself before subscribing, so neither Update
		// nor the session callbacks run.
		if (property.Logic != LorleMex.GameLogic.DragRace)
		{
			enabled = false;
			return;
		}
		
		speedMeter = (speedMeterGUI)FindObjectOfType(typeof(speedMeterGUI));
		Hide();
		if (timeLabel != null)
			timeLabel.TextKey = string.Format("{0:D2} : {1:D2} : {2:D3}", 0, 0, 0);
		if (p1Slider != null)
			p1Slider.sliderValue = 0;
		if (p2Slider != null)
			p2Slider.sliderValue = 0;
		
		session = GameSessionManager.Current;
		property = GameSessionManager.Current.Property.ToLastVersion();
		
		// Init needs the spawned cars, so it waits for game start; each drive start then shifts up
		// once.
		session.OnGameStart += Init;
		
		session.OnStartDrive += GearUp;
		
		if (RacePanel != null)
			RacePanel.SetActive(true);
		
		GameObject jumpPanel = GameObject.Find("Anchor - Top");
		if (jumpPanel != null)
			jumpPanel.SetActive(false);
	}
	
	void OnDestroy()
    {
        if (!ApplicationIsQuiting)
        {
            if (session != null)
            {
                session.OnGameStart -= Init;
                session.OnStartDrive -= GearUp;
            }
        }
    }
	
	void Init()
	{
		EndTrigger = GameObject.Find("EndTrigger");
	    if (EndTrigger == null)
	    {
	        Debug.LogError("no drag EndTrigger action");
	        return;
	    }
		
		var property = GameSessionManager.Current.Property.ToLastVersion();
		
		myCar = session.GetPlayerData(WizardManager.Current.Profile.Name).MainCar.Obj;
		// The opponent is the car of the first profile in the session property.
		enemyCar = session.GetPlayerData(property.Profiles[0].Name).MainCar.Obj;
		
		// Start distances are the fixed denominators for the progress values computed in Update.
		myStartDistance = Vector3.Distance(myCar.transform.position, EndTrigger.transform.position);
		myCurrentDistance = myStartDistance;
		aiStartDistance = Vector3.Distance(enemyCar.transform.position, EndTrigger.transform.position);
		aiCurrentDistance = aiStartDistance;
		
		var playerCars = session.GetPlayerData(WizardManager.Current.Profile.Name).Profile.Cars;
		var datas = playerCars[session.GetPlayerData(WizardManager.Current.Profile.Name).Profile.PrimaryCar];
		var data = datas.ToLastVersion();
		if (data.NosItems != null && data.PrimaryNos < data.NosItems.Count)
        {
            var item = (LorleMex.NosItem)data.NosItems[data.PrimaryNos];
            if (item != null)
                airdrag = (float)item.AirDrag;
		}
			
		// A PrimaryNos of zero hides the boost button and keeps Boost disabled, even if airdrag
		// was read from item zero above.
		if(data.PrimaryNos > 0)
		{
			if (boostButton != null)
				boostButton.SetActive(true);
			hasBoost = true;
		}
		else
		{
			if (boostButton != null)
				boostButton.SetActive(false);
			hasBoost = false;
		}
	}
	
	void Show()
	{
		if (infoTexture != null)
		{
			infoTexture.gameObject.SetActive(true);
		}
	}
	
	void Hide()
	{
		if (infoTexture != null)
		{
			infoTexture.gameObject.SetActive(false);
		}
	}
	
	public void StartBlinking()
	{
		// Prevents repeated calls from stacking several 0.5-second blink schedules.
		if (IsInvoking("Blink"))
			return;
		
		InvokeRepeating("Blink", 0.0f, 0.5f);
	}
	
	public void StopBlinking()
	{
		CancelInvoke("Blink");
		Hide();
	}
	
	void Blink()
	{
		// Blinking ends on its own once a dragster is assigned and the speed meter reads below 10.
		if (dragster != null && speedMeter.speedValue < 10)
		{
			StopBlinking();
			return;
		}
		
		if (infoTexture != null)
		{
			if (infoTexture.gameObject.activeSelf)
				infoTexture.gameObject.SetActive(false);
			else
				infoTexture.gameObject.SetActive(true);
		}	
	}
	
	public void SetGear(string g)
	{
		if (infoLabel != null)
			infoLabel.TextKey = g;
	}
	
	public void GearUp()
	{
		var player = GameSessionManager.Current.MainPlayer;
		GameSessionManager.Current.GearUp(player.Index, player.MainCar.Index);
	}
	
	public void GearDown()
	{
		var player = GameSessionManager.Current.MainPlayer;
		GameSessionManager.Current.GearDown(player.Index, player.MainCar.Index);
	}
	
	public void Boost()
	{
		if (session == null)
			return;
		if (session.GameFinished || !session.GameStarted)
			return;
		
		if (!hasBoost)
			return;
		
		var player = GameSessionManager.Current.MainPlayer;
		GameSessionManager.Current.Boost(player.Index, player.MainCar.Index, airdrag);
	}
	
	public void ShowInfo(string s)
	{
		if (shiftLabel != null)
		{
			shiftLabel.TextKey = s;
			shiftLabel.SendMessage("ShowLabel", 2f, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void EmptyBoost()
	{
		if (boostButton != null)
		{
			var nos = utiles.findChildByName(boostButton, "nitrofill");
			if (nos != null)
				nos.SetActive(false);
		}
		hasBoost = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// myCar is set only after Init finds EndTrigger, so this check also keeps Update idle when
		// EndTrigger was missing.
		if (session == null || myCar == null || p1Slider == null || enemyCar == null || p2Slider == null)
			return;
		
		if (session.GameFinished || !session.GameStarted)
			return;
		
		myCurrentDistance = Vector3.Distance(myCar.transform.position, EndTrigger.transform.position);
		// For example, starting 400 units away and now 100 away gives per 0.25 and a slider of
		// 0.75; the clamp holds the slider at 0 while the car is farther away than at the start.
		float per = myCurrentDistance / myStartDistance;
		per = Mathf.Clamp(per, 0f, 1f);
		p1Slider.sliderValue = 1 - per;
		
		aiCurrentDistance = Vector3.Distance(enemyCar.transform.position, EndTrigger.transform.position);
		float per2 = aiCurrentDistance / aiStartDistance;
		per2 = Mathf.Clamp(per2, 0f, 1f);
		p2Slider.sliderValue = 1 - per2;
		
		if (timeLabel != null)
		{
			// For example, 75.25 s shows as 01 : 15 : 250; Minutes is the TimeSpan component, so
			// it wraps after an hour.
			TimeSpan t = TimeSpan.FromSeconds(Time.timeSinceLevelLoad - session.gameStartTime);
			string time = string.Format("{0:D2} : {1:D2} : {2:D3}", t.Minutes, t.Seconds, t.Milliseconds);
			timeLabel.TextKey = time;
		}
		if (speedLabel != null && speedMeter != null)
			speedLabel.TextKey = speedMeter.speedValue.ToString();
	}
	
}
