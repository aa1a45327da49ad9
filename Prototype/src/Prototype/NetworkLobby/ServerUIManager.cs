/*
 * Finds a game room through Unity's legacy master server and joins it as a client of the UNET
 * NetworkManager. Start points the master server and NAT facilitator at the configured address.
 * findRoom asks for the host list, and the reply arrives later through the OnMasterServerEvent
 * message. Unless the matchmaking GUI flag is set, the received list is sorted by player count and
 * the client connects straight to the fullest room, updating OnlinePanelManager's status text
 * along the way.
 */
using UnityEngine;
using UnityEngine.Networking;
using VoxelBusters.NativePlugins;

namespace Prototype.NetworkLobby
{
    public class ServerUIManager : MonoBehaviour
    {
        public HostData[] roomList;
        /// <summary>
        /// When true, a received host list is only stored in roomList and no room is joined
        /// automatically.
        /// </summary>
        public bool enableMatchMakingGUI;
        public string masterServerIP = "203.0.113.10";
        public int masterServerPort = 23466; //facilitator port : 50005,server port : 23466
        public bool loadingList = true;

        void Start()
        {
            MasterServer.ipAddress = masterServerIP;
            MasterServer.port = masterServerPort;
            Network.natFacilitatorIP = MasterServer.ipAddress;
            // The facilitator shares the master server's address but is reached on its own port.
            Network.natFacilitatorPort = 50005;
        }

        public void findRoom()
        {
            // Only hosts registered under this exact game type string come back in the list.
            MasterServer.RequestHostList("Dev's game");
            Debug.Log("init: finding matches");
            OnlinePanelManager._instance.setRoomConnectionStatus("Finding room");
        }

        void OnMasterServerEvent(MasterServerEvent msEvent)
        {
            if (msEvent == MasterServerEvent.HostListReceived)
            {
                loadingList = false;
                roomList = MasterServer.PollHostList();
                Debug.Log("poll list recieved with length " + roomList.Length);
                if (!enableMatchMakingGUI)
                {
                    sortRoomList();
                }
            }
        }

        public void sortRoomList()
        {
            if (roomList.Length == 0)
            {
                Debug.Log("cant find any rooms..");
                OnlinePanelManager._instance.setRoomConnectionStatus("Can't find rooms.Please try again");
                NPBinding.UI.ShowToast("cant find rooms.. ", eToastMessageLength.SHORT);
                return;
            }

            // Swap sort into descending connectedPlayers order, so index 0 is the fullest room;
            // e.g. counts 1,3,2 become 3,1,2 and then 3,2,1.
            for (int index = 0; index < roomList.Length; index++)
            {
                for (int i = index + 1; i < roomList.Length; i++)
                {
                    if (roomList[i].connectedPlayers > roomList[index].connectedPlayers)
                    {
                        HostData temp = roomList[index];
                        roomList[index] = roomList[i];
                        roomList[i] = temp;

                    }
                }

            }
            Debug.Log("connecting to " + roomList[0].ip[0] + " portOnServer is : " + roomList[0].comment);
            joinRoom(roomList[0]);
        }

        public void joinRoom(HostData k)
        {
            OnlinePanelManager._instance.setRoomConnectionStatus("Connecting to a room");
            NetworkManager.singleton.networkAddress = k.ip[0];
            NetworkManager.singleton.networkPort = k.port;
            NetworkManager.singleton.StartClient();
            // These flags are set only after StartClient, marking this process as a client of a
            // dedicated server rather than the server itself.
            LobbyManager.isDedicatedServerClient = true;
            LobbyManager.isDedicatedServer = false;
            LobbyManager.s_Singleton.ntroy.attachRestartNetworkScene();
        }

        public void resetClient()
        {
            NetworkManager.singleton.StopClient();
        }
    }
}
