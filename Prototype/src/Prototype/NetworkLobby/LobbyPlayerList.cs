/*
 * Keeps the lobby's players in join order: each adds itself on entering the client lobby and
 * removes itself when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// The lobby players, shown under this object.
    /// </summary>
    public class LobbyPlayerList : MonoBehaviour
    {
        public static LobbyPlayerList _instance;
        public List<LobbyPlayer> _players = new List<LobbyPlayer>();

        void Awake()
        {
            _instance = GetComponent<LobbyPlayerList>();
        }

        public void AddPlayer(LobbyPlayer player)
        {
            _players.Add(player);
            // Passing false keeps the player's local position, rotation and scale, so this
            // object's layout places it.
            player.transform.SetParent(transform, false);
        }

        public void RemovePlayer(LobbyPlayer player)
        {
            _players.Remove(player);
        }
    }
}
