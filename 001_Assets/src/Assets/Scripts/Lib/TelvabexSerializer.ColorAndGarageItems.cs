/*
 * Reads and writes the protobuf wire form of a set of game item types and of the profile's
 * versioned subtypes, as private static overloads of a TypeModel whose other parts call them. Each
 * class writer first rejects derived runtime types. It then emits fields in ascending field-number
 * order, leaving out null strings and zero numbers, while DateTime fields and some nested colors
 * are always written. Each reader loops over field headers until the reader reports 0. It creates
 * and registers the target object on the first field it meets and skips field numbers it does not
 * know. Nested MyColor values travel as length-delimited sub-messages, bracketed by paired
 * StartSubItem and EndSubItem calls on both the writing and the reading side.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

public partial class TelvabexSerializer : TypeModel
{

	/// <summary>
	/// Fills an existing SmokeItem, or builds one from the current message when the argument is
	/// null. Fields 1, 2 and 4 are strings and field 3 is a nested MyColor. A string field that
	/// decodes to null leaves the property as it was, so reading into a populated instance
	/// overwrites only what the stream carries.
	/// </summary>
	private static LorleMex.SmokeItem Read(LorleMex.SmokeItem smokeItem, ProtoReader protoReader)
	{
		int fieldNumber;
		// ReadFieldHeader returns the next field number and returns 0 at the end of the current
		// message or sub-message, which ends the loop.
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						// The instance is created lazily inside whichever case runs first, which
						// is why the same null check appears in every case. NoteObject records the
						// new object with the reader before any of its data, including nested
						// data, is read.
						if (smokeItem == null)
						{
							LorleMex.SmokeItem newObject = new LorleMex.SmokeItem();
							ProtoReader.NoteObject(newObject, protoReader);
							smokeItem = newObject;
						}
						// ReadString decodes a length-delimited UTF-8 field, matching wire type 2
						// on the writing side.
						string prefab = protoReader.ReadString();
						if (prefab != null)
						{
							smokeItem.Prefab = prefab;
						}
						break;
					}
				case 2:
					{
						if (smokeItem == null)
						{
							LorleMex.SmokeItem newObject = new LorleMex.SmokeItem();
							ProtoReader.NoteObject(newObject, protoReader);
							smokeItem = newObject;
						}
						string car = protoReader.ReadString();
						if (car != null)
						{
							smokeItem.Car = car;
						}
						break;
					}
				case 3:
					{
						if (smokeItem == null)
						{
							LorleMex.SmokeItem newObject = new LorleMex.SmokeItem();
							ProtoReader.NoteObject(newObject, protoReader);
							smokeItem = newObject;
						}
						// The nested color is read between StartSubItem and EndSubItem, which
						// confines the inner ReadFieldHeader loop to the length-delimited bytes of
						// field 3; without the pair, the color loop would consume the rest of the
						// outer message. The value Read returns is stored back into ColorValue, so
						// the property ends up holding what the nested read produced from its old
						// components.
						LorleMex.SmokeItem oldVal = smokeItem;
						SubItemToken key0 = ProtoReader.StartSubItem(protoReader);
						LorleMex.MyColor newValue = TelvabexSerializer.Read(oldVal.ColorValue, protoReader);
						ProtoReader.EndSubItem(key0, protoReader);
						oldVal.ColorValue = newValue;
						break;
					}
				case 4:
					{
						if (smokeItem == null)
						{
							LorleMex.SmokeItem newObject = new LorleMex.SmokeItem();
							ProtoReader.NoteObject(newObject, protoReader);
							smokeItem = newObject;
						}
						string key = protoReader.ReadString();
						if (key != null)
						{
							smokeItem.Key = key;
						}
						break;
					}
				// Unknown field numbers are skipped rather than rejected, so data carrying extra
				// fields still loads. SkipField uses the wire type from the header to know how
				// many bytes to pass over.
				default:
					{
						if (smokeItem == null)
						{
							LorleMex.SmokeItem newObject = new LorleMex.SmokeItem();
							ProtoReader.NoteObject(newObject, protoReader);
							smokeItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		// A message with no fields at all still yields a new, registered SmokeItem instead of
		// null. The same holds for the class readers below.
		if (smokeItem == null)
		{
			LorleMex.SmokeItem newObject = new LorleMex.SmokeItem();
			ProtoReader.NoteObject(newObject, protoReader);
			smokeItem = newObject;
		}
		return smokeItem;
	}

	/// <summary>
	/// Writes a ServiceItem as fields 1 to 12 in order. Only the exact ServiceItem type is
	/// accepted: any derived runtime type reaches ThrowUnexpectedSubtype, because this layout has
	/// no subtype fields. A null argument throws at GetType before anything is written.
	/// </summary>
	private static void Write(LorleMex.ServiceItem serviceItem, ProtoWriter protoWriter)
	{
		if (serviceItem.GetType() != typeof(LorleMex.ServiceItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ServiceItem), serviceItem.GetType());
		}
		// Integers are written as varints (wire type 0) and only when nonzero, so a zero value
		// costs no bytes. On reading, the absent field leaves the target as it was, which is 0 for
		// a freshly created object. A negative value such as -1 is still written, taking ten bytes
		// as a varint.
		int num = serviceItem.Races;
		if (num != 0)
		{
			TelvabexSerializer.WriteFieldHeader(1, 0, protoWriter);
			ProtoWriter.WriteInt32(num, protoWriter);
		}
		// Strings use wire type 2 (length-delimited) and are written only when not null; a null
		// Type is simply absent from the message.
		string text = serviceItem.Type;
		if (text != null)
		{
			TelvabexSerializer.WriteFieldHeader(2, 2, protoWriter);
			ProtoWriter.WriteString(text, protoWriter);
		}
		string text2 = serviceItem.Car;
		if (text2 != null)
		{
			TelvabexSerializer.WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(text2, protoWriter);
		}
		int carIndex = serviceItem.CarIndex;
		if (carIndex != 0)
		{
			TelvabexSerializer.WriteFieldHeader(4, 0, protoWriter);
			ProtoWriter.WriteInt32(carIndex, protoWriter);
		}
		string serviceName = serviceItem.ServiceName;
		if (serviceName != null)
		{
			TelvabexSerializer.WriteFieldHeader(5, 2, protoWriter);
			ProtoWriter.WriteString(serviceName, protoWriter);
		}
		int num2 = serviceItem.serviceTime;
		if (num2 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(6, 0, protoWriter);
			ProtoWriter.WriteInt32(num2, protoWriter);
		}
		int num3 = serviceItem.serviceCost;
		if (num3 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(7, 0, protoWriter);
			ProtoWriter.WriteInt32(num3, protoWriter);
		}
		int num4 = serviceItem.repairTime;
		if (num4 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(8, 0, protoWriter);
			ProtoWriter.WriteInt32(num4, protoWriter);
		}
		int num5 = serviceItem.repairCost;
		if (num5 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(9, 0, protoWriter);
			ProtoWriter.WriteInt32(num5, protoWriter);
		}
		// The bool is written only when true, so field 10 either is missing or carries true.
		bool flag = serviceItem.wasServiceStarted;
		if (flag)
		{
			TelvabexSerializer.WriteFieldHeader(10, 0, protoWriter);
			ProtoWriter.WriteBoolean(flag, protoWriter);
		}
		// The double uses wire type 1, a fixed 8 bytes. Negative zero compares equal to 0 and is
		// therefore omitted, while NaN compares unequal to 0 and is written.
		double num6 = serviceItem.health;
		if (num6 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(11, 1, protoWriter);
			ProtoWriter.WriteDouble(num6, protoWriter);
		}
		// dateTime has no default check, so field 12 appears in every ServiceItem message.
		// BclHelpers encodes it as its own nested value, which is why the header uses wire type 2.
		DateTime dateTime = serviceItem.dateTime;
		TelvabexSerializer.WriteFieldHeader(12, 2, protoWriter);
		BclHelpers.WriteDateTime(dateTime, protoWriter);
	}

	/// <summary>
	/// Mirrors the ServiceItem writer field by field. Numeric and bool fields are assigned whenever
	/// their header appears, including an explicit 0 that the writer itself would never emit,
	/// whereas string fields keep the old value when the decoded string is null.
	/// </summary>
	private static LorleMex.ServiceItem Read(LorleMex.ServiceItem serviceItem, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						// Races is field 1, taken as a 32-bit varint in the same form WriteInt32
						// produced.
						serviceItem.Races = protoReader.ReadInt32();
						break;
					}
				case 2:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						string type = protoReader.ReadString();
						if (type != null)
						{
							serviceItem.Type = type;
						}
						break;
					}
				case 3:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						string car = protoReader.ReadString();
						if (car != null)
						{
							serviceItem.Car = car;
						}
						break;
					}
				case 4:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.CarIndex = protoReader.ReadInt32();
						break;
					}
				case 5:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						string serviceName = protoReader.ReadString();
						if (serviceName != null)
						{
							serviceItem.ServiceName = serviceName;
						}
						break;
					}
				case 6:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.serviceTime = protoReader.ReadInt32();
						break;
					}
				case 7:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.serviceCost = protoReader.ReadInt32();
						break;
					}
				case 8:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.repairTime = protoReader.ReadInt32();
						break;
					}
				case 9:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.repairCost = protoReader.ReadInt32();
						break;
					}
				case 10:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.wasServiceStarted = protoReader.ReadBoolean();
						break;
					}
				case 11:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						serviceItem.health = protoReader.ReadDouble();
						break;
					}
				case 12:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						// BclHelpers.ReadDateTime is the counterpart of WriteDateTime in the
						// writer, so both sides must keep the BclHelpers form for field 12.
						serviceItem.dateTime = BclHelpers.ReadDateTime(protoReader);
						break;
					}
				default:
					{
						if (serviceItem == null)
						{
							LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
							ProtoReader.NoteObject(newObject, protoReader);
							serviceItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		if (serviceItem == null)
		{
			LorleMex.ServiceItem newObject = new LorleMex.ServiceItem();
			ProtoReader.NoteObject(newObject, protoReader);
			serviceItem = newObject;
		}
		return serviceItem;
	}

	/// <summary>
	/// Writes the three color components as fields 1 to 3, each with wire type 1. Components equal
	/// to 0 are skipped. For example, (0.5, 0, 1) emits only fields 1 and 3, which is 18 bytes: one
	/// header byte plus eight data bytes for each.
	/// </summary>
	private static void Write(LorleMex.MyColor myColor, ProtoWriter protoWriter)
	{
		double num = myColor.r;
		if (num != 0)
		{
			TelvabexSerializer.WriteFieldHeader(1, 1, protoWriter);
			ProtoWriter.WriteDouble(num, protoWriter);
		}
		double num2 = myColor.g;
		if (num2 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(2, 1, protoWriter);
			ProtoWriter.WriteDouble(num2, protoWriter);
		}
		double num3 = myColor.b;
		if (num3 != 0)
		{
			TelvabexSerializer.WriteFieldHeader(3, 1, protoWriter);
			ProtoWriter.WriteDouble(num3, protoWriter);
		}
	}

	/// <summary>
	/// Updates the given color from the stream and returns it, without creating or registering an
	/// object, so it starts from whatever value the caller passes. A component missing from the
	/// stream keeps its old value. For example, if ColorValue was (1, 1, 1) and the sub-message
	/// holds only field 2 with 0.25, the result is (1, 0.25, 1).
	/// </summary>
	private static LorleMex.MyColor Read(LorleMex.MyColor result, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						result.r = protoReader.ReadDouble();
						break;
					}
				case 2:
					{
						result.g = protoReader.ReadDouble();
						break;
					}
				case 3:
					{
						result.b = protoReader.ReadDouble();
						break;
					}
				default:
					{
						protoReader.SkipField();
						break;
					}
			}
		}
		return result;
	}

	/// <summary>
	/// Writes a ColorItem's Key, Category and Car as optional strings in fields 1 to 3, after the
	/// exact-type check.
	/// </summary>
	private static void Write(LorleMex.ColorItem colorItem, ProtoWriter protoWriter)
	{
		if (colorItem.GetType() != typeof(LorleMex.ColorItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ColorItem), colorItem.GetType());
		}
		string key = colorItem.Key;
		if (key != null)
		{
			TelvabexSerializer.WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(key, protoWriter);
		}
		string category = colorItem.Category;
		if (category != null)
		{
			TelvabexSerializer.WriteFieldHeader(2, 2, protoWriter);
			ProtoWriter.WriteString(category, protoWriter);
		}
		string car = colorItem.Car;
		if (car != null)
		{
			TelvabexSerializer.WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(car, protoWriter);
		}
	}

	/// <summary>
	/// Reads the three ColorItem strings back. An empty message still returns a new, registered
	/// ColorItem with none of them set.
	/// </summary>
	private static LorleMex.ColorItem Read(LorleMex.ColorItem colorItem, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						if (colorItem == null)
						{
							LorleMex.ColorItem newObject = new LorleMex.ColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							colorItem = newObject;
						}
						string key = protoReader.ReadString();
						if (key != null)
						{
							colorItem.Key = key;
						}
						break;
					}
				case 2:
					{
						if (colorItem == null)
						{
							LorleMex.ColorItem newObject = new LorleMex.ColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							colorItem = newObject;
						}
						string category = protoReader.ReadString();
						if (category != null)
						{
							colorItem.Category = category;
						}
						break;
					}
				case 3:
					{
						if (colorItem == null)
						{
							LorleMex.ColorItem newObject = new LorleMex.ColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							colorItem = newObject;
						}
						string car = protoReader.ReadString();
						if (car != null)
						{
							colorItem.Car = car;
						}
						break;
					}
				default:
					{
						if (colorItem == null)
						{
							LorleMex.ColorItem newObject = new LorleMex.ColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							colorItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		if (colorItem == null)
		{
			LorleMex.ColorItem newObject = new LorleMex.ColorItem();
			ProtoReader.NoteObject(newObject, protoReader);
			colorItem = newObject;
		}
		return colorItem;
	}

	/// <summary>
	/// Writes four optional strings as fields 1 to 4, then ColorValue as field 5. The color is
	/// written even when all of its components are zero; in that case the sub-message is empty and
	/// only the header and a zero length appear.
	/// </summary>
	private static void Write(LorleMex.TireColorItem tireColorItem, ProtoWriter protoWriter)
	{
		if (tireColorItem.GetType() != typeof(LorleMex.TireColorItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.TireColorItem), tireColorItem.GetType());
		}
		string paintName = tireColorItem.PaintName;
		if (paintName != null)
		{
			TelvabexSerializer.WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(paintName, protoWriter);
		}
		string car = tireColorItem.Car;
		if (car != null)
		{
			TelvabexSerializer.WriteFieldHeader(2, 2, protoWriter);
			ProtoWriter.WriteString(car, protoWriter);
		}
		string colorName = tireColorItem.ColorName;
		if (colorName != null)
		{
			TelvabexSerializer.WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(colorName, protoWriter);
		}
		string key = tireColorItem.Key;
		if (key != null)
		{
			TelvabexSerializer.WriteFieldHeader(4, 2, protoWriter);
			ProtoWriter.WriteString(key, protoWriter);
		}
		LorleMex.MyColor item = tireColorItem.ColorValue;
		TelvabexSerializer.WriteFieldHeader(5, 2, protoWriter);
		// StartSubItem opens a length-delimited block whose length is known only after the nested
		// Write has run. EndSubItem with the same token closes it, so the two calls must stay
		// paired around exactly one nested write. No instance is passed to StartSubItem here.
		SubItemToken key0 = ProtoWriter.StartSubItem(null, protoWriter);
		TelvabexSerializer.Write(item, protoWriter);
		ProtoWriter.EndSubItem(key0, protoWriter);
	}

	/// <summary>
	/// Reads a TireColorItem. Field 5 is read as a nested color between StartSubItem and
	/// EndSubItem, starting from the instance's current ColorValue, just as in the SmokeItem
	/// reader.
	/// </summary>
	private static LorleMex.TireColorItem Read(LorleMex.TireColorItem tireColorItem, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						if (tireColorItem == null)
						{
							LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							tireColorItem = newObject;
						}
						string paintName = protoReader.ReadString();
						if (paintName != null)
						{
							tireColorItem.PaintName = paintName;
						}
						break;
					}
				case 2:
					{
						if (tireColorItem == null)
						{
							LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							tireColorItem = newObject;
						}
						string car = protoReader.ReadString();
						if (car != null)
						{
							tireColorItem.Car = car;
						}
						break;
					}
				case 3:
					{
						if (tireColorItem == null)
						{
							LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							tireColorItem = newObject;
						}
						string colorName = protoReader.ReadString();
						if (colorName != null)
						{
							tireColorItem.ColorName = colorName;
						}
						break;
					}
				case 4:
					{
						if (tireColorItem == null)
						{
							LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							tireColorItem = newObject;
						}
						string key = protoReader.ReadString();
						if (key != null)
						{
							tireColorItem.Key = key;
						}
						break;
					}
				case 5:
					{
						if (tireColorItem == null)
						{
							LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							tireColorItem = newObject;
						}
						LorleMex.TireColorItem oldVal = tireColorItem;
						SubItemToken key0 = ProtoReader.StartSubItem(protoReader);
						LorleMex.MyColor newValue = TelvabexSerializer.Read(oldVal.ColorValue, protoReader);
						ProtoReader.EndSubItem(key0, protoReader);
						oldVal.ColorValue = newValue;
						break;
					}
				default:
					{
						if (tireColorItem == null)
						{
							LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							tireColorItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		if (tireColorItem == null)
		{
			LorleMex.TireColorItem newObject = new LorleMex.TireColorItem();
			ProtoReader.NoteObject(newObject, protoReader);
			tireColorItem = newObject;
		}
		return tireColorItem;
	}

	/// <summary>
	/// Writes a GarageItem: Key and Prefab as optional strings, Level as an optional varint, and
	/// DeliverAt as a BclHelpers date in field 4.
	/// </summary>
	private static void Write(LorleMex.GarageItem garageItem, ProtoWriter protoWriter)
	{
		if (garageItem.GetType() != typeof(LorleMex.GarageItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GarageItem), garageItem.GetType());
		}
		string key = garageItem.Key;
		if (key != null)
		{
			TelvabexSerializer.WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(key, protoWriter);
		}
		int level = garageItem.Level;
		if (level != 0)
		{
			TelvabexSerializer.WriteFieldHeader(2, 0, protoWriter);
			ProtoWriter.WriteInt32(level, protoWriter);
		}
		string prefab = garageItem.Prefab;
		if (prefab != null)
		{
			TelvabexSerializer.WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(prefab, protoWriter);
		}
		// DeliverAt is written unconditionally, so every GarageItem message carries field 4, even
		// for a default DateTime.
		DateTime deliverAt = garageItem.DeliverAt;
		TelvabexSerializer.WriteFieldHeader(4, 2, protoWriter);
		BclHelpers.WriteDateTime(deliverAt, protoWriter);
	}

	/// <summary>
	/// Reads a GarageItem. Field 2 must arrive as a varint to match ReadInt32, and DeliverAt comes
	/// back through the BclHelpers counterpart of the writer's field 4.
	/// </summary>
	private static LorleMex.GarageItem Read(LorleMex.GarageItem garageItem, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						if (garageItem == null)
						{
							LorleMex.GarageItem newObject = new LorleMex.GarageItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageItem = newObject;
						}
						string key = protoReader.ReadString();
						if (key != null)
						{
							garageItem.Key = key;
						}
						break;
					}
				case 2:
					{
						if (garageItem == null)
						{
							LorleMex.GarageItem newObject = new LorleMex.GarageItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageItem = newObject;
						}
						garageItem.Level = protoReader.ReadInt32();
						break;
					}
				case 3:
					{
						if (garageItem == null)
						{
							LorleMex.GarageItem newObject = new LorleMex.GarageItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageItem = newObject;
						}
						string prefab = protoReader.ReadString();
						if (prefab != null)
						{
							garageItem.Prefab = prefab;
						}
						break;
					}
				case 4:
					{
						if (garageItem == null)
						{
							LorleMex.GarageItem newObject = new LorleMex.GarageItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageItem = newObject;
						}
						garageItem.DeliverAt = BclHelpers.ReadDateTime(protoReader);
						break;
					}
				default:
					{
						if (garageItem == null)
						{
							LorleMex.GarageItem newObject = new LorleMex.GarageItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		if (garageItem == null)
		{
			LorleMex.GarageItem newObject = new LorleMex.GarageItem();
			ProtoReader.NoteObject(newObject, protoReader);
			garageItem = newObject;
		}
		return garageItem;
	}

	/// <summary>
	/// GarageDecorItem has a different wire layout from GarageItem: Level is a double with wire
	/// type 1, and the extra int field MaxLevel takes field 4, which moves DeliverAt to field 5.
	/// </summary>
	private static void Write(LorleMex.GarageDecorItem garageDecorItem, ProtoWriter protoWriter)
	{
		if (garageDecorItem.GetType() != typeof(LorleMex.GarageDecorItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GarageDecorItem), garageDecorItem.GetType());
		}
		string key = garageDecorItem.Key;
		if (key != null)
		{
			TelvabexSerializer.WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(key, protoWriter);
		}
		double level = garageDecorItem.Level;
		if (level != 0)
		{
			TelvabexSerializer.WriteFieldHeader(2, 1, protoWriter);
			ProtoWriter.WriteDouble(level, protoWriter);
		}
		string prefab = garageDecorItem.Prefab;
		if (prefab != null)
		{
			TelvabexSerializer.WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(prefab, protoWriter);
		}
		int maxLevel = garageDecorItem.MaxLevel;
		if (maxLevel != 0)
		{
			TelvabexSerializer.WriteFieldHeader(4, 0, protoWriter);
			ProtoWriter.WriteInt32(maxLevel, protoWriter);
		}
		DateTime deliverAt = garageDecorItem.DeliverAt;
		TelvabexSerializer.WriteFieldHeader(5, 2, protoWriter);
		BclHelpers.WriteDateTime(deliverAt, protoWriter);
	}

	/// <summary>
	/// Reads a GarageDecorItem. Field 2 is read with ReadDouble as a fixed 64-bit value, unlike the
	/// varint Level of GarageItem, and the date is taken from field 5.
	/// </summary>
	private static LorleMex.GarageDecorItem Read(LorleMex.GarageDecorItem garageDecorItem, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						if (garageDecorItem == null)
						{
							LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageDecorItem = newObject;
						}
						string key = protoReader.ReadString();
						if (key != null)
						{
							garageDecorItem.Key = key;
						}
						break;
					}
				case 2:
					{
						if (garageDecorItem == null)
						{
							LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageDecorItem = newObject;
						}
						garageDecorItem.Level = protoReader.ReadDouble();
						break;
					}
				case 3:
					{
						if (garageDecorItem == null)
						{
							LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageDecorItem = newObject;
						}
						string prefab = protoReader.ReadString();
						if (prefab != null)
						{
							garageDecorItem.Prefab = prefab;
						}
						break;
					}
				case 4:
					{
						if (garageDecorItem == null)
						{
							LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageDecorItem = newObject;
						}
						garageDecorItem.MaxLevel = protoReader.ReadInt32();
						break;
					}
				case 5:
					{
						if (garageDecorItem == null)
						{
							LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageDecorItem = newObject;
						}
						garageDecorItem.DeliverAt = BclHelpers.ReadDateTime(protoReader);
						break;
					}
				default:
					{
						if (garageDecorItem == null)
						{
							LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
							ProtoReader.NoteObject(newObject, protoReader);
							garageDecorItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		if (garageDecorItem == null)
		{
			LorleMex.GarageDecorItem newObject = new LorleMex.GarageDecorItem();
			ProtoReader.NoteObject(newObject, protoReader);
			garageDecorItem = newObject;
		}
		return garageDecorItem;
	}

	/// <summary>
	/// TrophyItem carries only Prefab as field 1, so a trophy with a null Prefab is written as an
	/// empty message.
	/// </summary>
	private static void Write(LorleMex.TrophyItem trophyItem, ProtoWriter protoWriter)
	{
		if (trophyItem.GetType() != typeof(LorleMex.TrophyItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.TrophyItem), trophyItem.GetType());
		}
		string prefab = trophyItem.Prefab;
		if (prefab != null)
		{
			TelvabexSerializer.WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(prefab, protoWriter);
		}
	}

	/// <summary>
	/// Reads the single Prefab field and skips any other field; an empty message still produces a
	/// new TrophyItem.
	/// </summary>
	private static LorleMex.TrophyItem Read(LorleMex.TrophyItem trophyItem, ProtoReader protoReader)
	{
		int fieldNumber;
		while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
				case 1:
					{
						if (trophyItem == null)
						{
							LorleMex.TrophyItem newObject = new LorleMex.TrophyItem();
							ProtoReader.NoteObject(newObject, protoReader);
							trophyItem = newObject;
						}
						string prefab = protoReader.ReadString();
						if (prefab != null)
						{
							trophyItem.Prefab = prefab;
						}
						break;
					}
				default:
					{
						if (trophyItem == null)
						{
							LorleMex.TrophyItem newObject = new LorleMex.TrophyItem();
							ProtoReader.NoteObject(newObject, protoReader);
							trophyItem = newObject;
						}
						protoReader.SkipField();
						break;
					}
			}
		}
		if (trophyItem == null)
		{
			LorleMex.TrophyItem newObject = new LorleMex.TrophyItem();
			ProtoReader.NoteObject(newObject, protoReader);
			trophyItem = newObject;
		}
		return trophyItem;
	}

	/// <summary>
	/// Writes the subtype part of a Profile_Serialize. The runtime object is tested against V0, V1
	/// and V2 in that order, and the first match is written as a nested message in field 1, 2 or 3,
	/// holding that version's own fields. An object of exactly Profile_Serialize writes nothing
	/// here, and any other derived type throws. Because the tests use 'as', a type that derives
	/// from one of the listed versions is written under that version's field number.
	/// </summary>
	private static void Write(LorleMex.Profile_Serialize profile_Serialize, ProtoWriter protoWriter)
	{
		LorleMex.Profile_SerializeV0 profile_SerializeV0 = profile_Serialize as LorleMex.Profile_SerializeV0;
		if (profile_SerializeV0 == null)
		{
			LorleMex.Profile_SerializeV1 profile_SerializeV1 = profile_Serialize as LorleMex.Profile_SerializeV1;
			if (profile_SerializeV1 == null)
			{
				LorleMex.Profile_SerializeV2 profile_SerializeV2 = profile_Serialize as LorleMex.Profile_SerializeV2;
				if (profile_SerializeV2 == null)
				{
					if (profile_Serialize.GetType() != typeof(LorleMex.Profile_Serialize))
					{
						TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Profile_Serialize), profile_Serialize.GetType());
					}
				}
				else
				{
					// Field 3 stands for V2, field 2 for V1 and field 1 for V0. A reader must map
					// each number back to the same subtype, so changing these numbers would break
					// reading of data written earlier.
					TelvabexSerializer.WriteFieldHeader(3, 2, protoWriter);
					SubItemToken key0 = ProtoWriter.StartSubItem(null, protoWriter);
					TelvabexSerializer.Write(profile_SerializeV2, protoWriter);
					ProtoWriter.EndSubItem(key0, protoWriter);
				}
			}
			else
			{
				TelvabexSerializer.WriteFieldHeader(2, 2, protoWriter);
				SubItemToken key0 = ProtoWriter.StartSubItem(null, protoWriter);
				TelvabexSerializer.Write(profile_SerializeV1, protoWriter);
				ProtoWriter.EndSubItem(key0, protoWriter);
			}
		}
		else
		{
			TelvabexSerializer.WriteFieldHeader(1, 2, protoWriter);
			SubItemToken key0 = ProtoWriter.StartSubItem(null, protoWriter);
			TelvabexSerializer.Write(profile_SerializeV0, protoWriter);
			ProtoWriter.EndSubItem(key0, protoWriter);
		}
	}
}
