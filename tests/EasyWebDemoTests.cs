/*
 * Runs EasyWebDemoBehavior against a local HTTP listener and reads its private progress and log
 * strings to check how a request ends. Serve answers every request with the same text body, status
 * 200 for /picture and 404 otherwise. RunDemo points the demo at a URL through its private url
 * field and steps frames until progress ends in "done.".
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EasyWebDemoTests : Engine
    {
        /// <summary>A local answer on a free loopback port: "/picture" is a text, anything else is not found.</summary>
        static HttpListener Serve(out string root)
        {
            // Port 0 lets the system pick a free loopback port; the probe is stopped so
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            root = "http://127.0.0.1:" + port + "/";
            HttpListener server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            Task.Run(async () =>
            {
                // The loop ends when disposing the listener at the end of a test's using block
                // makes GetContextAsync throw one of the two exceptions caught.
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await server.GetContextAsync(); }
                    catch (HttpListenerException) { return; }
                    catch (System.ObjectDisposedException) { return; }
                    byte[] body = Encoding.ASCII.GetBytes("a picture in words");
                    // A 404 still carries the body, which the not-found test expects in the log.
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/picture" ? 200 : 404;
                    context.Response.ContentType = "text/plain";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return server;
        }

        static string Field(EasyWebDemoBehavior demo, string name)
        {
            return (string)typeof(EasyWebDemoBehavior).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(demo);
        }

        static EasyWebDemoBehavior RunDemo(string url)
        {
            EasyWebDemoBehavior demo = new GameObject("EasyWebDemo").AddComponent<EasyWebDemoBehavior>();
            // Set right after AddComponent, before any frame runs.
            typeof(EasyWebDemoBehavior).GetField("url", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(demo, url);
            // Both success and failure end progress with "done.", so this waits for either.
            Assert.True(RunUntil(() => Field(demo, "progress").EndsWith("done.")));
            return demo;
        }

        [Fact]
        public void TheDemoRequestReadsTheAnswerAndLogsItsEvents()
        {
            string root;
            using (HttpListener server = Serve(out root))
            {
                EasyWebDemoBehavior demo = RunDemo(root + "picture");
                Assert.StartsWith("begin,", Field(demo, "progress"));
                Assert.EndsWith("success,done.", Field(demo, "progress"));
                string log = Field(demo, "log");
                Assert.Contains("---- Event at", log);
                Assert.Contains("---- Read at", log);
                Assert.Contains("www.Text >> \na picture in words", log);
            }
        }

        [Fact]
        public void ANotFoundAnswerEndsTheDemoRequestAsFailed()
        {
            string root;
            using (HttpListener server = Serve(out root))
            {
                EasyWebDemoBehavior demo = RunDemo(root + "nothing");
                Assert.EndsWith("fail,done.", Field(demo, "progress"));
                Assert.Contains("www.Text >> \na picture in words", Field(demo, "log"));
            }
        }
    }
}
