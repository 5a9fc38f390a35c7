// Stand-in of the game's own server (Config.ProfileServerUrl): clans the game created and their members, chat messages and support posts the game sent.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class Store
    {
        // the members a clan takes: the game shows "members/50" (ClanMembersGui)
        const int MaxMembers = 50;

        sealed class Clan
        {
            public int Id;
            public string Name;
            public string Symbol;
            public string Description;
            public string Type;
            public int Trophy;
            public string Leader;
            public readonly List<string> Members = new List<string>();
            public readonly List<string> Invited = new List<string>();
        }

        sealed class Message
        {
            public int Id;
            public string Name;
            public string Text;
            public int ClanId;
            public JsonArray Friends;
            // a request (V0_Request) to the players named or to the clan
            public JsonArray To;
            public SentRequest Request;
            public DateTime Time;
        }

        sealed class Post
        {
            public int Id;
            public string Name;
            public string Text;
            public DateTime Time;
        }

        readonly List<Clan> m_Clans = new List<Clan>();
        int m_LastClan;
        readonly List<Message> m_Messages = new List<Message>();
        readonly List<Post> m_Posts = new List<Post>();

        // POST /Api/CreateClan (name, clan_name, symbol, description, type, trophy) -> CreateClanReply
        public JsonObject CreateClan(string name, string clanName, string symbol, string description, string type, int trophy)
        {
            lock (m_Lock)
            {
                if (Get(name) == null) return Error("no name");
                if (string.IsNullOrEmpty(clanName) || !LorleMex.GameRules.IsClanNameValid(clanName)) return Error("a clan name is 3 to 20 letters or digits");
                if (m_Clans.Exists(c => string.Equals(c.Name, clanName, StringComparison.OrdinalIgnoreCase))) return Error("the clan name " + clanName + " is taken");
                if (ClanOf(name) > 0) return Error("you are already in a clan");
                Clan clan = new Clan { Id = ++m_LastClan, Name = clanName, Symbol = symbol, Description = description, Type = type, Trophy = trophy, Leader = name };
                clan.Members.Add(name);
                m_Clans.Add(clan);
                return new JsonObject { ["message"] = "clan " + clanName + " created" };
            }
        }

        // POST /Api/JoinClan (name, clan_id) -> JoinClanReply
        public JsonObject JoinClan(string name, int clanId)
        {
            lock (m_Lock)
            {
                Clan clan = FindClan(clanId);
                if (Get(name) == null) return Error("no name");
                if (clan == null) return Error("clan not found");
                if (ClanOf(name) > 0) return Error("you are already in a clan");
                if (clan.Members.Count >= MaxMembers) return Error("the clan is full");
                // GameRules.CLANTYPES: anyone can join, invitation only, closed
                if (clan.Type == "1" && !clan.Invited.Contains(name)) return Error("this clan takes invited players only");
                if (clan.Type == "2") return Error("this clan is closed");
                clan.Members.Add(name);
                clan.Invited.Remove(name);
                return new JsonObject { ["message"] = "joined " + clan.Name };
            }
        }

        // POST /Api/LeaveClan (name, clan_id) -> LeaveClanReply; a clan nobody is left in is gone
        public JsonObject LeaveClan(string name, int clanId)
        {
            lock (m_Lock)
            {
                Clan clan = FindClan(clanId);
                if (clan == null || !clan.Members.Remove(name)) return Error("not a member of this clan");
                if (clan.Members.Count == 0) m_Clans.Remove(clan);
                return new JsonObject { ["message"] = "left " + clan.Name };
            }
        }

        // POST /Api/ViewClan (name, clan_id) -> ViewClanReply
        public JsonObject ViewClan(int clanId)
        {
            lock (m_Lock)
            {
                Clan clan = FindClan(clanId);
                if (clan == null) return Error("clan not found");
                JsonArray members = new JsonArray();
                foreach (string member in clan.Members)
                {
                    JsonObject snap = Snapshot(member);
                    members.Add(new JsonObject
                    {
                        ["name"] = member,
                        ["nickname"] = m_Profiles[member].Nickname,
                        ["photo"] = snap == null ? null : Text(snap["Photo"]),
                        ["facebook"] = snap == null ? null : Text(snap["FBId"]),
                        ["league"] = snap == null ? 0 : Int(snap["League"]),
                        ["trophy"] = snap == null ? 0 : Int(snap["Trophy"]),
                    });
                }
                return new JsonObject
                {
                    ["name"] = clan.Name,
                    ["type"] = clan.Type,
                    ["leader"] = clan.Leader,
                    ["symbol"] = clan.Symbol,
                    ["decription"] = clan.Description,
                    ["trophy"] = clan.Trophy,
                    ["score"] = Score(clan),
                    ["clan_id"] = clan.Id,
                    ["rank"] = TopClans().IndexOf(clan) + 1,
                    ["members"] = members,
                };
            }
        }

        // POST /Api/MyClan (name) -> MyClanReply, clan_id 0 for none
        public JsonObject MyClan(string name)
        {
            lock (m_Lock)
            {
                if (string.IsNullOrEmpty(name)) return Error("no name");
                return new JsonObject { ["clan_id"] = ClanOf(name) };
            }
        }

        // POST /Api/GetClans (name = the text searched) and GET /Api/GetTop (search null) -> GetClansReply, best first
        public JsonObject GetClans(string search)
        {
            lock (m_Lock)
            {
                JsonArray clans = new JsonArray();
                List<Clan> top = TopClans();
                for (int i = 0; i < top.Count; i++)
                {
                    Clan clan = top[i];
                    if (!string.IsNullOrEmpty(search) && clan.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0) continue;
                    clans.Add(new JsonObject
                    {
                        ["ID"] = clan.Id,
                        ["Name"] = clan.Name,
                        ["Symbol"] = clan.Symbol,
                        ["TotalTrophies"] = Score(clan),
                        ["MaxMembers"] = MaxMembers,
                        ["MemberCount"] = clan.Members.Count,
                        ["Rank"] = i + 1,
                    });
                }
                return new JsonObject { ["clans"] = clans };
            }
        }

        // POST /Api/InviteToMyClan (name, invite_to) -> InviteClanReply
        public JsonObject InviteToMyClan(string name, string inviteTo)
        {
            lock (m_Lock)
            {
                Clan clan = FindClan(ClanOf(name));
                if (clan == null) return Error("you are not in a clan");
                if (string.IsNullOrEmpty(inviteTo) || !m_Profiles.ContainsKey(inviteTo)) return Error("player not found");
                if (!clan.Invited.Contains(inviteTo)) clan.Invited.Add(inviteTo);
                return new JsonObject { ["message"] = "invited " + inviteTo };
            }
        }

        // POST /Api/PostMessage (name, req = PostMessageRequest) -> PostMessageReply
        public JsonObject PostMessage(string name, string req)
        {
            lock (m_Lock)
            {
                JsonObject request = ParseObject(req);
                string text = request == null ? null : Text(request["Message"]);
                if (Get(name) == null || string.IsNullOrEmpty(text)) return new JsonObject { ["Error"] = "no name or message" };
                int clan = 0;
                if (Flag(request["ToClan"]))
                {
                    clan = ClanOf(name);
                    if (clan <= 0) return new JsonObject { ["Error"] = "please join a clan" };
                }
                JsonArray friends = request["Friends"] as JsonArray;
                m_Messages.Add(new Message
                {
                    Id = m_Messages.Count + 1,
                    Name = name,
                    Text = text,
                    ClanId = clan,
                    Friends = friends == null ? null : (JsonArray)friends.DeepClone(),
                    Time = DateTime.UtcNow,
                });
                return new JsonObject();
            }
        }

        // POST /Api/GetMessage (name, req = GetMessagesRequest) -> GetMessagesReply, newest first, after LastID; a request
        // to the clan or to players comes with its payload
        public JsonObject GetMessage(string name, string req)
        {
            lock (m_Lock)
            {
                JsonObject request = ParseObject(req) ?? new JsonObject();
                bool global = Flag(request["Global"]);
                bool clan = Flag(request["Clan"]);
                bool friends = request["Friends"] is JsonArray;
                bool priv = Flag(request["Private"]);
                int myClan = ClanOf(name);
                int lastId = Int(request["LastID"]);
                int limit = Int(request["Limit"]);
                JsonArray list = new JsonArray();
                for (int i = m_Messages.Count - 1; i >= 0 && (limit <= 0 || list.Count < limit); i--)
                {
                    Message m = m_Messages[i];
                    if (m.Id <= lastId) break;
                    bool shown = (global && m.ClanId == 0 && m.Friends == null && m.To == null)
                        || (clan && m.ClanId > 0 && m.ClanId == myClan)
                        || (friends && m.Friends != null && (m.Name == name || Contains(m.Friends, name)))
                        || (priv && m.To != null && (m.Name == name || Contains(m.To, name)));
                    if (!shown) continue;
                    JsonObject item = new JsonObject
                    {
                        ["ID"] = m.Id,
                        ["Name"] = m.Name,
                        ["Nickname"] = m_Profiles[m.Name].Nickname,
                        ["Message"] = m.Text,
                        ["ClanID"] = m.ClanId,
                        ["Time"] = m.Time.ToString("o"),
                    };
                    if (m.Request != null)
                    {
                        item["Payload"] = Payload(m.Request);
                        item["ExpiresAt"] = Copy(m.Request.Data["ExpiresAt"]);
                    }
                    list.Add(item);
                }
                return new JsonObject { ["Messages"] = list };
            }
        }

        // POST /Api/PostPost (name, req = PostPostRequest) -> PostPostReply: a message to support, kept unanswered
        public JsonObject PostPost(string name, string req)
        {
            lock (m_Lock)
            {
                JsonObject request = ParseObject(req);
                string text = request == null ? null : Text(request["Message"]);
                if (Get(name) == null || string.IsNullOrEmpty(text)) return new JsonObject { ["Error"] = "no name or message" };
                m_Posts.Add(new Post { Id = m_Posts.Count + 1, Name = name, Text = text, Time = DateTime.UtcNow });
                return new JsonObject();
            }
        }

        // POST /Api/GetPosts (name, req = GetPostsRequest) -> GetPostsReply: the profile's own posts, newest first, after LastID
        public JsonObject GetPosts(string name, string req)
        {
            lock (m_Lock)
            {
                JsonObject request = ParseObject(req) ?? new JsonObject();
                int lastId = Int(request["LastID"]);
                int limit = Int(request["Limit"]);
                JsonArray list = new JsonArray();
                for (int i = m_Posts.Count - 1; i >= 0 && (limit <= 0 || list.Count < limit); i--)
                {
                    Post p = m_Posts[i];
                    if (p.Id <= lastId) break;
                    if (p.Name != name) continue;
                    list.Add(new JsonObject { ["ID"] = p.Id, ["Message"] = p.Text, ["Time"] = p.Time.ToString("o") });
                }
                return new JsonObject { ["Posts"] = list };
            }
        }

        /// <summary>The id of the clan a profile is in, 0 for none.</summary>
        int ClanOf(string name)
        {
            Clan clan = m_Clans.Find(c => c.Members.Contains(name));
            return clan == null ? 0 : clan.Id;
        }

        Clan FindClan(int id)
        {
            return m_Clans.Find(c => c.Id == id);
        }

        /// <summary>The members' trophies, as far as their snapshots are held.</summary>
        int Score(Clan clan)
        {
            int score = 0;
            foreach (string member in clan.Members)
            {
                JsonObject snap = Snapshot(member);
                if (snap != null) score += Int(snap["Trophy"]);
            }
            return score;
        }

        List<Clan> TopClans()
        {
            List<Clan> list = new List<Clan>(m_Clans);
            list.Sort(delegate(Clan a, Clan b)
            {
                int order = Score(b).CompareTo(Score(a));
                return order != 0 ? order : a.Id.CompareTo(b.Id);
            });
            return list;
        }

        static bool Flag(JsonNode node)
        {
            JsonValue value = node as JsonValue;
            bool flag;
            return value != null && value.TryGetValue(out flag) && flag;
        }
    }
}
