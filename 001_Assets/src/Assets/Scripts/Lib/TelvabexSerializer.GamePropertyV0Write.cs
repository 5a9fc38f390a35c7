/*
 * Encodes one LorleMex.GamePropertyV0 into the protobuf wire format through protobuf-net's
 * ProtoWriter, as part of a hand-written TypeModel. Each property becomes a field header plus
 * value, in ascending field number. Scalars equal to their default (null, 0, false) are left out,
 * while the two single enum fields are always written. Nested objects and object lists are wrapped
 * in StartSubItem/EndSubItem and encoded by the Write overload this partial class has for their
 * type. Every write goes to the one ProtoWriter the caller passes in.
 */
using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : TypeModel
{
    /// <summary>
    /// Writes only the fields of gamePropertyV. The caller is expected to have written any
    /// enclosing header, and to handle the length prefix if this object sits inside another.
    /// WriteFieldHeader's second argument is the protobuf wire type: 0 for varint ints, enums and
    /// bools, 1 for 8-byte doubles, 2 for length-delimited strings and sub-messages.
    /// </summary>
    private static void Write(LorleMex.GamePropertyV0 gamePropertyV, ProtoWriter protoWriter)
    {
        // The check is on the exact runtime type, not assignability. An instance of a derived
        // class is handed to ThrowUnexpectedSubtype instead of being encoded as the base type,
        // which would silently drop its extra members.
        if (gamePropertyV.GetType() != typeof(LorleMex.GamePropertyV0))
        {
            ThrowUnexpectedSubtype(typeof(LorleMex.GamePropertyV0), gamePropertyV.GetType());
        }
        // Only null is omitted. An empty string still produces field 1 with a zero length, so a
        // reader can tell "" apart from an absent name.
        string name = gamePropertyV.Name;
        if (name != null)
        {
            WriteFieldHeader(1, 2, protoWriter);
            ProtoWriter.WriteString(name, protoWriter);
        }
        // Int fields are skipped when zero, so a reader falls back to its default for them.
        // WriteInt32 encodes negatives as full-width varints, so a value like -1 costs 10 bytes on
        // the wire.
        int hood = gamePropertyV.Hood;
        if (hood != 0)
        {
            WriteFieldHeader(2, 0, protoWriter);
            ProtoWriter.WriteInt32(hood, protoWriter);
        }
        int garage = gamePropertyV.Garage;
        if (garage != 0)
        {
            WriteFieldHeader(3, 0, protoWriter);
            ProtoWriter.WriteInt32(garage, protoWriter);
        }
        int game = gamePropertyV.Game;
        if (game != 0)
        {
            WriteFieldHeader(4, 0, protoWriter);
            ProtoWriter.WriteInt32(game, protoWriter);
        }
        string scene = gamePropertyV.Scene;
        if (scene != null)
        {
            WriteFieldHeader(5, 2, protoWriter);
            ProtoWriter.WriteString(scene, protoWriter);
        }
        // Repeated field 6 is written unpacked: each string gets its own header, so ["a","b"]
        // becomes two field-6 entries in array order.
        string[] scenes = gamePropertyV.Scenes;
        if (scenes != null)
        {
            foreach (var sceneName in scenes)
            {
                // Null entries are dropped without a placeholder, so ["a",null,"b"] reads back as
                // ["a","b"] and later indices shift.
                if (sceneName != null)
                {
                    WriteFieldHeader(6, 2, protoWriter);
                    ProtoWriter.WriteString(sceneName, protoWriter);
                }
            }
        }
        // Single nested message, field 7. It is omitted entirely when null, rather than written as
        // an empty sub-message.
        var profiles = gamePropertyV.Profiles;
        if (profiles != null)
        {
            WriteFieldHeader(7, 2, protoWriter);
            // The token from StartSubItem must be passed to the matching EndSubItem after the
            // nested Write, which lets the writer fill in the sub-message length. Calls have to
            // stay nested in this order.
            var token = ProtoWriter.StartSubItem(profiles, protoWriter);
            TelvabexSerializer.Write(profiles, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
        }
        // A double is skipped when it compares equal to zero. Negative zero also compares equal
        // and is dropped, while NaN never equals zero and is always written.
        double performance = gamePropertyV.Performance;
        if (performance != 0)
        {
            WriteFieldHeader(8, 1, protoWriter);
            ProtoWriter.WriteDouble(performance, protoWriter);
        }
        // Field 9 has no default check: the header is written on every call, and a value is
        // expected to follow.
        var mode = gamePropertyV.Mode;
        WriteFieldHeader(9, 0, protoWriter);
        // Each member maps to an explicit wire number regardless of its numeric value in C#, so
        // Point2Point is always sent as 3 and Drifting as 10. Renumbering the C# enum does not
        // change the encoding, but a new member needs a case here.
        switch (mode)
        {
            case LorleMex.GameMode.Road:
                ProtoWriter.WriteInt32(1, protoWriter);
                break;
            case LorleMex.GameMode.RoadDocking:
                ProtoWriter.WriteInt32(2, protoWriter);
                break;
            case LorleMex.GameMode.Point2Point:
                ProtoWriter.WriteInt32(3, protoWriter);
                break;
            case LorleMex.GameMode.TimeAttack:
                ProtoWriter.WriteInt32(4, protoWriter);
                break;
            case LorleMex.GameMode.Battle:
                ProtoWriter.WriteInt32(5, protoWriter);
                break;
            case LorleMex.GameMode.RoadToDrop:
                ProtoWriter.WriteInt32(6, protoWriter);
                break;
            case LorleMex.GameMode.RobberCops:
                ProtoWriter.WriteInt32(7, protoWriter);
                break;
            case LorleMex.GameMode.Bruiser:
                ProtoWriter.WriteInt32(8, protoWriter);
                break;
            case LorleMex.GameMode.Differential:
                ProtoWriter.WriteInt32(9, protoWriter);
                break;
            case LorleMex.GameMode.Drifting:
                ProtoWriter.WriteInt32(10, protoWriter);
                break;
            default:
                // Any value outside the ten listed members, such as a cast integer, goes to
                // ThrowEnumException instead of being written as a number.
                ProtoWriter.ThrowEnumException(protoWriter, mode);
                break;
        }
        // Field 10 is also written unconditionally and uses the fourteen-value GameLogic table,
        // e.g. LooseTimer becomes 6 and SpeedDetection becomes 14.
        var logic = gamePropertyV.Logic;
        WriteFieldHeader(10, 0, protoWriter);
        switch (logic)
        {
            case LorleMex.GameLogic.RedGreenBluePass:
                ProtoWriter.WriteInt32(1, protoWriter);
                break;
            case LorleMex.GameLogic.ShowPoliceMessagePopup:
                ProtoWriter.WriteInt32(2, protoWriter);
                break;
            case LorleMex.GameLogic.Win:
                ProtoWriter.WriteInt32(3, protoWriter);
                break;
            case LorleMex.GameLogic.Winner:
                ProtoWriter.WriteInt32(4, protoWriter);
                break;
            case LorleMex.GameLogic.WinLoose:
                ProtoWriter.WriteInt32(5, protoWriter);
                break;
            case LorleMex.GameLogic.LooseTimer:
                ProtoWriter.WriteInt32(6, protoWriter);
                break;
            case LorleMex.GameLogic.LooseReach:
                ProtoWriter.WriteInt32(7, protoWriter);
                break;
            case LorleMex.GameLogic.Drop:
                ProtoWriter.WriteInt32(8, protoWriter);
                break;
            case LorleMex.GameLogic.Cape:
                ProtoWriter.WriteInt32(9, protoWriter);
                break;
            case LorleMex.GameLogic.Trash:
                ProtoWriter.WriteInt32(10, protoWriter);
                break;
            case LorleMex.GameLogic.CopsPass:
                ProtoWriter.WriteInt32(11, protoWriter);
                break;
            case LorleMex.GameLogic.CopsPassResist:
                ProtoWriter.WriteInt32(12, protoWriter);
                break;
            case LorleMex.GameLogic.SlowToStop:
                ProtoWriter.WriteInt32(13, protoWriter);
                break;
            case LorleMex.GameLogic.SpeedDetection:
                ProtoWriter.WriteInt32(14, protoWriter);
                break;
            default:
                ProtoWriter.ThrowEnumException(protoWriter, logic);
                break;
        }
        // Repeated enum field 11, unpacked: one header per element, mapped with the same table as
        // field 10. An empty or null collection writes nothing.
        var logics = gamePropertyV.Logics;
        if (logics != null)
        {
            foreach (var gameLogic in logics)
            {
                WriteFieldHeader(11, 0, protoWriter);
                switch (gameLogic)
                {
                    case LorleMex.GameLogic.RedGreenBluePass:
                        ProtoWriter.WriteInt32(1, protoWriter);
                        break;
                    case LorleMex.GameLogic.ShowPoliceMessagePopup:
                        ProtoWriter.WriteInt32(2, protoWriter);
                        break;
                    case LorleMex.GameLogic.Win:
                        ProtoWriter.WriteInt32(3, protoWriter);
                        break;
                    case LorleMex.GameLogic.Winner:
                        ProtoWriter.WriteInt32(4, protoWriter);
                        break;
                    case LorleMex.GameLogic.WinLoose:
                        ProtoWriter.WriteInt32(5, protoWriter);
                        break;
                    case LorleMex.GameLogic.LooseTimer:
                        ProtoWriter.WriteInt32(6, protoWriter);
                        break;
                    case LorleMex.GameLogic.LooseReach:
                        ProtoWriter.WriteInt32(7, protoWriter);
                        break;
                    case LorleMex.GameLogic.Drop:
                        ProtoWriter.WriteInt32(8, protoWriter);
                        break;
                    case LorleMex.GameLogic.Cape:
                        ProtoWriter.WriteInt32(9, protoWriter);
                        break;
                    case LorleMex.GameLogic.Trash:
                        ProtoWriter.WriteInt32(10, protoWriter);
                        break;
                    case LorleMex.GameLogic.CopsPass:
                        ProtoWriter.WriteInt32(11, protoWriter);
                        break;
                    case LorleMex.GameLogic.CopsPassResist:
                        ProtoWriter.WriteInt32(12, protoWriter);
                        break;
                    case LorleMex.GameLogic.SlowToStop:
                        ProtoWriter.WriteInt32(13, protoWriter);
                        break;
                    case LorleMex.GameLogic.SpeedDetection:
                        ProtoWriter.WriteInt32(14, protoWriter);
                        break;
                    default:
                        ProtoWriter.ThrowEnumException(protoWriter, gameLogic);
                        break;
                }
            }
        }
        // Fields 12 to 20 are plain ints, each omitted when zero.
        int time = gamePropertyV.Time;
        if (time != 0)
        {
            WriteFieldHeader(12, 0, protoWriter);
            ProtoWriter.WriteInt32(time, protoWriter);
        }
        int startConeNumber = gamePropertyV.StartConeNumber;
        if (startConeNumber != 0)
        {
            WriteFieldHeader(13, 0, protoWriter);
            ProtoWriter.WriteInt32(startConeNumber, protoWriter);
        }
        int coneNumber = gamePropertyV.ConeNumber;
        if (coneNumber != 0)
        {
            WriteFieldHeader(14, 0, protoWriter);
            ProtoWriter.WriteInt32(coneNumber, protoWriter);
        }
        int coneTime = gamePropertyV.ConeTime;
        if (coneTime != 0)
        {
            WriteFieldHeader(15, 0, protoWriter);
            ProtoWriter.WriteInt32(coneTime, protoWriter);
        }
        int matchId = gamePropertyV.MatchId;
        if (matchId != 0)
        {
            WriteFieldHeader(16, 0, protoWriter);
            ProtoWriter.WriteInt32(matchId, protoWriter);
        }
        int rewardCash = gamePropertyV.RewardCash;
        if (rewardCash != 0)
        {
            WriteFieldHeader(17, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardCash, protoWriter);
        }
        int rewardGold = gamePropertyV.RewardGold;
        if (rewardGold != 0)
        {
            WriteFieldHeader(18, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardGold, protoWriter);
        }
        int rewardXP = gamePropertyV.RewardXP;
        if (rewardXP != 0)
        {
            WriteFieldHeader(19, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardXP, protoWriter);
        }
        int rewardTrophies = gamePropertyV.RewardTrophies;
        if (rewardTrophies != 0)
        {
            WriteFieldHeader(20, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardTrophies, protoWriter);
        }
        // Repeated string field 21, one header per element. Unlike field 6, the elements are
        // written without a per-item null check.
        var rewardMarket = gamePropertyV.RewardMarket;
        if (rewardMarket != null)
        {
            foreach (var marketItem in rewardMarket)
            {
                WriteFieldHeader(21, 2, protoWriter);
                ProtoWriter.WriteString(marketItem, protoWriter);
            }
        }
        int rewardCashFactor = gamePropertyV.RewardCashFactor;
        if (rewardCashFactor != 0)
        {
            WriteFieldHeader(22, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardCashFactor, protoWriter);
        }
        int rewardGoldFactor = gamePropertyV.RewardGoldFactor;
        if (rewardGoldFactor != 0)
        {
            WriteFieldHeader(23, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardGoldFactor, protoWriter);
        }
        int rewardXPFactor = gamePropertyV.RewardXPFactor;
        if (rewardXPFactor != 0)
        {
            WriteFieldHeader(24, 0, protoWriter);
            ProtoWriter.WriteInt32(rewardXPFactor, protoWriter);
        }
        // Field 25 is never emitted here, so field numbers jump from 24 to 26. Each restriction
        // becomes its own length-delimited sub-message.
        var progressRestrictions = gamePropertyV.ProgressRestrictions;
        if (progressRestrictions != null)
        {
            foreach (var progressRestriction in progressRestrictions)
            {
                WriteFieldHeader(26, 2, protoWriter);
                var token = ProtoWriter.StartSubItem(progressRestriction, protoWriter);
                TelvabexSerializer.Write(progressRestriction, protoWriter);
                ProtoWriter.EndSubItem(token, protoWriter);
            }
        }
        // Repeated string field 27, encoded the same way as field 21.
        var marketRestriction = gamePropertyV.MarketRestriction;
        if (marketRestriction != null)
        {
            foreach (var restrictedItem in marketRestriction)
            {
                WriteFieldHeader(27, 2, protoWriter);
                ProtoWriter.WriteString(restrictedItem, protoWriter);
            }
        }
        // Fields 28 to 31 use wire type 1, so each non-zero double takes a fixed 8 bytes after its
        // header.
        double fuelConsumption = gamePropertyV.FuelConsumption;
        if (fuelConsumption != 0)
        {
            WriteFieldHeader(28, 1, protoWriter);
            ProtoWriter.WriteDouble(fuelConsumption, protoWriter);
        }
        double goldConsumption = gamePropertyV.GoldConsumption;
        if (goldConsumption != 0)
        {
            WriteFieldHeader(29, 1, protoWriter);
            ProtoWriter.WriteDouble(goldConsumption, protoWriter);
        }
        double cashConsumption = gamePropertyV.CashConsumption;
        if (cashConsumption != 0)
        {
            WriteFieldHeader(30, 1, protoWriter);
            ProtoWriter.WriteDouble(cashConsumption, protoWriter);
        }
        double healthConsumption = gamePropertyV.HealthConsumption;
        if (healthConsumption != 0)
        {
            WriteFieldHeader(31, 1, protoWriter);
            ProtoWriter.WriteDouble(healthConsumption, protoWriter);
        }
        // Fields 32, 33 and 36 are repeated sub-messages. Each element gets its own header and its
        // own StartSubItem/EndSubItem pair, so the token never spans two elements.
        var overrideMyCar = gamePropertyV.OverrideMyCar;
        if (overrideMyCar != null)
        {
            foreach (var car in overrideMyCar)
            {
                WriteFieldHeader(32, 2, protoWriter);
                var token = ProtoWriter.StartSubItem(car, protoWriter);
                TelvabexSerializer.Write(car, protoWriter);
                ProtoWriter.EndSubItem(token, protoWriter);
            }
        }
        var overrideMyDriver = gamePropertyV.OverrideMyDriver;
        if (overrideMyDriver != null)
        {
            foreach (var driverItem in overrideMyDriver)
            {
                WriteFieldHeader(33, 2, protoWriter);
                var token = ProtoWriter.StartSubItem(driverItem, protoWriter);
                TelvabexSerializer.Write(driverItem, protoWriter);
                ProtoWriter.EndSubItem(token, protoWriter);
            }
        }
        string key = gamePropertyV.Key;
        if (key != null)
        {
            WriteFieldHeader(34, 2, protoWriter);
            ProtoWriter.WriteString(key, protoWriter);
        }
        // A bool is written only when true. A reader therefore sees false both for an explicit
        // false and for an absent field 35.
        bool enableSaveMe = gamePropertyV.EnableSaveMe;
        if (enableSaveMe)
        {
            WriteFieldHeader(35, 0, protoWriter);
            ProtoWriter.WriteBoolean(enableSaveMe, protoWriter);
        }
        var careerAI = gamePropertyV.CareerAI;
        if (careerAI != null)
        {
            foreach (var careerAiInfo in careerAI)
            {
                WriteFieldHeader(36, 2, protoWriter);
                var token = ProtoWriter.StartSubItem(careerAiInfo, protoWriter);
                TelvabexSerializer.Write(careerAiInfo, protoWriter);
                ProtoWriter.EndSubItem(token, protoWriter);
            }
        }
        // Field 37 is a single optional sub-message, encoded like Profiles.
        var nos = gamePropertyV.Nos;
        if (nos != null)
        {
            WriteFieldHeader(37, 2, protoWriter);
            var token = ProtoWriter.StartSubItem(nos, protoWriter);
            TelvabexSerializer.Write(nos, protoWriter);
            ProtoWriter.EndSubItem(token, protoWriter);
        }
        bool isRevenge = gamePropertyV.IsRevenge;
        if (isRevenge)
        {
            WriteFieldHeader(38, 0, protoWriter);
            ProtoWriter.WriteBoolean(isRevenge, protoWriter);
        }
        // Field 39 is written independently of IsRevenge, so a non-zero value is emitted even when
        // field 38 is absent.
        int revengeOfMatch = gamePropertyV.RevengeOfMatch;
        if (revengeOfMatch != 0)
        {
            WriteFieldHeader(39, 0, protoWriter);
            ProtoWriter.WriteInt32(revengeOfMatch, protoWriter);
        }
    }
}
