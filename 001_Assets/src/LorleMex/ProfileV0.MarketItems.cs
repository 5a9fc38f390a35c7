/*
 * Builds an in-memory shop catalogue from a SQLite market database and defines the small data
 * classes the profile keeps alongside it. CreateFromDB opens the file, runs the key statement,
 * then reads one blob each from the events and achievements tables, and then reads every market
 * row into an Item. Each Item gets a category-specific Data object chosen by its Category string.
 * Two passes run after the rows are read: one prices bundles from the cars they list, and one
 * gives each car of level 1 or lower a single-entry list of its default parts. Item's Buy, Sell
 * and Sellable pass their work by reflection to static methods on a type named after the item's
 * category.
 */
namespace LorleMex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Globalization;
    using UnityEngine;

	public partial class ProfileV0
	{
		#region Classes

		public partial class Market
		{
			/// <summary>
			/// String tags matched by value against the database's category column. With "V0"
			/// appended for Driver, they also name the type that Item's reflection calls look up.
			/// The fields are static but not readonly, so assigning one changes every comparison
			/// that uses it.
			/// </summary>
			public class Category
			{
				public static string GiftingCar = "GiftingCarItem";
				public static string Car = "CarItem";
				public static string Driver = "DriverItem";
				public static string Wheel = "WheelItem";
				public static string Color = "ColorItem";
				public static string TireColor = "TireColorItem";
				public static string Exhaust = "ExhaustItem";
				public static string Brake = "BrakeItem";
				public static string Engine = "EngineItem";
				public static string Service = "ServiceItem";
				public static string Transmission = "TransmissionItem";
				public static string Neon = "NeonItem";
				public static string NeonColor = "NeonColorItem";
				public static string Nos = "NosItem";
				public static string Suspension = "SuspensionItem";
				public static string Smoke = "SmokeItem";
				public static string Shield = "ShieldItem";
				public static string Garage = "GarageItem";
				public static string GarageDecoration = "GarageDecorItem";
				public static string Trophy = "TrophyItem";
				public static string Bundle = "BundleItem";
				public static string Featured = "Featured";
			}

			/// <summary>
			/// Only Data carries a ProtoMember tag, so a protobuf round trip through this class
			/// carries that member alone and leaves the other fields at their defaults.
			/// </summary>
			[ProtoBuf.ProtoContract]
			public sealed class Item
			{
				public string Category;
				public string Key;
				public string Name;
				public string Desc;
				public string Icon;
				public string Icon_p;
				public string LockImage;
				public string HelpText;
				[ProtoBuf.ProtoMember(1)]
				public MarketItem Data;
				public int GoldForDelivery = 0;
				public double XP;
				/// <summary>
				/// One backing value shared by Price, SellPrice and MarketPrice; setting any of the
				/// three overwrites the others.
				/// </summary>
				private double _price;
				public double Price
				{
					// A positive Gold takes precedence over the stored cash price: with Gold 50
					// and a cash price of 1000 this returns 50. With Gold 0 or below it returns
					// the cash price.
					get
					{
						if (Gold > 0)
						{
							return Gold;
						}
						
						return _price;
					}
					set
					{
						_price = value;
					}
				}
				public double Gold = 0.0;
				public double WaitingTime = 0.0;
				public double Discount;
				public int Level;
				public int DealTime;

				public double CPI;
				public bool Visible = true;
				public bool IsFeatured;
				public bool IsDefault;
				
				/// <summary>
				/// MemberwiseClone makes a shallow copy, so the copy and the original share the
				/// same Data object and reference fields.
				/// </summary>
				public Item CreateCopy()
				{
                    return (Item) this.MemberwiseClone();
				}

				public double DiscountedPrice
				{
					// Applies Discount as a percentage to whichever price applies. Gold 50 with
					// Discount 20 gives 50 - 50*0.2 = 40. With no gold, a cash price of 1000 at
					// Discount 20 gives 800.
					get {
						if (Gold > 0)
                        {
                            return Gold - Gold * (Discount / 100.0);
                        }

					    return Price - Price * (Discount / 100.0); 
					}
				}

				public double SellPrice
				{
					// Unlike Price, this returns the cash value even when Gold is positive.
					get
					{
						return _price;
					}
					set
					{
						_price = value;
					}
				}


				public double MarketPrice
				{
					// Reads back half of what is stored while the setter stores the full value, so
					// setting 100 and then reading gives 50.
					get { return _price / 2.0; }
					set { _price = value; }
				}

				/// <summary>
				/// Resolves "LorleMex." plus the category through the item's own assembly; Driver
				/// becomes "LorleMex.DriverItemV0". If the type or its non-public static Sellable
				/// method is missing, the result is false. The method must take (Item, ProfileV0)
				/// and return bool, or Invoke or the cast throws.
				/// </summary>
				public bool Sellable(ProfileV0 profile)
				{
					var cat = this.Category;
					if (cat == Market.Category.Driver)
						cat += "V0";
					var ty = this.GetType().Assembly.GetType("LorleMex." + cat);
					if (ty == null)
					{
						return false;
					}
					// GetMethod throws AmbiguousMatchException if the target type has more than
					// one static method with this name.
					var me = ty.GetMethod("Sellable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
					if (me != null)
					{
						// The method is static, so reflection ignores the first Invoke argument.
						return (bool)me.Invoke(me, new object[] { this, profile });
					}
					return false;
				}

				/// <summary>
				/// Uses the same category-to-type lookup as Sellable, but accepts public or
				/// non-public static Sell methods. It silently does nothing when the type or method
				/// is absent.
				/// </summary>
				public void Sell(ProfileV0 profile, DateTime buyTime, bool buyFromGold)
				{
					var cat = this.Category;
					if (cat == Market.Category.Driver)
						cat += "V0";
					var ty = this.GetType().Assembly.GetType("LorleMex." + cat);
					if (ty == null)
					{
						return;
					}
					// Unlike Sellable and Buy, this binding includes public methods.
					var me = ty.GetMethod("Sell", (System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic));
					if (me != null)
					{
						me.Invoke(me, new object[] { this, profile, buyTime, buyFromGold });
					}
				}
				/// <summary>
				/// Same lookup again, but only a non-public static Buy method with parameters
				/// (Item, ProfileV0, DateTime) is called; a public Buy is not found.
				/// </summary>
				public void Buy(ProfileV0 profile, DateTime buyTime)
				{
					var cat = this.Category;
					if (cat == Market.Category.Driver)
						cat += "V0";
					var ty = this.GetType().Assembly.GetType("LorleMex." + cat);
					if (ty == null)
					{
						return;
					}
					var me = ty.GetMethod("Buy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
					if (me != null)
					{
						me.Invoke(me, new object[] { this, profile, buyTime});
					}
				}
			}

			/// <summary>
			/// Builds a Market with the given ID from the SQLite file at path. Failures in the
			/// events and achievements reads are logged and leave those sheets unset. A market row
			/// that fails to parse is dropped without a log. The returned Market holds no open
			/// database handle, since db is closed before the default-parts pass.
			/// </summary>
			public static Market CreateFromDB(string path, int id)
			{
				Market m = new Market();
				m.ID = id;
				m.Items = new List<Item>();
				m.cachedItems = new Dictionary<string, Item>();

				SQLiteDBX db = new SQLiteDBX();
				db.Open(path);
				SQLiteQueryX q = null;



				// This statement is stepped once and released before any table is read, so every
				// later query runs after it on the same connection.
				q = new SQLiteQueryX(db, V0_MarketDB.PRAGMAKEY);
				q.Step();
				q.Release();
				q = null;


				try
				{

					q = null;
					q = new SQLiteQueryX(db, "SELECT data FROM events");
					// Only the first row of events is read; any further rows are ignored.
					if (q.Step())
					{
						try
						{

							var blob = q.GetBlob("data");


							if (blob != null)
							{
								using (var stream = new MemoryStream(blob))
								{
									Areas eventsObject =  TelvabexSerializer.deserialize<Areas>(stream);
									m.EventsSheet = eventsObject;
								}
							}
						}
						catch (Exception e)
						{
							// A blob that fails to deserialize is logged and EventsSheet stays
							// unset, but the query is still released below.
							Debug.LogException(e);
						}
					}

					q.Release();
				}
				catch (Exception e)
				{
					// Reached if creating or stepping the query throws; q is null when the
					// constructor itself failed, so the check avoids a second exception.
					if (q != null)
					{
						q.Release();
					}
					Debug.LogException(e);

				}



				try
				{

					q = null;
					q = new SQLiteQueryX(db, "SELECT data FROM achievements");
					// As with events, only the first achievements row is used.
					if (q.Step())
					{
						try
						{

							var blob = q.GetBlob("data");


							if (blob != null)
							{
								using (var stream = new MemoryStream(blob))
								{
									List<Achievement> achieveList = TelvabexSerializer.deserialize<List<Achievement>>(stream);
									// The deserialized list is cast to Achievements.
									m.AchievementSheet = (Achievements) achieveList;
								}
							}
						}
						catch (Exception e)
						{
							Debug.LogException(e);
						}
					}

					q.Release();
				}
				catch (Exception e)
				{
					if (q != null)
					{
						q.Release();
					}
					Debug.LogException(e);

				}
				// Seconds since startup, used only for the load-time log line after the loop.
				float start = Time.realtimeSinceStartup;
				try
				{
					q = new SQLiteQueryX(db, "SELECT * FROM market");
					while (q.Step())
					{
						Item marketItem = new Item();
						// The catch after this block is empty, so any parse error (an empty level,
						// a non-numeric cash, a short color string) skips the row without a log.
						try
						{
							marketItem.Category = q.GetString("category");
							marketItem.Key = q.GetString("key");

							marketItem.Name = q.GetString("name");
							marketItem.Desc = q.GetString("description");
							// level and gold_for_delivery go through int.Parse with the current
							// culture, so "3.0" or an empty value throws and drops the row.
							marketItem.Level = int.Parse(q.GetString("level"));
							marketItem.XP = double.Parse(q.GetString("xp"), CultureInfo.InvariantCulture);
							// Stores the cash column through the Price setter. Because Gold is
							// assigned on the next line, later reads of Price return the gold
							// value whenever it is positive.
							marketItem.Price = double.Parse(q.GetString("cash"), CultureInfo.InvariantCulture);
							marketItem.Gold = double.Parse(q.GetString("gold"), CultureInfo.InvariantCulture);
							marketItem.GoldForDelivery = int.Parse(q.GetString("gold_for_delivery"));
							marketItem.HelpText = q.GetString("help");
							marketItem.WaitingTime = double.Parse(q.GetString("waiting_time"), CultureInfo.InvariantCulture);
							marketItem.Discount = double.Parse(q.GetString("discount"), CultureInfo.InvariantCulture);
							// Unlike most numeric columns, an empty cpi is allowed and becomes 0.
							if (!String.IsNullOrEmpty(q.GetString("cpi")))
							{
								marketItem.CPI = double.Parse(q.GetString("cpi"), CultureInfo.InvariantCulture);
							}
							else
							{
								marketItem.CPI = 0;
							}
							// Only "no" in any letter case counts as false; an empty string or any
							// other text makes the flag true.
							marketItem.IsFeatured = q.GetString("featured").ToLower()== "no"?false: true;
							marketItem.IsDefault = q.GetString ("purchased").ToLower () == "no" ? false : true;
							marketItem.Icon = marketItem.Key;
							marketItem.Icon_p = marketItem.Key + "_p";
							marketItem.LockImage = "lock.png";
							marketItem.WaitingTime = double.Parse(q.GetString("waiting_time"), CultureInfo.InvariantCulture);
							// Empty gives -1. A value containing an underscore uses the part after
							// the first one, so "deal_15" gives 15. Otherwise the whole value is
							// parsed, so "30" gives 30.
							string deal = q.GetString("deal_time");
							if (string.IsNullOrEmpty(deal))
							{
								marketItem.DealTime = -1;
							}
							else
							{
								string[] splitDeal = deal.Split('_');
								if(splitDeal.Length > 1)
								{
									int discount = Int32.Parse(splitDeal[1]);
									marketItem.DealTime = discount;
								}
								else
								{
									marketItem.DealTime = int.Parse(deal);
								}

							}



							if (marketItem.Category == Category.Car)
							{
								// Each branch below builds the Data object for one category. A
								// category with no branch, such as Featured, keeps Data null but
								// is still added to the lists.
								CarV0 car = new CarV0();
								car.ReadableName = marketItem.Name;
								car.Key = marketItem.Key;
								car.HoodNumber = int.Parse(q.GetString("hood"));
								car.GarageNumber = int.Parse(q.GetString("garage"));
								car.EventNumber = int.Parse(q.GetString("event"));
								car.Model = q.GetString("model");
								car.BodyMeshName = q.GetString("body_mesh_name");
								car.BodyMaterial = q.GetString("body_material");
								// Empty gives false, as does "no" in any case; any other non-empty
								// text gives true.
								if(!String.IsNullOrEmpty(q.GetString("buy_from_inapp")))
								{
                                    car.BuyFromInApp = q.GetString("buy_from_inapp").ToLower() == "no" ? false : true;
								}
								else
								{
									car.BuyFromInApp = false;
								}
								if(!String.IsNullOrEmpty(q.GetString("default_color_key")))
								{
									car.DefaultColorKey = q.GetString("default_color_key");
								}
								else
								{
									// An empty default_color_key falls back to "Red".
									car.DefaultColorKey = "Red";
								}
								// HasField lets databases without these columns load; a missing
								// column or an empty value gives 0.
								if(q.HasField("top_speed") && !String.IsNullOrEmpty(q.GetString("top_speed")))
								{
									car.TopSpeed = float.Parse(q.GetString("top_speed"), CultureInfo.InvariantCulture);
								}
								else
								{
									car.TopSpeed = 0;
								}
                                if (q.HasField("acceleration") && !String.IsNullOrEmpty(q.GetString("acceleration")))
								{
									car.Acceleration = float.Parse(q.GetString("acceleration"), CultureInfo.InvariantCulture);
								}
								else
								{
									car.Acceleration = 0;
								}
								
								marketItem.Data = car;

							}
								else if (marketItem.Category.CompareTo(Category.Color) == 0)
							{
								ColorItem color = new ColorItem();
								color.Key = marketItem.Key;
								color.Category = q.GetString("type");
								color.Car = q.GetString("car");
								marketItem.Data = color;
							}
							else if (marketItem.Category.CompareTo(Category.TireColor) == 0)
							{
								TireColorItem tireColor = new TireColorItem();
								tireColor.Key = marketItem.Key;
								tireColor.PaintName = q.GetString("texture");
								tireColor.Car = q.GetString("car");
								tireColor.ColorName = q.GetString("color_name");
								// The tire color value is fixed at black here; only the texture
								// and color name come from the row.
								tireColor.ColorValue = new MyColor() { r = 0, g = 0, b = 0};
								marketItem.Data = tireColor;
							}
							else if (marketItem.Category.CompareTo(Category.Bundle) == 0)
							{
								BundleItem bundleItem = new BundleItem();
								bundleItem.Cars = new List<string>();
								bundleItem.Drivers = new List<string>();
								// Empty entries are skipped, so "a,,b," yields cars a and b. The
								// bundle's price and waiting time are filled in after all rows are
								// read.
								string[] cars = q.GetString("bundle_cars").Split(',');
								string[] drivers = q.GetString("bundle_drivers").Split(',');
								for(int i = 0; i < cars.Length; ++i)
								{
									if(!String.IsNullOrEmpty(cars[i]))
									{
										bundleItem.Cars.Add(cars[i]);
									}
								}
								for (int i = 0; i < drivers.Length; ++i)
								{
									if (!String.IsNullOrEmpty(drivers[i]))
									{
										bundleItem.Drivers.Add(drivers[i]);
									}
								}
								marketItem.Data = bundleItem;
							}
							else if (marketItem.Category == Category.Engine)
							{
								EngineItem enginePart = new EngineItem();
								enginePart.Prefab = q.GetString("prefab");
								enginePart.Car = q.GetString("car");
								enginePart.GuiValue = double.Parse(q.GetString("gui_value"), CultureInfo.InvariantCulture);
								enginePart.MotorMax = double.Parse(q.GetString("motor_max"), CultureInfo.InvariantCulture);
								enginePart.MotorPerformance = double.Parse(q.GetString("motor_performance"), CultureInfo.InvariantCulture);
								marketItem.Data = enginePart;
							}
							else if (marketItem.Category == Category.Brake)
							{
								BrakeItem brakePart = new BrakeItem();
								brakePart.Prefab = q.GetString("prefab");
								brakePart.Car = q.GetString("car");																										
								marketItem.Data = brakePart;
							}
							else if (marketItem.Category == Category.Wheel)
							{
								WheelItem wheel = new WheelItem();
								wheel.Prefab = q.GetString("prefab");
								wheel.Car = q.GetString("car");
								wheel.GuiValue = double.Parse(q.GetString("gui_value"), CultureInfo.InvariantCulture);
								wheel.Grip = double.Parse(q.GetString("grip"), CultureInfo.InvariantCulture);
								wheel.Drift = double.Parse(q.GetString("drift"), CultureInfo.InvariantCulture);
								wheel.Lowering = double.Parse(q.GetString("lowering"), CultureInfo.InvariantCulture);
								wheel.Spacing = double.Parse(q.GetString("spacing"), CultureInfo.InvariantCulture);
								marketItem.Data = wheel;
							}
							else if (marketItem.Category == Category.Transmission)
							{
								TransmissionItem transmission = new TransmissionItem();
								transmission.Prefab = q.GetString("prefab");
								transmission.Car = q.GetString("car");
								transmission.GuiValue = double.Parse(q.GetString("gui_value"), CultureInfo.InvariantCulture);
								marketItem.Data = transmission;
							}
							else if (marketItem.Category == Category.Exhaust)
							{
								ExhaustItem exhaust = new ExhaustItem();
								exhaust.Prefab = q.GetString("prefab");
								exhaust.Car = q.GetString("car");
								exhaust.GuiValue = double.Parse(q.GetString("gui_value"), CultureInfo.InvariantCulture);
								marketItem.Data = exhaust;
							}
							else if (marketItem.Category == Category.Neon)
							{
								NeonItem neon = new NeonItem();
								neon.Prefab = q.GetString("prefab");
								neon.Car = q.GetString("car");
								marketItem.Data = neon;
							}
							else if (marketItem.Category == Category.NeonColor)
							{
								NeonColorItem neonColor = new NeonColorItem();
								neonColor.Key = marketItem.Key;
								neonColor.PaintName = q.GetString("texture");
								neonColor.Car = q.GetString("car");
								string[] splitText = q.GetString("color").Split('-');	// R-G-B
								// Expects three dash-separated numbers, so "255-128-0" gives r
								// 255, g 128, b 0. Fewer than three parts throws and the row is
								// dropped.
								neonColor.ColorValue = new MyColor() { r = double.Parse(splitText[0], CultureInfo.InvariantCulture), g = double.Parse(splitText[1], CultureInfo.InvariantCulture), b = double.Parse(splitText[2], CultureInfo.InvariantCulture) };
								marketItem.Data = neonColor;
							}
							else if (marketItem.Category == Category.Service)
							{
								ServiceItem service = new ServiceItem();
								service.Races = int.Parse(q.GetString("race"));
								service.Car = q.GetString("car");
								service.Type = q.GetString("type");
								service.ServiceName = marketItem.Name;
								// Price already reflects gold here, so a positive gold becomes the
								// cost. The casts truncate, so 12.9 becomes 12.
								service.serviceCost = (int)marketItem.Price;
								service.serviceTime = (int)marketItem.WaitingTime;
								marketItem.Data = service;
							}
							else if (marketItem.Category == Category.Driver)
							{
								DriverItemV0 driver = new DriverItemV0();
								driver.key = marketItem.Key;
								// The same level column is read again, this time as a double.
								driver.level = double.Parse(q.GetString("level"), CultureInfo.InvariantCulture);
								driver.category = q.GetString("prefab");
								driver.CPI = marketItem.CPI;
								driver.Car = q.GetString("car");
								// bool.Parse accepts only "true" or "false" (any case); values
								// like "yes" or "1" throw and drop the row.
								driver.isAI = bool.Parse(q.GetString("is_ai"));
								driver.accuracy = double.Parse(q.GetString("accuracy"), CultureInfo.InvariantCulture);
								driver.distance = double.Parse(q.GetString("distance"), CultureInfo.InvariantCulture);
								driver.attack = double.Parse(q.GetString("attack"), CultureInfo.InvariantCulture);
								driver.AISpeed = double.Parse(q.GetString("ai_speed"), CultureInfo.InvariantCulture);
								driver.TeamMateChance = double.Parse(q.GetString("team_chance"), CultureInfo.InvariantCulture);
								marketItem.Data = driver;
							}
							else if (marketItem.Category == Category.Garage)
							{
								GarageItem garag = new GarageItem();
								garag.Prefab = q.GetString("prefab");
								marketItem.Data = garag;
							}
							else if (marketItem.Category == Category.GarageDecoration)
							{
								GarageDecorItem gar = new GarageDecorItem();
								gar.Prefab = q.GetString("prefab");
								gar.Level = marketItem.Level;
								gar.Key = marketItem.Key;
								marketItem.Data = gar;
							}
							else if (marketItem.Category == Category.Trophy)
							{
								TrophyItem tro = new TrophyItem();
								tro.Prefab = q.GetString("prefab");
								marketItem.Data = tro;
							}
							else if (marketItem.Category == Category.Shield)
							{
								ShieldItem sh = new ShieldItem();
								// The column is in days and is stored as hours, so "1.5" gives 36.
								sh.ShieldHours = 24 * double.Parse (q.GetString("shield_protection"), CultureInfo.InvariantCulture);
								sh.CoolDown = int.Parse(q.GetString("cool_down"));
								marketItem.Data = sh;
							}
							else if (marketItem.Category == Category.Nos)
							{
								NosItem nos = new NosItem();
								nos.Prefab = q.GetString("prefab");
								nos.Car = q.GetString("car");
								nos.GuiValue = double.Parse(q.GetString("gui_value"), CultureInfo.InvariantCulture);
								nos.AirDrag = double.Parse(q.GetString("air_drag"), CultureInfo.InvariantCulture);
								marketItem.Data = nos;
							}
							else if (marketItem.Category == Category.Smoke)
							{
								SmokeItem smoke = new SmokeItem();
								smoke.Key = marketItem.Key;
								smoke.Prefab = q.GetString("prefab");
								smoke.Car = q.GetString("car");
								string[] splitText = q.GetString("color").Split('-');	// R-G-B
								smoke.ColorValue = new MyColor() { r = double.Parse(splitText[0], CultureInfo.InvariantCulture), g = double.Parse(splitText[1], CultureInfo.InvariantCulture), b = double.Parse(splitText[2], CultureInfo.InvariantCulture) };
								marketItem.Data = smoke;
							}
							
							m.Items.Add(marketItem);
							// Items is filled before the dictionary. On a duplicate key, the
							// dictionary Add throws after the list already holds the row, and the
							// empty catch moves on. The list then keeps both rows while the cache
							// keeps the first.
							m.cachedItems.Add(marketItem.Key, marketItem);
						}
						catch (Exception)
						{
						}
					}

					// Runs after every row is loaded, so a bundle can list cars whose rows come
					// later in the table.
					List<Item> bundleItems = m.GetAllItemsByCategory(Category.Bundle);
					foreach (Item bundleItem in bundleItems)
					{
						double totalPrice = 0;
						double totalWaitingTime = 0;
						BundleItem bundle = (BundleItem)bundleItem.Data;
						foreach (string carKey in bundle.Cars)
						{
							// Keys that were not loaded give null and add nothing. Each car
							// contributes its Price, which is its gold when the car has a positive
							// gold value.
							Item car = m.GetItem(carKey);
							if (car != null)
							{
								totalPrice += car.Price;
								totalWaitingTime += car.WaitingTime;
							}
						}
						// This overwrites the cash value read from the bundle's own row. If the
						// bundle has a positive Gold, its Price still returns that gold.
						bundleItem.Price = totalPrice;
						bundleItem.WaitingTime = totalWaitingTime;
					}
					q.Release();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				// Logs elapsed seconds for the events, achievements and market reads since start
				// was taken after the first two.
				Debug.Log("loading Time market from text " + (Time.realtimeSinceStartup - start));



				db.Close();


				#region Apply Default Car's Content parts
				// Works only on the loaded Items, after the database is closed. Only cars with
				// Level 1 or lower are given default parts; other cars keep whatever lists CarV0
				// starts with.
				foreach (Item marketItem in m.Items)
				{
					if (marketItem.Category != Category.Car)
					{
						continue;
					}
					else if(marketItem.Level > 1)
					{
						continue;
					}
					CarV0 V0_car = (CarV0)marketItem.Data;
					// Body, tire, neon and smoke colors are gathered across all cars, while
					// mechanical parts are filtered to this car's Model.
					List<Item> defaultColor = m.GetAllItemsByCategory(Category.Color, m.Items);
					List<Item> defaultTireColor = m.GetAllItemsByCategory(Category.TireColor, m.Items);
					List<Item> defaultWheel = m.GetAllItemsByCar(V0_car.Model, Category.Wheel, m.Items);
					List<Item> defaultEngine = m.GetAllItemsByCar(V0_car.Model, Category.Engine, m.Items);
					List<Item> defaultBrake = m.GetAllItemsByCar(V0_car.Model, Category.Brake, m.Items);
					List<Item> defaultTransmission = m.GetAllItemsByCar(V0_car.Model, Category.Transmission, m.Items);
					List<Item> defaultExhaust = m.GetAllItemsByCar(V0_car.Model, Category.Exhaust, m.Items);
					List<Item> defaultNeon = m.GetAllItemsByCar(V0_car.Model, Category.Neon, m.Items);
					List<Item> defaultNeonColor = m.GetAllItemsByCategory(Category.NeonColor, m.Items);
					List<Item> defaultService = m.GetAllItemsByCar(V0_car.Model, Category.Service, m.Items);
					List<Item> defaultNos = m.GetAllItemsByCar(V0_car.Model, Category.Nos, m.Items);
					List<Item> defaultSmoke = m.GetAllItemsByCategory(Category.Smoke, m.Items);

					string bodyColorKey = string.Empty;
					string tireColorKey = string.Empty;
					string neonColorKey = string.Empty;
					string smokeColorKey = string.Empty;
					string bodyCategory = string.Empty;
					string bodyCar = string.Empty;
					string tireMaterial = string.Empty;
					string tireColor = string.Empty;
					string neonColor = string.Empty;
					MyColor neonColorValue = new MyColor();
					
					
					
					// Each of these loops keeps overwriting its result, so when several items are
					// marked default, the last one in list order wins. If none is marked default,
					// the empty string or freshly constructed item stays.
					foreach (Item item in defaultColor)
					{
						
						if (item.IsDefault)
						{
							var colorEntry = (ColorItem)item.Data;
							bodyCategory = colorEntry.Category;
							bodyCar = colorEntry.Car;
							bodyColorKey = colorEntry.Key;
						}
					}
					
					foreach (Item item in defaultTireColor)
					{
						if (item.IsDefault)
						{
							var colorEntry = (TireColorItem)item.Data;
							tireMaterial = colorEntry.PaintName;
							tireColor = colorEntry.ColorName;
							tireColorKey = colorEntry.Key;
						}
					}
					
					EngineItem engine = new EngineItem();
					foreach (Item item in defaultEngine)
					{
						if (item.IsDefault)
						{
							engine = (EngineItem)item.Data;
						}
					}
					
					WheelItem wheel = new WheelItem();
					foreach (Item item in defaultWheel)
					{
						if (item.IsDefault)
						{
							wheel = (WheelItem)item.Data;
						}
					}
					
					BrakeItem brake = new BrakeItem();
					foreach (Item item in defaultBrake)
					{
						if (item.IsDefault)
						{
							brake = (BrakeItem)item.Data;
						}
					}
					
					TransmissionItem transmission = new TransmissionItem();
					foreach (Item item in defaultTransmission)
					{
						if (item.IsDefault)
						{
							transmission = (TransmissionItem)item.Data;
						}
					}
					
					ExhaustItem exhaust = new ExhaustItem();
					foreach (Item item in defaultExhaust)
					{
						if (item.IsDefault)
						{
							exhaust = (ExhaustItem)item.Data;
						}
					}
					
					NosItem nos = new NosItem();
					foreach (Item item in defaultNos)
					{
						if (item.IsDefault)
						{
							nos = (NosItem)item.Data;
						}
					}
					
					NeonItem neonCar = new NeonItem();
					foreach (Item item in defaultNeon)
					{
						if (item.IsDefault)
						{
							neonCar = (NeonItem)item.Data;
						}
					}
					
					foreach (Item item in defaultNeonColor)
					{
						if (item.IsDefault)
						{
							var neon = (NeonColorItem)item.Data;
							neonColor = neon.PaintName;
							neonColorValue = neon.ColorValue;
							neonColorKey = neon.Key;
						}
					}
					
					foreach (Item item in defaultService)
					{
						if (item.IsDefault)
						{
						}
					}
					
					SmokeItem smoke = new SmokeItem();
					foreach (Item item in defaultSmoke)
					{
						if (item.IsDefault)
						{
							smoke = (SmokeItem)item.Data;
							smokeColorKey = smoke.Key;
						}
					}
					
					
					// Each part list is replaced by a single new entry. Its fields are copied from
					// the chosen default, so later edits to the car's entry do not touch the
					// market's own item.
					V0_car.BodyColors = new List<ColorItem>();
					ColorItem colorIt = new ColorItem();
					colorIt.Car = bodyCar;
					colorIt.Key = bodyColorKey;
					colorIt.Category = bodyCategory;
					V0_car.BodyColors.Add(colorIt);
					
					V0_car.TireColors = new List<TireColorItem>();
					TireColorItem tireColorIt = new TireColorItem();
					tireColorIt.Key = tireColorKey;
					// The tire color entry takes the car's Model as its Car, while the body color
					// above keeps the color entry's own Car.
					tireColorIt.Car = V0_car.Model;
					tireColorIt.PaintName = tireMaterial;
					tireColorIt.ColorValue = new MyColor() { r = 0, g = 0, b = 0};
					tireColorIt.ColorName = tireColor;
					V0_car.TireColors.Add(tireColorIt);
					
					V0_car.EngineItems = new List<EngineItem>();
					EngineItem engineIt = new EngineItem();
					engineIt.Car = engine.Car;
					engineIt.Prefab = engine.Prefab;
					engineIt.GuiValue = engine.GuiValue;
					engineIt.MotorMax = engine.MotorMax;
					engineIt.MotorPerformance = engine.MotorPerformance;
					V0_car.EngineItems.Add(engineIt);
					
					V0_car.WheelItems = new List<WheelItem>();
					WheelItem wheelIt = new WheelItem();
					wheelIt.Car = wheel.Car;
					wheelIt.Prefab = wheel.Prefab;
					wheelIt.GuiValue = wheel.GuiValue;
					wheelIt.Lowering = wheel.Lowering;
					wheelIt.Spacing = wheel.Spacing;
					wheelIt.Grip = wheel.Grip;
					wheelIt.Drift = wheel.Drift;
					V0_car.WheelItems.Add(wheelIt);
					
					V0_car.BrakeItems = new List<BrakeItem>();
					BrakeItem brakeIt = new BrakeItem();
					brakeIt.Car = brake.Car;
					brakeIt.Prefab = brake.Prefab;
					brakeIt.GuiValue = brake.GuiValue;
					brakeIt.BrakeMax = brake.BrakeMax;
					V0_car.BrakeItems.Add(brakeIt);
					
					V0_car.TransmissionItems = new List<TransmissionItem>();
					TransmissionItem transmissionIt = new TransmissionItem();
					transmissionIt.Car = transmission.Car;
					transmissionIt.Prefab = transmission.Prefab;
					transmissionIt.GuiValue = transmission.GuiValue;
					transmissionIt.AirDrag = transmission.AirDrag;
					V0_car.TransmissionItems.Add(transmissionIt);
					
					V0_car.ExhaustItems = new List<ExhaustItem>();
					ExhaustItem exhaustIt = new ExhaustItem();
					exhaustIt.Car = exhaust.Car;
					exhaustIt.Prefab = exhaust.Prefab;
					exhaustIt.AirDrag = exhaust.AirDrag;
					exhaustIt.Sound = exhaust.Sound;
					V0_car.ExhaustItems.Add(exhaustIt);
					
					V0_car.NosItems = new List<NosItem>();
					NosItem nosIt = new NosItem();
					nosIt.Car = nos.Car;
					nosIt.Prefab = nos.Prefab;
					nosIt.GuiValue = nos.GuiValue;
					nosIt.AirDrag = nos.AirDrag;
					nosIt.Sound = nos.Sound;
					V0_car.NosItems.Add(nosIt);
					
					V0_car.NeonItems = new List<NeonItem>();
					NeonItem neonIt = new NeonItem();
					neonIt.Car = neonCar.Car;
					neonIt.Prefab = neonCar.Prefab;
					V0_car.NeonItems.Add(neonIt);

					V0_car.NeonColorItems = new List<NeonColorItem>();
					NeonColorItem neonColorIt = new NeonColorItem();
					neonColorIt.Key = neonColorKey;
					neonColorIt.Car = V0_car.Model;
					neonColorIt.PaintName = neonColor;
					neonColorIt.ColorValue = new MyColor() { r = neonColorValue.r, g = neonColorValue.g, b = neonColorValue.b};
					V0_car.NeonColorItems.Add(neonColorIt);
					
					V0_car.SmokeItems = new List<SmokeItem>();
					SmokeItem smokeIt = new SmokeItem();
					smokeIt.Key = smokeColorKey;
					smokeIt.Car = V0_car.Model;
					smokeIt.Prefab = smoke.Prefab;
					// If no smoke item is default, smoke is a new SmokeItem, so this reads the
					// ColorValue that a fresh SmokeItem starts with.
					smokeIt.ColorValue = new MyColor() { r = smoke.ColorValue.r, g = smoke.ColorValue.g, b = smoke.ColorValue.b};
					V0_car.SmokeItems.Add(smokeIt);
					
					// Unlike the other parts, every service item for this model is added, default
					// or not, and the car shares these ServiceItem objects with the market items.
					V0_car.ServiceItems = new List<ServiceItem>();
					foreach (Item item in defaultService)
					{
						V0_car.ServiceItems.Add ((ServiceItem)item.Data);
					}
				}
				#endregion
				return m;
			}

			// the market columns CreateFromDB reads, sent with a sync (MarketCols) so the server's markets fit this client
			public string GetMarketFilter()
			{
				return "category,key,name,description,level,xp,cash,gold,gold_for_delivery,help,waiting_time,discount,featured,purchased,cpi,deal_time," +
					"hood,garage,event,model,body_mesh_name,body_material,buy_from_inapp,default_color_key,top_speed,acceleration,type,car,texture,color,color_name," +
					"bundle_cars,bundle_drivers,prefab,gui_value,motor_max,motor_performance,grip,drift,lowering,spacing,air_drag,race," +
					"is_ai,accuracy,distance,attack,ai_speed,team_chance,shield_protection,cool_down";
			}
		}
		
		/// <summary>
		/// Base for entries in the profile's news feed; the subclasses below add a match reference.
		/// </summary>
		public class NewsLog
		{
			public string Title;
		}

		/// <summary>
		/// Same fields as YouDidAttack; only the type tells the two cases apart.
		/// </summary>
		public class YouAreAttacked : NewsLog
		{
			public int MatchId;
			public string AttackerId;
		}
		public class YouDidAttack : NewsLog
		{
			public int MatchId;
			public string AttackerId;
		}

		/// <summary>
		/// Payload is free text whose meaning depends on Type.
		/// </summary>
		public class AcceptedRequest
		{
			public int ID;
			public int Type;
			public string Payload;
			public DateTime Date;
		}

		/// <summary>
		/// A reward can carry money, XP, trophies and a level alongside keys for a car, arena and
		/// game type, and is limited by ExpiryDate.
		/// </summary>
		public class Reward
		{
			public string Key;
			
			public string Name;
			public string Desc;
			public string CarKey;
			
			public string ArenaKey;
			public string GameTypeKey;
			public int Level;
			public int Trophy;
			public double Money;
			public double XP;

			public DateTime ExpiryDate;
		}

		/// <summary>
		/// Holds one set of ad-timing settings for each of four player groups.
		/// </summary>
		public class SettingValuesV0
		{
			public ConfigVariables FreeLoaders;
			public ConfigVariables Minnows;
			public ConfigVariables Dolphins;
			public ConfigVariables Whales;
			
			public class ConfigVariables
			{
				public int MinSessionToDisplayAd;
				public int MaxSessionToDisplayAd;
				public int TimeDiffBetweenEachAd;
			}
		}

		/// <summary>
		/// Shield records that the profile owns; ShieldHours and CoolDown mirror the values
		/// ShieldItem is given from the market table.
		/// </summary>
		public class Shield
		{
			public ShieldType Type;
			public string Name;
			public string Desc;
			public double ShieldHours;
			public int Gold;
			public int CoolDown;
			public DateTime CreationDate;
			
			public enum ShieldType
			{
				OneDayShield,
				TwoDayShield,
				OneWeekShield
			}

			public bool Active
			{
				// Maps the type to a day count (1, 2 or 7; any other value keeps 1). It returns
				// true once at least that many days have passed since CreationDate. A
				// OneWeekShield created 8 days ago gives 8 >= 7, so true; one created 3 days ago
				// gives false.
				get
				{
					int days = 1;
					switch (Type)
					{
					case ProfileV0.Shield.ShieldType.OneDayShield:
						days = 1;
						break;
					case ProfileV0.Shield.ShieldType.TwoDayShield:
						days = 2;
						break;
					case ProfileV0.Shield.ShieldType.OneWeekShield:
						days = 7;
						break;
					}
					// Measured against UtcNow, so CreationDate must be stored in UTC for the day
					// count to come out right.
					return DateTime.UtcNow.Subtract(CreationDate).TotalDays >= days;
				}
			}
		}
		#endregion
	}
}
