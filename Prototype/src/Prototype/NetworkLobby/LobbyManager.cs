using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// The lobby's network manager. Its object (the network head) outlives the lobby scene and holds
    /// the lobby's helpers, panels and loading screen.
    /// </summary>
    public class LobbyManager : NetworkLobbyManager
    {
        public static LobbyManager s_Singleton;
        public static bool isInOnlineMode, isDedicatedServer, isDedicatedServerClient;
        public bool isInSceneChange;

        public LobbyUtils lutils;
        public TSBroadcast tsb;
        public NetworkDestroy ntroy;
        public TSMasterServerManager serverManager;
        public OnlinePanelManager oPManager;

        public Button hostButton, backButton;
        public GameObject chatButton, chatParent, chatTimeOutText, gamePlayerTitle, mainMenuPanel, loadingPanel;
        public TextMeshProUGUI currentRaceModeInfo, loadingText;

        GameObject currentPanel;

        void Awake()
        {
            s_Singleton = GetComponent<LobbyManager>();
            InitializeSingleton();
            // The main menu sets this pref to 1 only after the online checks passed.
            isInOnlineMode = PlayerPrefs.GetInt("show online panel") == 1;
        }

        void Start()
        {
            ChangeTo(mainMenuPanel);
            if (isInOnlineMode)
                oPManager.enablePanel();
            else
                tsb.startReceiver();
            // A quick restart from the race: the next race, joined the way the last one was.
            if (PlayerPrefs.GetInt("quick_restart") == 1)
            {
                PlayerPrefs.SetInt("quick_restart", 0);
                if (isInOnlineMode)
                    oPManager.findRoom();
                else
                {
                    StartHost();
                    lutils.proceedJoin();
                }
            }
        }

        /// <summary>
        /// Hides the panel shown so far and shows the new one; null hides both.
        /// </summary>
        public void ChangeTo(GameObject newPanel)
        {
            if (currentPanel != null)
                currentPanel.SetActive(false);
            if (newPanel != null)
                newPanel.SetActive(true);
            currentPanel = newPanel;
        }

        public override void OnStartHost()
        {
            base.OnStartHost();
            lutils.toggleHostActiveBox(true);
            tsb.startBroadcaster(PlayerPrefs.GetString("mulPlayerName"));
        }

        /// <summary>A dedicated host counts each player into its room as they connect, and out as they leave.</summary>
        public override void OnLobbyServerConnect(NetworkConnection conn)
        {
            if (isDedicatedServer)
                serverManager.updateCurrentRoomPlayers(1);
        }

        public override void OnLobbyServerDisconnect(NetworkConnection conn)
        {
            if (isDedicatedServer)
                serverManager.updateCurrentRoomPlayers(-1);
        }

        /// <summary>A dedicated host's room leaves the list when it stops.</summary>
        public override void OnStopServer()
        {
            if (isDedicatedServer)
                serverManager.UnRegisterCurrentRoom();
        }

        public override void OnLobbyServerPlayersReady()
        {
            isInSceneChange = true;
            base.OnLobbyServerPlayersReady();
        }

        /// <summary>
        /// The race has loaded: the lobby's panel hides and the hook carries the player's data over.
        /// </summary>
        public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
        {
            ChangeTo(null);
            GetComponent<LobbyHook>().OnLobbyServerSceneLoadedForPlayer(this, lobbyPlayer, gamePlayer);
            return true;
        }

        public void showLoadingScreenWithMessage(string message)
        {
            loadingPanel.SetActive(true);
            setText(message);
        }

        public void setText(string message)
        {
            loadingText.text = message;
        }

        public void disableUI()
        {
            loadingPanel.SetActive(false);
        }

        public void ToggleChatserver(bool val)
        {
            chatParent.SetActive(val);
        }

        /// <summary>
        /// Adds tickets on the server; the store animates the count once the server agrees.
        /// </summary>
        public void playChangeTickets(int val)
        {
            // Mode 0 logs tickets won in a race or by a referral.
            TicketStoreManager._instance.incrementTickets(val, 0);
        }
    }
}
