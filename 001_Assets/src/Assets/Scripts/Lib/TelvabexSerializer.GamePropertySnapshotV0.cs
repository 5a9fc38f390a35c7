/*
 * Converts LorleMex.GamePropertySnapshotV0 to and from the protobuf wire format using
 * protobuf-net's low-level ProtoWriter and ProtoReader. Write emits fields 1 to 17 in ascending
 * order, leaving out zero integers and null strings, but always writes the two single enum fields.
 * Read loops over field headers, creates the target only when it first needs one, overwrites
 * scalar fields and appends repeated values to any arrays the target already holds. The two
 * methods must keep the same field numbers and the same enum case lists, because each side throws
 * on an enum value that its own switch does not list.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer
{
	/// <summary>
	/// Writes the snapshot's fields in field-number order; the caller supplies a writer already
	/// positioned inside the message.
	/// </summary>
	private static void Write(LorleMex.GamePropertySnapshotV0 gamePropertySnapshotV, ProtoWriter protoWriter)
	{
		// Only the exact type is accepted, so an instance of a subclass throws here and is not
		// written with this layout.
		if (gamePropertySnapshotV.GetType() != typeof(LorleMex.GamePropertySnapshotV0))
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GamePropertySnapshotV0), gamePropertySnapshotV.GetType());
		// Zero integers are not written; a reader then keeps whatever value its target already has
		// for that field, which is zero only for a freshly created object.
		var confNumber = gamePropertySnapshotV.ConeNumber;
		if (confNumber != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(confNumber, protoWriter);
		}
		var time = gamePropertySnapshotV.Time;
		if (time != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(time, protoWriter);
		}
		var lorleMexGameMode = gamePropertySnapshotV.Mode;
		// Unlike the integer fields, field 3 gets its header with no default check, so Mode is
		// present in every message this method writes.
		ProtoWriter.WriteFieldHeader(3, WireType.Variant, protoWriter);
		// Only underlying values 1 to 10 are accepted, each case writing the value of the member
		// named in it; any other value, including 0, reaches ThrowEnumException after the header
		// has already been written.
		switch ((int)lorleMexGameMode)
		{
		default:
			ProtoWriter.ThrowEnumException(protoWriter, (int)lorleMexGameMode);
			break;
		case 1:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.None, protoWriter);
			break;
		case 2:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Invalid, protoWriter);
			break;
		case 3:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Easy, protoWriter);
			break;
		case 4:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Hard, protoWriter);
			break;
		case 5:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.OneVsAll, protoWriter);
			break;
		case 6:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Pirate, protoWriter);
			break;
		case 7:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.AllTogether, protoWriter);
			break;
		case 8:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Pixel, protoWriter);
			break;
		case 9:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Fps, protoWriter);
			break;
		case 10:
			ProtoWriter.WriteInt32((int)LorleMex.GameMode.Practice, protoWriter);
			break;
		}
		var lorleMexGameLogic = gamePropertySnapshotV.Logic;
		// Field 4 is also always written, and here only values 1 to 14 are accepted.
		ProtoWriter.WriteFieldHeader(4, WireType.Variant, protoWriter);
		switch ((int)lorleMexGameLogic)
		{
		default:
			ProtoWriter.ThrowEnumException(protoWriter, (int)lorleMexGameLogic);
			break;
		case 1:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Invalid, protoWriter);
			break;
		case 2:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Default, protoWriter);
			break;
		case 3:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Easy, protoWriter);
			break;
		case 4:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Hard, protoWriter);
			break;
		case 5:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.OneVsAll, protoWriter);
			break;
		case 6:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Pirate, protoWriter);
			break;
		case 7:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Pixel, protoWriter);
			break;
		case 8:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.TimerForce, protoWriter);
			break;
		case 9:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.CantLook, protoWriter);
			break;
		case 10:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.HiddenElements, protoWriter);
			break;
		case 11:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.WhiteSeek, protoWriter);
			break;
		case 12:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.TimerBomb, protoWriter);
			break;
		case 13:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.TimerGun, protoWriter);
			break;
		case 14:
			ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Fps, protoWriter);
			break;
		}
		{
			// Logics goes out unpacked, with one header and one varint per element; a null or
			// empty array writes nothing for field 5.
			var logics = gamePropertySnapshotV.Logics;
			if (logics != null)
			{
				var logicArray = logics;
				for (var index = 0; index < logicArray.Length; ++index)
				{
					var logic = logicArray[index];
					// Every element passes through the same 1 to 14 check as Logic, so one bad
					// entry throws partway through the list.
					ProtoWriter.WriteFieldHeader(5, WireType.Variant, protoWriter);
					switch ((int)logic)
					{
					default:
						ProtoWriter.ThrowEnumException(protoWriter, (int)logic);
						break;
					case 1:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Invalid, protoWriter);
						break;
					case 2:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Default, protoWriter);
						break;
					case 3:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Easy, protoWriter);
						break;
					case 4:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Hard, protoWriter);
						break;
					case 5:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.OneVsAll, protoWriter);
						break;
					case 6:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Pirate, protoWriter);
						break;
					case 7:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Pixel, protoWriter);
						break;
					case 8:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.TimerForce, protoWriter);
						break;
					case 9:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.CantLook, protoWriter);
						break;
					case 10:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.HiddenElements, protoWriter);
						break;
					case 11:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.WhiteSeek, protoWriter);
						break;
					case 12:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.TimerBomb, protoWriter);
						break;
					case 13:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.TimerGun, protoWriter);
						break;
					case 14:
						ProtoWriter.WriteInt32((int)LorleMex.GameLogic.Fps, protoWriter);
						break;
					}
				}
			}
		}
		// Fields 6 to 9 follow the same omit-if-zero rule as fields 1 and 2.
		var rewardCash = gamePropertySnapshotV.RewardCash;
		if (rewardCash != 0)
		{
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardCash, protoWriter);
		}
		var rewardGold = gamePropertySnapshotV.RewardGold;
		if (rewardGold != 0)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardGold, protoWriter);
		}
		var rewardXP = gamePropertySnapshotV.RewardXP;
		if (rewardXP != 0)
		{
			ProtoWriter.WriteFieldHeader(8, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardXP, protoWriter);
		}
		var rewardTrophies = gamePropertySnapshotV.RewardTrophies;
		if (rewardTrophies != 0)
		{
			ProtoWriter.WriteFieldHeader(9, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardTrophies, protoWriter);
		}
		{
			var rewardMarket = gamePropertySnapshotV.RewardMarket;
			if (rewardMarket != null)
			{
				// Null entries are skipped, so ["a", null, "b"] goes out as two field-10 entries
				// and reads back as a two-element array.
				foreach (var @string in rewardMarket)
				{
					if (@string != null)
					{
						ProtoWriter.WriteFieldHeader(10, WireType.String, protoWriter);
						ProtoWriter.WriteString(@string, protoWriter);
					}
				}
			}
		}
		// Fields 11 to 13 are written only when non-zero.
		var rewardCashFactor = gamePropertySnapshotV.RewardCashFactor;
		if (rewardCashFactor != 0)
		{
			ProtoWriter.WriteFieldHeader(11, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardCashFactor, protoWriter);
		}
		var rewardGoldFactor = gamePropertySnapshotV.RewardGoldFactor;
		if (rewardGoldFactor != 0)
		{
			ProtoWriter.WriteFieldHeader(12, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardGoldFactor, protoWriter);
		}
		var rewardXPFactor = gamePropertySnapshotV.RewardXPFactor;
		if (rewardXPFactor != 0)
		{
			ProtoWriter.WriteFieldHeader(13, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(rewardXPFactor, protoWriter);
		}
		{
			// A null Scene writes nothing, and the reader then leaves the target's Scene
			// unchanged.
			var scene = gamePropertySnapshotV.Scene;
			if (scene != null)
			{
				ProtoWriter.WriteFieldHeader(14, WireType.String, protoWriter);
				ProtoWriter.WriteString(scene, protoWriter);
			}
		}
		{
			// Scenes follows the same rule as RewardMarket: one field-15 entry for each non-null
			// string.
			var scenes = gamePropertySnapshotV.Scenes;
			if (scenes != null)
			{
				foreach (var @string in scenes)
				{
					if (@string != null)
					{
						ProtoWriter.WriteFieldHeader(15, WireType.String, protoWriter);
						ProtoWriter.WriteString(@string, protoWriter);
					}
				}
			}
		}
		// Fields 16 and 17 are last and use the same omit-if-zero rule.
		var playedCount = gamePropertySnapshotV.PlayedCount;
		if (playedCount != 0)
		{
			ProtoWriter.WriteFieldHeader(16, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(playedCount, protoWriter);
		}
		var startConeNumber = gamePropertySnapshotV.StartConeNumber;
		if (startConeNumber != 0)
		{
			ProtoWriter.WriteFieldHeader(17, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(startConeNumber, protoWriter);
		}
	}
	
	/// <summary>
	/// Reads one message into the given instance, or into a new one when it is null, and returns
	/// that instance; passing an existing object merges the stream into it.
	/// </summary>
	private static LorleMex.GamePropertySnapshotV0 Read(LorleMex.GamePropertySnapshotV0 gamePropertySnapshotV, ProtoReader protoReader)
	{
		int field;
		// ReadFieldHeader returns 0 or less at the end of the current message, which ends the
		// loop.
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
			{
				// Each case creates the object on the first field it sees and registers it through
				// NoteObject with the reader.
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				// A later occurrence of the same scalar field overwrites the earlier one, so the
				// last value in the stream wins.
				gamePropertySnapshotV.ConeNumber = protoReader.ReadInt32();
			}
			break;
			case 2:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.Time = protoReader.ReadInt32();
			}
			break;
			case 3:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				var value = protoReader.ReadInt32();
				// An unlisted value throws rather than being stored, so a number written by a
				// newer enum fails the whole read.
				switch (value)
				{
				default:
					protoReader.ThrowEnumException(typeof(LorleMex.GameMode), value);
					break;
				case 1:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.None;
					break;
				case 2:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Invalid;
					break;
				case 3:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Easy;
					break;
				case 4:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Hard;
					break;
				case 5:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.OneVsAll;
					break;
				case 6:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Pirate;
					break;
				case 7:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.AllTogether;
					break;
				case 8:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Pixel;
					break;
				case 9:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Fps;
					break;
				case 10:
					gamePropertySnapshotV.Mode = LorleMex.GameMode.Practice;
					break;
				}
			}
			break;
			case 4:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				var value = protoReader.ReadInt32();
				switch (value)
				{
				default:
					protoReader.ThrowEnumException(typeof(LorleMex.GameLogic), value);
					break;
				case 1:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Invalid;
					break;
				case 2:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Default;
					break;
				case 3:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Easy;
					break;
				case 4:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Hard;
					break;
				case 5:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.OneVsAll;
					break;
				case 6:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Pirate;
					break;
				case 7:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Pixel;
					break;
				case 8:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.TimerForce;
					break;
				case 9:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.CantLook;
					break;
				case 10:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.HiddenElements;
					break;
				case 11:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.WhiteSeek;
					break;
				case 12:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.TimerBomb;
					break;
				case 13:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.TimerGun;
					break;
				case 14:
					gamePropertySnapshotV.Logic = LorleMex.GameLogic.Fps;
					break;
				}
			}
			break;
			case 5:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				// The current array is captured before parsing so the new values can be appended
				// after it and do not replace it.
				var logics = gamePropertySnapshotV.Logics;
				var logicList = new List<LorleMex.GameLogic>();
				LorleMex.GameLogic lorleMexGameLogic;
				// Field 5 is accepted in both encodings: repeated varints with their own headers,
				// or a single length-delimited packed block.
				if (protoReader.WireType != WireType.String)
				{
					// The loop keeps consuming items while the next header has the same field
					// number; a field-5 run split by other fields reaches this case again and
					// appends again.
					var fieldNumber = protoReader.FieldNumber;
					do
					{
						var list = logicList;
						var value = protoReader.ReadInt32();
						// Reset before each switch so the variable is assigned on every path,
						// including the throwing default.
						lorleMexGameLogic = 0;
						switch (value)
						{
						default:
							protoReader.ThrowEnumException(typeof(LorleMex.GameLogic), value);
							break;
						case 1:
							lorleMexGameLogic = LorleMex.GameLogic.Invalid;
							break;
						case 2:
							lorleMexGameLogic = LorleMex.GameLogic.Default;
							break;
						case 3:
							lorleMexGameLogic = LorleMex.GameLogic.Easy;
							break;
						case 4:
							lorleMexGameLogic = LorleMex.GameLogic.Hard;
							break;
						case 5:
							lorleMexGameLogic = LorleMex.GameLogic.OneVsAll;
							break;
						case 6:
							lorleMexGameLogic = LorleMex.GameLogic.Pirate;
							break;
						case 7:
							lorleMexGameLogic = LorleMex.GameLogic.Pixel;
							break;
						case 8:
							lorleMexGameLogic = LorleMex.GameLogic.TimerForce;
							break;
						case 9:
							lorleMexGameLogic = LorleMex.GameLogic.CantLook;
							break;
						case 10:
							lorleMexGameLogic = LorleMex.GameLogic.HiddenElements;
							break;
						case 11:
							lorleMexGameLogic = LorleMex.GameLogic.WhiteSeek;
							break;
						case 12:
							lorleMexGameLogic = LorleMex.GameLogic.TimerBomb;
							break;
						case 13:
							lorleMexGameLogic = LorleMex.GameLogic.TimerGun;
							break;
						case 14:
							lorleMexGameLogic = LorleMex.GameLogic.Fps;
							break;
						}
						list.Add(lorleMexGameLogic);
					}
					while (protoReader.TryReadFieldHeader(fieldNumber));
				}
				else
				{
					// The packed form is read as a sub-item, and HasSubValue reports more varints
					// until the block's length runs out; EndSubItem must follow to return the
					// reader to the outer message.
					var token = ProtoReader.StartSubItem(protoReader);
					while (ProtoReader.HasSubValue(WireType.Variant, protoReader))
					{
						var list = logicList;
						var value = protoReader.ReadInt32();
						lorleMexGameLogic = 0;
						switch (value)
						{
						default:
							protoReader.ThrowEnumException(typeof(LorleMex.GameLogic), value);
							break;
						case 1:
							lorleMexGameLogic = LorleMex.GameLogic.Invalid;
							break;
						case 2:
							lorleMexGameLogic = LorleMex.GameLogic.Default;
							break;
						case 3:
							lorleMexGameLogic = LorleMex.GameLogic.Easy;
							break;
						case 4:
							lorleMexGameLogic = LorleMex.GameLogic.Hard;
							break;
						case 5:
							lorleMexGameLogic = LorleMex.GameLogic.OneVsAll;
							break;
						case 6:
							lorleMexGameLogic = LorleMex.GameLogic.Pirate;
							break;
						case 7:
							lorleMexGameLogic = LorleMex.GameLogic.Pixel;
							break;
						case 8:
							lorleMexGameLogic = LorleMex.GameLogic.TimerForce;
							break;
						case 9:
							lorleMexGameLogic = LorleMex.GameLogic.CantLook;
							break;
						case 10:
							lorleMexGameLogic = LorleMex.GameLogic.HiddenElements;
							break;
						case 11:
							lorleMexGameLogic = LorleMex.GameLogic.WhiteSeek;
							break;
						case 12:
							lorleMexGameLogic = LorleMex.GameLogic.TimerBomb;
							break;
						case 13:
							lorleMexGameLogic = LorleMex.GameLogic.TimerGun;
							break;
						case 14:
							lorleMexGameLogic = LorleMex.GameLogic.Fps;
							break;
						}
						list.Add(lorleMexGameLogic);
					}
					ProtoReader.EndSubItem(token, protoReader);
				}
				// Merge example: an existing Logics of 2 elements plus 3 decoded values gives a
				// 5-element array with the old values at indexes 0 and 1 and the new ones at 2 to
				// 4.
				var logicsLength = logics != null ? logics.Length : 0;
				var existingLength = logicsLength;
				var combinedLogics = new LorleMex.GameLogic[logicsLength + logicList.Count];
				if (existingLength != 0)
					logics.CopyTo((Array)combinedLogics, 0);
				logicList.CopyTo(combinedLogics, existingLength);
				var mergedLogics = combinedLogics;
				if (mergedLogics != null)
					gamePropertySnapshotV.Logics = mergedLogics;
			}
			break;
			case 6:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardCash = protoReader.ReadInt32();
			}
			break;
			case 7:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardGold = protoReader.ReadInt32();
			}
			break;
			case 8:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardXP = protoReader.ReadInt32();
			}
			break;
			case 9:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardTrophies = protoReader.ReadInt32();
			}
			break;
			case 10:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				var rewardMarket = gamePropertySnapshotV.RewardMarket;
				var stringList = new List<string>();
				// RewardMarket is only read unpacked, taking consecutive field-10 entries until a
				// different header appears.
				var fieldNumber = protoReader.FieldNumber;
				do
				{
					stringList.Add(protoReader.ReadString());
				}
				while (protoReader.TryReadFieldHeader(fieldNumber));
				var existingArray = rewardMarket;
				// As with Logics, earlier contents stay in front: an existing 1-element array plus
				// 2 read strings gives 3 entries.
				var lengthOrCountElement = existingArray != null ? existingArray.Length : 0;
				var existingLength = lengthOrCountElement;
				var combinedArray = new string[lengthOrCountElement + stringList.Count];
				if (existingLength != 0)
					rewardMarket.CopyTo((Array)combinedArray, 0);
				stringList.CopyTo(combinedArray, existingLength);
				var mergedArray = combinedArray;
				if (mergedArray != null)
					gamePropertySnapshotV.RewardMarket = mergedArray;
			}
			break;
			case 11:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardCashFactor = protoReader.ReadInt32();
			}
			break;
			case 12:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardGoldFactor = protoReader.ReadInt32();
			}
			break;
			case 13:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.RewardXPFactor = protoReader.ReadInt32();
			}
			break;
			case 14:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				// Only a non-null string replaces Scene.
				var str = protoReader.ReadString();
				if (str != null)
					gamePropertySnapshotV.Scene = str;
			}
			break;
			case 15:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				// Scenes is read and merged exactly like RewardMarket, under field number 15.
				var scenes = gamePropertySnapshotV.Scenes;
				var stringList = new List<string>();
				var fieldNumber = protoReader.FieldNumber;
				do
				{
					stringList.Add(protoReader.ReadString());
				}
				while (protoReader.TryReadFieldHeader(fieldNumber));
				var existingArray = scenes;
				var lengthOrCountElement = existingArray != null ? existingArray.Length : 0;
				var existingLength = lengthOrCountElement;
				var combinedArray = new string[lengthOrCountElement + stringList.Count];
				if (existingLength != 0)
					scenes.CopyTo((Array)combinedArray, 0);
				stringList.CopyTo(combinedArray, existingLength);
				var mergedArray = combinedArray;
				if (mergedArray != null)
					gamePropertySnapshotV.Scenes = mergedArray;
			}
			break;
			case 16:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.PlayedCount = protoReader.ReadInt32();
			}
			break;
			case 17:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				gamePropertySnapshotV.StartConeNumber = protoReader.ReadInt32();
			}
			break;
			// Unknown field numbers are skipped, so messages carrying extra fields still load; a
			// skipped field still makes sure the target exists.
			default:
			{
				if (gamePropertySnapshotV == null)
				{
					gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
				}
				protoReader.SkipField();
			}
			break;
			}
		}
		// A message with no fields at all still produces a new, registered, empty instance and not
		// null.
		if (gamePropertySnapshotV == null)
		{
			gamePropertySnapshotV = new LorleMex.GamePropertySnapshotV0();
			ProtoReader.NoteObject(gamePropertySnapshotV, protoReader);
		}
		return gamePropertySnapshotV;
	}
}
