/*
 * Read-only lookups over the market's Items list, with no state of their own beyond that list.
 * Each method scans Items in list order. It picks entries by their Category string, or by the
 * runtime type of Data in the color and service helpers. It then casts Data to the matching item
 * class and compares fields such as Car, Prefab, ServiceName or Type. Methods that return one
 * entry take the first match, so the order of Items decides the winner. Every method except the
 * three-argument GetAllItemsByCar overload needs Items to be set before it is called.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace LorleMex
{
	#region Legacy profile

	public partial class ProfileV0
	{
		public partial class Market
		{
		    /// <summary>
		    /// Collects every item of category cat whose Data belongs to car. The category is
		    /// checked before the cast, so each cast assumes Data holds the class paired with that
		    /// category; a mismatch throws InvalidCastException. A cat outside the twelve branches
		    /// below, such as Driver or GarageDecoration, passes the filter but matches no branch,
		    /// so the result is empty.
		    /// </summary>
		    public List<Item> GetAllItemsByCar(string car, string cat)
		    {
		        List<Item> itemsByCar = new List<Item>();

		        for (int i = 0; i < Items.Count; i++)
		        {
		            Item item = Items[i];
		            // This early skip means at most one branch below runs per item, and only for
		            // the requested category.
		            if (item.Category != cat)
		            {
		                continue;
		            }

		            if (item.Category == ProfileV0.Market.Category.Color)
		            {
		                ColorItem data = (ColorItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
                    else if (item.Category == ProfileV0.Market.Category.TireColor)
                    {
                        TireColorItem data = (TireColorItem)Items[i].Data;
                        if (data.Car == car)
                            itemsByCar.Add(Items[i]);
                    }
		            else if (item.Category == ProfileV0.Market.Category.Engine)
		            {
		                EngineItem data = (EngineItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Wheel)
		            {
		                WheelItem data = (WheelItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Service)
		            {
		                ServiceItem data = (ServiceItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Transmission)
		            {
		                TransmissionItem data = (TransmissionItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Exhaust)
		            {
		                ExhaustItem data = (ExhaustItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Brake)
		            {
		                BrakeItem data = (BrakeItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Neon)
		            {
		                NeonItem data = (NeonItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.NeonColor)
		            {
		                NeonColorItem data = (NeonColorItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Smoke)
		            {
		                SmokeItem data = (SmokeItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		            else if (item.Category == ProfileV0.Market.Category.Nos)
		            {
		                NosItem data = (NosItem)Items[i].Data;
		                if (data.Car == car)
		                    itemsByCar.Add(Items[i]);
		            }
		        }

		        return itemsByCar;
		    }

		    /// <summary>
		    /// Returns the first item of category cat for car whose identifying field equals
		    /// prefab, or null when none matches. Despite the parameter name, the compared field
		    /// depends on the category: Key for Color, ColorName for TireColor, ServiceName for
		    /// Service, PaintName for NeonColor, and Prefab for the rest.
		    /// </summary>
		    public Item GetItem(string car, string cat, string prefab)
			{
				for (int i = 0; i < Items.Count; i++)
				{
					Item item = Items[i];
					if (item.Category != cat)
					{
						continue;
					}

					if(item.Category == ProfileV0.Market.Category.Color)
					{
						ColorItem data = (ColorItem)Items[i].Data;
						// Color entries are matched on Key rather than on a Prefab field.
						if(data.Car == car && data.Key == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.TireColor)
					{
						TireColorItem data = (TireColorItem)Items[i].Data;
						if(data.Car == car && data.ColorName == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Engine)
					{
						EngineItem data = (EngineItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Wheel)
					{
						WheelItem data = (WheelItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Service)
					{
						ServiceItem data = (ServiceItem)Items[i].Data;
						if(data.Car == car && data.ServiceName == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Transmission)
					{
						TransmissionItem data = (TransmissionItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Exhaust)
					{
						ExhaustItem data = (ExhaustItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Brake)
					{
						BrakeItem data = (BrakeItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Neon)
					{
						NeonItem data = (NeonItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.NeonColor)
					{
						NeonColorItem data = (NeonColorItem)Items[i].Data;
						// NeonColor is matched on PaintName, so callers pass the paint name as
						// prefab.
						if(data.Car == car && data.PaintName == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Smoke)
					{
						SmokeItem data = (SmokeItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
					else if(item.Category == ProfileV0.Market.Category.Nos)
					{
						NosItem data = (NosItem)Items[i].Data;
						if(data.Car == car && data.Prefab == prefab)
						{
							return Items[i];
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Returns the position in Items of the first Service entry with the same Car and
			/// ServiceName, or -1 if there is none. Races is not compared here, while
			/// GetMarketItemOfService does compare it, so the two can pick different entries when
			/// services differ only by Races.
			/// </summary>
			public int GetIndexOfServiceItem(ServiceItem servItem)
			{
				for(int i = 0; i < Items.Count; i++)
				{
					Item item = Items[i];
					if(item.Category == ProfileV0.Market.Category.Service)
					{
						ServiceItem data = (ServiceItem)item.Data;
						if(data.Car == servItem.Car && data.ServiceName == servItem.ServiceName)
						{
							return i;
						}
					}
				}

				return -1;
			}

	        /// <summary>
	        /// The supplied list is used only when Items is still null; otherwise it is ignored and
	        /// the existing Items are searched. The assignment stores that list in Items, so it
	        /// stays the market's list after the call.
	        /// </summary>
	        public List<Item> GetAllItemsByCar(string car, string cat, List<Item> items)
	        {
	            if (Items == null)
	            {
	                Items = items;
	            }

	            return GetAllItemsByCar(car, cat);
	        }

		    /// <summary>
		    /// Keeps featured items whose Level lies in 1..level. With level 5, items at Level 0, 3
		    /// and 6 give: 0 excluded, 3 kept, 6 excluded. Keys are lower-cased before the
		    /// substring test, so "Police_Car" and "BOSS" are filtered out as well.
		    /// </summary>
		    public List<Item> GetAllFeaturedItemsByLevel(int level)
		    {
		        List<Item> itemsListByLevel = new List<Item>();
                                
                for(int i = 0; i < Items.Count; i++)
                {
                    if(Items[i].Level > 0 && Items[i].Level <= level && Items[i].IsFeatured
						&& !Items[i].Key.ToLower().Contains("police") && !Items[i].Key.ToLower().Contains("boss"))
                    {
                        itemsListByLevel.Add(Items[i]);
                    }
                }

                return itemsListByLevel;
            }

	        /// <summary>
	        /// Returns the DriverItemV0 payload of the first Driver entry with this category and
	        /// level, or null. GetDriverItemOfLevel below uses the same search but returns the
	        /// wrapping Item.
	        /// </summary>
	        public DriverItemV0 GetDriverOfLevel(string category, int lvl)
		    {
				DriverItemV0 driverItem = null;
            
                for(int i = 0; i < Items.Count; i++)
                {
                    if(Items[i].Category == ProfileV0.Market.Category.Driver)
                    {
                        DriverItemV0 d = (DriverItemV0)Items[i].Data;

						if(d.category == category && d.level == lvl)
						{
							driverItem = d;
							break;
						}
                    }
                }

				return driverItem;
			}

            /// <summary>
            /// Same match as GetDriverOfLevel, but yields the market Item itself so callers can
            /// reach its price and other Item fields.
            /// </summary>
            public Item GetDriverItemOfLevel(string category, int lvl)
            {
                Item driverMarketItem = null;

                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Category == ProfileV0.Market.Category.Driver)
                    {
                        DriverItemV0 d = (DriverItemV0)Items[i].Data;

                        if (d.category == category && d.level == lvl)
                        {
                            driverMarketItem = Items[i];
                            break;
                        }
                    }
                }

                return driverMarketItem;
            }

			/// <summary>
			/// Counts Driver entries in the category rather than reading the largest d.level. Three
			/// entries at levels 1, 2 and 3 give 3; entries at levels 1 and 5 give 2.
			/// </summary>
			public int GetDriverMaxLevel(string category)
			{
				int maxLevel = 0;

				for(int i = 0; i < Items.Count; i++)
				{
					if(Items[i].Category == ProfileV0.Market.Category.Driver)
					{
						DriverItemV0 d = (DriverItemV0)Items[i].Data;

						if(d.category == category)
						{
							maxLevel++;
						}
					}
				}

				return maxLevel;
			}

			/// <summary>
			/// Keeps the first Driver entry seen for each category, in list order. Later entries of
			/// the same category are dropped whatever their level. The inner loop rescans the
			/// result for every driver, so the cost grows with drivers times categories.
			/// </summary>
			public List<Item> GetAllUniqueDrivers()
		    {
				List<Item> uniqueDriverItems = new List<Item>();

				for(int i = 0; i < Items.Count; i++)
				{
					if(Items[i].Category == ProfileV0.Market.Category.Driver)
					{
						bool exist = false;
						DriverItemV0 d = (DriverItemV0)Items[i].Data;

						foreach(Item driverItem in uniqueDriverItems)
						{
							DriverItemV0 dd = (DriverItemV0)driverItem.Data;
							if(dd.category == d.category)
							{
								exist = true;
								break;
							}
						}

						if(!exist)
						{
							uniqueDriverItems.Add(Items[i]);
						}
					}
				}

				return uniqueDriverItems;
			}

			/// <summary>
			/// Keeps the first GarageDecoration entry for each distinct Prefab. Null or empty
			/// prefabs are never added. Because of that, they never appear in the result list and
			/// cannot block later entries.
			/// </summary>
			public List<Item> GetAllUniqueGarageUpgrades()
		    {
				List<Item> uniqueGarageUpgrade = new List<Item>();

				for(int i = 0; i < Items.Count; i++)
				{
					if(Items[i].Category == ProfileV0.Market.Category.GarageDecoration)
					{
						bool exist = false;
						GarageDecorItem d = (GarageDecorItem)Items[i].Data;

						foreach(Item item in uniqueGarageUpgrade)
						{
							GarageDecorItem dd = (GarageDecorItem)item.Data;
							if(dd.Prefab == d.Prefab)
							{
								exist = true;
								break;
							}
						}

						// The duplicate check runs first, but an empty prefab is still rejected
						// here even when it is unseen.
						if(!exist && !String.IsNullOrEmpty(d.Prefab))
						{
							uniqueGarageUpgrade.Add(Items[i]);
						}
					}
				}

				return uniqueGarageUpgrade;
			}

		    /// <summary>
		    /// Selects entries by the exact runtime type of Data, not by Category. Subclasses of
		    /// ColorItem are therefore skipped, and a null Data throws NullReferenceException on
		    /// GetType.
		    /// </summary>
		    public List<Item> GetAllColorsByCar(string car)
		    {
		        List<Item> colorsByCar = new List<Item>();

		        for (int i = 0; i < Items.Count; i++)
		        {
					var t=Items[i].Data.GetType();
		            if (t!= typeof(ColorItem)) 
                        continue;
                    ColorItem item = (ColorItem)Items[i].Data;
                    if (item.Car == car)
                        colorsByCar.Add(Items[i]);            
		        }

		        return colorsByCar;
		    }

		    /// <summary>
		    /// Same exact-type filter as GetAllColorsByCar, applied to ServiceItem and the car
		    /// field.
		    /// </summary>
		    public List<Item> GetAllServiceByCar(string car)
			{
				List<Item> servicesByCar = new List<Item>();
				
				for (int i = 0; i < Items.Count; i++)
			    {
					var t=Items[i].Data.GetType();
					if(t!=typeof(ServiceItem))
							continue;
		            ServiceItem item = (ServiceItem)Items[i].Data;
					if(item.Car == car)
						servicesByCar.Add(Items[i]);
		        }
				
				return servicesByCar;
			}

			/// <summary>
			/// Gathers the distinct Type values of this car's Service entries, in first-seen order.
			/// For entries typed "A", "B", "A" the result is ["A", "B"]. List.Contains keeps the
			/// duplicate check linear per entry.
			/// </summary>
			public List<string> GetServiceCategories(string serviceCar)
			{
				List<string> categories = new List<string>();
				
				for(int i = 0; i < Items.Count; i++)
				{
					if(Items[i].Category == ProfileV0.Market.Category.Service)
					{
						ServiceItem si = (ServiceItem)Items[i].Data;
						
						if(si.Car == serviceCar && !categories.Contains(si.Type))
						{
							categories.Add(si.Type);
						}
					}
				}
				
				return categories;
			}

			/// <summary>
			/// Returns every Service entry for the car whose Type equals serviceType, typically one
			/// of the values from GetServiceCategories. An unknown car or type yields an empty
			/// list.
			/// </summary>
			public List<Item> GetAllService(string serviceCar, string serviceType)
			{
				List<Item> serviceItemsCar = new List<Item>();

				for(int i = 0; i < Items.Count; i++)
				{
					if(Items[i].Category == ProfileV0.Market.Category.Service)
					{
						ServiceItem si = (ServiceItem)Items[i].Data;

						if(si.Car == serviceCar && si.Type == serviceType)
						{
							serviceItemsCar.Add(Items[i]);
						}
					}
				}

				return serviceItemsCar;
			}

			/// <summary>
			/// Finds the market entry backing sItem by Car, ServiceName and Races, returning the
			/// first match or null. It uses foreach, so Items must not be changed while this runs,
			/// or the enumerator throws.
			/// </summary>
			public Item GetMarketItemOfService(ServiceItem sItem)
			{
				Item mItem = null;

				foreach(Item item in Items)
				{
					if(item.Category == ProfileV0.Market.Category.Service)
					{
						ServiceItem si = (ServiceItem)item.Data;

						if(si.Car == sItem.Car && si.ServiceName == sItem.ServiceName && si.Races == sItem.Races)
						{
							mItem = item;
							break;
						}
					}
				}

				return mItem;
			}
		}
	}
#endregion
}
