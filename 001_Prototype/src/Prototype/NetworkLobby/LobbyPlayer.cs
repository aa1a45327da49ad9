using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyPlayer : NetworkLobbyPlayer
    {
    }
}
