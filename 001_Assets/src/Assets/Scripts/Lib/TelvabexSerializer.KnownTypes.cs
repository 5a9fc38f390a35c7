/*
 * Hand-written protobuf-net serialization code for the TelvabexSerializer type model. It combines
 * a table of model types with numeric keys and Write and Read routines for Snapshot and its
 * SnapshotV0 subtype. A Snapshot carries its V0 form as a nested message in field 1. Writing wraps
 * the V0 body in that field, and reading converts the target to SnapshotV0 if needed before
 * reading the nested body into it. The V0 writer emits its properties in ascending field order and
 * leaves out null, zero and empty values.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using LorleMex;

public partial class TelvabexSerializer : TypeModel
{
    /// <summary>
    /// Maps each model type to a numeric key. Keys are not unique: SnapshotV0 and Snapshot both map
    /// to 42, the Profile_Serialize variants all map to 87, and every PelriVio nested type listed
    /// here maps to 88. A lookup on SnapshotV0 therefore gives the same key as Snapshot, which
    /// matches Write(Snapshot) handling SnapshotV0 as field 1 of a Snapshot. The capacity argument
    /// only presizes the dictionary.
    /// </summary>
    private static readonly Dictionary<Type, int> knownTypes = new Dictionary<Type, int>(92)
    {
        {typeof(SnapshotV0), 42},
        {typeof(GamePropertySnapshotV0), 54},
        {typeof(GamePropertyV0), 58},
        {typeof(GarageOpponentV0), 59},
        {typeof(AreaV0), 63},
        {typeof(CarV0), 64},
        {typeof(DriverItemV0), 68},
        {typeof(Profile_SerializeV0), 87},
        {typeof(Profile_SerializeV2), 87},
        {typeof(Profile_SerializeV1), 87},
        {typeof(PelriVio.AchievmentCompleted), 88},
        {typeof(PelriVio.StartDrive), 88},
        {typeof(PelriVio.ShowCount), 88},
        {typeof(PelriVio.StartGame), 88},
        {typeof(PelriVio.IncreasePlayerTime), 88},
        {typeof(PelriVio.SetPlayerTime), 88},
        {typeof(PelriVio.CollectPole), 88},
        {typeof(PelriVio.ShowSaveMe), 88},
        {typeof(PelriVio.HideSaveMe), 88},
        {typeof(PelriVio.EliminateCar), 88},
        {typeof(PelriVio.SwitchToCar), 88},
        {typeof(PelriVio.Boost), 88},
        {typeof(PelriVio.GearUp), 88},
        {typeof(PelriVio.GearDown), 88},
        {typeof(PelriVio.ReachEnd), 88},
        {typeof(PelriVio.PreFinishGame), 88},
        {typeof(PelriVio.ShowEvent), 88},
        {typeof(PelriVio.CancelBoost), 88},
        {typeof(PelriVio.UpdateConeFocus), 88},
        {typeof(PelriVio.ChangeCar), 88},
        {typeof(PelriVio.SpawnKillerCone), 88},
        {typeof(PelriVio.SpawnCone), 88},
        {typeof(PelriVio.SetupGame), 88},
        {typeof(PelriVio.ResumeGame), 88},
        {typeof(PelriVio.PauseGame), 88},
        {typeof(PelriVio.FinishGame), 88},
        {typeof(PelriVio.CreateCar), 88},
        {typeof(PelriVio.CollectCone), 88},
        {typeof(PelriVio.AddSample), 88},
        {typeof(PelriVio.AddPlayer), 88},
        {typeof(PelriVio.AddMainPlayer), 88},
        {typeof(PelriVio.RemovePlayer), 88},
        {typeof(Snapshot), 42},
        {typeof(ProfileV0), 43},
        {typeof(ProfileV0.Market), 44},
        {typeof(ProfileV0.Market.Item), 45},
        {typeof(PBVector2), 46},
        {typeof(Achievement), 47},
        {typeof(Achievements), 48},
        {typeof(FacebookFriend), 49},
        {typeof(GameMode), 50},
        {typeof(GameLogic), 51},
        {typeof(ProgressRestriction), 52},
        {typeof(ProgressRestriction.ProgressType), 53},
        {typeof(GamePropertySnapshot), 54},
        {typeof(CareerAIInfo), 55},
        {typeof(Profiles), 56},
        {typeof(NOSInfo), 57},
        {typeof(GameProperty), 58},
        {typeof(GarageOpponent), 59},
        {typeof(Games), 60},
        {typeof(Garages), 61},
        {typeof(Areas), 62},
        {typeof(Area), 63},
        {typeof(Car), 64},
        {typeof(MarketItem), 65},
        {typeof(Cars), 66},
        {typeof(Drivers), 67},
        {typeof(DriverItem), 68},
        {typeof(BundleItem), 69},
        {typeof(EngineItem), 70},
        {typeof(TransmissionItem), 71},
        {typeof(ExhaustItem), 72},
        {typeof(BrakeItem), 73},
        {typeof(WheelItem), 74},
        {typeof(NosItem), 75},
        {typeof(ShieldItem), 76},
        {typeof(NeonItem), 77},
        {typeof(NeonColorItem), 78},
        {typeof(SmokeItem), 79},
        {typeof(ServiceItem), 80},
        {typeof(MyColor), 81},
        {typeof(ColorItem), 82},
        {typeof(TireColorItem), 83},
        {typeof(GarageItem), 84},
        {typeof(GarageDecorItem), 85},
        {typeof(TrophyItem), 86},
        {typeof(Profile_Serialize), 87},
        {typeof(PelriVio.GameAction), 88},
        {typeof(PelriVio.GameSession), 89},
        {typeof(InGameLog._LogType), 90},
        {typeof(InGameLog.Log), 91}
    };

    private static TelvabexSerializer mSerializer;

    /// <summary>
    /// Writes the Snapshot level of the object. A SnapshotV0 becomes one length-delimited field 1
    /// holding the V0 body. An object whose exact type is Snapshot writes nothing. Any other
    /// runtime type is rejected with an unexpected-subtype error.
    /// </summary>
    private static void Write(Snapshot snapshot, ProtoWriter protoWriter)
    {
        SnapshotV0 f_0 = snapshot as SnapshotV0;
        if (f_0 != null)
        {
            WriteFieldHeader(1, global::ProtoBuf.WireType.String, protoWriter);
            // The sub-item is started with no instance because it encloses the same object rather
            // than a child object.
            var tok = ProtoWriter.StartSubItem(null, protoWriter);
            // The static type of f_0 is SnapshotV0, so this call binds to the SnapshotV0 overload
            // rather than calling this method again.
            Write(f_0, protoWriter);
            ProtoWriter.EndSubItem(tok, protoWriter);
        }
        else if (snapshot.GetType() != typeof(Snapshot))
            TypeModel.ThrowUnexpectedSubtype(typeof(Snapshot), snapshot.GetType());
    }

    /// <summary>
    /// Reads a Snapshot message into the given instance, or into a null target. The returned
    /// reference may differ from the argument because field 1 can replace the object with a
    /// SnapshotV0. Callers must use the return value.
    /// </summary>
    private static Snapshot Read(Snapshot snapshot, ProtoReader protoReader)
    {
        int num;
        // ReadFieldHeader returns zero at the end of the current message or sub-message, which
        // ends the loop.
        while ((num = protoReader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    // An existing object that is not yet a SnapshotV0 is converted. A new
                    // SnapshotV0 is registered with the reader, and Merge moves the old object's
                    // data into it, so earlier values survive the type change.
                    if (snapshot != null && !(snapshot is SnapshotV0))
                    {
                        object subItem = (object)snapshot;
                        SnapshotV0 f_0 = new SnapshotV0();
                        ProtoReader.NoteObject(f_0, protoReader);
                        snapshot = (Snapshot)ProtoReader.Merge(protoReader, subItem, f_0);
                    }
                    // If snapshot was null, the cast yields null, and that null is what gets
                    // passed on with the nested sub-item.
                    SnapshotV0 f_1 = (SnapshotV0)snapshot;
                    // The nested body is read within its own sub-item bounds, and its result
                    // becomes the current snapshot for any later fields.
                    var tok = ProtoReader.StartSubItem(protoReader);
                    Snapshot snapshot1 = Read(f_1, protoReader);
                    ProtoReader.EndSubItem(tok, protoReader);
                    snapshot = snapshot1;
                    continue;
                default:
                    // An unknown field is skipped. It is only allowed once an instance exists,
                    // because the base Snapshot is never created here.
                    if (snapshot == null)
                    {
                        TypeModel.ThrowCannotCreateInstance(typeof(Snapshot));
                        snapshot = null;
                    }
                    protoReader.SkipField();
                    continue;
            }
        }
        // Example: empty input with a null target makes ReadFieldHeader return zero at once. The
        // loop never runs, and this check throws instead of returning null.
        if (snapshot == null)
        {
            TypeModel.ThrowCannotCreateInstance(typeof(Snapshot));
            snapshot = null;
        }
        return snapshot;
    }


    /// <summary>
    /// Writes the SnapshotV0 body as protobuf fields 1 to 18 and 21 to 33, in ascending order.
    /// Absent values are omitted: null strings and arrays, zero numbers, and empty arrays. A reader
    /// therefore cannot tell an empty array from a null one, or a zero from an unset value.
    /// </summary>
    private static void Write(SnapshotV0 snapshotV, ProtoWriter protoWriter)
    {
        // Only the exact SnapshotV0 type is accepted. A further subtype would need its own field,
        // so it is rejected rather than silently losing its extra data.
        if (snapshotV.GetType() != typeof(SnapshotV0))
            TypeModel.ThrowUnexpectedSubtype(typeof(SnapshotV0), snapshotV.GetType());
        string f1 = snapshotV.Name;
        if (f1 != null)
        {
            WriteFieldHeader(1, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f1, protoWriter);
        }
        string f2 = snapshotV.NickName;
        if (f2 != null)
        {
            WriteFieldHeader(2, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f2, protoWriter);
        }
        // Doubles are sent as Fixed64, taking eight bytes each. The != 0.0 test omits both 0.0 and
        // -0.0, since they compare equal. NaN is written, because NaN != 0.0 is true.
        double f3 = snapshotV.XP;
        if (f3 != 0.0)
        {
            WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f3, protoWriter);
        }
        double f4 = snapshotV.Trophy;
        if (f4 != 0.0)
        {
            WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f4, protoWriter);
        }
        double f5 = snapshotV.Money;
        if (f5 != 0.0)
        {
            WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f5, protoWriter);
        }
        double f6 = snapshotV.Gems;
        if (f6 != 0.0)
        {
            WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f6, protoWriter);
        }
        double f7 = snapshotV.Fuel;
        if (f7 != 0.0)
        {
            WriteFieldHeader(7, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f7, protoWriter);
        }
        double f8 = snapshotV.MaxFuel;
        if (f8 != 0.0)
        {
            WriteFieldHeader(8, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f8, protoWriter);
        }
        // Cars is a repeated field with one field-9 header per element, each element in its own
        // length-delimited sub-message. Null elements are skipped. Example: {a, null, b} puts only
        // two field-9 entries on the wire, so b moves from position 2 to position 1.
        Car[] f9 = snapshotV.Cars;
        if (f9 != null)
        {
            Car[] fA = f9;
            foreach (Car obj in fA)
            {
                if (obj != null)
                {
                    WriteFieldHeader(9, global::ProtoBuf.WireType.String, protoWriter);
                    // Unlike the Snapshot wrapper above, the element instance is passed here
                    // because it is a separate child object.
                    var tok = ProtoWriter.StartSubItem(obj, protoWriter);
                    Write(obj, protoWriter);
                    ProtoWriter.EndSubItem(tok, protoWriter);
                }
            }
        }
        // Int values use varint encoding and are omitted when zero. Negative values go through
        // WriteInt32 as ten-byte varints.
        int f10 = snapshotV.PrimaryCar;
        if (f10 != 0)
        {
            WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f10, protoWriter);
        }
        DriverItem[] f11 = snapshotV.Drivers;
        if (f11 != null)
        {
            DriverItem[] fB = f11;
            foreach (DriverItem obj in fB)
            {
                if (obj != null)
                {
                    WriteFieldHeader(11, global::ProtoBuf.WireType.String, protoWriter);
                    var tok = ProtoWriter.StartSubItem(obj, protoWriter);
                    Write(obj, protoWriter);
                    ProtoWriter.EndSubItem(tok, protoWriter);
                }
            }
        }
        int f12 = snapshotV.PrimaryDriver;
        if (f12 != 0)
        {
            WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f12, protoWriter);
        }
        // NumberPlates is written like Cars: one field-13 string per non-null element, with null
        // entries dropped, so later plates shift down on the wire.
        string[] f13 = snapshotV.NumberPlates;
        if (f13 != null)
        {
            string[] fC = f13;
            foreach (string str in fC)
            {
                if (str != null)
                {
                    WriteFieldHeader(13, global::ProtoBuf.WireType.String, protoWriter);
                    ProtoWriter.WriteString(str, protoWriter);
                }
            }
        }
        string f14 = snapshotV.CountryCode;
        if (f14 != null)
        {
            WriteFieldHeader(14, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f14, protoWriter);
        }
        string f15 = snapshotV.Description;
        if (f15 != null)
        {
            WriteFieldHeader(15, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f15, protoWriter);
        }
        string f16 = snapshotV.Photo;
        if (f16 != null)
        {
            WriteFieldHeader(16, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f16, protoWriter);
        }
        int f17 = snapshotV.NumOfWins;
        if (f17 != 0)
        {
            WriteFieldHeader(17, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f17, protoWriter);
        }
        int f18 = snapshotV.NumOfLoses;
        if (f18 != 0)
        {
            WriteFieldHeader(18, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f18, protoWriter);
        }
        // PlayingCars and PlayingDrivers are written unpacked, with one header per element. Unlike
        // the scalar ints, zero elements are kept. Field numbers 19 and 20 are not written by this
        // method.
        int[] f19 = snapshotV.PlayingCars;
        if (f19 != null)
        {
            int[] f1A = f19;
            foreach (int num in f1A)
            {
                WriteFieldHeader(21, global::ProtoBuf.WireType.Variant, protoWriter);
                ProtoWriter.WriteInt32(num, protoWriter);
            }
        }
        int[] f1B = snapshotV.PlayingDrivers;
        if (f1B != null)
        {
            int[] f1C = f1B;
            foreach (int num in f1C)
            {
                WriteFieldHeader(22, global::ProtoBuf.WireType.Variant, protoWriter);
                ProtoWriter.WriteInt32(num, protoWriter);
            }
        }
        int f1D = snapshotV.LastHood;
        if (f1D != 0)
        {
            WriteFieldHeader(23, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1D, protoWriter);
        }
        double f1E = snapshotV.Nitro;
        if (f1E != 0.0)
        {
            WriteFieldHeader(24, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f1E, protoWriter);
        }
        double f1F = snapshotV.SpecialFuel;
        if (f1F != 0.0)
        {
            WriteFieldHeader(25, global::ProtoBuf.WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(f1F, protoWriter);
        }
        string f1G = snapshotV.Gender;
        if (f1G != null)
        {
            WriteFieldHeader(26, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f1G, protoWriter);
        }
        string f1H = snapshotV.FBId;
        if (f1H != null)
        {
            WriteFieldHeader(27, global::ProtoBuf.WireType.String, protoWriter);
            ProtoWriter.WriteString(f1H, protoWriter);
        }
        int f1I = snapshotV.LastUnlockedHood;
        if (f1I != 0)
        {
            WriteFieldHeader(28, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1I, protoWriter);
        }
        int f1J = snapshotV.NumOfAttackWin;
        if (f1J != 0)
        {
            WriteFieldHeader(29, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1J, protoWriter);
        }
        int f1K = snapshotV.NumOfDefenceWin;
        if (f1K != 0)
        {
            WriteFieldHeader(30, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1K, protoWriter);
        }
        int f1L = snapshotV.NumOfAttackLose;
        if (f1L != 0)
        {
            WriteFieldHeader(31, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1L, protoWriter);
        }
        int f1M = snapshotV.NumOfDefenceLose;
        if (f1M != 0)
        {
            WriteFieldHeader(32, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1M, protoWriter);
        }
        // League is the highest field number written, and the method ends here without any end
        // marker, since the enclosing sub-item supplies the length.
        int f1N = snapshotV.League;
        if (f1N != 0)
        {
            WriteFieldHeader(33, global::ProtoBuf.WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(f1N, protoWriter);
        }
    }
}
