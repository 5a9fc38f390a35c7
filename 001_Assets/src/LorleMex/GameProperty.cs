#region _Using_
#if PROTOBUF
using ProtoBuf;
#endif
#endregion

namespace LorleMex
{
#if PROTOBUF
    [ProtoContract]
    [ProtoInclude(1, typeof(GamePropertyV0))]
#endif
    public abstract class GameProperty
    {
        public abstract GamePropertyV0 ToLastVersion();
        public abstract GamePropertyV0 ToV0();
    }
}
