/*
 * Fills one server-list row from a match snapshot: the match name, slot text such as "3/4", and a
 * row tint. The join button's old listeners are cleared first, so a reused row joins only its
 * latest match id through JoinMatch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;
using TMPro;

namespace Prototype.NetworkLobby
{
    public partial class LobbyServerEntry : MonoBehaviour
    {
        public TextMeshProUGUI serverInfoText;
        public TextMeshProUGUI slotInfo;
        public Button joinButton;

        public void Populate(MatchInfoSnapshot match, LobbyManager lobbyManager, Color c)
        {
            serverInfoText.text = match.name;
            slotInfo.text = match.currentSize + "/" + match.maxSize;
            NetworkID id = match.networkId;
            joinButton.onClick.RemoveAllListeners();
            joinButton.onClick.AddListener(() => { JoinMatch(id, lobbyManager); });
            GetComponent<Image>().color = c;
        }
    }
}
