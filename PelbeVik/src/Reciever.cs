using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace PelbeVik
{
    /// <summary>
    /// Polls a UDP socket bound on all local addresses; reads at most one datagram per interval.
    /// </summary>
    public class Reciever
    {
        Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        IPEndPoint iep;
        EndPoint ep;
        public string recievedMessage = string.Empty;

        public float receiveInterval = 4;
        public bool shallReceive=false;
        int run;
        public event receive onRecieveData;
        public event toggleReceive onStartRecieveEvent;
        public event toggleReceive onStopRecieveEvent;
        
        public delegate void toggleReceive();
        public delegate void receive(string message, string fromAddress);

        public Reciever(float rate,int port) {
            iep = new IPEndPoint(IPAddress.Any, port);
            sock.Bind(iep);
            ep = iep;
            receiveInterval = rate;
        }

       public IEnumerator startReciever()
        {
            if (shallReceive) yield break;
            if (sock == null) {
                sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                sock.Bind(iep);
            }
            onStartRecieveEvent?.Invoke();
            shallReceive = true;
            // A loop stopped but still waiting ends when it sees that a later start has taken over.
            int thisRun = ++run;
            while (shallReceive && thisRun == run) {
                byte[] data = new byte[1024];
                // Checking Available keeps ReceiveFrom from blocking the Unity main thread.
                if (sock.Available > 0) {
                    // We could use receiveFrom or Receive both will give us the data back, however receiveFrom uses our ep object set to IPAddress.Any. In order
                    // to Receive we ould use receive object but we would then already need to know the address from which the data came.
                    int recv = sock.ReceiveFrom(data, ref ep);
                    string stringData = Encoding.ASCII.GetString(data, 0, recv);
                    onRecieveData?.Invoke(stringData,ep.ToString());
                }
                yield return new WaitForSeconds(receiveInterval);
            }
        }
        public void stopReciever() {
            if (!shallReceive) return;
            shallReceive = false;
            // Frees the port; a later start binds a new socket to it.
            sock.Close();
            sock = null;
           onStopRecieveEvent?.Invoke();

        }
    }
}
