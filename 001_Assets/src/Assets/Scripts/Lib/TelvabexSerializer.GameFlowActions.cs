/*
 * Converts game-flow messages to and from the protobuf wire format, using protobuf-net's
 * ProtoReader and ProtoWriter inside the partial TypeModel subclass. Each Read method loops over
 * field headers until the reader reports the end of the current message, and creates the target
 * object the first time any field arrives. It registers that object with NoteObject, fills
 * properties by field number, and skips field numbers it does not know. Each Write method first
 * rejects derived types, then emits only the properties that differ from zero, false or null. It
 * writes each with the same field number and wire type that the matching Read expects. Nested
 * LorleMex.Car and LorleMex.DriverItem values are framed with StartSubItem and EndSubItem and
 * handled by the Read or Write overloads for those types.
 */
#pragma warning disable 1591

public partial class TelvabexSerializer : ProtoBuf.Meta.TypeModel {
    /// <summary>
    /// Fills a PelriVio.ShowEvent from the wire: field 1 is UserIndex (byte), 2 is CarIndex (byte),
    /// 3 is Win (bool) and 4 is Id (string). If the caller passes an existing instance, fields
    /// found in the stream overwrite its properties and the others keep their current values; if
    /// null is passed, a new instance is created.
    /// </summary>
    static PelriVio.ShowEvent Read(PelriVio.ShowEvent value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        // ReadFieldHeader returns 0 once the current message or sub-item is exhausted, which ends
        // the loop; a positive result is the field number of the next key.
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    // The object is created only on the first field, so a caller-supplied instance
                    // is reused. NoteObject hands the new instance to the reader right after
                    // construction, before any property is set.
                    if ((value == null))
                    {
                        value = new PelriVio.ShowEvent();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UserIndex = reader.ReadByte();
                    break;
                case 2:
                    if ((value == null))
                    {
                        value = new PelriVio.ShowEvent();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.CarIndex = reader.ReadByte();
                    break;
                case 3:
                    if ((value == null))
                    {
                        value = new PelriVio.ShowEvent();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.Win = reader.ReadBoolean();
                    break;
                case 4:
                    if ((value == null))
                    {
                        value = new PelriVio.ShowEvent();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    // ReadString gives the whole length-delimited payload as a string; the null
                    // check below means Id is only replaced when a string was produced.
                    string id = reader.ReadString();
                    if ((id != null))
                    {
                        value.Id = id;
                    }
                    break;
                // Any field number other than 1 to 4 is consumed with SkipField, so newer senders
                // can add fields without breaking this reader; continue returns to the header loop
                // just as break would.
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.ShowEvent();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        // When the message has no fields at all, the loop body never runs, so a default instance
        // is built here; callers therefore never get null back.
        if ((value == null))
        {
            value = new PelriVio.ShowEvent();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Reads PelriVio.CancelBoost: field 1 into UserId as a byte, field 2 into CarIndex as a byte,
    /// field 3 into Value as a float, with the same lazy-create, merge and skip rules as the
    /// ShowEvent reader.
    /// </summary>
    static PelriVio.CancelBoost Read(PelriVio.CancelBoost value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.CancelBoost();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UserId = reader.ReadByte();
                    break;
                case 2:
                    if ((value == null))
                    {
                        value = new PelriVio.CancelBoost();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.CarIndex = reader.ReadByte();
                    break;
                case 3:
                    if ((value == null))
                    {
                        value = new PelriVio.CancelBoost();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    // ReadSingle reads a 4-byte float, which pairs with the Fixed32 wire type that
                    // the Write below uses for field 3.
                    value.Value = reader.ReadSingle();
                    break;
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.CancelBoost();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        if ((value == null))
        {
            value = new PelriVio.CancelBoost();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Writes PelriVio.CancelBoost in field order 1, 2, 3, leaving out any property that equals
    /// zero. Example: UserId 0, CarIndex 3, Value 0.5f produces key 0x10 and byte 0x03 for field 2,
    /// then key 0x1D and four float bytes for field 3, and nothing for field 1.
    /// </summary>
    static void Write(PelriVio.CancelBoost value, ProtoBuf.ProtoWriter writer)
    {
        // Only the exact type is accepted. A subclass instance would carry members this method
        // cannot write, so ThrowUnexpectedSubtype raises an exception instead of silently dropping
        // them.
        if ((value.GetType() != typeof(PelriVio.CancelBoost)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.CancelBoost), value.GetType());
        }
        byte userId = value.UserId;
        // A zero byte is not written at all. When such a message is read back, the property keeps
        // whatever value the target instance already held rather than being set explicitly.
        if ((userId != ((byte)(0))))
        {
            WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteByte(userId, writer);
        }
        byte carIndex = value.CarIndex;
        if ((carIndex != ((byte)(0))))
        {
            WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteByte(carIndex, writer);
        }
        float value0 = value.Value;
        if ((value0 != ((float)(0))))
        {
            // Floats always use Fixed32, which is four bytes whatever the value; a value of -0.0f
            // compares equal to 0 and is omitted, while NaN compares unequal and is written.
            WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(value0, writer);
        }
    }
    
    /// <summary>
    /// PelriVio.UpdateConeFocus has no fields on the wire, so every field present is skipped. An
    /// instance is still created, registered and returned, whether the stream had fields or was
    /// empty.
    /// </summary>
    static PelriVio.UpdateConeFocus Read(PelriVio.UpdateConeFocus value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            if ((value == null))
            {
                value = new PelriVio.UpdateConeFocus();
                ProtoBuf.ProtoReader.NoteObject(value, reader);
            }
            reader.SkipField();
        }
        if ((value == null))
        {
            value = new PelriVio.UpdateConeFocus();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Only the exact-type check runs and no field is emitted, so the encoded body of this message
    /// is always empty.
    /// </summary>
    static void Write(PelriVio.UpdateConeFocus value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.UpdateConeFocus)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.UpdateConeFocus), value.GetType());
        }
    }
    
    /// <summary>
    /// Reads PelriVio.ChangeCar: field 1 UserId (string), field 2 CarIndexOfSession (int32), field
    /// 3 CarIndex (int32), and field 4 CarProperty as a nested LorleMex.Car message.
    /// </summary>
    static PelriVio.ChangeCar Read(PelriVio.ChangeCar value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.ChangeCar();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    // A null result leaves any existing UserId in place; only a string that was
                    // read replaces it.
                    string userId = reader.ReadString();
                    if ((userId != null))
                    {
                        value.UserId = userId;
                    }
                    break;
                case 2:
                    if ((value == null))
                    {
                        value = new PelriVio.ChangeCar();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.CarIndexOfSession = reader.ReadInt32();
                    break;
                case 3:
                    if ((value == null))
                    {
                        value = new PelriVio.ChangeCar();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.CarIndex = reader.ReadInt32();
                    break;
                case 4:
                    if ((value == null))
                    {
                        value = new PelriVio.ChangeCar();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    // The current CarProperty is passed into the Car reader, so data in the stream
                    // merges into an existing Car instead of always building a new one.
                    LorleMex.Car carProperty = value.CarProperty;
                    // StartSubItem limits the reader to the length-prefixed bytes of field 4, so
                    // the nested Read stops at the end of the Car; EndSubItem must be called with
                    // this same token to restore the outer limit before more fields of ChangeCar
                    // are read.
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                    carProperty = Read(carProperty, reader);
                    ProtoBuf.ProtoReader.EndSubItem(token, reader);
                    // CarProperty is only assigned when the nested read produced an object, so a
                    // previously set Car is not cleared.
                    if ((carProperty != null))
                    {
                        value.CarProperty = carProperty;
                    }
                    break;
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.ChangeCar();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        if ((value == null))
        {
            value = new PelriVio.ChangeCar();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Writes PelriVio.ChangeCar with field numbers 1 to 4 matching the reader above; string and
    /// nested fields are skipped when null, numeric ones when zero.
    /// </summary>
    static void Write(PelriVio.ChangeCar value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.ChangeCar)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.ChangeCar), value.GetType());
        }
        string userId = value.UserId;
        if ((userId != null))
        {
            // The String wire type is protobuf's length-delimited type: the writer emits the UTF-8
            // byte length before the characters. An empty but non-null UserId is still written, as
            // a zero-length field.
            WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
            ProtoBuf.ProtoWriter.WriteString(userId, writer);
        }
        int carIndexOfSession = value.CarIndexOfSession;
        // Int32 values are written as varints. Example: CarIndexOfSession 5 becomes key 0x10
        // followed by the single byte 0x05; a negative value takes the long ten-byte varint form.
        if ((carIndexOfSession != ((int)(0))))
        {
            WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(carIndexOfSession, writer);
        }
        int carIndex = value.CarIndex;
        if ((carIndex != ((int)(0))))
        {
            WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(carIndex, writer);
        }
        LorleMex.Car carProperty = value.CarProperty;
        if ((carProperty != null))
        {
            // Nested messages also use the length-delimited wire type. StartSubItem and EndSubItem
            // wrap the Car's own Write so that its encoded length is placed before its bytes,
            // which is what the reader's StartSubItem relies on.
            WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(carProperty, writer);
            Write(carProperty, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
    }
    
    /// <summary>
    /// Reads PelriVio.SpawnKillerCone: field 1 Prefab (string), fields 2 to 4 PositionX, PositionY
    /// and PositionZ, fields 5 to 7 UpX, UpY and UpZ, all floats. Each case creates the instance on
    /// demand before assigning.
    /// </summary>
    static PelriVio.SpawnKillerCone Read(PelriVio.SpawnKillerCone value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    string prefab = reader.ReadString();
                    if ((prefab != null))
                    {
                        // Prefab is only overwritten when a string was read; otherwise the current
                        // value of the target stays.
                        value.Prefab = prefab;
                    }
                    break;
                case 2:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.PositionX = reader.ReadSingle();
                    break;
                case 3:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.PositionY = reader.ReadSingle();
                    break;
                case 4:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.PositionZ = reader.ReadSingle();
                    break;
                case 5:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UpX = reader.ReadSingle();
                    break;
                case 6:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UpY = reader.ReadSingle();
                    break;
                case 7:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UpZ = reader.ReadSingle();
                    break;
                // Unknown field numbers, such as any above 7, are skipped here rather than treated
                // as an error.
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnKillerCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        // Ensures an empty message still yields a fresh, registered SpawnKillerCone rather than
        // null.
        if ((value == null))
        {
            value = new PelriVio.SpawnKillerCone();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Writes SpawnKillerCone in field order 1 to 7. A component equal to zero is left out, so a
    /// cone at the origin with up vector (0, 1, 0) only sends Prefab and field 6.
    /// </summary>
    static void Write(PelriVio.SpawnKillerCone value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.SpawnKillerCone)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.SpawnKillerCone), value.GetType());
        }
        string prefab = value.Prefab;
        if ((prefab != null))
        {
            // Field 1 is framed as length-delimited, matching ReadString on the read side.
            WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
            ProtoBuf.ProtoWriter.WriteString(prefab, writer);
        }
        float positionX = value.PositionX;
        if ((positionX != ((float)(0))))
        {
            WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionX, writer);
        }
        float positionY = value.PositionY;
        if ((positionY != ((float)(0))))
        {
            WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionY, writer);
        }
        float positionZ = value.PositionZ;
        if ((positionZ != ((float)(0))))
        {
            WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionZ, writer);
        }
        float upX = value.UpX;
        if ((upX != ((float)(0))))
        {
            WriteFieldHeader(5, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(upX, writer);
        }
        float upY = value.UpY;
        if ((upY != ((float)(0))))
        {
            WriteFieldHeader(6, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(upY, writer);
        }
        float upZ = value.UpZ;
        if ((upZ != ((float)(0))))
        {
            WriteFieldHeader(7, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(upZ, writer);
        }
    }
    
    /// <summary>
    /// Reads PelriVio.SpawnCone using the same field numbers and types as SpawnKillerCone. Bytes
    /// written for one of these two messages can therefore be decoded as the other.
    /// </summary>
    static PelriVio.SpawnCone Read(PelriVio.SpawnCone value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    // As with the other string fields, a null read does not clear an existing
                    // Prefab.
                    string prefab = reader.ReadString();
                    if ((prefab != null))
                    {
                        value.Prefab = prefab;
                    }
                    break;
                case 2:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.PositionX = reader.ReadSingle();
                    break;
                case 3:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.PositionY = reader.ReadSingle();
                    break;
                case 4:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.PositionZ = reader.ReadSingle();
                    break;
                case 5:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UpX = reader.ReadSingle();
                    break;
                case 6:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UpY = reader.ReadSingle();
                    break;
                case 7:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UpZ = reader.ReadSingle();
                    break;
                // Field numbers outside 1 to 7 are consumed with SkipField and the loop goes on to
                // the next header.
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.SpawnCone();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        // An empty message still returns a new registered SpawnCone instead of null.
        if ((value == null))
        {
            value = new PelriVio.SpawnCone();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Writes SpawnCone with the layout of the SpawnKillerCone writer: Prefab as field 1 when
    /// non-null, then each non-zero float as Fixed32 fields 2 to 7.
    /// </summary>
    static void Write(PelriVio.SpawnCone value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.SpawnCone)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.SpawnCone), value.GetType());
        }
        string prefab = value.Prefab;
        if ((prefab != null))
        {
            WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
            ProtoBuf.ProtoWriter.WriteString(prefab, writer);
        }
        float positionX = value.PositionX;
        if ((positionX != ((float)(0))))
        {
            WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionX, writer);
        }
        float positionY = value.PositionY;
        if ((positionY != ((float)(0))))
        {
            WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionY, writer);
        }
        float positionZ = value.PositionZ;
        if ((positionZ != ((float)(0))))
        {
            WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionZ, writer);
        }
        float upX = value.UpX;
        if ((upX != ((float)(0))))
        {
            WriteFieldHeader(5, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(upX, writer);
        }
        float upY = value.UpY;
        if ((upY != ((float)(0))))
        {
            WriteFieldHeader(6, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(upY, writer);
        }
        float upZ = value.UpZ;
        if ((upZ != ((float)(0))))
        {
            WriteFieldHeader(7, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(upZ, writer);
        }
    }
    
    /// <summary>
    /// PelriVio.SetupGame has no fields on the wire. Any field found is skipped, and an instance is
    /// still created and returned.
    /// </summary>
    static PelriVio.SetupGame Read(PelriVio.SetupGame value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            if ((value == null))
            {
                value = new PelriVio.SetupGame();
                ProtoBuf.ProtoReader.NoteObject(value, reader);
            }
            reader.SkipField();
        }
        if ((value == null))
        {
            value = new PelriVio.SetupGame();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Performs the exact-type check only; the encoded message has no fields.
    /// </summary>
    static void Write(PelriVio.SetupGame value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.SetupGame)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.SetupGame), value.GetType());
        }
    }
    
    /// <summary>
    /// Reads PelriVio.ResumeGame, whose only field is UserIndex (byte) at number 1; other field
    /// numbers are skipped.
    /// </summary>
    static PelriVio.ResumeGame Read(PelriVio.ResumeGame value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.ResumeGame();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UserIndex = reader.ReadByte();
                    break;
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.ResumeGame();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        // An empty message produces a new ResumeGame whose UserIndex keeps the value the
        // constructor gave it.
        if ((value == null))
        {
            value = new PelriVio.ResumeGame();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Writes UserIndex as field 1 only when non-zero. Example: UserIndex 2 encodes as key 0x08
    /// followed by 0x02, and UserIndex 0 produces an empty message.
    /// </summary>
    static void Write(PelriVio.ResumeGame value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.ResumeGame)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.ResumeGame), value.GetType());
        }
        byte userIndex = value.UserIndex;
        if ((userIndex != ((byte)(0))))
        {
            WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteByte(userIndex, writer);
        }
    }
    
    /// <summary>
    /// Reads PelriVio.PauseGame, which has the same single-field layout as ResumeGame: UserIndex as
    /// a byte at field 1.
    /// </summary>
    static PelriVio.PauseGame Read(PelriVio.PauseGame value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.PauseGame();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    value.UserIndex = reader.ReadByte();
                    break;
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.PauseGame();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        // Returns a fresh PauseGame when no fields were present, so callers never see null.
        if ((value == null))
        {
            value = new PelriVio.PauseGame();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Emits UserIndex as field 1 when it is non-zero; the exact-type check comes first, so a
    /// subclass throws before anything is written.
    /// </summary>
    static void Write(PelriVio.PauseGame value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.PauseGame)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.PauseGame), value.GetType());
        }
        byte userIndex = value.UserIndex;
        if ((userIndex != ((byte)(0))))
        {
            WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteByte(userIndex, writer);
        }
    }
    
    /// <summary>
    /// Reads PelriVio.FinishGame, whose only field is CanceledByUser (bool) at number 1.
    /// </summary>
    static PelriVio.FinishGame Read(PelriVio.FinishGame value, ProtoBuf.ProtoReader reader)
    {
        int fieldNumber;
        while ((fieldNumber = reader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if ((value == null))
                    {
                        value = new PelriVio.FinishGame();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    // ReadBoolean reads a varint, which pairs with the Variant wire type the
                    // writer uses for this field.
                    value.CanceledByUser = reader.ReadBoolean();
                    break;
                default:
                    if ((value == null))
                    {
                        value = new PelriVio.FinishGame();
                        ProtoBuf.ProtoReader.NoteObject(value, reader);
                    }
                    reader.SkipField();
                    continue;
            }
        }
        // With no fields present, a new FinishGame is returned and CanceledByUser keeps its
        // constructor value.
        if ((value == null))
        {
            value = new PelriVio.FinishGame();
            ProtoBuf.ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    
    /// <summary>
    /// Writes CanceledByUser only when it is true, as key 0x08 followed by byte 0x01; false
    /// produces an empty message.
    /// </summary>
    static void Write(PelriVio.FinishGame value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.FinishGame)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.FinishGame), value.GetType());
        }
        bool canceledByUser = value.CanceledByUser;
        if ((canceledByUser != false))
        {
            WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteBoolean(canceledByUser, writer);
        }
    }
    
    /// <summary>
    /// Writes PelriVio.CreateCar: UserId (1), CarIndex (2) and DriverIndex (3), then the floats
    /// PositionX to PositionZ (4 to 6) and RotationX to RotationW (7 to 10). Two nested messages
    /// follow: CarProperty at field 11 and DriverProperty at field 12.
    /// </summary>
    static void Write(PelriVio.CreateCar value, ProtoBuf.ProtoWriter writer)
    {
        if ((value.GetType() != typeof(PelriVio.CreateCar)))
        {
            ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PelriVio.CreateCar), value.GetType());
        }
        string userId = value.UserId;
        // UserId is length-delimited and is written only when non-null.
        if ((userId != null))
        {
            WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
            ProtoBuf.ProtoWriter.WriteString(userId, writer);
        }
        int carIndex = value.CarIndex;
        // CarIndex and DriverIndex are varint int32 values; zero is omitted, so a car at index 0
        // sends no field 2.
        if ((carIndex != ((int)(0))))
        {
            WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(carIndex, writer);
        }
        int driverIndex = value.DriverIndex;
        if ((driverIndex != ((int)(0))))
        {
            WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
            ProtoBuf.ProtoWriter.WriteInt32(driverIndex, writer);
        }
        // Each position and rotation component uses Fixed32 and is omitted when it equals zero.
        // Every component that is written costs one key byte plus four data bytes.
        float positionX = value.PositionX;
        if ((positionX != ((float)(0))))
        {
            WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionX, writer);
        }
        float positionY = value.PositionY;
        if ((positionY != ((float)(0))))
        {
            WriteFieldHeader(5, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionY, writer);
        }
        float positionZ = value.PositionZ;
        if ((positionZ != ((float)(0))))
        {
            WriteFieldHeader(6, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(positionZ, writer);
        }
        float rotationX = value.RotationX;
        if ((rotationX != ((float)(0))))
        {
            WriteFieldHeader(7, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(rotationX, writer);
        }
        float rotationY = value.RotationY;
        if ((rotationY != ((float)(0))))
        {
            WriteFieldHeader(8, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(rotationY, writer);
        }
        float rotationZ = value.RotationZ;
        if ((rotationZ != ((float)(0))))
        {
            WriteFieldHeader(9, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(rotationZ, writer);
        }
        float rotationW = value.RotationW;
        if ((rotationW != ((float)(0))))
        {
            WriteFieldHeader(10, ProtoBuf.WireType.Fixed32, writer);
            ProtoBuf.ProtoWriter.WriteSingle(rotationW, writer);
        }
        // The nested Car is framed with its own sub-item token, and that token is closed before
        // the DriverItem starts.
        LorleMex.Car carProperty = value.CarProperty;
        if ((carProperty != null))
        {
            WriteFieldHeader(11, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(carProperty, writer);
            Write(carProperty, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
        LorleMex.DriverItem driverProperty = value.DriverProperty;
        if ((driverProperty != null))
        {
            // DriverProperty uses its own token0, so the two length-prefixed sub-items stay
            // separate and follow each other in field order 11 then 12.
            WriteFieldHeader(12, ProtoBuf.WireType.String, writer);
            ProtoBuf.SubItemToken token0 = ProtoBuf.ProtoWriter.StartSubItem(driverProperty, writer);
            Write(driverProperty, writer);
            ProtoBuf.ProtoWriter.EndSubItem(token0, writer);
        }
    }
}
#pragma warning restore 1591
