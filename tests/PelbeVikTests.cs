/*
 * Runs the Broadcaster and Reciever UDP pair over loopback. Each test points
 * Broadcaster.BroadcastAddress at IPAddress.Loopback and runs the coroutines on a bare
 * MonoBehaviour, with EngineHost.Run advancing game time. A free port is found by binding a
 * throwaway UdpClient to port 0 and disposing it. The first test checks the stream of messages and
 * the start event. The second checks that a stop followed at once by a start leaves a single loop,
 * and that a stopped receiver releases its port.
 */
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
            // Port 0 lets the OS pick a free port, and disposing the probe frees it for the
            // receiver.
            using (var probe = new UdpClient(0)) port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;

            var received = new List<(string, string)>();
            var reciever = new Reciever(0.05f, port);
            reciever.onRecieveData += (message, from) => received.Add((message, from));
            // At 0.5 s spacing, the 1.2 s run sends HOST at 0, 0.5 and 1 s, and the stop adds one
            // STOP, for four messages.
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

            // The start event fires once per start call.
            Assert.Equal(1, starts);
            Assert.Equal(4, received.Count);
            Assert.Equal(new[] { "HOST 10.0.0.7", "HOST 10.0.0.7", "HOST 10.0.0.7", "STOP" }, received.ConvertAll(r => r.Item1));
            // The sender is reported as address and port, here the loopback address.
            Assert.StartsWith("127.0.0.1:", received[0].Item2);
        }

        [Fact]
        public void ARestartBeforeTheOldWaitEndsRunsOneLoopAndAStopFreesThePort()
        {
            Game.Start();
            Broadcaster.BroadcastAddress = IPAddress.Loopback;
            var runner = new GameObject("runner").AddComponent<MonoBehaviour>();
            using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var broadcaster = new Broadcaster("HOST", 1f, ((IPEndPoint)listener.Client.LocalEndPoint).Port);
            runner.StartCoroutine(broadcaster.startBroadCaster());
            // Stopping and restarting before the first 1 s wait ends must not leave two loops
            // sending.
            broadcaster.stopBroadCaster();
            runner.StartCoroutine(broadcaster.startBroadCaster());
            EngineHost.Run(1.5f);
            int sent = 0;
            var from = new IPEndPoint(IPAddress.Any, 0);
            // Drains every datagram queued on the listener to count what was sent.
            while (listener.Available > 0) { listener.Receive(ref from); sent++; }
            // HOST and STOP from the first start, then HOST at 0 s and 1 s from the second.
            Assert.Equal(4, sent);

            int port;
            using (var probe = new UdpClient(0)) port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            var reciever = new Reciever(1f, port);
            int read = 0;
            reciever.onRecieveData += (message, address) => read++;
            runner.StartCoroutine(reciever.startReciever());
            // The same stop-then-start sequence for the receiver, followed by three one-byte
            // datagrams.
            reciever.stopReciever();
            runner.StartCoroutine(reciever.startReciever());
            using (var sender = new UdpClient())
                for (int i = 0; i < 3; i++) sender.Send(new byte[] { 65 }, 1, new IPEndPoint(IPAddress.Loopback, port));
            EngineHost.Run(1.5f);
            // Only one read is expected from the three datagrams, which shows a single receive
            // loop running after the restart.
            Assert.Equal(1, read);
            // A stopped receiver frees its port for a new one.
            reciever.stopReciever();
            // Binding a new receiver to the same port succeeds only because the stop released it.
            _ = new Reciever(1f, port);
        }
    }
}
