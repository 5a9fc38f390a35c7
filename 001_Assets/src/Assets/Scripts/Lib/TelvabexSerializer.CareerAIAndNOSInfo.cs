/*
 * Encodes and decodes four data types to and from the protocol buffer wire format using
 * protobuf-net's ProtoWriter and ProtoReader, as part of a TypeModel. Each Write checks the
 * runtime type, then emits only fields that differ from their default, each tagged with a field
 * number and wire type. Each Read loops over field headers until the reader reports the end,
 * assigns values by field number and skips any it does not recognise. Reads create the target
 * lazily and register it with NoteObject, so a caller can pass an existing object to merge into or
 * null to get a new one. Profiles and GameProperty nest other messages as length-delimited
 * sub-items and delegate to the overloads for the nested types between paired StartSubItem and
 * EndSubItem calls.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Writes CareerAIInfo as fields 1 to 6. Wire type 2 is length-delimited (the strings), 1 is
    /// fixed 64-bit (the doubles) and 0 is varint (the int).
    /// </summary>
    private static void Write(LorleMex.CareerAIInfo careerAIInfo, ProtoWriter protoWriter)
    {
        // The comparison is on the exact type, so an instance of any subclass raises an exception
        // instead of being written with only its base fields.
        if (careerAIInfo.GetType() != typeof(LorleMex.CareerAIInfo))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.CareerAIInfo), careerAIInfo.GetType());
        }
        string text = careerAIInfo.Car;
        // Null strings are left out, and Read then leaves the property untouched, so a null and an
        // absent value look the same after a round trip.
        if (text != null)
        {
            WriteFieldHeader(1, 2, protoWriter);
            ProtoWriter.WriteString(text, protoWriter);
        }
        string text2 = careerAIInfo.Driver;
        if (text2 != null)
        {
            WriteFieldHeader(2, 2, protoWriter);
            ProtoWriter.WriteString(text2, protoWriter);
        }
        double cPI = careerAIInfo.CarCPI;
        // A zero double is omitted. -0.0 compares equal to 0 and is dropped too, while NaN
        // compares unequal and is written.
        if (cPI != 0)
        {
            WriteFieldHeader(3, 1, protoWriter);
            ProtoWriter.WriteDouble(cPI, protoWriter);
        }
        double driverCPI = careerAIInfo.DriverCPI;
        if (driverCPI != 0)
        {
            WriteFieldHeader(4, 1, protoWriter);
            ProtoWriter.WriteDouble(driverCPI, protoWriter);
        }
        int specialFuel = careerAIInfo.SpecialFuel;
        // Zero is omitted. A negative value such as -1 is still written as a varint, which takes
        // ten bytes on the wire.
        if (specialFuel != 0)
        {
            WriteFieldHeader(5, 0, protoWriter);
            ProtoWriter.WriteInt32(specialFuel, protoWriter);
        }
        string text3 = careerAIInfo.NumberPlate;
        if (text3 != null)
        {
            WriteFieldHeader(6, 2, protoWriter);
            ProtoWriter.WriteString(text3, protoWriter);
        }
    }

    /// <summary>
    /// Fills the given instance, or a new one if it is null. A field absent from the stream keeps
    /// its current value, and a field that appears twice ends with the last value read.
    /// </summary>
    private static LorleMex.CareerAIInfo Read(LorleMex.CareerAIInfo careerAIInfo, ProtoReader protoReader)
    {
        int fieldNumber;
        // ReadFieldHeader returns 0 at the end of the message or enclosing sub-item, which ends
        // the loop.
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                {
                    // The instance is created on the first field and registered with NoteObject
                    // before its fields are filled, so reference-tracked data in the stream can
                    // resolve to this same object.
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject, protoReader);
                        careerAIInfo = notedObject;
                    }
                    LorleMex.CareerAIInfo target = careerAIInfo;
                    string car = protoReader.ReadString();
                    // Only a non-null string replaces the current value.
                    if (car != null)
                    {
                        target.Car = car;
                    }
                    break;
                }
                case 2:
                {
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject2 = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject2, protoReader);
                        careerAIInfo = notedObject2;
                    }
                    LorleMex.CareerAIInfo target = careerAIInfo;
                    string driver = protoReader.ReadString();
                    if (driver != null)
                    {
                        target.Driver = driver;
                    }
                    break;
                }
                case 3:
                {
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject4 = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject4, protoReader);
                        careerAIInfo = notedObject4;
                    }
                    // Numeric fields are assigned directly, overwriting whatever the instance
                    // held.
                    careerAIInfo.CarCPI = protoReader.ReadDouble();
                    break;
                }
                case 4:
                {
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject3 = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject3, protoReader);
                        careerAIInfo = notedObject3;
                    }
                    careerAIInfo.DriverCPI = protoReader.ReadDouble();
                    break;
                }
                case 5:
                {
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject6 = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject6, protoReader);
                        careerAIInfo = notedObject6;
                    }
                    careerAIInfo.SpecialFuel = protoReader.ReadInt32();
                    break;
                }
                case 6:
                {
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject5 = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject5, protoReader);
                        careerAIInfo = notedObject5;
                    }
                    LorleMex.CareerAIInfo target = careerAIInfo;
                    string numberPlate = protoReader.ReadString();
                    if (numberPlate != null)
                    {
                        target.NumberPlate = numberPlate;
                    }
                    break;
                }
                default:
                    // An unrecognised field number still causes the instance to be created, and
                    // its payload is skipped rather than failing the read.
                    if (careerAIInfo == null)
                    {
                        LorleMex.CareerAIInfo notedObject7 = new LorleMex.CareerAIInfo();
                        ProtoReader.NoteObject(notedObject7, protoReader);
                        careerAIInfo = notedObject7;
                    }
                    protoReader.SkipField();
                    break;
            }
        }
        // Input with no fields at all yields a fresh default instance, so a null is never
        // returned.
        if (careerAIInfo == null)
        {
            LorleMex.CareerAIInfo notedObject8 = new LorleMex.CareerAIInfo();
            ProtoReader.NoteObject(notedObject8, protoReader);
            careerAIInfo = notedObject8;
        }
        return careerAIInfo;
    }

    /// <summary>
    /// Writes each snapshot as its own field-1 sub-message, so the array goes on the wire as
    /// repeated entries rather than as one packed block.
    /// </summary>
    private static void Write(LorleMex.Profiles profiles, ProtoWriter protoWriter)
    {
        if (profiles.GetType() != typeof(LorleMex.Profiles))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Profiles), profiles.GetType());
        }
        LorleMex.Snapshot[] profiles2 = profiles.profiles;
        if (profiles2 != null)
        {
            LorleMex.Snapshot[] array = profiles2;
            foreach (LorleMex.Snapshot snapshot in array)
            {
                // Null entries are not written, so positions shift: [a, null, b] reads back as [a,
                // b].
                if (snapshot != null)
                {
                    WriteFieldHeader(1, 2, protoWriter);
                    // StartSubItem opens a length-prefixed region. EndSubItem must receive this
                    // same token to close it after the nested fields are written.
                    SubItemToken token = ProtoWriter.StartSubItem(snapshot, protoWriter);
                    Write(snapshot, protoWriter);
                    ProtoWriter.EndSubItem(token, protoWriter);
                }
            }
        }
    }

    /// <summary>
    /// Each run of field 1 is appended to the existing profiles array rather than replacing it.
    /// </summary>
    private static LorleMex.Profiles Read(LorleMex.Profiles profiles, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber == 1)
            {
                if (profiles == null)
                {
                    LorleMex.Profiles notedObject = new LorleMex.Profiles();
                    ProtoReader.NoteObject(notedObject, protoReader);
                    profiles = notedObject;
                }
                LorleMex.Profiles target = profiles;
                LorleMex.SnapshotV0[] profiles2 = target.profiles;
                List<LorleMex.SnapshotV0> list = new List<LorleMex.SnapshotV0>();
                // The current field number is kept so that the loop below can gather consecutive
                // entries with the same number.
                int num = protoReader.FieldNumber;
                do
                {
                    List<LorleMex.SnapshotV0> list2 = list;
                    LorleMex.Snapshot value = null;
                    SubItemToken token = ProtoReader.StartSubItem(protoReader);
                    // Each element is decoded from null, which always gives a new snapshot object.
                    LorleMex.Snapshot snapshot = TelvabexSerializer.Read(value, protoReader);
                    ProtoReader.EndSubItem(token, protoReader);
                    list2.Add((LorleMex.SnapshotV0)(object)snapshot);
                }
                while (protoReader.TryReadFieldHeader(num));
                LorleMex.SnapshotV0[] source = profiles2;
                // Builds a new array instead of resizing. For example, with 2 existing entries and
                // a run of 3, the new array has length 5, with the old entries at 0–1 and the new
                // ones at 2–4.
                int num2 = ((source != null) ? source.Length : 0);
                num = num2;
                LorleMex.SnapshotV0[] array = new LorleMex.SnapshotV0[num2 + list.Count];
                if (num != 0)
                {
                    profiles2.CopyTo(array, 0);
                }
                list.CopyTo(array, num);
                LorleMex.SnapshotV0[] profiles3 = array;
                if (profiles3 != null)
                {
                    target.profiles = profiles3;
                }
            }
            else
            {
                if (profiles == null)
                {
                    LorleMex.Profiles notedObject2 = new LorleMex.Profiles();
                    ProtoReader.NoteObject(notedObject2, protoReader);
                    profiles = notedObject2;
                }
                protoReader.SkipField();
            }
        }
        if (profiles == null)
        {
            LorleMex.Profiles notedObject3 = new LorleMex.Profiles();
            ProtoReader.NoteObject(notedObject3, protoReader);
            profiles = notedObject3;
        }
        return profiles;
    }

    /// <summary>
    /// Writes NOSInfo as seven fields. Six are ints written as varints; field 6 is a double written
    /// as fixed 64-bit. Zero values are omitted, as in the other writers.
    /// </summary>
    private static void Write(LorleMex.NOSInfo nOSInfo, ProtoWriter protoWriter)
    {
        if (nOSInfo.GetType() != typeof(LorleMex.NOSInfo))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.NOSInfo), nOSInfo.GetType());
        }
        int nOSNumberOfCones = nOSInfo.NOSNumberOfCones;
        if (nOSNumberOfCones != 0)
        {
            WriteFieldHeader(1, 0, protoWriter);
            ProtoWriter.WriteInt32(nOSNumberOfCones, protoWriter);
        }
        int nOSPerCone = nOSInfo.NOSPerCone;
        if (nOSPerCone != 0)
        {
            WriteFieldHeader(2, 0, protoWriter);
            ProtoWriter.WriteInt32(nOSPerCone, protoWriter);
        }
        int nOSVelocityToBoost = nOSInfo.NOSVelocityToBoost;
        if (nOSVelocityToBoost != 0)
        {
            WriteFieldHeader(3, 0, protoWriter);
            ProtoWriter.WriteInt32(nOSVelocityToBoost, protoWriter);
        }
        int nOSChanceMin = nOSInfo.NOSChanceMin;
        if (nOSChanceMin != 0)
        {
            WriteFieldHeader(4, 0, protoWriter);
            ProtoWriter.WriteInt32(nOSChanceMin, protoWriter);
        }
        int nOSChanceMax = nOSInfo.NOSChanceMax;
        if (nOSChanceMax != 0)
        {
            WriteFieldHeader(5, 0, protoWriter);
            ProtoWriter.WriteInt32(nOSChanceMax, protoWriter);
        }
        double nOSDuration = nOSInfo.NOSDuration;
        if (nOSDuration != 0)
        {
            WriteFieldHeader(6, 1, protoWriter);
            ProtoWriter.WriteDouble(nOSDuration, protoWriter);
        }
        int aIEnemeyCPI_Inc = nOSInfo.AIEnemeyCPI_Inc;
        if (aIEnemeyCPI_Inc != 0)
        {
            WriteFieldHeader(7, 0, protoWriter);
            ProtoWriter.WriteInt32(aIEnemeyCPI_Inc, protoWriter);
        }
    }

    /// <summary>
    /// Follows the same pattern as the CareerAIInfo reader: lazy creation, direct assignment, and
    /// the last value winning for a repeated field.
    /// </summary>
    private static LorleMex.NOSInfo Read(LorleMex.NOSInfo nOSInfo, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject, protoReader);
                        nOSInfo = notedObject;
                    }
                    nOSInfo.NOSNumberOfCones = protoReader.ReadInt32();
                    break;
                }
                case 2:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject2 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject2, protoReader);
                        nOSInfo = notedObject2;
                    }
                    nOSInfo.NOSPerCone = protoReader.ReadInt32();
                    break;
                }
                case 3:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject3 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject3, protoReader);
                        nOSInfo = notedObject3;
                    }
                    nOSInfo.NOSVelocityToBoost = protoReader.ReadInt32();
                    break;
                }
                case 4:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject4 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject4, protoReader);
                        nOSInfo = notedObject4;
                    }
                    nOSInfo.NOSChanceMin = protoReader.ReadInt32();
                    break;
                }
                case 5:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject5 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject5, protoReader);
                        nOSInfo = notedObject5;
                    }
                    nOSInfo.NOSChanceMax = protoReader.ReadInt32();
                    break;
                }
                case 6:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject6 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject6, protoReader);
                        nOSInfo = notedObject6;
                    }
                    nOSInfo.NOSDuration = protoReader.ReadDouble();
                    break;
                }
                case 7:
                {
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject7 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject7, protoReader);
                        nOSInfo = notedObject7;
                    }
                    nOSInfo.AIEnemeyCPI_Inc = protoReader.ReadInt32();
                    break;
                }
                default:
                    if (nOSInfo == null)
                    {
                        LorleMex.NOSInfo notedObject8 = new LorleMex.NOSInfo();
                        ProtoReader.NoteObject(notedObject8, protoReader);
                        nOSInfo = notedObject8;
                    }
                    protoReader.SkipField();
                    break;
            }
        }
        if (nOSInfo == null)
        {
            LorleMex.NOSInfo notedObject9 = new LorleMex.NOSInfo();
            ProtoReader.NoteObject(notedObject9, protoReader);
            nOSInfo = notedObject9;
        }
        return nOSInfo;
    }

    /// <summary>
    /// Encodes inheritance. A GamePropertyV0 is written as a field-1 sub-message holding its own
    /// fields, while a plain GameProperty contributes no fields and produces an empty message.
    /// </summary>
    private static void Write(LorleMex.GameProperty gameProperty, ProtoWriter protoWriter)
    {
        LorleMex.GamePropertyV0 gamePropertyV = gameProperty as LorleMex.GamePropertyV0;
        if (gamePropertyV == null)
        {
            // Any subclass other than GamePropertyV0 raises an exception.
            if (gameProperty.GetType() != typeof(LorleMex.GameProperty))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GameProperty), gameProperty.GetType());
            }
        }
        else
        {
            WriteFieldHeader(1, 2, protoWriter);
            SubItemToken token = ProtoWriter.StartSubItem(null, protoWriter);
            Write(gamePropertyV, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
        }
    }

    /// <summary>
    /// Field 1 marks the data as a GamePropertyV0, and its payload is read into that subtype.
    /// </summary>
    private static LorleMex.GameProperty Read(LorleMex.GameProperty gameProperty, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber == 1)
            {
                // When the caller passed a plain base instance, a GamePropertyV0 is created and
                // Merge carries the existing state into it, so the result has the subtype.
                if (gameProperty != null && !(gameProperty is LorleMex.GamePropertyV0))
                {
                    LorleMex.GameProperty value = gameProperty;
                    LorleMex.GamePropertyV0 notedObject = new LorleMex.GamePropertyV0();
                    ProtoReader.NoteObject(notedObject, protoReader);
                    gameProperty = (LorleMex.GameProperty)ProtoReader.Merge(protoReader, value, notedObject);
                }
                // At this point gameProperty is either null or already a GamePropertyV0, so the
                // cast succeeds. A null is passed on to the GamePropertyV0 reader.
                LorleMex.GamePropertyV0 gameProperty2 = (LorleMex.GamePropertyV0)gameProperty;
                SubItemToken token = ProtoReader.StartSubItem(protoReader);
                LorleMex.GameProperty readProperty = TelvabexSerializer.Read(gameProperty2, protoReader);
                ProtoReader.EndSubItem(token, protoReader);
                // The object returned by the subtype reader replaces the reference, which covers
                // the case where that reader created a new instance.
                gameProperty = readProperty;
            }
            else
            {
                // Any other field arriving before an instance exists is an error, because the base
                // type is not created here; with an instance present, the field is skipped.
                if (gameProperty == null)
                {
                    ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.GameProperty));
                    gameProperty = null;
                }
                protoReader.SkipField();
            }
        }
        // A message with no field 1 and no instance from the caller raises an exception instead of
        // returning null.
        if (gameProperty == null)
        {
            ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.GameProperty));
            gameProperty = null;
        }
        return gameProperty;
    }
}
