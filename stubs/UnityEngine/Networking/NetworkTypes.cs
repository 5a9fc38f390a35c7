// Stand-in of the value types and enums of Unity 4's legacy networking: NetworkPlayer, NetworkViewID,
// NetworkMessageInfo, BitStream, RPCMode, NetworkConnectionError, NetworkDisconnection,
// ConnectionTesterStatus, MasterServerEvent and the RPC attribute.
using System;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }

    public enum NetworkConnectionError { CreateSocketOrThreadFailure = -1, NoError = 0, ConnectionFailed = 15 }

    public enum NetworkDisconnection { Disconnected = 19 }

    public enum ConnectionTesterStatus { Error = -2, Undetermined = -1 }

    public enum MasterServerEvent { RegistrationSucceeded = 3 }

    /// <summary>Marks a method that NetworkView.RPC may call.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RPC : Attribute { }

    /// <summary>A player of the session: index 0 is the server (the only player here), -1 none.</summary>
    public partial struct NetworkPlayer
    {
        internal int m_Index;

        internal NetworkPlayer(int index) { m_Index = index; }

        public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.m_Index == rhs.m_Index; }
        public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.m_Index != rhs.m_Index; }
        public override bool Equals(object other) { return other is NetworkPlayer p && p.m_Index == m_Index; }
        public override int GetHashCode() { return m_Index.GetHashCode(); }
        public override string ToString() { return m_Index.ToString(); }
    }

    public partial struct NetworkViewID
    {
        internal int m_ID;
    }

    public partial struct NetworkMessageInfo
    {
        internal double m_TimeStamp;

        public double timestamp { get { return m_TimeStamp; } }
    }

    /// <summary>The state stream of OnSerializeNetworkView. With no peers nothing is sent or received.</summary>
    public sealed partial class BitStream
    {
        internal bool m_IsWriting;

        public bool isWriting { get { return m_IsWriting; } }

        /// <summary>
        /// Each Serialize leaves the value as passed, whereas Unity writes it to or reads it from
        /// the stream.
        /// </summary>
        public void Serialize(ref bool value) { }
        public void Serialize(ref int value) { }
        public void Serialize(ref float value) { }
        public void Serialize(ref Vector3 value) { }
        public void Serialize(ref Quaternion value) { }
    }
}
