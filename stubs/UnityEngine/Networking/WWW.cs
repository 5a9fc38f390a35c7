// Stand-in of UnityEngine.WWW (Unity 4 API), real: the request runs with HttpClient on a background task (GET,
// or POST of a WWWForm's data and headers; file:// URLs read the file). isDone flips when it completes, and a
// coroutine that yields the WWW waits for it. error is set for a failed connection or a non-2xx status, as
// Unity 4 words it ("404 Not Found"). texture is a Texture2D holding the bytes, assetBundle an empty bundle.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed partial class WWW : IDisposable, IPendingYield
    {
        /// <summary>
        /// Every request shares this client, which gives up after 60 seconds and then ends with
        /// error "Request timeout"; Unity's WWW sets no such limit and waits for the server.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly string m_Url;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        byte[] m_Bytes = new byte[0];
        string m_Error;
        volatile bool m_IsDone;
        AssetBundle m_AssetBundle;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

        WWW(string url, byte[] postData, Hashtable headers)
        {
            m_Url = url;
            Task.Run(() => Fetch(url, postData, headers, m_Cancel.Token));
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_IsDone; } }
        bool IPendingYield.IsDone { get { return m_IsDone; } }

        /// <summary>Null while the request runs and when it succeeded.</summary>
        public string error { get { return m_IsDone ? m_Error : null; } }

        public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

        /// <summary>The body as UTF-8 text, without a byte order mark.</summary>
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>Asset bundles are not shipped: the bundle is empty.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if ((object)m_AssetBundle == null) m_AssetBundle = new AssetBundle();
                return m_AssetBundle;
            }
        }

        public void Dispose() { m_Cancel.Cancel(); }

        async Task Fetch(string url, byte[] postData, Hashtable headers, CancellationToken cancel)
        {
            byte[] body = new byte[0];
            string error = null;
            try
            {
                Uri uri;
                if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) error = "malformed URL";
                else if (uri.IsFile)
                {
                    if (File.Exists(uri.LocalPath)) body = await File.ReadAllBytesAsync(uri.LocalPath, cancel);
                    else error = "Couldn't open file " + uri.LocalPath;
                }
                else if (uri.Scheme != "http" && uri.Scheme != "https") error = "Protocol \"" + uri.Scheme + "\" not supported or disabled in libcurl";
                else
                {
                    using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                    {
                        if (postData != null) request.Content = new ByteArrayContent(postData);
                        if (headers != null)
                            foreach (DictionaryEntry h in headers)
                            {
                                string name = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
                                if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
                                {
                                    request.Content.Headers.Remove(name);
                                    request.Content.Headers.TryAddWithoutValidation(name, value);
                                }
                            }
                        using (HttpResponseMessage response = await s_Client.SendAsync(request, cancel))
                        {
                            body = await response.Content.ReadAsByteArrayAsync(cancel);
                            int code = (int)response.StatusCode;
                            if (code < 200 || code > 299) error = code + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // HttpClient reports its 60-second timeout as a cancellation while this token is
                // not cancelled, so the token tells the timeout apart from Dispose.
                error = cancel.IsCancellationRequested ? "aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                error = Describe(e, url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_Bytes = body;
            m_Error = error;
            m_IsDone = true;
        }

        static string Describe(HttpRequestException e, string url)
        {
            SocketException socket = e.InnerException as SocketException;
            string host = url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri)) host = uri.Host;
            if (socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.TryAgain || socket.SocketErrorCode == SocketError.NoData))
                return "Couldn't resolve host '" + host + "'";
            if (socket != null && socket.SocketErrorCode == SocketError.ConnectionRefused) return "couldn't connect to host";
            return e.Message;
        }
    }
}
