/*
 * Forwards two public calls to GameServicesManager, which open the native leaderboard screen or
 * the achievements screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = System.Random;

public class GameOver_String_Data : MonoBehaviour {

    public string[] stats_strings;
    public string[] Leaderboards_strings;
    public string[] achieve_strings;

    public void showLeaderBoard()
    {

        GameServicesManager._instance.showLeaderBoardUI();
    }

    public void showAchievementsBoard()
    {
        GameServicesManager._instance.showAchievementsUI();
    }


}
