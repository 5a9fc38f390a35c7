// Stand-in of the game's own server (Config.ProfileServerUrl): the requests, gifts and offers the game synced (V0_Request) and what the profiles did with them.
using System;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class Store
    {
        // the numbers of Wizard.RequestType and Wizard.RequestState the game writes
        enum RequestType
        {
            BattleLog = 8,
            OfferClanGift = 9,
            OfferPrivateGift = 10,
            OfferClanRent = 11,
            OfferPrivateRent = 12,
            OfferGlobalGift = 17,
            OfferGlobalRent = 18,
        }

        enum RequestState
        {
            Submitted = 0,
            Accepted = 1,
            Rejected = 2,
            Canceled = 3,
        }

        /// <summary>
        /// Keeps a V0_Request a profile synced: Invite..BattleLog are answered by GetRequests; a gift or rent offered or
        /// asked for in a clan or to players is a message of the clan's or of the players' private chat.
        /// </summary>
        void Requested(Profile p, JsonObject data, JsonNode stamp)
        {
            p.Requests++;
            SentRequest r = new SentRequest { Id = m_Requests.Count + 1, Sender = p.Name, Data = data, Stamp = Number(stamp), LocalId = p.Requests };
            m_Requests.Add(r);
            if (Int(data["Type"]) <= (int)RequestType.BattleLog) return;
            int clan = Int(data["ClanID"]);
            JsonArray to = data["Profiles"] as JsonArray;
            if (clan <= 0 && to == null) return;
            m_Messages.Add(new Message
            {
                Id = m_Messages.Count + 1,
                Name = p.Name,
                ClanId = clan,
                To = clan > 0 ? null : (JsonArray)to.DeepClone(),
                Request = r,
                Time = DateTime.FromOADate(r.Stamp),
            });
        }

        /// <summary>
        /// V0_RequestAccepted of a profile the request was meant for: an offer accepted is applied to it
        /// (V0_RequestApply); the sender of a clan or private request learns the answer (V0_RequestState, which gives an
        /// offer back when it is rejected).
        /// </summary>
        void Answered(Profile p, int id, bool accepted)
        {
            SentRequest r = FindRequest(id);
            if (r == null || r.State != (int)RequestState.Submitted || r.Sender == p.Name || !AddressedTo(r, p.Name)) return;
            r.State = (int)(accepted ? RequestState.Accepted : RequestState.Rejected);
            r.Actor = p.Name;
            int type = Int(r.Data["Type"]);
            if (accepted && IsOffer(type))
            {
                Queue(p.Name, "V0_RequestApply", 2, new JsonObject { ["Who"] = r.Sender, ["RequestInfo"] = Info(r) });
            }
            if (type > (int)RequestType.BattleLog) Told(r);
        }

        /// <summary>V0_RequestCancel of the sender, while nobody answered: the sender's request is canceled (an offer comes back).</summary>
        void Canceled(Profile p, int id)
        {
            SentRequest r = FindRequest(id);
            if (r == null || r.State != (int)RequestState.Submitted || r.Sender != p.Name) return;
            r.State = (int)RequestState.Canceled;
            r.Actor = p.Name;
            if (Int(r.Data["Type"]) > (int)RequestType.BattleLog) Told(r);
        }

        /// <summary>V0_ClaimGift or V0_ClaimRequest: the gift, or the help a friend gave, is used.</summary>
        void Claimed(Profile p, int id)
        {
            SentRequest r = FindRequest(id);
            if (r != null && (r.Sender == p.Name || AddressedTo(r, p.Name))) r.Used = true;
        }

        void Told(SentRequest r)
        {
            Queue(r.Sender, "V0_RequestState", 1, new JsonObject { ["RequestID"] = r.LocalId, ["State"] = r.State, ["Who"] = r.Actor });
        }

        SentRequest FindRequest(int id)
        {
            return id > 0 && id <= m_Requests.Count ? m_Requests[id - 1] : null;
        }

        /// <summary>To the members of the clan named, or to the profiles named.</summary>
        bool AddressedTo(SentRequest r, string name)
        {
            int clan = Int(r.Data["ClanID"]);
            if (clan > 0) return ClanOf(name) == clan;
            JsonArray to = r.Data["Profiles"] as JsonArray;
            return to != null && Contains(to, name);
        }

        static bool IsOffer(int type)
        {
            return (type >= (int)RequestType.OfferClanGift && type <= (int)RequestType.OfferPrivateRent)
                || type == (int)RequestType.OfferGlobalGift || type == (int)RequestType.OfferGlobalRent;
        }

        /// <summary>The Wizard.RequestInfo of a request, as V0_RequestApply carries it.</summary>
        JsonObject Info(SentRequest r)
        {
            return new JsonObject
            {
                ["RequestID"] = r.Id,
                ["RequestType"] = Int(r.Data["Type"]),
                ["ParentRequestID"] = Int(r.Data["ParentRequestID"]),
                ["State"] = r.State,
                ["ToClanID"] = Int(r.Data["ClanID"]),
                ["ToProfiles"] = Copy(r.Data["Profiles"]),
                ["ToFacebook"] = Copy(r.Data["Friends"]),
                ["Payload"] = Copy(r.Data["Payload"]),
                ["Rent"] = Copy(r.Data["Rent"]),
                ["Gift"] = Copy(r.Data["Gift"]),
                ["ExpiresAt"] = Copy(r.Data["ExpiresAt"]),
            };
        }

        /// <summary>The Wizard.MessagePayload of a request shown in a chat.</summary>
        JsonObject Payload(SentRequest r)
        {
            int clan = Int(r.Data["ClanID"]);
            JsonArray to = r.Data["Profiles"] as JsonArray;
            string requestTo = null;
            if (clan > 0)
            {
                Clan c = FindClan(clan);
                requestTo = c == null ? null : c.Name;
            }
            else if (to != null && to.Count > 0)
            {
                requestTo = Nickname(Text(to[0]));
            }
            return new JsonObject
            {
                ["RequestId"] = r.Id,
                ["RequestType"] = Int(r.Data["Type"]),
                ["ParentRequestId"] = Int(r.Data["ParentRequestID"]),
                ["Accepted"] = r.State == (int)RequestState.Accepted,
                ["Rejected"] = r.State == (int)RequestState.Rejected,
                ["Canceled"] = r.State == (int)RequestState.Canceled,
                ["Gift"] = Copy(r.Data["Gift"]),
                ["Rent"] = Copy(r.Data["Rent"]),
                ["RequestTo"] = requestTo,
                ["Actor"] = Nickname(r.Actor),
            };
        }

        string Nickname(string name)
        {
            Profile p;
            if (name == null || !m_Profiles.TryGetValue(name, out p)) return name;
            return p.Nickname ?? name;
        }

        static JsonNode Copy(JsonNode node)
        {
            return node == null ? null : node.DeepClone();
        }
    }
}
