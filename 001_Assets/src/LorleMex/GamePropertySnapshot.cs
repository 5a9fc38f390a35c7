using System.Collections.Generic;
using System.IO;

#if PROTOBUF
using ProtoBuf;
#endif

namespace LorleMex
{
#if PROTOBUF
    [ProtoContract]
    [ProtoInclude(1, typeof(GamePropertySnapshotV0))]
#endif
    public abstract class GamePropertySnapshot
    {
        public abstract GamePropertySnapshotV0 ToLastVersion();
        public abstract GamePropertySnapshotV0 ToV0();
    }

#if PROTOBUF
    [ProtoContract]
#endif
    public class GamePropertySnapshotV0 : GamePropertySnapshot
    {
        #region Fields with tag number 1-16
#if PROTOBUF
        [ProtoMember(1)]
#endif
        public int ConeNumber;

#if PROTOBUF
        [ProtoMember(2)]
#endif
        public int Time;

#if PROTOBUF
        [ProtoMember(3)]
#endif
        public GameMode Mode;

#if PROTOBUF
        [ProtoMember(4)]
#endif
        public GameLogic Logic;

#if PROTOBUF
        [ProtoMember(5)]
#endif
        public GameLogic[] Logics;


#if PROTOBUF
        [ProtoMember(6)]
#endif
        public int RewardCash;

#if PROTOBUF
        [ProtoMember(7)]
#endif
        public int RewardGold;

#if PROTOBUF
        [ProtoMember(8)]
#endif
        public int RewardXP;

#if PROTOBUF
        [ProtoMember(9)]
#endif
        public int RewardTrophies;

#if PROTOBUF
        [ProtoMember(10)]
#endif
        public string[] RewardMarket;


#if PROTOBUF
        [ProtoMember(11)]
#endif
        public int RewardCashFactor;

#if PROTOBUF
        [ProtoMember(12)]
#endif
        public int RewardGoldFactor;

#if PROTOBUF
        [ProtoMember(13)]
#endif
        public int RewardXPFactor;

#if PROTOBUF
        [ProtoMember(14)]
#endif
        public string Scene;

#if PROTOBUF
        [ProtoMember(15)]
#endif
        public string[] Scenes;

#if PROTOBUF
        [ProtoMember(16)]
#endif
        public int PlayedCount;
        #endregion Fields with tag number 1-16

        //non protobuf

        public int Hood;
        public int Garage;
        public int Game;
        public bool FromSheet;
        public double Performance;

#if PROTOBUF
        [ProtoMember(17)]
#endif
        public int StartConeNumber;
        #region Methods
        public GamePropertySnapshotV0()
        {

        }

        public int GetStars(float bonusPercentage)
        {
            return GameRules.GetStars(bonusPercentage * 100);
        }

        public GamePropertyV0 ToGamePropertyV0()
        {
            GamePropertyV0 p = new GamePropertyV0();
            p.ConeNumber = p.StartConeNumber = this.ConeNumber;
            p.Time = this.Time;
            p.Mode = this.Mode;
            p.Logic = this.Logic;
            p.Logics = this.Logics;
            p.RewardCash = this.RewardCash;
            p.RewardGold = this.RewardGold;
            p.RewardXP = this.RewardXP;
            p.RewardTrophies = this.RewardTrophies;
            p.RewardMarket = new List<string>();
            serverUtiles.AddRange<string>(p.RewardMarket, this.RewardMarket);
            p.RewardCashFactor = this.RewardCashFactor;
            p.RewardGoldFactor = this.RewardGoldFactor;
            p.RewardXPFactor = this.RewardXPFactor;
            p.Scene = this.Scene;
            p.Scenes = this.Scenes;
            p.PlayedCount = this.PlayedCount;
            p.Hood = this.Hood;
            p.Garage = this.Garage;
            p.Game = this.Game;
            p.FromSheet = this.FromSheet;
            p.Performance = this.Performance;
            return p;
        }
        public static GamePropertyV0 FromBytes(byte[] data)
        {
            using (MemoryStream Stream = new MemoryStream(data))
            {
                GamePropertyV0 property = ProtoBuf.Serializer.Deserialize<GamePropertyV0>(Stream);
                return property;
            }
        }
        #endregion Methods

        #region Inheritance

        public override GamePropertySnapshotV0 ToLastVersion()
        {
            return this;
        }

        public override GamePropertySnapshotV0 ToV0()
        {
            return this;
        }

        #endregion Inheritance
    }
}
