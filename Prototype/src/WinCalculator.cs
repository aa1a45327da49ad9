/*
 * Keeps a player count shared over the network: a client's CmdUpdateTouchCount runs on the server,
 * adds one to the SyncVar and sends the new value to every client through RpcClientUpdate.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class WinCalculator : NetworkBehaviour {

    public static WinCalculator _instance;
    [SyncVar]
    public int playersTouched;
    void Awake()
    {
        _instance = GetComponent<WinCalculator>();
    }

    [Command]
    public void CmdUpdateTouchCount()
    {
        Debug.Log("from clent in cmd");
        playersTouched = playersTouched + 1;
        Debug.Log("clent requesting touch count : " + playersTouched);
        RpcClientUpdate(playersTouched);
    }


    [ClientRpc]
    public void RpcClientUpdate(int val)
    {
        playersTouched = val;
        Debug.Log("Updating client from server/cmd in rpc");
    }
}
