#if PROTOBUF
using ProtoBuf;
#endif
namespace LorleMex
{
#if PROTOBUF
    [ProtoContract]
#endif
    public class ProgressRestriction
    {
        #region Field with tag 1-3
#if PROTOBUF
        [ProtoContract]
#endif
        public enum ProgressType
        {
#if PROTOBUF
            [ProtoEnum]
#endif
            Event = 1,
#if PROTOBUF
            [ProtoEnum]
#endif
            Garage = 2,
#if PROTOBUF
            [ProtoEnum]
#endif
            Hood = 3
        }

#if PROTOBUF
        [ProtoMember(1)]
#endif
        public ProgressType Type;

#if PROTOBUF
        [ProtoMember(2)]
#endif
        public string Name;

#if PROTOBUF
        [ProtoMember(3)]
#endif
        public int Starts;
        #endregion Field with tag 1-3

        #region Methods
        public ProgressRestriction()
        {
        }
        #endregion Methods
    }
}
