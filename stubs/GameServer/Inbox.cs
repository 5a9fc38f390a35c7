// Stand-in of the game's own server (Config.ProfileServerUrl): the inbox and the offers, a feed its operator writes, and the offers' pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class Store
    {
        readonly JsonArray m_Notifications = new JsonArray();
        readonly JsonArray m_Offers = new JsonArray();
        readonly Dictionary<string, byte[]> m_Pictures = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Puts a notification in every player's inbox, with the fields of Wizard.NotificationReply (Message, Icon,
        /// SpeakerIcon, Action, Data, After, Before); its ID is the next number when it has none.
        /// </summary>
        public void Notify(JsonObject notification)
        {
            lock (m_Lock)
            {
                JsonObject n = (JsonObject)notification.DeepClone();
                if (n["ID"] == null) n["ID"] = (m_Notifications.Count + 1).ToString();
                m_Notifications.Add(n);
            }
        }

        /// <summary>Offers a market item (its ProductID; "ads" for a video) with its picture, served at imageUrl.</summary>
        public void Offer(string productId, string imageUrl, byte[] picture)
        {
            lock (m_Lock)
            {
                m_Offers.Add(new JsonObject { ["ProductID"] = productId, ["ImageUrl"] = imageUrl });
                m_Pictures[imageUrl] = picture;
            }
        }

        /// <summary>
        /// Takes the notifications and offers of a feed file: { "notifications": [ ... ], "Offers": [ { "ProductID",
        /// "ImageUrl" } ] }; an offer's picture is the file at its ImageUrl under the feed file's folder.
        /// </summary>
        public void Feed(string file)
        {
            JsonObject feed = ParseObject(File.ReadAllText(file));
            if (feed == null) throw new InvalidDataException("not a feed: " + file);
            foreach (JsonNode n in feed["notifications"] as JsonArray ?? new JsonArray()) Notify((JsonObject)n);
            foreach (JsonNode o in feed["Offers"] as JsonArray ?? new JsonArray())
            {
                string url = Text(o["ImageUrl"]);
                Offer(Text(o["ProductID"]), url, File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), url.TrimStart('/'))));
            }
        }

        // GET /Api/GetNotifications -> NotificationsReply
        public JsonObject Notifications()
        {
            lock (m_Lock)
            {
                return new JsonObject { ["notifications"] = m_Notifications.DeepClone() };
            }
        }

        // POST /Api/GetOffers (platform, language) -> GetOfferReply
        public JsonObject Offers()
        {
            lock (m_Lock)
            {
                return new JsonObject { ["Offers"] = m_Offers.DeepClone() };
            }
        }

        // GET <ImageUrl> of an offer -> its picture, null when none is offered there
        public byte[] Picture(string path)
        {
            lock (m_Lock)
            {
                byte[] picture;
                return path != null && m_Pictures.TryGetValue(path, out picture) ? picture : null;
            }
        }
    }
}
