/*
 * Keeps a garage's drivers as a list of the base DriverItem type, the field protobuf-net
 * serializes, and hands them out as DriverItemV0 through ToLastVersion or ToV0. Add gives each new
 * driver the next number from LastDriverId. LastDriverId has no ProtoMember tag, so it is not part
 * of the serialized data. It otherwise follows the same pattern as Cars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace LorleMex
{
    [ProtoContract]
    public class Drivers : IEnumerable
    {
        public int LastDriverId = 0;

        [ProtoMember(1)]
        public List<DriverItem> drivers;
        public Drivers()
        {
            this.drivers = new List<DriverItem>();
        }
        /// <summary>
        /// Keeps a reference to the caller's list instead of copying it.
        /// </summary>
        public Drivers(List<DriverItem> list)
        {
            this.drivers = list;
        }
        public Drivers(List<DriverItemV0> list)
        {
            this.drivers = new List<DriverItem>();
            for (int i = 0; i < list.Count; i++)
            {
                this.drivers.Add(list[i]);
            }
        }
        public DriverItemV0 this[int index]
        {
            get { return drivers[index].ToLastVersion(); }
            set { drivers[index] = value; }
        }
        public int Count
        {
            get
            {
                return drivers.Count;
            }
        }
        /// <summary>
        /// Writes the new DriverId into the driver before storing it, so GetById can find the
        /// driver afterwards.
        /// </summary>
        public void Add(DriverItem g)
        {
            this.LastDriverId++;
            g.ToV0().DriverId = this.LastDriverId;
            this.drivers.Add(g);
        }

        /// <summary>
        /// Linear search on DriverId; returns null when no driver has that id.
        /// </summary>
        public DriverItemV0 GetById(int driverId)
        {
            for (int i = 0; i < drivers.Count; i++)
            {
                if (drivers[i].ToV0().DriverId == driverId)
                {
                    return drivers[i].ToV0();
                }
            }
            return null;
        }

        public void Remove(DriverItemV0 item)
        {
            drivers.Remove(item);
        }
        public void RemoveAt(int i)
        {
            drivers.RemoveAt(i);
        }
        public void Clear()
        {
            drivers.Clear();
        }
        /// <summary>
        /// Yields the stored DriverItem objects without conversion, re-reading Count on each step.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            int i = 0;

            while (i < drivers.Count)
            {
                yield return drivers[i];
                i++;
            }
        }
        public List<DriverItemV0> ToList()
        {
            List<DriverItemV0> c = new List<DriverItemV0>();
            for (int i = 0; i < drivers.Count; i++)
            {
                c.Add(drivers[i].ToLastVersion());
            }
            return c;
        }

        public DriverItemV0[] ToArray()
        {
            DriverItemV0[] d = new DriverItemV0[drivers.Count];
            for (int i = 0; i < drivers.Count; i++)
            {
                d[i] = drivers[i].ToLastVersion();
            }
            return d;
        }

        public int IndexOf(DriverItemV0 item)
        {
            return drivers.IndexOf(item);
        }

        public bool Contains(DriverItemV0 item)
        {
            return drivers.Contains(item);
        }

        public static implicit operator Drivers(List<DriverItem> list)
        {
            return new Drivers(list);
        }

        public static implicit operator Drivers(List<DriverItemV0> list)
        {
            return new Drivers(list);
        }

        /// <summary>
        /// First driver in list order whose category matches and whose level is at least the one
        /// asked for. Example: with level 2 asked for, a driver at level 3 qualifies and one at
        /// level 1 does not. Returns null when none qualifies.
        /// </summary>
        public DriverItemV0 FirstOrDefault(string category, int level)
        {
            var his = drivers.FirstOrDefault(x => x.ToV0().category == category && x.ToV0().level >= level);
            if(his == null)
            {
                return null;
            }

            return (DriverItemV0)his;
        }

        /// <summary>
        /// Matches on category alone, ignoring level.
        /// </summary>
        public DriverItemV0 FirstOrDefault(string category)
        {
            var his = drivers.FirstOrDefault(x => x.ToV0().category == category);
            if (his == null)
            {
                return null;
            }

            return (DriverItemV0)his;
        }
    }
}
