/*
 * Registers this process with a master server as a dedicated game host, or finds and joins a
 * listed room as a client. Start picks a free port and hosts when autoHost is set, keeping the
 * room in currentRoom for later unregistering and player-count updates. Joining works as a loop.
 * JoinRandomRoom asks the master server for rooms, and OnFetchedRooms reads the fetched list and
 * then retries after two seconds, gives up once the retry budget is spent, or connects to the
 * first room. The room types are serializable so a room list can be held as Json under the "Rooms"
 * key.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

namespace GartaTec
{
    // Use this class to define a room on the match list
    [Serializable]
    public class TSRoom
    {
        // Name of the room
        public string name;

        // ip address of the host of this room.
        public string ip;

        // Port of the game
        public int port;

        // no of players of the room
        public int numplayers;
        public int pid;
    }

    // Use this class for serializing list of all rooms as Json with name "Rooms"
    [Serializable]
    public class TSRoomList
    {
        public List<TSRoom> Rooms;
    }
}
namespace Prototype.NetworkLobby
{
    public class TSMasterServerManager : NetworkBehaviour
    {
        public ServerInfo hostingServer;
        public int gamePort;
        public GartaTec.TSRoom currentRoom;
        public bool autoHost = true;

        /// <summary>
        /// Retry budget for empty room lists. It is decremented on each retry and reset to 5 when a
        /// room is joined or the search gives up.
        /// </summary>
        public int roomFindRetrys = 5;
        void Start()
        {
            if (autoHost == true)
            {
                gamePort = GetRandomUnusedPort();
                startDedicatedhost();
            }
        }

        public void startDedicatedhost()
        {
            LobbyManager.isDedicatedServer = true;
            currentRoom = new GartaTec.TSRoom();
            currentRoom.ip = hostingServer.serverIP;
            currentRoom.name = "Room " + gamePort;
            currentRoom.numplayers = 0;
            currentRoom.port = gamePort;
            // The room is registered before the server starts. Its player count starts at 0 and
            // changes only through updateCurrentRoomPlayers.
            GartaTec.TSMasterServer._instance.registerRoom(currentRoom);

            NetworkManager.singleton.networkAddress = hostingServer.serverIP;
            NetworkManager.singleton.networkPort = gamePort;
            NetworkManager.singleton.StartServer();
            

        }
        public void UnRegisterCurrentRoom()
        {
            GartaTec.TSMasterServer._instance.unRegisterRoom(currentRoom);
        }

        public int GetRandomUnusedPort()
        {
            // Binding to port 0 makes the operating system choose a free port. The listener is
            // stopped right away so the game server can bind that port itself.
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void JoinRandomRoom()
        {
            GartaTec.TSMasterServer._instance.getRooms();
        }

        public void OnFetchedRooms()
        {
            if (GartaTec.TSMasterServer._instance.availableRooms.Rooms.Count == 0)
            {
                // With roomFindRetrys at 5, the first five empty results each schedule a retry (5,
                // 4, 3, 2, 1 down to 0), and the sixth empty result takes the else branch.
                if (roomFindRetrys >= 1)
                {
                    Invoke("JoinRandomRoom", 2);
                    roomFindRetrys--;
                }
                else
                {
                    roomFindRetrys = 5;
                    OnlinePanelManager._instance.setRoomConnectionStatus("No rooms found. Please try again");
                    Invoke("disableLoadingScreen", 2);
                    OnlinePanelManager._instance.isFindingRoom = false;
                }
                return;
            }
            // Only the first listed room is ever chosen. A null first entry ends the search with
            // no retry and no status message.
            if (GartaTec.TSMasterServer._instance.availableRooms.Rooms[0] != null)
            {
                roomFindRetrys = 5;
                joinRoom(GartaTec.TSMasterServer._instance.availableRooms.Rooms[0]);
            }

        }

        public void disableLoadingScreen()
        {
            LobbyManager.s_Singleton.disableUI();
        }
        void joinRoom(GartaTec.TSRoom k)
        {
            // cache reference to ip and port to connect to. This will be our server. We can now connect using Unity Network Manager

            LobbyManager.s_Singleton.setText("Joining room.");
            Invoke("disableLoadingScreen", 2);
            NetworkManager.singleton.networkAddress = k.ip;
            NetworkManager.singleton.networkPort = k.port;
            NetworkManager.singleton.StartClient();

            // These flags are set after StartClient and mark this process as a client of a
            // dedicated server, not a host.
            LobbyManager.isDedicatedServerClient = true;
            LobbyManager.isDedicatedServer = false;

            LobbyManager.s_Singleton.ntroy.attachRestartNetworkScene();
            // isFindingRoom is cleared one second after the loading screen is hidden.
            Invoke("disableIsFindingRomm", 3);
            return;

        }
        public void disableIsFindingRomm()
        {
            OnlinePanelManager._instance.isFindingRoom = false;
        }

        public void updateCurrentRoomPlayers(int val)
        {
            // val is forwarded unchanged with currentRoom, so this only works after
            // startDedicatedhost has set currentRoom.
            GartaTec.TSMasterServer._instance.incrementOrDecrementRoomPlayers(currentRoom, val);
        }

        private void OnDestroy()
        {
            Network.Disconnect();
        }

        void UNetVersion()
        {

        }

        /// <summary>
        /// Writes nothing and returns false, so this behaviour sends no sync data, and
        /// OnDeserialize reads none.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool objectWritten = new bool();
            return objectWritten;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
