// Stand-in of the game's own server (Config.ProfileServerUrl): the profiles' action streams kept from the diffs the game syncs, sessions, push tokens, crash logs.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    /// <summary>
    /// Everything the game sent, in memory, and the replies built from it (field names as in the reply classes nested
    /// in LorleMex.Wizard). A profile's stream is the list of Wizard.Diff.Action the game synced (ids 1, 2, ...); each
    /// request that brings new actions appends a V0_SetRevision, the server revision the client takes up.
    /// </summary>
    public sealed partial class Store
    {
        sealed class Profile
        {
            public string Name;
            public readonly List<JsonObject> Actions = new List<JsonObject>();
            public int Revision;
            public string Sid = Guid.NewGuid().ToString("N");
            public string Nickname;
            public string MarketCols;
            public readonly List<string> Tokens = new List<string>();
            // V0_Request actions the profile synced: the RequestID its own profile gave the last one
            public int Requests;
        }

        sealed class Crash
        {
            public string Device;
            public string Data;
            public DateTime Time;
        }

        readonly object m_Lock = new object();
        readonly Dictionary<string, Profile> m_Profiles = new Dictionary<string, Profile>(StringComparer.Ordinal);
        readonly List<Crash> m_Crashes = new List<Crash>();

        /// <summary>The actions held for a profile (copies), empty when it is unknown.</summary>
        public JsonArray Actions(string name)
        {
            lock (m_Lock)
            {
                JsonArray list = new JsonArray();
                Profile p;
                if (m_Profiles.TryGetValue(name, out p))
                {
                    foreach (JsonObject a in p.Actions) list.Add(a.DeepClone());
                }
                return list;
            }
        }

        /// <summary>The revision of the last V0_SetRevision the server gave the profile (0: none).</summary>
        public int Revision(string name)
        {
            lock (m_Lock)
            {
                Profile p;
                return m_Profiles.TryGetValue(name, out p) ? p.Revision : 0;
            }
        }

        // POST /Api/Sync (name, diff, MarketCols) -> SyncReply
        public JsonObject Sync(string name, string diff, string marketCols)
        {
            lock (m_Lock)
            {
                Profile p = Get(name);
                if (p == null) return Error("no name");
                JsonObject sent = ParseObject(diff);
                if (sent == null) return Error("no diff");
                if (marketCols != null) p.MarketCols = marketCols;
                bool reload;
                JsonObject answer = Take(p, sent, out reload);
                return new JsonObject
                {
                    ["sid"] = p.Sid,
                    ["reload"] = reload,
                    ["close"] = false,
                    ["diff"] = answer,
                };
            }
        }

        // POST /Api/Hartbeat (name, sid, time) -> HartbeatReply
        public JsonObject Hartbeat(string name, string sid)
        {
            lock (m_Lock)
            {
                Profile p = Get(name);
                if (p == null) return Error("no name");
                return new JsonObject { ["sid"] = p.Sid, ["close"] = false };
            }
        }

        // POST /Api/SubmitToken (name, deviceToken, platform) -> RequestTokenReply
        public JsonObject SubmitToken(string name, string deviceToken, string platform)
        {
            lock (m_Lock)
            {
                Profile p = Get(name);
                if (p == null || string.IsNullOrEmpty(deviceToken)) return Error("no name or token");
                string token = platform + ":" + deviceToken;
                if (!p.Tokens.Contains(token)) p.Tokens.Add(token);
                return new JsonObject();
            }
        }

        // POST /Api/IsNickNameAvailable (nickname) -> IsNickNameAvailableReply: free unless a profile synced it; an empty one is not
        public JsonObject IsNickNameAvailable(string nickname)
        {
            lock (m_Lock)
            {
                if (string.IsNullOrEmpty(nickname)) return new JsonObject { ["available"] = false, ["message"] = "no nickname" };
                bool available = true;
                foreach (Profile p in m_Profiles.Values)
                {
                    if (string.Equals(p.Nickname, nickname, StringComparison.OrdinalIgnoreCase)) available = false;
                }
                return new JsonObject
                {
                    ["available"] = available,
                    ["message"] = available ? nickname + " is available" : nickname + " is already taken",
                };
            }
        }

        // POST /Api/CrashReport (name = device, data = base64 log) -> CrashLogReply
        public JsonObject CrashReport(string device, string data)
        {
            lock (m_Lock)
            {
                m_Crashes.Add(new Crash { Device = device, Data = data, Time = DateTime.UtcNow });
                return new JsonObject();
            }
        }

        /// <summary>
        /// Takes the actions of a diff the game sent (Wizard.LastDiff: the records after its server revision) and
        /// answers the diff it must apply, as Wizard.ApplyDiff(diff, false) does on a server: when the revisions
        /// agree, the new actions are kept, the server's own waiting for the profile follow (Deliver), then a
        /// V0_SetRevision, and the answer is every action after the client's revision (its own echoed, which
        /// Wizard.ApplyDiff(diff, true) matches and drops, then the server's); when they differ nothing is kept and
        /// the answer is the server's stream (reload).
        /// </summary>
        JsonObject Take(Profile p, JsonObject diff, out bool reload)
        {
            int revision = Int(diff["revision"]);
            reload = revision != p.Revision;
            if (reload)
            {
                bool mark = revision > 0 && revision < p.Revision && Text(p.Actions[revision - 1]["type"]) == "V0_SetRevision";
                return DiffFrom(p, mark ? revision : 0);
            }

            int taken = 0;
            JsonArray actions = diff["actions"] as JsonArray;
            if (actions != null)
            {
                foreach (JsonNode node in actions)
                {
                    JsonObject action = node as JsonObject;
                    if (action == null) continue;
                    int id = Int(action["id"]);
                    if (id <= p.Actions.Count) continue;
                    if (id != p.Actions.Count + 1) break;
                    p.Actions.Add((JsonObject)action.DeepClone());
                    Noticed(p, action);
                    taken++;
                }
            }
            taken += Deliver(p);
            if (taken > 0)
            {
                int id = p.Actions.Count + 1;
                p.Actions.Add(new JsonObject
                {
                    ["id"] = id,
                    ["type"] = "V0_SetRevision",
                    ["data"] = "{\"Revision\":" + id + "}",
                    ["version"] = 1,
                    ["stamp"] = DateTime.UtcNow.ToOADate(),
                });
                p.Revision = id;
            }
            return DiffFrom(p, revision);
        }

        /// <summary>A Wizard.Diff of the profile's actions after a revision.</summary>
        static JsonObject DiffFrom(Profile p, int revision)
        {
            JsonArray actions = new JsonArray();
            for (int i = revision; i < p.Actions.Count; i++) actions.Add(p.Actions[i].DeepClone());
            return new JsonObject { ["name"] = p.Name, ["actions"] = actions, ["revision"] = revision };
        }

        /// <summary>
        /// What other replies read from a profile's actions: its nickname, the requests it sent and what it did with
        /// others' requests, its snapshot.
        /// </summary>
        void Noticed(Profile p, JsonObject action)
        {
            string type = Text(action["type"]);
            JsonObject data = ParseObject(Text(action["data"]));
            if (data == null) return;
            switch (type)
            {
                case "V0_Initialize":
                case "V0_ChangeNickName":
                    if (Text(data["Nickname"]) != null) p.Nickname = Text(data["Nickname"]);
                    break;
                case "V0_EventResult": Played(p, data); break;
                case "V0_Request": Requested(p, data, action["stamp"]); break;
                case "V0_RequestAccepted": Answered(p, Int(data["RequestID"]), Flag(data["Accepted"])); break;
                case "V0_RequestCancel": Canceled(p, Int(data["RequestID"])); break;
                case "V0_ClaimGift":
                case "V0_ClaimRequest": Claimed(p, Int(data["RequestID"])); break;
            }
        }

        /// <summary>
        /// An action of the server's own for a profile (as the admin's profile editor gives one, e.g. a V0_ClanReward):
        /// it joins the profile's stream at its next sync, before the V0_SetRevision.
        /// </summary>
        public void Give(string name, string type, string data)
        {
            lock (m_Lock)
            {
                Queue(name, type, 1, ParseObject(data));
            }
        }

        /// <summary>The profile named (made on its first request), or null for no name.</summary>
        Profile Get(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Profile p;
            if (!m_Profiles.TryGetValue(name, out p))
            {
                p = new Profile { Name = name };
                m_Profiles[name] = p;
            }
            return p;
        }

        /// <summary>Takes the diff a request carries (FindAMatch, Revenge, MatchResult); null when it has none.</summary>
        JsonObject TakeDiff(string name, string diff)
        {
            Profile p = Get(name);
            JsonObject sent = ParseObject(diff);
            if (p == null || sent == null) return null;
            bool reload;
            return Take(p, sent, out reload);
        }

        public static JsonObject Error(string text)
        {
            return new JsonObject { ["error"] = text };
        }

        static JsonObject ParseObject(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                return JsonNode.Parse(json) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static string Text(JsonNode node)
        {
            JsonValue value = node as JsonValue;
            string text;
            return value != null && value.TryGetValue(out text) ? text : null;
        }

        static int Int(JsonNode node)
        {
            return (int)Number(node);
        }

        static double Number(JsonNode node)
        {
            JsonValue value = node as JsonValue;
            if (value == null) return 0;
            double number;
            if (value.TryGetValue(out number)) return number;
            int whole;
            return value.TryGetValue(out whole) ? whole : 0;
        }
    }
}
