// Stand-in of the game's own server (Config.ProfileServerUrl): the HTTP side, the routes the game calls and the forms it sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace GameServerStandIn
{
    /// <summary>
    /// Kestrel on 127.0.0.1 answering the game's requests (WWW / EasyWeb forms, url-encoded or multipart) from what
    /// the <see cref="Store"/> keeps in memory. Start(0) takes a free port; Url tells which.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        readonly WebApplication m_App;
        readonly Dictionary<string, Func<Fields, Reply>> m_Routes;

        /// <summary>What the game sent and what it is answered from.</summary>
        public readonly Store Store = new Store();

        /// <summary>Receives one line per request ("POST /Api/Sync 200"), when set.</summary>
        public Action<string> Log;

        /// <summary>http://127.0.0.1:port, the value for GAME_SERVER_URL.</summary>
        public string Url { get; private set; }

        StandInServer(int port)
        {
            m_Routes = Routes();
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore();
            builder.WebHost.ConfigureKestrel(delegate(Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions o)
            {
                o.Listen(IPAddress.Loopback, port);
                o.Limits.MaxRequestBodySize = null;
            });
            m_App = builder.Build();
            m_App.Run(Handle);
        }

        public static StandInServer Start(int port)
        {
            StandInServer server = new StandInServer(port);
            server.m_App.StartAsync().GetAwaiter().GetResult();
            IServerAddressesFeature addresses = server.m_App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>();
            server.Url = addresses.Addresses.First().Replace("localhost", "127.0.0.1").TrimEnd('/');
            return server;
        }

        /// <summary>Returns once the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public void WaitForShutdown()
        {
            m_App.WaitForShutdown();
        }

        public void Dispose()
        {
            m_App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)m_App).Dispose();
        }

        Dictionary<string, Func<Fields, Reply>> Routes()
        {
            Store s = Store;
            Dictionary<string, Func<Fields, Reply>> r = new Dictionary<string, Func<Fields, Reply>>(StringComparer.OrdinalIgnoreCase);
            // profile stream and session (WizardManager)
            r["/Api/Sync"] = f => Reply.Json(s.Sync(f["name"], f["diff"], f["MarketCols"]));
            r["/Api/Hartbeat"] = f => Reply.Json(s.Hartbeat(f["name"], f["sid"]));
            r["/Api/SubmitToken"] = f => Reply.Json(s.SubmitToken(f["name"], f["deviceToken"], f["platform"]));
            r["/Api/IsNickNameAvailable"] = f => Reply.Json(s.IsNickNameAvailable(f["nickname"]));
            r["/Api/CrashReport"] = f => Reply.Json(s.CrashReport(f["name"], f["data"]));
            // online attack and defence, replays, multiplayer hosts
            r["/Api/FindAMatch"] = f => Reply.Json(s.FindAMatch(f["name"], f["diff"]));
            r["/Api/StartMatch"] = f => s.StartMatch(f["name"], f.Int("match_id")) ? Reply.Json(new JsonObject()) : Reply.NotFound();
            r["/Api/MatchResult"] = f => Reply.Json(s.MatchResult(f["name"], f.Int("match_id"), f["session"], f["diff"], f.File("file")));
            r["/Api/Revenge"] = f => Reply.Json(s.Revenge(f["name"], f.Int("match_id"), f["diff"]));
            r["/Api/GetMatchResult"] = f => Reply.Bytes(s.GetMatchResult(f.Int("match_id")));
            r["/Api/PostReplay"] = f => Reply.Json(s.PostReplay(f["profile_name"], f["description"], f.File("data_file")));
            r["/Api/Hosts"] = f => Reply.Json(s.Hosts(Url));
            // other players
            r["/Api/GetProfileSnapshot"] = f => Reply.Json(s.GetProfileSnapshot(f["who"]));
            r["/Api/Highscore"] = f => Reply.Json(s.Highscore(f["req"]));
            r["/Api/GetLeauge"] = f => Reply.Json(s.GetLeauge(f.Int("league"), f.Int("limit")));
            r["/Api/GetRequests"] = f => Reply.Json(s.GetRequests(f["name"]));
            // clans, chat, support
            r["/Api/CreateClan"] = f => Reply.Json(s.CreateClan(f["name"], f["clan_name"], f["symbol"], f["description"], f["type"], f.Int("trophy")));
            r["/Api/JoinClan"] = f => Reply.Json(s.JoinClan(f["name"], f.Int("clan_id")));
            r["/Api/LeaveClan"] = f => Reply.Json(s.LeaveClan(f["name"], f.Int("clan_id")));
            r["/Api/ViewClan"] = f => Reply.Json(s.ViewClan(f.Int("clan_id")));
            r["/Api/MyClan"] = f => Reply.Json(s.MyClan(f["name"]));
            r["/Api/GetClans"] = f => Reply.Json(s.GetClans(f["name"]));
            r["/Api/GetTop"] = f => Reply.Json(s.GetClans(null));
            r["/Api/InviteToMyClan"] = f => Reply.Json(s.InviteToMyClan(f["name"], f["invite_to"]));
            r["/Api/PostMessage"] = f => Reply.Json(s.PostMessage(f["name"], f["req"]));
            r["/Api/GetMessage"] = f => Reply.Json(s.GetMessage(f["name"], f["req"]));
            r["/Api/PostPost"] = f => Reply.Json(s.PostPost(f["name"], f["req"]));
            r["/Api/GetPosts"] = f => Reply.Json(s.GetPosts(f["name"], f["req"]));
            // number plates
            r["/Api/SuggestANumbers"] = f => Reply.Json(s.SuggestANumbers(f["number"]));
            r["/Api/UniqueNumbers"] = f => Reply.Json(s.UniqueNumbers());
            r["/Api/BuyNumber"] = f => Reply.Json(s.BuyNumber(f["name"], f["number"], f["diff"]));
            r["/Api/SellNumber"] = f => Reply.Json(s.SellNumber(f["name"], f["number"], f["diff"]));
            // offers, inbox: what the operator gave (Store.Offer, Notify, Feed)
            r["/Api/GetOffers"] = f => Reply.Json(s.Offers());
            r["/Api/GetNotifications"] = f => Reply.Json(s.Notifications());
            // the ad boards' image server (AdServer)
            r["/random_file.php"] = f => Reply.Bytes(Encoding.UTF8.GetBytes(AdServer.RandomFile(f["folder"])));

            return r;
        }

        async Task Handle(HttpContext context)
        {
            HttpRequest request = context.Request;
            IFormCollection form = null;
            if (request.HasFormContentType)
            {
                form = await request.ReadFormAsync(new FormOptions
                {
                    ValueLengthLimit = int.MaxValue,
                    MultipartBodyLengthLimit = long.MaxValue,
                    MultipartHeadersLengthLimit = int.MaxValue,
                });
            }

            Reply reply;
            Func<Fields, Reply> route;
            if (m_Routes.TryGetValue(request.Path.Value ?? "", out route))
            {
                try
                {
                    reply = route(new Fields(form, request.Query));
                }
                catch (Exception e)
                {
                    reply = Reply.Json(Store.Error(e.Message));
                }
            }
            else
            {
                // /Marketplace/<id>.sql: a market the store offers, an offer's picture, an ad board's, else not found
                reply = Reply.Bytes(Store.Market(request.Path.Value) ?? Store.Picture(request.Path.Value) ?? AdServer.Image(request.Path.Value));
            }

            Action<string> log = Log;
            if (log != null) log(request.Method + " " + request.Path + request.QueryString + " " + reply.Status);
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            await context.Response.Body.WriteAsync(reply.Body, 0, reply.Body.Length);
        }

        /// <summary>The form fields (or the query) of a request, as the game named them.</summary>
        public sealed class Fields
        {
            readonly IFormCollection m_Form;
            readonly IQueryCollection m_Query;

            public Fields(IFormCollection form, IQueryCollection query)
            {
                m_Form = form;
                m_Query = query;
            }

            public string this[string key]
            {
                get
                {
                    if (m_Form != null && m_Form.ContainsKey(key)) return m_Form[key].ToString();
                    if (m_Query != null && m_Query.ContainsKey(key)) return m_Query[key].ToString();
                    return null;
                }
            }

            public int Int(string key)
            {
                int value;
                return int.TryParse(this[key], out value) ? value : 0;
            }

            public byte[] File(string key)
            {
                IFormFile file = m_Form == null ? null : m_Form.Files.GetFile(key);
                if (file == null) return null;
                using (MemoryStream ms = new MemoryStream())
                {
                    file.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        sealed class Reply
        {
            static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

            public int Status = 200;
            public string ContentType;
            public byte[] Body;

            public static Reply Json(JsonNode json)
            {
                return new Reply { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json.ToJsonString(s_Json)) };
            }

            public static Reply Bytes(byte[] bytes)
            {
                if (bytes == null) return NotFound();
                return new Reply { ContentType = "application/octet-stream", Body = bytes };
            }

            public static Reply NotFound()
            {
                return new Reply { Status = 404, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes("not found") };
            }
        }
    }
}
