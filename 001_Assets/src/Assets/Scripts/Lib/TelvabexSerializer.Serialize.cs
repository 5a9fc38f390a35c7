/*
 * 
 * This file is partial class and generted by ProtoBuf
 * 
 */

using System;
using System.Runtime;
using System.Collections.Generic;

using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : TypeModel
{
    #region Read Methods
    /// <summary>
    /// Reads one GameSession message, merging into the given instance when it is non-null and
    /// otherwise creating one when the first field arrives. Each loop pass takes one field header,
    /// and ReadFieldHeader returns zero or less at the end of the current message or sub-item,
    /// which ends the loop.
    /// </summary>
    private static global::PelriVio.GameSession Read(global::PelriVio.GameSession gameSession, ProtoReader protoReader)
    {
        int num;
        while ((num = protoReader.ReadFieldHeader()) > 0)
            switch (num)
            {
                // Unknown field numbers are skipped rather than failing, so data carrying extra
                // fields still loads. The session is still created first, so it exists even when
                // only unknown fields are present.
                default:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    protoReader.SkipField();
                    continue;
                case 1:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    global::LorleMex.GameProperty propertyLocal = gameSession.property;
                    // StartSubItem and EndSubItem must bracket the nested Read. The token limits
                    // the inner loop to the length-prefixed bytes of this sub-message, so its
                    // ReadFieldHeader stops there instead of consuming the session's later fields.
                    SubItemToken token_17 = ProtoReader.StartSubItem(protoReader);
                    // Field 1 is a nested GameProperty. The current property is passed in, so the
                    // nested Read merges incoming fields into it instead of replacing it.
                    global::LorleMex.GameProperty gameProperty1 = Read(propertyLocal, protoReader);
                    ProtoReader.EndSubItem(token_17, protoReader);
                    // A null result from the nested Read leaves the existing property untouched.
                    if (gameProperty1 != null)
                    {
                        gameSession.property = gameProperty1;
                        continue;
                    }
                    else
                        continue;
                case 2:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    List<global::PelriVio.GameAction> gameActionsLocal = gameSession.gameActions;
                    // Field 2 is a repeated GameAction list. Incoming items are appended to the
                    // existing list when there is one, otherwise to a new list.
                    List<global::PelriVio.GameAction> gameActionLocalList = gameActionsLocal ?? new List<global::PelriVio.GameAction>();
                    // The field number is kept so the do-while can consume consecutive entries of
                    // the same field in one pass. TryReadFieldHeader only advances when the next
                    // header carries this same number.
                    int fieldNumber_3 = protoReader.FieldNumber;
                    do
                    {
                        SubItemToken token_18 = ProtoReader.StartSubItem(protoReader);
                        // Each entry is read into a fresh GameAction because null is passed, so no
                        // entry merges into another.
                        global::PelriVio.GameAction gameAction = Read((global::PelriVio.GameAction)null, protoReader);
                        ProtoReader.EndSubItem(token_18, protoReader);
                        gameActionLocalList.Add(gameAction);
                    }
                    while (protoReader.TryReadFieldHeader(fieldNumber_3));
                    // When the existing list was reused it has already been filled in place, so
                    // only a newly created list needs to be stored. Example: with gameActions null
                    // and three consecutive field-2 entries, a new three-item list is assigned. A
                    // later run of field-2 entries then appends to that same list.
                    List<global::PelriVio.GameAction> gameActionList = (object)gameActionsLocal == (object)gameActionLocalList ? null : gameActionLocalList;
                    if (gameActionList != null)
                    {
                        gameSession.gameActions = gameActionList;
                        continue;
                    }
                    else
                        continue;
                case 3:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    // Field 3 uses the BclHelpers DateTime encoding, so the writing side must use
                    // the matching helper for the value to round-trip.
                    gameSession.Date = global::ProtoBuf.BclHelpers.ReadDateTime(protoReader);
                    continue;
                case 4:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    gameSession.MarketID = protoReader.ReadInt32();
                    continue;
                case 5:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    // The string is only assigned when ReadString returns non-null, so a null
                    // result keeps the current value.
                    string userData = protoReader.ReadString();
                    if (userData != null)
                        gameSession.UserData = userData;
                    continue;
                case 6:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    // Field 6 is a repeated string. It is gathered into a temporary list and then
                    // appended onto any existing LogScenes array, because an array cannot grow in
                    // place.
                    List<string> logScenesLocalList = new List<string>();
                    int fieldNumber_2 = protoReader.FieldNumber;
                    do
                    {
                        // Each loop pass reads one occurrence of field 6 as one string entry.
                        logScenesLocalList.Add(protoReader.ReadString());
                    }
                    while (protoReader.TryReadFieldHeader(fieldNumber_2));
                    string[] array_7 = gameSession.LogScenes;
                    int num_7 = array_7 != null ? array_7.Length : 0;
                    int num_8 = num_7;
                    // The new array holds the old entries first and the new ones after them.
                    // Example: LogScenes ["a","b"] plus incoming "c" gives ["a","b","c"]. With
                    // LogScenes null, num_7 is 0, the old-array copy is skipped and only the
                    // incoming strings are used.
                    string[] local_10 = new string[num_7 + logScenesLocalList.Count];
                    if (num_8 != 0)
                        array_7.CopyTo((Array)local_10, 0);
                    // CopyTo places the new strings starting at index num_8, directly after the
                    // existing entries.
                    logScenesLocalList.CopyTo(local_10, num_8);
                    string[] strArray = local_10;
                    if (strArray != null)
                    {
                        gameSession.LogScenes = strArray;
                        continue;
                    }
                    else
                        continue;
                case 7:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    // Field 7 follows the same append-or-create pattern as field 2, with each
                    // entry read by the Log Read further below.
                    List<global::InGameLog.Log> logsLocal = gameSession.Logs;
                    List<global::InGameLog.Log> logLocalList = logsLocal ?? new List<global::InGameLog.Log>();
                    int fieldNumber_5 = protoReader.FieldNumber;
                    do
                    {
                        SubItemToken token_19 = ProtoReader.StartSubItem(protoReader);
                        // Each Log entry starts from null, so the Log Read creates a separate
                        // instance per entry.
                        global::InGameLog.Log logItem = Read((global::InGameLog.Log)null, protoReader);
                        ProtoReader.EndSubItem(token_19, protoReader);
                        logLocalList.Add(logItem);
                    }
                    while (protoReader.TryReadFieldHeader(fieldNumber_5));
                    // Reference equality tells whether the existing list was reused; only a list
                    // created here is assigned back to Logs.
                    List<global::InGameLog.Log> logList = (object)logsLocal == (object)logLocalList ? null : logLocalList;
                    if (logList != null)
                    {
                        gameSession.Logs = logList;
                        continue;
                    }
                    else
                        continue;
                case 8:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    gameSession.MatchId = protoReader.ReadInt32();
                    continue;
                case 9:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    gameSession.IsRevenge = protoReader.ReadBoolean();
                    continue;
                case 10:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    string viewer = protoReader.ReadString();
                    if (viewer != null)
                        gameSession.Viewer = viewer;
                    continue;
                case 11:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    string attacker = protoReader.ReadString();
                    if (attacker != null)
                        gameSession.Attacker = attacker;
                    continue;
                case 12:
                    if (gameSession == null)
                        ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
                    gameSession.RevengeOfMatch = protoReader.ReadInt32();
                    continue;
            }
        // Reached once the loop ends, so an empty message still produces a non-null session.
        if (gameSession == null)
            ProtoReader.NoteObject(gameSession = new global::PelriVio.GameSession(), protoReader);
        return (global::PelriVio.GameSession)gameSession;
    }
    #endregion
    #region Write Methods
    /// <summary>
    /// Writes a _LogType as field 1 with varint encoding. The wire number comes from this switch (0
    /// to 4), not from the enum's underlying numeric value.
    /// </summary>
    private static void Write(global::InGameLog._LogType logTypeLocal, ProtoWriter protoWriter)
    {
        global::InGameLog._LogType logType = logTypeLocal;
        // The header is written before the switch, so a value outside the five cases fails only
        // after the header has already been emitted.
        WriteFieldHeader(1, WireType.Variant, protoWriter);
        switch (logType)
        {
            case global::InGameLog._LogType.Error:
                ProtoWriter.WriteInt32(0, protoWriter);
                break;
            case global::InGameLog._LogType.Assert:
                ProtoWriter.WriteInt32(1, protoWriter);
                break;
            case global::InGameLog._LogType.Warning:
                ProtoWriter.WriteInt32(2, protoWriter);
                break;
            case global::InGameLog._LogType.Log:
                ProtoWriter.WriteInt32(3, protoWriter);
                break;
            case global::InGameLog._LogType.Exception:
                ProtoWriter.WriteInt32(4, protoWriter);
                break;
            default:
                // ThrowEnumException raises an exception for any value that is not one of the five
                // listed members.
                ProtoWriter.ThrowEnumException(protoWriter, (object)logType);
                break;
        }
    }
    /// <summary>
    /// Writes a Log message field by field in ascending order, using the field numbers and wire
    /// types that the Log Read below expects.
    /// </summary>
    private static void Write(global::InGameLog.Log log, ProtoWriter protoWriter)
    {
        // Only the exact Log type is accepted. An instance of a derived type throws instead of
        // being written as a plain Log.
        if (log.GetType() != typeof(global::InGameLog.Log))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::InGameLog.Log), log.GetType());
        int num_4 = log.count;
        // A zero count is omitted, so on reading, the target keeps whatever count it already has.
        if (num_4 != 0)
        {
            WriteFieldHeader(1, WireType.Variant, protoWriter);
            ProtoWriter.WriteInt32(num_4, protoWriter);
        }
        global::InGameLog._LogType logType = log.logType;
        // Unlike the other fields, logType is always written, even for Error, which maps to wire
        // value 0.
        WriteFieldHeader(2, WireType.Variant, protoWriter);
        global::InGameLog._LogType logTypeLocal1 = logType;
        switch (logTypeLocal1)
        {
            case global::InGameLog._LogType.Error:
                ProtoWriter.WriteInt32(0, protoWriter);
                break;
            case global::InGameLog._LogType.Assert:
                ProtoWriter.WriteInt32(1, protoWriter);
                break;
            case global::InGameLog._LogType.Warning:
                ProtoWriter.WriteInt32(2, protoWriter);
                break;
            case global::InGameLog._LogType.Log:
                ProtoWriter.WriteInt32(3, protoWriter);
                break;
            case global::InGameLog._LogType.Exception:
                ProtoWriter.WriteInt32(4, protoWriter);
                break;
            default:
                ProtoWriter.ThrowEnumException(protoWriter, (object)logTypeLocal1);
                break;
        }
        string condition = log.condition;
        // Null strings are skipped entirely, so the reader leaves that field untouched.
        if (condition != null)
        {
            WriteFieldHeader(3, WireType.String, protoWriter);
            ProtoWriter.WriteString(condition, protoWriter);
        }
        string stacktrace = log.stacktrace;
        if (stacktrace != null)
        {
            WriteFieldHeader(4, WireType.String, protoWriter);
            ProtoWriter.WriteString(stacktrace, protoWriter);
        }
        float num_5 = log.time;
        // Floats are compared as double against zero, so 0 and -0 are both omitted, while NaN
        // compares unequal and is written. Fixed32 is the four-byte encoding used for
        // single-precision values.
        if ((double)num_5 != 0.0)
        {
            WriteFieldHeader(5, WireType.Fixed32, protoWriter);
            ProtoWriter.WriteSingle(num_5, protoWriter);
        }
        float num_6 = log.lastTime;
        if ((double)num_6 != 0.0)
        {
            WriteFieldHeader(6, WireType.Fixed32, protoWriter);
            ProtoWriter.WriteSingle(num_6, protoWriter);
        }
        byte num_7 = log.loadedScene;
        // loadedScene is a byte written as a varint and omitted when it is 0.
        if (num_7 != (byte)0)
        {
            WriteFieldHeader(7, WireType.Variant, protoWriter);
            ProtoWriter.WriteByte(num_7, protoWriter);
        }
        float num_8 = log.memory;
        if ((double)num_8 != 0.0)
        {
            WriteFieldHeader(8, WireType.Fixed32, protoWriter);
            ProtoWriter.WriteSingle(num_8, protoWriter);
        }
        float num_9 = log.fps;
        if ((double)num_9 != 0.0)
        {
            WriteFieldHeader(9, WireType.Fixed32, protoWriter);
            ProtoWriter.WriteSingle(num_9, protoWriter);
        }
    }
    #endregion


    #region Read Methods

    /// <summary>
    /// Decodes a _LogType from a varint, as the inverse of the mapping in the _LogType Write. The
    /// incoming parameter is ignored, so the result depends only on the wire value.
    /// </summary>
    private static global::InGameLog._LogType Read(global::InGameLog._LogType logTypeLocal, ProtoReader protoReader)
    {
        // Error is the starting value and is also the result for wire value 0.
        global::InGameLog._LogType recLogTypeLocal = global::InGameLog._LogType.Error;
        int value = protoReader.ReadInt32();
        switch (value)
        {
            case 0:
                recLogTypeLocal = global::InGameLog._LogType.Error;
                break;
            case 1:
                recLogTypeLocal = global::InGameLog._LogType.Assert;
                break;
            case 2:
                recLogTypeLocal = global::InGameLog._LogType.Warning;
                break;
            case 3:
                recLogTypeLocal = global::InGameLog._LogType.Log;
                break;
            case 4:
                recLogTypeLocal = global::InGameLog._LogType.Exception;
                break;
            default:
                // Any wire value other than 0 to 4, for example 7, throws through
                // ThrowEnumException.
                protoReader.ThrowEnumException(typeof(global::InGameLog._LogType), value);
                break;
        }
        return recLogTypeLocal;
    }

    /// <summary>
    /// Reads one Log message with the same lazy-create-and-merge loop as the GameSession Read. It
    /// reads each entry of a session's field 7 list.
    /// </summary>
    private static global::InGameLog.Log Read(global::InGameLog.Log log, ProtoReader protoReader)
    {
        int num;
        while ((num = protoReader.ReadFieldHeader()) > 0)
            switch (num)
            {
                default:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    protoReader.SkipField();
                    continue;
                case 1:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    log.count = protoReader.ReadInt32();
                    continue;
                case 2:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    // The current logType is passed in, but the enum Read above does not use it;
                    // only the wire value decides the result.
                    global::InGameLog._LogType logLogType1 = Read(log.logType, protoReader);
                    log.logType = logLogType1;
                    continue;
                case 3:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    string condition = protoReader.ReadString();
                    if (condition != null)
                        log.condition = condition;
                    continue;
                case 4:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    string stacktrace = protoReader.ReadString();
                    if (stacktrace != null)
                        log.stacktrace = stacktrace;
                    continue;
                case 5:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    // ReadSingle matches the Fixed32 single-precision values that the Log Write
                    // emits for fields 5, 6, 8 and 9.
                    log.time = protoReader.ReadSingle();
                    continue;
                case 6:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    log.lastTime = protoReader.ReadSingle();
                    continue;
                case 7:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    // ReadByte reads the varint that the Log Write produces with WriteByte for
                    // field 7.
                    log.loadedScene = protoReader.ReadByte();
                    continue;
                case 8:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    log.memory = protoReader.ReadSingle();
                    continue;
                case 9:
                    if (log == null)
                        ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
                    log.fps = protoReader.ReadSingle();
                    continue;
            }
        // An empty Log message still yields a new Log instance, never null.
        if (log == null)
            ProtoReader.NoteObject(log = new global::InGameLog.Log(), protoReader);
        return (global::InGameLog.Log)log;
    }

    #endregion

    #region TypeModel
    /// <summary>
    /// Provides the key that represents a given type in the current model.
    /// </summary>
    /// <remarks>Both type and the return the type (or null) is inclued so that
    /// overrides can be created avoiding repeated dictionary lookup costs.</remarks>
    protected override int GetKeyImpl(System.Type key)
    {
        int known;
        // Maps a runtime type to its key through knownTypes. A type absent from the lookup gives
        // -1, and Serialize has no case for that key.
        if(knownTypes.TryGetValue(key, out known))
            return known;
        return -1;
    }

    /// <summary>
    /// Writes the given object using the serializer registered under the given key.
    /// </summary>
    protected override void Serialize(int num, object obj, ProtoWriter protoWriter)
    {
        // The key selects which Write overload handles obj, and each cast must match the type
        // registered under that key, otherwise the cast throws InvalidCastException. Example: key
        // 91 casts to Log and runs the Log Write above, which then checks the exact type again.
        switch(num)
        {
            case 0: Write((global::LorleMex.SnapshotV0)obj, protoWriter); return;
            case 1: Write((global::LorleMex.GamePropertySnapshotV0)obj, protoWriter); return;
            case 2: Write((global::LorleMex.GamePropertyV0)obj, protoWriter); return;
            case 3: Write((global::LorleMex.GarageOpponentV0)obj, protoWriter); return;
            case 4: Write((global::LorleMex.AreaV0)obj, protoWriter); return;
            case 5: Write((global::LorleMex.CarV0)obj, protoWriter); return;
            case 6: Write((global::LorleMex.DriverItemV0)obj, protoWriter); return;
            case 7: Write((global::LorleMex.Profile_SerializeV0)obj, protoWriter); return;
            case 8: Write((global::LorleMex.Profile_SerializeV2)obj, protoWriter); return;
            case 9: Write((global::LorleMex.Profile_SerializeV1)obj, protoWriter); return;
            case 10: Write((global::PelriVio.AchievmentCompleted)obj, protoWriter); return;
            case 11: Write((global::PelriVio.StartDrive)obj, protoWriter); return;
            case 12: Write((global::PelriVio.ShowCount)obj, protoWriter); return;
            case 13: Write((global::PelriVio.StartGame)obj, protoWriter); return;
            case 14: Write((global::PelriVio.IncreasePlayerTime)obj, protoWriter); return;
            case 15: Write((global::PelriVio.SetPlayerTime)obj, protoWriter); return;
            case 16: Write((global::PelriVio.CollectPole)obj, protoWriter); return;
            case 17: Write((global::PelriVio.ShowSaveMe)obj, protoWriter); return;
            case 18: Write((global::PelriVio.HideSaveMe)obj, protoWriter); return;
            case 19: Write((global::PelriVio.EliminateCar)obj, protoWriter); return;
            case 20: Write((global::PelriVio.SwitchToCar)obj, protoWriter); return;
            case 21: Write((global::PelriVio.Boost)obj, protoWriter); return;
            case 22: Write((global::PelriVio.GearUp)obj, protoWriter); return;
            case 23: Write((global::PelriVio.GearDown)obj, protoWriter); return;
            case 24: Write((global::PelriVio.ReachEnd)obj, protoWriter); return;
            case 25: Write((global::PelriVio.PreFinishGame)obj, protoWriter); return;
            case 26: Write((global::PelriVio.ShowEvent)obj, protoWriter); return;
            case 27: Write((global::PelriVio.CancelBoost)obj, protoWriter); return;
            case 28: Write((global::PelriVio.UpdateConeFocus)obj, protoWriter); return;
            case 29: Write((global::PelriVio.ChangeCar)obj, protoWriter); return;
            case 30: Write((global::PelriVio.SpawnKillerCone)obj, protoWriter); return;
            case 31: Write((global::PelriVio.SpawnCone)obj, protoWriter); return;
            case 32: Write((global::PelriVio.SetupGame)obj, protoWriter); return;
            case 33: Write((global::PelriVio.ResumeGame)obj, protoWriter); return;
            case 34: Write((global::PelriVio.PauseGame)obj, protoWriter); return;
            case 35: Write((global::PelriVio.FinishGame)obj, protoWriter); return;
            case 36: Write((global::PelriVio.CreateCar)obj, protoWriter); return;
            case 37: Write((global::PelriVio.CollectCone)obj, protoWriter); return;
            case 38: Write((global::PelriVio.AddSample)obj, protoWriter); return;
            case 39: Write((global::PelriVio.AddPlayer)obj, protoWriter); return;
            case 40: Write((global::PelriVio.AddMainPlayer)obj, protoWriter); return;
            case 41: Write((global::PelriVio.RemovePlayer)obj, protoWriter); return;
            case 42: Write((global::LorleMex.Snapshot)obj, protoWriter); return;
            case 43: Write((global::LorleMex.ProfileV0)obj, protoWriter); return;
            case 44: Write((global::LorleMex.ProfileV0.Market)obj, protoWriter); return;
            case 45: Write((global::LorleMex.ProfileV0.Market.Item)obj, protoWriter); return;
            case 46: Write((global::PBVector2)obj, protoWriter); return;
            case 47: Write((global::LorleMex.Achievement)obj, protoWriter); return;
            case 48: Write((global::LorleMex.Achievements)obj, protoWriter); return;
            case 49: Write((global::LorleMex.FacebookFriend)obj, protoWriter); return;
            // Enum keys unbox obj to int first and then convert to the enum, so obj must be a
            // boxed value whose underlying type is int.
            case 50: Write((global::LorleMex.GameMode)(int)obj, protoWriter); return;
            case 51: Write((global::LorleMex.GameLogic)(int)obj, protoWriter); return;
            case 52: Write((global::LorleMex.ProgressRestriction)obj, protoWriter); return;
            case 53: Write((global::LorleMex.ProgressRestriction.ProgressType)(int)obj, protoWriter); return;
            case 54: Write((global::LorleMex.GamePropertySnapshot)obj, protoWriter); return;
            case 55: Write((global::LorleMex.CareerAIInfo)obj, protoWriter); return;
            case 56: Write((global::LorleMex.Profiles)obj, protoWriter); return;
            case 57: Write((global::LorleMex.NOSInfo)obj, protoWriter); return;
            case 58: Write((global::LorleMex.GameProperty)obj, protoWriter); return;
            case 59: Write((global::LorleMex.GarageOpponent)obj, protoWriter); return;
            case 60: Write((global::LorleMex.Games)obj, protoWriter); return;
            case 61: Write((global::LorleMex.Garages)obj, protoWriter); return;
            case 62: Write((global::LorleMex.Areas)obj, protoWriter); return;
            case 63: Write((global::LorleMex.Area)obj, protoWriter); return;
            case 64: Write((global::LorleMex.Car)obj, protoWriter); return;
            case 65: Write((global::LorleMex.MarketItem)obj, protoWriter); return;
            case 66: Write((global::LorleMex.Cars)obj, protoWriter); return;
            case 67: Write((global::LorleMex.Drivers)obj, protoWriter); return;
            case 68: Write((global::LorleMex.DriverItem)obj, protoWriter); return;
            case 69: Write((global::LorleMex.BundleItem)obj, protoWriter); return;
            case 70: Write((global::LorleMex.EngineItem)obj, protoWriter); return;
            case 71: Write((global::LorleMex.TransmissionItem)obj, protoWriter); return;
            case 72: Write((global::LorleMex.ExhaustItem)obj, protoWriter); return;
            case 73: Write((global::LorleMex.BrakeItem)obj, protoWriter); return;
            case 74: Write((global::LorleMex.WheelItem)obj, protoWriter); return;
            case 75: Write((global::LorleMex.NosItem)obj, protoWriter); return;
            case 76: Write((global::LorleMex.ShieldItem)obj, protoWriter); return;
            case 77: Write((global::LorleMex.NeonItem)obj, protoWriter); return;
            case 78: Write((global::LorleMex.NeonColorItem)obj, protoWriter); return;
            case 79: Write((global::LorleMex.SmokeItem)obj, protoWriter); return;
            case 80: Write((global::LorleMex.ServiceItem)obj, protoWriter); return;
            case 81: Write((global::LorleMex.MyColor)obj, protoWriter); return;
            case 82: Write((global::LorleMex.ColorItem)obj, protoWriter); return;
            case 83: Write((global::LorleMex.TireColorItem)obj, protoWriter); return;
            case 84: Write((global::LorleMex.GarageItem)obj, protoWriter); return;
            case 85: Write((global::LorleMex.GarageDecorItem)obj, protoWriter); return;
            case 86: Write((global::LorleMex.TrophyItem)obj, protoWriter); return;
            case 87: Write((global::LorleMex.Profile_Serialize)obj, protoWriter); return;
            case 88: Write((global::PelriVio.GameAction)obj, protoWriter); return;
            // Key 89 writes a GameSession, the message type that the GameSession Read at the top
            // decodes.
            case 89: Write((global::PelriVio.GameSession)obj, protoWriter); return;
            // Key 90 writes a root _LogType through the overload that emits its own field 1
            // header.
            case 90: Write((global::InGameLog._LogType)(int)obj, protoWriter); return;
            case 91: Write((global::InGameLog.Log)obj, protoWriter); return;
            // An unrecognized key, including -1, writes nothing and returns without error.
            default: return;
        }
    }
    #endregion
}
