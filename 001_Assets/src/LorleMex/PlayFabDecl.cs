/*
 * Declares protobuf-serialized game logic and game mode enums, plus plain data structs, a colour
 * message and callback delegates shared by game code. Both enums carry alias members that reuse
 * the numbered values, so one number maps to several names while the wire value stays the plain
 * enum number. EnumNames.Name resolves such a value back to its attributed member by reflection,
 * because ToString on a duplicated value may return any alias. The PelriVio namespace adds a
 * generic event handler and a timestamped physics state snapshot.
 */
using System;

namespace LorleMex
{
    [ProtoBuf.ProtoContractAttribute()]
    public enum GameLogic
    {
        [ProtoBuf.ProtoEnumAttribute()]
        None = 1,
        [ProtoBuf.ProtoEnumAttribute()]
        FirstXCones = 2,
        [ProtoBuf.ProtoEnumAttribute()]
        TimeBased = 3,
        [ProtoBuf.ProtoEnumAttribute()]
        RaceToCone = 4,
        [ProtoBuf.ProtoEnumAttribute()]
        AssignmentCone = 5,
        [ProtoBuf.ProtoEnumAttribute()]
        CatchMeIfYouCan = 6,
        [ProtoBuf.ProtoEnumAttribute()]
        Follow = 7,
        [ProtoBuf.ProtoEnumAttribute()]
        ConeTime = 8,
        [ProtoBuf.ProtoEnumAttribute()]
        SlotMachine = 9,
        [ProtoBuf.ProtoEnumAttribute()]
        DragRace = 10,
        [ProtoBuf.ProtoEnumAttribute()]
        GuardedCones = 11,
        [ProtoBuf.ProtoEnumAttribute()]
        Bonus = 12,
        [ProtoBuf.ProtoEnumAttribute()]
        FearFactor = 13,
        [ProtoBuf.ProtoEnumAttribute()]
        Elimination = 14,
        // the same values under the names of the serializer pieces (wire value = enum value)
        Invalid = 1, Default = 2, Easy = 3, Hard = 4, OneVsAll = 5, Pirate = 6, Pixel = 7,
        /// <summary>
        /// Each alias duplicates a ProtoEnum member's number; for example, Fps = 14 is the same
        /// value as Elimination, so the two compare equal.
        /// </summary>
        TimerForce = 8, CantLook = 9, HiddenElements = 10, WhiteSeek = 11, TimerBomb = 12, TimerGun = 13, Fps = 14,
        RedGreenBluePass = 1, ShowPoliceMessagePopup = 2, Win = 3, Winner = 4, WinLoose = 5, LooseTimer = 6, LooseReach = 7,
        Drop = 8, Cape = 9, Trash = 10, CopsPass = 11, CopsPassResist = 12, SlowToStop = 13, SpeedDetection = 14,
    }

    [ProtoBuf.ProtoContractAttribute()]
    public enum GameMode
    {
        [ProtoBuf.ProtoEnumAttribute()]
        None = 1,
        [ProtoBuf.ProtoEnumAttribute()]
        Tutorial = 2,
        [ProtoBuf.ProtoEnumAttribute()]
        Practice = 3,
        [ProtoBuf.ProtoEnumAttribute()]
        DeathMatch = 4,
        [ProtoBuf.ProtoEnumAttribute()]
        FindMatch = 5,
        [ProtoBuf.ProtoEnumAttribute()]
        DailyEvent = 6,
        [ProtoBuf.ProtoEnumAttribute()]
        Career = 7,
        [ProtoBuf.ProtoEnumAttribute()]
        Mystery = 8,
        [ProtoBuf.ProtoEnumAttribute()]
        Sponsor = 9,
        [ProtoBuf.ProtoEnumAttribute()]
        CalendarEvent = 10,
        // the same values under the names of the serializer pieces (wire value = enum value)
        Invalid = 2, Easy = 3, Hard = 4, OneVsAll = 5, Pirate = 6, AllTogether = 7, Pixel = 8, Fps = 9,
        /// <summary>
        /// Road = 1 shares its value with None, and Invalid = 2 shares its value with Tutorial.
        /// </summary>
        Road = 1, RoadDocking = 2, Point2Point = 3, TimeAttack = 4, Battle = 5,
        RoadToDrop = 6, RobberCops = 7, Bruiser = 8, Differential = 9, Drifting = 10,
    }

    /// <summary>
    /// No protobuf attributes, so this struct isn't part of the contract serialized here.
    /// </summary>
    public struct LeaderboardSnapshotV0 {
        public string NickName;
        public Int32 Revision;
        public double Trophy;
        public double LastAttackAt;
    }

    [ProtoBuf.ProtoContractAttribute()]
    public struct MyColor {
        /// <summary>
        /// Tags 1 to 3 fix the wire fields for r, g and b; renumbering them breaks reading data
        /// that was written earlier.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public double r;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public double g;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public double b;
    }

    /// <summary>
    /// Taking the profile by ref lets each handler change the caller's struct directly.
    /// </summary>
    public delegate void ProfileActionHandler(ref ProfileV0 profile);

    public static class EnumNames
    {
        /// <summary>The value's own name (its [ProtoEnum] member): ToString may give one of the alias names above.</summary>
        public static string Name(this Enum value)
        {
            // Only fields marked ProtoEnum match, so aliases are skipped: GameLogic.Fps (14) gives
            // "Elimination", and GameMode.Road (1) gives "None". Every call scans all fields
            // again.
            foreach (System.Reflection.FieldInfo f in value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                if (f.IsDefined(typeof(ProtoBuf.ProtoEnumAttribute), false) && f.GetValue(null).Equals(value)) return f.Name;
            // Reached for values with no attributed member, such as an undefined number or an enum
            // without ProtoEnum marks.
            return value.ToString();
        }
    }
}
namespace PelriVio
{
    public delegate void OnEventHandler(object data);

    /// <summary>
    /// The fields are internal, so only code in this assembly reads or writes them.
    /// </summary>
    public struct State
    {
        internal double timestamp;
        internal UnityEngine.Vector3    pos;
        internal UnityEngine.Vector3    velocity;
        internal UnityEngine.Quaternion rot;
        internal UnityEngine.Vector3    angularVelocity;
    }   

}
