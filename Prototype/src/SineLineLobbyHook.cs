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

        // A dedicated server has no racer of its own: it lays out the track through the first one's spawner.
        if (LobbyManager.isDedicatedServer && Legend._instance.dsSpawnner == null)
        {
            Legend._instance.dsSpawnner = gamePlayer.GetComponent<NetworkSpawnner>();
            Legend._instance.assignDedicatedServersSpawnList();
            Legend._instance.dsSpawnner.startSpawn();
        }
    }

}
