/*
 * Builds the settings for a daily event: a randomly outfitted car for the player, a single AI
 * opponent, a random scene and logic, and a cash reward that grows with consecutive days of daily
 * events. CreateGameProperty calls CreateCar first, then fills the passed property and returns
 * that same object. Both read the profile from WizardManager.Current and draw their choices with
 * UnityEngine.Random, so results differ from call to call.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using LorleMex;

namespace PelriVio{
	class DailyEventLogic{
		
		 
		/// <summary>
		/// The tier is one above the last unlocked hood, and owned models are removed from that
		/// tier's premium cars. When none remain, the GetCarsFromTier list for the next tier,
		/// capped at 6, is used without removing owned models. E.g. last hood 2 gives tier 3; if
		/// every tier 3 premium car is owned, tier 4's list is used.
		/// </summary>
		private static CarV0 CreateCar(){
			ProfileV0 profile=WizardManager.Current.Profile;
			Cars cars=profile.Garage.Cars;
			int carLevel=profile.GetLastUnlockedHood()+1;
			List<ProfileV0.Market.Item> tiersCars=profile.MarketPlace.GetPremiumCarsOfTier(carLevel);
			if(tiersCars.Count==0){
				Debug.LogError("No premium cars for tier : "+carLevel);
			}
			for(int i=0;i<cars.Count;i++){
				for(int c=0;c<tiersCars.Count;c++){
					if(cars[i].Model==tiersCars[c].Key){
						tiersCars.RemoveAt(c);
					}
				}
			}
			if(tiersCars.Count<1){
				carLevel++;				
				if(carLevel>6){
					carLevel=6;
				}
				tiersCars=profile.MarketPlace.GetCarsFromTier(carLevel);
			}
			// Only Model and Key are taken from the chosen market item; every part list below is
			// built fresh.
			ProfileV0.Market.Item carItem=tiersCars[UnityEngine.Random.Range(0,tiersCars.Count)];
			CarV0 car=new CarV0();
			
			car.Model=((CarV0)carItem.Data).Model;
			car.Key=carItem.Key;
			
			//all colors
			List<ProfileV0.Market.Item> colors=profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Color);
			List<ProfileV0.Market.Item> tireColors=profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.TireColor);
			List<ProfileV0.Market.Item> neons=profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Neon);
			List<ProfileV0.Market.Item> neonsColors=profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.NeonColor);
			List<ProfileV0.Market.Item> smokes=profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Smoke);
			
			
			//get all items
			List<ProfileV0.Market.Item> engines=profile.MarketPlace.GetAllItemsByCar(car.Model,ProfileV0.Market.Category.Engine);
			List<ProfileV0.Market.Item> exhausts=profile.MarketPlace.GetAllItemsByCar(car.Model,ProfileV0.Market.Category.Exhaust);
			List<ProfileV0.Market.Item> brakes=profile.MarketPlace.GetAllItemsByCar(car.Model,ProfileV0.Market.Category.Brake);
			List<ProfileV0.Market.Item> transmisssions=profile.MarketPlace.GetAllItemsByCar(car.Model,ProfileV0.Market.Category.Transmission);
			List<ProfileV0.Market.Item> wheels=profile.MarketPlace.GetAllItemsByCar(car.Model,ProfileV0.Market.Category.Wheel);
			List<ProfileV0.Market.Item> noss=profile.MarketPlace.GetAllItemsByCar(car.Model,ProfileV0.Market.Category.Nos);
			
			
			// Each category follows one rule: pick randomly among its featured items when there
			// are any, otherwise among all of them, then store that single item and set its
			// Primary index to 0. An empty category leaves an empty list and the Primary index
			// untouched.
			car.BodyColors=new List<LorleMex.ColorItem>();
			if(colors.Count>0){
				List<ProfileV0.Market.Item> featuedColors=profile.MarketPlace.GetFeaturedItems(colors);
				
				LorleMex.ColorItem color=null;;
				if(featuedColors.Count>0){
					color=(LorleMex.ColorItem)featuedColors[UnityEngine.Random.Range(0,featuedColors.Count)].Data;
				}else{					
					color=(LorleMex.ColorItem)colors[UnityEngine.Random.Range(0,colors.Count)].Data;
				}
				car.BodyColors.Add(color);
				car.PrimaryColor=0;
			}
			
			
			car.TireColors=new List<LorleMex.TireColorItem>();
			if(tireColors.Count>0){
				List<ProfileV0.Market.Item> featuedTireColors=profile.MarketPlace.GetFeaturedItems(tireColors);
				LorleMex.TireColorItem tireColor=null;;
				if(featuedTireColors.Count>0){
					int item=UnityEngine.Random.Range(0,featuedTireColors.Count);
					tireColor=(LorleMex.TireColorItem)featuedTireColors[item].Data;
				}else{
					int item=UnityEngine.Random.Range(0,tireColors.Count);
					tireColor=(LorleMex.TireColorItem)tireColors[item].Data;
				}
				car.TireColors.Add(tireColor);
				car.PrimaryTireColor=0;
				
			}
			
			
			
			
			car.EngineItems=new List<LorleMex.EngineItem>();
			if(engines.Count>0){
				List<ProfileV0.Market.Item> featuedEngines=profile.MarketPlace.GetFeaturedItems(engines);
				LorleMex.EngineItem engine=null;;
				if(featuedEngines.Count>0){
					engine=(LorleMex.EngineItem)featuedEngines[UnityEngine.Random.Range(0,featuedEngines.Count)].Data;
				}else{
					engine=(LorleMex.EngineItem)engines[UnityEngine.Random.Range(0,engines.Count)].Data;
				}
				car.EngineItems.Add(engine);
				car.PrimaryEngine=0;
				
			}
			
			
			
			car.ExhaustItems=new List<ExhaustItem>();
			if(exhausts.Count>0){
				List<ProfileV0.Market.Item> featuedExhausts=profile.MarketPlace.GetFeaturedItems(exhausts);
				ExhaustItem item=null;;
				if(featuedExhausts.Count>0){
					item=(LorleMex.ExhaustItem)featuedExhausts[UnityEngine.Random.Range(0,featuedExhausts.Count)].Data;
				}else{
					item=(LorleMex.ExhaustItem)exhausts[UnityEngine.Random.Range(0,exhausts.Count)].Data;
				}
				car.ExhaustItems.Add(item);
				car.PrimaryExhaust=0;
				
			}
			
			
			car.BrakeItems=new List<BrakeItem>();
			if(brakes.Count>0){
				List<ProfileV0.Market.Item> featuedBrakes=profile.MarketPlace.GetFeaturedItems(brakes);
				LorleMex.BrakeItem item=null;;
				if(featuedBrakes.Count>0){
					item=(LorleMex.BrakeItem)featuedBrakes[UnityEngine.Random.Range(0,featuedBrakes.Count)].Data;
				}else{
					item=(LorleMex.BrakeItem)brakes[UnityEngine.Random.Range(0,brakes.Count)].Data;
				}
				car.BrakeItems.Add(item);
				car.PrimaryBrake=0;
				
			}
			
			
			car.TransmissionItems=new List<TransmissionItem>();
			if(transmisssions.Count>0){
				List<ProfileV0.Market.Item> featuedTransmission=profile.MarketPlace.GetFeaturedItems(transmisssions);
				LorleMex.TransmissionItem item=null;;
				if(featuedTransmission.Count>0){
					item=(LorleMex.TransmissionItem)featuedTransmission[UnityEngine.Random.Range(0,featuedTransmission.Count)].Data;
				}else{
					item=(LorleMex.TransmissionItem)transmisssions[UnityEngine.Random.Range(0,transmisssions.Count)].Data;
				}
				car.TransmissionItems.Add(item);
				car.PrimaryTransmission=0;
				
			}
			
			
			car.WheelItems=new List<WheelItem>();
			if(wheels.Count>0){
				List<ProfileV0.Market.Item> featuedWheels=profile.MarketPlace.GetFeaturedItems(wheels);
				LorleMex.WheelItem item=null;;
				if(featuedWheels.Count>0){
					item=(LorleMex.WheelItem)featuedWheels[UnityEngine.Random.Range(0,featuedWheels.Count)].Data;
				}else{
					item=(LorleMex.WheelItem)wheels[UnityEngine.Random.Range(0,wheels.Count)].Data;
				}
				car.WheelItems.Add(item);
				car.PrimaryWheel=0;
				
			}
			
			car.NosItems=new List<NosItem>();
			if(noss.Count>0){
				List<ProfileV0.Market.Item> featuedNoss=profile.MarketPlace.GetFeaturedItems(noss);
				LorleMex.NosItem item=null;;
				if(featuedNoss.Count>0){
					item=(LorleMex.NosItem)featuedNoss[UnityEngine.Random.Range(0,featuedNoss.Count)].Data;
				}else{
					item=(LorleMex.NosItem)noss[UnityEngine.Random.Range(0,noss.Count)].Data;
				}
				car.NosItems.Add(item);
				car.PrimaryNos=0;
				
			}
			
			
			car.NeonItems=new List<NeonItem>();
			if(neons.Count>0){
				List<ProfileV0.Market.Item> featuredNeons=profile.MarketPlace.GetFeaturedItems(neons);
				LorleMex.NeonItem item=null;;
				if(featuredNeons.Count>0){
					item=(LorleMex.NeonItem)featuredNeons[UnityEngine.Random.Range(0,featuredNeons.Count)].Data;
				}else{
					item=(LorleMex.NeonItem)neons[UnityEngine.Random.Range(0,neons.Count)].Data;
				}
				car.NeonItems.Add(item);
				car.PrimaryNeon=0;
				
			}
			
			car.NeonColorItems=new List<NeonColorItem>();
			if(neonsColors.Count>0){
				List<ProfileV0.Market.Item> featuredColors=profile.MarketPlace.GetFeaturedItems(neonsColors);
				LorleMex.NeonColorItem item=null;;
				if(featuredColors.Count>0){
					item=(LorleMex.NeonColorItem)featuredColors[UnityEngine.Random.Range(0,featuredColors.Count)].Data;
				}else{
					item=(LorleMex.NeonColorItem)neonsColors[UnityEngine.Random.Range(0,neonsColors.Count)].Data;
				}
				car.NeonColorItems.Add(item);
				car.PrimaryNeonColor=0;
				
			}
			
			car.SmokeItems=new List<SmokeItem>();
			if(smokes.Count>0){
				List<ProfileV0.Market.Item> featuredSmokes=profile.MarketPlace.GetFeaturedItems(smokes);
			
				LorleMex.SmokeItem item=null;;
				if(featuredSmokes.Count>0){
					item=(LorleMex.SmokeItem)featuredSmokes[UnityEngine.Random.Range(0,featuredSmokes.Count)].Data;
				}else{
					item=(LorleMex.SmokeItem)smokes[UnityEngine.Random.Range(0,smokes.Count)].Data;
				}
				car.SmokeItems.Add(item);
				car.PrimarySmoke=0;
			}
			
			return car;
		}
		/// <summary>
		/// Mutates and returns gp itself, since property refers to the same object. The scene and
		/// logic are drawn at random from gp's own arrays, with Elimination replaced by TimeBased.
		/// </summary>
		public static GamePropertyV0 CreateGameProperty(GamePropertyV0 gp){
			CarV0 myCar=CreateCar();
			GamePropertyV0 property=gp;
			ProfileV0 profile=WizardManager.Current.Profile;
			property.profile=profile;
			property.Hood=gp.Hood;
			property.Garage=gp.Garage;
			property.Game=gp.Game;
			property.Performance=0;
			property.Profiles=gp.Profiles;;
			
			property.Scene=gp.Scenes[UnityEngine.Random.Range(0,gp.Scenes.Length)];
			property.Mode=GameMode.DailyEvent;
			property.Logic=property.Logics[UnityEngine.Random.Range(0,property.Logics.Length)];
			if(property.Logic==LorleMex.GameLogic.Elimination){
				property.Logic=LorleMex.GameLogic.TimeBased;
			}
			int rewardCash=property.RewardCash;
			int rewardXP=property.RewardXP;
			//increasef every day
			int day=0;
			for(int i=profile.GameSessionHistory.Count-1;i>=0;i--){
				SessionHistoryItemV0 item=profile.GameSessionHistory[i];
				if(item.gp.Mode!=GameMode.DailyEvent){
					continue;
				}
				TimeSpan ts;
				DateTime itemTime=item.Time;
				// The newest entry counts only when its elapsed time truncates to exactly one
				// whole day, i.e. 24 to under 48 hours ago. Older entries count when their
				// calendar date is exactly one day before the entry after them in the list.
				// Non-daily entries are skipped but still serve as that following entry.
				if(i==profile.GameSessionHistory.Count-1){
					ts=DateTime.UtcNow-itemTime;
					if((int)ts.TotalDays==1){
						day++;
					}else{
						break;
					}
				}else{
					ts=profile.GameSessionHistory[i+1].Time.Date-itemTime.Date;
					if(ts.TotalDays==1){
						day++;
					}else{
						break;
					}
				}
			}
			// Each streak day adds 10% of the base cash, capped at 150% of the base. Base 1000
			// with a 3-day streak gives 1300, while 7 days would give 1700 and is cut to 1500; XP
			// stays at its base value.
			if(day>0){
				rewardCash+=(int)((rewardCash*0.1f)*day);
			}
			int maxrewardCash=(int)(property.RewardCash+property.RewardCash*0.5f);
			if(rewardCash>maxrewardCash){
				rewardCash=maxrewardCash;
			}
			
			property.RewardCash=rewardCash;
			property.RewardXP=rewardXP;
			property.Profiles[0].NickName="Daily Battle";
			property.FuelConsumption=1;
			// The generated car replaces the player's own through OverrideMyCar, with DriverIndex
			// set to -1.
			property.OverrideMyCar=new List<Car>();
			myCar.DriverIndex=-1;
			property.OverrideMyCar.Add((Car)myCar);
			
			DriverItemV0 driver=null;
			// The opponent's driver comes from the player's garage when it has any, otherwise from
			// a copy of the market's Sniper_1 driver. Its CPI is then set from the market entry
			// for its key, which writes onto the garage driver object itself in the first case.
			if(profile.Garage.Drivers.Count>0){
				driver=profile.Garage.Drivers[UnityEngine.Random.Range(0,profile.Garage.Drivers.Count-1)];
			}else{
				driver=((DriverItemV0)profile.MarketPlace.GetItem("Sniper_1").Data).CreateCopy();
			}
			driver.CPI=profile.MarketPlace.GetItem(driver.key).CPI;
			
			
			// The opponent car is a random car from the player's tier. One CareerAIInfo built from
			// that car and the driver replaces any earlier CareerAI list.
			int myLevel=profile.GetLastUnlockedHood()+1;
			
			List<ProfileV0.Market.Item> cars=profile.MarketPlace.GetCarsFromTier(myLevel);
			
			ProfileV0.Market.Item car=cars[UnityEngine.Random.Range(0,cars.Count-1)];
			
			
			CareerAIInfo ai=new CareerAIInfo(){Car=car.Key,Driver=driver.key,CarCPI=car.CPI,DriverCPI=driver.CPI};
			
			property.CareerAI=new List<CareerAIInfo>();
			property.CareerAI.Add(ai);
			
			// Progress restrictions are cleared and the NOS cone count is set to 0 on the returned
			// property.
			property.ProgressRestrictions.Clear();
			property.Nos.NOSNumberOfCones=0;
			return property;
		}
		
	}
}
