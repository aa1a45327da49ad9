/*
 * Runs the in-race scene's UI and its exits. Awake publishes the component through the static
 * _instance and hides the lobby join button. Start sets the back-button state, wires the feedback
 * button, tints the camera from currentThemeData and requests an interstitial ad. gotoLobby, which
 * quickRestart calls after setting a quick_restart flag, fades in tera and starts a coroutine that
 * tears down networking and loads the "lobby" scene after delays. Pause and unpause switch the
 * local player's MUL_PlayerMover.canMove together with the pause menu and the BackBinder state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;
using Prototype.NetworkLobby;

public partial class Legend : MonoBehaviour
{
    public GameObject feedBackButton, mainCamera, tera, pauseMenu, playerFinalRankText;
    public GameObject jenda, spawnnedJenda, localPlayer;

    public static Legend _instance;

    public TextMeshProUGUI debugText;
    public int OBSTACLE_LENGTH = 7;
    public int SPAWN_SCORE_LAB = 50;
    public int initialSpawnIndex = 6, numberOfSpawnnedObstacles;
    public string obsString;
    public TextMeshProUGUI countDownText,gameOverMessage,winnerText,leaderBoardText,statsNumberColumn,statsNameColumn,statsTimeColoumn;
   
    public ThemeData[] allThemes;
    public ThemeData currentThemeData;

    public bool isPaused;
    public float totalRaceDistance;

    //references

    public NetworkSpawnner hostSpawnner;
    public NetworkSpawnner dsSpawnner;

    public bool isGoToLobbyCalled;
    void Awake()
    {
        _instance = GetComponent<Legend>();
        LobbyManager.s_Singleton.lutils.localLobbyPlayerJoinButton.SetActive(false);
        
    }
	void Start()
	{
        BackBinder._instance.setState(BackBinder.UIState.NONE);
        feedBackButton.GetComponent<Button>().onClick.AddListener(() => { FeedBackManager.initFeedback(); });
        
        mainCamera.GetComponent<Camera>().backgroundColor = currentThemeData.camboxColor;
        stopallCasting();
        AdManager._instance.RequestInterstitial();
    }
    public void showAd()
    {
       
        //gameover ad
        if(PlayerPrefs.GetInt("gamesplayed") % 5 == 0 && PlayerPrefs.GetInt("gamesplayed") > 15)
        {
            AdManager._instance.isAdOpened = true;
            AdManager._instance.ShowInterstitial();
        }
    }

    public void assignDedicatedServersSpawnList()
    {
        // After this call both spawner fields refer to the same dedicated-server spawner.
        hostSpawnner = dsSpawnner;
    }

   public void checkForTimerExpiry(bool chatParentStatus)
    {
        // Once the server timer is at 20 or less, the chat timeout text animates; chatParentStatus
        // chooses "upper fade" when true and "lower fade" when false.
        if (SeverManager._instance.timer <= 20)
        {
            if (!chatParentStatus)
            {
                LobbyManager.s_Singleton.chatTimeOutText.GetComponent<Animation>().Play("lower fade");

            }
            else
            {
                LobbyManager.s_Singleton.chatTimeOutText.GetComponent<Animation>().Play("upper fade");
            }

        }
    }

    public void stopallCasting()
    {
        //only launch when has been pressed without server
        if (LobbyManager.isInOnlineMode)
            return;
        Debug.Log("STOP ALL");
        LobbyManager.s_Singleton.tsb.stopAll();
    }

    public void IdentifyJenda()
    {
        // Starts immediately and repeats every 0.2 seconds; nothing in this class cancels it, so
        // each tick searches for the tagged object again.
        InvokeRepeating("retraceJenda", 0.0f, 0.2f);
    }

    public void retraceJenda()
    {
        spawnnedJenda = GameObject.FindGameObjectWithTag("jenda");
        if (spawnnedJenda != null)
        {
            // Only the vertical position counts, as an absolute value, so an object at y = -120
            // gives a distance of 120.
            totalRaceDistance = Mathf.Abs(spawnnedJenda.transform.position.y);
        }
    }
    public Sprite returnPlayerSpriteByTrailColor(Color k)
    {
        // Linear search by exact Color equality on trailColor; the first matching theme wins, and
        // no match logs the colour and returns null.
        for (int i = 0; i < allThemes.Length; i++)
        {
            if (allThemes[i].trailColor == k)
            {
                return allThemes[i].playerSprite;
            }
        }

        Debug.Log("returning null "+k);
        return null;
    }

    public void quickRestart()
    {
        // The flag is written to disk by the PlayerPrefs.Save inside gotoLobby, provided that call
        // gets past its guard.
        PlayerPrefs.SetInt("quick_restart", 1);
        gotoLobby();
    }
    public void gotoLobby()
    {
        showAd();
        // Guard so that repeated calls start only one fade and one teardown coroutine.
        if (isGoToLobbyCalled)
            return;
        isGoToLobbyCalled = true;
        tera.SetActive(true);
        // With a chatButton present it is only hidden; otherwise the chat server is switched off
        // instead.
        if (LobbyManager.s_Singleton.chatButton)
        {
            LobbyManager.s_Singleton.chatButton.SetActive(false);
        }
        else
        {
            LobbyManager.s_Singleton.ToggleChatserver(false);
        }
            

        tera.GetComponent<Animation>().Play("fade in");

        // Only dedicated-server clients get the "show online panel" flag written before the save.
        if (LobbyManager.isDedicatedServerClient)
            PlayerPrefs.SetInt("show online panel", 1);

        PlayerPrefs.Save();
        StartCoroutine(triggerLobby());
    }

    IEnumerator triggerLobby()
    {
        //pause for 0.8 seconds
        yield return new WaitForSeconds(0.8f);

        // Teardown order: stop host and client, disconnect, destroy the network head, stop
        // casting, then wait 3 more seconds before the scene load.
        LobbyManager.s_Singleton.StopHost();
        LobbyManager.s_Singleton.StopClient();
        Network.Disconnect();

        Destroy(LobbyManager.s_Singleton.ntroy.networkHead);
        stopallCasting();
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("lobby");
    }

    public void initGameMainMenu()
    {
        tera.SetActive(true);
        tera.GetComponent<Animation>().Play("fade in");
        StartCoroutine(triggerMainGame());
    }

    IEnumerator triggerMainGame()
    {
        // The short delay lets the fade-in start before the network object is destroyed through
        // ntroy.
        yield return new WaitForSeconds(0.3f);
        LobbyManager.s_Singleton.ntroy.surpriseMotherfuckerDestroy();
    }
    //GameMenu
    public void pauseGame()
    {
        // Pausing is refused while already paused, after the local player has finished the race,
        // or during the countdown.
        if (!isPaused && !localPlayer.GetComponent<MUL_PlayerMover>().finishedRace && !localPlayer.GetComponent<MUL_PlayerMover>().isInCountDown)
        {
            isPaused = true;
            localPlayer.GetComponent<MUL_PlayerMover>().canMove = false;
            pauseMenu.SetActive(true);
            pauseMenu.GetComponent<Animation>().Play("fade in");
            BackBinder._instance.setState(BackBinder.UIState.MULPAUSE);
        }
        
    }
    public void UnPause()
    {
        
        pauseMenu.GetComponent<Animation>().Play("fade out");
        // disablePauseMenu runs 0.6 seconds later, so isPaused and the frozen movement hold while
        // the fade-out plays.
        Invoke("disablePauseMenu", 0.6f);


    }

    void disablePauseMenu()
    {
        isPaused = false;
        localPlayer.GetComponent<MUL_PlayerMover>().canMove = true;
        pauseMenu.SetActive(false);
        BackBinder._instance.setState(BackBinder.UIState.MULUNPAUSE);
    }
   
}
