/*
 * Holds one owned car's data and derives values from it: the total CPI from the selected upgrades,
 * the CPI with every upgrade at maximum, a snapshot of the car, and the gold needed to speed up
 * delivery. It also checks whether a market item is already owned, and paints the car's picture
 * onto a Unity renderer. Market lookups go through a ProfileV0 passed in by the caller, except
 * isSpecialCar, which reads WizardManager.Current.Profile once and keeps the result in a static
 * list shared by every instance. Both GetSnapshot and SetCarImageTo pick the body color in the
 * same way: the selected color if there is one, else DefaultColorKey, else "Red".
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

using UnityEngine;


namespace LorleMex
{
    [ProtoContract]
    public class CarV0 : Car
    {
        /// <summary>
        /// Only fields carrying a ProtoMember tag (1 to 17) are written by protobuf-net. Untagged
        /// fields keep their default values after a protobuf round trip: garage numbers, engine,
        /// brake, wheel, transmission, exhaust, nos, service, times, CPI, tuning, RentedAt and
        /// CarId.
        /// </summary>
        [ProtoMember(1)]
        public string Key;

        [ProtoMember(2)]
        public string NumberPlate;

        [ProtoMember(3)]
        public string ReadableName;

        [ProtoMember(4)]
        public string Model;

        [ProtoMember(5)]
        public string BodyMeshName;

        [ProtoMember(6)]
        public string BodyMaterial;

        #region Garage

        public int HoodNumber;
        public int GarageNumber;
        public int EventNumber;

        #endregion

        #region Colors

        /// <summary>
        /// Index into BodyColors. GetSnapshot and SetCarImageTo use it whenever BodyColors is
        /// non-empty.
        /// </summary>
        [ProtoMember(7)]
        public int PrimaryColor;

        [ProtoMember(8)]
        public List<ColorItem> BodyColors;

        #endregion

        #region Engines

        /// <summary>
        /// Index of the selected item in EngineItems; -1 means none, and GetTotalCPI then adds
        /// nothing for engines. The Primary fields for brake, wheel, transmission, exhaust and nos
        /// follow the same rule for their lists.
        /// </summary>
        public int PrimaryEngine;
        public bool BoostEngine;

        public List<EngineItem> EngineItems;

        #endregion

        #region Brake

        public int PrimaryBrake;
        public bool BoostBrake;

        public List<BrakeItem> BrakeItems;

        #endregion

        #region Wheel

        public int PrimaryWheel;
        public bool BoostWheel;

        public List<WheelItem> WheelItems;

        #endregion

        #region Transmission

        public int PrimaryTransmission;
        public bool BoostTransmission;

        public List<TransmissionItem> TransmissionItems;

        #endregion

        #region Exhaust

        public int PrimaryExhaust;
        public bool BoostExhaust;

        public List<ExhaustItem> ExhaustItems;

        #endregion

        #region Nos

        public int PrimaryNos;
        public bool BoostNos;

        public List<NosItem> NosItems;

        #endregion

        #region Neon

        [ProtoMember(9)]
        public int PrimaryNeon;

        [ProtoMember(10)]
        public List<NeonItem> NeonItems;

        [ProtoMember(11)]
        public int PrimaryNeonColor;

        [ProtoMember(12)]
        public List<NeonColorItem> NeonColorItems;

        #endregion

        #region Smoke

        [ProtoMember(13)]
        public int PrimarySmoke;

        [ProtoMember(14)]
        public List<SmokeItem> SmokeItems;

        #endregion

        #region Service

        public int PrimaryService;

        public List<ServiceItem> ServiceItems;

        #endregion

        #region Tire

        [ProtoMember(15)]
        public List<TireColorItem> TireColors;

        [ProtoMember(16)]
        public int PrimaryTireColor;

        #endregion

        #region Time

        /// <summary>
        /// Compared with DateTime.UtcNow in GoldForDelivery, so it holds a UTC time.
        /// </summary>
        public DateTime DeliverAt;

        public DateTime LastPlayed;
        public DateTime LastUpgradeTime;
        public DateTime LastServiceTime;
        public DateTime LastTuneTime;

        #endregion

        public int RequireHood;

        public double CPI;

        public double TopSpeed;

        public double Acceleration;

        public bool BuyFromInApp;
        public string DefaultColorKey;
        public int didUsedTuner;
        public CarTuningsData Tuning;

        /// <summary>
        /// -1 means no driver is assigned. Garage.RemoveRentedDrivers sets it back to -1 when the
        /// car's driver is removed, and decrements it when a driver at a lower index is removed.
        /// </summary>
        [ProtoMember(17)]
        public int DriverIndex = -1;

        /// <summary>
        /// At MinValue, the time since renting is vast, so IsRented returns false until this is
        /// set.
        /// </summary>
        public DateTime RentedAt = DateTime.MinValue;
        /// <summary>
        /// Stays -1 until Cars.Add assigns the next id from Cars.LastCarId.
        /// </summary>
        public int CarId = -1;

        public CarV0()
        {
                       
        }
        /// <summary>
        /// True while no more than Config.GoldForDeliveryInMin minutes have passed since RentedAt.
        /// The rental window uses the same setting as the delivery pricing.
        /// </summary>
        public bool IsRented()
        {
            return (DateTime.UtcNow - RentedAt).TotalMinutes <= Config.GoldForDeliveryInMin;
        }

        /// <summary>
        /// Starts from the base CPI and adds the CPI of the selected item in each of six
        /// categories: engine, wheel, transmission, brake, exhaust and nos. A category is skipped
        /// when its index is -1, its list is null, or the index is past the end. Example: base 100,
        /// PrimaryEngine 2 with three engines where EngineItems[2].CPI is 15, and every other index
        /// at -1, gives 115.
        /// </summary>
        public double GetTotalCPI()
        {
            double cpi = this.CPI;
            if (PrimaryEngine != -1 && EngineItems != null && EngineItems.Count > PrimaryEngine)
            {
                cpi += EngineItems[PrimaryEngine].CPI;
            }

            if (PrimaryWheel != -1 && WheelItems != null && WheelItems.Count > PrimaryWheel)
            {
                cpi += WheelItems[PrimaryWheel].CPI;
            }

            if (PrimaryTransmission != -1 && TransmissionItems != null && TransmissionItems.Count > PrimaryTransmission)
            {
                cpi += TransmissionItems[PrimaryTransmission].CPI;
            }

            if (PrimaryBrake != -1 && BrakeItems != null && BrakeItems.Count > PrimaryBrake)
            {
                cpi += BrakeItems[PrimaryBrake].CPI;
            }

            if (PrimaryExhaust != -1 && ExhaustItems != null && ExhaustItems.Count > PrimaryExhaust)
            {
                cpi += ExhaustItems[PrimaryExhaust].CPI;
            }

            if (PrimaryNos != -1 && NosItems != null && NosItems.Count > PrimaryNos)
            {
                cpi += NosItems[PrimaryNos].CPI;
            }

            return cpi;
        }

        /// <summary>
        /// Ignores this instance's own CPI and upgrades. It looks up the market template for Key
        /// and starts from the template's base CPI. For each of the six categories, it adds the CPI
        /// of the last market item listed for the template's Model, treating that item as the full
        /// upgrade.
        /// </summary>
        public double getFullUpgradedCPI(ProfileV0 p)
        {
            ProfileV0.Market.Item itm = p.MarketPlace.GetItem(Key);
            CarV0 c = (CarV0)itm.Data;
            List<ProfileV0.Market.Item> engineList = p.MarketPlace.GetAllItemsByCar(c.Model, ProfileV0.Market.Category.Engine);
            List<ProfileV0.Market.Item> wheelItems = p.MarketPlace.GetAllItemsByCar(c.Model, ProfileV0.Market.Category.Wheel);
            List<ProfileV0.Market.Item> transmissionItems = p.MarketPlace.GetAllItemsByCar(c.Model, ProfileV0.Market.Category.Transmission);
            List<ProfileV0.Market.Item> brakeItems = p.MarketPlace.GetAllItemsByCar(c.Model, ProfileV0.Market.Category.Brake);
            List<ProfileV0.Market.Item> exhaustItems = p.MarketPlace.GetAllItemsByCar(c.Model, ProfileV0.Market.Category.Exhaust);
            List<ProfileV0.Market.Item> nosItems = p.MarketPlace.GetAllItemsByCar(c.Model, ProfileV0.Market.Category.Nos);
            // An empty category list gives -1 here, so the matching check below skips that
            // category. Example: four engines give maxEngine 3, which adds engineList[3].CPI.
            int maxEngine = engineList.Count - 1;
            int maxWheel = wheelItems.Count - 1;
            int maxTransmission = transmissionItems.Count - 1;
            int maxBrake = brakeItems.Count - 1;
            int maxExhaust = exhaustItems.Count - 1;
            int maxNos = nosItems.Count - 1;
            double cpi = c.CPI;
            if (maxEngine != -1 && engineList != null && engineList.Count > maxEngine)
            {
                cpi += engineList[maxEngine].CPI;
            }

            if (maxWheel != -1 && wheelItems != null && wheelItems.Count > maxWheel)
            {
                cpi += wheelItems[maxWheel].CPI;
            }

            if (maxTransmission != -1 && transmissionItems != null && transmissionItems.Count > maxTransmission)
            {
                cpi += transmissionItems[maxTransmission].CPI;
            }

            if (maxBrake != -1 && brakeItems != null && brakeItems.Count > maxBrake)
            {
                cpi += brakeItems[maxBrake].CPI;
            }

            if (maxExhaust != -1 && exhaustItems != null && exhaustItems.Count > maxExhaust)
            {
                cpi += exhaustItems[maxExhaust].CPI;
            }

            if (maxNos != -1 && nosItems != null && nosItems.Count > maxNos)
            {
                cpi += nosItems[maxNos].CPI;
            }

            return cpi;
        }

        /// <summary>
        /// Builds a CarSnapshot from the car's key and id, its three color-stock colors converted
        /// by utiles.ToInt, GetTotalCPI, and a hood derived from the market item's level.
        /// </summary>
        public CarSnapshot GetSnapshot(ProfileV0 p)
        {
            var comp = DefaultColorKey;

            if (this.BodyColors != null && this.BodyColors.Count > 0)
            {
                comp = this.BodyColors[this.PrimaryColor].Key;
            }

            // An unknown color key falls back to the "Red" stock.
            CarColorStock cs = CarColors.getCarColorStock(comp);

            if (cs == null)
            {
                cs = CarColors.getCarColorStock("Red");
            }

            ProfileV0.Market.Item itm = p.MarketPlace.GetItem(Key);
            // Market level 1 gives hood 0, level 3 gives hood 2.
            int index = itm.Level - 1;

            return new CarSnapshot
            {
                Key = this.Key,
                Index = this.CarId,
                Color1 = utiles.ToInt(cs.primaryColor),
                Color2 = utiles.ToInt(cs.secondaryColor),
                Color3 = utiles.ToInt(cs.reflectionColor),
                CPI = this.GetTotalCPI(),
                Hood = index
            };
        }

        /// <summary>
        /// Counts whole blocks of Config.GoldForDeliveryInMin minutes left until DeliverAt, plus
        /// one. Example with a 10-minute block: 25 minutes left gives floor(2.5)+1 = 3; 5 minutes
        /// past delivery gives floor(-0.5)+1 = 0; 15 minutes past gives floor(-1.5)+1 = -1.
        /// </summary>
        public int GoldForDelivery()
        {
            return (int)Math.Floor((DeliverAt - DateTime.UtcNow).TotalMinutes / Config.GoldForDeliveryInMin) + 1;
        }

        

        #region Methods

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares every list and the Tuning object with the
        /// original, so changing an item list through one changes it for both.
        /// </summary>
        public CarV0 CreateCopy()
        {
            return (CarV0)this.MemberwiseClone();
        }

        #endregion
        /// <summary>
        /// Casts item.Data to the type that matches item.Category, then searches the car's owned
        /// list for that category. Most categories match on Prefab; body colors match on Key; neon
        /// colors and tire colors match on PaintName. If Data does not fit the category's type, the
        /// cast throws InvalidCastException.
        /// </summary>
        public bool IsPurchased(ProfileV0.Market.Item item)
        {
            if (item.Category == ProfileV0.Market.Category.Engine)
            {
                EngineItem engine = ((EngineItem)item.Data);
                for (int i = 0; i < EngineItems.Count; i++)
                {
                    if (EngineItems[i].Prefab == engine.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Brake)
            {
                BrakeItem Brake = ((BrakeItem)item.Data);
                for (int i = 0; i < BrakeItems.Count; i++)
                {
                    if (BrakeItems[i].Prefab == Brake.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Color)
            {
                ColorItem Color = ((ColorItem)item.Data);
                for (int i = 0; i < BodyColors.Count; i++)
                {
                    if (BodyColors[i].Key == Color.Key)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Exhaust)
            {
                ExhaustItem Exhaust = ((ExhaustItem)item.Data);
                for (int i = 0; i < ExhaustItems.Count; i++)
                {
                    if (ExhaustItems[i].Prefab == Exhaust.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Neon)
            {
                NeonItem Neon = ((NeonItem)item.Data);
                for (int i = 0; i < NeonItems.Count; i++)
                {
                    if (NeonItems[i].Prefab == Neon.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.NeonColor)
            {
                NeonColorItem NeonColor = ((NeonColorItem)item.Data);
                for (int i = 0; i < NeonColorItems.Count; i++)
                {
                    if (NeonColorItems[i].PaintName == NeonColor.PaintName)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Nos)
            {
                NosItem Nos = ((NosItem)item.Data);
                for (int i = 0; i < NosItems.Count; i++)
                {
                    if (NosItems[i].Prefab == Nos.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Smoke)
            {
                SmokeItem Smoke = ((SmokeItem)item.Data);
                for (int i = 0; i < SmokeItems.Count; i++)
                {
                    if (SmokeItems[i].Prefab == Smoke.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.TireColor)
            {
                TireColorItem TireColor = ((TireColorItem)item.Data);
                for (int i = 0; i < TireColors.Count; i++)
                {
                    if (TireColors[i].PaintName == TireColor.PaintName)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Transmission)
            {
                TransmissionItem Transmission = ((TransmissionItem)item.Data);
                for (int i = 0; i < TransmissionItems.Count; i++)
                {
                    if (TransmissionItems[i].Prefab == Transmission.Prefab)
                    {
                        return true;
                    }
                }
            }
            else if (item.Category == ProfileV0.Market.Category.Wheel)
            {
                WheelItem Wheel = ((WheelItem)item.Data);
                for (int i = 0; i < WheelItems.Count; i++)
                {
                    if (WheelItems[i].Prefab == Wheel.Prefab)
                    {
                        return true;
                    }
                }
            }

            // Categories not handled above, such as Service or Car, fall through to false.
            return false;
        }

        

        /// <summary>
        /// Resource path of the car's icon, for example "Cars/Icons/" followed by Key.
        /// </summary>
        public string GetIcon()
        {
            return "Cars/Icons/" + Key;
        }

        /// <summary>
        /// Static, so one list serves every CarV0. It is loaded once on first use and not reloaded
        /// afterwards, unless the lookup returned null.
        /// </summary>
        static List<ProfileV0.Market.Item> specialCars;

        /// <summary>
        /// Linear search of the cached special cars for an item whose Key equals this car's Key.
        /// </summary>
        public bool isSpecialCar()
        {
            if (specialCars == null)
            {
                specialCars = WizardManager.Current.Profile.MarketPlace.GetAllSpecialCars();
            }

            bool ac = false;
            if (specialCars != null)
            {
                for (int i = 0; i < specialCars.Count; i++)
                {
                    if(specialCars[i].Key == this.Key)
                    {
                        ac = true;
                        break;
                    }
                }
            }

            return ac;
        }

        /// <summary>
        /// Changes only the first material, and does nothing if there is no renderer or it has no
        /// materials. Reading Renderer.materials gives this renderer its own material instances, so
        /// the shared material asset is left untouched.
        /// </summary>
        public void SetCarImageTo(Renderer carMesh)
        {
            if (carMesh != null && carMesh.materials.Length > 0)
            {
                var comp = DefaultColorKey;

                if (this.BodyColors != null && this.BodyColors.Count > 0)
                {
                    comp = this.BodyColors[this.PrimaryColor].Key;
                }

                CarColorStock cs = CarColors.getCarColorStock(comp);

                if (cs == null)
                {
                    cs = CarColors.getCarColorStock("Red");
                }


                string theme1 = "theme1";

                string reselution = QualityManager.gui_theme_reselution;
                // Textures load from "theme1/<resolution>/Cars/<Key>_base", "_colormask" and
                // "_reflection", where resolution comes from QualityManager.gui_theme_reselution.
                Texture2D carbase = (Texture2D)Resources.Load(theme1 + "/" + reselution + "/" + "Cars" + "/" + Key + "_base", typeof(Texture2D));
                Texture2D carcolormask = (Texture2D)Resources.Load(theme1 + "/" + reselution + "/" + "Cars" + "/" + Key + "_colormask", typeof(Texture2D));
                Texture2D carreflection = (Texture2D)Resources.Load(theme1 + "/" + reselution + "/" + "Cars" + "/" + Key + "_reflection", typeof(Texture2D));

                bool isSpecial = false;

                // Special cars get the shader without the color tint; all other cars get the
                // colored variant.
                if (this.isSpecialCar())
                {
                    carMesh.materials[0].shader = Shader.Find("Telvabex/GUI_Reflection_Diffuse");
                    isSpecial = true;
                }
                else
                {
                    carMesh.materials[0].shader = Shader.Find("Telvabex/GUI_Reflection_Diffuse_Colored");
                }
                
                // A texture that Resources.Load could not find is null here, and the material
                // keeps whatever texture it already had in that slot.
                if (carbase)
                {
                    carMesh.materials[0].SetTexture("_MainTex", carbase);
                }
                if (carcolormask)
                {
                    carMesh.materials[0].SetTexture("_ColorMask", carcolormask);
                }
                if (carreflection)
                {
                    carMesh.materials[0].SetTexture("_Flat", carreflection);
                }

                // Special cars keep their textures' own colors, so only the reflection color is
                // applied to them.
                if(!isSpecial)
                {
                    carMesh.materials[0].SetColor("_Color", new Color(cs.primaryColor.r, cs.primaryColor.g, cs.primaryColor.b, cs.primaryColor.a));
                    carMesh.materials[0].SetColor("_SecondaryColor", new Color(cs.secondaryColor.r, cs.secondaryColor.g, cs.secondaryColor.b, cs.secondaryColor.a));
                }
                carMesh.materials[0].SetColor("_ReflectColor", new Color(cs.reflectionColor.r, cs.reflectionColor.g, cs.reflectionColor.b, cs.reflectionColor.a));
            }
        }

        /// <summary>
        /// CarV0 is the newest car version, so both conversions return the same instance.
        /// </summary>
        public override CarV0 ToLastVersion()
        {
            return this;
        }

        public override CarV0 ToV0()
        {
            return this;
        }
    }
}
