// Stand-in for the Unity engine's WWW and WWWForm: real HTTP (GET, or a POSTed form) through the
// proxy named by http_proxy, finished on the main thread in a later frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The HTTP shared by the stand-ins: the http_proxy setting is read on every request. A frame waits
    /// for the replies to the requests sent before it, so a reply reaches the game in the next frame.
    /// </summary>
    static class StandInHttp
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        static int pending;
        static readonly object gate = new object();

        internal static void WaitForReplies()
        {
            lock (gate)
                while (pending > 0) Monitor.Wait(gate);
        }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "";
            lock (clients)
            {
                if (!clients.TryGetValue(proxy, out HttpClient c))
                {
                    var handler = new HttpClientHandler { UseProxy = proxy != "", Proxy = proxy != "" ? new WebProxy(proxy) : null };
                    clients[proxy] = c = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
                }
                return c;
            }
        }

        /// <summary>Sends a GET (form null) or a form POST; the callback runs on the main thread with status (0 when no answer came), body and error.</summary>
        internal static void Send(string url, IDictionary<string, string> form, Action<int, string, string> done)
        {
            HttpClient client = Client();
            lock (gate) pending++;
            Task.Run(async () =>
            {
                int status = 0; string body = "", error = null;
                try
                {
                    HttpResponseMessage r = form == null ? await client.GetAsync(url)
                        : await client.PostAsync(url, new System.Net.Http.FormUrlEncodedContent(form));
                    status = (int)r.StatusCode;
                    body = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) error = $"{status} {r.ReasonPhrase}";
                }
                catch (Exception e) { error = e.Message; }
                EngineHost.Post(() => done(status, body, error));
                lock (gate) { pending--; Monitor.PulseAll(gate); }
            });
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
    }

    public class WWW : CustomYieldInstruction
    {
        public bool isDone { get; private set; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public override bool keepWaiting => !isDone;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            StandInHttp.Send(url, form?.fields, (status, body, err) => { text = body; error = err; isDone = true; });
        }
    }
}
