/*
 * Runs a tuning screen for the garage's primary car and holds static helpers that push tuning data
 * onto a car GameObject. Start reads the profile's tune into manual ranges and three auto presets,
 * then restores mode and selections from PlayerPrefs keys prefixed by the car's model. In auto
 * mode the vertical list picks a preset whose motor values are saved and applied; in manual mode
 * the horizontal index picks a parameter whose saved value up and down step. The properties route
 * each assignment through the Set methods, so setting them has side effects, and the input methods
 * add press-and-hold repeat.
 */
using UnityEngine;
using System;
using System.Linq;

public class TunnigDeviceScreen : MonoBehaviour
{
	public float VisualSpeed=1;
	public float reinvokeTime =1;
	public bool autoTunning = true;

	public GameObject AutoTunGUI;
	public GameObject ErrorLabelGUI;
	public GameObject ManualTunGUI;
	public GameObject ManualTunLabelGUI;
	public GameObject ManualTunValueGUI;
	public GameObject[] VerticalItems;
	public GameObject VerticalSelectionBar;
	public Color VerticalTextSelectionColor;
	/// <summary>
	/// -1 means nothing selected; because it differs from any valid index, the first assignment in
	/// Start is never skipped by the setters' equality check.
	/// </summary>
	int verticalIndex=-1;
	int horizontalIndex=-1;


	public String[] manualTunesNames = new string[]{"Motor Max","Preformance","Lowering","Spacing"};

	public bool AutoLoopTemp=false;

	public bool AutoTunning{
		get{return autoTunning;}
		set{SetAuto(value);}
	}
	public int VerticalIndex{
		get{return verticalIndex;}
		set{SetVerticalSelection(value);}
	}
	public int HorizontalIndex{
		get{return horizontalIndex;}
		set{SetHorizontalSelection(value);}
	}



	/// <summary>
	/// One entry per tuning name: x is the lower and y the upper bound, used for clamping and for
	/// the step size.
	/// </summary>
	public Vector2[] manualTunesMinMax ;
	/// <summary>
	/// PlayerPrefs key suffixes, parallel to manualTunesNames; entries 0 and 1 are also written by
	/// auto mode.
	/// </summary>
	static string[] manualTunesVarNames = new string[]{"_MotorMax","_Preformance","_Lowering","_Spacing"};
	float manualTuneValue=10;
	/// <summary>
	/// Indexed by the vertical selection, so VerticalItems must not hold more entries than the
	/// three presets allocated in Start; only x and y are filled.
	/// </summary>
	public Vector4[] AutoTunesValue ;
	public float ManualTuneValue{
		get{return manualTuneValue;}
		set{SetTuneValue(value);}
	}

	// Use this for initialization
	void Start ()
	{
		ErrorLabelGUI.SetActive(false);
		AutoTunesValue=utiles.Populate<Vector4> (new Vector4[3], ()=>{return Vector4.zero;});
		manualTunesMinMax=utiles.Populate<Vector2> (new Vector2[manualTunesNames.Length], ()=>{return Vector2.zero;});
		LorleMex.CarV0 myCar = null;
		int primaryCarIndex=WizardManager .Current.Profile.Garage .PrimaryCar ;
		myCar=WizardManager .Current.Profile.Garage .Cars[primaryCarIndex ];
		// The model name prefixes every PlayerPrefs key here, so it must be set before the
		// AutoTunning and index assignments below.
		current_body_model=myCar.Model ;

		// A model with no saved flag starts in auto mode.
		AutoTunning=PlayerPrefs.GetInt (current_body_model+"AutoControl",1)==1;
		LorleMex.CarTuningsData tunes= WizardManager.Current.Profile.GetTune(myCar .Key );
		// A tune with zero stock motor max or zero lowering counts as missing; ranges and presets
		// then stay as allocated.
		if (tunes == null || tunes.StockMotorMax == 0 || tunes.LoweringStock == 0) {
			tunes=null;
		} 
		else {
			// For motor max and performance the manual range runs from the stock value up to the
			// manual value.
			manualTunesMinMax[0].x =(float) tunes.StockMotorMax;
			manualTunesMinMax[0].y =(float) tunes.ManualMotorMax;
			manualTunesMinMax[1].x =(float) tunes.StockMotorPerformance;
			manualTunesMinMax[1].y =(float)tunes.ManualMotorPerformance;
			
			manualTunesMinMax[2].x =(float)tunes.LoweringMin;
			manualTunesMinMax[2].y =(float)tunes.LowringMax;
			manualTunesMinMax[3].x =(float) tunes.SpacingMin;
			manualTunesMinMax[3].y =(float) tunes.SpacingMax;
			
			// Preset 0 is stock, 1 drift and 2 drag; x carries motor max and y motor performance.
			AutoTunesValue[0].x =(float) tunes.StockMotorMax;
			AutoTunesValue[0].y =(float)tunes.StockMotorPerformance;
			AutoTunesValue[1].x =(float) tunes.DriftMotorMax;
			AutoTunesValue[1].y =(float)tunes.DriftMotorPerformance;
			AutoTunesValue[2].x =(float) tunes.DragMotorMax;
			AutoTunesValue[2].y =(float)tunes.DragMotorPerformance;
		}
		// This must come after the presets are filled, because in auto mode the setter saves and
		// applies the selected preset.
		VerticalIndex=PlayerPrefs.GetInt (current_body_model+"VerticalIndex",0);
		HorizontalIndex=PlayerPrefs.GetInt (current_body_model+"HorizontalIndex",0);

	}
	float index;
	// Update is called once per frame
	void Update ()
	{
		if (AutoLoopTemp) {
						// Debug cycling: index counts seconds, and the cast binds before %, so at
						// 4.7 s with three items the selection is (int)4.7 % 3 = 1.
						index += Time.deltaTime;
				VerticalIndex=(int) index % VerticalItems.Length;
		}
		if (validVerticalIndex (verticalIndex))
		VerticalSelectionBar.transform.position=Vector3.MoveTowards (VerticalSelectionBar.transform.position,VerticalItems[verticalIndex].transform.position,Time.deltaTime*VisualSpeed);
	}
	bool validVerticalIndex(int val)
	{
		return val>=0&&val<VerticalItems.Length;
	}
	bool validHorizontalIndex(int val)
	{
		return val>=0&&val<manualTunesNames.Length;
	}
	public void SetVerticalSelection(int val)
	{
		// The Tuner flag is written on every call, even when the selection does not change.
		PlayerPrefs.SetInt ("Tuner",1);
		if (verticalIndex == val)
						return;
		if (!validVerticalIndex (val)) {
			Debug.LogError("Out of range");
			return ;
				} 
		// The old item is reset to black only if one was selected, which is not so on the first
		// call from Start.
		if (validVerticalIndex (verticalIndex)) {
						UILabel label = VerticalItems [verticalIndex].GetComponent<UILabel> ();
						label.color = Color.black;
						UILabelDynamic dynamiclabel = VerticalItems [verticalIndex].GetComponent<UILabelDynamic> ();
						dynamiclabel.color = Color.black;
				}
		verticalIndex = val;
		UILabel label2 = VerticalItems [verticalIndex].GetComponent<UILabel> ();
		label2.color = VerticalTextSelectionColor;
		UILabelDynamic dynamiclabel2 = VerticalItems [verticalIndex].GetComponent<UILabelDynamic> ();
		dynamiclabel2.color = VerticalTextSelectionColor;
		PlayerPrefs.SetInt (current_body_model+"VerticalIndex",verticalIndex);
		if (autoTunning) {
			// The preset's values go under the same keys manual mode uses for parameters 0 and 1,
			// so a later switch to manual shows them.
			PlayerPrefs.SetFloat (current_body_model+manualTunesVarNames [0], AutoTunesValue [verticalIndex].x);
			PlayerPrefs.SetFloat (current_body_model+manualTunesVarNames [1], AutoTunesValue [verticalIndex].y);
			CarControl control=  (CarControl)FindObjectOfType(typeof(CarControl));
			// SetCarTuneValuesProfile applies the profile's stock motor values; the keys just
			// written are read by SetCarTuneValues.
			if(control)
			SetCarTuneValuesProfile(control.gameObject);
		}
	}

	public void SetHorizontalSelection(int val)
	{
		
		PlayerPrefs.SetInt ("Tuner",1);
		if (horizontalIndex == val)
						return;
		if (!validHorizontalIndex (val)) {
			Debug.LogError("Out of range");
			return ;
		} 
		horizontalIndex = val;
		UILabelDynamic label = ManualTunLabelGUI.GetComponent<UILabelDynamic> ();
		label.TextKey = manualTunesNames [horizontalIndex];
		// Loads the parameter's saved value, defaulting to its lower bound, and passes it through
		// SetTuneValue, which clamps, saves and applies it.
		ManualTuneValue = PlayerPrefs.GetFloat (current_body_model+manualTunesVarNames [horizontalIndex], manualTunesMinMax [horizontalIndex].x);
		PlayerPrefs.SetInt (current_body_model+"HorizontalIndex",horizontalIndex);
	}
	public float TuneValueMinStep()
	{
			// One step is a tenth of the range: bounds 100 and 200 give 10, so ten presses cross
			// it.
			return (manualTunesMinMax [horizontalIndex].y-manualTunesMinMax [horizontalIndex].x)*0.1f;
	}
	public void SetTuneValue(float val)
	{
		
		PlayerPrefs.SetInt ("Tuner",1);
		// Pressing past a limit lands on the limit, and the equality check below then stops
		// further saves.
		val = Mathf.Clamp (val,manualTunesMinMax [horizontalIndex].x,manualTunesMinMax [horizontalIndex].y);
		if (manualTuneValue == val )
						return;
		manualTuneValue = val;

		UILabelDynamic label = ManualTunValueGUI.GetComponent<UILabelDynamic> ();
		label.TextKey = manualTuneValue.ToString ("0.00");
		PlayerPrefs.SetFloat (current_body_model+manualTunesVarNames [horizontalIndex], manualTuneValue);
		CarControl control=  (CarControl)FindObjectOfType(typeof(CarControl));
		if(control)
			SetCarTuneValuesProfile(control.gameObject);
	}
	
	/// <summary>
	/// Right wheels get the stock spacing and left wheels its negative, mirroring the offset on
	/// both sides.
	/// </summary>
	public static void SetTemporaryTune(LorleMex.CarTuningsData tempTune,GameObject car)
	{
		if (car == null || tempTune == null) {
			return;
		}
		LorleMex.CarTuningsData tune=tempTune;

		CarControl carcontrol = car.GetComponent<CarControl> ();
		
		carcontrol.WheelFR.setSpacing ((float)tune.SpacingStock);
		carcontrol.WheelRR.setSpacing ((float)tune.SpacingStock);
		
		carcontrol.WheelFL.setSpacing ((float)-tune.SpacingStock);
		carcontrol.WheelRL.setSpacing ((float)-tune.SpacingStock);

		WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider>();
		foreach (WheelCollider wheel in wheels) {
			wheel.suspensionDistance=(float)tune.LoweringStock;
			// JointSpring is a struct, so it is copied, changed and assigned back; editing
			// wheel.suspensionSpring in place would not compile.
			JointSpring suspensionSpring=wheel.suspensionSpring;
			suspensionSpring.spring=(float)tune.StiffnessStock;
			suspensionSpring.damper=(float)tune.GripStock;
			wheel.suspensionSpring=suspensionSpring;
		}
	}
	/// <summary>
	/// Reads a car's current setup into a new tune: spacing from the front right wheel, and
	/// suspension from the last WheelCollider found, since each pass overwrites the fields. A null
	/// car gives null.
	/// </summary>
	public static LorleMex.CarTuningsData GetTune( GameObject car)
	{
		if (car == null ) {
			return null;
		}
		LorleMex.CarTuningsData tune=new LorleMex.CarTuningsData ();
		
		CarControl carcontrol = car.GetComponent<CarControl> ();
		tune.SpacingStock=carcontrol.WheelFR .wheelSpacing;
		
		WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider>();
		foreach (WheelCollider wheel in wheels) {
			tune.LoweringStock=wheel.suspensionDistance;
			JointSpring suspensionSpring=wheel.suspensionSpring;
			tune.StiffnessStock=suspensionSpring.spring;
			tune.GripStock=suspensionSpring.damper;
		}
		return tune;
	}
	/// <summary>
	/// Like SetTemporaryTune, but it uses the car's stored tuning, returns when that is null, and
	/// touches only colliders whose name contains Wheel.
	/// </summary>
	public static void SetTune( LorleMex.CarV0 myCar,GameObject car)
	{
		
		CarControl carcontrol = car.GetComponent<CarControl> ();

		LorleMex.CarTuningsData tune=myCar.Tuning;
		if (tune == null)
			return;
		carcontrol.WheelFR.setSpacing ((float)tune.SpacingStock);
		carcontrol.WheelRR.setSpacing ((float)tune.SpacingStock);
		
		carcontrol.WheelFL.setSpacing ((float)-tune.SpacingStock);
		carcontrol.WheelRL.setSpacing ((float)-tune.SpacingStock);
		
		WheelCollider[] wheels = car.GetComponentsInChildren<WheelCollider>();
		foreach (WheelCollider wheel in wheels) {
			if(!wheel.name.Contains("Wheel"))
				continue;
			wheel.suspensionDistance=(float)tune.LoweringStock;
			JointSpring suspensionSpring=wheel.suspensionSpring;
			suspensionSpring.spring=(float)tune.StiffnessStock;
			suspensionSpring.damper=(float)tune.GripStock;
			wheel.suspensionSpring=suspensionSpring;
		}
	}
	/// <summary>
	/// Builds a stock tune from a prefab loaded from Resources by name, or returns null when none
	/// loads; stock values come from the prefab, and the bounds are fixed constants.
	/// </summary>
	public static LorleMex.CarTuningsData GetStockTune(string carname)
	{

		GameObject table = (GameObject)Resources.Load(carname);
		 LorleMex.CarTuningsData tune = null;
		if (table != null) {
			CarControl tuneAbles = table.GetComponent<CarControl>()
				;
			tune = new LorleMex.CarTuningsData();
			tune.SpacingStock=tuneAbles.WheelFR.getSpacing ();
			tune.SpacingMin=-0.1f;
			tune.SpacingMax=+0.1f;
			WheelCollider[] wheels = table.GetComponentsInChildren<WheelCollider>();
			foreach (WheelCollider wheel in wheels) {
				tune.LoweringStock=wheel.suspensionDistance;
				JointSpring suspensionSpring=wheel.suspensionSpring;
				tune.StiffnessStock=suspensionSpring.spring;
				tune.GripStock=suspensionSpring.damper;
			}
			tune.LowringMax=0.6f;
			tune.LoweringMin=0.45f;
			tune.StiffnessMax=40000;
			tune.StiffnessMin=10000;
			tune.GripMax=1500;
			tune.GripMin=1000;

		}
		return tune;
	}
	public static void SetNosTune(LorleMex.CarV0 myCar,GameObject car,bool shouldUpgrade=true)
	{
		if (myCar == null||car==null) {
			Debug.LogError((myCar == null ? "null" : myCar.Model)+" no tune data");
			return;
		} 
		
		Booster booster = car.GetComponent<Booster> ();
		CarControl carController = car.GetComponent<CarControl> ();
		
		
		if (carController != null) {
			// Drag is nosVal times the car's nos level, less nosBoost when BoostNos is set,
			// floored at 0: with both factors at 1, level 3 with boost gives 2 and level 1 with
			// boost gives 0.
			float upgradeVal =TunningValues.nosVal*myCar.PrimaryNos ;

			if(myCar.BoostNos)
			upgradeVal-=TunningValues.nosBoost;
			if (upgradeVal > 0) {
				if (booster != null)
				booster.boostAirDrag = upgradeVal;
			} else {
				if (booster != null)
				booster.boostAirDrag = 0;
			}
		}
		
	}
	/// <summary>
	/// Tints the projectorShadow child's projector with the neon colour picked by PrimaryNeonColor,
	/// forcing alpha to 1; a missing piece along the way ends the call with no change.
	/// </summary>
	public static void SetNeonTune(LorleMex.CarV0 myCar,GameObject car)
	{
		if (myCar.NeonColorItems == null || myCar.NeonColorItems.Count == 0 || car==null) {
			Debug.Log(" neon not found ");
			return;
		}
		GameObject obj = utiles.findChildByName (car, "projectorShadow");
		if (obj == null)
						return;
		LorleMex.NeonColorItem Item = myCar.NeonColorItems [myCar.PrimaryNeonColor];
		if (Item == null)
						return;
		CarColorStock stocks = CarColors.getNeonColorStocks (Item.Key);
		if (stocks == null)
						return;
	
		Projector projector = obj.GetComponent<Projector> ();
		if (projector == null)
						return;
		if (projector.material != null)
						projector.material.SetColor ("_Color", new Color (stocks.primaryColor.r, stocks.primaryColor.g, stocks.primaryColor.b, 1));
	}
	public static void SetSmokeTune(LorleMex.CarV0 Car,GameObject car)
	{
		if (Car == null||car==null) {
			return;
		}

		if (Car.SmokeItems != null && Car.SmokeItems.Count > 0) {
			LorleMex.SmokeItem Item=Car.SmokeItems[Car.PrimarySmoke];
				CarVisuals visuals= car.GetComponent<CarVisuals> ();
				// Components are divided by 255, mapping 0-255 values to the 0-1 range: 128
				// becomes about 0.502.
				if(visuals!=null)
				visuals.smokeColor =new Color((float)Item.ColorValue.r/255.0f,(float)Item.ColorValue.g/255.0f,(float)Item.ColorValue.b/255.0f);
			
		}
	}
	/// <summary>
	/// carName must match the model name the screen used as a key prefix for saved values to be
	/// found; otherwise the profile's stock values are the defaults.
	/// </summary>
	public static void SetCarTuneValues(GameObject car,string carName)
	{
		LorleMex.CarV0 myCar = null;
		{
			int primaryCarIndex=WizardManager .Current.Profile.Garage .PrimaryCar ;
			myCar=WizardManager .Current.Profile.Garage .Cars[primaryCarIndex ];
		}
		LorleMex.CarTuningsData tune =WizardManager.Current.Profile.GetTune(myCar .Key );
			if (tune == null || tune.StockMotorMax == 0 || tune.LoweringStock == 0) {
				Debug.LogError(carName+" no tune data");
				return;
		} 
			CarControl controlB = car.GetComponent<CarControl> ();
			float myMmValue =PlayerPrefs.GetFloat (carName+manualTunesVarNames [0], (float)tune.StockMotorMax);
			controlB.motorMax =myMmValue ;
		// A zero motor max disables the car's CarControl rather than driving with it.
		if(controlB.motorMax==0)
		{
			Debug.LogError("SetCarTuneValues : motorMax iz zero");
			controlB.enabled=false;
		}
			float myPpValue =PlayerPrefs.GetFloat (carName+manualTunesVarNames [1], (float)tune.StockMotorPerformance);
			controlB.motorPerformancePeak =myPpValue;
	}
	/// <summary>
	/// Applies the profile's stock motor max and performance directly, without reading saved manual
	/// values.
	/// </summary>
	public static void SetCarTuneValuesProfile(GameObject car)
	{
		LorleMex.CarV0 myCar = null;
		{
			int primaryCarIndex=WizardManager .Current.Profile.Garage .PrimaryCar ;
			myCar=WizardManager .Current.Profile.Garage .Cars[primaryCarIndex ];
		}
		LorleMex.CarTuningsData tune =WizardManager.Current.Profile.GetTune(myCar .Key );
		if (tune == null || tune.StockMotorMax == 0 || tune.LoweringStock == 0) {
			Debug.LogError(myCar.Key+" no tune data");
			return;
		} 
		CarControl controlB = car.GetComponent<CarControl> ();
		float myMmValue =(float)tune.StockMotorMax;
		if(myMmValue==0)
		{
			Debug.LogError("please fix this mmValue is 0");
			myMmValue=1;
		}
		controlB.motorMax =myMmValue ;
		
		float myPpValue =(float)tune.StockMotorPerformance;
		controlB.motorPerformancePeak =myPpValue;
	}
	public static void SetNumberPlateTune(LorleMex.CarV0 myCar,GameObject car)
	{
		if (car == null)
			return;
	
		// An empty plate falls back to the profile's country code joined to the app name by an
		// underscore.
		string numplateText = myCar.NumberPlate;
		if (string.IsNullOrEmpty (numplateText)) {
			numplateText=(WizardManager.Current.Profile.CountryCode +"_"+Config.AppName);
		}
		string country=LorleMex.GameRules.NumberPlateCode (numplateText);
		GameObject Numplate=null;
		try 
		{
			
			// First throws when no plate has the code, and the catch then loads the plate whose
			// code is CG.
			Numplate= (GameObject)Resources.Load(LorleMex.GameRules.NUMBERPLATES.First((n)=>n.Code==country).InGamePrefab);
		}
		catch(Exception e)
		{
			Debug.LogError("can not find code "+country);
			Debug.LogException(e);
			Numplate= (GameObject)Resources.Load(LorleMex.GameRules.NUMBERPLATES.First((n)=>n.Code=="CG").InGamePrefab);
		}
		Transform numberplate = (Transform)utiles.findChildByName<Transform>(car, "NumplateBW");
		// Both back and front anchors must exist, or nothing is changed.
		if (numberplate == null)
						return;
		Transform numberplate2=(Transform)utiles.findChildByName<Transform>(car, "NumplateFW");
		if (numberplate2 == null)
			return;
		// Old plates are cleared first, so repeated calls do not stack copies.
		utiles.ClearChildren (numberplate2.transform);
		utiles.ClearChildren (numberplate.transform);
		GameObject ins = Instantiate (Numplate) as GameObject;
		ins.transform.parent=numberplate;
		ins.transform.localPosition=Vector3.zero;
		ins.transform.localRotation=Quaternion.identity;
		ins.transform.localScale=Vector3.one;
		NumberPlateSelect select=ins.GetComponent<NumberPlateSelect> ();
		select.SetupNumber(numplateText);
		ins = Instantiate (Numplate) as GameObject;
		ins.transform.parent=numberplate2;
		ins.transform.localPosition=Vector3.zero;
		ins.transform.localRotation=Quaternion.identity;
		ins.transform.localScale=Vector3.one;
		select=ins.GetComponent<NumberPlateSelect> ();
		select.SetupNumber(numplateText);
	}
	/// <summary>
	/// Time before which held-button repeats are ignored; StartUp and StartDown set it, and Up and
	/// Down advance it.
	/// </summary>
	float ReInvokeTimeCounter;
	public int nextVertical()
	{
		// Wraps from the last item to 0; from -1 it goes to 0.
		int newVal = verticalIndex + 1;
		if (validVerticalIndex (newVal)) {
			VerticalIndex = newVal;
				} else {
			VerticalIndex=0;
		}
		return verticalIndex;
	}
	public int previousVertical()
	{
		int newVal = verticalIndex - 1;
		if (validVerticalIndex (newVal)) {
			VerticalIndex = newVal;
		} else {
			VerticalIndex=VerticalItems .Length-1;
		}
		return verticalIndex;
	}
	public int nextHorizontal()
	{
		int newVal = horizontalIndex + 1;
		if (validHorizontalIndex (newVal)) {
			HorizontalIndex = newVal;
		} else {
			HorizontalIndex=0;
		}
		return horizontalIndex;
	}
	public int previousHorizontal()
	{
		int newVal = horizontalIndex - 1;
		if (validHorizontalIndex (newVal)) {
			HorizontalIndex = newVal;
		} else {
			HorizontalIndex=manualTunesNames .Length-1;
		}
		return horizontalIndex;
	}
	
	public int StartDown()
	{
		// A press pushes the counter two intervals ahead, so Down first repeats three intervals
		// after the press and then every interval: with reinvokeTime 1 and a press at t=10,
		// repeats come at 13, then 14.
		ReInvokeTimeCounter = Time.time+(reinvokeTime*2.0f);
		if (autoTunning) {
			// In auto mode, down moves to the next preset and returns its index; in manual mode it
			// lowers the value and returns 0.
			return nextVertical ();
				} else {
			ManualTuneValue -=TuneValueMinStep();
		}
		return 0;
	}
	public int Down()
	{
		if (Time.time - ReInvokeTimeCounter < reinvokeTime)
						return 0;
		ReInvokeTimeCounter = Time.time;
		if (autoTunning) {
						return nextVertical ();
				} else {
			ManualTuneValue -=TuneValueMinStep();
		}
		return 0;
	}

	public int StartUp()
	{
		ReInvokeTimeCounter = Time.time+(reinvokeTime*2.0f);
		if (autoTunning) {
			// Up mirrors down: the previous preset, or a higher value.
			return previousVertical ();
		} else {
			ManualTuneValue +=TuneValueMinStep();
		}
		return 0;
	}

	public int Up()
	{
		if (Time.time - ReInvokeTimeCounter < reinvokeTime)
						return 0;
		ReInvokeTimeCounter = Time.time;
		if (autoTunning) {
						return previousVertical ();
				} else {
			ManualTuneValue +=TuneValueMinStep();
		}
		return 0;
	}
	/// <summary>
	/// Horizontal moves apply only in manual mode; Left goes to the next parameter and Right to the
	/// previous one, wrapping at the ends.
	/// </summary>
	public int Left()
	{
		if (autoTunning) {
						return 0;
				}
		return nextHorizontal ();
	}
	public int Right()
	{
		if (autoTunning) {
			return 0;
		}
		return previousHorizontal ();
	}

	string current_body_model="";
	/// <summary>
	/// Only switches which GUI is shown; it neither saves the mode nor reapplies a preset.
	/// </summary>
	public void SetAuto(bool val)
	{
		autoTunning = val;
		AutoTunGUI.SetActive(autoTunning);
		ManualTunGUI.SetActive(!autoTunning);
	}

}

/// <summary>
/// Global multipliers and boosts, all starting at 1; SetNosTune reads nosVal and nosBoost.
/// </summary>
public static class TunningValues
{
	public static float brakeVal=1;
	public static float brakeBoost=1;
	public static float engineVal=1;
	public static float engineBoost=1;
	public static float transmissionVal=1;
	public static float transmissionBoost=1;
	public static float wheelVal=1;
	public static float wheelBoost=1;
	public static float exhaustVal=1;
	public static float exhaustBoost=1;
	public static float nosVal=1;
	public static float nosBoost=1;

}
