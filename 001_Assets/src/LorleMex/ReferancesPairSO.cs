#region _Using_
#if PROTOBUF
using ProtoBuf;
#endif

#endregion

namespace LorleMex
{
#if PROTOBUF
    [ProtoContract]
#endif
    public class NOSInfo
    {
        #region Field with tag 1-7
#if PROTOBUF
        [ProtoMember(1)]
#endif
        public int NOSNumberOfCones = 50;

#if PROTOBUF
        [ProtoMember(2)]
#endif
        public int NOSPerCone = 1;

#if PROTOBUF
        [ProtoMember(3)]
#endif
        public int NOSVelocityToBoost = 10;

#if PROTOBUF
        [ProtoMember(4)]
#endif
        public int NOSChanceMin = 5;

#if PROTOBUF
        [ProtoMember(5)]
#endif
        public int NOSChanceMax = 80;

#if PROTOBUF
        [ProtoMember(6)]
#endif
        public double NOSDuration = 3;

#if PROTOBUF
        [ProtoMember(7)]
#endif
        public int AIEnemeyCPI_Inc = 2;
        #endregion Field with tag 1-7

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public NOSInfo()
        {

        }
        #endregion Methods
    }

}
