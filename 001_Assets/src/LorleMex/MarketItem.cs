/*
 * Empty abstract protobuf contract base for market items.
 */
using ProtoBuf;

namespace LorleMex
{
    [ProtoContract]
    public abstract class MarketItem
    {
    }
}
