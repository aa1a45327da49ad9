using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;

public class SineLineLobbyHook : LobbyHook
{

    /// <summary>
    /// Runs on the server as each player's game scene loads. It carries the lobby name and colour
    /// over to the racer.
    /// </summary>
    public override void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
    {
        LobbyPlayer lobby = lobbyPlayer.GetComponent<LobbyPlayer>();
        MUL_Player player = gamePlayer.GetComponent<MUL_Player>();

        player.playerName = lobby.playerName;
        player.trailColor = lobby.playerColor;
    }

}
