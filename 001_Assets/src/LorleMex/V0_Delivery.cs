/*
 * Schedules delivery of a purchased item by charging its gem cost and stamping a DeliverAt time on
 * it. Type selects where the item lives: a garage-wide list, one of the selected car's part or
 * colour lists, the car's tuning or service time, or a market bundle found by Key. Validate checks
 * the car index, the gem balance and the item index for that list. Apply then deducts gems and
 * sets the time, and Serialize always writes the revision 2 layout.
 */
using System;

namespace LorleMex
{
	public class V0_Delivery: ActionV0
	{
        /// <summary>
        /// Written as the revision of every pushed action; Initialize accepts revisions 1 and 2.
        /// </summary>
        const int Version = 2;

        /// <summary>
        /// Numeric value of ItemType; the enum's member order gives the mapping.
        /// </summary>
        public int Type;
		/// <summary>
		/// Position in the list chosen by Type; Apply does not read it for Tuning, Service or
		/// Bundle.
		/// </summary>
		public int Index;
		/// <summary>
		/// Gem cost, charged in full by Apply.
		/// </summary>
		public int Gems;
		/// <summary>
		/// Time at which the item becomes available; copied unchanged onto the target.
		/// </summary>
		public DateTime DeliverAt;
        /// <summary>
        /// Market key of a bundle; read by Apply only for Bundle deliveries.
        /// </summary>
        public string Key;

        // استفاده از کد ماشین برای نشاندادن به کدام کد به کدام بسته ای تعلق دارد 
        public int CarIndex;

        public V0_Delivery() { }

        // ارزیابی حالت به روز رسانی بسته ای از اجزا ماشین ها 
        public override bool Validate(ProfileV0 profile)
        {
            // بررسی ایندکس ماشین 
            if (CarIndex >= profile.Garage.Cars.Count || CarIndex == -1)
            {
                Error= "primary car is " + CarIndex + " but cars count is " + profile.Garage.Cars.Count;
                return false;
            }

            // This check and the car-index check run for every Type. Even Bundle, Car and Driver
            // deliveries need a valid selected car index and enough gems for the full cost.
            if (profile.Gems < Gems)
            {
                Error = " no enough gems for Delivery , your gems is " + profile.Gems + " required gems is " + Gems ;
                return false;
            }

            // The selected car is resolved only for non-bundle types; each branch below that
            // checks a per-car list relies on it.
            var deliveryType = (ItemType)Type;
            CarV0 car = null;

            // اگر به روز رسانی مربوط به ماشین باشد شاخص ماشین وارد شده 
            if (deliveryType != ItemType.Bundle)
                car = profile.Garage.Cars[CarIndex];

            // بررسی شاخص های بسته ای از اجزاخودرو و مشخصات آن که قرار است به روز رسانی شوند 
            if (deliveryType == ItemType.Car)
            {
                // Each list check requires Index to be below the list's Count and sets Error on
                // failure. Example: with three cars, Index 3 fails with the count and index in
                // Error.
                bool carCountValid = profile.Garage.Cars.Count > Index;
                if (!carCountValid)
                    Error = "Car Count is " + profile.Garage.Cars.Count + " Index is " + Index;
                return carCountValid;
            }
            else if (deliveryType == ItemType.Driver)
            {
                bool driverCountValid = profile.Garage.Drivers.Count > Index;
                if (!driverCountValid)
                    Error = "Drivers Count " + profile.Garage.Drivers.Count + " Index is " + Index;
                return driverCountValid;
            }
            else if (deliveryType == ItemType.Bundle)
            {
                // Bundle contents are not checked here; Apply skips any key it cannot find.
                return true;
            }
            else if (deliveryType == ItemType.Decoration)
            {
                bool validDecorationIndex = profile.Garage.Decorations.Count > Index;
                if (!validDecorationIndex)
                    Error = "profile.Garage.Decorations.Count " + profile.Garage.Decorations.Count + " Index is " + Index;
                return validDecorationIndex;
            }
            else if (deliveryType == ItemType.Garage)
            {
                bool validDecorationIndex = profile.Garage.GarageItems.Count > Index;
                if (!validDecorationIndex)
                    Error = "profile.Garage.GarageItems.Count " + profile.Garage.GarageItems.Count + " Index is " + Index;
                return validDecorationIndex;
            }
            else if (deliveryType == ItemType.Transmission)
            {
                bool validTransmissionItem = car.TransmissionItems.Count > Index;
                if (!validTransmissionItem)
                    Error = "car.TransmissionItems.Count " + car.TransmissionItems.Count + " Index is " + Index;
                return validTransmissionItem;
            }
            else if (deliveryType == ItemType.Engine)
            {
                bool validEngineItem = car.EngineItems.Count > Index;
                if (!validEngineItem)
                    Error = "car.EngineItems.Count " + car.EngineItems.Count + " Index is " + Index;
                return validEngineItem;
            }
            else if (deliveryType == ItemType.Exhaust)
            {
                bool validExhaustItem = car.ExhaustItems.Count > Index;
                if (!validExhaustItem)
                    Error = "car.ExhaustItems.Count " + car.ExhaustItems.Count + " Index is " + Index;
                return validExhaustItem;
            }
            else if (deliveryType == ItemType.Nos)
            {
                bool validNosItem = car.NosItems.Count > Index;
                if (!validNosItem)
                    Error = "car.NosItems.Count " + car.NosItems.Count + " Index is " + Index;
                return validNosItem;
            }
            else if (deliveryType == ItemType.Wheel)
            {
                bool validWheelItem = car.WheelItems.Count > Index;
                if (!validWheelItem)
                    Error = "car.WheelItems.Count " + car.WheelItems.Count + " Index is " + Index;
                return validWheelItem;
            }
            else if (deliveryType == ItemType.Brake)
            {
                bool validBrakeItem = car.BrakeItems.Count > Index;
                if (!validBrakeItem)
                    Error = "car.BrakeItems.Count " + car.BrakeItems.Count + " Index is " + Index;
                return validBrakeItem;
            }
            else if (deliveryType == ItemType.BodyColor)
            {
                bool validBodyColor = car.BodyColors.Count > Index;
                if (!validBodyColor)
                    Error = "car.BodyColors.Count " + car.BodyColors.Count + " Index is " + Index;
                return validBodyColor;
            }
            else if (deliveryType == ItemType.TireColor)
            {
                    bool validTireColor = car.TireColors.Count > Index;
                    if (!validTireColor)
                        Error = "car.TireColors.Count " + car.TireColors.Count + " Index is " + Index;
                    return validTireColor;
            }
            else if (deliveryType == ItemType.NeonColor)
            {
                bool validNeonColor = car.NeonColorItems.Count > Index;
                if (!validNeonColor)
                    Error = "car.NeonColorItems.Count " + car.NeonColorItems.Count + " Index is " + Index;
                return validNeonColor;
            }
            else if (deliveryType == ItemType.SmokeColor)
            {
                bool validSmokeColor = car.SmokeItems.Count > Index;
                if (!validSmokeColor)
                    Error = "car.SmokeItems.Count " + car.SmokeItems.Count + " Index is " + Index;
                return validSmokeColor;
            }
            else if (deliveryType == ItemType.Tuning)
            {
                // Tuning needs an existing Tuning object because Apply stamps the time on it
                // directly; the gem test repeats the one above.
                if (car.Tuning == null)
                {
                    Error = "Car tuning is null";
                    return false;
                }
                bool validTuning = profile.Gems >= Gems;
                if (!validTuning)
                    Error = "profile.Gems " + profile.Gems + " Gems is " + Gems;
                return validTuning;
            }
           
            // Service and any Type not listed pass without further checks.
            return true;
        }
		/// <summary>
		/// Indices are used directly, so Validate must have passed for the same profile state.
		/// </summary>
		public override void  Apply (ref ProfileV0 profile)
		{
            var deliveryType = (ItemType)Type;
            CarV0 car = null;

            if (deliveryType != ItemType.Bundle)
                car = profile.Garage.Cars[CarIndex];

            // Gems are deducted and the change event fired before the item is stamped, for every
            // Type including Service and Bundle.
            profile.Gems -= Gems;
            profile.OnGemsChangedFire();

			if (deliveryType == ItemType.Car)
			{
				profile.Garage.Cars[Index].DeliverAt = DeliverAt;
			}
			else if (deliveryType == ItemType.Driver)
			{
				profile.Garage.Drivers[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Decoration)
            {
                profile.Garage.Decorations[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Garage)
            {
                profile.Garage.GarageItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Transmission)
            {
                car.TransmissionItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Engine)
            {
                car.EngineItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Exhaust)
            {
                car.ExhaustItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Nos)
            {
                car.NosItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Wheel)
            {
                car.WheelItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Brake)
            {
                car.BrakeItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.BodyColor)
            {
                    car.BodyColors[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.TireColor)
            {
                    car.TireColors[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.NeonColor)
            {
                car.NeonColorItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.SmokeColor)
            {
                car.SmokeItems[Index].DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Tuning)
            {
                car.Tuning.DeliverAt = DeliverAt;
            }
            else if (deliveryType == ItemType.Service)
            {
                // Service stores DeliverAt as the car's last service time instead of stamping an
                // item.
                car.LastServiceTime = DeliverAt;
            }
            else if (deliveryType == ItemType.Bundle)
            {
                // The bundle is found in the market by Key and its Data cast to BundleItem; if no
                // item is found, nothing is stamped.
                var item = profile.MarketPlace.GetItem(Key);
                if (item != null)
                {
                    BundleItem bundleItem = (BundleItem)item.Data;
                    for (int i = 0; i < bundleItem.Cars.Count; i++)
                    {
                        // Each bundled car and driver key is resolved with the reverse-order
                        // lookups, and keys with no match are skipped.
                        var c = profile.GetCarByKeyInReverseOrder(bundleItem.Cars[i]);
                        if (c != null)
                        {
                            c.DeliverAt = DeliverAt;
                        }
                    }
                    for (int i = 0; i < bundleItem.Drivers.Count; i++)
                    {
                        var d = profile.GetDriverByKeyInReverseOrder(bundleItem.Drivers[i]);
                        if (d != null)
                        {
                            d.DeliverAt = DeliverAt;
                        }
                    }
                }
            }

            // Fires once per applied delivery, whatever the Type.
            profile.OnItemDeliveredFire();
		}

        /// <summary>
        /// Revision 1 payloads are read field by field from loose JSON, revision 2 uses the typed
        /// DataV1 layout, and any other revision throws.
        /// </summary>
        public override void Initialize(ActionStream.Action ac)
		{
            if (ac.Revision == 1)
            {
                LitJson.JsonData data = LitJson.JsonMapper.ToObject(ac.Payload);
                Type = (int)data["Type"];
                Index = (int)data["Index"];
                Gems = (int)data["Gems"];
                // Revision 1 stores DeliverAt as a string, parsed here with DateTime.Parse, which
                // uses the current culture.
                DeliverAt = DateTime.Parse((string)data["DeliverAt"]);
                // اضافه کردن شاخص برای نوع تحویل
                CarIndex = (int)data["CarIndex"];

                // In revision 1 the bundle key sits inside a nested Item object, read only when
                // that object is present.
                LitJson.JsonData itemData = data["Item"];
                if (itemData != null)
                {
                    Key = (string)itemData["Key"];
                }
            }
            else if (ac.Revision == 2)
            {
                DataV1 data1 = LitJson.JsonMapper.ToObject<DataV1>(ac.Payload);
                this.Type = data1.Type;
                this.Index = data1.Index;
                this.Gems = data1.Gems;
                this.Key = data1.Key;
                this.DeliverAt = data1.DeliverAt;
                this.CarIndex = data1.CarIndex;
            }
            else
                throw new System.Exception("Unknown revision " + ac.Revision);
		}
		/// <summary>
		/// Always writes the DataV1 layout under Version 2, so reloaded actions take the revision 2
		/// branch of Initialize.
		/// </summary>
		public override void Serialize(ActionStream acs, ref ProfileV0 profile)
		{
			DataV1 newData = new DataV1()
			{
				Type = this.Type,
                Key = this.Key,
                // اضافه کردن شاخص برای نوع تحویل
                CarIndex = this.CarIndex,
                Index = this.Index,
				Gems = this.Gems,
				DeliverAt = this.DeliverAt
			};

			acs.Push(Version, this.GetType().Name, LitJson.JsonMapper.ToJson(newData),DateTime.UtcNow.ToOADate());
		}

		/// <summary>
		/// Dump omits Key and DeliverAt.
		/// </summary>
		public override string Dump ()
		{
			return "Delivery for CarIndex: " + CarIndex + " Type : " + Type + " Index : " + Index + " : cost " + Gems;
		}

            /// <summary>
            /// Typed payload layout for revision 2, the one Serialize writes.
            /// </summary>
            class DataV1
		{
			public int Type;
			public int Index;
			public int Gems;
            public DateTime DeliverAt;
            public string Key;
            // اضافه کردن شاخص برای نوع تحویل
            public int CarIndex;
		}

        // جنهای مختلف موجود در یک خودرو
        public enum ItemType
        {
            /// <summary>
            /// Values are positional: Car is 0, Driver 1, Bundle 2 and so on up to TireColor at 16.
            /// Reordering or inserting members changes the meaning of Type values already stored in
            /// payloads.
            /// </summary>
            Car,
            Driver,
            Bundle,
            Decoration,
            Garage,
            Engine,
            Transmission,
            Exhaust,
            Wheel,
            Nos,
            Brake,
            BodyColor,
            NeonColor,
            SmokeColor,
            Tuning,
            Service,
            TireColor,
        }
	}
}
