using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Tests
{
    /// <summary>The game server stand-in, on loopback, that the game reaches through http_proxy.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly GameServer.Server Server = new GameServer.Server();
        readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
        readonly int port;
        public string Proxy => "http://127.0.0.1:" + port;

        public ServerFixture()
        {
            port = Server.Start(0);
            Environment.SetEnvironmentVariable("http_proxy", Proxy);
        }

        /// <summary>Posts a form straight to the server, as another player's game would.</summary>
        public string Post(string path, params (string, string)[] fields)
        {
            var form = new Dictionary<string, string>();
            foreach (var (k, v) in fields) form[k] = v;
            return http.PostAsync("http://127.0.0.1:" + port + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
            Server.Stop();
        }
    }
}
