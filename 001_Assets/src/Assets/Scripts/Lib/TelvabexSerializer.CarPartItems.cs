public partial class TelvabexSerializer : ProtoBuf.Meta.TypeModel
{
	/// <summary>
	/// Encodes a BrakeItem as protobuf fields 1 to 9 in ascending order. Each field is written only
	/// when it differs from its default (0.0, 0, null or false), except DeliverAt, which is always
	/// written. Field numbers and wire types must stay in step with the BrakeItem Read overload
	/// below, because stored data is decoded by field number alone.
	/// </summary>
	private static void Write(LorleMex.BrakeItem brakeItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		// Only the exact BrakeItem type is accepted. An instance of a subclass makes
		// ThrowUnexpectedSubtype raise an exception, since this field layout has no place for
		// members a subclass could add. The casts to object make the test a reference comparison
		// of the two Type objects.
		if ((object)brakeItem.GetType() != (object)typeof(LorleMex.BrakeItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.BrakeItem), brakeItem.GetType());
		}
		double cpi = brakeItem.CPI;
		// A double goes out as 8 raw bytes (Fixed64). The header for field 1 with wire type 1 is
		// the single byte (1 << 3) | 1 = 0x09, so a nonzero CPI costs 9 bytes. Both 0.0 and -0.0
		// compare equal to 0.0 and are skipped, while NaN is not equal and is written.
		if (cpi != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(cpi, protoWriter);
		}
		string car = brakeItem.Car;
		// A null Car is left out entirely. An empty string is not null, so it is still written:
		// header 0x12, which is (2 << 3) | 2, followed by a length byte of 0.
		if (car != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(car, protoWriter);
		}
		int carIndex = brakeItem.CarIndex;
		// CarIndex is written as a varint after header 0x18. For example, 300 becomes the bytes
		// 0xAC 0x02. A negative index is sign-extended to ten bytes under standard protobuf int32
		// encoding and still reads back correctly through ReadInt32.
		if (carIndex != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteInt32(carIndex, protoWriter);
		}
		string prefab = brakeItem.Prefab;
		if (prefab != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(prefab, protoWriter);
		}
		double guiValue = brakeItem.GuiValue;
		if (guiValue != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(guiValue, protoWriter);
		}
		double brakeMax = brakeItem.BrakeMax;
		if (brakeMax != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(brakeMax, protoWriter);
		}
		// DeliverAt has no default check, so every encoded BrakeItem carries field 7, even for
		// DateTime's default value. BclHelpers writes the DateTime as a nested message of its own,
		// which is why the header uses the length-delimited String wire type rather than a numeric
		// one.
		System.DateTime deliverAt = brakeItem.DeliverAt;
		global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, protoWriter);
		global::ProtoBuf.BclHelpers.WriteDateTime(deliverAt, protoWriter);
		bool isDelivered = brakeItem.IsDelivered;
		// Only true is written. False is the default and produces no bytes, so a reader leaves
		// IsDelivered at whatever the target already holds.
		if (isDelivered)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteBoolean(isDelivered, protoWriter);
		}
		// The last field is written like every other double here: 8 bytes after header (9 << 3) |
		// 1 = 0x49, and nothing at all when the value is exactly 0.0.
		double waitingTime = brakeItem.waitingTime;
		if (waitingTime != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(waitingTime, protoWriter);
		}
	}

	/// <summary>
	/// Decodes fields into brakeItem, which is either an existing instance to merge into or null.
	/// The loop runs until ReadFieldHeader returns 0, which marks the end of the message or of the
	/// current length-limited sub-item. Fields may arrive in any order, and a repeated field
	/// overwrites the earlier value. Fields absent from the data leave the instance untouched, so a
	/// fresh object keeps its constructor defaults.
	/// </summary>
	private static LorleMex.BrakeItem Read(LorleMex.BrakeItem brakeItem, global::ProtoBuf.ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			// Every case creates the instance lazily on the first field it sees and registers it
			// with the reader through NoteObject before assigning any value. The same guard is
			// repeated in each case because any field number, including an unknown one, can come
			// first.
			case 1:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				brakeItem.CPI = protoReader.ReadDouble();
				break;
			case 2:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				{
					LorleMex.BrakeItem target = brakeItem;
					string value = protoReader.ReadString();
					// A null result leaves Car unchanged, so merging into an existing item does
					// not clear a name it already holds. Prefab in field 4 follows the same rule.
					if (value != null)
					{
						target.Car = value;
					}
					break;
				}
			case 3:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				brakeItem.CarIndex = protoReader.ReadInt32();
				break;
			case 4:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				{
					LorleMex.BrakeItem target = brakeItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Prefab = value;
					}
					break;
				}
			case 5:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				brakeItem.GuiValue = protoReader.ReadDouble();
				break;
			case 6:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				brakeItem.BrakeMax = protoReader.ReadDouble();
				break;
			case 7:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				// This consumes the nested message written by WriteDateTime. Data produced by the
				// Write overload above always contains field 7, so DeliverAt is assigned on every
				// such read.
				brakeItem.DeliverAt = global::ProtoBuf.BclHelpers.ReadDateTime(protoReader);
				break;
			case 8:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				brakeItem.IsDelivered = protoReader.ReadBoolean();
				break;
			case 9:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				brakeItem.waitingTime = protoReader.ReadDouble();
				break;
			// Field numbers this layout does not define are skipped by SkipField according to
			// their wire type, so the remaining known fields are still read. The instance is
			// created here too, so a message holding only unknown fields yields a default object
			// rather than null.
			default:
				if (brakeItem == null)
				{
					LorleMex.BrakeItem created = new LorleMex.BrakeItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					brakeItem = created;
				}
				protoReader.SkipField();
				break;
			}
		}
		// This is reached only when no instance was passed in and the data held no fields, as with
		// zero-length input. The caller therefore always receives a non-null BrakeItem.
		if (brakeItem == null)
		{
			LorleMex.BrakeItem created = new LorleMex.BrakeItem();
			global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
			brakeItem = created;
		}
		return brakeItem;
	}

	/// <summary>
	/// Uses the same scheme as the BrakeItem writer. Fields 1 to 5 match it in number and type
	/// (CPI, Car, CarIndex, Prefab, GuiValue). The wheel doubles follow in fields 6 to 9, then
	/// DeliverAt in 10, IsDelivered in 11 and waitingTime in 12. Only DeliverAt is unconditional;
	/// every other member is skipped at its default.
	/// </summary>
	private static void Write(LorleMex.WheelItem wheelItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		// Subclass instances are rejected here just as in the BrakeItem writer, before any bytes
		// are written.
		if ((object)wheelItem.GetType() != (object)typeof(LorleMex.WheelItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.WheelItem), wheelItem.GetType());
		}
		double cpi = wheelItem.CPI;
		if (cpi != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(cpi, protoWriter);
		}
		string car = wheelItem.Car;
		if (car != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(car, protoWriter);
		}
		int carIndex = wheelItem.CarIndex;
		if (carIndex != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteInt32(carIndex, protoWriter);
		}
		string prefab = wheelItem.Prefab;
		if (prefab != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(prefab, protoWriter);
		}
		double guiValue = wheelItem.GuiValue;
		if (guiValue != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(guiValue, protoWriter);
		}
		double lowering = wheelItem.Lowering;
		if (lowering != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(lowering, protoWriter);
		}
		double spacing = wheelItem.Spacing;
		if (spacing != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(spacing, protoWriter);
		}
		// Grip and Drift follow the rule for every double in this method. A value of exactly 0.0
		// is omitted, and on reading that member keeps whatever the target already holds, which
		// for a fresh WheelItem is its constructor value.
		double grip = wheelItem.Grip;
		if (grip != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(grip, protoWriter);
		}
		double drift = wheelItem.Drift;
		if (drift != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(drift, protoWriter);
		}
		// Field 10 is written for every WheelItem, so its encoded form is never empty, even when
		// all other members are at their defaults.
		System.DateTime deliverAt = wheelItem.DeliverAt;
		global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, protoWriter);
		global::ProtoBuf.BclHelpers.WriteDateTime(deliverAt, protoWriter);
		bool isDelivered = wheelItem.IsDelivered;
		if (isDelivered)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteBoolean(isDelivered, protoWriter);
		}
		double waitingTime = wheelItem.waitingTime;
		if (waitingTime != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(waitingTime, protoWriter);
		}
	}

	/// <summary>
	/// Mirrors the WheelItem writer field by field, and its case numbers must match that writer one
	/// to one. A field handled under the wrong case would be decoded with the wrong meaning. As
	/// with BrakeItem, a null argument makes the first field create and register a new WheelItem,
	/// while an existing one is updated in place.
	/// </summary>
	private static LorleMex.WheelItem Read(LorleMex.WheelItem wheelItem, global::ProtoBuf.ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.CPI = protoReader.ReadDouble();
				break;
			case 2:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				{
					LorleMex.WheelItem target = wheelItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Car = value;
					}
					break;
				}
			case 3:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.CarIndex = protoReader.ReadInt32();
				break;
			case 4:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				{
					LorleMex.WheelItem target = wheelItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Prefab = value;
					}
					break;
				}
			case 5:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.GuiValue = protoReader.ReadDouble();
				break;
			case 6:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				// Lowering, Spacing, Grip and Drift (fields 6 to 9) all come back as doubles. A
				// value written as 0.0 never reaches these cases, so the members keep their prior
				// values in that situation.
				wheelItem.Lowering = protoReader.ReadDouble();
				break;
			case 7:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.Spacing = protoReader.ReadDouble();
				break;
			case 8:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.Grip = protoReader.ReadDouble();
				break;
			case 9:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.Drift = protoReader.ReadDouble();
				break;
			case 10:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.DeliverAt = global::ProtoBuf.BclHelpers.ReadDateTime(protoReader);
				break;
			case 11:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.IsDelivered = protoReader.ReadBoolean();
				break;
			case 12:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				wheelItem.waitingTime = protoReader.ReadDouble();
				break;
			// Unknown fields are skipped without failing the read, and the instance is still
			// created so the method never returns null.
			default:
				if (wheelItem == null)
				{
					LorleMex.WheelItem created = new LorleMex.WheelItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					wheelItem = created;
				}
				protoReader.SkipField();
				break;
			}
		}
		// Covers empty input with no instance passed in: the caller gets a freshly constructed and
		// registered WheelItem.
		if (wheelItem == null)
		{
			LorleMex.WheelItem created = new LorleMex.WheelItem();
			global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
			wheelItem = created;
		}
		return wheelItem;
	}

	/// <summary>
	/// Shares fields 1 to 5 with the other part writers. Sound follows as a string in field 6,
	/// AirDrag as a double in field 7, then DeliverAt in 8, IsDelivered in 9 and waitingTime in 10.
	/// For example, an item with only Sound set to "ab" emits 0x32 0x02 and the two string bytes
	/// for Sound, plus field 8 for DeliverAt.
	/// </summary>
	private static void Write(LorleMex.NosItem nosItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		if ((object)nosItem.GetType() != (object)typeof(LorleMex.NosItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.NosItem), nosItem.GetType());
		}
		double cpi = nosItem.CPI;
		if (cpi != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(cpi, protoWriter);
		}
		string car = nosItem.Car;
		if (car != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(car, protoWriter);
		}
		// CarIndex is a varint, so small indexes such as 5 take one byte after header 0x18. Zero
		// is omitted.
		int carIndex = nosItem.CarIndex;
		if (carIndex != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteInt32(carIndex, protoWriter);
		}
		string prefab = nosItem.Prefab;
		if (prefab != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(prefab, protoWriter);
		}
		double guiValue = nosItem.GuiValue;
		if (guiValue != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(guiValue, protoWriter);
		}
		string sound = nosItem.Sound;
		if (sound != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(sound, protoWriter);
		}
		// AirDrag is written as Fixed64 under header (7 << 3) | 1 = 0x39. A value of 0.0 is
		// omitted.
		double airDrag = nosItem.AirDrag;
		if (airDrag != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(airDrag, protoWriter);
		}
		System.DateTime deliverAt = nosItem.DeliverAt;
		global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, protoWriter);
		global::ProtoBuf.BclHelpers.WriteDateTime(deliverAt, protoWriter);
		bool isDelivered = nosItem.IsDelivered;
		if (isDelivered)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteBoolean(isDelivered, protoWriter);
		}
		double waitingTime = nosItem.waitingTime;
		if (waitingTime != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(waitingTime, protoWriter);
		}
	}

	/// <summary>
	/// Decodes the ten NosItem fields into an existing item or into a new one created by the first
	/// field seen. The case numbers must stay aligned with the NosItem writer above.
	/// </summary>
	private static LorleMex.NosItem Read(LorleMex.NosItem nosItem, global::ProtoBuf.ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				nosItem.CPI = protoReader.ReadDouble();
				break;
			case 2:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				{
					LorleMex.NosItem target = nosItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Car = value;
					}
					break;
				}
			case 3:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				nosItem.CarIndex = protoReader.ReadInt32();
				break;
			case 4:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				{
					LorleMex.NosItem target = nosItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Prefab = value;
					}
					break;
				}
			case 5:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				nosItem.GuiValue = protoReader.ReadDouble();
				break;
			case 6:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				{
					// Sound is handled like the other strings: a null result keeps the current
					// value rather than overwriting it.
					LorleMex.NosItem target = nosItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Sound = value;
					}
					break;
				}
			case 7:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				// AirDrag is read back from its 8-byte form. It is absent from the data when it
				// was 0.0 at write time.
				nosItem.AirDrag = protoReader.ReadDouble();
				break;
			case 8:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				nosItem.DeliverAt = global::ProtoBuf.BclHelpers.ReadDateTime(protoReader);
				break;
			case 9:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				nosItem.IsDelivered = protoReader.ReadBoolean();
				break;
			case 10:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				nosItem.waitingTime = protoReader.ReadDouble();
				break;
			default:
				if (nosItem == null)
				{
					LorleMex.NosItem created = new LorleMex.NosItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					nosItem = created;
				}
				protoReader.SkipField();
				break;
			}
		}
		// Reached only for empty input with no instance passed in. It guarantees a non-null
		// NosItem.
		if (nosItem == null)
		{
			LorleMex.NosItem created = new LorleMex.NosItem();
			global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
			nosItem = created;
		}
		return nosItem;
	}

	/// <summary>
	/// ShieldItem has a single member. A ShieldHours of 0.0 yields a zero-length message, which the
	/// reader turns back into a freshly constructed ShieldItem. A value such as 24.0 is written as
	/// header 0x09 followed by its 8 IEEE 754 bytes.
	/// </summary>
	private static void Write(LorleMex.ShieldItem shieldItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		if ((object)shieldItem.GetType() != (object)typeof(LorleMex.ShieldItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ShieldItem), shieldItem.GetType());
		}
		double shieldHours = shieldItem.ShieldHours;
		if (shieldHours != 0.0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed64, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteDouble(shieldHours, protoWriter);
		}
	}

	/// <summary>
	/// Reads only field 1 into ShieldHours and skips anything else. Because zero is never written,
	/// an empty message leaves ShieldHours at the constructor value of the new or passed-in item.
	/// </summary>
	private static LorleMex.ShieldItem Read(LorleMex.ShieldItem shieldItem, global::ProtoBuf.ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (shieldItem == null)
				{
					LorleMex.ShieldItem created = new LorleMex.ShieldItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					shieldItem = created;
				}
				// When field 1 repeats, the last value read wins.
				shieldItem.ShieldHours = protoReader.ReadDouble();
				break;
			default:
				if (shieldItem == null)
				{
					LorleMex.ShieldItem created = new LorleMex.ShieldItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					shieldItem = created;
				}
				protoReader.SkipField();
				break;
			}
		}
		// For the zero-length message produced when ShieldHours was 0.0, this is where the
		// returned ShieldItem is created.
		if (shieldItem == null)
		{
			LorleMex.ShieldItem created = new LorleMex.ShieldItem();
			global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
			shieldItem = created;
		}
		return shieldItem;
	}

	/// <summary>
	/// NeonItem carries only two strings, Car in field 1 and Prefab in field 2. This numbering
	/// differs from the part items above, where Car is field 2, so their encodings cannot be read
	/// as each other. Nulls are omitted, so an item with both strings null encodes to zero bytes.
	/// </summary>
	private static void Write(LorleMex.NeonItem neonItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		if ((object)neonItem.GetType() != (object)typeof(LorleMex.NeonItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.NeonItem), neonItem.GetType());
		}
		string car = neonItem.Car;
		if (car != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(car, protoWriter);
		}
		string prefab = neonItem.Prefab;
		if (prefab != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(prefab, protoWriter);
		}
	}

	/// <summary>
	/// Decodes fields 1 and 2 into Car and Prefab. Each keeps its current value when ReadString
	/// yields null, and a stream with neither field returns a new default NeonItem.
	/// </summary>
	private static LorleMex.NeonItem Read(LorleMex.NeonItem neonItem, global::ProtoBuf.ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (neonItem == null)
				{
					LorleMex.NeonItem created = new LorleMex.NeonItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonItem = created;
				}
				{
					LorleMex.NeonItem target = neonItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Car = value;
					}
				}
				break;
			case 2:
				if (neonItem == null)
				{
					LorleMex.NeonItem created = new LorleMex.NeonItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonItem = created;
				}
				{
					LorleMex.NeonItem target = neonItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Prefab = value;
					}
					break;
				}
			default:
				if (neonItem == null)
				{
					LorleMex.NeonItem created = new LorleMex.NeonItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonItem = created;
				}
				protoReader.SkipField();
				break;
			}
		}
		// Covers the zero-byte encoding of a NeonItem whose strings were both null: the result is
		// a new NeonItem, not null.
		if (neonItem == null)
		{
			LorleMex.NeonItem created = new LorleMex.NeonItem();
			global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
			neonItem = created;
		}
		return neonItem;
	}

	/// <summary>
	/// Writes PaintName in field 1, Car in 2, ColorValue as a nested MyColor message in 3 and Key
	/// in 4. ColorValue has no default or null check, so it is always written, and the MyColor
	/// Write overload receives whatever the property holds.
	/// </summary>
	private static void Write(LorleMex.NeonColorItem neonColorItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		if ((object)neonColorItem.GetType() != (object)typeof(LorleMex.NeonColorItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.NeonColorItem), neonColorItem.GetType());
		}
		string paintName = neonColorItem.PaintName;
		if (paintName != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(paintName, protoWriter);
		}
		string car = neonColorItem.Car;
		if (car != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(car, protoWriter);
		}
		LorleMex.MyColor colorValue = neonColorItem.ColorValue;
		global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, protoWriter);
		// StartSubItem opens a length-prefixed block for field 3. The MyColor writer fills the
		// block, and EndSubItem closes it and completes its length prefix. The two calls must stay
		// paired around exactly one Write call. Passing null as the instance gives the writer no
		// object to associate with this block.
		global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, protoWriter);
		Write(colorValue, protoWriter);
		global::ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
		string key = neonColorItem.Key;
		if (key != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(key, protoWriter);
		}
	}

	/// <summary>
	/// Decodes the four NeonColorItem fields. Field 3 is read through a nested sub-item so that the
	/// color's own fields stay separate from this message's fields.
	/// </summary>
	private static LorleMex.NeonColorItem Read(LorleMex.NeonColorItem neonColorItem, global::ProtoBuf.ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (neonColorItem == null)
				{
					LorleMex.NeonColorItem created = new LorleMex.NeonColorItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonColorItem = created;
				}
				{
					LorleMex.NeonColorItem target = neonColorItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.PaintName = value;
					}
				}
				break;
			case 2:
				if (neonColorItem == null)
				{
					LorleMex.NeonColorItem created = new LorleMex.NeonColorItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonColorItem = created;
				}
				{
					LorleMex.NeonColorItem target = neonColorItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Car = value;
					}
					break;
				}
			case 3:
			{
				if (neonColorItem == null)
				{
					LorleMex.NeonColorItem created = new LorleMex.NeonColorItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonColorItem = created;
				}
				LorleMex.NeonColorItem target = neonColorItem;
				// StartSubItem reads the length prefix and limits the reader to that many bytes,
				// so the MyColor reader stops at the end of the color instead of consuming Key.
				// EndSubItem then restores the outer limit. The current ColorValue is passed in so
				// that fields missing from the nested data keep their existing values.
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(protoReader);
				LorleMex.MyColor colorValue = Read(target.ColorValue, protoReader);
				global::ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
				// The result is assigned back instead of relying on in-place changes, so a value
				// the MyColor reader returns in place of the one passed in is still stored.
				target.ColorValue = colorValue;
				break;
			}
			case 4:
				if (neonColorItem == null)
				{
					LorleMex.NeonColorItem created = new LorleMex.NeonColorItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonColorItem = created;
				}
				{
					LorleMex.NeonColorItem target = neonColorItem;
					string value = protoReader.ReadString();
					if (value != null)
					{
						target.Key = value;
					}
					break;
				}
			default:
				if (neonColorItem == null)
				{
					LorleMex.NeonColorItem created = new LorleMex.NeonColorItem();
					global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
					neonColorItem = created;
				}
				protoReader.SkipField();
				break;
			}
		}
		// Reached only for empty input with no instance passed in. Data written by the
		// NeonColorItem writer always contains field 3, so it normally creates the item in the
		// loop.
		if (neonColorItem == null)
		{
			LorleMex.NeonColorItem created = new LorleMex.NeonColorItem();
			global::ProtoBuf.ProtoReader.NoteObject(created, protoReader);
			neonColorItem = created;
		}
		return neonColorItem;
	}

	/// <summary>
	/// Uses the same four-field layout as NeonColorItem, but with Prefab in field 1 in place of
	/// PaintName: Prefab (1), Car (2), ColorValue as a nested MyColor (3) and Key (4). Only
	/// ColorValue is written unconditionally; the strings are omitted when null.
	/// </summary>
	private static void Write(LorleMex.SmokeItem smokeItem, global::ProtoBuf.ProtoWriter protoWriter)
	{
		if ((object)smokeItem.GetType() != (object)typeof(LorleMex.SmokeItem))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.SmokeItem), smokeItem.GetType());
		}
		string prefab = smokeItem.Prefab;
		if (prefab != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(prefab, protoWriter);
		}
		string car = smokeItem.Car;
		if (car != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(car, protoWriter);
		}
		LorleMex.MyColor colorValue = smokeItem.ColorValue;
		global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, protoWriter);
		// The nested color is framed exactly as in the NeonColorItem writer, so a reader of field
		// 3 must open a sub-item before handing off to the MyColor reader.
		global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, protoWriter);
		Write(colorValue, protoWriter);
		global::ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
		// Key is written only after EndSubItem has closed field 3. Emitting it inside the block
		// would make a reader treat it as part of MyColor.
		string key = smokeItem.Key;
		if (key != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, protoWriter);
			global::ProtoBuf.ProtoWriter.WriteString(key, protoWriter);
		}
	}
}
