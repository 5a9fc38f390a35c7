/*
 * CarTuningsData holds one car's tuning values: motor limits and performance, stock, min and max
 * ranges, flags, two indices and the delivery state. V0_StartTuning puts a carried CarTuningsData
 * on a car, sets its delivery time, marks it undelivered and charges Money. V0_FinishTuning later
 * sets IsDelivered to true. The action round-trips through LitJson via DataV1, while Dump prints
 * the tuning with Newtonsoft.
 */
using UnityEngine;
using LitJson;
using Newtonsoft.Json;
using System;

namespace LorleMex
{

	
	public class CarTuningsData
	{
		public double StockMotorMax;
		public double DriftMotorMax;
		public double DragMotorMax;
		public double ManualMotorMax;

		public double StockMotorPerformance;
		public double DriftMotorPerformance;
		public double DragMotorPerformance;
		public double ManualMotorPerformance;
		
		public double AirDragStock;
		public double AirDragMin;
		public double AirDragMax;
		
		public double GripStock;
		public double GripMin;
		public double GripMax;

		public double DriftStock;
		public double DriftMin;
		public double DriftMax;

		public double BrakingStock;
		public double BrakingMax;
		public double BrakingMin;

		public double LoweringStock;
		public double LoweringMin;
		public double LowringMax;
		
		public double SpacingStock;
		public double SpacingMin;
		public double SpacingMax;

		public double StiffnessStock;
		public double StiffnessMin;
		public double StiffnessMax;

		public bool TractionControl;

		public int VerticalIndex;	
		public int HorizontalIndex;	
		public bool AutoTunning;

		/// <summary>
		/// Set by V0_StartTuning from its UpgradedAt, together with IsDelivered = false.
		/// </summary>
		public DateTime DeliverAt;
		
		public bool IsDelivered;
		
		public double SidewaysDriftFriction;
		public double FrontSidewaysGrip;
		public double RearSidewaysGrip;

		public CarTuningsData(){}

		/// <summary>
		/// Every field is a value type, so the copy shares no state with t.
		/// </summary>
		public CarTuningsData(CarTuningsData t)
		{
			StockMotorMax = t.StockMotorMax;
			DriftMotorMax = t.DriftMotorMax;
			DragMotorMax = t.DragMotorMax;
			ManualMotorMax = t.ManualMotorMax;

			StockMotorPerformance = t.StockMotorPerformance;
			DriftMotorPerformance = t.DriftMotorPerformance;
			DragMotorPerformance = t.DragMotorPerformance;
			ManualMotorPerformance = t.ManualMotorPerformance;

			AirDragStock = t.AirDragStock; 
			AirDragMin = t.AirDragMin; 
			AirDragMax = t.AirDragMax;

			GripStock = t.GripStock;
			GripMin = t.GripMin;
			GripMax = t.GripMax;

			DriftStock = t.DriftStock;
			DriftMin = t.DriftMin;
			DriftMax = t.DriftMax;

			BrakingStock = t.BrakingStock;
			BrakingMax = t.BrakingMax;
			BrakingMin = t.BrakingMin;

			LoweringStock = t.LoweringStock;
			LoweringMin = t.LoweringMin;
			LowringMax = t.LowringMax;

			SpacingStock = t.SpacingStock;
			SpacingMin = t.SpacingMin;
			SpacingMax = t.SpacingMax;

			StiffnessStock = t.StiffnessStock;
			StiffnessMin = t.StiffnessMin;
			StiffnessMax = t.StiffnessMax;

			TractionControl = t.TractionControl;

			VerticalIndex = t.VerticalIndex;	
			HorizontalIndex = t.HorizontalIndex;	
			AutoTunning = t.AutoTunning;

			DeliverAt = t.DeliverAt;
			IsDelivered = t.IsDelivered;
			SidewaysDriftFriction = t.SidewaysDriftFriction;
			FrontSidewaysGrip = t.FrontSidewaysGrip;
			RearSidewaysGrip = t.RearSidewaysGrip;
		}

		/// <summary>
		/// Compares only the four stock values, each narrowed to float first, so values that differ
		/// below float precision count as equal. Ranges, motor values and delivery state are
		/// ignored. This is an overload, not an override of object.Equals, so == and hashed
		/// collections do not use it.
		/// </summary>
		public bool Equals(CarTuningsData t)
		{
			if(t == null)
				return false;

			float lowSt = (float)LoweringStock;
			float lowSt1 = (float)t.LoweringStock;
			
			float gS = (float)GripStock;
			float gS1 = (float)t.GripStock;
			
			float spS = (float)SpacingStock;
			float spS1 = (float)t.SpacingStock;

			float stStock = (float)StiffnessStock;
			float stStock1 = (float)t.StiffnessStock;
			if(lowSt == lowSt1 && gS == gS1 && spS == spS1 && 
				stStock == stStock1)
				return true;
			return false;
		}
	}
	
	public class V0_StartTuning : LorleMex.ActionV0
	{
		const int Version = 1;
		public int CarIndex;	
		public CarTuningsData CarTune;	
        public DateTime UpgradedAt;
		public int DeductMoney;

		public V0_StartTuning() { }
		
		public override bool Validate(LorleMex.ProfileV0 profile)
		{
			// A car with no Tuning object cannot start one. CarIndex is not range-checked here, so
			// a bad index throws.
			if(profile.Garage.Cars[CarIndex].Tuning == null)
				return false;
			// Money equal to DeductMoney passes and leaves 0.
			if(profile.Money >= DeductMoney)
				return true;
			return false;
		}
		
		public override void Apply(ref LorleMex.ProfileV0 profile)
		{
			// The CarTune reference itself is stored, so the two writes below also change the
			// action's CarTune, and the action and the profile share one object from now on.
			profile.Garage.Cars[CarIndex].Tuning = CarTune;
			profile.Garage.Cars[CarIndex].Tuning.DeliverAt = UpgradedAt;
			profile.Garage.Cars[CarIndex].Tuning.IsDelivered = false;
	
			profile.OnCarTuningStartedFire(CarIndex);
			
			// Unlike the driver actions, the charge and the money event happen even when
			// DeductMoney is zero.
			profile.Money -= DeductMoney;
			profile.OnMoneyChangedFire();
		}

		public override void Initialize(LorleMex.ActionStream.Action ac)
		{
			DataV1 payload = JsonMapper.ToObject<DataV1>(ac.Payload);
			CarIndex = payload.CarIndex;
			CarTune = payload.CarTune;
			UpgradedAt = payload.UpgradedAt;
			DeductMoney = payload.DeductMoney;
		}

		public override void Serialize(LorleMex.ActionStream acs, ref LorleMex.ProfileV0 profile)
		{
			string payload = JsonMapper.ToJson(new DataV1
			{
				CarIndex = CarIndex,
				CarTune = CarTune,
				UpgradedAt = UpgradedAt,
				DeductMoney = DeductMoney
			});

			acs.Push(Version, this.GetType().Name, payload, DateTime.UtcNow.ToOADate());
		}
		
		public override string Dump()
		{
			return ("CarIndex: " + CarIndex + " DeductMoney: " + DeductMoney +
				" UpgradedAt: " + UpgradedAt.ToString() + " CarTune:" +
				JsonConvert.SerializeObject(CarTune, Formatting.Indented));
		}
		
		private class DataV1
		{
			public int CarIndex;
			public CarTuningsData CarTune;	
            public DateTime UpgradedAt;
			public int DeductMoney;
		}
	}	
}
