using System.Collections;
using UnityEngine;
using TMPro;
using Prototype.NetworkLobby;

/// <summary>
/// The lobby's online panel: finding a room on the game server, the room status, the tickets and
/// the referral code entry.
/// </summary>
public class OnlinePanelManager : MonoBehaviour
{
    public static OnlinePanelManager _instance;
    public GameObject panel, referralEntry;
    public TextMeshProUGUI roomStatusText, ticketsText;
    public bool isFindingRoom;

    void Awake()
    {
        _instance = GetComponent<OnlinePanelManager>();
    }

    public void enablePanel()
    {
        panel.SetActive(true);
        StartCoroutine(showFetchedTickets());
    }

    /// <summary>The store fetches the ticket count; the panel copies it once it is there.</summary>
    IEnumerator showFetchedTickets()
    {
        TicketStoreManager._instance.getTickets();
        yield return new WaitUntil(() => TicketStoreManager._instance.ticketInfoText.text != "");
        initTexts();
    }

    /// <summary>
    /// One search at a time: the flag is cleared when the search fails or after the join.
    /// </summary>
    public void findRoom()
    {
        if (isFindingRoom)
            return;
        isFindingRoom = true;
        setRoomConnectionStatus("Finding room");
        LobbyManager.s_Singleton.showLoadingScreenWithMessage("Finding room...");
        LobbyManager.s_Singleton.serverManager.JoinRandomRoom();
    }

    public void setRoomConnectionStatus(string status)
    {
        roomStatusText.text = status;
    }

    public void showReferralEntry()
    {
        referralEntry.SetActive(true);
    }

    public void initTexts()
    {
        ticketsText.text = TicketStoreManager._instance.ticketInfoText.text;
    }
}
