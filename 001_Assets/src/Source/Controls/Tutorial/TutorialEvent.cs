/*
 * Drives one step of a scripted tutorial. Init, chosen by eventType, hooks a handler for most
 * types onto a specific button, profile event or delivery dialog, often grays out the other NGUI
 * widgets, and schedules a global pause of game time. When the player uses the hooked control,
 * onNextEvent restores widget colors, cancels any pending pause and sends NextEvent to the parent
 * object; some branches send FinishTutorial instead when the step's goal is already met. Controls
 * that may not exist yet are found by coroutines that retry every half second, and OnDisable
 * removes every handler this component may have attached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public	class	TutorialEvent	:	MonoBehaviour{
	
	/// <summary>
	/// Each value selects one branch in Init, i.e. which control or event ends this step; ClickOnOk
	/// wires nothing and only gets the scheduled pause and OK-message cleanup.
	/// </summary>
	public	enum	TutorialEventType	{
		None,
		OnFirstTutorialGame,
		OnSecondTutorialGame,
		MysteriousSponsor,
		ClickOnMarket,
		ClickOnDriver,
		ClickOnBuyDriver,
		ClickOnDeliverDriver,
		ClickOnCar,
		ClickOnBuyCar,
		ClickOnDeliverCar,
		ClickOnGarageNext,
		ClickOnCareerGarage,
		ClickOnCareerNext,
		ClickOnCareerRace,
		ClickOnCareerSecondGame,
		ClickOnRaid,
		ClickOnMechanic,
		ClickOnMechanicUpgrade,
		ClickOnMechanicTransmission,
		ClickOnMechanicUpgradeTransmissionButton,
		ClickOnMechanicDeliverTransmissionButtton,
		ClickOnMechanicEngine,
		ClickOnMechanicUpgradeEngineButton,
		ClickOnMechanicDeliverEngineButtton,
		ClickOnMechanicClose,
		ClickOnOk,
		OnThirdTutorialGame,
		ClickOnBuyGarage,
		ClickOnPda,
		ClickOnBattlelog,
		ClickOnHoodNext
	}
	
	public	float		resumeDelay		=	0.0f;
	/// <summary>
	/// Seconds after Init before game time is frozen through PauseTime; a step that advances before
	/// then cancels this pending pause.
	/// </summary>
	public	float		pauseDelay		=	0.0f;
	/// <summary>
	/// Public serialized field, so each tutorial object carries its own step type; None and the
	/// dialog-like types advance on a background click.
	/// </summary>
	public	TutorialEventType		eventType		=	TutorialEventType.None;
	
	/// <summary>
	/// Controls that received a handler, kept so OnDisable can unhook them; each stays null unless
	/// its branch in Init or a coroutine ran.
	/// </summary>
	private	Action		bgAction			=	null;
	private	top_menu_gui		topMenuGui			=	null;
	private	Action		hood_raceButton		=	null;
	private	Action		careerRace			=	null;
	private	DeliveryMessage		deliver_t			=	null;
	private	TeamVSTeam		teamvsteam_t		=	null;
	private	PdaGUI				pdaGui_t			=	null;
	private	MechanicGUI			mechanic_t			=	null;
	private	UpgradeJobManager		upgrade_t			=	null;
	private	Action				mechanicTransmissionAction	=	null;
	private	Action				mechanicEngineAction		=	null;
	private	Action				upgradeAction				=	null;
	
	/// <summary>
	/// Original colors of widgets dimmed by the latest disableGuiButtons call, keyed by widget;
	/// enableGuiButtons writes them back. Null until the first dimming.
	/// </summary>
	private	Dictionary<UIWidget,Color>		restoreWidgetPool	=	null;
	
	/// <summary>
	/// Prepares the step: clears timers from an earlier run, resumes time, wires the control for
	/// eventType, then schedules the pause and the OK-message cleanup.
	/// </summary>
	public	void	Init(){
		

		// Stale timers from a previous Init on this component would otherwise pause or clean up in
		// the middle of the new step.
		CancelInvoke("ResumeTime");
		CancelInvoke("PauseTime");
		
		// A previous step may have left timeScale at 0; run at normal speed until this step's own
		// pause fires.
		ResumeTime();
		
		// Child named "bgTexture"; dialog-style steps advance on any click on it.
		bgAction	=	utiles.findChildByName<Action>(transform,"bgTexture");
		
		if(eventType==TutorialEventType.None){
			if(bgAction){
				// Removing first keeps subscription single: if Init runs twice the handler still
				// fires once per click, and removing an absent delegate does nothing.
				bgAction.OnClicked	-=	OnNextEventAction;
				bgAction.OnClicked	+=	OnNextEventAction;
			}
		}else	if(eventType==TutorialEventType.OnFirstTutorialGame){
			if(bgAction){
				bgAction.OnClicked	-=	OnLoadFirstTutorialGame;
				bgAction.OnClicked	+=	OnLoadFirstTutorialGame;
			}
			
			// Language labels: each sets the translation language and then starts the first game,
			// while a background click starts it in the current language.
			Action		disLabel_english	=	utiles.findChildByName<Action>(transform,"disLabel_english");
			Action		disLabel_arabic		=	utiles.findChildByName<Action>(transform,"disLabel_arabic");
			Action		disLabel_es			=	utiles.findChildByName<Action>(transform,"disLabel_es");
			
			if(disLabel_english){
				disLabel_english.OnClicked	-=	OnLoadFirstTutorialGame_en;
				disLabel_english.OnClicked	+=	OnLoadFirstTutorialGame_en;
			}
			
			if(disLabel_arabic){
				disLabel_arabic.OnClicked	-=	OnLoadFirstTutorialGame_ar;
				disLabel_arabic.OnClicked	+=	OnLoadFirstTutorialGame_ar;
			}
			
			if(disLabel_es){
				disLabel_es.OnClicked	-=	OnLoadFirstTutorialGame_es;
				disLabel_es.OnClicked	+=	OnLoadFirstTutorialGame_es;
			}
			
		}else	if(eventType==TutorialEventType.OnSecondTutorialGame){
			
			bgAction.OnClicked	-=	OnLoadSecondTutorialGame;
			bgAction.OnClicked	+=	OnLoadSecondTutorialGame;
			
		}else	if(eventType==TutorialEventType.OnThirdTutorialGame){
			
			bgAction.OnClicked	-=	OnLoadThirdTutorialGame;
			bgAction.OnClicked	+=	OnLoadThirdTutorialGame;
			
		}else	if(eventType==TutorialEventType.MysteriousSponsor){
			if(bgAction){
				bgAction.OnClicked	-=	OnNextEventAction;
				bgAction.OnClicked	+=	OnNextEventAction;
			}
		}else	if(eventType==TutorialEventType.ClickOnBuyGarage){
			if(bgAction){
				bgAction.OnClicked	-=	OnNextEventAction;
				bgAction.OnClicked	+=	OnNextEventAction;
			}
		}else	if(eventType==TutorialEventType.ClickOnPda){
			

			// If no top menu is in the scene, no handler is attached for this step.
			topMenuGui	=	(top_menu_gui)FindObjectOfType(typeof(top_menu_gui));
			if(topMenuGui){
				
				topMenuGui.pdaButton.OnClicked	-=	OnNextEventAction;
				topMenuGui.pdaButton.OnClicked	+=	OnNextEventAction;
				
			}
			
			
		}else	if(eventType==TutorialEventType.ClickOnBattlelog){
			
			// The PDA GUI is looked up by a retrying coroutine because it may not exist yet.
			StartCoroutine(findBattlelogButton());
			
		}else	if(eventType==TutorialEventType.ClickOnMarket){
			
			// Widgets under parents named with "marketButton" or "arrow" keep their color; all
			// others are grayed.
			string[]	excludeitems	=	new string[]{"marketButton","arrow"};
			disableGuiButtons(excludeitems);
			
			TelvabexGUI.MainGui.marketButton.OnClicked	-=	OnNextEventAction;
			TelvabexGUI.MainGui.marketButton.OnClicked	+=	OnNextEventAction;
			
		}else	if(eventType==TutorialEventType.ClickOnDriver){
			
			
			// Step already satisfied: close the market if open and tell the parent to finish. The
			// early return skips the pause and OK-message cleanup scheduled at the end of Init.
			if(WizardManager.Current.Profile.Garage.Drivers.Count>0){
				
				if(TelvabexGUI.MainGui.Market!=null){
					MarketTabManager	marketTabMan	=	TelvabexGUI.MainGui.Market.GetComponent<MarketTabManager>();
					marketTabMan.OnCloseButtonClicked(null,null);
				}
				transform.parent.gameObject.SendMessage("FinishTutorial",SendMessageOptions.DontRequireReceiver);
				return;
				
			}else{
				
				topMenuGui	=	(top_menu_gui)FindObjectOfType(typeof(top_menu_gui));
				if(topMenuGui){
				
					string[]	excludeitems	=	new string[]{"driverButton","arrow"};
					disableGuiButtons(excludeitems);
					
					topMenuGui.DriverButton.OnClicked	-=	OnNextEventAction;
					topMenuGui.DriverButton.OnClicked	+=	OnNextEventAction;
					
				}
				
			}
			
		}else	if(eventType==TutorialEventType.ClickOnBuyDriver){
			// Advancing here is tied to the profile's driver count changing rather than to a
			// click.
			string[]	buydriver	=	new string[]{"MarketDriverItem","Buy","arrow"};
			disableGuiButtons(buydriver);
			
			
			WizardManager.Current.Profile.OnDriverCountChanged	-=	onNextEvent;
			WizardManager.Current.Profile.OnDriverCountChanged	+=	onNextEvent;
			
		}else	if(eventType==TutorialEventType.ClickOnDeliverDriver){
			// Keep the delivery dialog parts and arrow lit; once the dialog exists its second
			// button closes the market and advances.
			string[]	deliverdriver	=	new string[]{"Message","Button","Button2","arrow"};
			disableGuiButtons(deliverdriver);
			StartCoroutine(findDeliverButton("Market"));
			
		}else	if(eventType==TutorialEventType.ClickOnCar){
			
			// Same early finish as the driver step, keyed on the garage already holding a car.
			if(WizardManager.Current.Profile.Garage.Cars.Count>0){
				
				if(TelvabexGUI.MainGui.Market!=null){
					MarketTabManager	marketTabMan	=	TelvabexGUI.MainGui.Market.GetComponent<MarketTabManager>();
					marketTabMan.OnCloseButtonClicked(null,null);
				}
				transform.parent.gameObject.SendMessage("FinishTutorial",SendMessageOptions.DontRequireReceiver);
				return;
				
			}else{
				topMenuGui	=	(top_menu_gui)FindObjectOfType(typeof(top_menu_gui));
				if(topMenuGui){
					
					string[]	excludeitems	=	new string[]{"carButton","arrow"};
					disableGuiButtons(excludeitems);
					
					topMenuGui.CarButton.OnClicked	-=	OnNextEventAction;
					topMenuGui.CarButton.OnClicked	+=	OnNextEventAction;	
				}
				
			}
			
		}else	if(eventType==TutorialEventType.ClickOnBuyCar){
			string[]	buycar	=	new string[]{"MarketCarItem","Buy","arrow"};
			disableGuiButtons(buycar);
			
			WizardManager.Current.Profile.OnCarCountChanged	-=	onNextEvent;
			WizardManager.Current.Profile.OnCarCountChanged	+=	onNextEvent;
			
		}else	if(eventType==TutorialEventType.ClickOnDeliverCar){
			string[]	deliverCar	=	new string[]{"Message","Button","Button2","arrow"};
			disableGuiButtons(deliverCar);
			StartCoroutine(findDeliverButton("Market"));
			
		}else	if(eventType==TutorialEventType.ClickOnGarageNext){
			// The garage step advances on the main GUI race button.
			TelvabexGUI.MainGui.raceButton.OnClicked	-=	OnNextEventAction;
			TelvabexGUI.MainGui.raceButton.OnClicked	+=	OnNextEventAction;
			
			
		}else	if(eventType==TutorialEventType.ClickOnHoodNext){
			// GameObject.Find only sees active objects; if none has this name nothing is hooked.
			GameObject	go_hood_raceButton	=	GameObject.Find("hood_raceButton");
			if(go_hood_raceButton){
				hood_raceButton	=	go_hood_raceButton.GetComponent<Action>();
				if(hood_raceButton){
					hood_raceButton.OnClicked	-=	OnNextEventAction;
					hood_raceButton.OnClicked	+=	OnNextEventAction;
				}
			}
			
		}else	if(eventType==TutorialEventType.ClickOnCareerNext){
			
			GameObject	go_careerRace	=	GameObject.Find("careerRace");
			if(go_careerRace){
				careerRace	=	go_careerRace.GetComponent<Action>();
				if(careerRace){
					careerRace.OnClicked	-=	OnNextEventAction;
					careerRace.OnClicked	+=	OnNextEventAction;
				}
			}
			
		}else	if(eventType==TutorialEventType.ClickOnCareerRace){
			
			
			// The TeamVSTeam panel may appear later, so it is polled until present.
			StartCoroutine(findTVTRaceButton());
			
		}else	if(eventType==TutorialEventType.ClickOnCareerSecondGame){
			
			if(bgAction){
				bgAction.OnClicked	-=	OnNextEventAction;
				bgAction.OnClicked	+=	OnNextEventAction;
			}
			
		}else	if(eventType==TutorialEventType.ClickOnRaid){
			
			if(bgAction){
				bgAction.OnClicked	-=	OnNextEventAction;
				bgAction.OnClicked	+=	OnNextEventAction;
			}
			
		}else	if(eventType==TutorialEventType.ClickOnMechanic){
			
			// Clears other panels before the mechanic step: the battle log object is destroyed and
			// the PDA hidden.
			battleLogsGui	battleLogsGui_t	=	FindObjectOfType(typeof(battleLogsGui))as	battleLogsGui;
			if(battleLogsGui_t!=null){
				Destroy(battleLogsGui_t.gameObject);
			}
			
			// This local shadows the pdaGui_t field, so OnDisable does not see this lookup.
			PdaGUI	pdaGui_t	=	FindObjectOfType(typeof(PdaGUI))	as	PdaGUI;
			if(pdaGui_t){
				pdaGui_t.gameObject.SetActive(false);
			}
			
			// The camera rotator is only driven when it and the mechanic GUI both exist; the
			// rotation is assigned absolutely, not added.
			if(TelvabexGUI.MainGui!=null && TelvabexGUI.MainGui.cameraRotate!=null && TelvabexGUI.MainGui.MechanicGui!=null){
				TelvabexGUI.MainGui.cameraRotate.DisableAll(TelvabexGUI.MainGui.MechanicGui);
				TelvabexGUI.MainGui.cameraRotate.transform.localRotation	=	Quaternion.Euler(0.0f,51.0f,0.0f);
			}
			// Only widgets whose parent name contains "arrow" keep their color here.
			string[]		excludeitems	=	new string[]{"arrow"};
			disableGuiButtons(excludeitems);
			
			// Either of the two mechanic buttons advances the step.
			TelvabexGUI.MainGui.MechanicButton.OnClicked	-=	OnNextEventAction;
			TelvabexGUI.MainGui.MechanicButton2.OnClicked	-=	OnNextEventAction;	

			TelvabexGUI.MainGui.MechanicButton.OnClicked	+=	OnNextEventAction;
			TelvabexGUI.MainGui.MechanicButton2.OnClicked	+=	OnNextEventAction;		
		}else	if(eventType==TutorialEventType.ClickOnMechanicUpgrade){
			

			// The mechanic GUI opens after the previous click, so its tab button is awaited.
			StartCoroutine(getMehcanicUpgradeSideTabButton());
			
			
		}else	if(eventType==TutorialEventType.ClickOnMechanicTransmission){
			StartCoroutine(getMehcanicTransmissionButton());
			
		}else	if(eventType==TutorialEventType.ClickOnMechanicUpgradeTransmissionButton){
			// The transmission and engine upgrade steps wire the same upgrade button the same way.
			StartCoroutine(getMehcanicUpgradeButton());
			
		}else	if(eventType==TutorialEventType.ClickOnMechanicEngine){
			StartCoroutine(getMehcanicEngineButton());
			
		}else	if(eventType==TutorialEventType.ClickOnMechanicUpgradeEngineButton){
			StartCoroutine(getMehcanicUpgradeButton());
			
		}else	if(eventType==TutorialEventType.ClickOnMechanicDeliverTransmissionButtton){
			// With string.Empty, findDeliverButton only advances on the dialog's second button;
			// the engine variant below also closes the mechanic GUI.
			string[]		deliver	=	new string[]{"Message","Button2","arrow"};
			disableGuiButtons(deliver);
			StartCoroutine(findDeliverButton(string.Empty));
		}else	if(eventType==TutorialEventType.ClickOnMechanicDeliverEngineButtton){
			string[]		deliver	=	new string[]{"Message","Button2","arrow"};
			disableGuiButtons(deliver);
			StartCoroutine(findDeliverButton("Mechanic"));
		}else	if(eventType==TutorialEventType.ClickOnMechanicClose){
			StartCoroutine(getMehcanicCloseButton());
		}else	if(eventType==TutorialEventType.ClickOnOk){
			
		}
		
		// Freezes game time after pauseDelay seconds unless onNextEvent cancels it first.
		Invoke("PauseTime",pauseDelay);
		
		// Half a second in, any OK message popup present is removed.
		Invoke("destroyOkMessage",0.5f);
	}
	
	/// <summary>
	/// Finds a popup by object name, destroys it and logs its root name, title and text as errors.
	/// Destroy takes effect at frame end, so the component is still readable for the log lines.
	/// </summary>
	void destroyOkMessage(){
		
		GameObject	o			=	GameObject.Find("OKmessageButton");
		if(o!=null){
			Destroy(o);
			
			Debug.LogError("Tutorial is runing PLease stop the message "+o.transform.root.name);
			
			OkmessageButton	okmessagebutton	=	o.GetComponent<OkmessageButton>();
			if(okmessagebutton){
				Debug.LogError("Title is "+okmessagebutton.titleLabel.text + " message is " +okmessagebutton.message.text);
			}
			
		}
		
	}
	
	
	/// <summary>
	/// Grays every active NGUI widget except those whose parent name contains any exclude string
	/// (case-sensitive substring: a parent "marketButtonBg" is spared by "marketButton"). Colors go
	/// into a fresh pool, so only the latest call can be undone.
	/// </summary>
	void disableGuiButtons(string[] exlude){
		
		restoreWidgetPool	=	new Dictionary<UIWidget, Color>();
		
		UIWidget[]	widgets	=	(UIWidget[])FindObjectsOfType(typeof(UIWidget));
		if(widgets!=null){
			for(int i=0;i<widgets.Length;i++){
				
				bool	canchange	=	false;
				for(int j=0;j<exlude.Length;j++){
					if(widgets[i].transform.parent.name.Contains(exlude[j])){
						canchange	=	true;
						break;
					}
				}
				if(canchange){
					continue;
				}

				// Exact type check, so UILabel subclasses are skipped. Red [ff0000] inline markup
				// becomes black; this text change is not stored in restoreWidgetPool.
				if(widgets[i].GetType()==	typeof(UILabel)){
					((UILabel)widgets[i]).textValue	=	((UILabel)widgets[i]).textValue.Replace("[ff0000]","[000000]");
				}		
				// Add would throw on a duplicate key, but each widget is visited once per call
				// into a newly created pool.
				restoreWidgetPool.Add(widgets[i],new Color(widgets[i].color.r,widgets[i].color.g,widgets[i].color.b,widgets[i].color.a));
				// RGB set to 50/255 ≈ 0.196 each while alpha is kept, so invisible widgets stay
				// invisible.
				widgets[i].color	=	new Color(50.0f/255.0f,50.0f/255.0f,50.0f/255.0f,widgets[i].color.a);

			}
		}
		
	}
	
	/// <summary>
	/// Writes saved colors back; the pool is kept, so a second call just repeats the writes, and
	/// nothing happens before any dimming.
	/// </summary>
	void enableGuiButtons(){
		
		if(restoreWidgetPool!=null && restoreWidgetPool.Count>0){
			foreach(KeyValuePair<UIWidget, Color> pair in restoreWidgetPool){
				pair.Key.color	=	new Color(pair.Value.r,pair.Value.g,pair.Value.b,pair.Value.a);
			}
		}
		
	}

	/// <summary>
	/// Looks at the first garage car: if flagged BuyFromInApp it ends the tutorial outright
	/// (restores colors, cancels the pause, closes the market, sends FinishTutorial); otherwise it
	/// advances. With no cars it does nothing.
	/// </summary>
	void	boughtCarFromMarket(){
		
		if(WizardManager.Current.Profile.Garage.Cars.Count>0){

			LorleMex.CarV0	carv0	=	WizardManager.Current.Profile.Garage.Cars[0].ToV0();
			LorleMex.ProfileV0.Market.Item	item	=	WizardManager.Current.Profile.MarketPlace.GetItem(carv0.Key);
			if(carv0.BuyFromInApp){
				enableGuiButtons();
				CancelInvoke("PauseTime");
				if(TelvabexGUI.MainGui.Market!=null){
					MarketTabManager	marketTabMan	=	TelvabexGUI.MainGui.Market.GetComponent<MarketTabManager>();
					marketTabMan.OnCloseButtonClicked(null,null);
					
				}
				transform.parent.gameObject.SendMessage("FinishTutorial",SendMessageOptions.DontRequireReceiver);
			}else{
				onNextEvent();
			}
		}
		
	}
	
	/// <summary>
	/// Waits for a DeliveryMessage, then hooks button2 by exact match on closeWhat: "Market" to
	/// closeMarket, "Mechanic" to closeMechanic, anything else to a plain advance. The dialog stays
	/// in deliver_t for OnDisable.
	/// </summary>
	IEnumerator	findDeliverButton(string closeWhat){
		deliver_t	=	FindObjectOfType(typeof(DeliveryMessage))	as	DeliveryMessage;
		if(deliver_t==null){
			// WaitForSeconds runs on scaled time, so this retry only proceeds while timeScale is
			// above 0; after the wait a fresh copy retries the lookup.
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("findDeliverButton");
			StartCoroutine(findDeliverButton(closeWhat));
		}else{
			StopCoroutine("findDeliverButton");
			if(deliver_t.button2){
				
				if(closeWhat=="Market"){
					deliver_t.button2.OnClicked	-=	closeMarket;
		
					deliver_t.button2.OnClicked	+=	closeMarket;					
				}
				else if(closeWhat=="Mechanic"){
					deliver_t.button2.OnClicked	-=	closeMechanic;
		
					deliver_t.button2.OnClicked	+=	closeMechanic;					
				}else{
				
				
					deliver_t.button2.OnClicked	-=	OnNextEventAction;
					deliver_t.button2.OnClicked	+=	OnNextEventAction;

				}
			}
			yield	return	null;
		}
	}
	
	/// <summary>
	/// Closes the market only if its manager exists and is active, then advances either way.
	/// </summary>
	void	closeMarket	(Action	self,object data){
		if(TelvabexGUI.MainGui.Market!=null){
			MarketTabManager	marketTabMan	=	TelvabexGUI.MainGui.Market.GetComponent<MarketTabManager>();	
			if(marketTabMan){
				if(marketTabMan.gameObject.activeSelf){
				marketTabMan.OnCloseButtonClicked(null,null);
				}
			}
		}
		onNextEvent();
	}
	
	/// <summary>
	/// Closes through the mechanic GUI's close button only when main GUI, camera rotator and
	/// mechanic GUI all exist; advances regardless.
	/// </summary>
	void	closeMechanic(Action	self,object	data){
		
		mechanic_t	=	FindObjectOfType(typeof(MechanicGUI))as	MechanicGUI;
		
		if(TelvabexGUI.MainGui!=null && TelvabexGUI.MainGui.cameraRotate!=null && TelvabexGUI.MainGui.MechanicGui!=null){
			TelvabexGUI.MainGui.MechanicGui.closeButton.OnClick();
		}
		
		
		onNextEvent();	

	}
	
	/// <summary>
	/// Same retry pattern as findDeliverButton, hooking the TeamVSTeam race button.
	/// </summary>
	IEnumerator	findTVTRaceButton(){
		teamvsteam_t	=	FindObjectOfType(typeof(TeamVSTeam))	as	TeamVSTeam;
		if(teamvsteam_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("findTVTRaceButton");
			StartCoroutine(findTVTRaceButton());
		}else{
			StopCoroutine("findTVTRaceButton");
			if(teamvsteam_t.raceButton){
				
				teamvsteam_t.raceButton.OnClicked	-=	OnNextEventAction;
				teamvsteam_t.raceButton.OnClicked	+=	OnNextEventAction;
				
			}
			yield	return	null;
		}
	}
	
	
	/// <summary>
	/// Retries until a PdaGUI exists and stores it in the field so OnDisable can unhook its logs
	/// button.
	/// </summary>
	IEnumerator	findBattlelogButton(){
		
		pdaGui_t	=	FindObjectOfType(typeof(PdaGUI))	as	PdaGUI;
		if(pdaGui_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("findBattlelogButton");
			StartCoroutine(findBattlelogButton());
		}else{
			StopCoroutine("findBattlelogButton");
			if(pdaGui_t.logsButton){
				
				pdaGui_t.logsButton.OnClicked	-=	OnNextEventAction;
				pdaGui_t.logsButton.OnClicked	+=	OnNextEventAction;
				
			}
			yield	return	null;
		}
		
	}
	
	/// <summary>
	/// Retries until the mechanic GUI exists, then hooks its upgrade tab button.
	/// </summary>
	IEnumerator	getMehcanicUpgradeSideTabButton(){
		
		mechanic_t	=	FindObjectOfType(typeof(MechanicGUI))as	MechanicGUI;
		if(mechanic_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("getMehcanicUpgradeSideTabButton");
			StartCoroutine(getMehcanicUpgradeSideTabButton());
		}else{
			StopCoroutine("getMehcanicUpgradeSideTabButton");
			if(mechanic_t.upgradeButton){
				mechanic_t.upgradeButton.OnClicked	-=	OnNextEventAction;
				mechanic_t.upgradeButton.OnClicked	+=	OnNextEventAction;
			}
			yield	return	null;
		}
	}
	
	/// <summary>
	/// Once the upgrade manager exists, grays all but transmission items and the arrow, then hooks
	/// the transmission item, adding an Action component if it has none so it can raise OnClicked.
	/// </summary>
	IEnumerator getMehcanicTransmissionButton(){
		
		upgrade_t	=	FindObjectOfType(typeof(UpgradeJobManager))as	UpgradeJobManager;	
		if(upgrade_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("getMehcanicTransmissionButton");
			StartCoroutine(getMehcanicTransmissionButton());
		}else{
			StopCoroutine("getMehcanicTransmissionButton");
			
			string[]	excludeItems	=	new string[]{"Transmission","TransSlot","arrow"};
			disableGuiButtons(excludeItems);
				
			if(upgrade_t.transmissionItem){
				
				mechanicTransmissionAction	=	upgrade_t.transmissionItem.gameObject.GetComponent<Action>();
				if(mechanicTransmissionAction==null){
					mechanicTransmissionAction	=	upgrade_t.transmissionItem.gameObject.AddComponent<Action>();
				}
				
				mechanicTransmissionAction.OnClicked	-=	OnNextEventAction;
				mechanicTransmissionAction.OnClicked	+=	OnNextEventAction;
				
			}
			yield	return	null;
		}
	}
	
	/// <summary>
	/// Engine counterpart of getMehcanicTransmissionButton, sparing "Engine", "EngineSlot" and the
	/// arrow.
	/// </summary>
	IEnumerator getMehcanicEngineButton(){
		
		upgrade_t	=	FindObjectOfType(typeof(UpgradeJobManager))as	UpgradeJobManager;	
		if(upgrade_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("getMehcanicEngineButton");
			StartCoroutine(getMehcanicEngineButton());
		}else{
			StopCoroutine("getMehcanicEngineButton");
			
			string[]	excludeItems	=	new string[]{"Engine","EngineSlot","arrow"};
			disableGuiButtons(excludeItems);
			
			if(upgrade_t.engineItem){
				
				mechanicEngineAction	=	upgrade_t.engineItem.gameObject.GetComponent<Action>();
				if(mechanicEngineAction==null){
					mechanicEngineAction	=	upgrade_t.engineItem.gameObject.AddComponent<Action>();
				}
				
				mechanicEngineAction.OnClicked	-=	OnNextEventAction;
				mechanicEngineAction.OnClicked	+=	OnNextEventAction;
				
			}
			yield	return	null;
		}
	}
	
	/// <summary>
	/// Shared by both upgrade-button steps; only parents named with "UpgradeButton" or "arrow" stay
	/// lit.
	/// </summary>
	IEnumerator	getMehcanicUpgradeButton(){
		upgrade_t	=	FindObjectOfType(typeof(UpgradeJobManager))as	UpgradeJobManager;	
		if(upgrade_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("getMehcanicUpgradeButton");
			StartCoroutine(getMehcanicUpgradeButton());
		}else{
			StopCoroutine("getMehcanicUpgradeButton");
			
			string[]	excludeItems	=	new string[]{"UpgradeButton","arrow"};
			disableGuiButtons(excludeItems);
			
			if(upgrade_t.upgradeButton){
				
				upgradeAction	=	upgrade_t.upgradeButton.GetComponent<Action>();
				if(upgradeAction==null){
					upgradeAction	=	upgrade_t.upgradeButton.AddComponent<Action>();
				}
				
				upgradeAction.OnClicked	-=	OnNextEventAction;
				upgradeAction.OnClicked	+=	OnNextEventAction;
				
			}
			yield	return	null;
		}
	}

	/// <summary>
	/// Retries until the mechanic GUI exists, then hooks its close button to advance.
	/// </summary>
	IEnumerator	getMehcanicCloseButton(){
		mechanic_t	=	FindObjectOfType(typeof(MechanicGUI))as	MechanicGUI;
		if(mechanic_t==null){
			yield	return	new WaitForSeconds(0.5f);
			StopCoroutine("getMehcanicCloseButton");
			StartCoroutine(getMehcanicCloseButton());
		}else{
			StopCoroutine("getMehcanicCloseButton");
			if(mechanic_t.closeButton){
				mechanic_t.closeButton.OnClicked	-=	OnNextEventAction;
				mechanic_t.closeButton.OnClicked	+=	OnNextEventAction;
				
			}
			yield	return	null;
		}
	}	
	void	onUpgradeDelivered(){}
	void	onTransmissionUpgradeDelivered(){}
	void	onEngineUpgradeDelivered(){}
	
	/// <summary>
	/// Global: timeScale 0 also halts Invoke timers and WaitForSeconds in all scripts.
	/// </summary>
	void PauseTime()
	{
		Time.timeScale = 0;
	}
	
	void ResumeTime()
	{
		Time.timeScale = 1;
	}
	
	void onItemDelivered(){

	}
	void	OnNextEventAction(Action self,object data){
		onNextEvent();
	}
	/// <summary>
	/// Common advance path of the steps, reached by clicks and profile count events.
	/// </summary>
	void	onNextEvent(){
		
		// Colors are restored before the null check, so even a destroyed step leaves the UI
		// ungrayed.
		enableGuiButtons();

		// Unity's overloaded == treats a destroyed component as null; this catches handlers firing
		// after the step was destroyed, before transform is touched.
		if(this==null){
			Debug.LogError("Tutorial is canceled ...");
			return;
		}
		
		// A pending delayed pause would otherwise freeze the next step.
		CancelInvoke("PauseTime");
		// With DontRequireReceiver no error is raised if the parent has no NextEvent method.
		transform.parent.gameObject.SendMessage("NextEvent",SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Sets English, advances the tutorial, then starts the first game; the Arabic and Spanish
	/// handlers differ only in the language code.
	/// </summary>
	void	OnLoadFirstTutorialGame_en(Action	self,object data){
			Translations.CurrentLanguage	=	LanguageCode.EN;
			onNextEvent();
			loadFirstTutorialGame();
	}
	
	void	OnLoadFirstTutorialGame_ar(Action	self,object data){
			Translations.CurrentLanguage	=	LanguageCode.AR;
			onNextEvent();
			loadFirstTutorialGame();
	}
	
	void	OnLoadFirstTutorialGame_es(Action	self,object data){
		Translations.CurrentLanguage	=	LanguageCode.ES;
		onNextEvent();
		loadFirstTutorialGame();
	}
	void	OnLoadFirstTutorialGame(Action	self,object data){
		onNextEvent();
		loadFirstTutorialGame();
	}
	/// <summary>
	/// Forces solo play and starts a game through SetCurrentGame with fifth argument 0 (1 and 2 in
	/// the second and third loaders), then shows the game loading screen.
	/// </summary>
	void	loadFirstTutorialGame(){
		
		
		
		LorleMex.ProfileV0	profile	=	WizardManager.Current.Profile;
		profile.playType	=	LorleMex.ProfileV0.PlayType.Solo;
		
		WizardManager.Current.SetCurrentGame(null,null,0,0,0	,true,System.DateTime.UtcNow);
		LoadingGui.Load(LoadingGui.Type.GameLoading);
	}
	
	void	OnLoadSecondTutorialGame(Action	self,object data){
		onNextEvent();
		loadSecondTutorialGame();
	}
	void	loadSecondTutorialGame(){
		
		LorleMex.ProfileV0	profile	=	WizardManager.Current.Profile;
		profile.playType	=	LorleMex.ProfileV0.PlayType.Solo;
		
		WizardManager.Current.SetCurrentGame(null,null,0,0,1,true,	System.DateTime.UtcNow);
		
		LoadingGui.Load(LoadingGui.Type.GameLoading);
	}
	
	void	OnLoadThirdTutorialGame(Action	self,object data){
		onNextEvent();
		loadThirdTutorialGame();
	}
	
	void	loadThirdTutorialGame(){
		
		LorleMex.ProfileV0	profile	=	WizardManager.Current.Profile;
		// The third game is the only one set to crew play.
		profile.playType	=	LorleMex.ProfileV0.PlayType.WithCrew;
		
		WizardManager.Current.SetCurrentGame(null,null,0,0,2,true,	System.DateTime.UtcNow);
		
		LoadingGui.Load(LoadingGui.Type.GameLoading);
		
	}
	
	void	loadFirstCareerGame(){
		
	}
	
	void	loadSecondCareerGame(){
		
	}
	
	/// <summary>
	/// Unhooks every handler this step may have attached; removing one never added does nothing, so
	/// all branches are covered without tracking which ran. Profile events are only touched while
	/// the application isn't quitting.
	/// </summary>
	void	OnDisable(){
		
		if(!WizardManager.ApplicationIsQuiting){
			LorleMex.ProfileV0	profile	=	WizardManager.Current.Profile;
			profile.OnDriverCountChanged	-=	onNextEvent;
			profile.OnCarCountChanged	-=	onNextEvent;
			profile.OnCarCountChanged	-=	boughtCarFromMarket;
		}
		
		if(bgAction!=null){
			bgAction.OnClicked	-=	OnNextEventAction;
			bgAction.OnClicked	-=	OnLoadFirstTutorialGame;
			bgAction.OnClicked	-=	OnLoadSecondTutorialGame;
			bgAction.OnClicked	-=	OnLoadThirdTutorialGame;
			
		}
		
		if(topMenuGui!=null){

			topMenuGui.pdaButton.OnClicked	-=	OnNextEventAction;	
			
			topMenuGui.DriverButton.OnClicked	-=	OnNextEventAction;
			topMenuGui.CarButton.OnClicked		-=	OnNextEventAction;
		}
		

		if(hood_raceButton!=null){
			hood_raceButton.OnClicked	-=	OnNextEventAction;
		}
		
		if(careerRace!=null){
			careerRace.OnClicked	-=	OnNextEventAction;
		}
		
		if(deliver_t!=null){
			// All three possible button2 handlers are removed because closeWhat is not stored.
			deliver_t.button2.OnClicked	-=	closeMarket;
			deliver_t.button2.OnClicked	-=	closeMechanic;
			deliver_t.button2.OnClicked	-=	OnNextEventAction;
		}
		
		if(teamvsteam_t!=null){
			teamvsteam_t.raceButton.OnClicked	-=	OnNextEventAction;
		}
		
		if(pdaGui_t!=null){
			pdaGui_t.logsButton.OnClicked	-=	OnNextEventAction;
		}
		
		if(mechanic_t!=null){
			mechanic_t.upgradeButton.OnClicked	-=	OnNextEventAction;
			mechanic_t.closeButton.OnClicked	-=	OnNextEventAction;
		}
		
		if(upgradeAction!=null){
			upgradeAction.OnClicked	-=	OnNextEventAction;
		}
		
		
		if(mechanicTransmissionAction!=null){
			mechanicTransmissionAction.OnClicked	-=	OnNextEventAction;
		}
		
		if(mechanicEngineAction!=null){
			mechanicEngineAction.OnClicked	-=	OnNextEventAction;
		}
		

		
		// Main GUI buttons were hooked without being cached, so they are reached through
		// TelvabexGUI.MainGui again and each is null-checked.
		if(TelvabexGUI.MainGui!=null){
			if(TelvabexGUI.MainGui.MechanicButton!=null){
				TelvabexGUI.MainGui.MechanicButton.OnClicked	-=	OnNextEventAction;
			}
			if(TelvabexGUI.MainGui.MechanicButton2!=null){
				TelvabexGUI.MainGui.MechanicButton2.OnClicked	-=	OnNextEventAction;
			}
			if(TelvabexGUI.MainGui.raceButton!=null){
				TelvabexGUI.MainGui.raceButton.OnClicked	-=	OnNextEventAction;
			}
			if(TelvabexGUI.MainGui.marketButton!=null){
				TelvabexGUI.MainGui.marketButton.OnClicked	-=	OnNextEventAction;
			}
		}
		


	}
}
