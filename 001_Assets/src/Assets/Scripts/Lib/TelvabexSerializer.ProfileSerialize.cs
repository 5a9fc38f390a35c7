public partial class TelvabexSerializer : ProtoBuf.Meta.TypeModel
{
	/// <summary>
	/// Reads the base profile message, whose only known fields are 1, 2 and 3. Each of these
	/// carries one of the subtypes V0, V1 or V2 as a length-delimited sub-message. The passed-in
	/// object may be null or an existing instance to read into, and the result is the subtype
	/// instance produced by the last such field.
	/// </summary>
	private static LorleMex.Profile_Serialize Read(LorleMex.Profile_Serialize profile_Serialize, ProtoBuf.ProtoReader protoReader)
	{
		int num;
		// ReadFieldHeader returns the next field number, and zero once the current message or
		// sub-message is exhausted, which ends the loop.
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			// Field 1 holds a V0 body. Cases 2 and 3 follow the same steps with V1 and V2 and
			// differ only in field number and subtype.
			case 1:
				// An instance that exists but is another subtype is replaced. A new V0 is created
				// and registered with NoteObject, ProtoReader.Merge receives the old and new
				// objects, and its result becomes the current reference, which the cast below
				// expects to be a V0.
				if (profile_Serialize != null && !(profile_Serialize is LorleMex.Profile_SerializeV0))
				{
					LorleMex.Profile_Serialize profile_Serialize2 = profile_Serialize;
					LorleMex.Profile_SerializeV0 profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
					profile_Serialize = (LorleMex.Profile_Serialize)ProtoBuf.ProtoReader.Merge(protoReader, profile_Serialize2, profile_SerializeV);
				}
				// If the reference was null, this cast yields null, and the V0 reader then creates
				// the instance itself.
				LorleMex.Profile_SerializeV0 profile_SerializeV0 = (LorleMex.Profile_SerializeV0)profile_Serialize;
				// StartSubItem reads the length prefix and limits the reader to that sub-message,
				// so the nested Read stops at its end. EndSubItem must follow with the same token
				// to restore the outer position.
				ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(protoReader);
				LorleMex.Profile_Serialize profile_Serialize3 = TelvabexSerializer.Read(profile_SerializeV0, protoReader);
				ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
				// The nested reader may have created a new instance when it was given null, so its
				// return value replaces the current reference.
				profile_Serialize = profile_Serialize3;
				continue;
			// Same steps as field 1, switching the instance to V1 when needed.
			case 2:
				if (profile_Serialize != null && !(profile_Serialize is LorleMex.Profile_SerializeV1))
				{
					LorleMex.Profile_Serialize profile_Serialize4 = profile_Serialize;
					LorleMex.Profile_SerializeV1 profile_SerializeV2 = new LorleMex.Profile_SerializeV1();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV2, protoReader);
					profile_Serialize = (LorleMex.Profile_Serialize)ProtoBuf.ProtoReader.Merge(protoReader, profile_Serialize4, profile_SerializeV2);
				}
				LorleMex.Profile_SerializeV1 profile_SerializeV3 = (LorleMex.Profile_SerializeV1)profile_Serialize;
				ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
				LorleMex.Profile_Serialize profile_Serialize5 = TelvabexSerializer.Read(profile_SerializeV3, protoReader);
				ProtoBuf.ProtoReader.EndSubItem(token2, protoReader);
				profile_Serialize = profile_Serialize5;
				continue;
			// Same steps as field 1, switching the instance to V2 when needed.
			case 3:
				if (profile_Serialize != null && !(profile_Serialize is LorleMex.Profile_SerializeV2))
				{
					LorleMex.Profile_Serialize profile_Serialize6 = profile_Serialize;
					LorleMex.Profile_SerializeV2 profile_SerializeV4 = new LorleMex.Profile_SerializeV2();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV4, protoReader);
					profile_Serialize = (LorleMex.Profile_Serialize)ProtoBuf.ProtoReader.Merge(protoReader, profile_Serialize6, profile_SerializeV4);
				}
				LorleMex.Profile_SerializeV2 profile_SerializeV5 = (LorleMex.Profile_SerializeV2)profile_Serialize;
				ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
				LorleMex.Profile_Serialize profile_Serialize7 = TelvabexSerializer.Read(profile_SerializeV5, protoReader);
				ProtoBuf.ProtoReader.EndSubItem(token3, protoReader);
				profile_Serialize = profile_Serialize7;
				continue;
			}
			// Reached only for field numbers outside 1 to 3, since each case ends in continue.
			// With no instance yet, the base type is reported as not creatable; otherwise the
			// unknown field is skipped and the object kept.
			if (profile_Serialize == null)
			{
				ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.Profile_Serialize));
				profile_Serialize = null;
			}
			// Skipping unknown fields lets the loop go on to any later subtype field in the same
			// message.
			protoReader.SkipField();
		}
		// An empty message with no instance supplied ends the same way: no subtype field was seen,
		// so the base type is reported as not creatable.
		if (profile_Serialize == null)
		{
			ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.Profile_Serialize));
			profile_Serialize = null;
		}
		return profile_Serialize;
	}

	/// <summary>
	/// Writes the V0 body as fields 4 to 28, which keeps them apart from the subtype tags 1 to 3
	/// used in the base message. Most fields are written only when they differ from their type's
	/// default (null, zero or false), so on reading those properties keep whatever value the
	/// instance already has. The two DateTime fields are written always.
	/// </summary>
	private static void Write(LorleMex.Profile_SerializeV0 profile_SerializeV, ProtoBuf.ProtoWriter protoWriter)
	{
		// Only the exact V0 type is accepted; any derived type reaching here is reported as an
		// unexpected subtype.
		if (profile_SerializeV.GetType() != typeof(LorleMex.Profile_SerializeV0))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Profile_SerializeV0), profile_SerializeV.GetType());
		}
		// A null list writes nothing, and so does an empty one. Each friend is written unpacked,
		// with its own field-4 header (key byte 34, from 4 shifted left three bits plus wire type
		// 2) followed by a length-prefixed sub-message.
		System.Collections.Generic.List<LorleMex.FacebookFriend> facebookFriends = profile_SerializeV.FacebookFriends;
		if (facebookFriends != null)
		{
			using (System.Collections.Generic.List<LorleMex.FacebookFriend>.Enumerator enumerator = facebookFriends.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					LorleMex.FacebookFriend current = enumerator.Current;
					TelvabexSerializer.WriteFieldHeader(4, ProtoBuf.WireType.String, protoWriter);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(current, protoWriter);
					TelvabexSerializer.Write(current, protoWriter);
					ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
				}
			}
		}
		float musicVolume = profile_SerializeV.MusicVolume;
		// The float is widened to double for the comparison, so zero and negative zero are both
		// omitted while NaN is written. For example, 0.5 is written as key byte 45 (field 5, wire
		// type 5 for fixed 32-bit) followed by four little-endian bytes.
		if (musicVolume != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(5, ProtoBuf.WireType.Fixed32, protoWriter);
			ProtoBuf.ProtoWriter.WriteSingle(musicVolume, protoWriter);
		}
		float sFXVolume = profile_SerializeV.SFXVolume;
		if (sFXVolume != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(6, ProtoBuf.WireType.Fixed32, protoWriter);
			ProtoBuf.ProtoWriter.WriteSingle(sFXVolume, protoWriter);
		}
		string controlType = profile_SerializeV.ControlType;
		// Only null is omitted; any non-null string, whatever its length, gets a header and a
		// length prefix.
		if (controlType != null)
		{
			TelvabexSerializer.WriteFieldHeader(7, ProtoBuf.WireType.String, protoWriter);
			ProtoBuf.ProtoWriter.WriteString(controlType, protoWriter);
		}
		bool controlFlip = profile_SerializeV.ControlFlip;
		// Booleans are written only when true. A false value therefore relies on the reader
		// leaving the property at whatever value the instance already holds.
		if (controlFlip)
		{
			TelvabexSerializer.WriteFieldHeader(8, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteBoolean(controlFlip, protoWriter);
		}
		bool autoAccelerate = profile_SerializeV.AutoAccelerate;
		if (autoAccelerate)
		{
			TelvabexSerializer.WriteFieldHeader(9, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteBoolean(autoAccelerate, protoWriter);
		}
		float accelerometerSensitivity = profile_SerializeV.AccelerometerSensitivity;
		if (accelerometerSensitivity != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(10, ProtoBuf.WireType.Fixed32, protoWriter);
			ProtoBuf.ProtoWriter.WriteSingle(accelerometerSensitivity, protoWriter);
		}
		float steeringSensitivity = profile_SerializeV.SteeringSensitivity;
		if (steeringSensitivity != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(11, ProtoBuf.WireType.Fixed32, protoWriter);
			ProtoBuf.ProtoWriter.WriteSingle(steeringSensitivity, protoWriter);
		}
		bool carStability = profile_SerializeV.CarStability;
		if (carStability)
		{
			TelvabexSerializer.WriteFieldHeader(12, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteBoolean(carStability, protoWriter);
		}
		float stableSensitivity = profile_SerializeV.StableSensitivity;
		if (stableSensitivity != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(13, ProtoBuf.WireType.Fixed32, protoWriter);
			ProtoBuf.ProtoWriter.WriteSingle(stableSensitivity, protoWriter);
		}
		string lastPlayed = profile_SerializeV.LastPlayed;
		if (lastPlayed != null)
		{
			TelvabexSerializer.WriteFieldHeader(14, ProtoBuf.WireType.String, protoWriter);
			ProtoBuf.ProtoWriter.WriteString(lastPlayed, protoWriter);
		}
		// Integer fields use varint encoding and are skipped at zero. A negative value takes ten
		// bytes, because int32 varints are sign-extended to 64 bits.
		int battleLogsNotificationsCount = profile_SerializeV.BattleLogsNotificationsCount;
		if (battleLogsNotificationsCount != 0)
		{
			TelvabexSerializer.WriteFieldHeader(15, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteInt32(battleLogsNotificationsCount, protoWriter);
		}
		// Nested objects are written as length-delimited sub-messages. StartSubItem and EndSubItem
		// bracket the recursive Write so that the body's length ends up as its prefix. CurrentGame
		// in field 21 is handled the same way.
		LorleMex.Areas areas = profile_SerializeV.Areas;
		if (areas != null)
		{
			TelvabexSerializer.WriteFieldHeader(16, ProtoBuf.WireType.String, protoWriter);
			ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoWriter.StartSubItem(areas, protoWriter);
			TelvabexSerializer.Write(areas, protoWriter);
			ProtoBuf.ProtoWriter.EndSubItem(token2, protoWriter);
		}
		int currentArea = profile_SerializeV.CurrentArea;
		if (currentArea != 0)
		{
			TelvabexSerializer.WriteFieldHeader(17, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteInt32(currentArea, protoWriter);
		}
		bool playSolo = profile_SerializeV.PlaySolo;
		if (playSolo)
		{
			TelvabexSerializer.WriteFieldHeader(18, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteBoolean(playSolo, protoWriter);
		}
		bool playAI = profile_SerializeV.PlayAI;
		if (playAI)
		{
			TelvabexSerializer.WriteFieldHeader(19, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteBoolean(playAI, protoWriter);
		}
		// Unlike most fields, this DateTime is written unconditionally, even at its default value,
		// as a sub-message produced by BclHelpers.
		System.DateTime lastDailyEventCreatedAt = profile_SerializeV.LastDailyEventCreatedAt;
		TelvabexSerializer.WriteFieldHeader(20, ProtoBuf.WireType.String, protoWriter);
		ProtoBuf.BclHelpers.WriteDateTime(lastDailyEventCreatedAt, protoWriter);
		LorleMex.GameProperty currentGame = profile_SerializeV.CurrentGame;
		if (currentGame != null)
		{
			TelvabexSerializer.WriteFieldHeader(21, ProtoBuf.WireType.String, protoWriter);
			ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoWriter.StartSubItem(currentGame, protoWriter);
			TelvabexSerializer.Write(currentGame, protoWriter);
			ProtoBuf.ProtoWriter.EndSubItem(token3, protoWriter);
		}
		// A double uses wire type 1 (fixed 64-bit), with eight bytes after the key; like the
		// floats, it is omitted at zero.
		double fuelHealTime = profile_SerializeV.FuelHealTime;
		if (fuelHealTime != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(22, ProtoBuf.WireType.Fixed64, protoWriter);
			ProtoBuf.ProtoWriter.WriteDouble(fuelHealTime, protoWriter);
		}
		// Car ids, and driver ids in field 24, are written unpacked with one header per element.
		// The reader also accepts a packed block for these fields.
		System.Collections.Generic.List<int> playingCars = profile_SerializeV.PlayingCars;
		if (playingCars != null)
		{
			using (System.Collections.Generic.List<int>.Enumerator enumerator2 = playingCars.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					int current2 = enumerator2.Current;
					TelvabexSerializer.WriteFieldHeader(23, ProtoBuf.WireType.Variant, protoWriter);
					ProtoBuf.ProtoWriter.WriteInt32(current2, protoWriter);
				}
			}
		}
		System.Collections.Generic.List<int> playingDrivers = profile_SerializeV.PlayingDrivers;
		if (playingDrivers != null)
		{
			using (System.Collections.Generic.List<int>.Enumerator enumerator3 = playingDrivers.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					int current3 = enumerator3.Current;
					TelvabexSerializer.WriteFieldHeader(24, ProtoBuf.WireType.Variant, protoWriter);
					ProtoBuf.ProtoWriter.WriteInt32(current3, protoWriter);
				}
			}
		}
		float joypadSensitivity = profile_SerializeV.JoypadSensitivity;
		if (joypadSensitivity != 0.0)
		{
			TelvabexSerializer.WriteFieldHeader(25, ProtoBuf.WireType.Fixed32, protoWriter);
			ProtoBuf.ProtoWriter.WriteSingle(joypadSensitivity, protoWriter);
		}
		bool developerLog = profile_SerializeV.DeveloperLog;
		if (developerLog)
		{
			TelvabexSerializer.WriteFieldHeader(26, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteBoolean(developerLog, protoWriter);
		}
		// Written unconditionally, like field 20.
		System.DateTime lastDeveloperLogEnabledAt = profile_SerializeV.LastDeveloperLogEnabledAt;
		TelvabexSerializer.WriteFieldHeader(27, ProtoBuf.WireType.String, protoWriter);
		ProtoBuf.BclHelpers.WriteDateTime(lastDeveloperLogEnabledAt, protoWriter);
		int lastDeveloperLogEnabledAtSessionNo = profile_SerializeV.LastDeveloperLogEnabledAtSessionNo;
		if (lastDeveloperLogEnabledAtSessionNo != 0)
		{
			TelvabexSerializer.WriteFieldHeader(28, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteInt32(lastDeveloperLogEnabledAtSessionNo, protoWriter);
		}
	}

	/// <summary>
	/// Reads the V0 body. The instance is created lazily on the first field, or after the loop if
	/// no field arrived, so the result is never null. NoteObject registers each new instance with
	/// the reader as soon as it is made.
	/// </summary>
	private static LorleMex.Profile_SerializeV0 Read(LorleMex.Profile_SerializeV0 profile_SerializeV, ProtoBuf.ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			// A run of consecutive field-4 entries is consumed in one pass. Friends are appended
			// to any list the instance already holds, so reading into an existing profile adds to
			// its friends rather than replacing them.
			case 4:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				System.Collections.Generic.List<LorleMex.FacebookFriend> facebookFriends = profile_SerializeV.FacebookFriends;
				System.Collections.Generic.List<LorleMex.FacebookFriend> originalFriends = facebookFriends;
				if (facebookFriends == null)
				{
					facebookFriends = new System.Collections.Generic.List<LorleMex.FacebookFriend>();
				}
				// TryReadFieldHeader consumes the next header only if it carries this same field
				// number and otherwise leaves it for the outer loop. This is how a run of repeated
				// entries is collected without going back through the switch.
				int friendsFieldNumber = protoReader.FieldNumber;
				do
				{
					// A null target makes each friend a fresh object rather than a merge into the
					// one read before it.
					LorleMex.FacebookFriend friend = null;
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(protoReader);
					LorleMex.FacebookFriend value = TelvabexSerializer.Read(friend, protoReader);
					ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
					facebookFriends.Add(value);
				}
				while (protoReader.TryReadFieldHeader(friendsFieldNumber));
				// The property is set only when a new list was created here; an existing list was
				// filled in place and needs no assignment.
				System.Collections.Generic.List<LorleMex.FacebookFriend> newFriends = (originalFriends != facebookFriends) ? facebookFriends : null;
				if (newFriends != null)
				{
					profile_SerializeV.FacebookFriends = newFriends;
				}
				continue;
			case 5:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				// Reads four little-endian bytes, matching the fixed 32-bit wire type the writer
				// uses for this field.
				profile_SerializeV.MusicVolume = protoReader.ReadSingle();
				continue;
			case 6:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.SFXVolume = protoReader.ReadSingle();
				continue;
			case 7:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				// The string is assigned only when the read yields non-null; otherwise the
				// property keeps its previous value.
				string controlType = protoReader.ReadString();
				if (controlType != null)
				{
					profile_SerializeV.ControlType = controlType;
				}
				continue;
			case 8:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.ControlFlip = protoReader.ReadBoolean();
				continue;
			case 9:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.AutoAccelerate = protoReader.ReadBoolean();
				continue;
			case 10:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.AccelerometerSensitivity = protoReader.ReadSingle();
				continue;
			case 11:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.SteeringSensitivity = protoReader.ReadSingle();
				continue;
			case 12:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.CarStability = protoReader.ReadBoolean();
				continue;
			case 13:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.StableSensitivity = protoReader.ReadSingle();
				continue;
			case 14:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				string lastPlayed = protoReader.ReadString();
				if (lastPlayed != null)
				{
					profile_SerializeV.LastPlayed = lastPlayed;
				}
				continue;
			case 15:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.BattleLogsNotificationsCount = protoReader.ReadInt32();
				continue;
			case 16:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				// The existing Areas object, which may be null, is handed to the nested reader so
				// that fields in the stream merge into it. The property is replaced only by a
				// non-null result.
				LorleMex.Areas obj = profile_SerializeV.Areas;
				ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
				LorleMex.Areas areas = TelvabexSerializer.Read(obj, protoReader);
				ProtoBuf.ProtoReader.EndSubItem(token2, protoReader);
				if (areas != null)
				{
					profile_SerializeV.Areas = areas;
				}
				continue;
			case 17:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.CurrentArea = protoReader.ReadInt32();
				continue;
			case 18:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.PlaySolo = protoReader.ReadBoolean();
				continue;
			case 19:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.PlayAI = protoReader.ReadBoolean();
				continue;
			case 20:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				// Reads the sub-message that BclHelpers.WriteDateTime produces on the write side.
				profile_SerializeV.LastDailyEventCreatedAt = ProtoBuf.BclHelpers.ReadDateTime(protoReader);
				continue;
			case 21:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				LorleMex.GameProperty obj2 = profile_SerializeV.CurrentGame;
				ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
				LorleMex.GameProperty gameProperty = TelvabexSerializer.Read(obj2, protoReader);
				ProtoBuf.ProtoReader.EndSubItem(token3, protoReader);
				if (gameProperty != null)
				{
					profile_SerializeV.CurrentGame = gameProperty;
				}
				continue;
			case 22:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.FuelHealTime = protoReader.ReadDouble();
				continue;
			case 23:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				// Appends to the existing list or a new one and reassigns only a new list, as with
				// the friends list.
				System.Collections.Generic.List<int> playingCars = profile_SerializeV.PlayingCars;
				System.Collections.Generic.List<int> list = playingCars;
				if (playingCars == null)
				{
					playingCars = new System.Collections.Generic.List<int>();
				}
				// Two encodings are accepted. Unpacked values arrive with a varint wire type, and
				// the do-while reads one value per header for as long as the next header repeats
				// this field. A packed field arrives as one length-delimited block and is read
				// value by value until HasSubValue reports the block exhausted. For example, ids 3
				// and 7 packed arrive as key 186, length 2, then bytes 3 and 7.
				if (protoReader.WireType != ProtoBuf.WireType.String)
				{
					int fieldNumber = protoReader.FieldNumber;
					do
					{
						playingCars.Add(protoReader.ReadInt32());
					}
					while (protoReader.TryReadFieldHeader(fieldNumber));
				}
				else
				{
					ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
					while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, protoReader))
					{
						playingCars.Add(protoReader.ReadInt32());
					}
					ProtoBuf.ProtoReader.EndSubItem(token4, protoReader);
				}
				System.Collections.Generic.List<int> list2 = (list != playingCars) ? playingCars : null;
				if (list2 != null)
				{
					profile_SerializeV.PlayingCars = list2;
				}
				continue;
			case 24:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				System.Collections.Generic.List<int> playingDrivers = profile_SerializeV.PlayingDrivers;
				System.Collections.Generic.List<int> list3 = playingDrivers;
				if (playingDrivers == null)
				{
					playingDrivers = new System.Collections.Generic.List<int>();
				}
				// Handled exactly like field 23, for the driver list.
				if (protoReader.WireType != ProtoBuf.WireType.String)
				{
					int fieldNumber2 = protoReader.FieldNumber;
					do
					{
						playingDrivers.Add(protoReader.ReadInt32());
					}
					while (protoReader.TryReadFieldHeader(fieldNumber2));
				}
				else
				{
					ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
					while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, protoReader))
					{
						playingDrivers.Add(protoReader.ReadInt32());
					}
					ProtoBuf.ProtoReader.EndSubItem(token5, protoReader);
				}
				System.Collections.Generic.List<int> list4 = (list3 != playingDrivers) ? playingDrivers : null;
				if (list4 != null)
				{
					profile_SerializeV.PlayingDrivers = list4;
				}
				continue;
			case 25:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.JoypadSensitivity = protoReader.ReadSingle();
				continue;
			case 26:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.DeveloperLog = protoReader.ReadBoolean();
				continue;
			case 27:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.LastDeveloperLogEnabledAt = ProtoBuf.BclHelpers.ReadDateTime(protoReader);
				continue;
			case 28:
				if (profile_SerializeV == null)
				{
					profile_SerializeV = new LorleMex.Profile_SerializeV0();
					ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
				}
				profile_SerializeV.LastDeveloperLogEnabledAtSessionNo = protoReader.ReadInt32();
				continue;
			}
			// Reached only for field numbers not handled above. The unknown field is skipped after
			// an instance has been ensured, so a message with extra fields still reads into a V0.
			if (profile_SerializeV == null)
			{
				profile_SerializeV = new LorleMex.Profile_SerializeV0();
				ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
			}
			protoReader.SkipField();
		}
		if (profile_SerializeV == null)
		{
			profile_SerializeV = new LorleMex.Profile_SerializeV0();
			ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
		}
		return profile_SerializeV;
	}

	/// <summary>
	/// V2 has no fields of its own here, so this method writes no bytes; it only performs the
	/// exact-type check.
	/// </summary>
	private static void Write(LorleMex.Profile_SerializeV2 profile_SerializeV, ProtoBuf.ProtoWriter protoWriter)
	{
		if (profile_SerializeV.GetType() != typeof(LorleMex.Profile_SerializeV2))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Profile_SerializeV2), profile_SerializeV.GetType());
		}
	}

	/// <summary>
	/// Every field found in a V2 body is skipped. The loop consumes the sub-message and creates the
	/// instance when needed, and an instance is returned even for an empty body.
	/// </summary>
	private static LorleMex.Profile_SerializeV2 Read(LorleMex.Profile_SerializeV2 profile_SerializeV, ProtoBuf.ProtoReader protoReader)
	{
		while (protoReader.ReadFieldHeader() > 0)
		{
			if (profile_SerializeV == null)
			{
				profile_SerializeV = new LorleMex.Profile_SerializeV2();
				ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
			}
			protoReader.SkipField();
		}
		if (profile_SerializeV == null)
		{
			profile_SerializeV = new LorleMex.Profile_SerializeV2();
			ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
		}
		return profile_SerializeV;
	}

	/// <summary>
	/// Like V2, V1 writes nothing beyond the exact-type check.
	/// </summary>
	private static void Write(LorleMex.Profile_SerializeV1 profile_SerializeV, ProtoBuf.ProtoWriter protoWriter)
	{
		if (profile_SerializeV.GetType() != typeof(LorleMex.Profile_SerializeV1))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Profile_SerializeV1), profile_SerializeV.GetType());
		}
	}

	/// <summary>
	/// Mirrors the V2 reader: all fields are skipped, and a new V1 is returned when none was passed
	/// in.
	/// </summary>
	private static LorleMex.Profile_SerializeV1 Read(LorleMex.Profile_SerializeV1 profile_SerializeV, ProtoBuf.ProtoReader protoReader)
	{
		while (protoReader.ReadFieldHeader() > 0)
		{
			if (profile_SerializeV == null)
			{
				profile_SerializeV = new LorleMex.Profile_SerializeV1();
				ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
			}
			protoReader.SkipField();
		}
		if (profile_SerializeV == null)
		{
			profile_SerializeV = new LorleMex.Profile_SerializeV1();
			ProtoBuf.ProtoReader.NoteObject(profile_SerializeV, protoReader);
		}
		return profile_SerializeV;
	}

	/// <summary>
	/// Writes an achievement record as fields 1 to 4, each omitted at its default: a null Key, or a
	/// zero Count, UserId or CarIndex.
	/// </summary>
	private static void Write(PelriVio.AchievmentCompleted achievmentCompleted, ProtoBuf.ProtoWriter protoWriter)
	{
		if (achievmentCompleted.GetType() != typeof(PelriVio.AchievmentCompleted))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.AchievmentCompleted), achievmentCompleted.GetType());
		}
		string key = achievmentCompleted.Key;
		if (key != null)
		{
			TelvabexSerializer.WriteFieldHeader(1, ProtoBuf.WireType.String, protoWriter);
			ProtoBuf.ProtoWriter.WriteString(key, protoWriter);
		}
		int count = achievmentCompleted.Count;
		if (count != 0)
		{
			TelvabexSerializer.WriteFieldHeader(2, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteInt32(count, protoWriter);
		}
		// Byte values go out as varints, so values up to 127 take one byte and larger ones take
		// two. For example, 200 is written as 0xC8 then 0x01.
		byte userId = achievmentCompleted.UserId;
		if (userId != 0)
		{
			TelvabexSerializer.WriteFieldHeader(3, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteByte(userId, protoWriter);
		}
		// Field 4, encoded the same way as field 3.
		byte carIndex = achievmentCompleted.CarIndex;
		if (carIndex != 0)
		{
			TelvabexSerializer.WriteFieldHeader(4, ProtoBuf.WireType.Variant, protoWriter);
			ProtoBuf.ProtoWriter.WriteByte(carIndex, protoWriter);
		}
	}
}
