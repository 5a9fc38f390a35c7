/*
 * Reads and writes the area, garage, game and car types in the protobuf wire format through
 * protobuf-net's ProtoWriter and ProtoReader, with one static Write/Read overload pair per type.
 * Data nests as Areas → Area → AreaV0 → Garages → GarageOpponent → GarageOpponentV0 → Games →
 * GameProperty. Each level wraps the next in a length-delimited sub-item, opened by StartSubItem
 * and closed by EndSubItem with the token that call returned. The base types Area, GarageOpponent
 * and Car have no fields of their own and carry their V0 subtype as field 1, while the list
 * holders write each element as a repeated field 1. Every Read takes an instance to merge into, or
 * null, and returns the instance that ends up holding the data, so callers must use the return
 * value.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
public partial class TelvabexSerializer : TypeModel
{
    /// <summary>
    /// Encodes the base type as an inheritance wrapper. A GarageOpponentV0 becomes field 1, whose
    /// body holds the V0's own fields. A plain GarageOpponent writes no bytes at all, and any other
    /// runtime subtype throws, because this model maps only the one subtype.
    /// </summary>
    private static void Write(LorleMex.GarageOpponent garageOpponent, ProtoWriter protoWriter)
    {
        LorleMex.GarageOpponentV0 garageOpponentV0 = garageOpponent as LorleMex.GarageOpponentV0;
        if (garageOpponentV0 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            // Null is passed as the instance because the nested block is the same object's subtype
            // data, not a separate child object.
            SubItemToken token = ProtoWriter.StartSubItem(null, protoWriter);
            TelvabexSerializer.Write(garageOpponentV0, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
            return;
        }
        // Reached only when the object is not a GarageOpponentV0; an exact GarageOpponent passes
        // silently with an empty body.
        if (garageOpponent.GetType() != typeof(LorleMex.GarageOpponent))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GarageOpponent), garageOpponent.GetType());
        }
    }

    /// <summary>
    /// Merges one wrapper message into garageOpponent and returns the result. This code never
    /// constructs a plain GarageOpponent, so a message without field 1 needs a non-null instance
    /// from the caller. Example: an empty element inside a Garages list is read with null, skips
    /// the loop, and reaches the throw after it.
    /// </summary>
    private static LorleMex.GarageOpponent Read(LorleMex.GarageOpponent garageOpponent, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                // An unknown field with no instance to attach it to cannot be skipped into a new
                // object, so reading stops with an exception instead.
                if (garageOpponent == null)
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.GarageOpponent));
                }
                protoReader.SkipField();
            }
            else
            {
                // An existing instance of the base type is swapped for a GarageOpponentV0.
                // ProtoReader.Merge carries its data over to the new object. NoteObject registers
                // the new object with the reader before that merge, so the reader's object
                // tracking points at the replacement.
                if (garageOpponent != null && !(garageOpponent is LorleMex.GarageOpponentV0))
                {
                    LorleMex.GarageOpponent garageOpponent2 = garageOpponent;
                    LorleMex.GarageOpponentV0 @object = new LorleMex.GarageOpponentV0();
                    ProtoReader.NoteObject(@object, protoReader);
                    garageOpponent = (LorleMex.GarageOpponent)ProtoReader.Merge(protoReader, garageOpponent2, @object);
                }
                // If garageOpponent is still null, the cast gives null and Read(GarageOpponentV0)
                // creates the instance. If field 1 occurs twice, the second body merges into the
                // V0 built by the first.
                LorleMex.GarageOpponentV0 garageOpponentV = (LorleMex.GarageOpponentV0)garageOpponent;
                SubItemToken token = ProtoReader.StartSubItem(protoReader);
                LorleMex.GarageOpponent garageOpponent3 = TelvabexSerializer.Read(garageOpponentV, protoReader);
                ProtoReader.EndSubItem(token, protoReader);
                garageOpponent = garageOpponent3;
            }
        }
        // A wrapper with no fields and no caller instance yields nothing usable, so it throws
        // rather than returning null.
        if (garageOpponent == null)
        {
            TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.GarageOpponent));
        }
        return garageOpponent;
    }

    /// <summary>
    /// Exact-type check: an object derived from GarageOpponentV0 throws here, because its extra
    /// members would otherwise be dropped without notice.
    /// </summary>
    private static void Write(LorleMex.GarageOpponentV0 garageOpponentV, ProtoWriter protoWriter)
    {
        if (garageOpponentV.GetType() != typeof(LorleMex.GarageOpponentV0))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GarageOpponentV0), garageOpponentV.GetType());
        }
        // Games is written as field 1 only when set. A null Games puts no bytes on the wire, and a
        // reader then keeps whatever Games the target already has.
        LorleMex.Games games = garageOpponentV.Games;
        if (games != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            SubItemToken token = ProtoWriter.StartSubItem(games, protoWriter);
            TelvabexSerializer.Write(games, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
        }
        // A CurrentGame of 0 is left out. A reader starting from a new GarageOpponentV0 then keeps
        // whatever the constructor sets, so a round trip gives 0 back only if that is the default.
        int currentGame = garageOpponentV.CurrentGame;
        if (currentGame != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(currentGame, protoWriter);
        }
    }

    /// <summary>
    /// Every branch creates the instance the first time it is needed, so unlike the base-type reads
    /// this one never throws for a missing instance. An empty message still returns a fresh
    /// GarageOpponentV0.
    /// </summary>
    private static LorleMex.GarageOpponentV0 Read(LorleMex.GarageOpponentV0 garageOpponentV, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                {
                    if (garageOpponentV == null)
                    {
                        LorleMex.GarageOpponentV0 garageOpponentV2 = new LorleMex.GarageOpponentV0();
                        ProtoReader.NoteObject(garageOpponentV2, protoReader);
                        garageOpponentV = garageOpponentV2;
                    }
                    // The current Games, possibly null, is handed to Read(Games), so nested data
                    // merges into the existing object instead of replacing it.
                    LorleMex.GarageOpponentV0 garageOpponentV3 = garageOpponentV;
                    LorleMex.Games games = garageOpponentV3.Games;
                    SubItemToken token = ProtoReader.StartSubItem(protoReader);
                    LorleMex.Games games2 = TelvabexSerializer.Read(games, protoReader);
                    ProtoReader.EndSubItem(token, protoReader);
                    // Read(Games) returns either the object it was given or one it created.
                    // Assigning the result stores a newly created Games and is harmless when it is
                    // the same object.
                    if (games2 != null)
                    {
                        garageOpponentV3.Games = games2;
                    }
                    break;
                }
                case 2:
                {
                    if (garageOpponentV == null)
                    {
                        LorleMex.GarageOpponentV0 garageOpponentV4 = new LorleMex.GarageOpponentV0();
                        ProtoReader.NoteObject(garageOpponentV4, protoReader);
                        garageOpponentV = garageOpponentV4;
                    }
                    // Each field-2 occurrence overwrites the last one. Example: entries 3 then 5
                    // leave CurrentGame at 5.
                    garageOpponentV.CurrentGame = protoReader.ReadInt32();
                    break;
                }
                default:
                {
                    // The instance is created even for an unknown field, so a message made only of
                    // unknown fields still returns an object rather than null.
                    if (garageOpponentV == null)
                    {
                        LorleMex.GarageOpponentV0 garageOpponentV5 = new LorleMex.GarageOpponentV0();
                        ProtoReader.NoteObject(garageOpponentV5, protoReader);
                        garageOpponentV = garageOpponentV5;
                    }
                    protoReader.SkipField();
                    break;
                }
            }
        }
        // Covers a zero-length body, where the loop never runs.
        if (garageOpponentV == null)
        {
            LorleMex.GarageOpponentV0 garageOpponentV6 = new LorleMex.GarageOpponentV0();
            ProtoReader.NoteObject(garageOpponentV6, protoReader);
            garageOpponentV = garageOpponentV6;
        }
        return garageOpponentV;
    }

    /// <summary>
    /// Writes each GameProperty as its own field-1 sub-message, in list order. A null list and an
    /// empty list both write nothing, so a reader cannot tell them apart.
    /// </summary>
    private static void Write(LorleMex.Games games, ProtoWriter protoWriter)
    {
        if (games.GetType() != typeof(LorleMex.Games))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Games), games.GetType());
        }
        System.Collections.Generic.List<LorleMex.GameProperty> list = games.games;
        if (list != null)
        {
            using (System.Collections.Generic.List<LorleMex.GameProperty>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LorleMex.GameProperty gameProperty = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
                    SubItemToken subItemToken = ProtoWriter.StartSubItem(gameProperty, protoWriter);
                    TelvabexSerializer.Write(gameProperty, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken, protoWriter);
                }
            }
        }
    }

    /// <summary>
    /// Appends entries to the existing games list rather than replacing it. Example: a Games
    /// already holding 2 items, read from a stream with 3 field-1 entries, ends with 5 items in the
    /// same list.
    /// </summary>
    private static LorleMex.Games Read(LorleMex.Games games, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                if (games == null)
                {
                    LorleMex.Games games2 = new LorleMex.Games();
                    ProtoReader.NoteObject(games2, protoReader);
                    games = games2;
                }
                // Any field other than 1 is skipped, after making sure there is an object to
                // return.
                protoReader.SkipField();
            }
            else
            {
                if (games == null)
                {
                    LorleMex.Games games3 = new LorleMex.Games();
                    ProtoReader.NoteObject(games3, protoReader);
                    games = games3;
                }
                LorleMex.Games games4 = games;
                System.Collections.Generic.List<LorleMex.GameProperty> list = games4.games;
                // Keeps the original list reference. After reading, this shows whether a new list
                // was created and needs storing.
                System.Collections.Generic.List<LorleMex.GameProperty> list2 = list;
                if (list == null)
                {
                    list = new System.Collections.Generic.List<LorleMex.GameProperty>();
                }
                // TryReadFieldHeader(fieldNumber2) consumes the next header only when it is field
                // 1 again, so a run of adjacent entries is read in one pass. A later field 1,
                // after some other field, comes back through the outer loop and appends to the
                // list that has by then been stored.
                int fieldNumber2 = protoReader.FieldNumber;
                do
                {
                    System.Collections.Generic.List<LorleMex.GameProperty> target = list;
                    // Each element starts from null, so it is always a fresh GameProperty and is
                    // never merged with an element already in the list.
                    LorleMex.GameProperty value = null;
                    SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
                    LorleMex.GameProperty item = TelvabexSerializer.Read(value, protoReader);
                    ProtoReader.EndSubItem(subItemToken, protoReader);
                    target.Add(item);
                }
                while (protoReader.TryReadFieldHeader(fieldNumber2));
                // The list is assigned only when it was created here. Example: games.games was
                // null and 3 entries were read, so the new 3-item list is stored. When the list
                // already existed, it was filled in place and no assignment is needed.
                System.Collections.Generic.List<LorleMex.GameProperty> list3 = (list2 == list) ? null : list;
                if (list3 != null)
                {
                    games4.games = list3;
                }
            }
        }
        // A zero-length body still produces a new Games.
        if (games == null)
        {
            LorleMex.Games games5 = new LorleMex.Games();
            ProtoReader.NoteObject(games5, protoReader);
            games = games5;
        }
        return games;
    }

    /// <summary>
    /// Same repeated field-1 layout as Write(Games), with each element going through the
    /// GarageOpponent wrapper. An element that is neither GarageOpponentV0 nor exactly
    /// GarageOpponent throws partway through the list.
    /// </summary>
    private static void Write(LorleMex.Garages garages, ProtoWriter protoWriter)
    {
        if (garages.GetType() != typeof(LorleMex.Garages))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Garages), garages.GetType());
        }
        System.Collections.Generic.List<LorleMex.GarageOpponent> list = garages.garages;
        if (list != null)
        {
            using (System.Collections.Generic.List<LorleMex.GarageOpponent>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LorleMex.GarageOpponent garageOpponent = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
                    SubItemToken subItemToken = ProtoWriter.StartSubItem(garageOpponent, protoWriter);
                    TelvabexSerializer.Write(garageOpponent, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken, protoWriter);
                }
            }
        }
    }

    /// <summary>
    /// Same append-and-merge pattern as Read(Games), applied to garages.garages.
    /// </summary>
    private static LorleMex.Garages Read(LorleMex.Garages garages, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                if (garages == null)
                {
                    LorleMex.Garages garages2 = new LorleMex.Garages();
                    ProtoReader.NoteObject(garages2, protoReader);
                    garages = garages2;
                }
                protoReader.SkipField();
            }
            else
            {
                if (garages == null)
                {
                    LorleMex.Garages garages3 = new LorleMex.Garages();
                    ProtoReader.NoteObject(garages3, protoReader);
                    garages = garages3;
                }
                LorleMex.Garages garages4 = garages;
                // Existing garages stay in place and entries read here are added after them.
                System.Collections.Generic.List<LorleMex.GarageOpponent> list = garages4.garages;
                System.Collections.Generic.List<LorleMex.GarageOpponent> list2 = list;
                if (list == null)
                {
                    list = new System.Collections.Generic.List<LorleMex.GarageOpponent>();
                }
                int fieldNumber2 = protoReader.FieldNumber;
                do
                {
                    System.Collections.Generic.List<LorleMex.GarageOpponent> target = list;
                    // Elements are read from null. Read(GarageOpponent) therefore throws for any
                    // element body that lacks field 1, since it will not create a base instance.
                    LorleMex.GarageOpponent value = null;
                    SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
                    LorleMex.GarageOpponent item = TelvabexSerializer.Read(value, protoReader);
                    ProtoReader.EndSubItem(subItemToken, protoReader);
                    target.Add(item);
                }
                while (protoReader.TryReadFieldHeader(fieldNumber2));
                // Stores the list only when it was newly created here; an existing list has
                // already been appended to in place.
                System.Collections.Generic.List<LorleMex.GarageOpponent> list3 = (list2 == list) ? null : list;
                if (list3 != null)
                {
                    garages4.garages = list3;
                }
            }
        }
        // Covers a body with no fields at all.
        if (garages == null)
        {
            LorleMex.Garages garages5 = new LorleMex.Garages();
            ProtoReader.NoteObject(garages5, protoReader);
            garages = garages5;
        }
        return garages;
    }

    /// <summary>
    /// Same repeated field-1 layout as Garages, here carrying Area elements through the Area
    /// wrapper.
    /// </summary>
    private static void Write(LorleMex.Areas areas, ProtoWriter protoWriter)
    {
        if (areas.GetType() != typeof(LorleMex.Areas))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Areas), areas.GetType());
        }
        System.Collections.Generic.List<LorleMex.Area> list = areas.areas;
        if (list != null)
        {
            using (System.Collections.Generic.List<LorleMex.Area>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LorleMex.Area area = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
                    SubItemToken subItemToken = ProtoWriter.StartSubItem(area, protoWriter);
                    TelvabexSerializer.Write(area, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken, protoWriter);
                }
            }
        }
    }

    /// <summary>
    /// Same append-and-merge pattern as Read(Garages); only field 1 is understood and anything else
    /// is skipped.
    /// </summary>
    private static LorleMex.Areas Read(LorleMex.Areas areas, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                if (areas == null)
                {
                    LorleMex.Areas areas2 = new LorleMex.Areas();
                    ProtoReader.NoteObject(areas2, protoReader);
                    areas = areas2;
                }
                protoReader.SkipField();
            }
            else
            {
                if (areas == null)
                {
                    LorleMex.Areas areas3 = new LorleMex.Areas();
                    ProtoReader.NoteObject(areas3, protoReader);
                    areas = areas3;
                }
                LorleMex.Areas areas4 = areas;
                // New areas are appended after any already in areas4.areas.
                System.Collections.Generic.List<LorleMex.Area> list = areas4.areas;
                System.Collections.Generic.List<LorleMex.Area> list2 = list;
                if (list == null)
                {
                    list = new System.Collections.Generic.List<LorleMex.Area>();
                }
                int fieldNumber2 = protoReader.FieldNumber;
                do
                {
                    System.Collections.Generic.List<LorleMex.Area> target = list;
                    // Each element is read from null. An Area element with no field 1 throws,
                    // because Read(Area) never creates a base Area.
                    LorleMex.Area value = null;
                    SubItemToken subItemToken = ProtoReader.StartSubItem(protoReader);
                    LorleMex.Area item = TelvabexSerializer.Read(value, protoReader);
                    ProtoReader.EndSubItem(subItemToken, protoReader);
                    target.Add(item);
                }
                while (protoReader.TryReadFieldHeader(fieldNumber2));
                // The new list replaces areas.areas only when the field was null on entry.
                System.Collections.Generic.List<LorleMex.Area> list3 = (list2 == list) ? null : list;
                if (list3 != null)
                {
                    areas4.areas = list3;
                }
            }
        }
        if (areas == null)
        {
            LorleMex.Areas areas5 = new LorleMex.Areas();
            ProtoReader.NoteObject(areas5, protoReader);
            areas = areas5;
        }
        return areas;
    }

    /// <summary>
    /// Inheritance wrapper for Area: an AreaV0 is written as field 1, an exact Area writes nothing,
    /// and any other subtype throws.
    /// </summary>
    private static void Write(LorleMex.Area area, ProtoWriter protoWriter)
    {
        LorleMex.AreaV0 areaV = area as LorleMex.AreaV0;
        if (areaV != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            // Null instance, as in the GarageOpponent wrapper: the nested block is this same
            // object's subtype data.
            SubItemToken token = ProtoWriter.StartSubItem(null, protoWriter);
            TelvabexSerializer.Write(areaV, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
            return;
        }
        if (area.GetType() != typeof(LorleMex.Area))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Area), area.GetType());
        }
    }

    /// <summary>
    /// Mirrors Read(GarageOpponent). Field 1 forces the instance to AreaV0, and a body without
    /// field 1 needs a caller-supplied instance or it throws.
    /// </summary>
    private static LorleMex.Area Read(LorleMex.Area area, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                if (area == null)
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.Area));
                }
                protoReader.SkipField();
            }
            else
            {
                // A caller-supplied plain Area is replaced by an AreaV0 filled with its data
                // through ProtoReader.Merge. The caller must use the returned object, not the one
                // it passed in.
                if (area != null && !(area is LorleMex.AreaV0))
                {
                    LorleMex.Area area2 = area;
                    LorleMex.AreaV0 @object = new LorleMex.AreaV0();
                    ProtoReader.NoteObject(@object, protoReader);
                    area = (LorleMex.Area)ProtoReader.Merge(protoReader, area2, @object);
                }
                // A null area stays null through the cast, and Read(AreaV0) then creates the
                // object.
                LorleMex.AreaV0 areaV = (LorleMex.AreaV0)area;
                SubItemToken token = ProtoReader.StartSubItem(protoReader);
                LorleMex.Area area3 = TelvabexSerializer.Read(areaV, protoReader);
                ProtoReader.EndSubItem(token, protoReader);
                area = area3;
            }
        }
        // No instance came in and no field 1 was found, so there is nothing to return.
        if (area == null)
        {
            TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.Area));
        }
        return area;
    }

    /// <summary>
    /// Writes Garages as field 1 and CurrentGarage as field 2. Garages is skipped when null and
    /// CurrentGarage when 0, after the exact-type check rejects subclasses.
    /// </summary>
    private static void Write(LorleMex.AreaV0 areaV, ProtoWriter protoWriter)
    {
        if (areaV.GetType() != typeof(LorleMex.AreaV0))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.AreaV0), areaV.GetType());
        }
        LorleMex.Garages garages = areaV.Garages;
        if (garages != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            SubItemToken token = ProtoWriter.StartSubItem(garages, protoWriter);
            TelvabexSerializer.Write(garages, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
        }
        // A zero CurrentGarage is not written, so a reader keeps the target's current value for
        // it.
        int currentGarage = areaV.CurrentGarage;
        if (currentGarage != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(currentGarage, protoWriter);
        }
    }

    /// <summary>
    /// Same shape as Read(GarageOpponentV0): the instance is created on first need, field 1 merges
    /// into the existing Garages, and field 2 overwrites CurrentGarage.
    /// </summary>
    private static LorleMex.AreaV0 Read(LorleMex.AreaV0 areaV, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                {
                    if (areaV == null)
                    {
                        LorleMex.AreaV0 areaV2 = new LorleMex.AreaV0();
                        ProtoReader.NoteObject(areaV2, protoReader);
                        areaV = areaV2;
                    }
                    LorleMex.AreaV0 areaV3 = areaV;
                    // The existing Garages is passed down, so its list grows instead of being
                    // replaced.
                    LorleMex.Garages garages = areaV3.Garages;
                    SubItemToken token = ProtoReader.StartSubItem(protoReader);
                    LorleMex.Garages garages2 = TelvabexSerializer.Read(garages, protoReader);
                    ProtoReader.EndSubItem(token, protoReader);
                    // Reassigning stores a Garages that Read(Garages) had to create because none
                    // existed.
                    if (garages2 != null)
                    {
                        areaV3.Garages = garages2;
                    }
                    break;
                }
                case 2:
                {
                    if (areaV == null)
                    {
                        LorleMex.AreaV0 areaV4 = new LorleMex.AreaV0();
                        ProtoReader.NoteObject(areaV4, protoReader);
                        areaV = areaV4;
                    }
                    // A repeated field 2 leaves only its last value.
                    areaV.CurrentGarage = protoReader.ReadInt32();
                    break;
                }
                default:
                {
                    // Unknown fields still cause an instance to exist, so the result is never
                    // null.
                    if (areaV == null)
                    {
                        LorleMex.AreaV0 areaV5 = new LorleMex.AreaV0();
                        ProtoReader.NoteObject(areaV5, protoReader);
                        areaV = areaV5;
                    }
                    protoReader.SkipField();
                    break;
                }
            }
        }
        // Covers an empty AreaV0 body.
        if (areaV == null)
        {
            LorleMex.AreaV0 areaV6 = new LorleMex.AreaV0();
            ProtoReader.NoteObject(areaV6, protoReader);
            areaV = areaV6;
        }
        return areaV;
    }

    /// <summary>
    /// Inheritance wrapper for Car: a CarV0 is written as field 1 through Write(CarV0) below, an
    /// exact Car writes nothing, and any other subtype throws.
    /// </summary>
    private static void Write(LorleMex.Car car, ProtoWriter protoWriter)
    {
        LorleMex.CarV0 carV = car as LorleMex.CarV0;
        if (carV != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            // Null instance because this block is the same car's subtype data rather than a child
            // object.
            SubItemToken token = ProtoWriter.StartSubItem(null, protoWriter);
            TelvabexSerializer.Write(carV, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
            return;
        }
        if (car.GetType() != typeof(LorleMex.Car))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Car), car.GetType());
        }
    }

    /// <summary>
    /// Same wrapper read as Area and GarageOpponent. It upgrades a supplied base Car to CarV0 and
    /// throws when there is neither an instance nor field 1.
    /// </summary>
    private static LorleMex.Car Read(LorleMex.Car car, ProtoReader protoReader)
    {
        int fieldNumber;
        while ((fieldNumber = protoReader.ReadFieldHeader()) > 0)
        {
            if (fieldNumber != 1)
            {
                if (car == null)
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.Car));
                }
                protoReader.SkipField();
            }
            else
            {
                // ProtoReader.Merge copies the supplied Car's data into the new CarV0, which
                // replaces it in the returned value.
                if (car != null && !(car is LorleMex.CarV0))
                {
                    LorleMex.Car car2 = car;
                    LorleMex.CarV0 @object = new LorleMex.CarV0();
                    ProtoReader.NoteObject(@object, protoReader);
                    car = (LorleMex.Car)ProtoReader.Merge(protoReader, car2, @object);
                }
                // When car is null this cast passes null on, and the CarV0 read creates the
                // instance.
                LorleMex.CarV0 carV = (LorleMex.CarV0)car;
                SubItemToken token = ProtoReader.StartSubItem(protoReader);
                LorleMex.Car car3 = TelvabexSerializer.Read(carV, protoReader);
                ProtoReader.EndSubItem(token, protoReader);
                car = car3;
            }
        }
        if (car == null)
        {
            TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.Car));
        }
        return car;
    }

    /// <summary>
    /// MarketItem has no mapped fields, so writing only checks the exact type and puts no bytes on
    /// the wire.
    /// </summary>
    private static void Write(LorleMex.MarketItem marketItem, ProtoWriter protoWriter)
    {
        if (marketItem.GetType() != typeof(LorleMex.MarketItem))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.MarketItem), marketItem.GetType());
        }
    }

    private static LorleMex.MarketItem Read(LorleMex.MarketItem marketItem, ProtoReader protoReader)
    {
        // Every field is skipped because none is mapped. A caller-supplied instance is required as
        // soon as any field appears, and also when none do.
        while (protoReader.ReadFieldHeader() > 0)
        {
            if (marketItem == null)
            {
                TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.MarketItem));
            }
            protoReader.SkipField();
        }
        // A MarketItem is never created here, so a null argument always ends in this exception.
        if (marketItem == null)
        {
            TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.MarketItem));
        }
        return marketItem;
    }

    /// <summary>
    /// Writes the car's fields in ascending order, 1 to 17. Strings are left out only when null, so
    /// an empty string is still written. Ints are left out when 0. Each list element gets its own
    /// header and sub-message, so a list of 3 colours produces three field-8 entries.
    /// </summary>
    private static void Write(LorleMex.CarV0 carV, ProtoWriter protoWriter)
    {
        if (carV.GetType() != typeof(LorleMex.CarV0))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.CarV0), carV.GetType());
        }
        // Field 1: Key, written as a length-prefixed string.
        string key = carV.Key;
        if (key != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
            ProtoWriter.WriteString(key, protoWriter);
        }
        // Fields 2 to 6 follow the same null-skip rule as Key.
        string numberPlate = carV.NumberPlate;
        if (numberPlate != null)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, protoWriter);
            ProtoWriter.WriteString(numberPlate, protoWriter);
        }
        string readableName = carV.ReadableName;
        if (readableName != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, protoWriter);
            ProtoWriter.WriteString(readableName, protoWriter);
        }
        string model = carV.Model;
        if (model != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, protoWriter);
            ProtoWriter.WriteString(model, protoWriter);
        }
        string bodyMeshName = carV.BodyMeshName;
        if (bodyMeshName != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, protoWriter);
            ProtoWriter.WriteString(bodyMeshName, protoWriter);
        }
        string bodyMaterial = carV.BodyMaterial;
        if (bodyMaterial != null)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.String, protoWriter);
            ProtoWriter.WriteString(bodyMaterial, protoWriter);
        }
        // PrimaryColor is field 7. A value of 0 is omitted, so a reader keeps the target's
        // existing value.
        int primaryColor = carV.PrimaryColor;
        if (primaryColor != 0)
        {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(primaryColor, protoWriter);
        }
        // BodyColors is field 8, with one sub-message per ColorItem, each encoded by its own Write
        // overload.
        System.Collections.Generic.List<LorleMex.ColorItem> bodyColors = carV.BodyColors;
        if (bodyColors != null)
        {
            using (System.Collections.Generic.List<LorleMex.ColorItem>.Enumerator enumerator = bodyColors.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LorleMex.ColorItem colorItem = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(8, WireType.String, protoWriter);
                    SubItemToken subItemToken = ProtoWriter.StartSubItem(colorItem, protoWriter);
                    TelvabexSerializer.Write(colorItem, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken, protoWriter);
                }
            }
        }
        // PrimaryNeon is field 9, skipped at 0.
        int primaryNeon = carV.PrimaryNeon;
        if (primaryNeon != 0)
        {
            ProtoWriter.WriteFieldHeader(9, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(primaryNeon, protoWriter);
        }
        // NeonItems is field 10. A null or empty list writes nothing.
        System.Collections.Generic.List<LorleMex.NeonItem> neonItems = carV.NeonItems;
        if (neonItems != null)
        {
            using (System.Collections.Generic.List<LorleMex.NeonItem>.Enumerator enumerator2 = neonItems.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    LorleMex.NeonItem neonItem = enumerator2.Current;
                    ProtoWriter.WriteFieldHeader(10, WireType.String, protoWriter);
                    SubItemToken subItemToken2 = ProtoWriter.StartSubItem(neonItem, protoWriter);
                    TelvabexSerializer.Write(neonItem, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken2, protoWriter);
                }
            }
        }
        // PrimaryNeonColor is field 11, skipped at 0.
        int primaryNeonColor = carV.PrimaryNeonColor;
        if (primaryNeonColor != 0)
        {
            ProtoWriter.WriteFieldHeader(11, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(primaryNeonColor, protoWriter);
        }
        // NeonColorItems is field 12, with one sub-message per element.
        System.Collections.Generic.List<LorleMex.NeonColorItem> neonColorItems = carV.NeonColorItems;
        if (neonColorItems != null)
        {
            using (System.Collections.Generic.List<LorleMex.NeonColorItem>.Enumerator enumerator3 = neonColorItems.GetEnumerator())
            {
                while (enumerator3.MoveNext())
                {
                    LorleMex.NeonColorItem neonColorItem = enumerator3.Current;
                    ProtoWriter.WriteFieldHeader(12, WireType.String, protoWriter);
                    SubItemToken subItemToken3 = ProtoWriter.StartSubItem(neonColorItem, protoWriter);
                    TelvabexSerializer.Write(neonColorItem, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken3, protoWriter);
                }
            }
        }
        // PrimarySmoke is field 13, skipped at 0.
        int primarySmoke = carV.PrimarySmoke;
        if (primarySmoke != 0)
        {
            ProtoWriter.WriteFieldHeader(13, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(primarySmoke, protoWriter);
        }
        // SmokeItems is field 14, with one sub-message per element.
        System.Collections.Generic.List<LorleMex.SmokeItem> smokeItems = carV.SmokeItems;
        if (smokeItems != null)
        {
            using (System.Collections.Generic.List<LorleMex.SmokeItem>.Enumerator enumerator4 = smokeItems.GetEnumerator())
            {
                while (enumerator4.MoveNext())
                {
                    LorleMex.SmokeItem smokeItem = enumerator4.Current;
                    ProtoWriter.WriteFieldHeader(14, WireType.String, protoWriter);
                    SubItemToken subItemToken4 = ProtoWriter.StartSubItem(smokeItem, protoWriter);
                    TelvabexSerializer.Write(smokeItem, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken4, protoWriter);
                }
            }
        }
        // TireColors is field 15 and is written ahead of PrimaryTireColor's field 16, which keeps
        // the output in ascending field order.
        System.Collections.Generic.List<LorleMex.TireColorItem> tireColors = carV.TireColors;
        if (tireColors != null)
        {
            using (System.Collections.Generic.List<LorleMex.TireColorItem>.Enumerator enumerator5 = tireColors.GetEnumerator())
            {
                while (enumerator5.MoveNext())
                {
                    LorleMex.TireColorItem tireColorItem = enumerator5.Current;
                    ProtoWriter.WriteFieldHeader(15, WireType.String, protoWriter);
                    SubItemToken subItemToken5 = ProtoWriter.StartSubItem(tireColorItem, protoWriter);
                    TelvabexSerializer.Write(tireColorItem, protoWriter);
                    ProtoWriter.EndSubItem(subItemToken5, protoWriter);
                }
            }
        }
        // PrimaryTireColor is field 16, skipped at 0.
        int primaryTireColor = carV.PrimaryTireColor;
        if (primaryTireColor != 0)
        {
            ProtoWriter.WriteFieldHeader(16, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(primaryTireColor, protoWriter);
        }
        // DriverIndex is field 17. An index of 0 is not written, so a reader leaves the target's
        // DriverIndex unchanged for it.
        int driverIndex = carV.DriverIndex;
        if (driverIndex != 0)
        {
            ProtoWriter.WriteFieldHeader(17, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(driverIndex, protoWriter);
        }
    }
}
