using UnityEngine;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// The lobby's host and join buttons.
    /// </summary>
    public class LobbyMainMenu : MonoBehaviour
    {
        public void OnClickHost()
        {
            LobbyManager.s_Singleton.StartHost();
        }

        /// <summary>
        /// Joins the host the host list shows.
        /// </summary>
        public void OnClickJoin()
        {
            LobbyManager.s_Singleton.networkAddress = LobbyManager.s_Singleton.tsb.currentAddr;
            LobbyManager.s_Singleton.StartClient();
        }
    }
}
