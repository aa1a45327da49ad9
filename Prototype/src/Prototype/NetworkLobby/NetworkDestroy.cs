/*
 * Wires the lobby's back button and tears down networking when it is pressed. About half a second
 * after Start, it binds the button to the handler that leaves online mode and loads the "main"
 * scene. attachRestartNetworkScene instead binds the handler that stops host and client, resets
 * the lobby UI and returns to the lobby main menu; that handler then rebinds the button to the
 * leave handler. Each attach call removes all earlier listeners, so only the last-bound handler
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.SceneManagement;

namespace Prototype.NetworkLobby
{
    public partial class NetworkDestroy : MonoBehaviour
    {
        public GameObject networkHead;
        public static NetworkDestroy _instance;

        private void Awake()
        {
            _instance = GetComponent<NetworkDestroy>();
        }

        IEnumerator Start()
        {
            // make sure the network manager has completed initializing. 
            yield return new WaitForSeconds(0.5f);
            attachGotoMenu();
        }

        public void attachGotoMenu()
        {
            LobbyManager.s_Singleton.backButton.onClick.RemoveAllListeners();
            LobbyManager.s_Singleton.backButton.onClick.AddListener(surpriseMotherfuckerDestroy);
        }

        public  void attachRestartNetworkScene()
        {
            LobbyManager.s_Singleton.backButton.onClick.RemoveAllListeners();
            LobbyManager.s_Singleton.backButton.onClick.AddListener(surpriseMotherfuckerReloadDestroy);
        }

        public void surpriseMotherfuckerReloadDestroy()
        {
            // In offline mode the tsb helper is stopped and its host list cleared; online mode
            // skips these steps.
            if(!LobbyManager.isInOnlineMode)
                LobbyManager.s_Singleton.tsb.stopAll();
            
                // Both try blocks rethrow, so an exception in the first one stops the rest of the
                // teardown.
                try
                {
                if(!LobbyManager.isInOnlineMode)
                {
                    LobbyManager.s_Singleton.tsb.checkArrows();
                    LobbyManager.s_Singleton.tsb.clearHostList();
                }
                // After this rebinding, the next press leaves the multiplayer scene instead of
                // restarting.
                attachGotoMenu();
                LobbyManager.s_Singleton.lutils.localLobbyPlayerJoinButton.SetActive(false);
                }
                catch (System.Exception)
                {
                    throw;
                }

                try
                {
                    // Host and client are stopped only when a local lobby player exists.
                    if (LobbyManager.s_Singleton.lutils.selfLobbyPlayer != null)
                    {
                        LobbyManager.s_Singleton.StopHost();
                        LobbyManager.s_Singleton.StopClient();
                    }
                    LobbyManager.s_Singleton.chatButton.SetActive(false);

                    // For dedicated-server clients, room finding is flagged off after 3 seconds;
                    // Invoke finds disableIsFindingRooms by name, so renaming that method breaks
                    // the delay with no compile error.
                    if (LobbyManager.isDedicatedServerClient)
                    {
                        LobbyManager.s_Singleton.oPManager.enablePanel();
                        Invoke("disableIsFindingRooms", 3f); // The server takes va lona mheeney to acknowledge client destruction. so we wait for a few to enable race again.
                    }
                    LobbyManager.s_Singleton.currentRaceModeInfo.text = string.Empty;
                    LobbyManager.s_Singleton.ChangeTo(LobbyManager.s_Singleton.mainMenuPanel);
                    BackBinder._instance.setState(BackBinder.UIState.MULLOBBY);
                    LobbyManager.s_Singleton.tsb.startReceiver();
                }
                catch (System.Exception)
                {
                    
                    throw;
                }
        }

        private void disableIsFindingRooms()
        {
            LobbyManager.s_Singleton.oPManager.isFindingRoom = false;
        }

        /// <summary>
        /// When in online battle mode, back button is attached with this function to destroy 
        /// network head.
        /// </summary>
        public void surpriseMotherfuckerDestroy()
        {
            // Non-additive LoadScene completes at the end of the frame, so the stopAll call after
            // initMainGame still runs.
            LobbyManager.isInOnlineMode = false;
            LobbyManager.s_Singleton.tsb.unsubscribe();
            LobbyManager.s_Singleton.tsb.checkArrows();
            LobbyManager.s_Singleton.lutils.multera.GetComponent<Animation>().Play("fade in");
            initMainGame();
            LobbyManager.s_Singleton.tsb.stopAll();
        }

        /// <summary>
        /// Load main scene.
        /// </summary>
        public void initMainGame()
        {
            // All teardown steps share one try: an exception skips the later steps and is logged,
            // and the finally still loads "main".
            try
            {
                LobbyLocalManager._instance.destroyWaveKatta();
                Network.Disconnect();
                NetworkTransport.Shutdown();
                Destroy(networkHead);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
            finally
            {
                SceneManager.LoadScene("main");
            }
        }
    }
}
