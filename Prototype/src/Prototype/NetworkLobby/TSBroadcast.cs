using System.Collections.Generic;
using UnityEngine;
using PelbeVik;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// Finds LAN hosts: a host broadcasts its name over PelbeVik, and the lobby's receiver lists each
    /// host it hears by the address the message came from, until that host sends "STOP". The host
    /// list shows one host at a time.
    /// </summary>
    public class TSBroadcast : MonoBehaviour
    {
        public int port = 47777;
        // The receiver reads one message an interval, so it reads faster than hosts send.
        public float sendInterval = 1f, receiveInterval = 0.25f;
        public string currentAddr = string.Empty;

        // One receiver for the whole run: its socket is bound to the port while it receives.
        static Reciever reciever;
        Broadcaster broadcaster;
        readonly List<string> hosts = new List<string>();
        readonly Dictionary<string, string> hostNames = new Dictionary<string, string>();
        int current;

        public void startReceiver()
        {
            if (reciever == null)
                reciever = new Reciever(receiveInterval, port);
            unsubscribe();
            reciever.onRecieveData += onHostHeard;
            reciever.stopReciever();
            StartCoroutine(reciever.startReciever());
        }

        public void startBroadcaster(string hostName)
        {
            stopAll();
            broadcaster = new Broadcaster(hostName, sendInterval, port);
            StartCoroutine(broadcaster.startBroadCaster());
        }

        void onHostHeard(string message, string fromAddress)
        {
            if (message == "STOP")
            {
                hosts.Remove(fromAddress);
            }
            else
            {
                if (!hosts.Contains(fromAddress))
                    hosts.Add(fromAddress);
                hostNames[fromAddress] = message;
            }
            showHost(Mathf.Clamp(current, 0, hosts.Count - 1));
        }

        void showHost(int index)
        {
            current = index;
            currentAddr = hosts.Count > 0 ? hosts[current].Split(':')[0] : string.Empty;
            LobbyManager.s_Singleton.lutils.hostListtext.text = hosts.Count > 0 ? hostNames[hosts[current]] + " " + currentAddr : string.Empty;
            checkArrows();
        }

        public void loadNextHost()
        {
            showHost(current + 1);
        }

        public void loadPreviousHost()
        {
            showHost(current - 1);
        }

        public void checkArrows()
        {
            LobbyManager.s_Singleton.lutils.hNextButton.interactable = current < hosts.Count - 1;
            LobbyManager.s_Singleton.lutils.hPreviousbutton.interactable = current > 0;
        }

        public void clearHostList()
        {
            hosts.Clear();
            showHost(0);
        }

        public void unsubscribe()
        {
            if (reciever != null)
                reciever.onRecieveData -= onHostHeard;
        }

        public void stopAll()
        {
            reciever?.stopReciever();
            broadcaster?.stopBroadCaster();
        }
    }
}
