using UnityEngine;

namespace LorleMex
{
#if PROTOBUF
    [ProtoBuf.ProtoContract]
#endif
    public class CareerAIInfo
    {
        #region Field with tag 1-6

#if PROTOBUF
        [ProtoBuf.ProtoMember(1)]
#endif
        public string Car;

#if PROTOBUF
        [ProtoBuf.ProtoMember(2)]
#endif
        public string Driver;

#if PROTOBUF
        [ProtoBuf.ProtoMember(3)]
#endif
        public double CarCPI = 0;

#if PROTOBUF
        [ProtoBuf.ProtoMember(4)]
#endif
        public double DriverCPI = 0;

#if PROTOBUF
        [ProtoBuf.ProtoMember(5)]
#endif
        public int SpecialFuel;

#if PROTOBUF
        [ProtoBuf.ProtoMember(6)]
#endif
        public string NumberPlate = "";
        #endregion Field with tag 1-6

        #region Methods
        public CareerAIInfo()
        { }

        public CareerAIInfo CreateCopy()
        {
            return (CareerAIInfo)this.MemberwiseClone();
        }
        #endregion Methods
    }
}
