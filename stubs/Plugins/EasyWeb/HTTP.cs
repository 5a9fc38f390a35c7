// Working replacement of EasyWeb.HTTP (HTTP client asset): a coroutine that sends its request with HttpClient on a background task and raises its events in the frame loop.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace EasyWeb
{
    public enum HTTPMethod
    {
        GET,
        POST
    }

    /// <summary>
    /// Run it with StartCoroutine: the first MoveNext starts the request, every frame after yields null until the
    /// answer or the failure has arrived; then OnSuccess (2xx) or OnFail (no answer, timeout, or another status),
    /// then OnDone, all raised inside MoveNext. The raw events report the bytes handed to and read from HttpClient.
    /// </summary>
    public class HTTP : IEnumerator
    {
        static readonly HttpClient s_Client = CreateClient();

        readonly string m_Url;
        HTTPMethod m_Method;
        WWWForm m_Form;

        readonly ConcurrentQueue<Action> m_Pending = new ConcurrentQueue<Action>();
        CancellationTokenSource m_Cancel;
        Task m_Task;
        volatile bool m_Done;
        volatile bool m_Aborted;
        long m_Transferred;
        long m_Reported;
        bool m_Finished;

        int m_Status;
        byte[] m_Body;
        string m_Text;
        string m_ContentType;
        string m_Error;
        Exception m_Exception;

        public HTTP(string url) : this(url, HTTPMethod.GET, null)
        {
        }

        public HTTP(string url, HTTPMethod method, WWWForm form)
        {
            m_Url = url;
            m_Method = method;
            m_Form = form;
            Timeout = 30000;
        }

        /// <summary>Time allowed for the whole request, in milliseconds (0: none).</summary>
        public int Timeout { get; set; }

        public event Action<HTTP> OnSuccess;
        public event Action<HTTP> OnFail;
        public event Action<HTTP> OnDone;
        /// <summary>Raised in a frame where bytes were sent or received; answering false aborts the request.</summary>
        public event Func<HTTP, bool> OnProgress;
        public event Action<HTTP, string> OnRawEvent;
        public event Action<HTTP, byte[], int, int> OnRawRead;
        public event Action<HTTP, byte[], int, int> OnRawWrite;
        public event Action<HTTP> OnRawRedirect;

        /// <summary>Adds a field to the form sent; a GET with form fields is sent as a POST, as WWW does.</summary>
        public void AddFormData(string key, string value)
        {
            if (m_Task != null) throw new InvalidOperationException("EasyWeb: the request has already started");
            if (m_Form == null) m_Form = new WWWForm();
            m_Form.AddField(key, value);
            m_Method = HTTPMethod.POST;
        }

        /// <summary>HTTP status of the answer; 0 while none has arrived.</summary>
        public int Status { get { return m_Finished ? m_Status : 0; } }
        public byte[] Body { get { return m_Finished ? m_Body : null; } }
        public string Text { get { return m_Finished ? m_Text : null; } }
        /// <summary>Media type of the answer, e.g. "image/png".</summary>
        public string ContentType { get { return m_Finished ? m_ContentType : null; } }
        public string Error { get { return m_Finished ? m_Error : null; } }
        public Exception Exception { get { return m_Finished ? m_Exception : null; } }

        object IEnumerator.Current { get { return null; } }

        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        bool IEnumerator.MoveNext()
        {
            if (m_Finished) return false;
            if (m_Task == null)
            {
                m_Cancel = new CancellationTokenSource();
                if (Timeout > 0) m_Cancel.CancelAfter(Timeout);
                m_Task = Task.Run(Send);
                return true;
            }
            RaisePending();
            long transferred = Interlocked.Read(ref m_Transferred);
            if (transferred != m_Reported && !m_Done)
            {
                m_Reported = transferred;
                if (OnProgress != null && !Raise(OnProgress))
                {
                    m_Aborted = true;
                    m_Cancel.Cancel();
                }
            }
            if (!m_Done) return true;

            RaisePending();
            m_Finished = true;
            m_Cancel.Dispose();
            bool success = m_Error == null;
            Raise(success ? OnSuccess : OnFail);
            Raise(OnDone);
            return false;
        }

        async Task Send()
        {
            Uri uri = null;
            try
            {
                uri = new Uri(m_Url);
                HttpMethod method = m_Method == HTTPMethod.POST ? HttpMethod.Post : HttpMethod.Get;
                using (HttpRequestMessage request = new HttpRequestMessage(method, uri))
                {
                    byte[] body = null;
                    string contentType = null;
                    if (m_Form != null)
                    {
                        body = m_Form.data;
                        contentType = m_Form.headers["Content-Type"] as string;
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }

                    Post(delegate { RaiseRawEvent("Connecting to " + uri.Host + ":" + uri.Port); });
                    StringBuilder head = new StringBuilder();
                    // OnRawWrite gets this head rebuilt from the request, not the bytes on the
                    // wire: HttpClient writes its own request line and headers, which can differ
                    // in version, order or extra headers.
                    head.Append(method.Method).Append(' ').Append(uri.PathAndQuery).Append(" HTTP/1.1\r\n");
                    head.Append("Host: ").Append(uri.Authority).Append("\r\n");
                    if (body != null)
                    {
                        head.Append("Content-Type: ").Append(contentType).Append("\r\n");
                        head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
                    }
                    head.Append("\r\n");
                    byte[] written = Concat(Encoding.ASCII.GetBytes(head.ToString()), body);
                    Post(delegate { RaiseRaw(OnRawWrite, written); });

                    using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                    {
                        Interlocked.Add(ref m_Transferred, written.Length);
                        // HttpClient has already followed any redirects, so at most one redirect
                        // is reported, after the answer's headers arrive, and it names only the
                        // final address even when several hops were taken.
                        Uri final = response.RequestMessage != null ? response.RequestMessage.RequestUri : uri;
                        if (final != uri)
                        {
                            Post(delegate
                            {
                                RaiseRawEvent("Redirected to " + final);
                                Raise(OnRawRedirect);
                            });
                        }

                        m_Status = (int)response.StatusCode;
                        StringBuilder status = new StringBuilder();
                        // This status text is rebuilt from the parsed response, so the version,
                        // the header order and the joining of repeated headers need not match what
                        // the server sent.
                        status.Append("HTTP/").Append(response.Version.ToString(2)).Append(' ').Append(m_Status).Append(' ').Append(response.ReasonPhrase).Append("\r\n");
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) status.Append(h.Key).Append(": ").Append(string.Join(", ", h.Value)).Append("\r\n");
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) status.Append(h.Key).Append(": ").Append(string.Join(", ", h.Value)).Append("\r\n");
                        status.Append("\r\n");
                        byte[] statusBytes = Encoding.ASCII.GetBytes(status.ToString());
                        Post(delegate { RaiseRaw(OnRawRead, statusBytes); });

                        using (Stream stream = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buffer = new byte[16384];
                            int n;
                            // With automatic decompression on, these chunks, the body and the
                            // progress count are the decoded bytes, not the compressed ones
                            // received.
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
                            {
                                ms.Write(buffer, 0, n);
                                byte[] chunk = new byte[n];
                                Buffer.BlockCopy(buffer, 0, chunk, 0, n);
                                Post(delegate { RaiseRaw(OnRawRead, chunk); });
                                Interlocked.Add(ref m_Transferred, n);
                            }
                            m_Body = ms.ToArray();
                        }

                        string charset = null;
                        if (response.Content.Headers.ContentType != null)
                        {
                            m_ContentType = response.Content.Headers.ContentType.MediaType;
                            charset = response.Content.Headers.ContentType.CharSet;
                        }
                        m_Text = Decode(m_Body, charset);
                        if (m_Status < 200 || m_Status > 299) m_Error = m_Status + " " + response.ReasonPhrase;
                        int length = m_Body.Length;
                        Post(delegate { RaiseRawEvent("Response " + m_Status + ", " + length + " bytes"); });
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                if (m_Aborted)
                {
                    m_Error = "Aborted";
                    m_Exception = e;
                }
                else
                {
                    m_Error = "Timeout after " + Timeout + " ms";
                    m_Exception = new TimeoutException(m_Error, e);
                }
            }
            catch (Exception e)
            {
                Exception inner = e is HttpRequestException && e.InnerException != null ? e.InnerException : e;
                m_Error = inner.Message;
                m_Exception = e;
            }
            if (m_Error != null)
            {
                string error = m_Error;
                Post(delegate { RaiseRawEvent("Failed: " + error); });
            }
            m_Done = true;
        }

        void Post(Action action)
        {
            m_Pending.Enqueue(action);
        }

        void RaisePending()
        {
            Action action;
            while (m_Pending.TryDequeue(out action)) action();
        }

        void RaiseRawEvent(string message)
        {
            Action<HTTP, string> handler = OnRawEvent;
            if (handler == null) return;
            try { handler(this, message); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void RaiseRaw(Action<HTTP, byte[], int, int> handler, byte[] data)
        {
            if (handler == null) return;
            try { handler(this, data, 0, data.Length); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void Raise(Action<HTTP> handler)
        {
            if (handler == null) return;
            try { handler(this); }
            catch (Exception e) { Debug.LogException(e); }
        }

        bool Raise(Func<HTTP, bool> handler)
        {
            try { return handler(this); }
            catch (Exception e) { Debug.LogException(e); return true; }
        }

        static byte[] Concat(byte[] a, byte[] b)
        {
            if (b == null) return a;
            byte[] r = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, r, 0, a.Length);
            Buffer.BlockCopy(b, 0, r, a.Length, b.Length);
            return r;
        }

        static string Decode(byte[] body, string charset)
        {
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset))
            {
                try { encoding = Encoding.GetEncoding(charset.Trim('"')); }
                catch (ArgumentException) { }
            }
            int skip = 0;
            byte[] bom = encoding.GetPreamble();
            if (bom.Length > 0 && body.Length >= bom.Length)
            {
                skip = bom.Length;
                for (int i = 0; i < bom.Length; i++)
                {
                    if (body[i] != bom[i]) { skip = 0; break; }
                }
            }
            return encoding.GetString(body, skip, body.Length - skip);
        }

        static HttpClient CreateClient()
        {
            SocketsHttpHandler handler = new SocketsHttpHandler();
            handler.AllowAutoRedirect = true;
            handler.AutomaticDecompression = System.Net.DecompressionMethods.All;
            HttpClient client = new HttpClient(handler);
            client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            return client;
        }
    }
}
