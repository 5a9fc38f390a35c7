/*
 * Declares the serializable driver base, whose protobuf subtype tag 1 maps to DriverItemV0. Also
 * declares a small driver snapshot that builds an icon path from its key and level.
 */
using System;
using ProtoBuf;
using System.Text.RegularExpressions;

namespace LorleMex
{
    [ProtoContract, ProtoInclude(1, typeof(DriverItemV0))]
    public abstract class DriverItem : MarketItem
    {
        public abstract DriverItemV0 ToLastVersion();
        public abstract DriverItemV0 ToV0();
    }

    public class DriverSnapshot
    {
        public int Index;
        public string Key;
        public int Level;
        public double CPI;

        public string GetCategory()
        {
            // Strips every underscore followed by one digit, so a key like racer_3 gives racer.
            // GetIcon then builds Drivers/Icons/racer/racer_2 for level 2.
            return Regex.Replace(this.Key, @"_[0-9]", String.Empty);
        }

        public string GetIcon()
        {
            string category = GetCategory();
            return "Drivers/Icons/" + category + "/" + category + "_" + this.Level;
        }
    }
}
