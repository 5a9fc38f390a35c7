/*
 * Holds a profile's garage: owned, rented and gifting cars, drivers, garage items, decorations,
 * number plates, fuel tanks, and the selected car, driver and fuel tank indices. The methods
 * search these lists by key, model, category or object identity, and return -1 or null when
 * nothing matches. RemoveRentedCars and RemoveRentedDrivers read the indices in
 * profile.PlayingCars and profile.PlayingDrivers, and change the lists through profile.Garage.
 * They remove rented entries and keep PrimaryCar and each car's DriverIndex pointing at the same
 * objects as before the removal. This relies on the profile back-reference being set before these
 * methods run.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace LorleMex
{
    public class Garage
    {
        /// <summary>
        /// Back-reference used by the rented-car and rented-driver methods; those methods change
        /// profile.Garage, not this instance directly.
        /// </summary>
        public ProfileV0 profile;
        public int MaxCars = 0;
        public int Level = 0;
        public int MaxLevel = 4;
        public Cars Cars;
        public Cars RentedCars;
        public Cars GiftingCars;

        public Character Me;

        public int MaxDrivers = 0;
        public Drivers Drivers;
        public Drivers RentedDrivers;
        public List<GarageItem> GarageItems;
        public List<GarageDecorItem> Decorations;

        public List<string> NumberPlates;
        public List<NumberplateItem> Numberplates;

        /// <summary>
        /// Index into Cars; GetIndexOfService reads the ServiceItems of the car at this index.
        /// </summary>
        public int PrimaryCar;
        public int PrimaryDriver;

        public List<FuelItem> FuelTanks;
        public int PrimaryFuelTank;

        /// <summary>
        /// Two passes: the first collects the rented cars named in PlayingCars, and only the second
        /// removes them, so the indices read from PlayingCars still match Cars while it is scanned.
        /// Each removed car at or before PrimaryCar moves PrimaryCar down by one. Example: five
        /// cars, PrimaryCar 3, rented cars at 1 and 4 being played; only index 1 counts, so
        /// PrimaryCar becomes 2, which still points at the same car once both are gone.
        /// </summary>
        public void RemoveRentedCars()
        {
            if (profile.PlayingCars != null && profile.PlayingCars.Count > 0)
            {
                List<CarV0> kk = new List<CarV0>();
                int primaryCar = profile.Garage.PrimaryCar;
                for (int i = 0; i < profile.PlayingCars.Count; i++)
                {
                    int item = profile.PlayingCars[i];
                    if (item != -1)
                    {
                        CarV0 c = profile.Garage.Cars[item];
                        if (profile.Garage.RentedCars.Contains(c))
                        {
                            CarV0 cc = profile.Garage.Cars[item];
                            kk.Add(cc);
                            if (item <= primaryCar)
                            {
                                profile.Garage.PrimaryCar--;
                            }
                        }
                    }
                }

                for (int i = 0; i < kk.Count; i++)
                {
                    CarV0 c1 = kk[i];
                    profile.Garage.RentedCars.Remove(c1);

                    int index = profile.Garage.Cars.IndexOf(c1);
                    profile.Garage.Cars.RemoveAt(index);
                }

                // Keeps PrimaryCar inside the shorter list; if every car was removed, it becomes
                // -1.
                if (profile.Garage.PrimaryCar >= profile.Garage.Cars.Count)
                {
                    profile.Garage.PrimaryCar = profile.Garage.Cars.Count - 1;
                }
            }
        }

        /// <summary>
        /// Collects the market cars and boss cars and sorts them by Level, then by CPI, both
        /// ascending. It then returns tuned copies of those that cost gold or are bought in-app. A
        /// hood of -1 means no level filter. Otherwise, an item is skipped when Level-1 is above
        /// hood: with hood 2, level 3 is kept and level 4 is skipped.
        /// </summary>
        public List<CarV0> GetAllGiftingCars(int hood = -1)
        {
            ProfileV0 p = WizardManager.Current.Profile;
            List<ProfileV0.Market.Item> dd = p.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Car);

            serverUtiles.AddRange(dd, p.MarketPlace.GetAllBossCars());
            dd.Sort(delegate (ProfileV0.Market.Item a, ProfileV0.Market.Item b)
            {
                if (a.Level == b.Level)
                {
                    return a.CPI.CompareTo(b.CPI);
                }
                else
                {
                    return a.Level.CompareTo(b.Level);
                }
            });

            List<CarV0> d1 = new List<CarV0>();
            for (int i = 0; i < dd.Count; i++)
            {
                ProfileV0.Market.Item cmi = dd[i].CreateCopy();
                if(hood != -1 && cmi.Level-1 > hood)
                {
                    continue;
                }

                cmi.Category = ProfileV0.Market.Category.GiftingCar;

                CarV0 c = ((CarV0)dd[i].Data);
                // The market data is copied before tuning, so CarItem.setupTune does not change
                // the market's own car object.
                c = c.CreateCopy();

                CarItem.setupTune(p, c, -1);

                if (cmi.Gold > 0)
                {
                    d1.Add(c);
                }
                else if (c.BuyFromInApp)
                {
                    d1.Add(c);
                }
                else
                {
                }
            }

            return d1;
        }

        /// <summary>
        /// Compares each car's Key to the argument.
        /// </summary>
        public bool IHaveCarOf(string category)
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if (this.Cars[i].Key == category)
                {
                    return true;
                }
            }
            return false;
        }

        public int IndexOf(CarV0 car)
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if (car == this.Cars[i])
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// True when any car has this driver index; -1 matches every car that has no driver.
        /// </summary>
        public bool IsDriverAssigned(int driverIndex)
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if (this.Cars[i].DriverIndex == driverIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first pass detaches every car using a rented driver by setting its DriverIndex to
        /// -1. The second pass removes each driver and decrements every higher DriverIndex, so cars
        /// keep pointing at the same driver. Example: drivers A, B, C with a car on index 2;
        /// removing B at index 1 moves the car to index 1, which is still C. The index is looked up
        /// fresh after each earlier removal.
        /// </summary>
        public void RemoveRentedDrivers()
        {
            if (profile.PlayingDrivers != null && profile.PlayingDrivers.Count > 0)
            {
                List<DriverItemV0> kk = new List<DriverItemV0>();
                for (int i = 0; i < profile.PlayingDrivers.Count; i++)
                {
                    int item = profile.PlayingDrivers[i];
                    if (item != -1)
                    {
                        DriverItemV0 c = profile.Garage.Drivers[item];
                        if (profile.Garage.RentedDrivers.Contains(c))
                        {
                            kk.Add(c);
                            for (int j = 0; j < profile.Garage.Cars.Count; j++)
                            {
                                if (profile.Garage.Cars[j].DriverIndex == item)
                                {
                                    profile.Garage.Cars[j].DriverIndex = -1;
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < kk.Count; i++)
                {
                    DriverItemV0 c1 = kk[i];
                    profile.Garage.RentedDrivers.Remove(c1);

                    int index = profile.Garage.Drivers.IndexOf(c1);
                    profile.Garage.Drivers.RemoveAt(index);
                    for (int j = 0; j < profile.Garage.Cars.Count; j++)
                    {
                        if (profile.Garage.Cars[j].DriverIndex > index)
                        {
                            profile.Garage.Cars[j].DriverIndex--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any driver or car being played is rented. If the check throws, the
        /// exception is logged and the answer is true.
        /// </summary>
        public bool PlayingWithRented()
        {
            try
            {
                if (profile.PlayingDrivers != null && profile.PlayingDrivers.Count > 0)
                {
                    for (int i = 0; i < profile.PlayingDrivers.Count; i++)
                    {
                        int item = profile.PlayingDrivers[i];
                        if (item != -1)
                        {
                            DriverItemV0 c = profile.Garage.Drivers[item];
                            if (profile.Garage.RentedDrivers.Contains(c))
                            {
                                return true;
                            }
                        }
                    }
                }
                if (profile.PlayingCars != null && profile.PlayingCars.Count > 0)
                {
                    for (int i = 0; i < profile.PlayingCars.Count; i++)
                    {
                        int item = profile.PlayingCars[i];
                        if (item != -1)
                        {
                            CarV0 c = profile.Garage.Cars[item];
                            if (profile.Garage.RentedCars.Contains(c))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception p)
            {
                Debug.LogException(p);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the first car for each Key, comparing against the cars collected so far, so the
        /// cost grows with the square of the car count. Adding through Cars.Add renumbers CarId on
        /// these same car objects, which are shared with this.Cars, giving them 1, 2, 3 and so on.
        /// </summary>
        public Cars GetUniqueCars()
        {
            Cars l = new Cars();
            for (int i = 0; i < this.Cars.Count; i++)
            {
                bool f = false;
                foreach (CarV0 q in l)
                {
                    if (this.Cars[i].Key.Equals(q.Key))
                    {
                        f = true;
                        break;
                    }
                }

                if (!f)
                {
                    l.Add(this.Cars[i]);
                }
            }

            return l;
        }

        /// <summary>
        /// Same first-per-key filter for drivers, collected into a plain list that assigns no ids.
        /// </summary>
        public List<DriverItemV0> GetUniqueDrivers()
        {
            List<DriverItemV0> l = new List<DriverItemV0>();
            for (int i = 0; i < this.Drivers.Count; i++)
            {
                bool f = false;
                foreach (DriverItemV0 q in l)
                {
                    if (this.Drivers[i].key.Equals(q.key))
                    {
                        f = true;
                        break;
                    }
                }

                if (!f)
                {
                    l.Add(this.Drivers[i]);
                }
            }

            return l;
        }

        public GarageItem GetGarageByKey(string key)
        {
            for (int i = 0; i < GarageItems.Count; i++)
            {
                if (GarageItems[i].Key.Equals(key))
                {
                    return GarageItems[i];
                }
            }
            return null;
        }

        public GarageDecorItem GetGarageDecoration(string key)
        {
            for (int i = 0; i < Decorations.Count; i++)
            {
                if (Decorations[i].Key.Equals(key))
                {
                    return Decorations[i];
                }
            }
            return null;
        }

        public int GetCarIndex(string key)
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if (this.Cars[i].Key.Equals(key))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The object casts force a reference comparison, so an equal but separate car is not
        /// found.
        /// </summary>
        public int GetCarIndex(CarV0 car)
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if ((object)this.Cars[i] == (object)car)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Scans from the end, so with duplicate keys it returns the last match.
        /// </summary>
        public int GetCarIndexInReverse(string key)
        {
            for (int i = this.Cars.Count - 1; i >= 0; i--)
            {
                if (this.Cars[i].Key.Equals(key))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the first null entry in Cars, or -1 if there is none.
        /// </summary>
        public int GetEmptyCarSlot()
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if (this.Cars[i] == null)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes every car of the given model. Stepping i back after a removal makes the car that
        /// shifted into slot i get checked as well.
        /// </summary>
        public void RemoveCar(string model)
        {
            for (int i = 0; i < this.Cars.Count; i++)
            {
                if (this.Cars[i].Model == model)
                {
                    this.Cars.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// The next free slot is the current count while below MaxDrivers. Example: MaxDrivers 3
        /// with 2 drivers gives 2; with 3 drivers it gives -1.
        /// </summary>
        public int GetEmptyDriverSlot()
        {
            if (this.Drivers.Count < MaxDrivers)
            {
                return this.Drivers.Count;
            }
            return -1;
        }

        /// <summary>
        /// Matches a service on its Races value within the primary car's ServiceItems.
        /// </summary>
        public int GetIndexOfService(ServiceItem item)
        {
            for (int i = 0; i < this.Cars[PrimaryCar].ServiceItems.Count; i++)
            {
                ServiceItem s = this.Cars[PrimaryCar].ServiceItems[i];
                if (s.Races == item.Races)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches on category, so it returns the first driver of that category, not necessarily
        /// the same object.
        /// </summary>
        public int GetIndexOfDriver(DriverItemV0 item)
        {
            for (int i = 0; i < this.Drivers.Count; i++)
            {
                DriverItemV0 s = this.Drivers[i];
                if (s.category == item.category)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches with ==, unlike GetIndexOfDriver's category match.
        /// </summary>
        public int GetIndexOfDriver2(DriverItemV0 item)
        {
            for (int i = 0; i < this.Drivers.Count; i++)
            {
                DriverItemV0 s = this.Drivers[i];
                if (s == item)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
