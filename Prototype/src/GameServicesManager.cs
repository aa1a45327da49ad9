/*
 * Wraps the native game services plugin: sign-in and sign-out, alerts that offer login,
 * achievement and score reports, the native UI screens, and restoring best scores from
 * leaderboards into PlayerPrefs. It keeps one static instance that survives scene loads and signs
 * in from Start. A successful sign-in stores the platform identifier as "playerId", which the
 * online path in GameModeManager needs. If no id was stored before, it also starts a backup
 * restore. Reports are dropped while player_mover.PlayerMover.hacked is set.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class GameServicesManager : MonoBehaviour
{

    public static GameServicesManager _instance;

    void Awake()
    {
        _instance = GetComponent<GameServicesManager>();
        // DontDestroyOnLoad keeps this object, and so _instance, alive when GameModeManager loads
        // the lobby scene.
        DontDestroyOnLoad(gameObject);

    }

    // Use this for initialization
    void Start ()
    {
        // In the Windows editor a fixed playerId is written before login, so the online path finds
        // an id even when no sign-in succeeds there.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            PlayerPrefs.SetString("playerId", "TS_DEV");
        }

        gameServicesLogin();
	}
    

    public bool isPlayerLoggedIn()
    {
        return NPBinding.GameServices.LocalUser.IsAuthenticated;
    }

    public void showLoginAlertForBackUp()
    {
        NPBinding.UI.ShowAlertDialogWithMultipleButtons("Error!", "Please login into Game Services to enable restore",
            new string[] { "Login","cancel"}, (button) =>
        {
            if(button == "Login")
            {
                gameServicesLogin();
            }else if(button == "cancel")
            {
            }
        });
    }

    public void showLoginAlertForOnLineMode()
    {
        NPBinding.UI.ShowAlertDialogWithMultipleButtons("Error!", "Please login into Game Services to continue playing",
         new string[] { "Login", "cancel" }, (button) =>
         {
             if (button == "Login")
             {
                 gameServicesLogin();
             }
             else if (button == "cancel")
             {
             }
         });
    }


    /// <summary>
    /// Resets "askForBackup" to 0 on every call. It becomes 1 only after a successful sign-in where
    /// no playerId was stored.
    /// </summary>
    public void gameServicesLogin()
    {
        bool askForBackUp = false;
        PlayerPrefs.SetInt("askForBackup", 0);
        // Login into game services
        NPBinding.GameServices.LocalUser.Authenticate((_success, _error) =>
            {
                // Process completion when user authentication process succeeds/fails
                if (_success)
                {
                    // This test has to run before playerId is overwritten below; otherwise the
                    // first-login case could never be detected.
                    if(!PlayerPrefs.HasKey("playerId") || PlayerPrefs.GetString("playerId") == string.Empty)
                    {
                        askForBackUp = true;
                        PlayerPrefs.SetInt("askForBackup", 1);
                    }
                    //save the playerid
                    PlayerPrefs.SetString("playerId", NPBinding.GameServices.LocalUser.Identifier);
                    Debug.Log("GameServices : Sign-In Success");
                    if (askForBackUp)
                    {
                        // initApplyBackup(true) runs only on that first login.
                        PlayerPrefSaver._instance.initApplyBackup(true);
                    }

                    // DevManager may be absent, so it is null-checked before the refresh.
                    if (DevManager._instance != null)
                    {
                        DevManager._instance.checkgameServices();
                    }
                    
                }
                else
                {
                }
            });
    }

    public void gameServicesLogOut()
    {
        // Signout user, usually done to switch between user accounts
        NPBinding.GameServices.LocalUser.SignOut((_success, _error)
            => {

                // Process completion when user sign out succeeds/fails
                if (_success)
                {
                    Debug.Log("GameServices : sign out");

                    if (DevManager._instance != null)
                    {
                        DevManager._instance.checkgameServices();
                    }

                }
                else
                {
                }

            });
    }
  
  /// <summary>
  /// Reports progress on a global achievement id unless hacked is set; the callback ignores both
  /// success and failure.
  /// </summary>
  public void unlockAchievement(string aid,double progress)
    {
        if (player_mover.PlayerMover.hacked)
        {
            return;
        }

        NPBinding.GameServices.ReportProgressWithGlobalID(aid, progress, (_status, _error) => {
            if (_status)
            {

            }
            else
            {
            }
        });
    }

    public void showAchievementsUI()
    {

        // When signed out, login is started but not waited for, and the achievements UI call
        // follows at once.
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {

            gameServicesLogin();
        }
        NPBinding.GameServices.ShowAchievementsUI((_error) => {

            // Do something on achievements UI close
            if (!string.IsNullOrEmpty(_error))
            {
            }
        });
    }

    public void showLeaderBoardUI()
    {
        // As in showAchievementsUI, the login is not awaited before the leaderboard UI opens with
        // the all-time scope.
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            gameServicesLogin();
        }
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(null, eLeaderboardTimeScope.ALL_TIME, (k) => {
            
        });
    }

       /// <summary>
       /// Reports a score under a global leaderboard id unless hacked is set; success and failure
       /// are both ignored.
       /// </summary>
       public void reportScore(string lid,long score)
    {
       
        if (player_mover.PlayerMover.hacked)
        {
            return;
        }

        // Report score
        NPBinding.GameServices.ReportScoreWithGlobalID(lid, score, (_success, _error) =>
        {
            if (_success)
            {
                
            }
            else
            {
            }
        });
    }
    

public void initScoreRestore()
    {
    }

/// <summary>
/// Reads the local user's score from five leaderboards and writes each into its PlayerPrefs key,
/// parsing the score's ToString text.
/// </summary>
public void RestoreScores()
    {

        VoxelBusters.NativePlugins.Leaderboard loadedLeaderBoard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(GSC.SINELINE_LEADERBOARD);
        // A board where the player has no score is skipped. int.Parse throws if a score is beyond
        // the int range; the keys after that one are then not restored.
        if (loadedLeaderBoard.LocalUserScore != null)
            PlayerPrefs.SetInt("highscore", int.Parse(loadedLeaderBoard.LocalUserScore.ToString()));

        loadedLeaderBoard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(GSC.SINELINE_MOST_NEARMISSES_LEADERBOARD);
        if (loadedLeaderBoard.LocalUserScore != null)
            PlayerPrefs.SetInt("highestnearmiss", int.Parse(loadedLeaderBoard.LocalUserScore.ToString()));

        loadedLeaderBoard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(GSC.SINELINE_MOST_STREAKS_LEADERBOARD);
        if (loadedLeaderBoard.LocalUserScore != null)
            PlayerPrefs.SetInt("higheststreak", int.Parse(loadedLeaderBoard.LocalUserScore.ToString()));


        // The dash board value is divided by 1000f, so 28500 becomes 28.5 under "dash500_best",
        // the value setStreakMode compares with 30.
        loadedLeaderBoard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(GSC.SINELINE_DASH500_LEADERBOARD);
        if (loadedLeaderBoard.LocalUserScore != null)
            PlayerPrefs.SetFloat("dash500_best", int.Parse(loadedLeaderBoard.LocalUserScore.ToString())/1000f); 

        loadedLeaderBoard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(GSC.SINELINE_TIMEMODE_LEADERBOARD);
        if (loadedLeaderBoard.LocalUserScore != null)
            PlayerPrefs.SetInt("time attack highscore", int.Parse(loadedLeaderBoard.LocalUserScore.ToString()));

    }
}
