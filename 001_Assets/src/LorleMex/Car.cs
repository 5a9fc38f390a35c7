/*
 * Protobuf base for market cars; field 1 deserializes as the CarV0 subtype.
 */
using ProtoBuf;



namespace LorleMex


{
    [ProtoContract]
    [ProtoInclude(1,typeof(CarV0))]
    public abstract class Car : MarketItem
    {
        public abstract CarV0 ToLastVersion();
        public abstract CarV0 ToV0();
    }
}
