/*
 * Panel component that caches its Image in Start and holds the isInGame and isDisplayed flags,
 * with isDisplayed starting true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking.Match;

namespace Prototype.NetworkLobby
{
    public class LobbyTopPanel : MonoBehaviour
    {
        public bool isInGame;

        protected bool isDisplayed = true;
        protected Image panelImage;

        void Start()
        {
            panelImage = this.GetComponent<Image>();
        }
    }
}
