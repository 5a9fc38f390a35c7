using System.Collections;
#if PROTOBUF
using ProtoBuf;
#endif
using System.Collections.Generic;

namespace LorleMex
{
    //holds a list of profiles
#if PROTOBUF
    [ProtoContract]
#endif
    public class Profiles : IEnumerable
    {
        #region Fields with tag numer 1
#if PROTOBUF
        [ProtoMember(1)]
#endif
        public SnapshotV0[] profiles;
        #endregion Fields with tag numer 1

        #region Methods
        public Profiles()
            : base()
        {
            this.profiles = null;
        }

        public Profiles(List<SnapshotV0> list)
        {

            this.profiles = list.ToArray();
        }

        public SnapshotV0 this[int index]
        {
            get
            {
                if (profiles == null)
                    return null;
                if (index >= profiles.Length)
                    return null;

                return profiles[index];
            }
            set
            {
                profiles[index] = value;
            }
        }

        public int Count
        {
            get { return profiles == null ? 0 : profiles.Length; }
        }

        public void Add(Snapshot g)
        {
            if (this.profiles == null)
                this.profiles = new SnapshotV0[0];
            SnapshotV0[] alist = new SnapshotV0[this.profiles.Length + 1];
            for (int i = 0; i < this.profiles.Length; i++)
                alist[i] = profiles[i];

            alist[this.profiles.Length] = g.ToLastVersion();
            this.profiles = alist;
        }

        public void Clear()
        {
            this.profiles = new SnapshotV0[0];
        }
        #endregion Methods

        #region Inheritance

        public IEnumerator GetEnumerator()
        {
            for (int i = 0;
                this.profiles != null && i < this.profiles.Length;
                i++)
            {
                yield return this.profiles[i];
            }
        }

        #endregion Inheritance

        public static implicit operator Profiles(List<SnapshotV0> list)
        {
            return new Profiles(list);
        }
    }
}
