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

        [SyncVar(hook = "OnPlayerName")]
        public string playerName = "";
        [SyncVar(hook = "OnPlayerColor")]
        public Color playerColor = Color.white;
        [SyncVar(hook = "OnPlayerLevel")]
        public int playerLevel;
        public bool readyFlag;

        /// <summary>
        /// A player shown in this lobby: its synced values so far, and the ready ticks of the players
        /// who are ready already.
        /// </summary>
        public override void OnClientEnterLobby()
        {
            LobbyPlayerList._instance.AddPlayer(this);
            OnPlayerName(playerName);
            OnPlayerColor(playerColor);
            LobbyManager.s_Singleton.lutils.setInitialOtherPlayerReadyStateSetter(LobbyPlayerList._instance._players);
        }

        public override void OnStartLocalPlayer()
        {
            LobbyManager.s_Singleton.lutils.selfLobbyPlayer = this;
            LobbyManager.s_Singleton.lutils.localLobbyPlayerJoinButton.SetActive(true);
            LobbyManager.s_Singleton.lutils.lobbySelfnameEditor.SetActive(true);
            CmdSetPlayer(PlayerPrefs.GetString("mulPlayerName"), LobbyManager.s_Singleton.lutils.currentThemeData.trailColor, SLUtils.getEffectiveRank(PlayerPrefs.GetInt("total")));
        }

        public void OnReadyClicked()
        {
            SendReadyToBeginMessage();
        }

        public override void OnClientReady(bool readyState)
        {
            readyFlag = readyState;
            LobbyManager.s_Singleton.lutils.fadeInAllPlayerTicks(LobbyPlayerList._instance._players.FindAll(p => p.readyFlag));
        }

        /// <summary>The local player's new name: kept, and sent to the server.</summary>
        public void OnMyName(string newName)
        {
            PlayerPrefs.SetString("mulPlayerName", newName);
            CmdSetPlayer(newName, playerColor, playerLevel);
        }

        public void OnPlayerName(string newName)
        {
            playerName = newName;
            nameInput.text = newName;
        }

        public void OnPlayerColor(Color newColor)
        {
            playerColor = newColor;
            colorButton.GetComponent<Image>().color = newColor;
            LobbyManager.s_Singleton.lutils.setPlayerSprites(LobbyPlayerList._instance._players);
        }

        public void OnPlayerLevel(int newLevel)
        {
            playerLevel = newLevel;
            LobbyManager.s_Singleton.lutils.setPlayerSprites(LobbyPlayerList._instance._players);
        }

        /// <summary>
        /// The local player's name, colour and level, set on the server through the hooks, as a host's
        /// sync vars run them; the sync vars carry them on to the other players.
        /// </summary>
        [Command]
        public void CmdSetPlayer(string name, Color color, int level)
        {
            OnPlayerName(name);
            OnPlayerColor(color);
            OnPlayerLevel(level);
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
            if (LobbyManager.s_Singleton.lutils.selfLobbyPlayer == this)
                LobbyManager.s_Singleton.lutils.lobbySelfnameEditor.SetActive(false);
        }
    }
}
