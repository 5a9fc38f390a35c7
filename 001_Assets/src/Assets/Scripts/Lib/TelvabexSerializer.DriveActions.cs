/*
 * Serializes a set of PelriVio message types to and from the protobuf wire format on top of
 * protobuf-net's TypeModel. Every Write method first checks that the object's runtime type is
 * exactly the expected class, then writes only the fields that differ from their default, each
 * under a fixed field number and wire type. Every Read method loops over field headers until the
 * reader reports the end of the message. It creates and registers the instance the first time one
 * is needed, assigns the fields it knows and skips the rest. A value round-trips only while a
 * Write and its Read agree on field numbers and wire types.
 */
using System;
using System.Diagnostics;
using ProtoBuf.Meta;
using Debug = UnityEngine.Debug;
using ProtoBuf;

public partial class TelvabexSerializer : TypeModel
{
	/// <summary>
	/// StartDrive carries no fields, so after the type check nothing is written and the message
	/// body is empty.
	/// </summary>
	private static void Write(PelriVio.StartDrive startDrive, ProtoWriter protoWriter)
	{
		// The argument must be non-null, since GetType is called on it before anything else.
		Type type = ((object)startDrive).GetType();
		if (type != typeof(PelriVio.StartDrive))
		{
			// An exact type match is required: a subclass of StartDrive throws here instead of
			// being written as if it were the base type and losing its extra data.
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.StartDrive), type);
		}
	}

	/// <summary>
	/// Reads a StartDrive from the current message, filling the passed instance if one is given or
	/// creating one otherwise; no field number is recognised, so every field is consumed and
	/// discarded.
	/// </summary>
	private static PelriVio.StartDrive Read(PelriVio.StartDrive startDrive, ProtoReader protoReader)
	{
		// ReadFieldHeader returns 0 when the message (or the reader's current sub-message) has no
		// more fields, which ends the loop; any positive value is a field number.
		while (protoReader.ReadFieldHeader() > 0)
		{
			// The instance is created on demand inside the loop, so a caller-supplied object is
			// reused and a new one appears only when the argument was null.
			if (startDrive == null)
			{
				PelriVio.StartDrive startDrive2 = new PelriVio.StartDrive();
				// NoteObject registers the new instance with the reader before any field data is
				// consumed, so the reader's object tracking sees it from the start.
				ProtoReader.NoteObject(startDrive2, protoReader);
				startDrive = startDrive2;
			}
			// SkipField consumes the field's payload according to the wire type in its header,
			// which keeps the reader aligned on the next header even for data this code doesn't
			// understand.
			protoReader.SkipField();
		}
		// Covers an empty body: with no headers the loop never runs, and this block still produces
		// a registered instance, so the method never returns null.
		if (startDrive == null)
		{
			PelriVio.StartDrive startDrive3 = new PelriVio.StartDrive();
			ProtoReader.NoteObject(startDrive3, protoReader);
			startDrive = startDrive3;
		}
		return startDrive;
	}

	/// <summary>
	/// Writes ShowCount's single byte Count as field 1, varint.
	/// </summary>
	private static void Write(PelriVio.ShowCount showCount, ProtoWriter protoWriter)
	{
		Type type = ((object)showCount).GetType();
		if (type != typeof(PelriVio.ShowCount))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.ShowCount), type);
		}
		byte count = showCount.Count;
		// Zero is the default and is left out, so the reader keeps the new instance's own value
		// for Count; for example, Count 0 writes nothing, while Count 5 writes the header byte
		// 0x08 (field 1, varint) followed by 0x05.
		if (count != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(count, protoWriter);
		}
	}

	/// <summary>
	/// Recognises field 1 as Count and skips any other field number after making sure an instance
	/// exists.
	/// </summary>
	private static PelriVio.ShowCount Read(PelriVio.ShowCount showCount, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			if (num == 1)
			{
				if (showCount == null)
				{
					PelriVio.ShowCount showCount2 = new PelriVio.ShowCount();
					ProtoReader.NoteObject(showCount2, protoReader);
					showCount = showCount2;
				}
				// Plain assignment means that if field 1 appears more than once, the last value
				// read is the one kept.
				showCount.Count = protoReader.ReadByte();
			}
			else
			{
				// Unknown field numbers still trigger instance creation, so the returned object is
				// the same one noted with the reader no matter which fields arrived.
				if (showCount == null)
				{
					PelriVio.ShowCount showCount3 = new PelriVio.ShowCount();
					ProtoReader.NoteObject(showCount3, protoReader);
					showCount = showCount3;
				}
				protoReader.SkipField();
			}
		}
		// Empty-message fallback, same as in the other readers: the result is never null.
		if (showCount == null)
		{
			PelriVio.ShowCount showCount4 = new PelriVio.ShowCount();
			ProtoReader.NoteObject(showCount4, protoReader);
			showCount = showCount4;
		}
		return showCount;
	}

	private static void Write(PelriVio.StartGame startGame, ProtoWriter protoWriter)
	{
		Type type = ((object)startGame).GetType();
		if (type != typeof(PelriVio.StartGame))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.StartGame), type);
		}
	}

	private static PelriVio.StartGame Read(PelriVio.StartGame startGame, ProtoReader protoReader)
	{
		while (protoReader.ReadFieldHeader() > 0)
		{
			if (startGame == null)
			{
				PelriVio.StartGame startGame2 = new PelriVio.StartGame();
				ProtoReader.NoteObject(startGame2, protoReader);
				startGame = startGame2;
			}
			protoReader.SkipField();
		}
		if (startGame == null)
		{
			PelriVio.StartGame startGame3 = new PelriVio.StartGame();
			ProtoReader.NoteObject(startGame3, protoReader);
			startGame = startGame3;
		}
		return startGame;
	}

	/// <summary>
	/// Writes UserId as field 1 (varint) and IncTime as field 2 (32-bit float), each only when
	/// non-zero.
	/// </summary>
	private static void Write(PelriVio.IncreasePlayerTime increasePlayerTime, ProtoWriter protoWriter)
	{
		Type type = ((object)increasePlayerTime).GetType();
		if (type != typeof(PelriVio.IncreasePlayerTime))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.IncreasePlayerTime), type);
		}
		byte userId = increasePlayerTime.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		float incTime = increasePlayerTime.IncTime;
		// The test uses float equality, so -0f counts as zero and is omitted, while NaN compares
		// unequal to 0f and is written.
		if (incTime != 0f)
		{
			// Fixed32 stores the float in exactly four little-endian bytes after the header; the
			// header byte here is (2 << 3) | 5 = 21, so IncTime 1.5f becomes 0x15 followed by 00
			// 00 C0 3F.
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(incTime, protoWriter);
		}
	}

	/// <summary>
	/// The switch maps field numbers to properties. Field 1 is read as a byte and field 2 as a
	/// single-precision float, and those wire types must match what Write emitted.
	/// </summary>
	private static PelriVio.IncreasePlayerTime Read(PelriVio.IncreasePlayerTime increasePlayerTime, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (increasePlayerTime == null)
				{
					PelriVio.IncreasePlayerTime increasePlayerTime2 = new PelriVio.IncreasePlayerTime();
					ProtoReader.NoteObject(increasePlayerTime2, protoReader);
					increasePlayerTime = increasePlayerTime2;
				}
				// Field 1 supplies UserId; a repeated field 1 overwrites the earlier value.
				increasePlayerTime.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (increasePlayerTime == null)
				{
					PelriVio.IncreasePlayerTime increasePlayerTime3 = new PelriVio.IncreasePlayerTime();
					ProtoReader.NoteObject(increasePlayerTime3, protoReader);
					increasePlayerTime = increasePlayerTime3;
				}
				// ReadSingle consumes the four bytes written by WriteSingle in the matching Write.
				increasePlayerTime.IncTime = protoReader.ReadSingle();
				break;
			// Any other field number is skipped, so a sender that adds fields doesn't break this
			// reader.
			default:
				if (increasePlayerTime == null)
				{
					PelriVio.IncreasePlayerTime increasePlayerTime4 = new PelriVio.IncreasePlayerTime();
					ProtoReader.NoteObject(increasePlayerTime4, protoReader);
					increasePlayerTime = increasePlayerTime4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (increasePlayerTime == null)
		{
			PelriVio.IncreasePlayerTime increasePlayerTime5 = new PelriVio.IncreasePlayerTime();
			ProtoReader.NoteObject(increasePlayerTime5, protoReader);
			increasePlayerTime = increasePlayerTime5;
		}
		return increasePlayerTime;
	}

	/// <summary>
	/// Same layout as IncreasePlayerTime (byte field 1, float field 2). The two messages therefore
	/// produce identical bytes for identical values, and which one is meant depends on the type the
	/// caller chose, not on the payload.
	/// </summary>
	private static void Write(PelriVio.SetPlayerTime setPlayerTime, ProtoWriter protoWriter)
	{
		Type type = ((object)setPlayerTime).GetType();
		if (type != typeof(PelriVio.SetPlayerTime))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.SetPlayerTime), type);
		}
		byte userId = setPlayerTime.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		float playerTime = setPlayerTime.PlayerTime;
		// A PlayerTime of exactly 0f is not written; on reading, the property keeps whatever value
		// a new SetPlayerTime starts with.
		if (playerTime != 0f)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(playerTime, protoWriter);
		}
	}

	/// <summary>
	/// Decodes field 1 into UserId and field 2 into PlayerTime, skipping everything else.
	/// </summary>
	private static PelriVio.SetPlayerTime Read(PelriVio.SetPlayerTime setPlayerTime, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (setPlayerTime == null)
				{
					PelriVio.SetPlayerTime setPlayerTime2 = new PelriVio.SetPlayerTime();
					ProtoReader.NoteObject(setPlayerTime2, protoReader);
					setPlayerTime = setPlayerTime2;
				}
				setPlayerTime.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (setPlayerTime == null)
				{
					PelriVio.SetPlayerTime setPlayerTime3 = new PelriVio.SetPlayerTime();
					ProtoReader.NoteObject(setPlayerTime3, protoReader);
					setPlayerTime = setPlayerTime3;
				}
				setPlayerTime.PlayerTime = protoReader.ReadSingle();
				break;
			default:
				if (setPlayerTime == null)
				{
					PelriVio.SetPlayerTime setPlayerTime4 = new PelriVio.SetPlayerTime();
					ProtoReader.NoteObject(setPlayerTime4, protoReader);
					setPlayerTime = setPlayerTime4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (setPlayerTime == null)
		{
			PelriVio.SetPlayerTime setPlayerTime5 = new PelriVio.SetPlayerTime();
			ProtoReader.NoteObject(setPlayerTime5, protoReader);
			setPlayerTime = setPlayerTime5;
		}
		return setPlayerTime;
	}

	/// <summary>
	/// Writes three optional fields: UserId and CarIndex as byte varints (fields 1 and 2) and Count
	/// as an int32 varint (field 3).
	/// </summary>
	private static void Write(PelriVio.CollectPole collectPole, ProtoWriter protoWriter)
	{
		Type type = ((object)collectPole).GetType();
		if (type != typeof(PelriVio.CollectPole))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.CollectPole), type);
		}
		byte userId = collectPole.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		byte carIndex = collectPole.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
		int count = collectPole.Count;
		// Count is an int, not a byte, so it can exceed 255 and can be negative.
		if (count != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, protoWriter);
			// As a protobuf int32 varint, a positive Count takes 1 to 5 bytes, for example 300
			// becomes AC 02, while any negative value sign-extends to the full 10-byte varint.
			ProtoWriter.WriteInt32(count, protoWriter);
		}
	}

	/// <summary>
	/// Each of the three known field numbers lazily creates the instance and assigns one property;
	/// ReadInt32 matches the WriteInt32 used for field 3.
	/// </summary>
	private static PelriVio.CollectPole Read(PelriVio.CollectPole collectPole, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (collectPole == null)
				{
					PelriVio.CollectPole collectPole2 = new PelriVio.CollectPole();
					ProtoReader.NoteObject(collectPole2, protoReader);
					collectPole = collectPole2;
				}
				collectPole.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (collectPole == null)
				{
					PelriVio.CollectPole collectPole3 = new PelriVio.CollectPole();
					ProtoReader.NoteObject(collectPole3, protoReader);
					collectPole = collectPole3;
				}
				collectPole.CarIndex = protoReader.ReadByte();
				break;
			case 3:
				if (collectPole == null)
				{
					PelriVio.CollectPole collectPole4 = new PelriVio.CollectPole();
					ProtoReader.NoteObject(collectPole4, protoReader);
					collectPole = collectPole4;
				}
				// Count is read back with ReadInt32, the same encoding WriteInt32 used for field
				// 3.
				collectPole.Count = protoReader.ReadInt32();
				break;
			default:
				if (collectPole == null)
				{
					PelriVio.CollectPole collectPole5 = new PelriVio.CollectPole();
					ProtoReader.NoteObject(collectPole5, protoReader);
					collectPole = collectPole5;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (collectPole == null)
		{
			PelriVio.CollectPole collectPole6 = new PelriVio.CollectPole();
			ProtoReader.NoteObject(collectPole6, protoReader);
			collectPole = collectPole6;
		}
		return collectPole;
	}

	/// <summary>
	/// ShowSaveMe numbers its fields 2 (UserId) and 3 (CarIndex); field 1 is never written here.
	/// </summary>
	private static void Write(PelriVio.ShowSaveMe showSaveMe, ProtoWriter protoWriter)
	{
		Type type = ((object)showSaveMe).GetType();
		if (type != typeof(PelriVio.ShowSaveMe))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.ShowSaveMe), type);
		}
		byte userId = showSaveMe.UserId;
		if (userId != 0)
		{
			// The header for field 2 must stay in step with case 2 in the Read below, or UserId
			// would be skipped as unknown.
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		byte carIndex = showSaveMe.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
	}

	/// <summary>
	/// Only field numbers 2 and 3 are recognised. A field 1 from any sender falls to the default
	/// branch and is skipped.
	/// </summary>
	private static PelriVio.ShowSaveMe Read(PelriVio.ShowSaveMe showSaveMe, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 2:
				if (showSaveMe == null)
				{
					PelriVio.ShowSaveMe showSaveMe2 = new PelriVio.ShowSaveMe();
					ProtoReader.NoteObject(showSaveMe2, protoReader);
					showSaveMe = showSaveMe2;
				}
				showSaveMe.UserId = protoReader.ReadByte();
				break;
			case 3:
				if (showSaveMe == null)
				{
					PelriVio.ShowSaveMe showSaveMe3 = new PelriVio.ShowSaveMe();
					ProtoReader.NoteObject(showSaveMe3, protoReader);
					showSaveMe = showSaveMe3;
				}
				showSaveMe.CarIndex = protoReader.ReadByte();
				break;
			default:
				if (showSaveMe == null)
				{
					PelriVio.ShowSaveMe showSaveMe4 = new PelriVio.ShowSaveMe();
					ProtoReader.NoteObject(showSaveMe4, protoReader);
					showSaveMe = showSaveMe4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (showSaveMe == null)
		{
			PelriVio.ShowSaveMe showSaveMe5 = new PelriVio.ShowSaveMe();
			ProtoReader.NoteObject(showSaveMe5, protoReader);
			showSaveMe = showSaveMe5;
		}
		return showSaveMe;
	}

	/// <summary>
	/// Writes Save as field 1 only when true, and Price as field 2 only when non-zero.
	/// </summary>
	private static void Write(PelriVio.HideSaveMe hideSaveMe, ProtoWriter protoWriter)
	{
		Type type = ((object)hideSaveMe).GetType();
		if (type != typeof(PelriVio.HideSaveMe))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.HideSaveMe), type);
		}
		bool save = hideSaveMe.Save;
		// false is the default for bool, so only true is written, as the varint 1.
		if (save)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteBoolean(save, protoWriter);
		}
		// Price is an int32 varint, so a negative price would be sent as the 10-byte sign-extended
		// form.
		int price = hideSaveMe.Price;
		if (price != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(price, protoWriter);
		}
	}

	/// <summary>
	/// Field 1 becomes Save through ReadBoolean and field 2 becomes Price through ReadInt32; other
	/// fields are skipped.
	/// </summary>
	private static PelriVio.HideSaveMe Read(PelriVio.HideSaveMe hideSaveMe, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (hideSaveMe == null)
				{
					PelriVio.HideSaveMe hideSaveMe2 = new PelriVio.HideSaveMe();
					ProtoReader.NoteObject(hideSaveMe2, protoReader);
					hideSaveMe = hideSaveMe2;
				}
				// When field 1 is absent, Save is never assigned and keeps the value a new
				// HideSaveMe starts with.
				hideSaveMe.Save = protoReader.ReadBoolean();
				break;
			case 2:
				if (hideSaveMe == null)
				{
					PelriVio.HideSaveMe hideSaveMe3 = new PelriVio.HideSaveMe();
					ProtoReader.NoteObject(hideSaveMe3, protoReader);
					hideSaveMe = hideSaveMe3;
				}
				hideSaveMe.Price = protoReader.ReadInt32();
				break;
			default:
				if (hideSaveMe == null)
				{
					PelriVio.HideSaveMe hideSaveMe4 = new PelriVio.HideSaveMe();
					ProtoReader.NoteObject(hideSaveMe4, protoReader);
					hideSaveMe = hideSaveMe4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (hideSaveMe == null)
		{
			PelriVio.HideSaveMe hideSaveMe5 = new PelriVio.HideSaveMe();
			ProtoReader.NoteObject(hideSaveMe5, protoReader);
			hideSaveMe = hideSaveMe5;
		}
		return hideSaveMe;
	}

	/// <summary>
	/// Writes PlayerIndex (field 1) and CarIndex (field 2) as byte varints; an index of 0 is
	/// omitted, so an absent field and index 0 look the same on the wire.
	/// </summary>
	private static void Write(PelriVio.EliminateCar eliminateCar, ProtoWriter protoWriter)
	{
		Type type = ((object)eliminateCar).GetType();
		if (type != typeof(PelriVio.EliminateCar))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.EliminateCar), type);
		}
		byte playerIndex = eliminateCar.PlayerIndex;
		if (playerIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(playerIndex, protoWriter);
		}
		byte carIndex = eliminateCar.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
	}

	/// <summary>
	/// Restores PlayerIndex and CarIndex from fields 1 and 2; an omitted index is never assigned
	/// and keeps the new instance's value.
	/// </summary>
	private static PelriVio.EliminateCar Read(PelriVio.EliminateCar eliminateCar, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (eliminateCar == null)
				{
					PelriVio.EliminateCar eliminateCar2 = new PelriVio.EliminateCar();
					ProtoReader.NoteObject(eliminateCar2, protoReader);
					eliminateCar = eliminateCar2;
				}
				eliminateCar.PlayerIndex = protoReader.ReadByte();
				break;
			case 2:
				if (eliminateCar == null)
				{
					PelriVio.EliminateCar eliminateCar3 = new PelriVio.EliminateCar();
					ProtoReader.NoteObject(eliminateCar3, protoReader);
					eliminateCar = eliminateCar3;
				}
				eliminateCar.CarIndex = protoReader.ReadByte();
				break;
			default:
				if (eliminateCar == null)
				{
					PelriVio.EliminateCar eliminateCar4 = new PelriVio.EliminateCar();
					ProtoReader.NoteObject(eliminateCar4, protoReader);
					eliminateCar = eliminateCar4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (eliminateCar == null)
		{
			PelriVio.EliminateCar eliminateCar5 = new PelriVio.EliminateCar();
			ProtoReader.NoteObject(eliminateCar5, protoReader);
			eliminateCar = eliminateCar5;
		}
		return eliminateCar;
	}

	/// <summary>
	/// Writes UserIndex and CarIndex as byte varints (fields 1 and 2) and EnableControl as field 3
	/// only when true.
	/// </summary>
	private static void Write(PelriVio.SwitchToCar switchToCar, ProtoWriter protoWriter)
	{
		Type type = ((object)switchToCar).GetType();
		if (type != typeof(PelriVio.SwitchToCar))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.SwitchToCar), type);
		}
		byte userIndex = switchToCar.UserIndex;
		if (userIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userIndex, protoWriter);
		}
		byte carIndex = switchToCar.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
		bool enableControl = switchToCar.EnableControl;
		// A false EnableControl is not sent, and the reader leaves the property unassigned in that
		// case.
		if (enableControl)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, protoWriter);
			ProtoWriter.WriteBoolean(enableControl, protoWriter);
		}
	}

	/// <summary>
	/// Field 3 is decoded with ReadBoolean to match the WriteBoolean used for EnableControl; fields
	/// 1 and 2 are bytes.
	/// </summary>
	private static PelriVio.SwitchToCar Read(PelriVio.SwitchToCar switchToCar, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (switchToCar == null)
				{
					PelriVio.SwitchToCar switchToCar2 = new PelriVio.SwitchToCar();
					ProtoReader.NoteObject(switchToCar2, protoReader);
					switchToCar = switchToCar2;
				}
				switchToCar.UserIndex = protoReader.ReadByte();
				break;
			case 2:
				if (switchToCar == null)
				{
					PelriVio.SwitchToCar switchToCar3 = new PelriVio.SwitchToCar();
					ProtoReader.NoteObject(switchToCar3, protoReader);
					switchToCar = switchToCar3;
				}
				switchToCar.CarIndex = protoReader.ReadByte();
				break;
			case 3:
				if (switchToCar == null)
				{
					PelriVio.SwitchToCar switchToCar4 = new PelriVio.SwitchToCar();
					ProtoReader.NoteObject(switchToCar4, protoReader);
					switchToCar = switchToCar4;
				}
				switchToCar.EnableControl = protoReader.ReadBoolean();
				break;
			default:
				if (switchToCar == null)
				{
					PelriVio.SwitchToCar switchToCar5 = new PelriVio.SwitchToCar();
					ProtoReader.NoteObject(switchToCar5, protoReader);
					switchToCar = switchToCar5;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (switchToCar == null)
		{
			PelriVio.SwitchToCar switchToCar6 = new PelriVio.SwitchToCar();
			ProtoReader.NoteObject(switchToCar6, protoReader);
			switchToCar = switchToCar6;
		}
		return switchToCar;
	}

	/// <summary>
	/// Writes UserId and CarIndex as byte varints and Value as a fixed 32-bit float in field 3,
	/// each only when non-zero.
	/// </summary>
	private static void Write(PelriVio.Boost boost, ProtoWriter protoWriter)
	{
		Type type = ((object)boost).GetType();
		if (type != typeof(PelriVio.Boost))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.Boost), type);
		}
		byte userId = boost.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		byte carIndex = boost.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
		float value = boost.Value;
		// As with the other float fields, 0f and -0f are both omitted, while any non-zero value,
		// including NaN, costs a one-byte header plus four bytes.
		if (value != 0f)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(value, protoWriter);
		}
	}

	/// <summary>
	/// Field 3 must be read as a Single, the same fixed 32-bit encoding Write used; reading it
	/// another way would misread the value.
	/// </summary>
	private static PelriVio.Boost Read(PelriVio.Boost boost, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (boost == null)
				{
					PelriVio.Boost boost2 = new PelriVio.Boost();
					ProtoReader.NoteObject(boost2, protoReader);
					boost = boost2;
				}
				boost.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (boost == null)
				{
					PelriVio.Boost boost3 = new PelriVio.Boost();
					ProtoReader.NoteObject(boost3, protoReader);
					boost = boost3;
				}
				boost.CarIndex = protoReader.ReadByte();
				break;
			case 3:
				if (boost == null)
				{
					PelriVio.Boost boost4 = new PelriVio.Boost();
					ProtoReader.NoteObject(boost4, protoReader);
					boost = boost4;
				}
				boost.Value = protoReader.ReadSingle();
				break;
			default:
				if (boost == null)
				{
					PelriVio.Boost boost5 = new PelriVio.Boost();
					ProtoReader.NoteObject(boost5, protoReader);
					boost = boost5;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (boost == null)
		{
			PelriVio.Boost boost6 = new PelriVio.Boost();
			ProtoReader.NoteObject(boost6, protoReader);
			boost = boost6;
		}
		return boost;
	}

	/// <summary>
	/// GearUp uses the same two-field byte layout (UserId field 1, CarIndex field 2) as GearDown
	/// and ReachEnd, so their encoded bytes cannot tell them apart.
	/// </summary>
	private static void Write(PelriVio.GearUp gearUp, ProtoWriter protoWriter)
	{
		Type type = ((object)gearUp).GetType();
		if (type != typeof(PelriVio.GearUp))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.GearUp), type);
		}
		byte userId = gearUp.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		byte carIndex = gearUp.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
	}

	/// <summary>
	/// Decodes UserId and CarIndex from fields 1 and 2; unknown fields are skipped after the
	/// instance is made.
	/// </summary>
	private static PelriVio.GearUp Read(PelriVio.GearUp gearUp, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (gearUp == null)
				{
					PelriVio.GearUp gearUp2 = new PelriVio.GearUp();
					ProtoReader.NoteObject(gearUp2, protoReader);
					gearUp = gearUp2;
				}
				gearUp.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (gearUp == null)
				{
					PelriVio.GearUp gearUp3 = new PelriVio.GearUp();
					ProtoReader.NoteObject(gearUp3, protoReader);
					gearUp = gearUp3;
				}
				gearUp.CarIndex = protoReader.ReadByte();
				break;
			default:
				if (gearUp == null)
				{
					PelriVio.GearUp gearUp4 = new PelriVio.GearUp();
					ProtoReader.NoteObject(gearUp4, protoReader);
					gearUp = gearUp4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (gearUp == null)
		{
			PelriVio.GearUp gearUp5 = new PelriVio.GearUp();
			ProtoReader.NoteObject(gearUp5, protoReader);
			gearUp = gearUp5;
		}
		return gearUp;
	}

	/// <summary>
	/// Same encoding as GearUp; only the type the caller serializes picks which message this is.
	/// </summary>
	private static void Write(PelriVio.GearDown gearDown, ProtoWriter protoWriter)
	{
		Type type = ((object)gearDown).GetType();
		if (type != typeof(PelriVio.GearDown))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.GearDown), type);
		}
		byte userId = gearDown.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		byte carIndex = gearDown.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
	}

	/// <summary>
	/// Reads fields 1 and 2 into UserId and CarIndex; any other field number is skipped.
	/// </summary>
	private static PelriVio.GearDown Read(PelriVio.GearDown gearDown, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (gearDown == null)
				{
					PelriVio.GearDown gearDown2 = new PelriVio.GearDown();
					ProtoReader.NoteObject(gearDown2, protoReader);
					gearDown = gearDown2;
				}
				gearDown.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (gearDown == null)
				{
					PelriVio.GearDown gearDown3 = new PelriVio.GearDown();
					ProtoReader.NoteObject(gearDown3, protoReader);
					gearDown = gearDown3;
				}
				gearDown.CarIndex = protoReader.ReadByte();
				break;
			default:
				if (gearDown == null)
				{
					PelriVio.GearDown gearDown4 = new PelriVio.GearDown();
					ProtoReader.NoteObject(gearDown4, protoReader);
					gearDown = gearDown4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (gearDown == null)
		{
			PelriVio.GearDown gearDown5 = new PelriVio.GearDown();
			ProtoReader.NoteObject(gearDown5, protoReader);
			gearDown = gearDown5;
		}
		return gearDown;
	}

	/// <summary>
	/// Writes UserId and CarIndex as byte varints in fields 1 and 2, each only when non-zero.
	/// </summary>
	private static void Write(PelriVio.ReachEnd reachEnd, ProtoWriter protoWriter)
	{
		Type type = ((object)reachEnd).GetType();
		if (type != typeof(PelriVio.ReachEnd))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.ReachEnd), type);
		}
		byte userId = reachEnd.UserId;
		if (userId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userId, protoWriter);
		}
		byte carIndex = reachEnd.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
	}

	/// <summary>
	/// Fills UserId and CarIndex from fields 1 and 2, creating and registering the instance on
	/// first need.
	/// </summary>
	private static PelriVio.ReachEnd Read(PelriVio.ReachEnd reachEnd, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (reachEnd == null)
				{
					PelriVio.ReachEnd reachEnd2 = new PelriVio.ReachEnd();
					ProtoReader.NoteObject(reachEnd2, protoReader);
					reachEnd = reachEnd2;
				}
				reachEnd.UserId = protoReader.ReadByte();
				break;
			case 2:
				if (reachEnd == null)
				{
					PelriVio.ReachEnd reachEnd3 = new PelriVio.ReachEnd();
					ProtoReader.NoteObject(reachEnd3, protoReader);
					reachEnd = reachEnd3;
				}
				reachEnd.CarIndex = protoReader.ReadByte();
				break;
			default:
				if (reachEnd == null)
				{
					PelriVio.ReachEnd reachEnd4 = new PelriVio.ReachEnd();
					ProtoReader.NoteObject(reachEnd4, protoReader);
					reachEnd = reachEnd4;
				}
				protoReader.SkipField();
				break;
			}
		}
		if (reachEnd == null)
		{
			PelriVio.ReachEnd reachEnd5 = new PelriVio.ReachEnd();
			ProtoReader.NoteObject(reachEnd5, protoReader);
			reachEnd = reachEnd5;
		}
		return reachEnd;
	}

	/// <summary>
	/// PreFinishGame has no fields; beyond the exact-type check nothing is written.
	/// </summary>
	private static void Write(PelriVio.PreFinishGame preFinishGame, ProtoWriter protoWriter)
	{
		Type type = ((object)preFinishGame).GetType();
		if (type != typeof(PelriVio.PreFinishGame))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.PreFinishGame), type);
		}
	}

	/// <summary>
	/// No field is recognised, so the loop only skips payloads, and the fallback below guarantees a
	/// registered instance even for an empty body.
	/// </summary>
	private static PelriVio.PreFinishGame Read(PelriVio.PreFinishGame preFinishGame, ProtoReader protoReader)
	{
		while (protoReader.ReadFieldHeader() > 0)
		{
			if (preFinishGame == null)
			{
				PelriVio.PreFinishGame preFinishGame2 = new PelriVio.PreFinishGame();
				ProtoReader.NoteObject(preFinishGame2, protoReader);
				preFinishGame = preFinishGame2;
			}
			protoReader.SkipField();
		}
		if (preFinishGame == null)
		{
			PelriVio.PreFinishGame preFinishGame3 = new PelriVio.PreFinishGame();
			ProtoReader.NoteObject(preFinishGame3, protoReader);
			preFinishGame = preFinishGame3;
		}
		return preFinishGame;
	}

	/// <summary>
	/// Writes up to four fields: UserIndex and CarIndex as byte varints (1, 2), Win as a varint
	/// bool written only when true (3), and Id as a length-delimited string (4).
	/// </summary>
	private static void Write(PelriVio.ShowEvent showEvent, ProtoWriter protoWriter)
	{
		Type type = ((object)showEvent).GetType();
		if (type != typeof(PelriVio.ShowEvent))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.ShowEvent), type);
		}
		byte userIndex = showEvent.UserIndex;
		if (userIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(userIndex, protoWriter);
		}
		byte carIndex = showEvent.CarIndex;
		if (carIndex != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(carIndex, protoWriter);
		}
		bool win = showEvent.Win;
		if (win)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, protoWriter);
			ProtoWriter.WriteBoolean(win, protoWriter);
		}
		string id = showEvent.Id;
		// Only null is treated as absent for Id. A non-null empty string is still written, as the
		// header followed by a length of 0.
		if (id != null)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.String, protoWriter);
			// WriteString emits the string's UTF-8 byte length as a varint prefix followed by
			// those bytes, matching wire type String in the header above.
			ProtoWriter.WriteString(id, protoWriter);
		}
	}
}
