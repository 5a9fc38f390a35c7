/*
 * Reads one GamePropertyV0 protobuf message from a protobuf-net ProtoReader, filling the instance
 * it is given or, when that is null, a new one. The loop takes one field header at a time and
 * switches on its field number. Each case creates the target on first use, registers it with
 * NoteObject, and then stores the value. Single values overwrite earlier ones. Repeated fields are
 * appended to arrays or lists that already exist. Nested messages are handed to other Read
 * overloads of this partial class between StartSubItem and EndSubItem. Field numbers that have no
 * case are skipped, and enum numbers outside their listed ranges are passed to ThrowEnumException.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : TypeModel {
  /// <summary>
  /// Works as a merge: fields that are absent from the input keep whatever the passed instance
  /// already held, so callers can layer several messages onto one object. The parameter may be
  /// null, and the return value is never null, so callers must use the returned reference rather
  /// than their own argument.
  /// </summary>
  private static LorleMex.GamePropertyV0 Read(LorleMex.GamePropertyV0 gamePropertyV, ProtoReader protoReader) {
    int num;
    // ReadFieldHeader returns 0 when the current message or sub-item has no more bytes, which ends
    // the loop. Any positive value is a field number, and after it the reader is positioned on
    // that field's payload.
    while ((num = protoReader.ReadFieldHeader()) > 0) {
      switch (num) {
        case 1: {
          // Every case repeats this lazy creation so the object exists before its first field is
          // stored. NoteObject hands the new instance to the reader as the object being built, and
          // it is called exactly once because later cases find the reference non-null.
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // A null result leaves Name unchanged, so a previously set name survives. An empty
          // string is not null and does replace the name.
          string name = protoReader.ReadString();
          if (name != null) {
            gamePropertyV.Name = name;
          }
          continue;
        }
        case 2: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Fields 2, 3 and 4 are plain varint Int32 values. If the same field number appears
          // twice, the later value wins.
          gamePropertyV.Hood = protoReader.ReadInt32();
          continue;
        }
        case 3: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.Garage = protoReader.ReadInt32();
          continue;
        }
        case 4: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.Game = protoReader.ReadInt32();
          continue;
        }
        case 5: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same rule as Name: Scene is replaced only by a non-null string.
          string scene = protoReader.ReadString();
          if (scene != null) {
            gamePropertyV.Scene = scene;
          }
          continue;
        }
        case 6: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // The existing array is captured first so the values read here can be appended after it
          // instead of replacing it.
          string[] list = gamePropertyV.Scenes;
          List<string> list2 = new List<string>();
          // The reader is already positioned on the first value, so the do-while reads it at once.
          // TryReadFieldHeader consumes the next header only if it has this same field number.
          // This gathers a consecutive run of entries, and any later run arrives through this case
          // again and is appended.
          int num2 = protoReader.FieldNumber;
          do {
            list2.Add(protoReader.ReadString());
          }
          while (protoReader.TryReadFieldHeader(num2));
          string[] list3 = list;
          // A null array counts as length 0. For example, existing Scenes ["a","b"] plus three new
          // strings gives a 5-element array with the old entries at 0..1 and the new ones at 2..4.
          int num3 = (list3 != null) ? list3.Length : 0;
          int count = num3;
          string[] results = new string[num3 + list2.Count];
          if (count != 0) {
            list.CopyTo(results, 0);
          }
          list2.CopyTo(results, count);
          string[] list4 = results;
          if (list4 != null) {
            gamePropertyV.Scenes = list4;
          }
          continue;
        }
        case 7: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // The current Profiles object is passed down, so the nested read merges into it rather
          // than building a fresh one whenever one already exists.
          LorleMex.Profiles list = gamePropertyV.Profiles;
          // StartSubItem limits the reader to the length-prefixed bytes of the embedded message,
          // so the nested Read's loop stops at that boundary. EndSubItem must be paired with the
          // token to restore the outer message's limit before the loop continues.
          SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
          LorleMex.Profiles taken = TelvabexSerializer.Read(list, protoReader);
          ProtoReader.EndSubItem(subItemToken, protoReader);
          // The returned object replaces Profiles only when it is non-null, so a nested read that
          // yields nothing leaves the field as it was.
          if (taken != null) {
            gamePropertyV.Profiles = taken;
          }
          continue;
        }
        case 8: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Doubles are read with ReadDouble. The same applies to fields 28 to 31.
          gamePropertyV.Performance = protoReader.ReadDouble();
          continue;
        }
        case 9: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Each wire value from 1 to 10 maps to the GameMode value with the same number. For
          // example, 4 stores Mode 4. Zero, negatives and anything above 10 go to
          // ThrowEnumException with the raw number.
          int num2 = protoReader.ReadInt32();
          int num3 = 0;
          switch (num2) {
            case 1: {
              num3 = 1;
              break;
            }
            case 2: {
              num3 = 2;
              break;
            }
            case 3: {
              num3 = 3;
              break;
            }
            case 4: {
              num3 = 4;
              break;
            }
            case 5: {
              num3 = 5;
              break;
            }
            case 6: {
              num3 = 6;
              break;
            }
            case 7: {
              num3 = 7;
              break;
            }
            case 8: {
              num3 = 8;
              break;
            }
            case 9: {
              num3 = 9;
              break;
            }
            case 10: {
              num3 = 10;
              break;
            }
            default: {
              protoReader.ThrowEnumException(typeof(LorleMex.GameMode), num2);
              break;
            }
          }
          gamePropertyV.Mode = (LorleMex.GameMode)num3;
          continue;
        }
        case 10: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same mapping as Mode, but for GameLogic with the range 1 to 14. For example, 12 stores
          // Logic 12, while 15 or 0 goes to ThrowEnumException.
          int num2 = protoReader.ReadInt32();
          int num3 = 0;
          switch (num2) {
            case 1: {
              num3 = 1;
              break;
            }
            case 2: {
              num3 = 2;
              break;
            }
            case 3: {
              num3 = 3;
              break;
            }
            case 4: {
              num3 = 4;
              break;
            }
            case 5: {
              num3 = 5;
              break;
            }
            case 6: {
              num3 = 6;
              break;
            }
            case 7: {
              num3 = 7;
              break;
            }
            case 8: {
              num3 = 8;
              break;
            }
            case 9: {
              num3 = 9;
              break;
            }
            case 10: {
              num3 = 10;
              break;
            }
            case 11: {
              num3 = 11;
              break;
            }
            case 12: {
              num3 = 12;
              break;
            }
            case 13: {
              num3 = 13;
              break;
            }
            case 14: {
              num3 = 14;
              break;
            }
            default: {
              protoReader.ThrowEnumException(typeof(LorleMex.GameLogic), num2);
              break;
            }
          }
          gamePropertyV.Logic = (LorleMex.GameLogic)num3;
          continue;
        }
        case 11: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Logics is an array merged the same way as Scenes: the old entries come first and the
          // newly read values follow.
          LorleMex.GameLogic[] list = gamePropertyV.Logics;
          List<LorleMex.GameLogic> list2 = new List<LorleMex.GameLogic>();
          // Two encodings are accepted for this repeated enum. In the unpacked form each value has
          // its own varint header. In the packed form a single length-delimited field, wire type
          // String, holds back-to-back varints.
          if (protoReader.WireType != WireType.String) {
            // Unpacked form: like Scenes, this reads the current value and then keeps going while
            // the next header carries the same field number.
            int num2 = protoReader.FieldNumber;
            do {
              // Each element passes through the same 1 to 14 check as field 10 before it is added.
              int num3 = protoReader.ReadInt32();
              int num4 = 0;
              switch (num3) {
                case 1: {
                  num4 = 1;
                  break;
                }
                case 2: {
                  num4 = 2;
                  break;
                }
                case 3: {
                  num4 = 3;
                  break;
                }
                case 4: {
                  num4 = 4;
                  break;
                }
                case 5: {
                  num4 = 5;
                  break;
                }
                case 6: {
                  num4 = 6;
                  break;
                }
                case 7: {
                  num4 = 7;
                  break;
                }
                case 8: {
                  num4 = 8;
                  break;
                }
                case 9: {
                  num4 = 9;
                  break;
                }
                case 10: {
                  num4 = 10;
                  break;
                }
                case 11: {
                  num4 = 11;
                  break;
                }
                case 12: {
                  num4 = 12;
                  break;
                }
                case 13: {
                  num4 = 13;
                  break;
                }
                case 14: {
                  num4 = 14;
                  break;
                }
                default: {
                  protoReader.ThrowEnumException(typeof(LorleMex.GameLogic), num3);
                  break;
                }
              }
              list2.Add((LorleMex.GameLogic)num4);
            }
            while (protoReader.TryReadFieldHeader(num2));
          }
          else {
            // Packed form: the length prefix is entered as a sub-item, and HasSubValue keeps
            // returning true while varint bytes remain inside it. An empty packed field therefore
            // adds no elements.
            SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
            while (ProtoReader.HasSubValue(WireType.Variant, protoReader)) {
              int num3 = protoReader.ReadInt32();
              int num4 = 0;
              switch (num3) {
                case 1: {
                  num4 = 1;
                  break;
                }
                case 2: {
                  num4 = 2;
                  break;
                }
                case 3: {
                  num4 = 3;
                  break;
                }
                case 4: {
                  num4 = 4;
                  break;
                }
                case 5: {
                  num4 = 5;
                  break;
                }
                case 6: {
                  num4 = 6;
                  break;
                }
                case 7: {
                  num4 = 7;
                  break;
                }
                case 8: {
                  num4 = 8;
                  break;
                }
                case 9: {
                  num4 = 9;
                  break;
                }
                case 10: {
                  num4 = 10;
                  break;
                }
                case 11: {
                  num4 = 11;
                  break;
                }
                case 12: {
                  num4 = 12;
                  break;
                }
                case 13: {
                  num4 = 13;
                  break;
                }
                case 14: {
                  num4 = 14;
                  break;
                }
                default: {
                  protoReader.ThrowEnumException(typeof(LorleMex.GameLogic), num3);
                  break;
                }
              }
              list2.Add((LorleMex.GameLogic)num4);
            }
            // Closing the sub-item puts the reader back at the outer message level, where the next
            // field header is read.
            ProtoReader.EndSubItem(subItemToken, protoReader);
          }
          LorleMex.GameLogic[] list3 = list;
          // Example: two existing Logics plus three decoded values give a 5-element array in that
          // order, old entries first.
          int num5 = (list3 != null) ? list3.Length : 0;
          int count = num5;
          LorleMex.GameLogic[] list5 = new LorleMex.GameLogic[num5 + list2.Count];
          if (count != 0) {
            list.CopyTo(list5, 0);
          }
          list2.CopyTo(list5, count);
          LorleMex.GameLogic[] list6 = list5;
          if (list6 != null) {
            gamePropertyV.Logics = list6;
          }
          continue;
        }
        case 12: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.Time = protoReader.ReadInt32();
          continue;
        }
        case 13: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.StartConeNumber = protoReader.ReadInt32();
          continue;
        }
        case 14: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.ConeNumber = protoReader.ReadInt32();
          continue;
        }
        case 15: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.ConeTime = protoReader.ReadInt32();
          continue;
        }
        case 16: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.MatchId = protoReader.ReadInt32();
          continue;
        }
        case 17: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RewardCash = protoReader.ReadInt32();
          continue;
        }
        case 18: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RewardGold = protoReader.ReadInt32();
          continue;
        }
        case 19: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RewardXP = protoReader.ReadInt32();
          continue;
        }
        case 20: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RewardTrophies = protoReader.ReadInt32();
          continue;
        }
        case 21: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // List-typed fields are extended in place. The original reference is kept in list2 so
          // the code can tell whether a new list had to be created.
          List<string> list = gamePropertyV.RewardMarket;
          List<string> list2 = list;
          // A new list is created only when the property was null.
          list = list ?? new List<string>();
          int num2 = protoReader.FieldNumber;
          do {
            list.Add(protoReader.ReadString());
          }
          while (protoReader.TryReadFieldHeader(num2));
          List<string> list3 = list2;
          List<string> list4 = list;
          // The property is assigned only when the list is new. An existing list has already been
          // mutated through its own reference. For example, a RewardMarket holding ["x"] becomes
          // ["x", ...new strings] without any setter call.
          if (list3 != list4) {
            gamePropertyV.RewardMarket = list4;
          }
          continue;
        }
        case 22: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Fields 22 to 24 are stored as raw Int32 values, with no scaling applied while reading.
          gamePropertyV.RewardCashFactor = protoReader.ReadInt32();
          continue;
        }
        case 23: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RewardGoldFactor = protoReader.ReadInt32();
          continue;
        }
        case 24: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RewardXPFactor = protoReader.ReadInt32();
          continue;
        }
        // Field 25 has no case, so it falls through to the default branch and is skipped.
        case 26: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same in-place list merge as RewardMarket, but here each element is a nested message.
          List<LorleMex.ProgressRestriction> list = gamePropertyV.ProgressRestrictions;
          List<LorleMex.ProgressRestriction> list2 = list;
          list = list ?? new List<LorleMex.ProgressRestriction>();
          int num2 = protoReader.FieldNumber;
          do {
            // Each element starts from null, so the nested Read builds a separate new
            // ProgressRestriction for every entry instead of reusing one. A nested message with no
            // fields still produces a non-null default element.
            LorleMex.ProgressRestriction item = null;
            SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
            item = TelvabexSerializer.Read(item, protoReader);
            ProtoReader.EndSubItem(subItemToken, protoReader);
            list.Add(item);
          }
          while (protoReader.TryReadFieldHeader(num2));
          List<LorleMex.ProgressRestriction> list3 = list2;
          List<LorleMex.ProgressRestriction> list4 = list;
          if (list3 != list4) {
            gamePropertyV.ProgressRestrictions = list4;
          }
          continue;
        }
        case 27: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same append-in-place rule as RewardMarket, applied to MarketRestriction strings.
          List<string> list = gamePropertyV.MarketRestriction;
          List<string> list2 = list;
          list = list ?? new List<string>();
          int num2 = protoReader.FieldNumber;
          do {
            list.Add(protoReader.ReadString());
          }
          while (protoReader.TryReadFieldHeader(num2));
          List<string> list3 = list2;
          List<string> list4 = list;
          if (list3 != list4) {
            gamePropertyV.MarketRestriction = list4;
          }
          continue;
        }
        case 28: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.FuelConsumption = protoReader.ReadDouble();
          continue;
        }
        case 29: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.GoldConsumption = protoReader.ReadDouble();
          continue;
        }
        case 30: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.CashConsumption = protoReader.ReadDouble();
          continue;
        }
        case 31: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.HealthConsumption = protoReader.ReadDouble();
          continue;
        }
        case 32: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same element-by-element nested read as ProgressRestrictions. Each entry is a fresh Car
          // added after any cars already in the list.
          List<LorleMex.Car> list = gamePropertyV.OverrideMyCar;
          List<LorleMex.Car> list2 = list;
          list = list ?? new List<LorleMex.Car>();
          int num2 = protoReader.FieldNumber;
          do {
            LorleMex.Car item = null;
            SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
            item = TelvabexSerializer.Read(item, protoReader);
            ProtoReader.EndSubItem(subItemToken, protoReader);
            list.Add(item);
          }
          while (protoReader.TryReadFieldHeader(num2));
          List<LorleMex.Car> list3 = list2;
          List<LorleMex.Car> list4 = list;
          if (list3 != list4) {
            gamePropertyV.OverrideMyCar = list4;
          }
          continue;
        }
        case 33: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same pattern for driver entries: each sub-message becomes a new DriverItem appended to
          // the existing or newly created list.
          List<LorleMex.DriverItem> list = gamePropertyV.OverrideMyDriver;
          List<LorleMex.DriverItem> list2 = list;
          list = list ?? new List<LorleMex.DriverItem>();
          int num2 = protoReader.FieldNumber;
          do {
            LorleMex.DriverItem item = null;
            SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
            item = TelvabexSerializer.Read(item, protoReader);
            ProtoReader.EndSubItem(subItemToken, protoReader);
            list.Add(item);
          }
          while (protoReader.TryReadFieldHeader(num2));
          List<LorleMex.DriverItem> list3 = list2;
          List<LorleMex.DriverItem> list4 = list;
          if (list3 != list4) {
            gamePropertyV.OverrideMyDriver = list4;
          }
          continue;
        }
        case 34: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same rule as Name: Key is replaced only when a non-null string is read.
          string key = protoReader.ReadString();
          if (key != null) {
            gamePropertyV.Key = key;
          }
          continue;
        }
        case 35: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // ReadBoolean decodes the varint payload as a bool. Field 38 is read the same way.
          gamePropertyV.EnableSaveMe = protoReader.ReadBoolean();
          continue;
        }
        case 36: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Same pattern again: each CareerAIInfo is read into a new instance and appended to the
          // list.
          List<LorleMex.CareerAIInfo> list = gamePropertyV.CareerAI;
          List<LorleMex.CareerAIInfo> list2 = list;
          list = list ?? new List<LorleMex.CareerAIInfo>();
          int num2 = protoReader.FieldNumber;
          do {
            LorleMex.CareerAIInfo item = null;
            SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
            item = TelvabexSerializer.Read(item, protoReader);
            ProtoReader.EndSubItem(subItemToken, protoReader);
            list.Add(item);
          }
          while (protoReader.TryReadFieldHeader(num2));
          List<LorleMex.CareerAIInfo> list3 = list2;
          List<LorleMex.CareerAIInfo> list4 = list;
          if (list3 != list4) {
            gamePropertyV.CareerAI = list4;
          }
          continue;
        }
        case 37: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          // Like Profiles, the existing Nos object is passed to the nested read so its fields are
          // merged rather than discarded.
          LorleMex.NOSInfo nos = gamePropertyV.Nos;
          SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
          LorleMex.NOSInfo taken = TelvabexSerializer.Read(nos, protoReader);
          ProtoReader.EndSubItem(subItemToken, protoReader);
          if (taken != null) {
            gamePropertyV.Nos = taken;
          }
          continue;
        }
        case 38: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.IsRevenge = protoReader.ReadBoolean();
          continue;
        }
        case 39: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          gamePropertyV.RevengeOfMatch = protoReader.ReadInt32();
          continue;
        }
        // Unknown field numbers, including ones added to the message later, are skipped over by
        // SkipField according to their wire type, so the rest of the message still parses. The
        // object is still created first, so a message containing only unknown fields yields a
        // non-null instance.
        default: {
          if (gamePropertyV == null) {
            gamePropertyV = new LorleMex.GamePropertyV0();
            ProtoReader.NoteObject(gamePropertyV, protoReader);
          }
          protoReader.SkipField();
          continue;
        }
      }
    }
    // Reached when the input has no fields at all, or only the end marker, while the caller passed
    // null. A default instance is created and registered here too, so an empty message still
    // decodes to an object.
    if (gamePropertyV == null) {
      gamePropertyV = new LorleMex.GamePropertyV0();
      ProtoReader.NoteObject(gamePropertyV, protoReader);
    }
    // The result is either the caller's instance, now updated, or the object created inside this
    // method.
    return gamePropertyV;
  }
}
