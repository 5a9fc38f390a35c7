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
            // the RequestID the sender's profile gave it
            public int LocalId;
            // Wizard.RequestState: 0 submitted, 1 accepted, 2 rejected, 3 canceled; by whom
            public int State;
            public string Actor;
            // claimed (V0_ClaimGift, V0_ClaimRequest)
            public bool Used;
        }

        readonly Dictionary<int, Match> m_Matches = new Dictionary<int, Match>();
        int m_LastMatch;
        // SnapshotV0 objects as the game wrote them (GameSessionSnapshot.Players[].Profile), the latest of each name last
        readonly List<JsonObject> m_Snapshots = new List<JsonObject>();
        readonly List<Replay> m_Replays = new List<Replay>();
        readonly List<SentRequest> m_Requests = new List<SentRequest>();
        // actions of the server's (fees, match results) waiting for their profile's next request
        readonly Dictionary<string, List<JsonObject>> m_Pending = new Dictionary<string, List<JsonObject>>();

        // POST /Api/FindAMatch (name, diff) -> FindMatchReply: an opponent only among the snapshots the game uploaded;
        // the match's fee (V0_FindMatchFee) comes back in the reply's diff
        public JsonObject FindAMatch(string name, string diff)
        {
            lock (m_Lock)
            {
                if (Get(name) == null) return Error("no name");
                JsonObject opponent = null;
                for (int i = m_Snapshots.Count - 1; i >= 0 && opponent == null; i--)
                {
                    if (Text(m_Snapshots[i]["Name"]) != name) opponent = m_Snapshots[i];
                }
                Match m = Offer(name, opponent);
                if (m != null) Queue(name, "V0_FindMatchFee", 1, new JsonObject { ["MatchID"] = m.Id });
                return Offered(WithDiff(name, diff), m, opponent);
            }
        }

        // POST /Api/Revenge (name, match_id, diff) -> FindMatchReply: the other side of that match, if its snapshot is held;
        // the revenge's fee (V0_RevengeFee, which marks the old match revenged) comes back in the reply's diff
        public JsonObject Revenge(string name, int matchId, string diff)
        {
            lock (m_Lock)
            {
                if (Get(name) == null) return Error("no name");
                Match old;
                string other = null;
                if (m_Matches.TryGetValue(matchId, out old)) other = old.Attacker == name ? old.Defender : old.Attacker;
                JsonObject opponent = Snapshot(other);
                Match m = Offer(name, opponent);
                if (m != null) Queue(name, "V0_RevengeFee", 1, new JsonObject { ["MatchID"] = m.Id, ["ForMatchID"] = matchId });
                return Offered(WithDiff(name, diff), m, opponent);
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
                bool first = m.Session == null;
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
                if (first && snap != null)
                {
                    // the attack's result for the attacker now, the defence's for the defender with its next request
                    Queue(name, "V0_OnlineAttackResult", 2, Result(m, snap));
                    if (m.Defender != null) Queue(m.Defender, "V0_OnlineDefenceResult", 1, Result(m, snap));
                }
                return WithDiff(name, diff);
            }
        }

        // GET /Api/Hosts?name= -> AllMasterServerData: this server stands for the one master server the game's hosts
        // register with; a host is kept by the engine's MasterServer in the process that made it, so no game of
        // another player is listed here
        public JsonObject Hosts(string url)
        {
            Uri me = new Uri(url);
            JsonObject master = new JsonObject { ["name"] = "game server stand-in", ["address"] = me.Host, ["port"] = me.Port };
            return new JsonObject { ["masterservers"] = new JsonArray(new JsonObject { ["masterserver"] = master, ["games"] = new JsonArray() }) };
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

        // POST /Api/GetLeauge (league, limit) -> LeaugeReply: the league (GameRules) and the leaders held in it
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
                return new JsonObject { ["leauge"] = League(league), ["leaders"] = leaders };
            }
        }

        // POST /Api/GetRequests (name) -> GetRequestsReply: the friends' requests (V0_Request, types Invite..BattleLog) other
        // profiles synced naming this one, and this one's own requests a friend answered
        public JsonObject GetRequests(string name)
        {
            lock (m_Lock)
            {
                JsonArray list = new JsonArray();
                foreach (SentRequest r in m_Requests)
                {
                    JsonArray to = r.Data["Profiles"] as JsonArray;
                    if (Int(r.Data["Type"]) > (int)RequestType.BattleLog) continue;
                    bool mine = r.Sender == name && r.State == (int)RequestState.Accepted;
                    if (!mine && (r.Sender == name || to == null || !Contains(to, name))) continue;
                    JsonNode payload = r.Data["Payload"] ?? r.Data["Gift"] ?? r.Data["Rent"];
                    JsonValue text = payload as JsonValue;
                    list.Add(new JsonObject
                    {
                        ["ID"] = r.Id,
                        ["Type"] = Int(r.Data["Type"]),
                        ["RequestID"] = r.LocalId,
                        ["Accepted"] = r.State == (int)RequestState.Accepted,
                        ["Declined"] = r.State == (int)RequestState.Rejected,
                        ["Used"] = r.Used,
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



        /// <summary>The reply of a request that carries the profile's diff, holding the diff to apply.</summary>
        JsonObject WithDiff(string name, string diff)
        {
            JsonObject reply = new JsonObject();
            JsonObject answer = TakeDiff(name, diff);
            if (answer != null) reply["diff"] = answer;
            return reply;
        }

        /// <summary>A new match against the snapshot given; null when there is none.</summary>
        Match Offer(string name, JsonObject opponent)
        {
            if (opponent == null) return null;
            Match m = new Match { Id = ++m_LastMatch, Attacker = name, Defender = Text(opponent["Name"]) };
            m_Matches[m.Id] = m;
            return m;
        }

        /// <summary>The reply offering the match, or the error the game knows when there is none.</summary>
        static JsonObject Offered(JsonObject reply, Match m, JsonObject opponent)
        {
            if (m == null)
            {
                reply["error"] = "No match found.";
                return reply;
            }
            reply["oponent"] = opponent.DeepClone();
            reply["match"] = m.Id;
            return reply;
        }

        /// <summary>The data of V0_OnlineAttackResult / V0_OnlineDefenceResult: the session the attacker uploaded.</summary>
        static JsonObject Result(Match m, JsonObject session)
        {
            return new JsonObject { ["MatchId"] = m.Id, ["Time"] = session["Date"] == null ? null : session["Date"].DeepClone(), ["Session"] = session.DeepClone() };
        }

        /// <summary>Adds an action of the server's to a known profile's stream, with the next request that brings its diff.</summary>
        void Queue(string name, string type, int version, JsonObject data)
        {
            if (!m_Profiles.ContainsKey(name)) return;
            List<JsonObject> list;
            if (!m_Pending.TryGetValue(name, out list))
            {
                list = new List<JsonObject>();
                m_Pending[name] = list;
            }
            list.Add(new JsonObject
            {
                ["type"] = type,
                ["data"] = data.ToJsonString(),
                ["version"] = version,
                ["stamp"] = DateTime.UtcNow.ToOADate(),
            });
        }

        /// <summary>Appends the server's queued actions to the profile's stream (see Take); their count.</summary>
        int Deliver(Profile p)
        {
            List<JsonObject> list;
            if (!m_Pending.TryGetValue(p.Name, out list)) return 0;
            m_Pending.Remove(p.Name);
            foreach (JsonObject action in list)
            {
                action["id"] = p.Actions.Count + 1;
                p.Actions.Add(action);
            }
            return list.Count;
        }

        /// <summary>A V0_EventResult a profile synced (practice, death match): its session holds the player's own snapshot.</summary>
        void Played(Profile p, JsonObject data)
        {
            JsonObject session = data["Session"] as JsonObject;
            JsonArray players = session == null ? null : session["Players"] as JsonArray;
            if (players == null) return;
            foreach (JsonNode player in players)
            {
                JsonObject profile = player == null ? null : player["Profile"] as JsonObject;
                if (profile != null && Text(profile["Name"]) == p.Name) Keep(profile);
            }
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

        /// <summary>GameRules.Leauge of an id, as the game reads it.</summary>
        static JsonObject League(int league)
        {
            LorleMex.GameRules.Leauge l = LorleMex.GameRules.GetLeagueByID(league);
            return new JsonObject
            {
                ["Name"] = l.Name,
                ["Icon"] = l.Icon,
                ["IconBorder"] = l.IconBorder,
                ["Min"] = l.Min,
                ["Max"] = l.Max,
                ["NextName"] = l.NextName,
                ["NextRange"] = l.NextRange,
                ["NextIcon"] = l.NextIcon,
                ["BonusMoney"] = l.BonusMoney,
            };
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
