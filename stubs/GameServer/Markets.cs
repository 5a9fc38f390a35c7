// Stand-in of the game's own server (Config.ProfileServerUrl): the markets it offers, as V0_SetMarket in a profile's stream and as files under /Marketplace/<id>.sql.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class Store
    {
        readonly Dictionary<int, byte[]> m_Markets = new Dictionary<int, byte[]>();

        /// <summary>
        /// Gives the profile a market (the SQLite file V0_MarketDB makes): a V0_SetMarket and its V0_SetRevision join
        /// the profile's stream, so the next sync answers with them, and the file is served at /Marketplace/id.sql.
        /// </summary>
        public void OfferMarket(string name, int id, byte[] file)
        {
            lock (m_Lock)
            {
                m_Markets[id] = file;
                Profile p = Get(name);
                double stamp = DateTime.UtcNow.ToOADate();
                p.Actions.Add(new JsonObject
                {
                    ["id"] = p.Actions.Count + 1,
                    ["type"] = "V0_SetMarket",
                    ["data"] = "{\"MarketID\":" + id + "}",
                    ["version"] = 1,
                    ["stamp"] = stamp,
                });
                int revision = p.Actions.Count + 1;
                p.Actions.Add(new JsonObject
                {
                    ["id"] = revision,
                    ["type"] = "V0_SetRevision",
                    ["data"] = "{\"Revision\":" + revision + "}",
                    ["version"] = 1,
                    ["stamp"] = stamp,
                });
                p.Revision = revision;
            }
        }

        // GET /Marketplace/<id>.sql -> the market's file, null when none is offered
        public byte[] Market(string path)
        {
            const string Folder = "/Marketplace/";
            int id;
            if (path == null || !path.StartsWith(Folder, StringComparison.OrdinalIgnoreCase) || !path.EndsWith(".sql", StringComparison.OrdinalIgnoreCase)
                || !int.TryParse(path.Substring(Folder.Length, path.Length - Folder.Length - 4), out id))
            {
                return null;
            }
            lock (m_Lock)
            {
                byte[] file;
                return m_Markets.TryGetValue(id, out file) ? file : null;
            }
        }
    }
}
