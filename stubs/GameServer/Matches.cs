// Stand-in of the game's own server (Config.ProfileServerUrl): online matches, replays, the players' snapshots the game uploaded, leaderboards and requests built from them.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class Store
    {
        sealed class Match
        {
            public int Id;
            public string Attacker;
            public string Defender;
            public bool Started;
            public string Session;
            public byte[] Replay;
        }

        sealed class Replay
        {
            public string Profile;
            public string Description;
            public byte[] Data;
        }

        sealed class SentRequest
        {
            public int Id;
            public string Sender;
            public JsonObject Data;
            public double Stamp;
        }

        readonly Dictionary<int, Match> m_Matches = new Dictionary<int, Match>();
        int m_LastMatch;
        // SnapshotV0 objects as the game wrote them (GameSessionSnapshot.Players[].Profile), the latest of each name last
        readonly List<JsonObject> m_Snapshots = new List<JsonObject>();
        readonly List<Replay> m_Replays = new List<Replay>();
        readonly List<SentRequest> m_Requests = new List<SentRequest>();

        // POST /Api/FindAMatch (name, diff) -> FindMatchReply: an opponent only among the snapshots the game uploaded
        public JsonObject FindAMatch(string name, string diff)
        {
            lock (m_Lock)
            {
                JsonObject reply = WithDiff(name, diff);
                JsonObject opponent = null;
                for (int i = m_Snapshots.Count - 1; i >= 0 && opponent == null; i--)
                {
                    if (Text(m_Snapshots[i]["Name"]) != name) opponent = m_Snapshots[i];
                }
                return Offer(reply, name, opponent);
            }
        }

        // POST /Api/Revenge (name, match_id, diff) -> FindMatchReply: the other side of that match, if its snapshot is held
        public JsonObject Revenge(string name, int matchId, string diff)
        {
            lock (m_Lock)
            {
                JsonObject reply = WithDiff(name, diff);
                Match old;
                string other = null;
                if (m_Matches.TryGetValue(matchId, out old)) other = old.Attacker == name ? old.Defender : old.Attacker;
                return Offer(reply, name, Snapshot(other));
            }
        }

        // POST /Api/StartMatch (name, match_id): false (404) for a match this server did not make
        public bool StartMatch(string name, int matchId)
        {
            lock (m_Lock)
            {
                Match m;
                if (!m_Matches.TryGetValue(matchId, out m) || m.Attacker != name) return false;
                m.Started = true;
                return true;
            }
        }

        // POST /Api/MatchResult (name, match_id, session JSON, diff, file replay.sqlite) -> FightResultReply
        public JsonObject MatchResult(string name, int matchId, string session, string diff, byte[] replay)
        {
            lock (m_Lock)
            {
                if (Get(name) == null) return Error("no name");
                Match m;
                if (!m_Matches.TryGetValue(matchId, out m))
                {
                    m = new Match { Id = matchId, Attacker = name };
                    m_Matches[matchId] = m;
                    m_LastMatch = Math.Max(m_LastMatch, matchId);
                }
                m.Session = session;
                m.Replay = replay;
                JsonObject snap = ParseObject(session);
                JsonArray players = snap == null ? null : snap["Players"] as JsonArray;
                if (players != null)
                {
                    foreach (JsonNode player in players)
                    {
                        JsonObject profile = player == null ? null : player["Profile"] as JsonObject;
                        string who = profile == null ? null : Text(profile["Name"]);
                        if (who == null) continue;
                        Keep(profile);
                        if (m.Defender == null && who != name) m.Defender = who;
                    }
                }
                return WithDiff(name, diff);
            }
        }

        // POST /Api/GetMatchResult (name, match_id) -> the replay bytes uploaded with the match result, null (404) when none
        public byte[] GetMatchResult(int matchId)
        {
            lock (m_Lock)
            {
                Match m;
                return m_Matches.TryGetValue(matchId, out m) ? m.Replay : null;
            }
        }

        // POST /Api/PostReplay (profile_name, description, file data_file)
        public JsonObject PostReplay(string profile, string description, byte[] data)
        {
            lock (m_Lock)
            {
                if (data == null) return Error("no data_file");
                m_Replays.Add(new Replay { Profile = profile, Description = description, Data = data });
                return new JsonObject();
            }
        }

        // POST /Api/GetProfileSnapshot (name, who) -> GetProfileSnapshotReply
        public JsonObject GetProfileSnapshot(string who)
        {
            lock (m_Lock)
            {
                JsonObject snap = Snapshot(who);
                if (snap == null) return new JsonObject { ["Error"] = "not found" };
                return new JsonObject { ["Snapshot"] = snap.DeepClone() };
            }
        }

        // POST /Api/Highscore (name, req = HighscoreRequest) -> HighscoreReply, from the snapshots held
        public JsonObject Highscore(string req)
        {
            lock (m_Lock)
            {
                JsonObject request = ParseObject(req) ?? new JsonObject();
                JsonArray facebookIds = request["FacebookIds"] as JsonArray;
                JsonArray playerIds = request["PlayersIds"] as JsonArray;
                string country = Text(request["Country"]);
                JsonArray players = new JsonArray();
                foreach (JsonObject snap in ByTrophies(Int(request["Limit"]), delegate(JsonObject s)
                {
                    return (facebookIds == null || Contains(facebookIds, Text(s["FBId"])))
                        && (playerIds == null || Contains(playerIds, Text(s["Name"])))
                        && (string.IsNullOrEmpty(country) || country == Text(s["CountryCode"]));
                }))
                {
                    players.Add(new JsonObject
                    {
                        ["Rank"] = players.Count + 1,
                        ["Name"] = Text(snap["NickName"]) ?? Text(snap["Name"]),
                        ["PhotoPath"] = Text(snap["Photo"]),
                        ["Trophies"] = Int(snap["Trophy"]),
                        ["League"] = Int(snap["League"]),
                        ["FacebookID"] = Text(snap["FBId"]),
                    });
                }
                return new JsonObject { ["Players"] = players };
            }
        }

        // POST /Api/GetLeauge (league, limit) -> LeaugeReply: the leaders held; no "leauge" (the league table is the game's)
        public JsonObject GetLeauge(int league, int limit)
        {
            lock (m_Lock)
            {
                JsonArray leaders = new JsonArray();
                foreach (JsonObject snap in ByTrophies(limit, delegate(JsonObject s) { return Int(s["League"]) == league; }))
                {
                    leaders.Add(new JsonObject
                    {
                        ["rank"] = leaders.Count + 1,
                        ["name"] = Text(snap["Name"]),
                        ["nickname"] = Text(snap["NickName"]),
                        ["trophies"] = Int(snap["Trophy"]),
                        ["numOfAttackWin"] = Int(snap["NumOfAttackWin"]),
                        ["numOfDefenceWin"] = Int(snap["NumOfDefenceWin"]),
                        ["numOfAttackLose"] = Int(snap["NumOfAttackLose"]),
                        ["numOfDefenceLose"] = Int(snap["NumOfDefenceLose"]),
                    });
                }
                return new JsonObject { ["leaders"] = leaders };
            }
        }

        // POST /Api/GetRequests (name) -> GetRequestsReply: the V0_Request actions other profiles synced naming this one
        public JsonObject GetRequests(string name)
        {
            lock (m_Lock)
            {
                JsonArray list = new JsonArray();
                foreach (SentRequest r in m_Requests)
                {
                    JsonArray to = r.Data["Profiles"] as JsonArray;
                    if (r.Sender == name || to == null || !Contains(to, name)) continue;
                    JsonNode payload = r.Data["Payload"] ?? r.Data["Gift"] ?? r.Data["Rent"];
                    JsonValue text = payload as JsonValue;
                    list.Add(new JsonObject
                    {
                        ["ID"] = r.Id,
                        ["Type"] = Int(r.Data["Type"]),
                        ["SenderClanID"] = ClanOf(r.Sender),
                        ["SenderName"] = r.Sender,
                        ["SenderNickname"] = m_Profiles[r.Sender].Nickname,
                        ["SenderFacebookID"] = Text(r.Data["MyFacebookID"]),
                        ["Payload"] = payload == null ? null : text != null ? Text(text) : payload.ToJsonString(),
                        ["CreateAt"] = DateTime.FromOADate(r.Stamp).ToString("o"),
                        ["ExpiresAt"] = Text(r.Data["ExpiresAt"]),
                    });
                }
                return new JsonObject { ["Requests"] = list };
            }
        }

        /// <summary>Keeps a V0_Request a profile synced, for GetRequests.</summary>
        void Requested(Profile p, JsonObject data, JsonNode stamp)
        {
            m_Requests.Add(new SentRequest { Id = m_Requests.Count + 1, Sender = p.Name, Data = data, Stamp = Number(stamp) });
        }

        /// <summary>The reply of a request that carries the profile's diff, holding the diff to apply.</summary>
        JsonObject WithDiff(string name, string diff)
        {
            JsonObject reply = new JsonObject();
            JsonObject answer = TakeDiff(name, diff);
            if (answer != null) reply["diff"] = answer;
            return reply;
        }

        /// <summary>A new match against the snapshot given, or the error the game knows when there is none.</summary>
        JsonObject Offer(JsonObject reply, string name, JsonObject opponent)
        {
            if (Get(name) == null) return Error("no name");
            if (opponent == null)
            {
                reply["error"] = "No match found.";
                return reply;
            }
            Match m = new Match { Id = ++m_LastMatch, Attacker = name, Defender = Text(opponent["Name"]) };
            m_Matches[m.Id] = m;
            reply["oponent"] = opponent.DeepClone();
            reply["match"] = m.Id;
            return reply;
        }

        void Keep(JsonObject snapshot)
        {
            JsonObject old = Snapshot(Text(snapshot["Name"]));
            if (old != null) m_Snapshots.Remove(old);
            m_Snapshots.Add((JsonObject)snapshot.DeepClone());
        }

        JsonObject Snapshot(string name)
        {
            if (name == null) return null;
            for (int i = 0; i < m_Snapshots.Count; i++)
            {
                if (Text(m_Snapshots[i]["Name"]) == name) return m_Snapshots[i];
            }
            return null;
        }

        List<JsonObject> ByTrophies(int limit, Predicate<JsonObject> match)
        {
            List<JsonObject> list = m_Snapshots.FindAll(match);
            list.Sort(delegate(JsonObject a, JsonObject b) { return Number(b["Trophy"]).CompareTo(Number(a["Trophy"])); });
            if (limit > 0 && list.Count > limit) list.RemoveRange(limit, list.Count - limit);
            return list;
        }

        static bool Contains(JsonArray array, string text)
        {
            if (text == null) return false;
            foreach (JsonNode node in array)
            {
                if (Text(node) == text) return true;
            }
            return false;
        }
    }
}
