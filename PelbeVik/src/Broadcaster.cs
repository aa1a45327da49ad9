using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PelbeVik
{
    /// <summary>
    /// Sends one ASCII datagram to the subnet broadcast address every sendInterval seconds while
    /// running, then a single "STOP" datagram.
    /// </summary>
    public class Broadcaster
    {
        /// <summary>Where every Broadcaster sends; a setting, so that runs and tests can use loopback.</summary>
        public static IPAddress BroadcastAddress = IPAddress.Broadcast;
        public event toggleBroadCast onStartBroadCastEvent;
        public event toggleBroadCast onStopBroadCastEvent;
        float sendInterval = 2;
        Socket sock;
        IPEndPoint iep;
        byte[] data;
        bool shallSend = false;
        int run;


        public delegate void toggleBroadCast();

        public Broadcaster(string message,float rate,int port)
        {
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Without the Broadcast option, sending to IPAddress.Broadcast throws a
            // SocketException.
            sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

            data = Encoding.ASCII.GetBytes(message);
            iep = new IPEndPoint(BroadcastAddress, port);
            sendInterval = rate;
        }

        public IEnumerator startBroadCaster()
        {
            // Guards against a second coroutine sending on the same socket in parallel; a loop
            // stopped but still waiting ends when it sees that a later start has taken over.
            if (shallSend) yield break;
            shallSend = true;
            int thisRun = ++run;
            if (sock == null) {
                sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
            }
            onStartBroadCastEvent?.Invoke();
            while (shallSend && thisRun == run) {
                sock.SendTo(data, iep);
                // The first send happens at once; later sends wait rate seconds, e.g. rate 2 gives
                // sends at 0, 2, 4 s.
                yield return new WaitForSeconds(sendInterval);
            }
        }
        public void stopBroadCaster()
        {
            if (!shallSend) return;
            onStopBroadCastEvent?.Invoke();
            // Clearing the flag ends the send loop after its current wait.
            shallSend = false;
            sock.SendTo(Encoding.ASCII.GetBytes("STOP"), iep);
            // The socket is released; a later start opens a new one.
            sock.Close();
            sock = null;
        }
    }
}
