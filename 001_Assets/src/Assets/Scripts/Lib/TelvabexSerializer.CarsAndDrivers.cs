/*
 * Reads and writes car and driver data with protobuf-net's low-level ProtoReader and ProtoWriter,
 * one method per message type, all overloaded as Read or Write so nested messages dispatch by
 * static type. Each reader walks field headers until its message ends, creates the target object
 * lazily and registers it with the reader, sets scalars directly, appends repeated sub-messages
 * between StartSubItem/EndSubItem pairs and skips unknown field numbers. Writers throw for runtime
 * types they do not map, and the DriverItemV0 writer emits only non-default values. DriverItem
 * acts as a base message whose DriverItemV0 data travels nested under its field 1.
 */
using System.Collections.Generic;
using ProtoBuf;

public partial class TelvabexSerializer : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Fills a CarV0 from the current message; pass null for a fresh instance or an existing one to
    /// merge into. Fields 1–6 are strings, fields 7, 9, 11, 13, 16 and 17 are Int32 values, and
    /// fields 8, 10, 12, 14 and 15 are repeated nested messages. A field seen twice overwrites a
    /// scalar but appends to a list.
    /// </summary>
    private static LorleMex.CarV0 Read(LorleMex.CarV0 carV, ProtoBuf.ProtoReader protoReader)
    {
        int fieldNumber;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop; each case consumes exactly one field's payload and then continues to the next
        // header.
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    {
                        // Every case creates the instance on first use, so carV is non-null before
                        // any property is set; NoteObject registers the new object with the reader
                        // straight after construction, before any of its data is read.
                        if (carV == null)
                        {
                            object obj = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj, protoReader);
                        }
                        string key = protoReader.ReadString();
                        // A null result leaves the existing Key untouched, so merging into an
                        // already populated car keeps its old value.
                        if (key != null)
                        {
                            carV.Key = key;
                        }
                        continue;
                    }
                case 2:
                    {
                        if (carV == null)
                        {
                            object obj2 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj2, protoReader);
                        }
                        string numberPlate = protoReader.ReadString();
                        if (numberPlate != null)
                        {
                            carV.NumberPlate = numberPlate;
                        }
                        continue;
                    }
                case 3:
                    {
                        if (carV == null)
                        {
                            object obj3 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj3, protoReader);
                        }
                        string readableName = protoReader.ReadString();
                        if (readableName != null)
                        {
                            carV.ReadableName = readableName;
                        }
                        continue;
                    }
                case 4:
                    {
                        if (carV == null)
                        {
                            object obj4 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj4, protoReader);
                        }
                        string model = protoReader.ReadString();
                        if (model != null)
                        {
                            carV.Model = model;
                        }
                        continue;
                    }
                case 5:
                    {
                        if (carV == null)
                        {
                            object obj5 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj5, protoReader);
                        }
                        string bodyMeshName = protoReader.ReadString();
                        if (bodyMeshName != null)
                        {
                            carV.BodyMeshName = bodyMeshName;
                        }
                        continue;
                    }
                case 6:
                    {
                        if (carV == null)
                        {
                            object obj6 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj6, protoReader);
                        }
                        string bodyMaterial = protoReader.ReadString();
                        if (bodyMaterial != null)
                        {
                            carV.BodyMaterial = bodyMaterial;
                        }
                        continue;
                    }
                case 7:
                    if (carV == null)
                    {
                        object obj7 = (carV = new LorleMex.CarV0());
                        ProtoBuf.ProtoReader.NoteObject(obj7, protoReader);
                    }
                    // Read as a plain Int32 varint with no range check, so negative values arrive
                    // unchanged.
                    carV.PrimaryColor = protoReader.ReadInt32();
                    continue;
                case 8:
                    {
                        if (carV == null)
                        {
                            object obj8 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj8, protoReader);
                        }
                        // The list currently on the car is kept in list2 so the code can tell
                        // afterwards whether it had to create one; elements are appended to an
                        // existing list rather than replacing it.
                        LorleMex.CarV0 carV2 = carV;
                        List<LorleMex.ColorItem> list = carV2.BodyColors;
                        List<LorleMex.ColorItem> list2 = list;
                        if (list == null)
                        {
                            list = new List<LorleMex.ColorItem>();
                        }
                        // FieldNumber is the header just consumed, here 8; the do/while reads one
                        // element per header and keeps going while TryReadFieldHeader finds the
                        // same number next, so a run of consecutive field-8 entries is read in a
                        // single pass.
                        int fieldNumber2 = protoReader.FieldNumber;
                        do
                        {
                            List<LorleMex.ColorItem> list3 = list;
                            LorleMex.ColorItem colorItem = null;
                            // StartSubItem limits the reader to this element's length-prefixed
                            // bytes and the nested Read stops at that boundary; EndSubItem has to
                            // follow to return to the outer message, so the two calls stay paired
                            // even for an empty element.
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                            // Passing null makes the ColorItem overload build a new element for
                            // every entry.
                            LorleMex.ColorItem item = Read(colorItem, protoReader);
                            ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
                            list3.Add(item);
                        }
                        while (protoReader.TryReadFieldHeader(fieldNumber2));
                        // The list is stored back only when it was created here; an existing list
                        // already received the items in place. Example: a car whose BodyColors
                        // holds two entries, read against three field-8 entries, ends with five. A
                        // later, non-adjacent field 8 re-enters this case and appends to the same
                        // list.
                        List<LorleMex.ColorItem> list4 = ((object)list2 == (object)list) ? null : list;
                        if (list4 != null)
                        {
                            carV2.BodyColors = list4;
                        }
                        continue;
                    }
                case 9:
                    if (carV == null)
                    {
                        object obj9 = (carV = new LorleMex.CarV0());
                        ProtoBuf.ProtoReader.NoteObject(obj9, protoReader);
                    }
                    carV.PrimaryNeon = protoReader.ReadInt32();
                    continue;
                case 10:
                    {
                        if (carV == null)
                        {
                            object obj10 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj10, protoReader);
                        }
                        // Same pattern as field 8, applied to NeonItems on field 10, including
                        // reuse of an existing list.
                        LorleMex.CarV0 carV3 = carV;
                        List<LorleMex.NeonItem> list5 = carV3.NeonItems;
                        List<LorleMex.NeonItem> list6 = list5;
                        if (list5 == null)
                        {
                            list5 = new List<LorleMex.NeonItem>();
                        }
                        int fieldNumber3 = protoReader.FieldNumber;
                        do
                        {
                            List<LorleMex.NeonItem> list7 = list5;
                            LorleMex.NeonItem neonItem = null;
                            ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                            LorleMex.NeonItem item2 = Read(neonItem, protoReader);
                            ProtoBuf.ProtoReader.EndSubItem(token2, protoReader);
                            list7.Add(item2);
                        }
                        while (protoReader.TryReadFieldHeader(fieldNumber3));
                        List<LorleMex.NeonItem> list8 = ((object)list6 == (object)list5) ? null : list5;
                        if (list8 != null)
                        {
                            carV3.NeonItems = list8;
                        }
                        continue;
                    }
                case 11:
                    if (carV == null)
                    {
                        object obj11 = (carV = new LorleMex.CarV0());
                        ProtoBuf.ProtoReader.NoteObject(obj11, protoReader);
                    }
                    // Like the other Int32 fields, a repeated field 11 simply overwrites the
                    // earlier value.
                    carV.PrimaryNeonColor = protoReader.ReadInt32();
                    continue;
                case 12:
                    {
                        if (carV == null)
                        {
                            object obj12 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj12, protoReader);
                        }
                        // Same list pattern for NeonColorItems on field 12.
                        LorleMex.CarV0 carV4 = carV;
                        List<LorleMex.NeonColorItem> list9 = carV4.NeonColorItems;
                        List<LorleMex.NeonColorItem> list10 = list9;
                        if (list9 == null)
                        {
                            list9 = new List<LorleMex.NeonColorItem>();
                        }
                        int fieldNumber4 = protoReader.FieldNumber;
                        do
                        {
                            List<LorleMex.NeonColorItem> list11 = list9;
                            LorleMex.NeonColorItem neonColorItem = null;
                            ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                            LorleMex.NeonColorItem item3 = Read(neonColorItem, protoReader);
                            ProtoBuf.ProtoReader.EndSubItem(token3, protoReader);
                            list11.Add(item3);
                        }
                        while (protoReader.TryReadFieldHeader(fieldNumber4));
                        List<LorleMex.NeonColorItem> list12 = ((object)list10 == (object)list9) ? null : list9;
                        if (list12 != null)
                        {
                            carV4.NeonColorItems = list12;
                        }
                        continue;
                    }
                case 13:
                    if (carV == null)
                    {
                        object obj13 = (carV = new LorleMex.CarV0());
                        ProtoBuf.ProtoReader.NoteObject(obj13, protoReader);
                    }
                    carV.PrimarySmoke = protoReader.ReadInt32();
                    continue;
                case 14:
                    {
                        if (carV == null)
                        {
                            object obj14 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj14, protoReader);
                        }
                        // Same list pattern for SmokeItems on field 14.
                        LorleMex.CarV0 carV5 = carV;
                        List<LorleMex.SmokeItem> list13 = carV5.SmokeItems;
                        List<LorleMex.SmokeItem> list14 = list13;
                        if (list13 == null)
                        {
                            list13 = new List<LorleMex.SmokeItem>();
                        }
                        int fieldNumber5 = protoReader.FieldNumber;
                        do
                        {
                            List<LorleMex.SmokeItem> list15 = list13;
                            LorleMex.SmokeItem smokeItem = null;
                            ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                            LorleMex.SmokeItem item4 = Read(smokeItem, protoReader);
                            ProtoBuf.ProtoReader.EndSubItem(token4, protoReader);
                            list15.Add(item4);
                        }
                        while (protoReader.TryReadFieldHeader(fieldNumber5));
                        List<LorleMex.SmokeItem> list16 = ((object)list14 == (object)list13) ? null : list13;
                        if (list16 != null)
                        {
                            carV5.SmokeItems = list16;
                        }
                        continue;
                    }
                case 15:
                    {
                        if (carV == null)
                        {
                            object obj15 = (carV = new LorleMex.CarV0());
                            ProtoBuf.ProtoReader.NoteObject(obj15, protoReader);
                        }
                        // Same list pattern for TireColors on field 15.
                        LorleMex.CarV0 carV6 = carV;
                        List<LorleMex.TireColorItem> list17 = carV6.TireColors;
                        List<LorleMex.TireColorItem> list18 = list17;
                        if (list17 == null)
                        {
                            list17 = new List<LorleMex.TireColorItem>();
                        }
                        int fieldNumber6 = protoReader.FieldNumber;
                        do
                        {
                            List<LorleMex.TireColorItem> list19 = list17;
                            LorleMex.TireColorItem tireColorItem = null;
                            ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                            LorleMex.TireColorItem item5 = Read(tireColorItem, protoReader);
                            ProtoBuf.ProtoReader.EndSubItem(token5, protoReader);
                            list19.Add(item5);
                        }
                        while (protoReader.TryReadFieldHeader(fieldNumber6));
                        List<LorleMex.TireColorItem> list20 = ((object)list18 == (object)list17) ? null : list17;
                        if (list20 != null)
                        {
                            carV6.TireColors = list20;
                        }
                        continue;
                    }
                case 16:
                    if (carV == null)
                    {
                        object obj16 = (carV = new LorleMex.CarV0());
                        ProtoBuf.ProtoReader.NoteObject(obj16, protoReader);
                    }
                    carV.PrimaryTireColor = protoReader.ReadInt32();
                    continue;
                case 17:
                    if (carV == null)
                    {
                        object obj17 = (carV = new LorleMex.CarV0());
                        ProtoBuf.ProtoReader.NoteObject(obj17, protoReader);
                    }
                    // DriverIndex is stored as read; nothing in this method checks it against a
                    // range.
                    carV.DriverIndex = protoReader.ReadInt32();
                    continue;
            }
            // Only field numbers outside 1–17 fall through the switch; the instance is still
            // created here, and SkipField discards the payload according to its wire type so the
            // next header lines up.
            if (carV == null)
            {
                object obj18 = (carV = new LorleMex.CarV0());
                ProtoBuf.ProtoReader.NoteObject(obj18, protoReader);
            }
            protoReader.SkipField();
        }
        // An empty message reaches this point with carV still null, so a default CarV0 is created
        // and returned rather than null.
        if (carV == null)
        {
            object obj19 = (carV = new LorleMex.CarV0());
            ProtoBuf.ProtoReader.NoteObject(obj19, protoReader);
        }
        return carV;
    }

    /// <summary>
    /// Writes a Cars message as repeated field 1, one length-delimited sub-item per car. The exact
    /// type check throws for any subclass of Cars, since only Cars' own list member is written.
    /// </summary>
    private static void Write(LorleMex.Cars cars, ProtoBuf.ProtoWriter protoWriter)
    {
        if (cars.GetType() != typeof(LorleMex.Cars))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Cars), cars.GetType());
        }
        List<LorleMex.Car> cars2 = cars.cars;
        // A null list writes nothing at all; reading such output back gives a Cars whose list is
        // whatever its constructor sets.
        if (cars2 != null)
        {
            foreach (LorleMex.Car item in cars2)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
                SubItemToken token = ProtoWriter.StartSubItem(item, protoWriter);
                // Each car is written through the Car overload of Write; StartSubItem and
                // EndSubItem around it produce the length prefix that the reader's StartSubItem
                // later uses as the element boundary.
                Write(item, protoWriter);
                ProtoWriter.EndSubItem(token, protoWriter);
            }
        }
    }

    /// <summary>
    /// Reads a Cars message: field 1 entries become Car objects appended to cars.cars, and every
    /// other field is skipped.
    /// </summary>
    private static LorleMex.Cars Read(LorleMex.Cars cars, ProtoBuf.ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            // Unknown fields still force the Cars instance into existence, so the caller gets an
            // object back even when no field 1 is present.
            if (fieldNumber != 1)
            {
                if (cars == null)
                {
                    object obj = (cars = new LorleMex.Cars());
                    ProtoBuf.ProtoReader.NoteObject(obj, protoReader);
                }
                protoReader.SkipField();
            }
            else
            {
                if (cars == null)
                {
                    object obj2 = (cars = new LorleMex.Cars());
                    ProtoBuf.ProtoReader.NoteObject(obj2, protoReader);
                }
                LorleMex.Cars cars2 = cars;
                List<LorleMex.Car> list = cars2.cars;
                List<LorleMex.Car> list2 = list;
                if (list == null)
                {
                    list = new List<LorleMex.Car>();
                }
                // Consecutive field-1 headers are consumed inside this loop; a later, non-adjacent
                // field 1 re-enters the else branch and appends to the list that is by then stored
                // on cars.
                int fieldNumber2 = protoReader.FieldNumber;
                do
                {
                    List<LorleMex.Car> list3 = list;
                    LorleMex.Car car = null;
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                    // Each element is read into a new Car by the Car overload, since car is always
                    // null here.
                    LorleMex.Car item = Read(car, protoReader);
                    ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
                    list3.Add(item);
                }
                while (protoReader.TryReadFieldHeader(fieldNumber2));
                // As in the CarV0 reader, the list is assigned only when it was created here; an
                // existing list was already extended in place.
                List<LorleMex.Car> list4 = ((object)list2 == (object)list) ? null : list;
                if (list4 != null)
                {
                    cars2.cars = list4;
                }
            }
        }
        // An empty message leaves cars null until here, so a new Cars is returned instead of null.
        if (cars == null)
        {
            object obj3 = (cars = new LorleMex.Cars());
            ProtoBuf.ProtoReader.NoteObject(obj3, protoReader);
        }
        return cars;
    }

    /// <summary>
    /// Writes a Drivers message in the same shape as Cars: each DriverItem becomes one
    /// length-delimited field 1 entry, and subclasses of Drivers throw.
    /// </summary>
    private static void Write(LorleMex.Drivers drivers, ProtoBuf.ProtoWriter protoWriter)
    {
        if (drivers.GetType() != typeof(LorleMex.Drivers))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Drivers), drivers.GetType());
        }
        List<LorleMex.DriverItem> drivers2 = drivers.drivers;
        if (drivers2 != null)
        {
            foreach (LorleMex.DriverItem item in drivers2)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
                SubItemToken token = ProtoWriter.StartSubItem(item, protoWriter);
                // Each entry goes through the DriverItem writer, which adds a further nested level
                // for the DriverItemV0 data, so a driver's fields sit two sub-items deep inside
                // Drivers.
                Write(item, protoWriter);
                ProtoWriter.EndSubItem(token, protoWriter);
            }
        }
    }

    /// <summary>
    /// Reads a Drivers message, appending field 1 entries to drivers.drivers and skipping every
    /// other field; an empty message still yields a new Drivers.
    /// </summary>
    private static LorleMex.Drivers Read(LorleMex.Drivers drivers, ProtoBuf.ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                if (drivers == null)
                {
                    object obj = (drivers = new LorleMex.Drivers());
                    ProtoBuf.ProtoReader.NoteObject(obj, protoReader);
                }
                protoReader.SkipField();
            }
            else
            {
                if (drivers == null)
                {
                    object obj2 = (drivers = new LorleMex.Drivers());
                    ProtoBuf.ProtoReader.NoteObject(obj2, protoReader);
                }
                LorleMex.Drivers drivers2 = drivers;
                List<LorleMex.DriverItem> list = drivers2.drivers;
                List<LorleMex.DriverItem> list2 = list;
                if (list == null)
                {
                    list = new List<LorleMex.DriverItem>();
                }
                // Consecutive field-1 entries are read in this loop; each is decoded by the
                // DriverItem reader with a null target.
                int fieldNumber2 = protoReader.FieldNumber;
                do
                {
                    List<LorleMex.DriverItem> list3 = list;
                    LorleMex.DriverItem driverItem = null;
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                    LorleMex.DriverItem item = Read(driverItem, protoReader);
                    ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
                    list3.Add(item);
                }
                while (protoReader.TryReadFieldHeader(fieldNumber2));
                // The list is stored only when created here, so an existing drivers list is
                // extended rather than replaced.
                List<LorleMex.DriverItem> list4 = ((object)list2 == (object)list) ? null : list;
                if (list4 != null)
                {
                    drivers2.drivers = list4;
                }
            }
        }
        if (drivers == null)
        {
            object obj3 = (drivers = new LorleMex.Drivers());
            ProtoBuf.ProtoReader.NoteObject(obj3, protoReader);
        }
        return drivers;
    }

    /// <summary>
    /// Writes DriverItem as a base message whose only content is the DriverItemV0 part nested under
    /// field 1. An instance of exactly DriverItem writes an empty body; any other runtime type ends
    /// in an exception, either below or in the DriverItemV0 writer's exact-type check.
    /// </summary>
    private static void Write(LorleMex.DriverItem driverItem, ProtoBuf.ProtoWriter protoWriter)
    {
        // The is test runs before the exact-type check so DriverItemV0 instances are nested
        // instead of rejected as an unexpected subtype.
        if (driverItem is LorleMex.DriverItemV0)
        {
            LorleMex.DriverItemV0 driverItemV = (LorleMex.DriverItemV0)driverItem;
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            SubItemToken token = ProtoWriter.StartSubItem(null, protoWriter);
            Write(driverItemV, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
        }
        else if (driverItem.GetType() != typeof(LorleMex.DriverItem))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.DriverItem), driverItem.GetType());
        }
    }

    /// <summary>
    /// Reads the base DriverItem message, where field 1 carries the DriverItemV0 data. This method
    /// never constructs a plain DriverItem, so a null target that sees no field 1 ends in
    /// ThrowCannotCreateInstance.
    /// </summary>
    private static LorleMex.DriverItem Read(LorleMex.DriverItem driverItem, ProtoBuf.ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            // An unknown field needs an existing instance; with a null target the method throws
            // instead of skipping it.
            if (fieldNumber != 1)
            {
                if (driverItem == null)
                {
                    ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.DriverItem));
                    driverItem = null;
                }
                protoReader.SkipField();
            }
            else
            {
                // A target that is a DriverItem but not a DriverItemV0 cannot hold the nested
                // data, so a new DriverItemV0 is created, registered, and given the existing
                // instance's data through ProtoReader.Merge before the nested fields are read into
                // it.
                if (driverItem != null && !(driverItem is LorleMex.DriverItemV0))
                {
                    LorleMex.DriverItem instance = driverItem;
                    object obj = (driverItem = new LorleMex.DriverItemV0());
                    ProtoBuf.ProtoReader.NoteObject(obj, protoReader);
                    driverItem = (LorleMex.DriverItem)ProtoBuf.ProtoReader.Merge(protoReader, instance, driverItem);
                }
                // At this point driverItem is either null or a DriverItemV0, so the cast cannot
                // fail; a null is handed on as null to the DriverItemV0 overload.
                LorleMex.DriverItemV0 driverItemV = (LorleMex.DriverItemV0)driverItem;
                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(protoReader);
                LorleMex.DriverItem driverItem2 = Read(driverItemV, protoReader);
                ProtoBuf.ProtoReader.EndSubItem(token, protoReader);
                // The returned object replaces driverItem, so a second field 1 in the same message
                // merges into the same DriverItemV0 instead of starting over.
                driverItem = driverItem2;
            }
        }
        // An empty base message with a null target reaches this point and throws, because only the
        // subtype can be built.
        if (driverItem == null)
        {
            ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.DriverItem));
            driverItem = null;
        }
        return driverItem;
    }

    /// <summary>
    /// Writes the DriverItemV0 fields. Null strings, false flags and doubles equal to 0.0 are left
    /// out, so a reader leaves those members at the target object's own values. Doubles use
    /// Fixed64, eight bytes each, and flags use varints.
    /// </summary>
    private static void Write(LorleMex.DriverItemV0 driverItemV, ProtoBuf.ProtoWriter protoWriter)
    {
        // Only the exact DriverItemV0 type is accepted; a subclass throws rather than having its
        // extra members silently dropped.
        if (driverItemV.GetType() != typeof(LorleMex.DriverItemV0))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.DriverItemV0), driverItemV.GetType());
        }
        string category = driverItemV.category;
        if (category != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            ProtoWriter.WriteString(category, protoWriter);
        }
        // A false isAI is not written at all, so on the wire false and absent look the same.
        bool isAI = driverItemV.isAI;
        if (isAI)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
            ProtoWriter.WriteBoolean(isAI, protoWriter);
        }
        double trainingTime = driverItemV.trainingTime;
        // The != 0.0 test also skips -0.0, because -0.0 == 0.0 in IEEE comparison, while NaN
        // compares unequal to 0.0 and is written.
        if (trainingTime != 0.0)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(trainingTime, protoWriter);
        }
        double trainingCost = driverItemV.trainingCost;
        if (trainingCost != 0.0)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(trainingCost, protoWriter);
        }
        double level = driverItemV.level;
        if (level != 0.0)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(level, protoWriter);
        }
        bool wasUpgradeStarted = driverItemV.wasUpgradeStarted;
        if (wasUpgradeStarted)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, protoWriter);
            ProtoWriter.WriteBoolean(wasUpgradeStarted, protoWriter);
        }
        string team = driverItemV.Team;
        if (team != null)
        {
            // Field numbers are the wire contract: renumbering one would make data already written
            // under the old number land in a different member or be skipped.
            ProtoWriter.WriteFieldHeader(8, WireType.String, protoWriter);
            ProtoWriter.WriteString(team, protoWriter);
        }
        string car = driverItemV.Car;
        if (car != null)
        {
            ProtoWriter.WriteFieldHeader(9, WireType.String, protoWriter);
            ProtoWriter.WriteString(car, protoWriter);
        }
        double accuracy = driverItemV.accuracy;
        if (accuracy != 0.0)
        {
            ProtoWriter.WriteFieldHeader(10, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(accuracy, protoWriter);
        }
        double distance = driverItemV.distance;
        if (distance != 0.0)
        {
            ProtoWriter.WriteFieldHeader(11, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(distance, protoWriter);
        }
        double teamMateChance = driverItemV.TeamMateChance;
        if (teamMateChance != 0.0)
        {
            ProtoWriter.WriteFieldHeader(12, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(teamMateChance, protoWriter);
        }
        double enemyChance = driverItemV.EnemyChance;
        if (enemyChance != 0.0)
        {
            ProtoWriter.WriteFieldHeader(13, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(enemyChance, protoWriter);
        }
        double aISpeed = driverItemV.AISpeed;
        if (aISpeed != 0.0)
        {
            ProtoWriter.WriteFieldHeader(14, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(aISpeed, protoWriter);
        }
        double attackEnemyMinDist = driverItemV.AttackEnemyMinDist;
        if (attackEnemyMinDist != 0.0)
        {
            ProtoWriter.WriteFieldHeader(15, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(attackEnemyMinDist, protoWriter);
        }
        // The lowercase key member goes out on field 16 only when it is non-null.
        string key = driverItemV.key;
        if (key != null)
        {
            ProtoWriter.WriteFieldHeader(16, WireType.String, protoWriter);
            ProtoWriter.WriteString(key, protoWriter);
        }
        // reachedLevel is the last field written, on field 17, following the same zero-skipping
        // rule as the other doubles.
        double reachedLevel = driverItemV.reachedLevel;
        if (reachedLevel != 0.0)
        {
            ProtoWriter.WriteFieldHeader(17, WireType.Fixed64, protoWriter);
            ProtoWriter.WriteDouble(reachedLevel, protoWriter);
        }
    }
}
