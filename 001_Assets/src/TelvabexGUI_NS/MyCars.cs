/*
 * Car picker that lists the garage cars passing a set of filters and raises OnCarSelected when one
 * is clicked. createCarsList runs on Start and again on every bought car; it skips cars needing a
 * higher tier than guiHood, cars not yet delivered, driverless cars unless allowed, excluded
 * indices and cars missing from the market, and lays the rest out left to right. Each entry
 * carries its garage index and its 1-based position among the shown cars, which onSelectCar turns
 * into a "position / total" counter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
namespace TelvabexGUI_NS
{
	public class MyCars  : MonoBehaviour
	{
		public delegate void OnClickedHandler (Action self, object data);
	
		public event OnClickedHandler OnCarSelected;
		public GameObject dummyPage;
		public UILabel title;
		public UILabel carIndex;
		/// <summary>
		/// Number of cars that passed the filters; onSelectCar uses it as the counter's
		/// denominator.
		/// </summary>
		private int totalCarCount;
		
		public int insertToSlot;
		public int selected = 0;
		public Action closeButton;
		public car_gui carDummy;
		public GameObject carRoot;
		public UIGridSelected carsGrid;
		public Action addCarButton;
		/// <summary>
		/// Garage indices to leave out of the list.
		/// </summary>
		public List<int> ExcludeCars;
		public bool ShowCarWithEmptyDriver;
		public bool HideDriver;
		/// <summary>
		/// Zero-based tier limit: guiHood 2 gives the title "UP TO TIER 3 CARS" and keeps cars
		/// whose RequireHood is at most 2.
		/// </summary>
		public int guiHood;
		car_gui[] gamesObj;
		public float pageOffset=0.4f;
		// Use this for initialization
		void Start () {
			dummyPage.SetActive(false);
			// The close button carries this picker as its data.
			closeButton.Data=this;
			closeButton.OnClicked+=onClose;
			createCarsList();
			WizardManager.Current.Profile.OnBuyCar+=onBuyCar;
			addCarButton.OnClicked+=onAddCarsClicked;
		}
		

		void OnDestroy(){
			if(!WizardManager.ApplicationIsQuiting){
				WizardManager.Current.Profile.OnBuyCar-=onBuyCar;
			}
		}
		
		void onBuyCar(object data){		
			createCarsList();
		}
		
		void onAddCarsClicked(Action self , object data){
			TelvabexGUI.MainGui.onMarketClicked(null,"Car");
		}
		
		void OnUpgradeClicked(Action self , object data){
			
		}
		public void onClose(Action self , object data){
		DestroyImmediate(gameObject,true);
		}
		

		void OnPageClick (Action self, object data)
		{
			int p =(int) data;
			MyCars m =(MyCars)FindObjectOfType(typeof(MyCars));
			m.unselectCurrentPage(selected);
			m.selectCurrentPage(p);		
			// The index is passed as a boxed int here, while clicks on entries pass the Vector2
			// stored in their Data.
			onClickCar(gamesObj[p].GetComponent<Action>(),p);
		}
		
		void unselectCurrentPage(int index){
		}
		
		void selectCurrentPage(int index){
		}
		
		void createCarsList(){

			
			if( this.gameObject==null){
				Debug.LogError("gameObject of MyCars is null ");
				return ;
			}
			
			
			if(gamesObj!=null){
				foreach(car_gui obj in gamesObj){
					if(obj){
						Destroy(obj.gameObject);
					}
				}
			}
			
			totalCarCount = 0;
			ProfileV0 p = WizardManager.Current.Profile;
			Vector3 pos = carDummy.transform.localPosition;
			
			Vector3 scale = carDummy.transform.localScale;
			int guiIndex = guiHood ; 
			title.text="UP TO TIER "+(guiIndex+1) +" CARS";
			int carCount = WizardManager.Current.Profile.Garage.Cars.Count;
			
			 gamesObj = new car_gui[carCount+1];
			int z =1;
			for(int i =0 ; i <carCount;i++){
				
				
				CarV0 income =  WizardManager.Current.Profile.Garage.Cars[i];
				// Any failing filter skips the car without creating an entry or advancing z.
				if(income.RequireHood > guiIndex){
					continue ;
				}
				// DeliverAt is compared with UTC time, so a car shows only once its delivery
				// moment has passed.
				if(income.DeliverAt > DateTime.UtcNow){
					continue ;
				}
				if(!ShowCarWithEmptyDriver && income.DriverIndex==-1){
					continue ;
				}
				if(ExcludeCars!=null && ExcludeCars.Contains(i)){
					continue ;
				}
				totalCarCount++;
				GameObject dummy =(GameObject)Instantiate(carDummy.gameObject);
				dummy.name="Car"+(i+1);
				dummy.transform.parent=carRoot.transform;
				
				Action a = dummy.GetComponent<Action>();
				// x is the garage index and y the shown position: with car 1 filtered out of cars
				// 0 to 3, the entries get (0,1), (2,2) and (3,3).
				a.Data = new Vector2(i,z);
				z++;
				a.OnClicked+=onClickCar;
				a.OnSelect+=onSelectCar; 
				a.OnUnselected +=onUnSelectCar;				
				dummy.SetActive(true);
				car_gui info =dummy.GetComponent<car_gui>();
				
				if(i != carCount){
				
					ProfileV0.Market.Item item = WizardManager.Current.Profile.MarketPlace.GetItem(income.Key);
					
					if(item==null){
						Debug.LogError("Can not find market item " + income.Key);
						continue ;
					}
					
					
					info.category.text = income.ReadableName;
					income.SetCarImageTo(info.carImage.renderer);
					if(HideDriver || income.DriverIndex==-1){
						info.driverImage.enabled=false;
					}else{
						info.driverImage.enabled=true;
						info.driverImage.File = p.Garage.Drivers[income.DriverIndex].GetIcon();
					}
				}else{
					info.carImage.SetActive(false);
					info.category.enabled=false;
				}
				
				dummy.transform.localPosition = pos;
				dummy.transform.localScale = scale;
				// Shown cars run left to right 0.2 units apart.
				pos.x+=0.2f;
				// Stored by garage index, so slots of filtered cars stay null and the destroy loop
				// skips them.
				gamesObj[i] = info ;
			}
			
			carsGrid.selectNearestOnStart = false;
			
			carsGrid.Reload();
			
			carDummy.gameObject.SetActive(false);
			// With nothing shown the counter label becomes a notice instead.
			if(totalCarCount ==0){
				carIndex.text = "No valid cars avaliable";
			}
		}
	
		void onClickCar(Action self , object data)
		{
			if(OnCarSelected!=null){
				OnCarSelected(self, data);
			}
			
		}
		
		void onSelectCar(Action self , object data)
		{
			Vector2 vv =(Vector2) data;
			int index =(int)vv.x;
			// Shows the shown position over the total, for example "2 / 3".
			carIndex.text =(int)vv.y  + " / " + totalCarCount;
			if(selected != index ){
				selected = index ;
				unselectCurrentPage(selected);
				selectCurrentPage(index);
			}
		}
		
		void onUnSelectCar(Action self , object data)
		{

		}
	}
}
