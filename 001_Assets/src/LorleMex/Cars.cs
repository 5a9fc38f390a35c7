/*
 * Keeps a garage's cars as a list of the base Car type, the field protobuf-net serializes, and
 * hands them out as CarV0 through ToLastVersion or ToV0. Add gives each new car the next number
 * from LastCarId. LastCarId has no ProtoMember tag, so it is not part of the serialized data.
 * Lookups are linear scans, and Remove, IndexOf and Contains use the list's default equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace LorleMex
{
    [ProtoContract]
    public class Cars : IEnumerable
    {
        public int LastCarId = 0;

        [ProtoMember(1)]
        public List<Car> cars;
        public Cars()
        {
            this.cars = new List<Car>();
        }
        /// <summary>
        /// Stores the caller's list itself, not a copy, so changes through either are seen by both.
        /// </summary>
        public Cars(List<Car> list)
        {
            this.cars = list;
        }
        public Cars(List<CarV0> list)
        {
            this.cars = new List<Car>();
            for(int i=0; i < list.Count;i++)
            {
                this.cars.Add(list[i]);
            }
        }
        public CarV0 this[int index]
        {
            get { return cars[index].ToLastVersion(); }
            set { cars[index] = value; }
        }
        public int Count
        {
            get
            {
                return cars.Count;
            }
        }
        /// <summary>
        /// Sets the car's CarId before adding it, so a car added to two collections is renumbered
        /// by the second one.
        /// </summary>
        public void Add(Car g)
        {
            this.LastCarId++;
            g.ToV0().CarId = this.LastCarId;
            this.cars.Add(g);
        }

        public CarV0 GetById(int carId)
        {
            for(int i=0; i < cars.Count; i++)
            {
                if(cars[i].ToV0().CarId == carId)
                {
                    return cars[i].ToV0();
                }
            }
            return null;
        }

        public void Remove(CarV0 item)
        {
            cars.Remove(item);
        }
        public void RemoveAt(int i)
        {
            cars.RemoveAt(i);
        }
        public void Clear()
        {
            cars.Clear();
        }
        /// <summary>
        /// Yields the stored Car objects without conversion. Count is read again on each step, so
        /// removing items during enumeration shortens the walk instead of throwing.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            int i = 0;

            while (i < cars.Count)
            {
                yield return cars[i];
                i++;
            }
        }
        public List<CarV0> ToList()
        {
            List<CarV0> c = new List<CarV0>();
            for (int i = 0; i < cars.Count; i++)
            {
                c.Add(cars[i].ToLastVersion());
            }
            return c;
        }

        public CarV0[] ToArray()
        {
            CarV0[] d = new CarV0[cars.Count];
            for (int i=0; i < cars.Count; i++)
            {
                d[i] = cars[i].ToLastVersion();
            }
            return d;
        }

        public int IndexOf(CarV0 item)
        {
            return cars.IndexOf(item);
        }

        public bool Contains(CarV0 item)
        {
            return cars.Contains(item);
        }

        /// <summary>
        /// Removes only the first car whose Key matches; a key with no match changes nothing.
        /// </summary>
        public void RemoveByKey(string key)
        {
            for (int i=0; i < cars.Count; i++)
            {
                CarV0 c1 = cars[i].ToLastVersion();
                if(c1.Key == key)
                {
                    cars.RemoveAt(i);
                    break;
                }
            }
        }

        public static implicit operator Cars(List<Car> list)
        {
            return new Cars(list);
        }

        public static implicit operator Cars(List<CarV0> list)
        {
            return new Cars(list);
        }

        /// <summary>
        /// Returns null when no car has the key; otherwise the match is cast directly to CarV0.
        /// </summary>
        public CarV0 FirstOrDefault(string key)
        {
            var his = cars.FirstOrDefault(x => x.ToV0().Key == key);
            if (his == null)
            {
                return null;
            }

            return (CarV0)his;
        }
    }
}
