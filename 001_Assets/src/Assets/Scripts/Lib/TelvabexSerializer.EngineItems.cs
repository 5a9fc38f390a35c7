/*
 * Reads and writes several LorleMex item types in the protobuf wire format, as hand-written
 * members of the TelvabexSerializer type model built on protobuf-net. Each Write emits a type's
 * fields in ascending field-number order and skips zero, false and null values; DateTime fields
 * are the exception and are always written. Each Read walks field headers until the current
 * message ends and assigns values by field number. Read creates its target lazily on the first
 * header and registers it with the reader, and still creates one for an empty message, so it never
 * returns null. Each Write/Read pair must agree on field numbers, and these differ between the
 * item types.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : TypeModel
{
    /// <summary>
    /// Fills a DriverItemV0 from the reader, merging into driverItemV when one is passed in and
    /// otherwise building a new one. Each case first makes sure the instance exists, then reads
    /// with the call that matches the stored type: strings for category, Team, Car and key,
    /// booleans for isAI and wasUpgradeStarted, and doubles for the rest. Field number 7 has no
    /// case, so it goes to default and is skipped like any unknown field.
    /// </summary>
    private static LorleMex.DriverItemV0 Read(LorleMex.DriverItemV0 driverItemV, ProtoReader protoReader)
	{
		int wiretype;
		// ReadFieldHeader yields the next field number, or zero once the current message is
		// exhausted, which ends the loop; the switch dispatches on that number.
		while ((wiretype = protoReader.ReadFieldHeader()) > 0)
		{
            switch (wiretype){
                case 1:{
    					// The instance is created on the first field rather than up front, so a
    					// caller-supplied object is kept. NoteObject registers a new one with the
    					// reader before any of its fields are set. Every case repeats this guard
    					// because any field may arrive first.
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV2 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV2, protoReader);
    						driverItemV = driverItemV2;
    					}
    					LorleMex.DriverItemV0 driverItemV3 = driverItemV;
    					// A null string leaves category as it was instead of overwriting it, so
    					// merging into an existing object keeps its previous value; the same rule
    					// applies to Team, Car and key below.
    					string text = protoReader.ReadString();
    					if (text != null){
    						driverItemV3.category = text;
    					}
    					break;
    				}
                case 2:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV4 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV4, protoReader);
    						driverItemV = driverItemV4;
    					}
    					// Booleans arrive as varints; any field not present in the message keeps
    					// the value the instance already had.
    					driverItemV.isAI = protoReader.ReadBoolean();
    					break;
    				}
                case 3:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV5 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV5, protoReader);
    						driverItemV = driverItemV5;
    					}
    					// Doubles are read as fixed 64-bit values; this and the other double cases
    					// assume the sender used that encoding for these field numbers.
    					driverItemV.trainingTime = protoReader.ReadDouble();
    					break;
    				}
                case 4:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV6 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV6, protoReader);
    						driverItemV = driverItemV6;
    					}
    					driverItemV.trainingCost = protoReader.ReadDouble();
    					break;
    				}
                case 5:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV7 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV7, protoReader);
    						driverItemV = driverItemV7;
    					}
    					driverItemV.level = protoReader.ReadDouble();
    					break;
    				}
                case 6:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV8 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV8, protoReader);
    						driverItemV = driverItemV8;
    					}
    					driverItemV.wasUpgradeStarted = protoReader.ReadBoolean();
    					break;
    				}
                case 8:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV9 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV9, protoReader);
    						driverItemV = driverItemV9;
    					}
    					LorleMex.DriverItemV0 driverItemV10 = driverItemV;
    					string text2 = protoReader.ReadString();
    					if (text2 != null){
    						driverItemV10.Team = text2;
    					}
    					break;
    				}
                case 9:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV11 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV11, protoReader);
    						driverItemV = driverItemV11;
    					}
    					LorleMex.DriverItemV0 driverItemV12 = driverItemV;
    					string text3 = protoReader.ReadString();
    					if (text3 != null){
    						driverItemV12.Car = text3;
    					}
    					break;
    				}
                case 10:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV13 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV13, protoReader);
    						driverItemV = driverItemV13;
    					}
    					driverItemV.accuracy = protoReader.ReadDouble();
    					break;
    				}
                case 11:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV14 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV14, protoReader);
    						driverItemV = driverItemV14;
    					}
    					driverItemV.distance = protoReader.ReadDouble();
    					break;
    				}
                case 12:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV15 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV15, protoReader);
    						driverItemV = driverItemV15;
    					}
    					driverItemV.TeamMateChance = protoReader.ReadDouble();
    					break;
    				}
                case 13:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV16 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV16, protoReader);
    						driverItemV = driverItemV16;
    					}
    					driverItemV.EnemyChance = protoReader.ReadDouble();
    					break;
    				}
                case 14:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV17 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV17, protoReader);
    						driverItemV = driverItemV17;
    					}
    					driverItemV.AISpeed = protoReader.ReadDouble();
    					break;
    				}
                case 15:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV18 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV18, protoReader);
    						driverItemV = driverItemV18;
    					}
    					driverItemV.AttackEnemyMinDist = protoReader.ReadDouble();
    					break;
    				}
                case 16:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV19 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV19, protoReader);
    						driverItemV = driverItemV19;
    					}
    					LorleMex.DriverItemV0 driverItemV20 = driverItemV;
    					string text4 = protoReader.ReadString();
    					if (text4 != null){
    						driverItemV20.key = text4;
    					}
    					break;
    				}
                case 17:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV21 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV21, protoReader);
    						driverItemV = driverItemV21;
    					}
    					// reachedLevel sits at field 17, after key at 16; the field numbers, not
    					// the order of the cases, decide where each value lands.
    					driverItemV.reachedLevel = protoReader.ReadDouble();
    					break;
    				}
    			// Unknown numbers, including 7, are skipped with SkipField so a message carrying
    			// extra fields still loads. The instance is still created, so a message with only
    			// unknown fields returns an object rather than null.
    			default:{
    					if (driverItemV == null){
    						LorleMex.DriverItemV0 driverItemV22 = new LorleMex.DriverItemV0();
    						ProtoReader.NoteObject(driverItemV22, protoReader);
    						driverItemV = driverItemV22;
    					}
    					protoReader.SkipField();
    					break;
    				}
    		}
		}
        // Reached only when the message had no fields at all and no instance was passed in; the
        // result is a fresh default DriverItemV0.
        if (driverItemV == null){
            LorleMex.DriverItemV0 driverItemV24 = new LorleMex.DriverItemV0();
            ProtoReader.NoteObject(driverItemV24, protoReader);
            driverItemV = driverItemV24;
        }
		return driverItemV;
	}
    
    /// <summary>
    /// Writes each Cars entry as its own field-1 record and each Drivers entry as its own field-2
    /// record, so three cars produce three separate headers. A null or empty list writes nothing.
    /// </summary>
    private static void Write(LorleMex.BundleItem bundleItem, ProtoWriter protoWriter)
    {
    	// Only the exact BundleItem type is accepted; a subclass instance is rejected through
    	// ThrowUnexpectedSubtype instead of being written with only these fields.
    	if (bundleItem.GetType() != typeof(LorleMex.BundleItem)){
    		TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.BundleItem), bundleItem.GetType());
    	}
    	List<string> cars = bundleItem.Cars;
    	if (cars != null)
    	{
    		foreach (string item in cars)
    		{
    			// The second argument lines up with the protobuf wire type of the value that
    			// follows. It is 2 here for length-delimited strings, and in the writers below 1
    			// is used for doubles and 0 for varint integers and booleans.
    			WriteFieldHeader(1, 2, protoWriter);
    			ProtoWriter.WriteString(item, protoWriter);
    		}
    	}
    	List<string> drivers = bundleItem.Drivers;
    	if (drivers != null)
    	{
    		foreach (string item2 in drivers)
    		{
    			WriteFieldHeader(2, 2, protoWriter);
    			ProtoWriter.WriteString(item2, protoWriter);
    		}
    	}
    }
    
    /// <summary>
    /// Reads a BundleItem: field 1 fills Cars, field 2 fills Drivers, and any other number is
    /// skipped. A repeated field that shows up in several separate runs keeps appending to the same
    /// list.
    /// </summary>
    private static LorleMex.BundleItem Read(LorleMex.BundleItem bundleItem, ProtoReader protoReader)
	{
		// The loop stops when ReadFieldHeader returns zero at the end of the message.
		int wiretype;
		while ((wiretype = protoReader.ReadFieldHeader()) > 0)
		{
            // The nested ifs send field 2 to Drivers, field 1 to the outer else branch for Cars,
            // and every other number to SkipField.
            if (wiretype != 1){
    			if (wiretype != 2){
    				if (bundleItem == null){
    					LorleMex.BundleItem bundleItem3 = new LorleMex.BundleItem();
    					ProtoReader.NoteObject(bundleItem3, protoReader);
    					bundleItem = bundleItem3;
    				}
    				protoReader.SkipField();
    			}
    			else{
    				if (bundleItem == null){
    					LorleMex.BundleItem bundleItem4 = new LorleMex.BundleItem();
    					ProtoReader.NoteObject(bundleItem4, protoReader);
    					bundleItem = bundleItem4;
    				}
    				LorleMex.BundleItem bundleItem5 = bundleItem;
    				List<string> list = bundleItem5.Drivers;
    				List<string> list2 = list;
    				// An existing Drivers list is appended to rather than replaced, so reading
    				// into a populated object merges with what it holds; a new list is made only
    				// when the property was null.
    				List<string> obj = list ?? new List<string>();
    				// The current field number is captured so the loop below can keep taking
    				// consecutive headers with this same number.
    				int num = protoReader.FieldNumber;
    				// The outer loop has already read the first element's header, so one string is
    				// read unconditionally. TryReadFieldHeader then consumes the next header only
    				// when it repeats this number. For field 2 values x and y followed by field 1,
    				// both x and y land here and field 1 is left for the outer loop.
    				do{
    					obj.Add(protoReader.ReadString());
    				}
    				while (protoReader.TryReadFieldHeader(num));
    				List<string> list3;
    				// The list is assigned back only when it was newly created. When the existing
    				// list was used, list2 equals obj and nothing is set, because the items
    				// already went into it.
    				if ((list3 = ((list2 != obj) ? obj : null)) != null){
    					bundleItem5.Drivers = list3;
    				}
    			}
            }
            else{
				if (bundleItem == null){
					LorleMex.BundleItem bundleItem6 = new LorleMex.BundleItem();
					ProtoReader.NoteObject(bundleItem6, protoReader);
					bundleItem = bundleItem6;
				}
				LorleMex.BundleItem bundleItem7 = bundleItem;
				List<string> list4 = bundleItem7.Cars;
				List<string> list5 = list4;
				// Same merge rule as Drivers: an existing Cars list is reused, and a new one is
				// made only when the property was null.
				List<string> obj2 = list4 ?? new List<string>();
				int num2 = protoReader.FieldNumber;
				// Worked case: headers 1 "a", 1 "b", 2 "x", 1 "c" give Cars a and b from this
				// loop, then Drivers x, then a second pass here appends c to the same Cars list,
				// which ends as a, b, c.
				do{
					obj2.Add(protoReader.ReadString());
				}
				while (protoReader.TryReadFieldHeader(num2));
				List<string> list3;
				if ((list3 = ((list5 != obj2) ? obj2 : null)) != null){
					bundleItem7.Cars = list3;
				}
			}
	    }
        // An empty message yields a new BundleItem whose lists are whatever its constructor
        // leaves; no empty lists are built here.
        if (bundleItem == null){
            LorleMex.BundleItem bundleItem10 = new LorleMex.BundleItem();
            ProtoReader.NoteObject(bundleItem10, protoReader);
            bundleItem = bundleItem10;
        }
		return bundleItem;
	}
    
    /// <summary>
    /// Writes EngineItem fields 1 to 10 in number order, omitting zero doubles, a zero CarIndex,
    /// null strings and a false IsDelivered. The Read below must use the same numbers.
    /// </summary>
    private static void Write(LorleMex.EngineItem engineItem, ProtoWriter protoWriter)
    {
    	// The exact-type check matches the one in the BundleItem writer; subclasses are rejected.
    	if (engineItem.GetType() != typeof(LorleMex.EngineItem)){
    		TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.EngineItem), engineItem.GetType());
    	}
    	// A value of exactly 0.0 is not written, so after a round trip CPI holds whatever a fresh
    	// EngineItem starts with. Negative zero compares equal to 0.0 and is dropped too.
    	double cpi = engineItem.CPI;
    	if (cpi != 0.0){
    		WriteFieldHeader(1, 1, protoWriter);
    		ProtoWriter.WriteDouble(cpi, protoWriter);
    	}
    	string car = engineItem.Car;
    	if (car != null){
    		WriteFieldHeader(2, 2, protoWriter);
    		ProtoWriter.WriteString(car, protoWriter);
    	}
    	int carIndex = engineItem.CarIndex;
    	// CarIndex goes out as a varint through WriteInt32; only zero is skipped, so negative
    	// values are still written.
    	if (carIndex != 0){
    		WriteFieldHeader(3, 0, protoWriter);
    		ProtoWriter.WriteInt32(carIndex, protoWriter);
    	}
    	string prefab = engineItem.Prefab;
    	if (prefab != null){
    		WriteFieldHeader(4, 2, protoWriter);
    		ProtoWriter.WriteString(prefab, protoWriter);
    	}
    	double motorMax = engineItem.MotorMax;
    	if (motorMax != 0.0){
    		WriteFieldHeader(5, 1, protoWriter);
    		ProtoWriter.WriteDouble(motorMax, protoWriter);
    	}
    	double motorPerformance = engineItem.MotorPerformance;
    	if (motorPerformance != 0.0){
    		WriteFieldHeader(6, 1, protoWriter);
    		ProtoWriter.WriteDouble(motorPerformance, protoWriter);
    	}
    	double guiValue = engineItem.GuiValue;
    	if (guiValue != 0.0){
    		WriteFieldHeader(7, 1, protoWriter);
    		ProtoWriter.WriteDouble(guiValue, protoWriter);
    	}
    	// DeliverAt has no default check and is always written as field 8, in BclHelpers'
    	// length-delimited DateTime encoding, even when it holds DateTime.MinValue.
    	DateTime deliverAt = engineItem.DeliverAt;
    	WriteFieldHeader(8, 2, protoWriter);
    	BclHelpers.WriteDateTime(deliverAt, protoWriter);
    	bool isDelivered = engineItem.IsDelivered;
    	// Only true is written. When field 9 is missing, IsDelivered reads back as the instance's
    	// initial value.
    	if (isDelivered){
    		WriteFieldHeader(9, 0, protoWriter);
    		ProtoWriter.WriteBoolean(isDelivered, protoWriter);
    	}
    	// waitingTime is the last field, number 10; a zero value is omitted like the other
    	// doubles.
    	double waitingTime = engineItem.waitingTime;
    	if (waitingTime != 0.0){
    		WriteFieldHeader(10, 1, protoWriter);
    		ProtoWriter.WriteDouble(waitingTime, protoWriter);
    	}
    }
    
	/// <summary>
	/// Mirrors the EngineItem writer: field numbers 1 to 10 map to the same properties, each case
	/// creates the instance on demand, and numbers the writer never emits are skipped.
	/// </summary>
	private static LorleMex.EngineItem Read(LorleMex.EngineItem engineItem, ProtoReader protoReader)
	{
		int wiretype;
		while ((wiretype = protoReader.ReadFieldHeader()) > 0)
		{
			switch (wiretype)
			{
			case 1:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem2 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem2, protoReader);
					engineItem = engineItem2;
				}
				// CPI is read as a fixed 64-bit double, matching the writer's WriteDouble under
				// wire type 1.
				engineItem.CPI = protoReader.ReadDouble();
				break;
			case 2:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem3 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem3, protoReader);
					engineItem = engineItem3;
				}
				LorleMex.EngineItem engineItem4 = engineItem;
				// A null string keeps the existing Car value; the same applies to Prefab at field
				// 4.
				string text = protoReader.ReadString();
				if (text != null)
				{
					engineItem4.Car = text;
				}
				break;
			case 3:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem5 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem5, protoReader);
					engineItem = engineItem5;
				}
				// ReadInt32 decodes the varint that WriteInt32 produced for field 3.
				engineItem.CarIndex = protoReader.ReadInt32();
				break;
			case 4:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem6 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem6, protoReader);
					engineItem = engineItem6;
				}
				LorleMex.EngineItem engineItem7 = engineItem;
				string text2 = protoReader.ReadString();
				if (text2 != null)
				{
					engineItem7.Prefab = text2;
				}
				break;
			case 5:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem8 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem8, protoReader);
					engineItem = engineItem8;
				}
				engineItem.MotorMax = protoReader.ReadDouble();
				break;
			case 6:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem9 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem9, protoReader);
					engineItem = engineItem9;
				}
				engineItem.MotorPerformance = protoReader.ReadDouble();
				break;
			case 7:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem10 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem10, protoReader);
					engineItem = engineItem10;
				}
				engineItem.GuiValue = protoReader.ReadDouble();
				break;
			case 8:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem11 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem11, protoReader);
					engineItem = engineItem11;
				}
				// ReadDateTime consumes the whole field-8 sub-message written by
				// BclHelpers.WriteDateTime.
				engineItem.DeliverAt = BclHelpers.ReadDateTime(protoReader);
				break;
			case 9:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem12 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem12, protoReader);
					engineItem = engineItem12;
				}
				engineItem.IsDelivered = protoReader.ReadBoolean();
				break;
			case 10:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem13 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem13, protoReader);
					engineItem = engineItem13;
				}
				engineItem.waitingTime = protoReader.ReadDouble();
				break;
			default:
				if (engineItem == null)
				{
					LorleMex.EngineItem engineItem14 = new LorleMex.EngineItem();
					ProtoReader.NoteObject(engineItem14, protoReader);
					engineItem = engineItem14;
				}
                // Skipping unknown fields keeps the reader positioned at the next header, so later
                // known fields are still read.
                protoReader.SkipField();
				break;
			}
		}
		
		// An empty message with no instance supplied still yields a new EngineItem, never null.
		if (engineItem == null)
		{
			LorleMex.EngineItem engineItem15 = new LorleMex.EngineItem();
			ProtoReader.NoteObject(engineItem15, protoReader);
			engineItem = engineItem15;
		}
		return engineItem;
	}

    
	/// <summary>
	/// Uses the same layout as EngineItem for fields 1 to 4, but from 5 on the numbers shift:
	/// GuiValue is 5, AirDrag 6, DeliverAt 7, IsDelivered 8 and waitingTime 9. TransmissionItem
	/// data read with the EngineItem reader would land in the wrong properties.
	/// </summary>
	private static void Write(LorleMex.TransmissionItem transmissionItem, ProtoWriter protoWriter)
    {
    	// Subclasses are rejected here as in the other writers.
    	if (transmissionItem.GetType() != typeof(LorleMex.TransmissionItem)){
    		TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.TransmissionItem), transmissionItem.GetType());
    	}
    	double cpi = transmissionItem.CPI;
    	if (cpi != 0.0){
    		WriteFieldHeader(1, 1, protoWriter);
    		ProtoWriter.WriteDouble(cpi, protoWriter);
    	}
    	string car = transmissionItem.Car;
    	if (car != null){
    		WriteFieldHeader(2, 2, protoWriter);
    		ProtoWriter.WriteString(car, protoWriter);
    	}
    	int carIndex = transmissionItem.CarIndex;
    	if (carIndex != 0){
    		WriteFieldHeader(3, 0, protoWriter);
    		ProtoWriter.WriteInt32(carIndex, protoWriter);
    	}
    	string prefab = transmissionItem.Prefab;
    	if (prefab != null){
    		WriteFieldHeader(4, 2, protoWriter);
    		ProtoWriter.WriteString(prefab, protoWriter);
    	}
    	double guiValue = transmissionItem.GuiValue;
    	if (guiValue != 0.0){
    		WriteFieldHeader(5, 1, protoWriter);
    		ProtoWriter.WriteDouble(guiValue, protoWriter);
    	}
    	double airDrag = transmissionItem.AirDrag;
    	if (airDrag != 0.0){
    		WriteFieldHeader(6, 1, protoWriter);
    		ProtoWriter.WriteDouble(airDrag, protoWriter);
    	}
    	DateTime deliverAt = transmissionItem.DeliverAt;
    	// DeliverAt is written unconditionally, as in the other item writers, here under field 7.
    	WriteFieldHeader(7, 2, protoWriter);
    	BclHelpers.WriteDateTime(deliverAt, protoWriter);
    	bool isDelivered = transmissionItem.IsDelivered;
    	if (isDelivered){
    		WriteFieldHeader(8, 0, protoWriter);
    		ProtoWriter.WriteBoolean(isDelivered, protoWriter);
    	}
    	double waitingTime = transmissionItem.waitingTime;
    	if (waitingTime != 0.0){
    		WriteFieldHeader(9, 1, protoWriter);
    		ProtoWriter.WriteDouble(waitingTime, protoWriter);
    	}
    }
    
	/// <summary>
	/// Reads fields 1 to 9 using the TransmissionItem numbering. Field 10, which the EngineItem and
	/// ExhaustItem layouts use for waitingTime, is skipped here.
	/// </summary>
	private static LorleMex.TransmissionItem Read(LorleMex.TransmissionItem transmissionItem, ProtoReader protoReader)
	{
		int wiretype;
		while ((wiretype = protoReader.ReadFieldHeader()) > 0)
		{
			switch (wiretype)
			{
			case 1:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem2 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem2, protoReader);
					transmissionItem = transmissionItem2;
				}
				transmissionItem.CPI = protoReader.ReadDouble();
				break;
			case 2:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem3 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem3, protoReader);
					transmissionItem = transmissionItem3;
				}
				LorleMex.TransmissionItem transmissionItem4 = transmissionItem;
				string text = protoReader.ReadString();
				if (text != null)
				{
					transmissionItem4.Car = text;
				}
				break;
			case 3:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem5 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem5, protoReader);
					transmissionItem = transmissionItem5;
				}
				transmissionItem.CarIndex = protoReader.ReadInt32();
				break;
			case 4:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem6 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem6, protoReader);
					transmissionItem = transmissionItem6;
				}
				LorleMex.TransmissionItem transmissionItem7 = transmissionItem;
				string text2 = protoReader.ReadString();
				if (text2 != null)
				{
					transmissionItem7.Prefab = text2;
				}
				break;
			case 5:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem8 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem8, protoReader);
					transmissionItem = transmissionItem8;
				}
				transmissionItem.GuiValue = protoReader.ReadDouble();
				break;
			case 6:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem9 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem9, protoReader);
					transmissionItem = transmissionItem9;
				}
				// AirDrag is field 6 here, where the EngineItem layout puts MotorPerformance.
				transmissionItem.AirDrag = protoReader.ReadDouble();
				break;
			case 7:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem10 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem10, protoReader);
					transmissionItem = transmissionItem10;
				}
				// Field 7 here is DeliverAt, matching the writer above.
				transmissionItem.DeliverAt = BclHelpers.ReadDateTime(protoReader);
				break;
			case 8:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem11 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem11, protoReader);
					transmissionItem = transmissionItem11;
				}
				transmissionItem.IsDelivered = protoReader.ReadBoolean();
				break;
			case 9:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem12 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem12, protoReader);
					transmissionItem = transmissionItem12;
				}
				transmissionItem.waitingTime = protoReader.ReadDouble();
				break;
			default:
				if (transmissionItem == null)
				{
					LorleMex.TransmissionItem transmissionItem13 = new LorleMex.TransmissionItem();
					ProtoReader.NoteObject(transmissionItem13, protoReader);
					transmissionItem = transmissionItem13;
				}
                protoReader.SkipField();
				break;
			}
		}
		
		// Fallback for an empty message with no supplied instance: a new default TransmissionItem
		// is returned.
		if (transmissionItem == null)
		{
			LorleMex.TransmissionItem transmissionItem14 = new LorleMex.TransmissionItem();
			ProtoReader.NoteObject(transmissionItem14, protoReader);
			transmissionItem = transmissionItem14;
		}
		return transmissionItem;
	}

	/// <summary>
	/// Extends the TransmissionItem layout with a Sound string at field 7, which moves DeliverAt,
	/// IsDelivered and waitingTime to 8, 9 and 10. These end up on the same numbers that EngineItem
	/// uses for them.
	/// </summary>
	private static void Write(LorleMex.ExhaustItem exhaustItem, ProtoWriter protoWriter)
    {
    	if (exhaustItem.GetType() != typeof(LorleMex.ExhaustItem)){
    		TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ExhaustItem), exhaustItem.GetType());
    	}
    	double cpi = exhaustItem.CPI;
    	if (cpi != 0.0){
    		WriteFieldHeader(1, 1, protoWriter);
    		ProtoWriter.WriteDouble(cpi, protoWriter);
    	}
    	string car = exhaustItem.Car;
    	if (car != null){
    		WriteFieldHeader(2, 2, protoWriter);
    		ProtoWriter.WriteString(car, protoWriter);
    	}
    	int carIndex = exhaustItem.CarIndex;
    	if (carIndex != 0){
    		WriteFieldHeader(3, 0, protoWriter);
    		ProtoWriter.WriteInt32(carIndex, protoWriter);
    	}
    	string prefab = exhaustItem.Prefab;
    	if (prefab != null){
    		WriteFieldHeader(4, 2, protoWriter);
    		ProtoWriter.WriteString(prefab, protoWriter);
    	}
    	double guiValue = exhaustItem.GuiValue;
    	if (guiValue != 0.0){
    		WriteFieldHeader(5, 1, protoWriter);
    		ProtoWriter.WriteDouble(guiValue, protoWriter);
    	}
    	double airDrag = exhaustItem.AirDrag;
    	if (airDrag != 0.0){
    		WriteFieldHeader(6, 1, protoWriter);
    		ProtoWriter.WriteDouble(airDrag, protoWriter);
    	}
    	// A null Sound is omitted; an empty string is still written, as a zero-length field.
    	string sound = exhaustItem.Sound;
    	if (sound != null){
    		WriteFieldHeader(7, 2, protoWriter);
    		ProtoWriter.WriteString(sound, protoWriter);
    	}
    	DateTime deliverAt = exhaustItem.DeliverAt;
    	WriteFieldHeader(8, 2, protoWriter);
    	BclHelpers.WriteDateTime(deliverAt, protoWriter);
    	bool isDelivered = exhaustItem.IsDelivered;
    	if (isDelivered){
    		WriteFieldHeader(9, 0, protoWriter);
    		ProtoWriter.WriteBoolean(isDelivered, protoWriter);
    	}
    	double waitingTime = exhaustItem.waitingTime;
    	if (waitingTime != 0.0){
    		WriteFieldHeader(10, 1, protoWriter);
    		ProtoWriter.WriteDouble(waitingTime, protoWriter);
    	}
    }
    
	/// <summary>
	/// Reads the ExhaustItem numbering, fields 1 to 10 with Sound at 7; other numbers are skipped.
	/// </summary>
	private static LorleMex.ExhaustItem Read(LorleMex.ExhaustItem exhaustItem, ProtoReader protoReader)
	{
		int wiretype;
		while ((wiretype = protoReader.ReadFieldHeader()) > 0)
		{
			switch (wiretype)
			{
			case 1:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem2 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem2, protoReader);
					exhaustItem = exhaustItem2;
				}
				exhaustItem.CPI = protoReader.ReadDouble();
				break;
			case 2:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem3 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem3, protoReader);
					exhaustItem = exhaustItem3;
				}
				LorleMex.ExhaustItem exhaustItem4 = exhaustItem;
				string text = protoReader.ReadString();
				if (text != null)
				{
					exhaustItem4.Car = text;
				}
				break;
			case 3:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem5 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem5, protoReader);
					exhaustItem = exhaustItem5;
				}
				exhaustItem.CarIndex = protoReader.ReadInt32();
				break;
			case 4:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem6 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem6, protoReader);
					exhaustItem = exhaustItem6;
				}
				LorleMex.ExhaustItem exhaustItem7 = exhaustItem;
				string text2 = protoReader.ReadString();
				if (text2 != null)
				{
					exhaustItem7.Prefab = text2;
				}
				break;
			case 5:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem8 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem8, protoReader);
					exhaustItem = exhaustItem8;
				}
				exhaustItem.GuiValue = protoReader.ReadDouble();
				break;
			case 6:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem9 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem9, protoReader);
					exhaustItem = exhaustItem9;
				}
				exhaustItem.AirDrag = protoReader.ReadDouble();
				break;
			case 7:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem10 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem10, protoReader);
					exhaustItem = exhaustItem10;
				}
				LorleMex.ExhaustItem exhaustItem11 = exhaustItem;
				// A null result leaves Sound unchanged, so merging into an existing ExhaustItem
				// keeps its earlier value.
				string text3 = protoReader.ReadString();
				if (text3 != null)
				{
					exhaustItem11.Sound = text3;
				}
				break;
			case 8:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem12 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem12, protoReader);
					exhaustItem = exhaustItem12;
				}
				// DeliverAt is field 8 in this layout, one higher than in TransmissionItem because
				// Sound takes 7.
				exhaustItem.DeliverAt = BclHelpers.ReadDateTime(protoReader);
				break;
			case 9:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem13 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem13, protoReader);
					exhaustItem = exhaustItem13;
				}
				exhaustItem.IsDelivered = protoReader.ReadBoolean();
				break;
			case 10:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem14 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem14, protoReader);
					exhaustItem = exhaustItem14;
				}
				exhaustItem.waitingTime = protoReader.ReadDouble();
				break;
			default:
				if (exhaustItem == null)
				{
					LorleMex.ExhaustItem exhaustItem15 = new LorleMex.ExhaustItem();
					ProtoReader.NoteObject(exhaustItem15, protoReader);
					exhaustItem = exhaustItem15;
				}
                protoReader.SkipField();
				break;
			}
		}
		
		// Fallback for an empty message: a new ExhaustItem is returned.
		if (exhaustItem == null)
		{
			LorleMex.ExhaustItem exhaustItem16 = new LorleMex.ExhaustItem();
			ProtoReader.NoteObject(exhaustItem16, protoReader);
			exhaustItem = exhaustItem16;
		}
		return exhaustItem;
	}    
}
