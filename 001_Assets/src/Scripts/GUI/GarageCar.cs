/*
 * Shows the profile's primary car in the garage and keeps it in step with the profile.
 * createVisualCar2 loads the car prefab from Resources and removes its race-only parts. It then
 * applies the saved body, rim, neon and smoke colours, the tune, the driver model and the number
 * plates, and sets up the delivery timer UI. Start subscribes profile events that only raise a
 * dirty flag. Update polls that flag and the primary car index each frame: it rebuilds the model
 * when the index changes, reapplies every customisation when the flag is set, and commits arrow
 * browsing one frame after a click. The car and driver instances sit in static fields, so the
 * static SetTemporary* preview methods reach the same objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LorleMex;

public class GarageCar : MonoBehaviour {
	
	/// <summary>
	/// Arrow buttons for browsing cars; showHideNexePrev and disableArrows switch them on and off.
	/// </summary>
	public GameObject Next, Prev;
	/// <summary>
	/// Driver instance placed under the "driverSelector2" sibling; changeDriverOfCar2 destroys it
	/// and creates a new one.
	/// </summary>
	public static GameObject driverModel = null;
	/// <summary>
	/// Car instance currently on display. It is static so the static preview and sound methods can
	/// reach it; while it is null, most methods return at once.
	/// </summary>
	public static GameObject visualModel = null;
	/// <summary>
	/// Profile entry of the car on display; createVisualCar2 and several change methods reload it
	/// from the garage list.
	/// </summary>
	private CarV0 myCar = null;

	/// <summary>
	/// Primary car index that createVisualCar2 last built. It starts at -1 so the first call always
	/// builds.
	/// </summary>
	private int oldIndex = -1;
	/// <summary>
	/// lastCurCar is the primary index Update last acted on, and a difference triggers a rebuild;
	/// curDriver is the driver index Update last applied to the primary car.
	/// </summary>
	private int lastCurCar = -1, curDriver = -1;
	/// <summary>
	/// Both are -1 when idle; otherwise they count up seconds, see Update.
	/// </summary>
	private float lastCarChanged = -1, lastTuneChanged = -1;
	
	private top_menu_gui topMenu;
	private UIPanel DeliveryPanel;
	private UILabelDynamic DeliveryTimeLabel;
	/// <summary>
	/// isTimer stays true while the shown car's delivery is still pending, which keeps the
	/// countdown running in Update; dirty is raised by profile events and cleared by Update after
	/// reapplying.
	/// </summary>
	private bool isTimer = false, dirty = false;
	/// <summary>
	/// Cached on the first changeSmoke call that finds a "SkidSmoke" object in the scene.
	/// </summary>
	private ParticleEmitter skidSmoke = null;
	/// <summary>
	/// Index the arrows point at. It can run ahead of the profile's primary car until Update
	/// commits it through WizardExtender.ChangePrimaryCar.
	/// </summary>
	public int currentCarChangerIndex = -1;
	/// <summary>
	/// While true, Update does nothing at all; OnDestroy resets it.
	/// </summary>
	public static bool blockGarage = false;
	
	private ProfileV0 profile;
	/// <summary>
	/// Set only at the end of Start, so OnDestroy removes handlers only when they were added.
	/// </summary>
	private bool listenerInitialized = false;
	/// <summary>
	/// True while createVisualCar2 runs; Update and the arrow handlers skip their work while it is
	/// set.
	/// </summary>
	private bool isCarLoading = false;
	/// <summary>
	/// Product id picked in InstantDelivery, read later by InAppBuy when the dialog button calls
	/// it.
	/// </summary>
	private string InAppID = string.Empty;
	/// <summary>
	/// Locks position and rotation of the car body. The local x and z are zeroed only when both are
	/// nonzero: (0.2, 0.1, 0.3) becomes (0, 0.1, 0), while (0.2, 0.1, 0) is left alone. The y value
	/// is always kept.
	/// </summary>
	public void FreezeCar()
	{
		if(visualModel == null)
		{
			Debug.LogError("visualModel is null");
			return;
		}
		if(visualModel.transform.localPosition.x != 0)
		{
			if(visualModel.transform.localPosition.z != 0)
			{
				Vector3 temp = visualModel.transform.localPosition;
				temp.x = 0;
				temp.z = 0;
				visualModel.transform.localPosition = temp;
			}
		}
		visualModel.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
	}

	/// <summary>
	/// Frees every rigidbody constraint and sets lastTuneChanged to 0, so Update calls FreezeCar
	/// again once more than 2 seconds have gone by. Needs visualModel to be set.
	/// </summary>
	public void UnFreezeCar() {
		lastTuneChanged = 0;
		visualModel.rigidbody.constraints = RigidbodyConstraints.None;
	}
	
	/// <summary>
	/// The delivery panel and label are found before createVisualCar2 runs, because that method
	/// writes to them.
	/// </summary>
	void Start ()
	{
		profile = WizardManager.Current.Profile;
		topMenu = FindObjectOfType (typeof(top_menu_gui)) as top_menu_gui;
		DeliveryPanel = utiles.findChildByName<UIPanel>(this, "DeliveryPanel");
		DeliveryTimeLabel = utiles.findChildByName<UILabelDynamic>(this, "DeliveryTimeLeft");
		
		createVisualCar2();

		// These three controls are found by scene object name; a missing one makes GetComponent
		// throw here.
		Action raceButton = GameObject.Find ("raceButton").GetComponent<Action> ();
		Action MechanicBtn = GameObject.Find ("MechanicButton/Collider").GetComponent<Action> ();
		Action driverBtn = GameObject.Find ("driverSelector2").GetComponent<Action> ();

		// DateTime.MinValue marks a car with no delivery; only a time still in the future starts
		// the timer.
		if (myCar != null) {
			if (myCar.DeliverAt != DateTime.MinValue 
			    && myCar.DeliverAt > DateTime.UtcNow) {
				isTimer = true;
				DeliveryPanel.gameObject.SetActive(true);
				UILabelDynamic goldLabel = utiles.findChildByName<UILabelDynamic>(DeliveryPanel, "goldLabel");
				goldLabel.TextKey = myCar.GoldForDelivery().ToString();
			} else {
				isTimer = false;
				DeliveryTimeLabel.TextKey = string.Empty;
				if(DeliveryPanel) {
					DeliveryPanel.gameObject.SetActive(false);
				}
			}
		} else {
			DeliveryPanel.gameObject.SetActive(false);
		}
		
		// While the timer runs, the race button loses its collider, image and label, and the
		// mechanic and driver buttons lose their colliders.
		raceButton.collider.enabled = !isTimer;
		utiles.findChildByName<UITextureDynamic> (raceButton, "image").enabled = !isTimer;
		utiles.findChildByName<UILabel> (raceButton, "label").enabled = !isTimer;
		
		MechanicBtn.collider.enabled = !isTimer;
		driverBtn.collider.enabled = !isTimer;

		// Almost every handler below only raises dirty, so several events in one frame lead to a
		// single refresh in the next Update.
		profile.OnPrimaryCarChanged += createVisualCar;
		profile.OnItemDelivered += onDirty;
		profile.OnCarCountChanged += onDirty;
		profile.OnCarColorChanged += onDirtyData;
		profile.OnCarTireColorChanged += onDirtyData;
		profile.OnCarNeonColorChanged += onDirtyData;
		profile.OnPerformService += onDirtyData;
		profile.OnCarDriverChanged += onDirty2int;
		profile.OnDriverLevelChanged += onDirtyData;
		profile.OnNumberPlateChanged += onDirty;
		profile.OnCarSmokeChanged += onDirtyData;
		profile.OnDriverUpgradeStarted += onDirtyData;
		profile.OnGenderChanged += onDirty;
		profile.OnCountryChanged += onDirty;		

		profile.OnCarEngineChanged += onDirtyData;
		profile.OnCarWheelChanged += onDirtyData;
		profile.OnCarTransmissionChanged += onDirtyData;
		profile.OnCarExhaustChanged += onDirtyData;
		profile.OnCarNosChanged += onDirtyData;
		profile.OnCarBrakeChanged += onDirtyData;
		profile.OnCarTuningFinished += onDirtyData;
		
		WizardManager.Current.OnApplyDiff += createVisualCar;
		
		listenerInitialized = true;
	}

	/// <summary>
	/// Clears blockGarage so a later garage is not left frozen. Unsubscribing is skipped when Start
	/// never finished subscribing or when WizardManager reports the application is quitting.
	/// </summary>
	void OnDestroy() {
		GarageCar.blockGarage = false;
		if (listenerInitialized == true && !WizardManager.ApplicationIsQuiting) {
			profile.OnPrimaryCarChanged -= createVisualCar;
			profile.OnItemDelivered -= onDirty;
			profile.OnCarCountChanged -= onDirty;
			profile.OnCarColorChanged -= onDirtyData;
			profile.OnCarTireColorChanged -= onDirtyData;
			profile.OnCarNeonColorChanged -= onDirtyData;
			profile.OnPerformService -= onDirtyData;
			profile.OnCarDriverChanged -= onDirty2int;
			profile.OnDriverLevelChanged -= onDirtyData;
			profile.OnNumberPlateChanged -= onDirty;
			profile.OnCarSmokeChanged -= onDirtyData;
			profile.OnDriverUpgradeStarted -= onDirtyData;			
			profile.OnGenderChanged -= onDirty;
			profile.OnCountryChanged -= onDirty;

			profile.OnCarEngineChanged -= onDirtyData;
			profile.OnCarWheelChanged -= onDirtyData;
			profile.OnCarTransmissionChanged -= onDirtyData;
			profile.OnCarExhaustChanged -= onDirtyData;
			profile.OnCarNosChanged -= onDirtyData;
			profile.OnCarBrakeChanged -= onDirtyData;
			profile.OnCarTuningFinished -= onDirtyData;

			WizardManager.Current.OnApplyDiff -= createVisualCar;
		}
	}

	/// <summary>
	/// onDirty, onDirtyData and onDirty2int only adapt the different event signatures; each one
	/// just raises dirty.
	/// </summary>
	void onDirty() {
		dirty = true;
	}

	void onDirtyData(object data) {
		dirty = true;
	}

	void onDirty2int(object i, object j) {
		dirty = true;
	}

	/// <summary>
	/// Refreshes the arrows and the "current/total" label with a 1-based index: index 2 of 5 cars
	/// shows "3/5".
	/// </summary>
	void onCarCountChanged () {
		showHideNexePrev ();

		if (topMenu) {
			topMenu.carCountLabel.text = (currentCarChangerIndex + 1).ToString () + "/" + WizardManager.Current.Profile.Garage.Cars.Count.ToString ();
		}
	}

	public void createVisualCar ()
	{
	}

	/// <summary>
	/// Full rebuild of the shown car for the profile's primary index. It resets arrow state and
	/// labels, returns early when that index is already built, and otherwise destroys the old model
	/// and loads the new prefab. It then strips the prefab, applies every saved customisation, the
	/// driver and the plates, and sets the delivery UI. Failures during customisation are logged
	/// without stopping the method, so isCarLoading is always cleared at the end.
	/// </summary>
	public void createVisualCar2 ()
	{
		showHideNexePrev ();
		
		// Cancels any pending arrow commit, since the primary car is being shown now.
		lastCarChanged = -1;

		isCarLoading = true;

		int curCar = profile.Garage.PrimaryCar;
		currentCarChangerIndex = curCar;

		// Name label updates even on the early return below; a rented car gets an extra suffix.
		if (topMenu && topMenu.carCountLabel && topMenu.carnameLabel) {
			if (currentCarChangerIndex > -1 && currentCarChangerIndex < WizardManager.Current.Profile.Garage.Cars.Count) {
				CarV0 car = WizardManager.Current.Profile.Garage.Cars [currentCarChangerIndex];
				topMenu.carnameLabel.text = car.ReadableName;
				if (profile.Garage.RentedCars.Contains (car))
					topMenu.carnameLabel.text = car.ReadableName + " _s\ns_ _t rented t_";
			}
		}

		// Same index as the last build: only arrows and labels are refreshed.
		if (oldIndex == curCar) {
			isCarLoading = false;
			showCarLoadingProgress(false);
			return;
		}
		
		// Cleared because the full rebuild below reapplies everything a dirty refresh would.
		dirty = false;
		oldIndex = curCar;
		
		// The old car is destroyed at once and unused assets are unloaded before the next prefab
		// loads.
		if (visualModel != null) {
            DestroyImmediate (visualModel.gameObject, true);
			visualModel = null;
			Resources.UnloadUnusedAssets ();
		}
		
		if (WizardManager.Current.Profile.Garage.Cars == null || WizardManager.Current.Profile.Garage.Cars.Count == 0) {
			showCarLoadingProgress(false);
			return;
		}
		
		// -1 as primary index means the garage has no chosen car.
		if (curCar == -1) {
			Debug.LogError ("no car in your team");
			showCarLoadingProgress(false);
			return;
		}
		
		myCar = WizardManager.Current.Profile.Garage.Cars [curCar];
		
		GameObject prefab = null;
		
		string model = string.Empty;
		// The SD GUI theme loads the "_sd" variant of the model, e.g. model "X" becomes "X_sd".
		if (QualityManager.gui_theme_reselution == "SD") {
			model = myCar.Model + "_sd";			
		} else {
			model = myCar.Model;		
		}
		
		// Level scenes load from the Resources root; any other scene loads from the "Garage/"
		// folder.
		if (WizardManager.Current.Profile.SceneIsLevel (Application.loadedLevelName)) {
			prefab = (GameObject)Resources.Load (model, typeof(GameObject));		
		} else {
			prefab = (GameObject)Resources.Load ("Garage/" + model, typeof(GameObject));
		}
		
		if (prefab != null) {						
			visualModel = (GameObject)Instantiate (prefab);
			
			// Multiplying each LODGroup size by 100 makes the car count as far larger on screen,
			// which keeps the higher detail levels in use at garage distances.
			LODGroup[] LODS = visualModel.GetComponentsInChildren<LODGroup> ();
			foreach (LODGroup lod in LODS) {
				lod.size *= 100f;
					}
			visualModel.transform.parent = gameObject.transform;
			
			// The local transform is reset only when the instance ended up more than 1 unit from
			// this object; otherwise the prefab's own placement is kept.
			float distance = Vector3.Distance (gameObject.transform.position, visualModel.transform.position);
			if (distance > 1f) {
				visualModel.transform.localPosition = Vector3.zero;
				visualModel.transform.localRotation = Quaternion.identity;
				visualModel.transform.localScale = prefab.transform.localScale;
			}
			
			destroyUnusedScript (visualModel);
			
			// Same delivery check as in Start and startLoadingCar, but here the buttons are
			// switched through TelvabexGUI.MainGui.
			if (myCar.DeliverAt != DateTime.MinValue && myCar.DeliverAt > DateTime.UtcNow) {
				isTimer = true;
				DeliveryPanel.gameObject.SetActive (true);
				UILabelDynamic goldLabel = utiles.findChildByName<UILabelDynamic> (DeliveryPanel, "goldLabel");
				goldLabel.TextKey = myCar.GoldForDelivery().ToString();
				TelvabexGUI.MainGui.ToggleRaceButton(false);
				TelvabexGUI.MainGui.ToggleMechanicButton(false);
				TelvabexGUI.MainGui.ToggleDriverButton(false);
			} else {
				isTimer = false;
				DeliveryTimeLabel.TextKey = string.Empty;
				DeliveryPanel.gameObject.SetActive (false);
				TelvabexGUI.MainGui.ToggleRaceButton(true);
				TelvabexGUI.MainGui.ToggleMechanicButton(true);
				TelvabexGUI.MainGui.ToggleDriverButton(true);
			}

		} else {
			Debug.LogError ("Can not find car model : " + myCar.Model);
		}
		
		// Each step returns early when the data it needs is missing. Any exception is logged and
		// the rest of the block is skipped.
		try {
			setTexture (curCar);
			changeNeon (curCar);
			
			changeTireColor (curCar);
			changeSmoke (curCar);
			
			changeEngine(curCar);
			changeWheel(curCar);
			changeTransmission(curCar);
			changeExhaust(curCar);
			changeNos(curCar);
			changeBrake(curCar);
			changeTune(curCar);
			
			// The driver index is passed so changeDriverOfCar2's stale-event check passes for the
			// new car.
			changeDriverOfCar2(profile.Garage.PrimaryCar, myCar.DriverIndex);
			performService(curCar);
			SetNumberPlate();
			
			startLoadingCar();

			onCarCountChanged();
			
			// Neon projectors are hidden and the shadow projector shown. The shadow projector is
			// then tinted with the "neon_Black" stock, replacing the colour changeNeon gave it
			// above.
			utiles.enableChildrenByName(transform, false, "Projector_Neon");
			utiles.enableChildrenByName(transform, true, "projectorShadow");

			NeonColorItem nc1 = new NeonColorItem();
			nc1.Key = "neon_Black";
			SetTemporaryNeonColor(myCar.ToLastVersion(), nc1);
			
			// Stopping by name first means only one freeze timer runs after quick rebuilds.
			StopCoroutine("freezCar");
			StartCoroutine("freezCar");
		} catch (Exception e) {
			Debug.LogException (e);
		}
		isCarLoading = false;
		showCarLoadingProgress(false);
	}

	/// <summary>
	/// Hides both arrows; enableArrows restores them according to the car count.
	/// </summary>
	public void disableArrows() {
		Next.SetActive (false);
		Prev.SetActive (false);
	}

	public void enableArrows() {
		showHideNexePrev ();
	}

	/// <summary>
	/// Visibility follows the profile's primary car, not currentCarChangerIndex. With 1 car both
	/// arrows are hidden; with 3 cars, primary 0 hides only Prev and primary 2 hides only Next.
	/// </summary>
	private void showHideNexePrev ()
	{
		ProfileV0 p = WizardManager.Current.Profile;
		Next.SetActive (true);
		Prev.SetActive (true);

		if (p.Garage.Cars.Count <= 1) {
			Next.SetActive (false);
			Prev.SetActive (false);
		} else if (p.Garage.PrimaryCar == 0) {
			Prev.SetActive (false);
		} else if (p.Garage.PrimaryCar == p.Garage.Cars.Count - 1) {
			Next.SetActive (false);
		}
	}

	/// <summary>
	/// Waits 2 seconds so the new car can settle under physics, then locks it. Nothing happens if
	/// the model or its rigidbody is gone by then.
	/// </summary>
	IEnumerator freezCar()
	{
		yield return new WaitForSeconds(2f);
		if(visualModel != null && visualModel.rigidbody != null)
		{
			visualModel.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
		}
	}
	/// <summary>
	/// Applies the saved rim colour. Calls for a car other than the primary one are ignored. Only
	/// materials whose lower-cased name contains "tyre" or "wheel" are tinted, and only when the
	/// root carries CarVisuals.
	/// </summary>
	void changeTireColor (object data)
	{

		if (visualModel == null)
			return;

		int i = (int)data;

		int curCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		if (i != curCar)
			return;
		
		// refersh the car item
		myCar = WizardManager.Current.Profile.Garage.Cars [curCar];
		
		if (WizardManager.Current.Profile.Garage.Cars [curCar].TireColors == null || WizardManager.Current.Profile.Garage.Cars [curCar].TireColors.Count == 0)
			return;
		
		// PrimaryTireColor is an index into TireColors.
		TireColorItem item = myCar.TireColors [myCar.PrimaryTireColor];
		if (item != null) {
			CarColorStock2 colorStocks = CarColors.getCarColorStock2 (item.Key);
			if (colorStocks != null) {
				CarVisuals visuals = visualModel.GetComponent<CarVisuals> () as CarVisuals;
				List<Material> materials = new List<Material> ();
				if (visuals != null) {
					Renderer[] children = visualModel.GetComponentsInChildren<Renderer> ();
					foreach (Renderer r in children) {
						// Renderer.materials returns per-renderer material instances, so the tint
						// reaches only this car and not the shared asset.
						foreach (Material mat in r.materials) {
							if (mat.name.ToLower ().Contains ("tyre") || mat.name.ToLower ().Contains ("wheel")) {
								materials.Add (mat);
							}
						}
					}
				}
				
				if (materials != null && materials.Count > 0) {
					for (int j = 0; j < materials.Count; j++) {
						materials [j].SetColor ("_Color", new Color (colorStocks.primaryColor.r, colorStocks.primaryColor.g, colorStocks.primaryColor.b, colorStocks.primaryColor.a));
						materials [j].SetColor ("_SecondaryColor", new Color (colorStocks.secondaryColor.r, colorStocks.secondaryColor.g, colorStocks.secondaryColor.b, colorStocks.secondaryColor.a));
						materials [j].SetColor ("_ReflectColor", new Color (colorStocks.reflectionColor.r, colorStocks.reflectionColor.g, colorStocks.reflectionColor.b, colorStocks.reflectionColor.a));
					}
				}
			}
		}
	}
	

	
	/// <summary>
	/// Runs the startup on the car's CarSound2 unless it is already in the Startup state.
	/// </summary>
	public static void startCarNeon ()
	{
		if (visualModel) {
			CarSound2 nitroSound = visualModel.GetComponent<CarSound2>();
			if(nitroSound && nitroSound.state != CarSound2.SoundState.Startup) {
                nitroSound.DoStartup(false);
			}
		}
	}
	
	/// <summary>
	/// Runs the stop on the car's CarSound2 unless it is already in the Stop state.
	/// </summary>
	public static void stopCarNeon ()
	{
		if (visualModel) {
			CarSound2 nitroSound = visualModel.GetComponent<CarSound2>();
			if(nitroSound && nitroSound.state != CarSound2.SoundState.Stop) {
				nitroSound.DoStop();

			}
		}
	}
	
	/// <summary>
	/// Preview tint for the shadow projector that is not saved to the profile. It only acts when
	/// carItem has the same Model as the primary car, and it forces alpha to 1.
	/// </summary>
	public static void SetTemporaryNeonColor(CarV0 carItem, NeonColorItem color) {
		if (visualModel == null) 
			return;
		
		CarV0 realItem = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
		if (carItem == null || color == null || carItem.Model != realItem.Model)
			return;

		GameObject projector = utiles.findChildByName(visualModel, "projectorShadow");
		if(projector == null)
			return;
		
		CarColorStock neonStocks = CarColors.getNeonColorStocks(color.Key);
		if(neonStocks == null)
			return;
		
		Projector proj = projector.GetComponent<Projector>();
		if(proj == null)
			return;
		
		if(proj.material != null) {
			proj.material.SetColor("_Color", new Color(neonStocks.primaryColor.r, neonStocks.primaryColor.g, neonStocks.primaryColor.b, 1f));
		}
	}
	
	/// <summary>
	/// Unsaved preview of a rim colour, using the same material search and the same three colour
	/// properties as changeTireColor.
	/// </summary>
	public static void SetTemporaryRimColor(CarV0 carItem, TireColorItem color) {
		if (visualModel == null) 
			return;
		
		CarV0 realItem = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
		if (carItem == null || color == null || carItem.Model != realItem.Model)
			return;
		
		if (color != null) {
			CarColorStock2 colorStocks = CarColors.getCarColorStock2 (color.Key);
			if (colorStocks != null) {
				CarVisuals visuals = visualModel.GetComponent<CarVisuals> () as CarVisuals;
				List<Material> materials = new List<Material> ();
				if (visuals != null) {
					Renderer[] children = visualModel.GetComponentsInChildren<Renderer> ();
					foreach (Renderer r in children) {
						foreach (Material mat in r.materials) {
							if (mat.name.ToLower ().Contains ("tyre") || mat.name.ToLower ().Contains ("wheel")) {
								materials.Add (mat);
							}
						}
					}
				}
				
				if (materials != null && materials.Count > 0) {
					for (int i = 0; i < materials.Count; i++) {
						materials [i].SetColor ("_Color", new Color (colorStocks.primaryColor.r, colorStocks.primaryColor.g, colorStocks.primaryColor.b, colorStocks.primaryColor.a));
						materials [i].SetColor ("_SecondaryColor", new Color (colorStocks.secondaryColor.r, colorStocks.secondaryColor.g, colorStocks.secondaryColor.b, colorStocks.secondaryColor.a));
						materials [i].SetColor ("_ReflectColor", new Color (colorStocks.reflectionColor.r, colorStocks.reflectionColor.g, colorStocks.reflectionColor.b, colorStocks.reflectionColor.a));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unsaved smoke preview. It searches the scene for "SkidSmoke" on every call and keeps the
	/// alpha of the current tint.
	/// </summary>
	public static void SetTemporaryCarSmoke(CarV0 carItem, SmokeItem color) {
		if (visualModel == null) 
			return;
			
		CarV0 realItem = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
		if (carItem == null || color == null || carItem.Model != realItem.Model)
			return;
		
		ParticleEmitter particle = null;
		GameObject skidSmokeObject = GameObject.Find("SkidSmoke");
		if(skidSmokeObject) {
			particle = skidSmokeObject.GetComponent<ParticleEmitter>();
		}

		if (particle != null) {
			Color oldColor = particle.gameObject.renderer.materials[0].GetColor("_TintColor");
			CarColorStock smokeStocks = CarColors.getSmokeColorStocks (color.Key);
			particle.gameObject.renderer.materials[0].SetColor("_TintColor", new Color(smokeStocks.primaryColor.r, smokeStocks.primaryColor.g, smokeStocks.primaryColor.b, oldColor.a));
		}
	}
	
	/// <summary>
	/// Unsaved body colour preview on every material whose lower-cased name contains "base"; same
	/// model-match rule as the other previews.
	/// </summary>
	public static void SetTemporaryCarColor(CarV0 carItem, ColorItem color) {
		if (visualModel == null) 
			return;
		
		CarV0 realItem = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
		if (carItem == null || color == null || carItem.Model != realItem.Model)
			return;

		List<Material> materials = new List<Material>();
		Renderer[] children = visualModel.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in children) {
			foreach(Material mat in r.materials) {
				if(mat.name.ToLower().Contains("base")) {
					materials.Add(mat);
				}
			}
		}
		
		CarColorStock item = CarColors.getCarColorStock (color.Key);
		if (item != null && materials != null && materials.Count > 0) {
			for(int i = 0; i < materials.Count; i++) {
				materials[i].SetColor("_Color", new Color(item.primaryColor.r, item.primaryColor.g, item.primaryColor.b, item.primaryColor.a));
				materials[i].SetColor("_SecondaryColor", new Color(item.secondaryColor.r, item.secondaryColor.g, item.secondaryColor.b, item.secondaryColor.a));
				materials[i].SetColor("_ReflectColor", new Color(item.reflectionColor.r, item.reflectionColor.g, item.reflectionColor.b, item.reflectionColor.a));
			}
		}
	}
	
	/// <summary>
	/// Applies the saved body colour to the "base" materials. The data argument must be the primary
	/// index, and myCar must already be set by createVisualCar2.
	/// </summary>
	private void setTexture (object data)
	{
		if (visualModel == null) 
			return;
		
		int i = (int)data;
		int curCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		if (i != curCar || myCar == null) {
			return;
		}
		
		myCar = profile.Garage.Cars [curCar];
		if (WizardManager.Current.Profile.Garage.Cars[curCar].BodyColors.Count == 0) {
			return;
		}
		
		List<Material> materials = new List<Material> ();
		
		Renderer[] children = visualModel.GetComponentsInChildren<Renderer> ();
		foreach (Renderer r in children) {
			foreach (Material mat in r.materials) {
				if (mat.name.ToLower ().Contains ("base")) {
					materials.Add (mat);
				}
			}
		}
		
		// PrimaryColor indexes BodyColors; the stock for its Key supplies the three colours.
		ColorItem item = myCar.BodyColors [myCar.PrimaryColor];
		
		CarColorStock itemColorStocks = CarColors.getCarColorStock (item.Key);		
		if (itemColorStocks != null && materials != null && materials.Count > 0) {			
			for (int j = 0; j < materials.Count; j++) {
				materials [j].SetColor ("_Color", new Color (itemColorStocks.primaryColor.r, itemColorStocks.primaryColor.g, itemColorStocks.primaryColor.b, itemColorStocks.primaryColor.a));
				materials [j].SetColor ("_SecondaryColor", new Color (itemColorStocks.secondaryColor.r, itemColorStocks.secondaryColor.g, itemColorStocks.secondaryColor.b, itemColorStocks.secondaryColor.a));
				materials [j].SetColor ("_ReflectColor", new Color (itemColorStocks.reflectionColor.r, itemColorStocks.reflectionColor.g, itemColorStocks.reflectionColor.b, itemColorStocks.reflectionColor.a));
			}
			
		}
	 
	}
	
	/// <summary>
	/// The data argument is ignored; the primary car's neon is always used. It tints the shadow
	/// projector's material with alpha 1.
	/// </summary>
	private void changeNeon (object data)
	{
		if (visualModel == null) 
			return;
		int curCar = profile.Garage.PrimaryCar;		
		myCar = profile.Garage.Cars [curCar];
		if (myCar.NeonColorItems == null || myCar.NeonColorItems.Count == 0) {
			Debug.Log (" neon not found ");
			return;
		}		
		GameObject projector = utiles.findChildByName(visualModel, "projectorShadow");
		if(projector == null)
			return;
		NeonColorItem item = myCar.NeonColorItems [myCar.PrimaryNeonColor];
		if(item == null)
			return;
		CarColorStock neonStocks = CarColors.getNeonColorStocks(item.Key);
		if(neonStocks == null)
			return;
		Projector proj = projector.GetComponent<Projector>();
		if(proj == null)
			return;
		if(proj.material != null) {
			proj.material.SetColor("_Color", new Color(neonStocks.primaryColor.r, neonStocks.primaryColor.g, neonStocks.primaryColor.b, 1f));
		}
	}
	
	/// <summary>
	/// Applies the saved smoke tint to the scene's skid smoke. It returns when there are no smoke
	/// items, when no emitter is found, or when PrimarySmoke is past the end of the list.
	/// </summary>
	private void changeSmoke(object data) {
		if(visualModel == null)
			return;
		
		if(skidSmoke == null) {
			GameObject skidSmokeObject = GameObject.Find("SkidSmoke");
			if(skidSmokeObject) {
				skidSmoke = skidSmokeObject.GetComponent<ParticleEmitter>();
			}
		}
		
		int curCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		myCar = WizardManager.Current.Profile.Garage.Cars[curCar];
		if (myCar.SmokeItems == null || myCar.SmokeItems.Count == 0 || skidSmoke == null || myCar.PrimarySmoke >= myCar.SmokeItems.Count) {
			Debug.Log (" smoke not found ");
			return;
		}				
		SmokeItem item = myCar.SmokeItems [myCar.PrimarySmoke];
		CarColorStock smokeStock = CarColors.getSmokeColorStocks (item.Key);
		
		if (skidSmoke != null) {
			// Only the RGB values change; the alpha already on the material is kept.
			Color old = skidSmoke.gameObject.renderer.materials[0].GetColor("_TintColor");
			skidSmoke.gameObject.renderer.materials[0].SetColor("_TintColor", new Color(smokeStock.primaryColor.r, smokeStock.primaryColor.g, smokeStock.primaryColor.b, old.a));
		}
	}

	void setPerformance() {}
	void changeEngine(object data) {
		
	}
	void changeWheel(object data) {

		
	}
	void changeTransmission(object data) {


		
	}
	void changeExhaust(object data) {


	}
	void changeNos(object data) {

	}
	void changeBrake(object data) {

		
	}
	/// <summary>
	/// The car is unfrozen before the tune is applied, which also starts Update's timer to freeze
	/// it again after 2 seconds.
	/// </summary>
	void changeTune(object data) {
		if (visualModel == null || myCar == null) 
			return;

		UnFreezeCar ();

		TunnigDeviceScreen.SetTune (myCar, visualModel);
	}

	/// <summary>
	/// Both arguments are ignored. It rereads the primary car's driver and records it in curDriver
	/// so Update's driver check does not rebuild a second time.
	/// </summary>
	void changeDriverOfCar(object carIndexData, object driverIndexData){
		int realCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
		changeDriverOfCar2 (realCarIndex, WizardManager.Current.Profile.Garage.Cars[realCarIndex].DriverIndex);
		curDriver = WizardManager.Current.Profile.Garage.Cars [realCarIndex].DriverIndex;
	}

	/// <summary>
	/// Places the driver model for the primary car; carIndexData is ignored. It returns when
	/// driverIndexData no longer matches the car's driver, which drops stale events. Index -1 means
	/// the player's own driver from GetMeDriverItem. The old model is destroyed before the range
	/// check, so an out-of-range index leaves no driver shown.
	/// </summary>
	void changeDriverOfCar2 (object carIndexData, object driverIndexData)
	{
		int driverIndex = (int)driverIndexData;

		ProfileV0 profile = WizardManager.Current.Profile;
		int carIndex = profile.Garage.PrimaryCar;
		CarV0 car = profile.Garage.Cars [carIndex];

		if(car.DriverIndex != driverIndex)
			return;
		
		if (driverModel != null) {			
			DestroyImmediate (driverModel, true);			
		}
		
		if (driverIndex >= profile.Garage.Drivers.Count) {
			Debug.LogError ("Driver index is out of range ");
			if (driverModel != null) {			
				DestroyImmediate (driverModel, true);
			}
 
			return;
		}		
		
		DriverItemV0 driverItem = null;
		if (driverIndex == -1) {
			driverItem = profile.GetMeDriverItem();
		} else {
			driverItem = profile.Garage.Drivers [driverIndex];
		}				
		
		// The body prefab is chosen by whether the lower-cased category contains "female".
		bool isFemale = driverItem.category.ToLower ().Contains ("female");

		string nameOfPrefab = "RacerHighRes";
		
		if (isFemale) {
			nameOfPrefab = "RacerHighResFemale";
		}
		
		// With no "driverSelector2" sibling, no driver is created and the destroyed old one fails
		// the null check below.
		Transform driverPlace = transform.parent.FindChild ("driverSelector2");
		
		GameObject prefab = (GameObject)Resources.Load (nameOfPrefab, typeof(GameObject));
		if (prefab == null) {
			Debug.LogError ("Can not find prefab : " + nameOfPrefab);
		} else if (driverPlace != null) {			
			driverModel = (GameObject)Instantiate (prefab);
			driverModel.name = nameOfPrefab;
			driverModel.transform.parent = driverPlace;
			driverModel.transform.localPosition = Vector3.zero;
			driverModel.transform.localRotation = Quaternion.identity;
			driverModel.transform.localScale = prefab.transform.localScale;		
		}
		
		if (driverModel != null) {
			SkinnedMeshRenderer render = utiles.findChildByName<SkinnedMeshRenderer> (driverModel, "Group02");
			
			if (render != null) {
				
				// The body shader gets _Gender 0 for female and 1 for male.
				if (isFemale) {
					render.materials [0].SetFloat ("_Gender", 0f);
				} else {
					render.materials [0].SetFloat ("_Gender", 1f);
				}
				
				// Only the case-sensitive "Female" is removed: "FemaleVenom" loads texture
				// "Venom", while "me_female" loads "me_female" unchanged.
				string textureName = driverItem.category;
				if (driverItem.category.ToLower ().Contains ("female")) {
					textureName = driverItem.category.Replace ("Female", string.Empty);
				}

				Texture t = (Texture)Resources.Load (textureName, typeof(Texture));				
				render.materials [0].SetTexture ("_MainTex", t);
			}
			
			SkinnedMeshRenderer helmetRender = utiles.findChildByName<SkinnedMeshRenderer> (driverModel, "lowhelmet");
			
			// Each listed category, male or female form, gets a fixed helmet tint; any other
			// category keeps the material's current colour.
			if (helmetRender != null) {				
				Color hc = helmetRender.materials [0].GetColor ("_Color");
				if (driverItem.category == "Sniper" || driverItem.category == "FemaleSniper") {
					hc = new Color (150f / 255f, 150f / 255f, 150f / 255f);
				} else if (driverItem.category == "Hunter" || driverItem.category == "FemaleHunter") {
					hc = new Color (200f / 255f, 0f, 0f);
				} else if (driverItem.category == "Venom" || driverItem.category == "FemaleVenom") {					
					hc = new Color (73f / 255f, 137 / 255f, 0f);				
				} else if (driverItem.category == "Scorpion" || driverItem.category == "FemaleScorpion") {
					hc = new Color (255f / 255f, 172f / 255f, 0f);
				} else if (driverItem.category == "Wolfpack" || driverItem.category == "FemaleWolfpack") {
					hc = new Color (0f, 92f / 255f, 182f / 255f);					
				} else if (driverItem.category == "me_male") {
					hc = new Color (245f / 255f, 245f / 255f, 245f / 255f);
				} else if (driverItem.category == "me_female") {
					hc = new Color (219f / 255f, 42f / 255f, 42f / 255f);
				}
				helmetRender.materials [0].SetColor ("_Color", hc);
			}
		}

		// Badge and upgrade handling follow each driver rebuild, using the same index.
		changeDriverLevel(driverIndex);	
		driverUpgradeStarted(driverIndex);
	}

	/// <summary>
	/// Rebuilds the driver of the primary car from its stored driver index.
	/// </summary>
	private void genderChanged() {
		int realCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
		int driverindex = WizardManager.Current.Profile.Garage.Cars[realCarIndex].DriverIndex;
		changeDriverOfCar2 (realCarIndex, driverindex);
	}
	private void driverUpgradeStarted(object data) {
		
		int data_i = (int)data;
		if (data_i == -1)
			return;

	}


	/// <summary>
	/// Sets the level badge texture to "badge_" plus the driver level, e.g. level 3 loads
	/// "badge_3". It is skipped for the player's own driver (-1), for a stale index, or when no
	/// driver model exists. A texture that fails to load leaves the badge unchanged.
	/// </summary>
	void changeDriverLevel (object data)
	{
		int driverIndex = (int)data;

		ProfileV0 profile = WizardManager.Current.Profile;
		int carIndex = profile.Garage.PrimaryCar;
		CarV0 car = profile.Garage.Cars [carIndex];

		if(car.DriverIndex != driverIndex
		   || driverIndex == -1
		   || driverModel == null)
			return;

		DriverItemV0 item = WizardManager.Current.Profile.Garage.Drivers[driverIndex];
		SkinnedMeshRenderer render = utiles.findChildByName<SkinnedMeshRenderer> (driverModel, "LevelBadge");

		if (render != null) {
			Texture t = (Texture)Resources.Load ("badge_" + item.level.ToString(), typeof(Texture)); 	
            if (t)
            {
                render.materials[0].SetTexture("_MainTex", t);
            }
		}
	}
	
	/// <summary>
	/// Hides the "TrainDriver" children under the main GUI's driver button.
	/// </summary>
	private void disableTrainAnimation() {
		if (TelvabexGUI.MainGui.driverButton) {
				utiles.enableChildrenByName(TelvabexGUI.MainGui.driverButton.gameObject.transform, false, "TrainDriver");
		}
	}

	void performService(object data) {


	}
	
	/// <summary>
	/// Gives each mesh without a collider, except the four wheel meshes named by CarVisuals, a
	/// clone of the scene's "CarCollider" template. Each clone uses that mesh as its shape and is
	/// put on layer 2. Every collider without a UIButtonMessage then gets one copied from the
	/// template, so a click anywhere on the car sends the template's message.
	/// </summary>
	void fixCollider(GameObject model) {
		GameObject CarCollider = GameObject.Find("CarCollider");

		CarVisuals visuals = model.GetComponent<CarVisuals>();
		MeshFilter[] children = model.GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter child in children) {
			if(child.collider
				|| visuals.MeshFL == child.transform
			   || visuals.MeshFR == child.transform
			   || visuals.MeshRL == child.transform
			   || visuals.MeshRR == child.transform)
				continue;
			GameObject g = UnityEngine.Object.Instantiate(CarCollider) as GameObject;
			g.layer = 2;
			MeshCollider c = g.GetComponent<MeshCollider>();
			c.sharedMesh = child.sharedMesh;

			g.transform.parent = child.transform;
			g.transform.localPosition = Vector3.zero;
			g.transform.localRotation = Quaternion.identity;
			g.transform.localScale = Vector3.one;
		}

		UIButtonMessage cmessage = CarCollider.GetComponent<UIButtonMessage>();

		
		Collider[] colliders = model.GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders) {
			if(col.GetComponent<UIButtonMessage>())
				continue;

			UIButtonMessage message = col.gameObject.AddComponent<UIButtonMessage>();
			message.target = cmessage.target;
			message.functionName = cmessage.functionName;
			message.trigger = cmessage.trigger;
			message.includeChildren = cmessage.includeChildren;
		}
	}

	/// <summary>
	/// Removes race-only children and components so the display car keeps none of the networking,
	/// AI physics, boost, lights, cameras or labels. Each removal happens only when the part
	/// exists.
	/// </summary>
	void destroyUnusedScript(GameObject model) {
		if (model.networkView != null) {
			DestroyImmediate(model.networkView, true);
		}
		
		Transform collidersMesh = model.transform.FindChild("CollidersMesh");
		if(collidersMesh) {
			DestroyImmediate(collidersMesh.gameObject, true);
		}
		
		Transform fireTransform = model.transform.FindChild("fire");
		if (fireTransform) {
			DestroyImmediate(fireTransform.gameObject, true);
		}
		
		Transform fixedCamerasTransform = model.transform.FindChild("FixedCameras");
		if (fixedCamerasTransform) {
			DestroyImmediate(fixedCamerasTransform.gameObject, true);
		}
		
		Transform scoreLableTransform = model.transform.FindChild("ScoreLabel");
		if (scoreLableTransform) {
			DestroyImmediate(scoreLableTransform.gameObject, true);
		}
		
		Transform labelTransform = model.transform.FindChild("Label");
		if (labelTransform) {
			DestroyImmediate(labelTransform.gameObject, true);
		}
		
		FollowCone followCone = model.GetComponent<FollowCone>();
		if (followCone) {
			DestroyImmediate(followCone, true);
		}
		
		AI4EdyVehiclePhysics aI4EdyVehiclePhysics = model.GetComponent<AI4EdyVehiclePhysics>();
		if (aI4EdyVehiclePhysics) {
			DestroyImmediate(aI4EdyVehiclePhysics, true);
		}
		
		Upgrade upgrade = model.GetComponent<Upgrade>();
		if (upgrade) {
			DestroyImmediate(upgrade, true);
		}
		
		Booster booster = model.GetComponent<Booster>();
		if (booster) {
			DestroyImmediate(booster, true);
		}

		BrakeLight brake = model.GetComponent<BrakeLight>();
		if (brake) {
			DestroyImmediate(brake, true);
		}
		
		HandbrankeSlip handbrake = model.GetComponent<HandbrankeSlip>();
		if (handbrake) {
			DestroyImmediate(handbrake, true);
		}
		
		UIPanel panel = model.GetComponent<UIPanel>();
		if (panel) {
			DestroyImmediate(panel, true);
		}
	
		CarCameras camera = model.GetComponent<CarCameras>();
		if (camera) {
			DestroyImmediate(camera, true);
		}
	}
		

	/// <summary>
	/// Builds the front and back plates. An empty stored plate falls back to CountryCode + "_" +
	/// Config.AppName. The plate's code picks a prefab from GameRules.NUMBERPLATES; First throws
	/// when no entry matches, and the catch loads the "CG" entry instead. Both anchors must exist.
	/// Old plates are cleared, and each new one gets a BoxCollider and the plate text.
	/// </summary>
	private void SetNumberPlate() {
		if (visualModel == null) 
			return;
			
		int curCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		
		string country = string.Empty;		
		string plate = WizardManager.Current.Profile.Garage.Cars [curCar].NumberPlate;
		
		if (string.IsNullOrEmpty (plate)) {
			plate = WizardManager.Current.Profile.CountryCode + "_" + Config.AppName;				
		}		
		
		country = GameRules.NumberPlateCode(plate);
		
		GameObject prefab = null;
		
		try {
			prefab = (GameObject)Resources.Load (GameRules.NUMBERPLATES.First(n => n.Code == country).InGamePrefab);
		} catch (Exception e) {
			Debug.LogError ("can not find code " + country); 
			Debug.LogException(e);
			
			prefab = (GameObject)Resources.Load (GameRules.NUMBERPLATES.First(n => n.Code == "CG").InGamePrefab);
		}		
		
		Transform parentBW = utiles.findChildByName<Transform> (visualModel, "NumplateBW");
		if(parentBW == null)
			return;
		Transform parentFW = utiles.findChildByName<Transform> (visualModel, "NumplateFW");
		if(parentFW == null)
			return;
		
		if(parentFW.transform.childCount > 0)
			utiles.ClearChildren(parentFW.transform);

		if(parentBW.transform.childCount > 0)
			utiles.ClearChildren(parentBW.transform);
		
		GameObject numberplateBW = UnityEngine.Object.Instantiate (prefab) as GameObject;
		numberplateBW.transform.parent = parentBW;
		numberplateBW.transform.localPosition = Vector3.zero;
		numberplateBW.transform.localRotation = Quaternion.identity;
		numberplateBW.transform.localScale = Vector3.one;
		
		numberplateBW.AddComponent<BoxCollider>();
		NumberPlateSelect selectPlateBW = numberplateBW.GetComponent<NumberPlateSelect>();
		selectPlateBW.SetupNumber(plate);
		
		GameObject numberplateFW = UnityEngine.Object.Instantiate (prefab) as GameObject;
		numberplateFW.transform.parent = parentFW;
		numberplateFW.transform.localPosition = Vector3.zero;
		numberplateFW.transform.localRotation = Quaternion.identity;
		numberplateFW.transform.localScale = Vector3.one;
		
		numberplateFW.AddComponent<BoxCollider>();
		
		NumberPlateSelect selectPlate = numberplateFW.GetComponent<NumberPlateSelect>();
		selectPlate.SetupNumber(plate);

	}

	void showCarLoadingProgress(bool visible = false) {
		
	}
	
	private void onNumberPlateClicked(Action self, object data) {}

	/// <summary>
	/// Per-frame work in this order: delivery countdown, pending arrow commit, freeze timer after
	/// tuning, rebuild on a primary change, dirty reapply, and driver sync. The order matters: the
	/// rebuild updates lastCurCar before the dirty block uses it.
	/// </summary>
	void Update ()
	{
		if (blockGarage) {
			return;
		}

		if (profile == null) {
			profile = WizardManager.Current.Profile;
		}

		int realCarIndex = profile.Garage.PrimaryCar;
		if (isTimer && realCarIndex != -1) {
			// The remaining time drives the label. 1 h 5 m 9 s shows "1H 5M 9S", and under an hour
			// shows "5M 9S". At zero or less, the panel hides and the buttons come back.
			TimeSpan t = profile.Garage.Cars [realCarIndex].DeliverAt.Subtract(DateTime.UtcNow);
			if (t.Ticks <= 0) {
				isTimer = false;
				if(DeliveryPanel.gameObject.activeSelf)
					DeliveryPanel.gameObject.SetActive(false);
				if(DeliveryTimeLabel != null)
					DeliveryTimeLabel.TextKey = string.Empty;
				TelvabexGUI.MainGui.ToggleRaceButton(true);
				TelvabexGUI.MainGui.ToggleMechanicButton(true);
				TelvabexGUI.MainGui.ToggleDriverButton(true);
			} else {
				if (DeliveryTimeLabel != null) {					
					if (t.Hours > 0) { 
						DeliveryTimeLabel.TextKey = t.Hours.ToString() + "H " + t.Minutes.ToString() + "M " + t.Seconds.ToString() + "S";
					} else {
						DeliveryTimeLabel.TextKey = t.Minutes.ToString() + "M " + t.Seconds.ToString() + "S";
					}
				}
			}
		}

		// The commit fires on the second Update after an arrow click. The first frame only moves
		// the counter from 0 to above 0.
		if (lastCarChanged != -1) {
			if (lastCarChanged > 0) {
				WizardExtender.ChangePrimaryCar (WizardManager.Current, currentCarChangerIndex);
				lastCarChanged = -1;
			} else {
				lastCarChanged += Time.deltaTime;
			}
		}

		// Started by UnFreezeCar; once the count passes 2 seconds the car is frozen and the timer
		// stops.
		if (lastTuneChanged != -1) {
			if (lastTuneChanged > 2) { 
				FreezeCar ();
				lastTuneChanged = -1;
			} else {
				lastTuneChanged += Time.deltaTime;
			}
		}

		// A rebuild waits while isCarLoading is set. lastCurCar is updated afterwards so the dirty
		// block below targets the new car.
		if (lastCurCar != profile.Garage.PrimaryCar && isCarLoading == false) {
			createVisualCar2 ();
			lastCurCar = profile.Garage.PrimaryCar;
		}

		// lastCurCar is passed as the data argument; the methods that check it compare it with the
		// current primary index.
		if (dirty && lastCurCar != -1) {
			setTexture (lastCurCar);
			changeNeon (lastCurCar);

			changeTireColor (lastCurCar);
			changeSmoke (lastCurCar);

			changeEngine(lastCurCar);
			changeWheel(lastCurCar);
			changeTransmission(lastCurCar);
			changeExhaust(lastCurCar);
			changeNos(lastCurCar);
			changeBrake(lastCurCar);
			changeTune(lastCurCar);

			changeDriverOfCar (profile.Garage.PrimaryCar, myCar.DriverIndex);

			performService(lastCurCar);
			SetNumberPlate();

			if(lastCurCar != profile.Garage.PrimaryCar) {
				startLoadingCar();
			}

			onCarCountChanged();
			dirty = false;
		}

		// Rebuilds the driver whenever the primary car's driver index differs from the last one
		// applied, including after a car switch.
		if(realCarIndex != -1 && curDriver != profile.Garage.Cars[realCarIndex].DriverIndex){
			changeDriverOfCar2(realCarIndex, profile.Garage.Cars[realCarIndex].DriverIndex);
			curDriver = profile.Garage.Cars[realCarIndex].DriverIndex ;
		}
	}

	/// <summary>
	/// Moves the browse index forward, stopping at the last car, and arms the commit only when it
	/// actually moved. The labels show the browsed car at once. The CPI label uses RequireHood + 1
	/// and a two-digit CPI: RequireHood 2 with CPI 7 gives "3" and "07".
	/// </summary>
	private void SelectNextCar() {
		if (isCarLoading == true)
			return;

		if (currentCarChangerIndex < WizardManager.Current.Profile.Garage.Cars.Count - 1) {
			currentCarChangerIndex++;
			lastCarChanged = 0;
		}

		if (topMenu) {
			if (currentCarChangerIndex > -1 && currentCarChangerIndex < WizardManager.Current.Profile.Garage.Cars.Count) {
				CarV0 item = WizardManager.Current.Profile.Garage.Cars [currentCarChangerIndex];
				int requireHood = item.RequireHood + 1;

				topMenu.carnameLabel.text = item.ReadableName;
				if (profile.Garage.RentedCars.Contains (item))
					topMenu.carnameLabel.text = item.ReadableName + " _s\ns_ _t rented t_";
				topMenu.carCPILabel.text = "T_s" + requireHood.ToString () + " / s_CPI_s: " + item.GetTotalCPI ().ToString ("00") + "s_";
			}
		}
	}

	/// <summary>
	/// Same as SelectNextCar, but the index moves backward and stops at 0.
	/// </summary>
	private void SelectPrevCar() {
		if (isCarLoading == true)
			return;

		if (currentCarChangerIndex > 0) {
			currentCarChangerIndex--;
			lastCarChanged = 0;
		}

		if (topMenu) {
			if (currentCarChangerIndex > -1 && currentCarChangerIndex < WizardManager.Current.Profile.Garage.Cars.Count) {
				CarV0 item = WizardManager.Current.Profile.Garage.Cars [currentCarChangerIndex];
				int requireHood = item.RequireHood + 1;
				topMenu.carnameLabel.text = item.ReadableName;
				if (profile.Garage.RentedCars.Contains (item))
					topMenu.carnameLabel.text = item.ReadableName + " _s\ns_ _t rented t_";
				topMenu.carCPILabel.text = "T_s" + requireHood.ToString () + " / s_CPI_s: " + item.GetTotalCPI ().ToString ("00") + "s_";
			}
		}
	}

	/// <summary>
	/// Sets the delivery panel and the race, mechanic and driver buttons from the primary car's
	/// DeliverAt; the gold cost comes from myCar.
	/// </summary>
	private void startLoadingCar() {
		int realCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
		if (realCarIndex == -1) {
			Debug.LogError ("primary car is -1");
			return;
		}
		CarV0 car = WizardManager.Current.Profile.Garage.Cars [WizardManager.Current.Profile.Garage.PrimaryCar];
		if (car.DeliverAt != DateTime.MinValue && car.DeliverAt > DateTime.UtcNow) {
			isTimer = true;
			DeliveryPanel.gameObject.SetActive (true);
			UILabelDynamic goldLabel = utiles.findChildByName<UILabelDynamic> (DeliveryPanel, "goldLabel");
			goldLabel.TextKey = myCar.GoldForDelivery().ToString();
			TelvabexGUI.MainGui.ToggleRaceButton(false);
			TelvabexGUI.MainGui.ToggleMechanicButton(false);
			TelvabexGUI.MainGui.ToggleDriverButton(false);
		} else {
			isTimer = false;
			DeliveryTimeLabel.TextKey = string.Empty;
			DeliveryPanel.gameObject.SetActive (false);
			TelvabexGUI.MainGui.ToggleRaceButton(true);
			TelvabexGUI.MainGui.ToggleMechanicButton(true);
			TelvabexGUI.MainGui.ToggleDriverButton(true);
		}
	}

	/// <summary>
	/// Steps to the next body colour and wraps around. With 3 colours, index 2 goes to -1 and then
	/// to 0, and index 0 goes to 1. The change goes through WizardManager.ChangeCarColor.
	/// </summary>
	private void SelectNextBodyPaint() {
		int curCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		if (WizardManager.Current.Profile.Garage.Cars [curCar].BodyColors.Count == 0)
			return;
		int newColorIndex = WizardManager.Current.Profile.Garage.Cars [curCar].PrimaryColor;
		if (newColorIndex >= WizardManager.Current.Profile.Garage.Cars [curCar].BodyColors.Count - 1) {
			newColorIndex = -1;
		}
		WizardManager.Current.ChangeCarColor (curCar, newColorIndex + 1);
	}

	void HelpFunc() {
		TelvabexGUI.MainGui.ShowMessage("Help", "Time Left to use this car");
	}

	/// <summary>
	/// Pays GoldForDelivery to deliver the primary car now. On success it cancels the car's
	/// scheduled delivery notification, keyed by the car Key and its reverse index. On failure with
	/// too few gems, it offers a gold product matching the cost, with InAppBuy as the callback, or
	/// sends the player to the shop. A failure while gems are enough shows nothing.
	/// </summary>
	void InstantDelivery() {
		int curCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		CarV0 item = WizardManager.Current.Profile.Garage.Cars [curCar];

		bool b = WizardExtender.Delivery (WizardManager.Current, V0_Delivery.ItemType.Car, curCar, item.GoldForDelivery (), DateTime.UtcNow);
		if (b) {
			TelvabexGUI.MainGui.ShowMessage ("Delivered!", item.ReadableName + " is ready to use");
			NotificationManager.CancelNotification(
				NotificationManager.NotificationType.CarDelivery, 
				new NotificationManager.NotificationPayload{ Key = item.Key, Index = WizardManager.Current.Profile.Garage.GetCarIndexInReverse(item.Key)});
			
		} else if (WizardManager.Current.Profile.Gems < myCar.GoldForDelivery()) {
			GoogleSkuInfo skuInfo=null;
			skuInfo= GoogleInAppManager.GetGoldProductByAmount(myCar.GoldForDelivery());
			if(skuInfo!= null)
			{
				InAppID= skuInfo.productId;
				int val= GoogleInAppManager.GetValueOfInApp(InAppID);
				Debug.Log("You need to buy this inapp as u have low gold" + InAppID + ", and you will get " + val);
				string price = skuInfo.price;
				GuiManager.ShowMessageTwoButtons ("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold",
				                                  "You need more Gold. Buy_s " + val + " s_Gold for _s"+price+"?s_", "Cancel", "Buy", 
				                                  string.Empty, "InAppBuy", string.Empty);
			}
			else
				GuiManager.ShowMessageTwoButtons ("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold",
			                                  "You don't have enough gold to buy this item.Would you like to buy some?", "Cancel", "Shop", 
			                                  string.Empty, "Shop", string.Empty);
		}
	}
	
	/// <summary>
	/// Reuses the scene's in-app manager, or creates one on a new GameObject, and buys the product
	/// InAppID saved.
	/// </summary>
	void InAppBuy() {
		GoogleInAppManager manager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
		if(manager == null)
		{
			GameObject go= new GameObject("InAppManager");
			manager= go.AddComponent<GoogleInAppManager>();
		}
		manager.IH_purchaseProduct(InAppID, false);
	}
	/// <summary>
	/// Acts as if the main GUI's shop button had been clicked.
	/// </summary>
	void Shop() {
        TelvabexGUI.MainGui.shopButton.OnClick();
	}
}
