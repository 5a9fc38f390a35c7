// Stand-in of the game's own server (Config.ProfileServerUrl): number plates, sold and bought back by the game's rules (LorleMex.GameRules), and who holds each.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using LorleMex;

namespace GameServerStandIn
{
    public sealed partial class Store
    {
        // number -> the profile that bought it
        readonly Dictionary<string, string> m_Plates = new Dictionary<string, string>(StringComparer.Ordinal);

        // POST /Api/SuggestANumbers (name, number) -> SuggestedReply: the number asked for, when it is a plate and free
        public JsonObject SuggestANumbers(string number)
        {
            lock (m_Lock)
            {
                JsonArray numbers = new JsonArray();
                JsonObject reply = new JsonObject { ["numbers"] = numbers };
                if (number == null || !GameRules.IsNumberPlateValid(number)) return reply;
                if (m_Plates.ContainsKey(number)) reply["reserv_reason"] = number + " is taken";
                else numbers.Add(Plate(number, false));
                return reply;
            }
        }

        // POST /Api/UniqueNumbers (name) -> UniqueNumbersReply: the plates the profiles hold, one holder each
        public JsonObject UniqueNumbers()
        {
            lock (m_Lock)
            {
                JsonArray numbers = new JsonArray();
                foreach (string number in m_Plates.Keys) numbers.Add(Plate(number, true));
                return new JsonObject { ["numbers"] = numbers };
            }
        }

        // POST /Api/BuyNumber (name, number, diff) -> BuyNumberPlateReply: a free plate is sold for its price in cash
        // (V0_BuyNumberPlate in the reply's diff) to a profile the sale's own rule (V0_BuyNumberPlate.Validate) lets buy it
        public JsonObject BuyNumber(string name, string number, string diff)
        {
            lock (m_Lock)
            {
                Profile p = Get(name);
                if (p == null) return Error("no name");
                if (number == null || !GameRules.IsNumberPlateValid(number)) return Error("not a number plate: " + number);
                if (m_Plates.ContainsKey(number)) return Error(number + " is taken");
                V0_BuyNumberPlate buy = new V0_BuyNumberPlate { Number = number, Money = GameRules.NumberPlatePrice(number, true), Gems = 0 };
                if (!buy.Validate(Replayed(p, diff))) return Error("not enough cash for " + number);
                m_Plates[number] = name;
                Queue(name, "V0_BuyNumberPlate", 1, new JsonObject { ["Number"] = number, ["Money"] = buy.Money, ["Gems"] = 0 });
                JsonObject reply = WithDiff(name, diff);
                reply["number"] = number;
                return reply;
            }
        }

        // POST /Api/SellNumber (name, number, diff) -> SellNumberPlateReply: a plate the profile holds is bought back at
        // the rule's sale price (V0_SellNumberPlate in the reply's diff)
        public JsonObject SellNumber(string name, string number, string diff)
        {
            lock (m_Lock)
            {
                if (Get(name) == null) return Error("no name");
                string owner;
                if (number == null || !m_Plates.TryGetValue(number, out owner) || owner != name) return Error("not your number plate: " + number);
                m_Plates.Remove(number);
                Queue(name, "V0_SellNumberPlate", 1, new JsonObject { ["Number"] = number, ["Price"] = GameRules.NumberPlatePrice(number, false) });
                JsonObject reply = WithDiff(name, diff);
                reply["number"] = number;
                return reply;
            }
        }

        /// <summary>
        /// The profile as the game's own actions build it (as Wizard.Statment replays a stream): the actions held, then the
        /// new ones the request's diff carries.
        /// </summary>
        static ProfileV0 Replayed(Profile p, string diff)
        {
            List<JsonObject> stream = new List<JsonObject>(p.Actions);
            JsonObject sent = ParseObject(diff);
            if (sent != null && Int(sent["revision"]) == p.Revision && sent["actions"] is JsonArray actions)
            {
                foreach (JsonNode a in actions) if (Int(a["id"]) == stream.Count + 1) stream.Add((JsonObject)a);
            }
            ProfileV0 profile = new ProfileV0();
            foreach (JsonObject a in stream)
            {
                ActionV0 act = typeof(ProfileV0).Assembly.CreateInstance("LorleMex." + Text(a["type"])) as ActionV0;
                act.Initialize(new ActionStream.Action { ID = Int(a["id"]), Revision = Int(a["version"]), Class = Text(a["type"]), Payload = Text(a["data"]), Stamp = Number(a["stamp"]) });
                if (act.Validate(profile)) act.Apply(ref profile);
            }
            return profile;
        }

        /// <summary>A Wizard.NumberPlate: the number and its price in cash.</summary>
        static JsonObject Plate(string number, bool unique)
        {
            return new JsonObject { ["number"] = number, ["money"] = (int)GameRules.NumberPlatePrice(number, true), ["gems"] = 0, ["unique"] = unique };
        }
    }
}
