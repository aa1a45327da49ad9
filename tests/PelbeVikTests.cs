using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using PelbeVik;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PelbeVikTests
    {
        [Fact]
        public void BroadcasterAndRecieverExchangeMessagesAndStopOnLoopback()
        {
            Game.Start();
            Broadcaster.BroadcastAddress = IPAddress.Loopback;
            int port;
            using (var probe = new UdpClient(0)) port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;

            var received = new List<(string, string)>();
            var reciever = new Reciever(0.05f, port);
            reciever.onRecieveData += (message, from) => received.Add((message, from));
            var broadcaster = new Broadcaster("HOST 10.0.0.7", 0.5f, port);
            int starts = 0;
            broadcaster.onStartBroadCastEvent += () => starts++;

            var runner = new GameObject("runner").AddComponent<MonoBehaviour>();
            runner.StartCoroutine(reciever.startReciever());
            runner.StartCoroutine(broadcaster.startBroadCaster());
            EngineHost.Run(1.2f);
            broadcaster.stopBroadCaster();
            EngineHost.Run(0.5f);
            reciever.stopReciever();

            Assert.Equal(1, starts);
            Assert.Equal(4, received.Count);
            Assert.Equal(new[] { "HOST 10.0.0.7", "HOST 10.0.0.7", "HOST 10.0.0.7", "STOP" }, received.ConvertAll(r => r.Item1));
            Assert.StartsWith("127.0.0.1:", received[0].Item2);
        }
    }
}
