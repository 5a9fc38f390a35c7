/*
 * Maps a numeric type key to the matching typed Read overload so protobuf-net can rebuild game
 * data such as profiles, cars, market items and recorded game actions. It also exposes one shared
 * serializer instance, with static helpers that wrap its serialize and deserialize calls. The
 * TypeModel base class calls the Deserialize override with the key of the type it is reading.
 * Class types are cast and passed straight through, while structs and enums need a starting value
 * when no existing object is supplied. Every static helper goes through the Serializer property
 * and logs any exception through Unity instead of rethrowing it, so deserialize callers get null
 * rather than an exception.
 */
using System;
using System.IO;
using LorleMex;
using PelriVio;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

public partial class TelvabexSerializer : TypeModel
{
	//override
	protected override object Deserialize (int num, object obj, ProtoReader protoReader)
	{
		// num selects the target type; for class types a null obj passes through the cast
		// unchanged, so the Read overload receives null and the cast back to the same type cannot
		// fail.
		switch (num) {
		case 0:
			return (SnapshotV0)Read ((SnapshotV0)obj, protoReader);
		case 1:
			return (GamePropertySnapshotV0)Read ((GamePropertySnapshotV0)obj, protoReader);
		case 2:
			return (GamePropertyV0)Read ((GamePropertyV0)obj, protoReader);
		case 3:
			return (GarageOpponentV0)Read ((GarageOpponentV0)obj, protoReader);
		case 4:
			return (AreaV0)Read ((AreaV0)obj, protoReader);
		case 5:
			return (CarV0)Read ((CarV0)obj, protoReader);
		case 6:
			return (DriverItemV0)Read ((DriverItemV0)obj, protoReader);
		case 7:
			return (Profile_SerializeV0)Read ((Profile_SerializeV0)obj, protoReader);
		case 8:
			return (Profile_SerializeV2)Read ((Profile_SerializeV2)obj, protoReader);
		case 9:
			return (Profile_SerializeV1)Read ((Profile_SerializeV1)obj, protoReader);
		case 10:
			return (AchievmentCompleted)Read ((AchievmentCompleted)obj, protoReader);
		case 11:
			return (StartDrive)Read ((StartDrive)obj, protoReader);
		case 12:
			return (ShowCount)Read ((ShowCount)obj, protoReader);
		case 13:
			return (StartGame)Read ((StartGame)obj, protoReader);
		case 14:
			return (IncreasePlayerTime)Read ((IncreasePlayerTime)obj, protoReader);
		case 15:
			return (SetPlayerTime)Read ((SetPlayerTime)obj, protoReader);
		case 16:
			return (CollectPole)Read ((CollectPole)obj, protoReader);
		case 17:
			return (ShowSaveMe)Read ((ShowSaveMe)obj, protoReader);
		case 18:
			return (HideSaveMe)Read ((HideSaveMe)obj, protoReader);
		case 19:
			return (EliminateCar)Read ((EliminateCar)obj, protoReader);
		case 20:
			return (SwitchToCar)Read ((SwitchToCar)obj, protoReader);
		case 21:
			return (Boost)Read ((Boost)obj, protoReader);
		case 22:
			return (GearUp)Read ((GearUp)obj, protoReader);
		case 23:
			return (GearDown)Read ((GearDown)obj, protoReader);
		case 24:
			return (ReachEnd)Read ((ReachEnd)obj, protoReader);
		case 25:
			return (PreFinishGame)Read ((PreFinishGame)obj, protoReader);
		case 26:
			return (ShowEvent)Read ((ShowEvent)obj, protoReader);
		case 27:
			return (CancelBoost)Read ((CancelBoost)obj, protoReader);
		case 28:
			return (UpdateConeFocus)Read ((UpdateConeFocus)obj, protoReader);
		case 29:
			return (ChangeCar)Read ((ChangeCar)obj, protoReader);
		case 30:
			return (SpawnKillerCone)Read ((SpawnKillerCone)obj, protoReader);
		case 31:
			return (SpawnCone)Read ((SpawnCone)obj, protoReader);
		case 32:
			return (SetupGame)Read ((SetupGame)obj, protoReader);
		case 33:
			return (ResumeGame)Read ((ResumeGame)obj, protoReader);
		case 34:
			return (PauseGame)Read ((PauseGame)obj, protoReader);
		case 35:
			return (FinishGame)Read ((FinishGame)obj, protoReader);
		case 36:
			return (CreateCar)Read ((CreateCar)obj, protoReader);
		case 37:
			return (CollectCone)Read ((CollectCone)obj, protoReader);
		case 38:
			return (AddSample)Read ((AddSample)obj, protoReader);
		case 39:
			return (AddPlayer)Read ((AddPlayer)obj, protoReader);
		case 40:
			return (AddMainPlayer)Read ((AddMainPlayer)obj, protoReader);
		case 41:
			return (RemovePlayer)Read ((RemovePlayer)obj, protoReader);
		case 42:
			return (Snapshot)Read ((Snapshot)obj, protoReader);
		case 43:
			return (ProfileV0)Read ((ProfileV0)obj, protoReader);
		case 44:
			return (ProfileV0.Market)Read ((ProfileV0.Market)obj, protoReader);
		case 45:
			return (ProfileV0.Market.Item)Read ((ProfileV0.Market.Item)obj, protoReader);
		case 46:
			// PBVector2 cannot be unboxed from null, so a missing obj is replaced with
			// default(PBVector2) before the read; otherwise the boxed value is unboxed and passed
			// on.
			return obj == null ? Read ((PBVector2)default (PBVector2), protoReader) : (PBVector2)Read ((PBVector2)obj, protoReader);
		case 47:
			return (Achievement)Read ((Achievement)obj, protoReader);
		case 48:
			return (Achievements)Read ((Achievements)obj, protoReader);
		case 49:
			return (FacebookFriend)Read ((FacebookFriend)obj, protoReader);
		case 50:
			// Enum cases unbox obj as int and then cast to the enum, so obj must hold a boxed int
			// or a boxed enum of int size; a null obj starts from the enum's default value
			// instead.
			return obj == null ? Read (default (LorleMex.GameMode), protoReader) : (LorleMex.GameMode)Read ((LorleMex.GameMode)((int)obj), protoReader);
		case 51:
			return obj == null ? Read (default (LorleMex.GameLogic), protoReader) : (LorleMex.GameLogic)Read ((LorleMex.GameLogic)((int)obj), protoReader);
		case 52:
			return (ProgressRestriction)Read ((ProgressRestriction)obj, protoReader);
		case 53:
			return obj == null ? Read (default (ProgressRestriction.ProgressType), protoReader) : (ProgressRestriction.ProgressType)Read ((ProgressRestriction.ProgressType)((int)obj), protoReader);
		case 54:
			return (GamePropertySnapshot)Read ((GamePropertySnapshot)obj, protoReader);
		case 55:
			return (CareerAIInfo)Read ((CareerAIInfo)obj, protoReader);
		case 56:
			return (Profiles)Read ((Profiles)obj, protoReader);
		case 57:
			return (NOSInfo)Read ((NOSInfo)obj, protoReader);
		case 58:
			return (GameProperty)Read ((GameProperty)obj, protoReader);
		case 59:
			return (GarageOpponent)Read ((GarageOpponent)obj, protoReader);
		case 60:
			return (Games)Read ((Games)obj, protoReader);
		case 61:
			return (Garages)Read ((Garages)obj, protoReader);
		case 62:
			return (Areas)Read ((Areas)obj, protoReader);
		case 63:
			return (Area)Read ((Area)obj, protoReader);
		case 64:
			return (Car)Read ((Car)obj, protoReader);
		case 65:
			return (MarketItem)Read ((MarketItem)obj, protoReader);
		case 66:
			return (Cars)Read ((Cars)obj, protoReader);
		case 67:
			return (Drivers)Read ((Drivers)obj, protoReader);
		case 68:
			return (DriverItem)Read ((DriverItem)obj, protoReader);
		case 69:
			return (BundleItem)Read ((BundleItem)obj, protoReader);
		case 70:
			return (EngineItem)Read ((EngineItem)obj, protoReader);
		case 71:
			return (TransmissionItem)Read ((TransmissionItem)obj, protoReader);
		case 72:
			return (ExhaustItem)Read ((ExhaustItem)obj, protoReader);
		case 73:
			return (BrakeItem)Read ((BrakeItem)obj, protoReader);
		case 74:
			return (WheelItem)Read ((WheelItem)obj, protoReader);
		case 75:
			return (NosItem)Read ((NosItem)obj, protoReader);
		case 76:
			return (ShieldItem)Read ((ShieldItem)obj, protoReader);
		case 77:
			return (NeonItem)Read ((NeonItem)obj, protoReader);
		case 78:
			return (NeonColorItem)Read ((NeonColorItem)obj, protoReader);
		case 79:
			return (SmokeItem)Read ((SmokeItem)obj, protoReader);
		case 80:
			return (ServiceItem)Read ((ServiceItem)obj, protoReader);
		case 81:
			// Same handling as PBVector2: MyColor is read from its default when obj is null,
			// otherwise from the unboxed value.
			return obj == null ? Read ((MyColor)default (MyColor), protoReader) : (MyColor)Read ((MyColor)obj, protoReader);
		case 82:
			return (ColorItem)Read ((ColorItem)obj, protoReader);
		case 83:
			return (TireColorItem)Read ((TireColorItem)obj, protoReader);
		case 84:
			return (GarageItem)Read ((GarageItem)obj, protoReader);
		case 85:
			return (GarageDecorItem)Read ((GarageDecorItem)obj, protoReader);
		case 86:
			return (TrophyItem)Read ((TrophyItem)obj, protoReader);
		case 87:
			return (Profile_Serialize)Read ((Profile_Serialize)obj, protoReader);
		case 88:
			return (GameAction)Read ((GameAction)obj, protoReader);
		case 89:
			return (GameSession)Read ((GameSession)obj, protoReader);
		case 90:
			// Unlike the other enum cases, a null obj here starts from InGameLog._LogType.Error
			// rather than from default.
			return obj == null ? Read (InGameLog._LogType.Error, protoReader) : (InGameLog._LogType)Read ((InGameLog._LogType)((int)obj), protoReader);
		case 91:
			return (InGameLog.Log)Read ((InGameLog.Log)obj, protoReader);
		// A key with no case yields null rather than throwing, so the caller receives no object
		// for that type.
		default:
			return null;
		}
	}

    /// <summary>
    /// Single shared model, built on the first access and reused by every static helper below.
    /// </summary>
    public static TelvabexSerializer Serializer
    {
        get
        {
            if (mSerializer == null)
                mSerializer = new TelvabexSerializer();

            return mSerializer;
        }
    }

    /// <summary>
    /// Writes value to dest. Any exception is logged and swallowed, so the caller gets no signal
    /// from this method about whether the stream received complete data.
    /// </summary>
    public static void  serialize(Stream dest, object value)
    {
        try
        {
            Serializer.Serialize(dest, value);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            
        }
    }
/// <summary>
/// Same as the plain overload, but passes a SerializationContext through to the model.
/// </summary>
public static void  serialize(Stream dest, object value, SerializationContext context)
{
    try
    {
        Serializer.Serialize(dest, value, context);
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
    }
}
/// <summary>
/// Writes into an existing ProtoWriter rather than a raw stream, with the same log-and-swallow
/// handling.
/// </summary>
public static void  serialize(ProtoWriter dest, object value)
{
    try
    {
        Serializer.Serialize(dest, value);
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
    }
}
/// <summary>
/// Reads a T from source, merging into value when one is given. It returns null both when an
/// exception is caught and when the result is not a T, because of the as cast.
/// </summary>
public static T  deserialize<T>(Stream source, object value = null) where T:class
{
    try
    {
        return Serializer.Deserialize(source, value, typeof(T)) as T;
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
        // default(T) is null here because T is constrained to class.
        return default(T);
    }
}
/// <summary>
/// Same as the plain read, but passes a SerializationContext through to the model.
/// </summary>
public static T  deserialize<T>(Stream source, object value, SerializationContext context) where T:class
{
    try
    {
        return Serializer.Deserialize(source, value, typeof(T), context) as T;
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
        return default(T);
    }
}
/// <summary>
/// length bounds how many bytes the model consumes from source for this message; other behaviour
/// matches the plain read.
/// </summary>
public static T  deserialize<T>(Stream source, object value, int length) where T:class
{
    try
    {
        return Serializer.Deserialize(source, value, typeof(T), length) as T;
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
        return default(T);
    }
}
/// <summary>
/// Combines the byte-length limit with a SerializationContext.
/// </summary>
public static T  deserialize<T>(Stream source, object value, int length, SerializationContext context) where T:class
{
    try
    {
        return Serializer.Deserialize(source, value, typeof(T), length, context) as T;
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
        return default(T);
    }
}
/// <summary>
/// Reads from a ProtoReader the caller already holds instead of a stream; failures are logged and
/// give null.
/// </summary>
public static T  deserialize<T>(ProtoReader source, object value) where T:class
{
    try
    {
        return Serializer.Deserialize(source, value, typeof(T)) as T;
    }
    catch (Exception e)
    {
        Debug.LogException(e);
        
        return default(T);
    }
}

    /// <summary>
    /// Forwards to ProtoWriter.WriteFieldHeader so write code in this class can emit a field number
    /// and wire type with a short unqualified call.
    /// </summary>
    private static void WriteFieldHeader(int fieldNumber, WireType wType, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(fieldNumber, wType, writer);
    }

    /// <summary>
    /// The int overload casts the number straight to WireType without checking that it is a defined
    /// value.
    /// </summary>
    private static void WriteFieldHeader(int fieldNumber, int wType, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(fieldNumber, (WireType)wType, writer);
    }
}
