/*
 * Extends NetworkManager with one public string naming a lobby scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;

public class networkSettings:NetworkManager
{
    public string originalLobbyScene;
}
