using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// Lets the game carry lobby player data over to its game player; the lobby manager calls it when
    /// a player's race scene loads.
    /// </summary>
    public abstract class LobbyHook : MonoBehaviour
    {
        public virtual void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer) { }
    }
}
