using System.Collections.Generic;
using UnityEngine;
using Prototype.NetworkLobby;

/// <summary>
/// The race's time limit: counts down once a second, warns the racers from 20 seconds left, and at 0
/// sends everyone back to the lobby. Also keeps the times given to racers who left the dedicated
/// server's race.
/// </summary>
public class SeverManager : MonoBehaviour
{
    public static SeverManager _instance;
    // Twice the average of the longest race (TOUR DE SINE LINE, 15 min), so every race can be finished.
    public int timer = 1800;
    public float exitTimeAdder;
    public Dictionary<string, float> leftPlayers = new Dictionary<string, float>();

    void Awake()
    {
        _instance = GetComponent<SeverManager>();
    }

    void Start()
    {
        InvokeRepeating("countDown", 1f, 1f);
    }

    void countDown()
    {
        timer--;
        Legend._instance.checkForTimerExpiry(LobbyManager.s_Singleton.chatParent.activeSelf);
        if (timer <= 0)
        {
            CancelInvoke("countDown");
            Legend._instance.gotoLobby();
        }
    }
}
