using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// A player in the lobby: name, colour (the trail colour of a theme), level and ready state.
    /// </summary>
    public class LobbyPlayer : NetworkLobbyPlayer
    {
        public Button readyButton, colorButton;
        public InputField nameInput;
        public Image playerSpriteImage;
        public TextMeshProUGUI playerLeveltext;
        public ThemeData[] themes;

        public string playerName = "";
        public Color playerColor = Color.white;
        public int playerLevel;
        public bool readyFlag;

        public override void OnClientEnterLobby()
        {
            LobbyPlayerList._instance.AddPlayer(this);
        }

        public override void OnStartLocalPlayer()
        {
            LobbyManager.s_Singleton.lutils.selfLobbyPlayer = this;
            LobbyManager.s_Singleton.lutils.localLobbyPlayerJoinButton.SetActive(true);
            playerName = nameInput.text = PlayerPrefs.GetString("mulPlayerName");
            playerLevel = SLUtils.getEffectiveRank(PlayerPrefs.GetInt("total"));
            colorButton.GetComponent<Image>().color = LobbyManager.s_Singleton.lutils.currentThemeData.trailColor;
            LobbyManager.s_Singleton.lutils.setPlayerSprites(LobbyPlayerList._instance._players);
        }

        public void OnReadyClicked()
        {
            SendReadyToBeginMessage();
        }

        public override void OnClientReady(bool readyState)
        {
            readyFlag = readyState;
        }

        public void OnMyName(string newName)
        {
            PlayerPrefs.SetString("mulPlayerName", newName);
        }

        public ThemeData returnThemeDataByColor(Color c)
        {
            foreach (ThemeData t in themes)
            {
                if (t.trailColor == c)
                    return t;
            }
            return null;
        }

        [Command]
        public void CmdSetRaceMode(string mode)
        {
            LobbyManager.s_Singleton.currentRaceModeInfo.text = mode;
        }

        void OnDestroy()
        {
            LobbyPlayerList._instance.RemovePlayer(this);
        }
    }
}
