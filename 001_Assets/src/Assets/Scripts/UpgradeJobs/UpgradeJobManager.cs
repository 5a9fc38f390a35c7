/*
 * Drives the mechanic screen for the garage's primary car. It loads that car's marketplace parts
 * in six categories, resets the stat labels and buttons, and switches which of six part panels is
 * active when a category action is clicked. The bulk UpgradeMax, Upgrade, Downgrade and Deliver
 * methods forward to all six panels. The Update...Info methods redraw the four stat bars from the
 * car's current part indices and the loaded item lists, and can show a second "Bar_d" slider as a
 * preview of the next step. Init must run before those methods, because they read primaryCar and
 * the item lists that Init fills; OnEnable runs Init after hooking the click handlers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UpgradeJobManager : MonoBehaviour {


	/// <summary>
	/// Reached through its wiz member, this is the source of the profile's garage and marketplace
	/// and of achievement reporting; every method that touches car data goes through it.
	/// </summary>
	public MechanicGUI mechanicGui;

    /// <summary>
    /// One panel per part category. Init initializes each panel with its own CurrentCategory, and
    /// the click handlers leave exactly one panel active.
    /// </summary>
    public EngineItemInfo engineItem;
    public ExhaustItemInfo exhaustItem;
    public BrakeItemInfo brakeItem;
    public WheelItemInfo wheelItem;
    public NosItemInfo nosItem;
    public TransmissionItemInfo transmissionItem;
    /// <summary>
    /// Clickable category buttons. Any of them may be left unassigned, since OnEnable and OnDisable
    /// only hook or unhook the ones that test true.
    /// </summary>
    public Action engineAction;
    public Action exhaustAction;
    public Action brakeAction;
    public Action wheelAction;
    public Action nosAction;
    public Action transmissionAction;
    
    /// <summary>
    /// Each stat bar object must hold child sliders named Bar (current level) and Bar_d (next-level
    /// preview), which are looked up by name on every update. Handling combines wheels and brakes,
    /// top speed combines engine and transmission, acceleration uses exhaust and nitro uses NOS.
    /// </summary>
    public GameObject accelerationBar;
    public UILabelDynamic accelerationLabel;

    public GameObject handlingBar;
    public UILabelDynamic handlingLabel;

    public GameObject nitroBar;
    public UILabelDynamic nitroLabel;

    public GameObject topspeedBar;
    public UILabelDynamic topspeedLabel;
    
    /// <summary>
    /// Car summary labels set by Init; carinfoLabel is only hidden there.
    /// </summary>
    public UILabelDynamic carnameLabel;
    public UILabelDynamic carinfoLabel;
    public UILabelDynamic carcpiLabel;
    public GameObject upgradeMaxButton;
    public GameObject upgradeButton;
    public GameObject downgradeButton;
    public GameObject deliverButton;

    public UILabelDynamic infoLabel;

    public UILabelDynamic timeLeftLabel;
    public UISlider progressBar;

    /// <summary>
    /// Refreshed when this component is disabled; Init searches the scene for it if none was
    /// assigned.
    /// </summary>
    public top_menu_gui topMenuGui = null;

    /// <summary>
    /// Marketplace items for the primary car, one list per category, filled by Init. The
    /// Update...Info methods use the counts of these lists as the scale of each bar. The lists stay
    /// null if Init stops early on a primary car of -1.
    /// </summary>
    public List<LorleMex.ProfileV0.Market.Item> BrakeCurrentItems = null;
    public List<LorleMex.ProfileV0.Market.Item> WheelCurrentItems = null;
    public List<LorleMex.ProfileV0.Market.Item> EngineCurrentItems = null;
    public List<LorleMex.ProfileV0.Market.Item> TransmissionCurrentItems = null;
    public List<LorleMex.ProfileV0.Market.Item> CurrentExhaustItems = null;
    public List<LorleMex.ProfileV0.Market.Item> CurrentNosItems = null;

    /// <summary>
    /// Index into Garage.Cars of the car being worked on, copied from the profile in Init; -1 means
    /// there is no primary car.
    /// </summary>
    public int primaryCar = -1;

    /// <summary>
    /// Hooks the six category handlers, skipping unassigned actions, then calls Init. Lists and
    /// labels are therefore rebuilt every time the screen is enabled.
    /// </summary>
    void OnEnable()
    {
        if (engineAction)
            engineAction.OnClicked += this.onEngineActionClicked;
        if (transmissionAction)
            transmissionAction.OnClicked += this.onTransmissionActionClicked;
        if (exhaustAction)
            exhaustAction.OnClicked += this.onExhaustActionClicked;
        if (brakeAction)
            brakeAction.OnClicked += this.onBrakeActionClicked;
        if (wheelAction)
            wheelAction.OnClicked += this.onWheelActionClicked;
        if (nosAction)
            nosAction.OnClicked += this.onNosActionClicked;
        Init();
    }
    /// <summary>
    /// Removes the same handlers that OnEnable added, so repeated enable and disable cycles do not
    /// stack duplicate subscriptions.
    /// </summary>
    void OnDisable()
    {
        if (engineAction)
            engineAction.OnClicked -= this.onEngineActionClicked;
        if (transmissionAction)
            transmissionAction.OnClicked -= this.onTransmissionActionClicked;
        if (exhaustAction)
            exhaustAction.OnClicked -= this.onExhaustActionClicked;
        if (brakeAction)
            brakeAction.OnClicked -= this.onBrakeActionClicked;
        if (wheelAction)
            wheelAction.OnClicked -= this.onWheelActionClicked;
        if (nosAction)
            nosAction.OnClicked -= this.onNosActionClicked;
        // Refreshes the top menu's garage car info when the screen closes, but skips this while
        // the application is quitting.
        if (topMenuGui != null && !WizardManager.ApplicationIsQuiting)
        {
            topMenuGui.updateCarInfoInGarage();
        }
    }

    /// <summary>
    /// Reports achievements from the garage state. It first checks for any upgraded part on the
    /// primary car, then counts fully upgraded cars across the whole garage.
    /// </summary>
    public void checkForAchievements() {
        int pCar = mechanicGui.wiz.Profile.Garage.PrimaryCar;
        LorleMex.CarV0 car = mechanicGui.wiz.Profile.Garage.Cars[pCar];

        // Part indices start at 0, so any index above 0 on the primary car means at least one part
        // slot has moved past its first position.
        if (car.PrimaryBrake > 0 || car.PrimaryEngine > 0 || car.PrimaryExhaust > 0 || car.PrimaryNos > 0 || car.PrimaryWheel > 0 || car.PrimaryTransmission > 0) {
            mechanicGui.wiz.AchievementCompleted("UpgradeTelvabex", 1);
        }

        // A car counts as fully maxed only when all six part indices equal 4. This is a fixed
        // value and is not tied to the lengths of the loaded item lists.
        int fullyMaxCars = 0;
        for (int i = 0; i < mechanicGui.wiz.Profile.Garage.Cars.Count; i++) {
            LorleMex.CarV0 carItm = mechanicGui.wiz.Profile.Garage.Cars[i];
            if (carItm.PrimaryBrake == 4 && carItm.PrimaryEngine == 4 && carItm.PrimaryExhaust == 4 && carItm.PrimaryNos == 4 && carItm.PrimaryWheel == 4 && carItm.PrimaryTransmission == 4) {
                fullyMaxCars++;
            }
        }

        // Each threshold is checked on its own. A garage with 10 maxed cars therefore reports all
        // three achievements in one call, each with its threshold passed as the second argument.
        if (fullyMaxCars >= 1) {
            mechanicGui.wiz.AchievementCompleted("FullUpgrade", 1);
        }
        if (fullyMaxCars >= 5) {
            mechanicGui.wiz.AchievementCompleted("FullUpgrade1", 5);
        }
        if (fullyMaxCars >= 10) {
            mechanicGui.wiz.AchievementCompleted("FullUpgrade2",10);
        }
    }

    /// <summary>
    /// Reads the primary car and loads its items in every category. It then hides the stat labels,
    /// action buttons and progress bar, initializes the six panels and opens the transmission
    /// panel.
    /// </summary>
    void Init()
    {
        primaryCar = mechanicGui.wiz.Profile.Garage.PrimaryCar;

        // With no primary car, nothing below runs: the item lists and panels keep whatever state
        // they had. The Update...Info methods would then index Garage.Cars with -1.
        if (primaryCar == -1)
            return;
        string currCarKey = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].Key;

        // Each category is queried separately by the car's Key. These lists set the scale of every
        // stat bar later.
        WheelCurrentItems = mechanicGui.wiz.Profile.MarketPlace.GetAllItemsByCar(currCarKey, LorleMex.ProfileV0.Market.Category.Wheel);
        BrakeCurrentItems = mechanicGui.wiz.Profile.MarketPlace.GetAllItemsByCar(currCarKey, LorleMex.ProfileV0.Market.Category.Brake);
        TransmissionCurrentItems = mechanicGui.wiz.Profile.MarketPlace.GetAllItemsByCar(currCarKey, LorleMex.ProfileV0.Market.Category.Transmission);
        EngineCurrentItems = mechanicGui.wiz.Profile.MarketPlace.GetAllItemsByCar(currCarKey, LorleMex.ProfileV0.Market.Category.Engine);
        CurrentExhaustItems = mechanicGui.wiz.Profile.MarketPlace.GetAllItemsByCar(currCarKey, LorleMex.ProfileV0.Market.Category.Exhaust);
        CurrentNosItems = mechanicGui.wiz.Profile.MarketPlace.GetAllItemsByCar(currCarKey, LorleMex.ProfileV0.Market.Category.Nos);

        if (carnameLabel != null)
        {
            carnameLabel.TextKey = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].ReadableName;
        }

        if (carcpiLabel != null)
        {
            carcpiLabel.TextKey = "CPI: " + mechanicGui.wiz.Profile.Garage.Cars[primaryCar].GetTotalCPI().ToString();
        }

        // Everything from here down starts hidden. Within this class, only the Update...Info
        // methods turn the stat labels back on.
        if (carinfoLabel != null)
        {
            carinfoLabel.gameObject.SetActive(false);
        }

        if (upgradeMaxButton != null)
        {
            upgradeMaxButton.SetActive(false);
        }

        if (upgradeButton != null)
        {
            upgradeButton.SetActive(false);
        }

        if (downgradeButton != null)
        {
            downgradeButton.SetActive(false);
        }

        if (deliverButton != null)
        {
            deliverButton.SetActive(false);
        }

        if (progressBar != null)
        {
            // Hiding the slider's parent object takes the whole progress bar with it.
            progressBar.transform.parent.gameObject.SetActive(false);
        }

        if (accelerationLabel != null)
        {
            accelerationLabel.gameObject.SetActive(false);
        }

        if (handlingLabel != null)
        {
            handlingLabel.gameObject.SetActive(false);
        }

        if (nitroLabel != null)
        {
            nitroLabel.gameObject.SetActive(false);
        }

        if (topspeedLabel != null)
        {
            topspeedLabel.gameObject.SetActive(false);
        }

        // Only searched for when no reference was assigned. FindObjectOfType returns null when no
        // such object exists, and OnDisable checks for null before using it.
        if (topMenuGui == null)
        {
            topMenuGui = (top_menu_gui)FindObjectOfType(typeof(top_menu_gui));
        }
        // Every panel is initialized before any Activate or DeActivate call below reaches it.
        transmissionItem.initialize(transmissionItem.CurrentCategory);
        engineItem.initialize(engineItem.CurrentCategory);
        exhaustItem.initialize(exhaustItem.CurrentCategory);
        nosItem.initialize(nosItem.CurrentCategory);
        wheelItem.initialize(wheelItem.CurrentCategory);
        brakeItem.initialize(brakeItem.CurrentCategory); 
        // Null arguments are safe to pass because the handlers ignore them. This makes
        // transmission the open panel after every Init.
        onTransmissionActionClicked(null,null);
    }

    /// <summary>
    /// All six handlers follow one pattern: activate the clicked category's panel and deactivate
    /// the other five, so exactly one panel is active afterwards. The self and data parameters are
    /// not used.
    /// </summary>
    void onEngineActionClicked(Action self, System.Object data)
    {
        engineItem.Activate();
        transmissionItem.DeActivate();
        exhaustItem.DeActivate();
        nosItem.DeActivate();
        brakeItem.DeActivate();
        wheelItem.DeActivate();
    }

    void onTransmissionActionClicked(Action self, System.Object data)
    {
        transmissionItem.Activate();
        engineItem.DeActivate();
        exhaustItem.DeActivate();
        nosItem.DeActivate();
        brakeItem.DeActivate();
        wheelItem.DeActivate();
    }
    void onExhaustActionClicked(Action self, System.Object data)
    {
        exhaustItem.Activate();
        engineItem.DeActivate();
        transmissionItem.DeActivate();
        nosItem.DeActivate();
        brakeItem.DeActivate();
        wheelItem.DeActivate();
    }
    void onNosActionClicked(Action self, System.Object data)
    {
        nosItem.Activate();
        engineItem.DeActivate();
        transmissionItem.DeActivate();
        exhaustItem.DeActivate();
        brakeItem.DeActivate();
        wheelItem.DeActivate();
    }
    void onBrakeActionClicked(Action self, System.Object data)
    {
        brakeItem.Activate();
        engineItem.DeActivate();
        transmissionItem.DeActivate();
        exhaustItem.DeActivate();
        nosItem.DeActivate();
        wheelItem.DeActivate();
    }
    void onWheelActionClicked(Action self, System.Object data)
    {
        wheelItem.Activate();
        engineItem.DeActivate();
        transmissionItem.DeActivate();
        exhaustItem.DeActivate();
        nosItem.DeActivate();
        brakeItem.DeActivate();
    }

    /// <summary>
    /// Forwards the call to all six panels in a fixed order: engine, exhaust, brake, wheel, NOS,
    /// transmission. Which panel acts on it is decided inside the item classes.
    /// </summary>
    public void UpgradeMaxCar()
    {
        engineItem.UpgradeMax();
        exhaustItem.UpgradeMax();
        brakeItem.UpgradeMax();
        wheelItem.UpgradeMax();
        nosItem.UpgradeMax();
        transmissionItem.UpgradeMax();
    }

    /// <summary>
    /// Same forwarding as UpgradeMaxCar, for a single upgrade step.
    /// </summary>
    public void UpgradeCar()
    {
        engineItem.Upgrade();
        exhaustItem.Upgrade();
        brakeItem.Upgrade();
        wheelItem.Upgrade();
        nosItem.Upgrade();
        transmissionItem.Upgrade();
    }

    public void DowngradeCar()
    {
        engineItem.Downgrade();
        exhaustItem.Downgrade();
        brakeItem.Downgrade();
        wheelItem.Downgrade();
        nosItem.Downgrade();
        transmissionItem.Downgrade();
    }


    /// <summary>
    /// Same forwarding pattern for delivery; the panels receive the call in the order written here.
    /// </summary>
    public void DeliverCar()
    {
        engineItem.Deliver();
        exhaustItem.Deliver();
        brakeItem.Deliver();
        wheelItem.Deliver();
        nosItem.Deliver();
        transmissionItem.Deliver();
    }
    /// <summary>
    /// Hides the Bar_d preview slider and the acceleration label. The bar must have that child,
    /// because FindChild returns null otherwise and the next member access throws. The three
    /// methods below do the same for their own bars.
    /// </summary>
    public void deactivateAccelerationBar_d()
    {
       
        UISlider slider = accelerationBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        slider.gameObject.SetActive(false);
        accelerationLabel.gameObject.SetActive(false); 
    }
    public void deactivateHandlingBar_d()
    {
        
        UISlider slider = handlingBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        slider.gameObject.SetActive(false);
        handlingLabel.gameObject.SetActive(false);
    }
    public void deactivateNitroBar_d()
    {
       
        UISlider slider = nitroBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        slider.gameObject.SetActive(false);
        nitroLabel.gameObject.SetActive(false);
    }
    public void deactivateTopspeedBar_d()
    {
        
        UISlider slider = topspeedBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        slider.gameObject.SetActive(false);
        topspeedLabel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Redraws the handling bar, which wheels and brakes share. Its scale is the two item counts
    /// added together, and its fill combines the levels of both parts.
    /// </summary>
    public void UpdateWheelInfo(bool showNextUpgrade)
    {
        int currWheelIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryWheel;
        int currBrakeIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryBrake;

        // Example: 5 wheels and 5 brakes give a scale of 10 steps.
        int totalItems = WheelCurrentItems.Count + BrakeCurrentItems.Count;

        UISlider slider = handlingBar.transform.FindChild("Bar").gameObject.GetComponent<UISlider>();
        UISlider slider_d = handlingBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        if (slider != null)
        {
            Transform b = slider_d.foreground;
            UITextureDynamic texture_d2 = b.gameObject.GetComponent<UITextureDynamic>();

            // Indices are zero-based, so each part adds 1. Wheel 1 and brake 2 give 5, drawn as 5
            // / 10 = 0.5.
            float sliderValue = currWheelIndex + currBrakeIndex + 2;
            float trueValue = sliderValue / totalItems;
            slider.sliderValue = trueValue;

            // Steps left for wheels once the brake's share is taken out: 10 - 2 - 2 = 6 in the
            // example.
            float upgradeValue2 = totalItems - currBrakeIndex - 2;
            

            // The preview shows only when it is requested, when the wheel's next level fits in
            // that remainder, and when the wheel is not on its last item. The last condition means
            // an index below Count - 1, here below 4.
            if (currWheelIndex + 2 <= upgradeValue2 && showNextUpgrade && currWheelIndex < WheelCurrentItems.Count-1)
            {

                // The main bar is set to z -10 and the preview to z -5 at the main bar's x and y,
                // which keeps a fixed depth order between the two sliders.
                slider.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -10);
                slider_d.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -5);

                texture_d2.File = "Driver_UI/green_mark";

                // Preview fill is (1 + 2) / 6 = 0.5 in the example, measured against the remainder
                // rather than the full total.
                float sliderValue2 = currWheelIndex + 2;
                float trueValue2 = sliderValue2 / upgradeValue2;
                slider_d.sliderValue = trueValue2;

                if (!slider.gameObject.activeSelf)
                {
                    slider.gameObject.SetActive(true);
                }

                if (!slider_d.gameObject.activeSelf)
                {
                    slider_d.gameObject.SetActive(true);
                }

                if(handlingLabel != null)
                {
                    // The label shows twice the combined level, "+10" for a level of 5. It hides
                    // when the level reaches the full total or the value is not positive.
                    if (sliderValue < totalItems)
                    {
                        int tempDif = ((int)sliderValue * 2);
                        if (tempDif > 0)
                        {
                            if (!handlingLabel.gameObject.activeSelf)
                            {
                                handlingLabel.gameObject.SetActive(true);
                            }
                            handlingLabel.TextKey = "+" + tempDif.ToString();
                        }
                        else
                        {
                            if (handlingLabel.gameObject.activeSelf)
                            {
                                handlingLabel.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (handlingLabel.gameObject.activeSelf)
                        {
                            handlingLabel.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // Without a preview, only Bar_d is hidden. The main fill set above stays, and the
                // label keeps its previous state.
                if(slider_d.gameObject.activeSelf)
                slider_d.gameObject.SetActive(false);

            }
        }
    }

    /// <summary>
    /// Mirror of UpdateWheelInfo with brake and wheel swapped on the same handling bar. Example: 5
    /// brakes and 5 wheels, brake 3 and wheel 0, give a fill of (3 + 0 + 2) / 10 = 0.5 and a
    /// remainder of 10 - 0 - 2 = 8. Since brake 3 is below 4, a preview of 5 / 8 = 0.625 is shown.
    /// </summary>
    public void UpdateBrakeInfo(bool showNextUpgrade)
    {
        int currBrakeIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryBrake;
        int currWheelsIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryWheel;

        int totalItems = (BrakeCurrentItems.Count + WheelCurrentItems.Count);

        UISlider slider = handlingBar.transform.FindChild("Bar").gameObject.GetComponent<UISlider>();
        UISlider slider_d = handlingBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();

        if (slider != null)
        {

            Transform b = slider_d.foreground;
            UITextureDynamic texture_d2 = b.gameObject.GetComponent<UITextureDynamic>();

            float sliderValue = currBrakeIndex + currWheelsIndex + 2;
            float trueValue = sliderValue / totalItems;
            slider.sliderValue = trueValue;

            float upgradeValue2 = totalItems - currWheelsIndex -2;


            if (currBrakeIndex + 2 <= upgradeValue2 && showNextUpgrade && currBrakeIndex < BrakeCurrentItems.Count-1)
            {

                slider.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -10);
                slider_d.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -5);

                texture_d2.File = "Driver_UI/green_mark";

                float sliderValue2 = currBrakeIndex + 2;
                float trueValue2 = sliderValue2 / upgradeValue2;
                slider_d.sliderValue = trueValue2;

                slider.gameObject.SetActive(true);
                slider_d.gameObject.SetActive(true);

                if (handlingLabel != null)
                {
                    if (sliderValue < totalItems)
                    {
                        int tempDif = ((int)sliderValue * 2);
                        if (tempDif > 0)
                        {
                            handlingLabel.gameObject.SetActive(true);
                            handlingLabel.TextKey = "+" + tempDif.ToString();
                        }
                        else
                        {
                            handlingLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        handlingLabel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                slider_d.gameObject.SetActive(false);

            }

        }
    }

    /// <summary>
    /// The top speed bar is shared by transmission and engine and is computed like the handling
    /// bar, with transmission as the part being previewed. Example: 4 of each, transmission 3 and
    /// engine 1, give a fill of 6 / 8 = 0.75. The remainder is 5 and 3 + 2 fits in it, but 3 is not
    /// below 3, so the last item gets no preview.
    /// </summary>
    public void UpdateTransmissionInfo(bool showNextUpgrade)
    {
        int currTransmissionIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryTransmission;
        int currEngineIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryEngine;

        int totalItems = (EngineCurrentItems.Count + TransmissionCurrentItems.Count);

        UISlider slider = topspeedBar.transform.FindChild("Bar").gameObject.GetComponent<UISlider>();
        UISlider slider_d = topspeedBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        if (slider != null)
        {
            Transform b = slider_d.foreground;
            UITextureDynamic texture_d2 = b.gameObject.GetComponent<UITextureDynamic>();

            float sliderValue = currTransmissionIndex + currEngineIndex + 2;
            float trueValue = sliderValue / totalItems;
            slider.sliderValue = trueValue;

            float upgradeValue2 = totalItems - currEngineIndex - 2;


            if (currTransmissionIndex + 2 <= upgradeValue2 && showNextUpgrade && currTransmissionIndex < TransmissionCurrentItems.Count-1)
            {

                slider.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -10);
                slider_d.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -5);

                texture_d2.File = "Driver_UI/green_mark";

                float sliderValue2 = currTransmissionIndex + 2;
                float trueValue2 = sliderValue2 / upgradeValue2;
                slider_d.sliderValue = trueValue2;

                slider.gameObject.SetActive(true);
                slider_d.gameObject.SetActive(true);

                if (topspeedLabel != null)
                {
                    if (sliderValue < totalItems)
                    {
                        int tempDif = ((int)sliderValue * 2);
                        if (tempDif > 0)
                        {
                            topspeedLabel.gameObject.SetActive(true);
                            topspeedLabel.TextKey = "+" + tempDif.ToString();
                        }
                        else
                        {
                            topspeedLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        topspeedLabel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                slider_d.gameObject.SetActive(false);

            }

        }
    }

    /// <summary>
    /// Engine counterpart on the same top speed bar. With 4 of each part at index 0, the fill is 2
    /// / 8 = 0.25 and the remainder is 6. The preview fill is 2 / 6, and the label reads "+4".
    /// </summary>
    public void UpdateEngineInfo(bool showNextUpgrade)
    {
        int currEngineIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryEngine;
        int currTransmissionIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryTransmission;

        int totalItems = (TransmissionCurrentItems.Count + EngineCurrentItems.Count);

        UISlider slider = topspeedBar.transform.FindChild("Bar").gameObject.GetComponent<UISlider>();
        UISlider slider_d = topspeedBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        if (slider != null)
        {
            Transform b = slider_d.foreground;
            UITextureDynamic texture_d2 = b.gameObject.GetComponent<UITextureDynamic>();

            float sliderValue = currEngineIndex + currTransmissionIndex + 2;
            float trueValue = sliderValue / totalItems;
            slider.sliderValue = trueValue;

            float upgradeValue2 = totalItems - currTransmissionIndex - 2;


            if (currEngineIndex + 2 <= upgradeValue2 && showNextUpgrade && currEngineIndex < EngineCurrentItems.Count-1)
            {

                slider.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -10);
                slider_d.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -5);

                texture_d2.File = "Driver_UI/green_mark";

                float sliderValue2 = currEngineIndex + 2;
                float trueValue2 = sliderValue2 / upgradeValue2;
                slider_d.sliderValue = trueValue2;

                slider.gameObject.SetActive(true);
                slider_d.gameObject.SetActive(true);

                if (topspeedLabel != null)
                {
                    if (sliderValue < totalItems)
                    {
                        int tempDif = ((int)sliderValue * 2);
                        if (tempDif > 0)
                        {
                            topspeedLabel.gameObject.SetActive(true);
                            topspeedLabel.TextKey = "+" + tempDif.ToString();
                        }
                        else
                        {
                            topspeedLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        topspeedLabel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                slider_d.gameObject.SetActive(false);

            }
        }
    }

    /// <summary>
    /// The acceleration bar depends on exhaust alone, so its scale is just the exhaust item count.
    /// </summary>
    public void UpdateExhaustInfo(bool showNextUpgrade)
    {
        int currExhaustIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryExhaust;
        int totalItems = CurrentExhaustItems.Count;

        UISlider slider = accelerationBar.transform.FindChild("Bar").gameObject.GetComponent<UISlider>();
        UISlider slider_d = accelerationBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        if (slider != null)
        {

            Transform b = slider_d.foreground;
            UITextureDynamic texture_d2 = b.gameObject.GetComponent<UITextureDynamic>();

            // Example: 5 exhausts at index 2 fill 3 / 5 = 0.6.
            float sliderValue = currExhaustIndex + 1;
            float trueValue = sliderValue / totalItems;
            slider.sliderValue = trueValue;
            
            
            // There is no separate last-item test here, because index + 2 <= Count already fails
            // on the last item: index 4 of 5 gives 6 > 5.
            if (currExhaustIndex + 2 <= totalItems && showNextUpgrade)
            {
                
                slider.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -10);
                slider_d.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -5);

                texture_d2.File = "Driver_UI/green_mark";

                // The preview for index 2 of 5 is 4 / 5 = 0.8, on the same scale as the main bar.
                float sliderValue2 = currExhaustIndex + 2;
                float trueValue2 = sliderValue2 / totalItems;
                slider_d.sliderValue = trueValue2;


                slider.gameObject.SetActive(true);
                slider_d.gameObject.SetActive(true);

                if (accelerationLabel != null)
                {
                    // The label shows twice the level, "+6" for level 3.
                    if (sliderValue < totalItems)
                    {
                        int tempDif = ((int)sliderValue * 2);
                        if (tempDif > 0)
                        {
                            accelerationLabel.gameObject.SetActive(true);
                            accelerationLabel.TextKey = "+" + tempDif.ToString();
                        }
                        else
                        {
                            accelerationLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        accelerationLabel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                slider_d.gameObject.SetActive(false);
                
            }
        }

    }

    /// <summary>
    /// The nitro bar follows the same single-part rules as the exhaust version, using the NOS item
    /// list.
    /// </summary>
    public void UpdateNosInfo(bool showNextUpgrade)
    {
        int currNosIndex = mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryNos;
        int totalItems = CurrentNosItems.Count;

        UISlider slider = nitroBar.transform.FindChild("Bar").gameObject.GetComponent<UISlider>();
        UISlider slider_d = nitroBar.transform.FindChild("Bar_d").gameObject.GetComponent<UISlider>();
        if (slider != null)
        {
            Transform b = slider_d.foreground;
            UITextureDynamic texture_d2 = b.gameObject.GetComponent<UITextureDynamic>();

            // Example: 3 NOS items at index 0 fill 1 / 3. The preview of 2 / 3 shows because 0 + 2
            // <= 3, and the label reads "+2".
            float sliderValue = currNosIndex + 1;
            float trueValue = sliderValue / totalItems;
            slider.sliderValue = trueValue;

            // At index 1 of 3, the test 3 <= 3 still passes and the preview reaches the full bar.
            // At index 2 the preview is hidden.
            if (currNosIndex + 2 <= totalItems && showNextUpgrade)
            {
                slider.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -10);
                slider_d.transform.localPosition = new Vector3(slider.transform.localPosition.x, slider.transform.localPosition.y, -5);

                texture_d2.File = "Driver_UI/green_mark";

                float sliderValue2 = currNosIndex + 2;
                float trueValue2 = sliderValue2 / totalItems;
                slider_d.sliderValue = trueValue2;


                slider.gameObject.SetActive(true);
                slider_d.gameObject.SetActive(true);

                if (nitroLabel != null)
                {
                    if (sliderValue < totalItems)
                    {
                        int tempDif = ((int)sliderValue * 2);
                        if (tempDif > 0)
                        {
                            nitroLabel.gameObject.SetActive(true);
                            nitroLabel.TextKey = "+" + tempDif.ToString();
                        }
                        else
                        {
                            nitroLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        nitroLabel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                slider_d.gameObject.SetActive(false);

            }
        }
    }
}
