/*
 * Two-float vector serialized by protobuf-net, x as field 1 and y as field 2.
 */
using ProtoBuf;


[ProtoContract]
public struct PBVector2
{
    [ProtoMember(1)]
    public float x;
    [ProtoMember(2)]
    public float y;

    public PBVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static PBVector2 zero = new PBVector2(0, 0);
}
