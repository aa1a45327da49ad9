/*
 * Runs the main-menu game mode panel and the route into multiplayer. The selected mode lives in
 * PlayerPrefs under "current mode". Each set...Mode method checks a stored best score or a testing
 * bool, writes that key and calls UpdateGameModeText, which recolors the mode panels and sets the
 * label. ExpandModeHud and CollapseModeHud open and close the panel through other singletons, and
 * setGameMode hands the stored mode to its own manager. The online path runs
 * loadOnlineMultiplayerMode, initLoadOnlineLobby, setUpPlayerProfile, then either checkForBAN or
 * initializePlayerOnServer; each is a POST whose reply body picks the next step before the lobby
 * scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using CI.HttpClient;
using static player_mover;
using static theme_manager;
using VoxelBusters.NativePlugins;

public partial class GameModeManager : MonoBehaviour
{
    public GameObject classicModeBackDabba, timeModebackDabba, dash500BbackDabba, streakModeBackDabba;
    public GameObject classicButton, timeAttackButton, dash500Button, streakModeButton;
    public GameObject gameModeText, modeUnlockNotify, themeUnlockNotify, timeModeHud;
    /// <summary>
    /// Static handle set in Awake so other scripts can reach this component; if more than one
    /// instance exists, the last one to wake is kept.
    /// </summary>
    public static GameModeManager _instance;

    /// <summary>
    /// Target distance for dash mode; the only writes here come from the dash500 paths, and both
    /// set it to 500.
    /// </summary>
    public int dashLength;

    /// <summary>
    /// Each flag skips the score test of one method below: dash500Unlock for setDash500Mode,
    /// timeModeunlock for setTimeAttackMode, streakModeunlock for setStreakMode, HardcoreModeUnlock
    /// for setHardcoreMode.
    /// </summary>
    [Header("Bools for testing mode.they unlock modes if enabled")]
    public bool dash500Unlock;
    public bool timeModeunlock;
    public bool streakModeunlock;
    public bool HardcoreModeUnlock;

    /// <summary>
    /// One HttpClient is shared by all three server requests below; each Post takes a callback, so
    /// the calling method returns before the reply arrives.
    /// </summary>
    public HttpClient RestHandle = new HttpClient();


    void Awake()
    {
        _instance = GetComponent<GameModeManager>();
    }

    // Use this for initialization
    void Start()
    {
        // UpdateGameModeText also recolors the panels, so the menu opens showing the stored mode;
        // the badges are then refreshed from their PlayerPrefs flags.
        UpdateGameModeText();
        checkUnlockSymbols();

        // Resets the "show online panel" flag; only checkForBAN and initializePlayerOnServer set
        // it to 1, right before loading the lobby scene.
        PlayerPrefs.SetInt("show online panel", 0);
    }

    /// <summary>
    /// Highlights the selected mode: its back panel takes the theme's wallColor and the other three
    /// take camboxColor. For "hardcore" all four take camboxColor, as there is no hardcore panel
    /// field here. An empty or unknown mode matches no case and leaves the colors as they were.
    /// </summary>
    public void setCurrentButtonSize()
    {
        switch (PlayerPrefs.GetString("current mode"))
        {
            case "classic":
                classicModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.wallColor;
                timeModebackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                dash500BbackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                streakModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                break;

            case "time attack":
                classicModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                timeModebackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.wallColor;
                dash500BbackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                streakModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                break;

            case "dash500":
                // Setting dashLength here means it is 500 whenever the stored mode is dash500,
                // even if the mode came from PlayerPrefs rather than from setDash500Mode.
                dashLength = 500;
                classicModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                timeModebackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                dash500BbackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.wallColor;
                streakModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                break;

            case "streak":
                classicModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                timeModebackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                dash500BbackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                streakModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.wallColor;
                break;

            case "hardcore":
                classicModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                timeModebackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                dash500BbackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                streakModeBackDabba.GetComponent<Image>().color = ThemeManager.currentThemeData.camboxColor;
                break;
        }
    }

    /// <summary>
    /// Paints all four mode buttons in the theme's trailColor, whatever the stored mode is.
    /// </summary>
    public void setRandomColors()
    {

        classicButton.GetComponent<Image>().color = ThemeManager.currentThemeData.trailColor;
        timeAttackButton.GetComponent<Image>().color = ThemeManager.currentThemeData.trailColor;
        dash500Button.GetComponent<Image>().color = ThemeManager.currentThemeData.trailColor;
        streakModeButton.GetComponent<Image>().color = ThemeManager.currentThemeData.trailColor;
    }

    /// <summary>
    /// Recolors first, then sets the label from the stored mode. A missing key reads as an empty
    /// string and falls to the default, so a fresh install shows "Classic".
    /// </summary>
    public void UpdateGameModeText()
    {

        setCurrentButtonSize();

        switch (PlayerPrefs.GetString("current mode"))
        {
            case "classic":
                gameModeText.GetComponent<TextMeshProUGUI>().text = "Classic";
                break;

            case "time attack":
                gameModeText.GetComponent<TextMeshProUGUI>().text = "Time Attack";
                break;

            case "dash500":
                gameModeText.GetComponent<TextMeshProUGUI>().text = "Dash 500";
                break;

            case "streak":
                gameModeText.GetComponent<TextMeshProUGUI>().text = "Streak";
                break;

            case "hardcore":
                gameModeText.GetComponent<TextMeshProUGUI>().text = "Hardcore";
                break;

            default:
                gameModeText.GetComponent<TextMeshProUGUI>().text = "Classic";
                break;
        }
    }

    /// <summary>
    /// Each badge is shown only when its PlayerPrefs flag is exactly 1; a missing key reads as 0
    /// and hides it.
    /// </summary>
    public void checkUnlockSymbols()
    {

        if (PlayerPrefs.GetInt("mode unlock") == 1)
        {
            modeUnlockNotify.SetActive(true);
        }
        else
        {
            modeUnlockNotify.SetActive(false);
        }
        if (PlayerPrefs.GetInt("theme unlock") == 1)
        {
            themeUnlockNotify.SetActive(true);
        }
        else
        {
            themeUnlockNotify.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the mode panel. It switches BackBinder to GAMEMODES, hides the tap button, lets the
    /// time, dash, streak and hardcore managers refresh their own buttons, and clears the "mode
    /// unlock" badge. Then it plays the menu fade-out together with the panel slide-up.
    /// </summary>
    public void ExpandModeHud()
    {
        BackBinder._instance.setState(BackBinder.UIState.GAMEMODES);
        ThemeManager.tapButton.SetActive(false);
        PlayerPrefs.SetInt("mode unlock", 0);
        TimeMode._instance.setTimeModeText();
        DashModeManager._instance.setDashButtonStuff();
        StreakModeManager._instance.setStreakButtonStuff();
        HardCoreModeManager._instance.setHardcoreButtonStuff();

        PlayerPrefs.SetInt("mode unlock", 0);
        modeUnlockNotify.SetActive(false);

        setCurrentButtonSize();
        setRandomColors();

        timeModeHud.SetActive(true);
        // Below a stored total of 3000 the tutorial animator is paused while the panel is open,
        // and CollapseModeHud re-enables it under the same test; a total of 2999 pauses it, 3000
        // leaves it alone.
        if(PlayerPrefs.GetInt("total")< 3000)
        {
            start_game._instance.newTutorial.GetComponent<Animator>().enabled = false;
            TutorialEvents._instance.enableMove();
        }
        
        ThemeManager.menuHUD.GetComponent<Animation>().Play("menu hud fade out");
        timeModeHud.GetComponent<Animation>().Play("game modes up");
    }

    /// <summary>
    /// Reverses ExpandModeHud. The menu fade-in and the tap button come back through
    /// delayedMenufadeIn, 0.2 s after the panel starts sliding down.
    /// </summary>
    public void CollapseModeHud()
    {
        BackBinder._instance.setState(BackBinder.UIState.MAIN);
        timeModeHud.GetComponent<Animation>().Play("game modes down");

        if (PlayerPrefs.GetInt("total") < 3000)
        {
            start_game._instance.newTutorial.GetComponent<Animator>().enabled = true;
        }

        StartCoroutine(delayedMenufadeIn());
    }

    IEnumerator delayedMenufadeIn()
    {
        // WaitForSeconds counts scaled time, so this wait stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(0.2f);
        ThemeManager.tapButton.SetActive(true);
        ThemeManager.menuHUD.GetComponent<Animation>().Play("menu hud fade in");
    }

    /// <summary>
    /// Time Attack opens at a classic "highscore" of 500 or more, or when timeModeunlock is set. At
    /// 499 the message is set, ThemeManager.move_board is called, and the stored mode stays as it
    /// was.
    /// </summary>
    public void setTimeAttackMode()
    {
        if (PlayerPrefs.GetInt("highscore") >= 500 || timeModeunlock)
        {
            PlayerPrefs.SetString("current mode", "time attack");
            UpdateGameModeText();
        }
        else
        {
            ThemeManager.msg.text = "Score 500 in classic mode";
            ThemeManager.move_board();
        }
    }

    /// <summary>
    /// Dash 500 opens once "time attack highscore" reaches 500 or dash500Unlock is set; dashLength
    /// is set before the mode is stored.
    /// </summary>
    public void setDash500Mode()
    {
        if (PlayerPrefs.GetInt("time attack highscore") >= 500 || dash500Unlock)
        {
            dashLength = 500;
            PlayerPrefs.SetString("current mode", "dash500");
            UpdateGameModeText();
        }
        else
        {
            ThemeManager.msg.text = "Score 500 in Time Attack";
            ThemeManager.move_board();
        }
    }

    /// <summary>
    /// Classic has no score test and can always be picked.
    /// </summary>
    public void setClassicMode()
    {
        PlayerPrefs.SetString("current mode", "classic");
        UpdateGameModeText();
    }

    /// <summary>
    /// Streak reads "dash500_best" as a float time where lower is better, so the test is &lt;= 30:
    /// a best of 28.5 opens it and 30.1 does not.
    /// </summary>
    public void setStreakMode()
    {
        if (PlayerPrefs.GetFloat("dash500_best") <= 30 || streakModeunlock)
        {
            PlayerPrefs.SetString("current mode", "streak");
            UpdateGameModeText();
        }
        else
        {
            ThemeManager.msg.text = "Finish dash mode within 30 secs";
            ThemeManager.move_board();
        }
    }

    public void setHardcoreMode()
    {
        // Hardcore opens at a "streak_best" of 200 or more, or when HardcoreModeUnlock is set.
        if (PlayerPrefs.GetInt("streak_best") >= 200 || HardcoreModeUnlock)
        {
            PlayerPrefs.SetString("current mode", "hardcore");
            UpdateGameModeText();
        }
        else
        {
            ThemeManager.msg.text = "Score atleast 200 in streak mode";
            ThemeManager.move_board();
        }
    }

    /// <summary>
    /// Hands the stored mode to the matching manager, and classic turns the timer mode off. An
    /// empty or unknown value calls nothing.
    /// </summary>
    public void setGameMode()
    {
        if (PlayerPrefs.GetString("current mode") == "classic")
        {
            TimeMode._instance.DisableTimerMode();
        }
        else if (PlayerPrefs.GetString("current mode") == "time attack")
        {
            TimeMode._instance.activateTimeattack();
        }
        else if (PlayerPrefs.GetString("current mode") == "dash500")
        {
            DashModeManager._instance.activateDashMode();
        }
        else if (PlayerPrefs.GetString("current mode") == "streak")
        {
            StreakModeManager._instance.activateStreakMode();
        }
        else if (PlayerPrefs.GetString("current mode") == "hardcore")
        {
            HardCoreModeManager._instance.activateHardcoreMode();
        }
    }

    /// <summary>
    /// Local multiplayer entry: the flag stays at 0, the "fade in" animation plays on
    /// ThemeManager.multera, and the "lobby" scene loads 0.3 s later.
    /// </summary>
    public void loadMultiplayerMode()
    {
        PlayerPrefs.SetInt("show online panel", 0);
        ThemeManager.multera.GetComponent<Animation>().Play("fade in");
        // Invoke finds the method by its name string, so renaming initloadLobby makes this call
        // fail only at run time.
        Invoke("initloadLobby", 0.3f);
    }

    public void initloadLobby()
    {
        SceneManager.LoadScene("lobby");
    }

    /// <summary>
    /// Online entry: the loading screen goes up first. Without a local user identifier it shows the
    /// login alert and stops; otherwise it fades and calls initLoadOnlineLobby after 0.3 s, again
    /// by name.
    /// </summary>
    public void loadOnlineMultiplayerMode()
    {
        LoadingScreen._instance.showLoadingScreenWithMessage("Connecting to server");
        if (NPBinding.GameServices.LocalUser.Identifier == null | NPBinding.GameServices.LocalUser.Identifier == string.Empty)
        {
            GameServicesManager._instance.showLoginAlertForOnLineMode();
            return;
        }
        ThemeManager.multera.GetComponent<Animation>().Play("fade in");
        Invoke("initLoadOnlineLobby", 0.3f);
    }

    public void initLoadOnlineLobby()
    {

        // The connection check runs as a coroutine, and its callback acts only when offline: it
        // hides the loading UI and shows an alert.
        StartCoroutine(SLUtils.checkInternetConnection((isConnected) =>
        {
            // handle connection status here
            if (!isConnected)
            {
                LoadingScreen._instance.disableUI();
                NPBinding.UI.ShowAlertDialogWithSingleButton("Info", "No Internet connection found.", "OK", (button) =>
                {

                });
            }
        }));

        // Without a stored playerId, the loading UI is hidden and game services login is started
        // instead of the profile check.
        if (!PlayerPrefs.HasKey("playerId") || PlayerPrefs.GetString("playerId") == string.Empty)
        {
            LoadingScreen._instance.disableUI();
            GameServicesManager._instance.gameServicesLogin();
            return;
        }
        setUpPlayerProfile();
    }

    /// <summary>
    /// The same playerId check guards direct calls to this method. It posts the password and player
    /// id to CHECK_PLAYER, and the reply body picks the next step: "NON" shows a connection error,
    /// "1" goes to checkForBAN, and any other body goes to initializePlayerOnServer.
    /// </summary>
    public void setUpPlayerProfile()
    {
       
        if (!PlayerPrefs.HasKey("playerId") || PlayerPrefs.GetString("playerId") == string.Empty)
        {
            LoadingScreen._instance.disableUI();
            GameServicesManager._instance.gameServicesLogin();
            return;
        }
        var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "PASS", "YOUR_SERVER_PASSWORD"},
            { "PLAYER_ID", PlayerPrefs.GetString("playerId")},
        });
        RestHandle.Post(new System.Uri(ServerURLS.CHECK_PLAYER), content, r =>
        {
            // A non-success HTTP status hides the loading UI and shows a server error; r.Data is
            // read only on a success status.
            if (r.IsSuccessStatusCode)
            {
                if (r.Data == "NON")
                {
                    LoadingScreen._instance.disableUI();
                    SLUtils.showMessageBox("connection error.Please try again");
                    return;
                }
                else if (r.Data == "1")
                {
                    LoadingScreen._instance.showLoadingScreenWithMessage("Loading lobby...");
                    checkForBAN();
                }
                else
                {
                    initializePlayerOnServer();
                }
            }else
            {
                Debug.Log("RequestFailed");
                LoadingScreen._instance.disableUI();
                SLUtils.showMessageBox("Server Error.Please try again");
            }

           }, null);
    }

    /// <summary>
    /// Posts the same two fields to BAN_STATUS_URL. A body of "0" sets "show online panel" to 1 and
    /// loads the lobby; "1" and "no_row" hide the loading UI and show a message.
    /// </summary>
    public void checkForBAN()
    {
        LoadingScreen._instance.showLoadingScreenWithMessage("Verifying Player");
        var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "PASS", "YOUR_SERVER_PASSWORD"},
            { "PLAYER_ID", PlayerPrefs.GetString("playerId")},
        });
        RestHandle.Post(new System.Uri(ServerURLS.BAN_STATUS_URL), content, r =>
        {
            if (r.IsSuccessStatusCode)
            {
                if (r.Data == "0")
                {
                    PlayerPrefs.SetInt("show online panel", 1);
                    SceneManager.LoadScene("lobby");

                }else if(r.Data == "1")
                {
                    LoadingScreen._instance.disableUI();
                    SLUtils.showMessageBox("You are banned.Please contact developer using report button in settings screen.");
                }else if(r.Data == "no_row")
                {
                    LoadingScreen._instance.disableUI();
                    SLUtils.showMessageBox("Error Verifying player");
                }
            }else
            {
                LoadingScreen._instance.disableUI();
                SLUtils.showMessageBox("Server Error.Please try again");
            }
        }, null);
    }

    /// <summary>
    /// Creates the server record from the player id and the game services display name. Only a
    /// "SUCCESS" body sets the flag and loads the lobby; "NON", any other body and a failed status
    /// hide the loading UI and show a message.
    /// </summary>
    public void initializePlayerOnServer()
    {
        LoadingScreen._instance.showLoadingScreenWithMessage("Setting up player profile...");
        var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            { "PASS", "YOUR_SERVER_PASSWORD"},
            { "PLAYER_ID", PlayerPrefs.GetString("playerId")},
            { "NAME", NPBinding.GameServices.LocalUser.Name}
        });
        RestHandle.Post(new System.Uri(ServerURLS.INIT_PLAYER), content, r =>
        {
            if (r.IsSuccessStatusCode)
            {
                if (r.Data == "NON")
                {
                    LoadingScreen._instance.disableUI();
                    SLUtils.showMessageBox("connection error.Please try again");
                    return;
                }else if(r.Data == "SUCCESS")
                {
                    Debug.Log("Player setup : success");
                    PlayerPrefs.SetInt("show online panel", 1);
                    SceneManager.LoadScene("lobby");
                }else
                {
                    LoadingScreen._instance.disableUI();
                    SLUtils.showMessageBox("Cant connect to server.Please try again");
                    return;
                }
            }
            else
            {
                LoadingScreen._instance.disableUI();
                Debug.Log("RequestFailed");
                SLUtils.showMessageBox("Server Error.Please try again");
            }
        }, null);
    }
}
