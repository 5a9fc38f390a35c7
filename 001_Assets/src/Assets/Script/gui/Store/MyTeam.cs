/*
 * Shows the player's garage as a list of car entries cloned from a template, each with its model,
 * CPI text and assigned driver's icon, plus a column of page markers, one per car, that track
 * which car is selected. createCarsList rebuilds the entries and then calls BuildPages, so both
 * lists are rebuilt together when the panel is enabled and when a car is bought. The shared
 * selected index ties the two: selecting an entry or a marker swaps the active and dimmed page
 * visuals, and clicking opens the drivers panel for that car.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using TelvabexGUI_NS;
public class MyTeam : MonoBehaviour {
	public GameObject dummyPage;
	/// <summary>
	/// Page marker clones made by BuildPages; position i matches garage car index i, which
	/// selectCurrentPage and unselectCurrentPage rely on.
	/// </summary>
	List<GameObject> pages= new List<GameObject>();
	public float pageOffset=0.4f;
	/// <summary>
	/// Index of the highlighted car and page; BuildPages marks this index as active when it
	/// rebuilds the markers.
	/// </summary>
	public int selected = 0;

	public car_gui carDummy;
	public GameObject carRoot;
	public UIGridSelected carsGrid;
	/// <summary>
	/// car_gui entries indexed by garage car index; the array is one slot larger than the car
	/// count, so its last slot stays null and the destroy loop skips it.
	/// </summary>
	car_gui[] gamesObj;
	public Action addCarButton;
	public Action addDriver;
	public Profile_MyDrivers driversPanel;
	public GameObject leftMarketBundle;

	// Use this for initialization
	void Start () {
		// Unity runs OnEnable before Start, so the first list is built before these profile and
		// button subscriptions exist.
		WizardManager.Current.Profile.OnCarDriverChanged+=OnCarDriverChanged;
		
		WizardManager.Current.Profile.OnBuyCar+=onBuyCar;
		addCarButton.OnClicked+=onAddCarsClicked;
		addDriver.OnClicked+=onAddDriverClicked;
	}
	
	void OnEnable(){
		// Hides the page template so only the clones made by BuildPages show.
		dummyPage.SetActive(false);
		
		createCarsList();
		driversPanel.gameObject.SetActive(false);
	}
	void OnDestroy(){
		// Unsubscribing is skipped while the application is quitting, so the profile is not
		// reached during shutdown.
		if(!WizardManager.ApplicationIsQuiting){
			WizardManager.Current.Profile.OnCarDriverChanged-=OnCarDriverChanged;
			
			WizardManager.Current.Profile.OnBuyCar-=onBuyCar;
		}
	}
	
	/// <summary>
	/// Both arguments arrive boxed as int. A driver index of -1 means no driver: the icon is hidden
	/// but still given the first driver's icon, so Drivers must hold at least one entry even in
	/// that case.
	/// </summary>
	void OnCarDriverChanged(object carIndexData, object driverIndexData){
		int carIndex =(int) carIndexData;
		int driverIndex = (int)driverIndexData;
		if(driverIndex == -1){
			
			gamesObj[carIndex].driverImage.enabled = false;

			DriverItemV0 diver = WizardManager.Current.Profile.Garage.Drivers[0];
			gamesObj[carIndex].driverImage.File = diver.GetIcon();
			
		}else{
		
			gamesObj[carIndex].driverImage.enabled = true;
			DriverItemV0 diver = WizardManager.Current.Profile.Garage.Drivers[driverIndex];
			gamesObj[carIndex].driverImage.File = diver.GetIcon();

		}
	}
	
	void onBuyCar(object data){		
		createCarsList();
	}
	void onAddDriverClicked(Action self , object data){
		TelvabexGUI.MainGui.onMarketClicked(null,"drivers");
	}
	
	void onAddCarsClicked(Action self , object data){
		TelvabexGUI.MainGui.onMarketClicked(null,"Car");
	}
	
	public void onClose(Action self , object data){
		// Passing true lets DestroyImmediate destroy the object even if it is an asset.
		DestroyImmediate(gameObject,true);
	}
	

	public void BuildPages(){
		foreach(GameObject go in pages){
			DestroyImmediate(go,true);
		}
		
		pages.Clear();
		
		int carsCount = WizardManager.Current.Profile.Garage.Cars.Count;
		// Centres the column on the template: with 4 cars, offset 0.4 and template y 1.0, the
		// first page sits at 1.0 - 0.8 = 0.2 and the rest at 0.6, 1.0 and 1.4.
		float pos = dummyPage.transform.localPosition.y - pageOffset*carsCount*0.5f;
		for(int i =0 ; i<carsCount;i++){
			
			GameObject root= (GameObject)Instantiate(dummyPage);
			
			root.transform.parent =dummyPage.transform.parent;
			root.SetActive(true);
			Vector3 pp = dummyPage.transform.localPosition;
			pp.y= pos;
			root.transform.localPosition=pp;
			root.transform.localScale=dummyPage.transform.localScale;
			
			pos+= pageOffset;
			pages.Add(root);
			Action ac = root.GetComponent<Action>();
			// The page's index is stored as Data and comes back boxed to OnPageClick.
			ac.Data=i;
			
			ac.OnClicked+=OnPageClick;
			
			GameObject vPage=utiles.findChildByName(root,"page");
			GameObject vPage_d=utiles.findChildByName(root,"page_d");
			
			
			if(selected==i){
				
				vPage.SetActive(true);
				vPage_d.SetActive(false);
			}else{
				
				vPage.SetActive(false);
				vPage_d.SetActive(true);
			}	
			
		}
	}
	
	void OnPageClick (Action self, object data)
	{
		int p =(int) data;
		// Page visuals are switched on the first MyTeam found in the scene, while selected is read
		// here and then set on this instance by onClickCar.
		MyTeam m =(MyTeam)FindObjectOfType(typeof(MyTeam));
		m.unselectCurrentPage(selected);
		m.selectCurrentPage(p);		
		onClickCar(null,p);
	}
		
	void unselectCurrentPage(int index){
		// Throws if index is outside pages, which holds one entry per garage car.
		GameObject page = pages[index];
		
		GameObject vPage=utiles.findChildByName(page,"page");
		GameObject vPage_d=utiles.findChildByName(page,"page_d");
		
		
		vPage.SetActive(false);
		vPage_d.SetActive(true);	
	}
	
	void selectCurrentPage(int index){
		GameObject page = pages[index];
		
		GameObject vPage=utiles.findChildByName(page,"page");
		GameObject vPage_d=utiles.findChildByName(page,"page_d");
		
		
		vPage.SetActive(true);
		vPage_d.SetActive(false);	
	}
		
	void createCarsList(){
		
		
		if( this.gameObject==null){
			Debug.LogError("gameObject of MyCars is null ");
			return ;
		}
		
		
		// Destroys the previous entries before cloning new ones; Destroy is deferred to the end of
		// the frame.
		if(gamesObj!=null){
			foreach(car_gui obj in gamesObj){
				if(obj){
					Destroy(obj.gameObject);
				}
			}
		}
		
		Vector3 pos = carDummy.transform.localPosition;
		
		Vector3 scale = carDummy.transform.localScale;
		
		ProfileV0 p = WizardManager.Current.Profile ; 
		int carCount = p.Garage.Cars.Count;
		
		gamesObj = new car_gui[carCount+1];
		
		
		for(int i =0 ; i <carCount;i++){
			
			
			CarV0 income =  WizardManager.Current.Profile.Garage.Cars[i];

			
			GameObject dummy =(GameObject)Instantiate(carDummy.gameObject);
			dummy.name="car"+(i+1);
			dummy.transform.parent=carRoot.transform;
			
			dummy.transform.localPosition = pos;
			dummy.transform.localScale = scale;
			// Entries stack upward 0.2 units apart, so the third car sits at template y + 0.4.
			pos.y+=0.2f;
			
			Action a = dummy.GetComponent<Action>();
			// Data carries the garage index, which onClickCar and onSelectCar unbox as int.
			a.Data=i;
			a.OnClicked+=onClickCar;
			a.OnSelect+=onSelectCar;
			
			dummy.SetActive(true);
			car_gui info =dummy.GetComponent<car_gui>();
			info.cpi.text="CPI is "+income.GetTotalCPI();
			UILabel nameLabel = info.category;
			
			if(i != carCount){

				nameLabel.text = income.Model;
				income.SetCarImageTo(info.carImage.renderer);
				// A DriverIndex of -1 means no driver is assigned; otherwise it indexes
				// Garage.Drivers.
				if(income.DriverIndex == -1){
					
					if(p.Garage.Drivers.Count == 0){
						Debug.LogError("no drivers in your garage");
					}else{
					
						info.driverImage.enabled=false;

					}
					
					
					
				}else{
					info.driverImage.enabled=true;
					DriverItemV0 iii = p.Garage.Drivers[income.DriverIndex];
					info.driverImage.File = iii.GetIcon();
				}
				
			}else{
			
				info.carImage.SetActive(false);
				nameLabel.enabled=false;
			}
			
			gamesObj[i] = info ;
		}
		
		
		carsGrid.selectNearestOnStart= false;
		
		// The grid is reloaded only after all clones are parented under carRoot.
		carsGrid.Reload();
		
		// The template is hidden after cloning; each clone is activated explicitly above.
		carDummy.gameObject.SetActive(false);
		BuildPages();
	}
	
	void onClickCar(Action self , object data)
	{
		int index =(int)data;

		// Tells the drivers panel which car a chosen driver goes into before it is shown.
		driversPanel.insertToCar =index;
		driversPanel.Show();
		int p =(int) data;
		selected = p;
		
		leftMarketBundle.SetActive(false);
	}
	
	void onSelectCar(Action self , object data)
	{
		int index =(int)data;
		// Reselecting the current car leaves the visuals unchanged.
		if(selected != index ){
			unselectCurrentPage(selected);
			selectCurrentPage(index);
			selected = index;
		}
	}
}
